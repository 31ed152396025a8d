/*
 * Gives video ads four notification streams: show, failed, close and completed. Subclasses raise
 * these through the protected On* methods. Each subject is created lazily the first time its
 * observable is requested. Before that, the matching On* call does nothing, and an event raised
 * then is not replayed to later subscribers.
 */
using UnityEngine;
using UniRx;

namespace Ad
{
    /// <summary>
    /// 動画広告の基底クラス
    /// </summary>
    public abstract class VideoBase : MonoBehaviour, IVideo
    {
        /// <summary>
        /// Stays null until ShowAsObservable is first called; the other three subjects follow the
        /// same rule.
        /// </summary>
        private Subject<Unit> show;
        private Subject<Unit> failed;
        private Subject<Unit> close;
        private Subject<Unit> completed;

        public abstract bool Show();
        public abstract bool IsValid { get; }

        protected void OnShow()
        {
            if (show != null)
            {
                show.OnNext(Unit.Default);
            }
        }

        protected void OnFailed()
        {
            if (failed != null)
            {
                failed.OnNext(Unit.Default);
            }
        }

        protected void OnClose()
        {
            if (close != null)
            {
                close.OnNext(Unit.Default);
            }
        }

        protected void OnCompleted()
        {
            if (completed != null)
            {
                completed.OnNext(Unit.Default);
            }
        }

        public IObservable<Unit> ShowAsObservable()
        {
            // Creates the subject on first request and returns the same one afterwards, so all
            // subscribers share it.
            return show ?? (show = new Subject<Unit>());
        }

        public IObservable<Unit> FailedAsObservable()
        {
            return failed ?? (failed = new Subject<Unit>());
        }

        public IObservable<Unit> CloseAsObservable()
        {
            return close ?? (close = new Subject<Unit>());
        }

        public IObservable<Unit> CompletedAsObservable()
        {
            return completed ?? (completed = new Subject<Unit>());
        }
    }
}
