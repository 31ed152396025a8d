namespace Klondike
{
	/// <summary>
	/// The game's name for a scene singleton: SharedInstance is the scene's instance, found once and kept.
	/// </summary>
	public class CachedSingletonMonoBehaviour<T> : UnityUtility.SingletonMonoBehaviour<T> where T : UnityEngine.MonoBehaviour
	{
	}
}
