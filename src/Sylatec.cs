// The scenes' shared namespace, imported by GameScene, ResultScene, TitleScene and TitleWindow.
namespace Sylatec
{
}
