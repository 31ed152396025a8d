/*
 * Bridges the static maio SDK to UniRx streams. Start attaches handlers and starts the SDK, and
 * OnDestroy detaches them. The handlers push finished and failed events into Subjects that callers
 * subscribe to.
 */
using System;
using UnityEngine;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// maio の動画広告. A video watched to the end counts as finished; a skipped one raises nothing.
    /// </summary>
    public class MaioUser : MonoBehaviour
    {
        private readonly Subject<Unit> finished = new Subject<Unit>();
        private readonly Subject<Unit> failed = new Subject<Unit>();

        private void Start()
        {
            // The handlers are attached before Maio.Start, so no event raised during start-up is
            // missed.
            Maio.OnFinishedAd += OnFinishedAd;
            Maio.OnFailed += OnFailedAd;
            Maio.Start(Ad.Constants.Ad.MAIO_MEDIA_ID);
        }

        private void OnDestroy()
        {
            // The events are static, so without removing the handlers the SDK would keep calling
            // into this destroyed component.
            Maio.OnFinishedAd -= OnFinishedAd;
            Maio.OnFailed -= OnFailedAd;
        }

        private void OnFinishedAd(string zoneId, int playtime, bool skipped, string rewardParam)
        {
            if (!skipped)
            {
                finished.OnNext(Unit.Default);
            }
        }

        private void OnFailedAd(string zoneId, Maio.FailReason reason)
        {
            Debug.Log("maio failed: " + reason);
            failed.OnNext(Unit.Default);
        }

        public bool CanShow()
        {
            return Maio.CanShow();
        }

        public void Show()
        {
            Maio.Show();
        }

        public IObservable<Unit> OnFinishedAsObservable()
        {
            return finished;
        }

        public IObservable<Unit> OnFailedAsObservable()
        {
            return failed;
        }
    }
}
