// Stand-in for the maio video ad SDK: after Start a video is ready at once; a shown video plays, then reports finished.
using System;
using UnityEngine;

public static class Maio
{
	public enum FailReason { Unknown, AdStockOut, NetworkConnection }

	// zoneId, playtime in seconds, skipped, reward parameter
	public static event Action<string, int, bool, string> OnFinishedAd;
	public static event Action<string, FailReason> OnFailed;

	static bool started;

	static Maio() { Engine.Restarted += () => { OnFinishedAd = null; OnFailed = null; started = false; }; }

	public static void Start(string mediaId) { Debug.Log("maio: Start " + mediaId); started = true; }
	public static bool CanShow() { return started; }
	public static void Show()
	{
		Debug.Log("maio: Show");
		if (!started)
		{
			Engine.Post(() => { if (OnFailed != null) OnFailed("", FailReason.Unknown); });
			return;
		}
		VideoPlayback.Play(() =>
		{
			if (OnFinishedAd != null) OnFinishedAd("", (int)VideoPlayback.Length, false, "");
		});
	}
}
