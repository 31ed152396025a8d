// Stand-in for Unity Ads (UnityEngine.Advertisements): a shown video plays to the end and reports Finished through resultCallback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId)
		{
			Debug.Log("Unity Ads: Initialize " + gameId);
			isInitialized = true;
		}

		/// <summary>
		/// Ready for any placement once initialized here; Unity Ads waits until the placement has
		/// an ad.
		/// </summary>
		public static bool IsReady(string placementId) { return isInitialized; }

		public static void Show(string placementId, ShowOptions options)
		{
			Debug.Log("Unity Ads: Show " + placementId);
			Action<ShowResult> report = result => { if (options != null && options.resultCallback != null) options.resultCallback(result); };
			if (isInitialized) VideoPlayback.Play(() => report(ShowResult.Finished));
			else Engine.Post(() => report(ShowResult.Failed));
		}
	}
}
