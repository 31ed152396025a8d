/*
 * Static app-wide settings: a release flag, the version string, a preferences key, three
 * achievement identifiers and an animation time scale.
 */
namespace Klondike {
	public class Constants {
		public static bool Release = true;

		public static string app_version = "1.0.0";
		public static string ShowedFristHowToPlayKey = "ShowedFristHowToPlay";
    public static string Achievement_40 = "quararix.achievement.carrots40";
    public static string Achievement_70 = "quararix.achievement.carrots70";
    public static string Achievement_100 = "quararix.achievement.carrots100";
    public static float animationTimescale = 1f;
  }
}
