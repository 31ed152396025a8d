/*
 * Shows AppLovin rewarded interstitials as a VideoBase. The plugin reports events to
 * onAppLovinEventReceived, and those events move the availability flag and fire the base-class
 * notifications. A load sets the flag and a show clears it. Closing the ad reloads at once, and a
 * failed load retries after a minute.
 */
using System;
using UniRx;
using UnityEngine;

namespace Ad
{
    /// <summary>
    /// AppLovin SDK の動画クラス
    /// </summary>
    public class AppLovinVideo : VideoBase
    {
        /// <summary>
        /// Set only by a loaded event and cleared by Show, so a second Show before the next load
        /// returns false.
        /// </summary>
        private bool isValid;

        public override bool IsValid { get { return isValid; } }

        private void Start()
        {
            if (Application.isEditor)
            {
                return;
            }

            // Registers this GameObject's name as the plugin's listener, before the first load is
            // requested.
            AppLovin.SetUnityAdListener(this.gameObject.name);
            AppLovin.LoadRewardedInterstitial();
        }

        public override bool Show()
        {
            if (IsValid)
            {
                // Cleared before showing, so repeated calls cannot show the same loaded ad twice.
                isValid = false;

                AppLovin.ShowRewardedInterstitial();
                return true;
            }

            return false;
        }

        private void onAppLovinEventReceived(string ev)
        {
            if (ev.Contains("DISPLAYEDINTER"))
            {
                OnShow();
            }
            else if (ev.Contains("HIDDENREWARDED"))
            {
                OnCompleted();
                // Completed fires before close, so close subscribers can rely on any reward
                // already being handled.
                OnClose();

                AppLovin.LoadRewardedInterstitial();
            }
            else if (ev.Contains("LOADEDREWARDED"))
            {
                isValid = true;
            }
            else if (ev.Contains("LOADREWARDEDFAILED"))
            {
                OnFailed();

                // AddTo disposes the timer with this component, so a retry never runs after it is
                // destroyed.
                Observable
                    .Timer(TimeSpan.FromMinutes(1))
                    .Subscribe(_ => AppLovin.LoadRewardedInterstitial())
                    .AddTo(this);
            }
        }

    }
}
