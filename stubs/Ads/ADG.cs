// Stand-in for the AdGeneration (ADG) Unity SDK: each slot loads at once and reports ADGReceiveAd to MessageObjName; a shown interstitial reports ADGCloseInterstitial.
using UnityEngine;

public abstract class ADGSlot<T> where T : ADGSlot<T>
{
	public static string AndroidLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static int[] Margin;

	static void Log(string what) { Debug.Log(typeof(T).Name + ": " + what + " " + AndroidLocationID); }
	public static void initADG() { Log("initADG " + AdType + " " + Horizontal + "/" + Vertical); }
	public static void showADG() { Log("showADG"); }
	public static void hideADG() { Log("hideADG"); }
	public static void finishADG() { Log("finishADG"); }
	public static void loadADG()
	{
		Log("loadADG");
		var name = MessageObjName;
		Engine.Post(() =>
		{
			var target = name == null ? null : GameObject.Find(name);
			if (target != null) target.SendMessage("ADGReceiveAd", "RECEIVED");
		});
	}
}

public class ADGUnitySDK : ADGSlot<ADGUnitySDK> { }
public class ADGUnitySDKLoadingRectangle : ADGSlot<ADGUnitySDKLoadingRectangle> { }
public class ADGUnitySDKResultRectangle : ADGSlot<ADGUnitySDKResultRectangle> { }

// The interstitial slot: showADG shows it and, in the next frame, reports that it was closed.
public class ADGUnitySDKInterstitial : ADGSlot<ADGUnitySDKInterstitial>
{
	public static new void showADG()
	{
		Debug.Log("ADGUnitySDKInterstitial: showADG " + AndroidLocationID);
		var name = MessageObjName;
		Engine.Post(() =>
		{
			var target = name == null ? null : GameObject.Find(name);
			if (target != null) target.SendMessage("ADGCloseInterstitial", "CLOSED");
		});
	}
}
