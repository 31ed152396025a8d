// Stand-in for UniRx (Unity reactive extensions): subjects, reactive properties and operators on System.Reactive; frame sources on UnityEngine.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UniRx.Triggers;
using Rx = System.Reactive.Linq.Observable;
using RxExt = System.ObservableExtensions;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
        public override string ToString() => "()";
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }

    // The subjects wrap System.Reactive's so that no System.Reactive type shows in the public API.
    public class Subject<T> : IObserver<T>, IObservable<T>
    {
        readonly RxSubjects.Subject<T> inner = new RxSubjects.Subject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    public class AsyncSubject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly RxSubjects.AsyncSubject<T> inner = new RxSubjects.AsyncSubject<T>();
        public void Dispose() => inner.Dispose();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    public class BehaviorSubject<T> : IObserver<T>, IObservable<T>
    {
        readonly RxSubjects.BehaviorSubject<T> inner;
        public BehaviorSubject(T defaultValue) { inner = new RxSubjects.BehaviorSubject<T>(defaultValue); }
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    // Emits the current value on subscribe, then each changed value.
    public class ReactiveProperty<T> : IObservable<T>
    {
        T value;
        readonly RxSubjects.Subject<T> changed = new RxSubjects.Subject<T>();
        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed.OnNext(value);
            }
        }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changed.Subscribe(observer);
        }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    // Follows its source from creation; emits the latest value (once there is one) on subscribe, then changes.
    public class ReadOnlyReactiveProperty<T> : IObservable<T>, IDisposable
    {
        T value;
        bool hasValue;
        readonly RxSubjects.Subject<T> changed = new RxSubjects.Subject<T>();
        readonly IDisposable source;
        public ReadOnlyReactiveProperty(IObservable<T> source)
        {
            this.source = RxExt.Subscribe(source, v =>
            {
                if (hasValue && EqualityComparer<T>.Default.Equals(value, v)) return;
                value = v;
                hasValue = true;
                changed.OnNext(v);
            }, changed.OnError, changed.OnCompleted);
        }
        public T Value => value;
        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (hasValue) observer.OnNext(value);
            return changed.Subscribe(observer);
        }
        public void Dispose() => source.Dispose();
    }

    public static class ReactivePropertyExtensions
    {
        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) => new ReadOnlyReactiveProperty<T>(source);
    }

    public static class Disposable
    {
        public static IDisposable Create(Action disposeAction) => System.Reactive.Disposables.Disposable.Create(disposeAction);
    }

    public static class StableCompositeDisposable
    {
        public static IDisposable Create(IDisposable disposable1, IDisposable disposable2) => new CompositeDisposable(disposable1, disposable2);
    }

    // A coroutine can `yield return` it; it waits until the observable completes (subscribed at once).
    public class ObservableYieldInstruction<T> : IEnumerator
    {
        bool done;
        Exception error;
        internal ObservableYieldInstruction(IObservable<T> source)
        {
            RxExt.Subscribe(source, _ => { }, e => { error = e; done = true; }, () => done = true);
        }
        public bool MoveNext()
        {
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return !done;
        }
        public object Current => null;
        public void Reset() { }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => RxExt.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => RxExt.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) => RxExt.Subscribe(source, onNext, onError);
        public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext)
            => RxExt.Subscribe(source, x => onNext(x, state));
        public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext, Action<Exception, TState> onError)
            => RxExt.Subscribe(source, x => onNext(x, state), e => onError(e, state));
    }

    public static class DisposableExtensions
    {
        // Disposed when the object is destroyed; at once when it already is.
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) disposable.Dispose();
            else ObservableTriggerExtensions.GetOrAddDestroyTrigger(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null) { disposable.Dispose(); return disposable; }
            return disposable.AddTo(component.gameObject);
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this UnityEngine.UI.Button button) => (Rx.Create<Unit>(o =>
        {
            UnityEngine.Events.UnityAction call = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(call);
            return Disposable.Create(() => button.onClick.RemoveListener(call));
        })).Wrap();
    }

    public static class ObservableWWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        // A real GET; the bytes or the error reach the observer on the main thread (Engine.Post).
        public static IObservable<byte[]> GetAndGetBytes(string url) => (Rx.Create<byte[]>(o =>
        {
            var cancel = new CancellationTokenSource();
            // A failed GET reaches OnError as the HttpClient exception. A request still running
            // after 10 seconds ends as a cancelled task that carries no exception, so it arrives
            // as a TimeoutException. UniRx's ObservableWWW puts no such time limit on a request
            // and reports an HTTP error as a WWWErrorException.
            Task.Run(() => http.GetByteArrayAsync(url, cancel.Token)).ContinueWith(t => Engine.Post(() =>
            {
                if (cancel.IsCancellationRequested) return;
                if (t.IsCompletedSuccessfully) { o.OnNext(t.Result); o.OnCompleted(); }
                else o.OnError(t.Exception?.GetBaseException() ?? new TimeoutException("GET " + url + " timed out"));
            }));
            return Disposable.Create(cancel.Cancel);
        })).Wrap();
    }

    public static class Observable
    {
        // Frame sources: each subscription ticks once per engine frame (Engine.EveryFrame) until disposed;
        // System.Reactive's Create disposes the tick after OnCompleted.
        static IObservable<T> OnFrames<T>(Func<IObserver<T>, Action> tick) => (Rx.Create<T>(o => Engine.EveryFrame(tick(o)))).Wrap();

        public static IObservable<long> EveryUpdate() => OnFrames<long>(o => { long n = 0; return () => o.OnNext(n++); });

        public static IObservable<Unit> NextFrame() => OnFrames<Unit>(o =>
        {
            int frame = Time.frameCount;
            return () => { if (Time.frameCount == frame) return; o.OnNext(Unit.Default); o.OnCompleted(); };
        });

        // Timer and Interval count scaled game time (Time.time).
        public static IObservable<long> Timer(TimeSpan dueTime) => OnFrames<long>(o =>
        {
            double due = Time.time + dueTime.TotalSeconds;
            return () => { if (Time.time < due) return; o.OnNext(0); o.OnCompleted(); };
        });

        public static IObservable<long> Interval(TimeSpan period) => OnFrames<long>(o =>
        {
            double next = Time.time + period.TotalSeconds;
            long n = 0;
            return () => { if (Time.time < next) return; next += period.TotalSeconds; o.OnNext(n++); };
        });

        // Runs the coroutine on the hidden dispatcher; completes when it ends, stops it when disposed.
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine) => (Rx.Create<T>(o =>
        {
            var cancel = new BooleanDisposable();
            MainThreadDispatcher.Instance.StartCoroutine(RunCoroutine(coroutine, o, cancel));
            return cancel;
        })).Wrap();

        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) => FromCoroutine<Unit>(o => ThenUnit(coroutine(), o));

        static IEnumerator ThenUnit(IEnumerator body, IObserver<Unit> o)
        {
            yield return body;
            o.OnNext(Unit.Default);
        }

        // The coroutine's own exception goes to OnError; one thrown by a subscriber goes on to the engine,
        // which logs it as uncaught.
        static IEnumerator RunCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine, IObserver<T> o, BooleanDisposable cancel)
        {
            bool inSubscriber = false;
            var body = coroutine(System.Reactive.Observer.Create<T>(x => { inSubscriber = true; o.OnNext(x); inSubscriber = false; }, o.OnError, o.OnCompleted));
            while (!cancel.IsDisposed)
            {
                bool more;
                try { more = body.MoveNext(); }
                catch (Exception e) { if (inSubscriber) throw; o.OnError(e); yield break; }
                if (!more) { o.OnCompleted(); yield break; }
                yield return body.Current;
            }
        }

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => (Rx.Create(subscribe)).Wrap();

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => (Rx.Select(source, selector)).Wrap();
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => (Rx.Where(source, predicate)).Wrap();
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => (Rx.SelectMany(source, selector)).Wrap();
        // Ignores values that arrive while the first one is being handled (re-entrant sources).
        public static IObservable<T> First<T>(this IObservable<T> source) => (Rx.Create<T>(o =>
        {
            bool published = false;
            return RxExt.Subscribe(source, x => { if (published) return; published = true; o.OnNext(x); o.OnCompleted(); },
                o.OnError, () => { if (!published) o.OnError(new InvalidOperationException("sequence is empty")); });
        })).Wrap();
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => (Rx.Take(source, count)).Wrap();
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => (Rx.Skip(source, count)).Wrap();
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => (Rx.Do(source, onNext)).Wrap();
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count) => (Rx.Buffer(source, count)).Wrap();
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => (Rx.AsObservable(source)).Wrap();
        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) => (Rx.Merge(sources)).Wrap();
        public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources) => (Rx.Zip(sources)).Wrap();
        public static IObservable<IList<T>> CombineLatest<T>(this IEnumerable<IObservable<T>> sources) => (Rx.CombineLatest(sources)).Wrap();

        // One Unit once every source has completed.
        public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources) => (Rx.Select(Rx.LastOrDefaultAsync(Rx.Merge(sources)), _ => Unit.Default)).Wrap();

        public static IConnectableObservable<T> Replay<T>(this IObservable<T> source, int bufferSize) => new Connectable<T>(Rx.Replay(source, bufferSize));

        sealed class Connectable<T> : IConnectableObservable<T>
        {
            readonly RxSubjects.IConnectableObservable<T> inner;
            public Connectable(RxSubjects.IConnectableObservable<T> inner) { this.inner = inner; }
            public IDisposable Connect() => inner.Connect();
            public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        }

        public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) => new ObservableYieldInstruction<T>(source);

        // Completes when the target is destroyed (at once when it already is).
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) => (Rx.TakeUntil(source, target.OnDestroyAsObservable())).Wrap();
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target) => (Rx.TakeUntil(source, target.OnDestroyAsObservable())).Wrap();
    }

    // Hidden host for FromCoroutine, kept across scene loads and recreated after it was destroyed.
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    instance = go.AddComponent<MainThreadDispatcher>();
                }
                return instance;
            }
        }
    }
}
