/*
 * Holds the string keys used across the game: stored-data names, sound effect and background music
 * clip names, and a lookup that picks a play track from the current wallpaper name.
 */
namespace Klondike
{
  /// <summary>
  /// ゲーム全体で使用するキーの保管場所
  /// </summary>
  public class Keystore
  {
    /// <summary>
    /// These are keys for stored data, not audio clip names.
    /// </summary>
    public static readonly string table_data           = "table_data";
    public static readonly string quit_on_title        = "title_suspended";

    // SE

    public static readonly string se_card_set          = "s03_oku";
    /// <summary>
    /// se_card_pull and se_card_move name the same clip, so both actions sound alike; changing one
    /// string splits them.
    /// </summary>
    public static readonly string se_card_pull         = "s02_hiku";
    public static readonly string se_card_move         = "s02_hiku";
    public static readonly string se_button            = "enter";
    public static readonly string se_button_back       = "cancel";
    public static readonly string se_button_toggle     = "switch";
    public static readonly string se_game_clear        = "XOX_jingle_positive";
    public static readonly string se_error             = "error";

    public static readonly string se_roulette_rotate   = "roulette_cutter";
    public static readonly string se_stamp             = "stamp_se";
    public static readonly string se_addSuccessArea    = "addSuccessArea_se";

    /// <summary>
    /// The lottery win reuses the game clear jingle, the same string as se_game_clear.
    /// </summary>
    public static readonly string se_lottery_win       = "XOX_jingle_positive";
    public static readonly string se_lottery_lose      = "XOX_jingle_negative";

    /// <summary>
    /// BGM
    /// </summary>
    public static readonly string bgm_title            = "xoxbgm000_title_theme";
    /// <summary>
    /// The result screen reuses the title track.
    /// </summary>
    public static readonly string bgm_result           = "xoxbgm000_title_theme";
    public static readonly string bgm_play1            = "xoxbgm000_main_theme";
    public static readonly string bgm_play2            = "xoxbgm001_toman_theme";
    public static readonly string bgm_play3            = "xoxbgm002_batoshin_theme";
    public static readonly string bgm_play4            = "xoxbgm003_dao_theme";
    public static readonly string bgm_play5            = "xoxbgm005_tsubasa_theme";
    public static readonly string bgm_play6            = "xoxbgm004_riku_theme";

    /// <summary>
    /// Maps wallpaper names to the six play tracks. bg_1 to bg_3 and bg_14 give bgm_play1; the
    /// pairs bg_4/5, 6/7, 8/9, 10/11 and 12/13 give play2 to play6. Any other name, null included,
    /// falls back to bgm_play1.
    /// </summary>
    public static string ClipNameByWallpapaer(string wallpapaer)
    {
      switch(wallpapaer){
        case "bg_1_normal":
        case "bg_2_normal":
        case "bg_3_normal":
          return Keystore.bgm_play1;
        case "bg_4_normal":
        case "bg_5_normal":
          return Keystore.bgm_play2;
        case "bg_6_normal":
        case "bg_7_normal":
          return Keystore.bgm_play3;
        case "bg_8_normal":
        case "bg_9_normal":
          return Keystore.bgm_play4;
        case "bg_10_normal":
        case "bg_11_normal":
          return Keystore.bgm_play5;
        case "bg_12_normal":
        case "bg_13_normal":
          return Keystore.bgm_play6;
        case "bg_14_normal":
          return Keystore.bgm_play1;

        default:
          return Keystore.bgm_play1;
      }
    }
  }
}
