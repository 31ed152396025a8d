// Stand-in for the AppLovin Unity plugin: ads load at once; events reach the listener object as "onAppLovinEventReceived" messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class AppLovin
{
	static string listener;
	static bool interLoaded, rewardedLoaded;

	public static void getDefaultPlugin() { Debug.Log("AppLovin: getDefaultPlugin"); }
	public static void SetSdkKey(string key) { Debug.Log("AppLovin: SetSdkKey " + key); }
	public static void InitializeSdk() { Debug.Log("AppLovin: InitializeSdk"); }
	public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; Debug.Log("AppLovin: SetUnityAdListener " + gameObjectName); }

	public static void PreloadInterstitial() { Debug.Log("AppLovin: PreloadInterstitial"); interLoaded = true; Report("LOADEDINTER"); }
	public static bool HasPreloadedInterstitial() { return interLoaded; }
	public static void ShowInterstitial()
	{
		Debug.Log("AppLovin: ShowInterstitial");
		if (!interLoaded) return;
		interLoaded = false;
		Report("DISPLAYEDINTER", () => Report("HIDDENINTER"));
	}

	public static void LoadRewardedInterstitial() { Debug.Log("AppLovin: LoadRewardedInterstitial"); rewardedLoaded = true; Report("LOADEDREWARDED"); }
	public static bool IsIncentInterstitialReady() { return rewardedLoaded; }
	public static void ShowRewardedInterstitial()
	{
		Debug.Log("AppLovin: ShowRewardedInterstitial");
		if (!rewardedLoaded) return;
		rewardedLoaded = false;
		Report("DISPLAYEDINTER", () => VideoPlayback.Play(() => Report("HIDDENREWARDED")));
	}

	// Sent on the main thread in the next frame: to the object named by SetUnityAdListener, or, while no
	// listener is named, to every object holding a component that handles onAppLovinEventReceived.
	static void Report(string ev, Action then = null)
	{
		Engine.Post(() =>
		{
			Debug.Log("AppLovin: event " + ev);
			if (listener != null)
			{
				var target = GameObject.Find(listener);
				if (target != null) target.SendMessage("onAppLovinEventReceived", ev);
			}
			else
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				var sent = new HashSet<GameObject>();
				foreach (var mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
					if (mb.GetType().GetMethod("onAppLovinEventReceived", all) != null && sent.Add(mb.gameObject))
						mb.gameObject.SendMessage("onAppLovinEventReceived", ev);
			}
			if (then != null) then();
		});
	}
}
