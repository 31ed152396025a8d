/*
 * A video ad: callers check IsValid, call Show, and follow showing, failure, closing and
 * completion through four observable streams.
 */
using System;
using UniRx;

namespace Ad
{
    /// <summary>
    /// 動画広告のインターフェース
    /// </summary>
    public interface IVideo
    {
        bool Show();
        bool IsValid { get; }
        IObservable<Unit> ShowAsObservable();
        IObservable<Unit> FailedAsObservable();
        IObservable<Unit> CloseAsObservable();
        IObservable<Unit> CompletedAsObservable();
    }
}
