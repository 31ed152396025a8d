namespace Klondike
{
  /// <summary>
  /// Volumes from 0 to 1 and gameplay toggles. Defaults apply when no loadable save exists.
  /// </summary>
  public class Config : AutoHashSerialize
  {
    /// <summary>The stored game_level values; Big is the hard level with its big stock.</summary>
    public enum Level { Normal, Big, Easy }

    [Save] public float se = 0.9f;
    [Save] public float bgm = 0.9f;
    [Save] public float voice = 1.0f;

    [Save] public bool tap_move = true;
    [Save] public bool show_stock_count = true;
    [Save] public bool auto_clear_if_normalized = true;
    [Save] public bool auto_faceup_tableau = true;
  }
}
