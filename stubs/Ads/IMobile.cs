// Stand-in for the i-mobile Unity plugin: inline ad views are created, shown and hidden with a log line; a started spot is ready at once and reports imobileSdkAdsSpotIsReady, a shown full-screen ad imobileSdkAdsSpotDidClose, to the observer object.
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
	public enum AdType { BANNER, MEDIUM_RECTANGLE }
	public enum AdAlignPosition { CENTER }
	public enum AdValignPosition { TOP, BOTTOM, MIDDLE }

	static int lastViewId;
	static string observer;

	public static void registerInline(string partnerId, string mediaId, string spotId) { Debug.Log("i-mobile: registerInline " + partnerId + "/" + mediaId + "/" + spotId); }
	public static void registerFullScreen(string partnerId, string mediaId, string spotId) { Debug.Log("i-mobile: registerFullScreen " + partnerId + "/" + mediaId + "/" + spotId); }
	public static void addObserver(string gameObjectName) { observer = gameObjectName; }
	public static void start(string spotId) { Debug.Log("i-mobile: start " + spotId); Report("imobileSdkAdsSpotIsReady", spotId); }
	public static int show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign)
	{
		Debug.Log("i-mobile: show " + spotId + " " + type + " " + align + "/" + valign + " as view " + (lastViewId + 1));
		return ++lastViewId;
	}
	// A full-screen ad: shown now, closed in the next frame.
	public static void show(string spotId)
	{
		Debug.Log("i-mobile: show full screen " + spotId);
		Report("imobileSdkAdsSpotDidClose", spotId);
	}
	public static void setVisibility(int adViewId, bool visible) { Debug.Log("i-mobile: view " + adViewId + " visible " + visible); }

	static void Report(string message, string spotId)
	{
		var name = observer;
		Engine.Post(() =>
		{
			var target = name == null ? null : GameObject.Find(name);
			if (target != null) target.SendMessage(message, spotId);
		});
	}
}
