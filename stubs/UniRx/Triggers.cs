// Stand-in for UniRx (UniRx.Triggers): components that turn MonoBehaviour messages and drag events into observables.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using UnityEngine;
using UnityEngine.EventSystems;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        bool calledDestroy;
        readonly List<IObserver<Unit>> observers = new List<IObserver<Unit>>();
        CompositeDisposable disposables;

        // Each observer is told on its own, so one that throws (logged) does not keep the others running.
        void OnDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            disposables?.Dispose();
            foreach (var o in observers.ToArray())
            {
                try { o.OnNext(Unit.Default); o.OnCompleted(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            observers.Clear();
        }

        public IObservable<Unit> OnDestroyAsObservable() => (calledDestroy ? Rx.Return(Unit.Default) : Rx.Create<Unit>(o =>
        {
            observers.Add(o);
            return Disposable.Create(() => observers.Remove(o));
        })).Wrap();

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy) disposable.Dispose();
            else (disposables ??= new CompositeDisposable()).Add(disposable);
        }
    }

    /// <summary>
    /// Only the disable message becomes an observable in this stub, while UniRx's trigger also
    /// offers OnEnableAsObservable.
    /// </summary>
    public class ObservableEnableTrigger : MonoBehaviour
    {
        Subject<Unit> onDisable;
        void OnDisable() => onDisable?.OnNext(Unit.Default);
        void OnDestroy() => onDisable?.OnCompleted();
        public IObservable<Unit> OnDisableAsObservable() => onDisable ??= new Subject<Unit>();
    }

    // The host feeds drags through the engine's handler interfaces.
    public class ObservableEventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Only the three drag events reach observers here, unlike UniRx's ObservableEventTrigger,
        /// which also turns pointer, click, scroll and other event-system messages into
        /// observables.
        /// </summary>
        Subject<PointerEventData> onBeginDrag, onDrag, onEndDrag;
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) => onBeginDrag?.OnNext(eventData);
        void IDragHandler.OnDrag(PointerEventData eventData) => onDrag?.OnNext(eventData);
        void IEndDragHandler.OnEndDrag(PointerEventData eventData) => onEndDrag?.OnNext(eventData);
        public IObservable<PointerEventData> OnBeginDragAsObservable() => onBeginDrag ??= new Subject<PointerEventData>();
        public IObservable<PointerEventData> OnDragAsObservable() => onDrag ??= new Subject<PointerEventData>();
        public IObservable<PointerEventData> OnEndDragAsObservable() => onEndDrag ??= new Subject<PointerEventData>();
        void OnDestroy() { onBeginDrag?.OnCompleted(); onDrag?.OnCompleted(); onEndDrag?.OnCompleted(); }
    }

    public static class ObservableTriggerExtensions
    {
        // Emits once when the object is destroyed; at once when it already is.
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
            => (gameObject == null ? Rx.Return(Unit.Default) : GetOrAddDestroyTrigger(gameObject).OnDestroyAsObservable()).Wrap();

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
            => (component == null ? Rx.Return(Unit.Default) : component.gameObject.OnDestroyAsObservable()).Wrap();

        internal static ObservableDestroyTrigger GetOrAddDestroyTrigger(GameObject gameObject)
        {
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            return trigger != null ? trigger : gameObject.AddComponent<ObservableDestroyTrigger>();
        }
    }
}
