// Shared by the video ad stand-ins (maio, AppLovin, Unity Ads): a shown video plays for a few seconds of
// game time before it reports how it ended.
using System;
using UnityEngine;

static class VideoPlayback
{
	internal const float Length = 3f;

	internal static void Play(Action ended)
	{
		float end = Time.time + Length;
		IDisposable tick = null;
		tick = Engine.EveryFrame(() =>
		{
			if (Time.time < end) return;
			tick.Dispose();
			ended();
		});
	}
}
