// Stand-in for the i-mobile Unity plugin: inline ad views are created, shown and hidden with a log line.
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
	public enum AdType { BANNER, MEDIUM_RECTANGLE }
	public enum AdAlignPosition { CENTER }
	public enum AdValignPosition { BOTTOM, MIDDLE }

	static int lastViewId;

	public static void registerInline(string partnerId, string mediaId, string spotId) { Debug.Log("i-mobile: registerInline " + partnerId + "/" + mediaId + "/" + spotId); }
	public static void start(string spotId) { Debug.Log("i-mobile: start " + spotId); }
	public static int show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign)
	{
		Debug.Log("i-mobile: show " + spotId + " " + type + " " + align + "/" + valign + " as view " + (lastViewId + 1));
		return ++lastViewId;
	}
	public static void setVisibility(int adViewId, bool visible) { Debug.Log("i-mobile: view " + adViewId + " visible " + visible); }
}
