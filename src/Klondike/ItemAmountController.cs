/*
 * Shows the current count of one saved item (carrots or diamonds, chosen by ItemType) in a Text,
 * and can run a looping warning effect on that text. Start binds the label to the matching
 * ReactiveProperty in SaveManager.status, so the number updates whenever the saved value changes.
 * ShowWarning starts a pulsing scale tween and a red color tween together and keeps both
 * subscriptions in one disposable. StopWarning disposes them and restores the scale and color. The
 * warning flag makes a repeated call to either method return without doing anything.
 */
using System;
using UnityEngine;
using UniRx;
using UniRxExtensions;
using UnityEngine.UI;

namespace Klondike
{
    public class ItemAmountController : MonoBehaviour
    {
        [SerializeField]
        Text text;

        [SerializeField]
        ItemType ItemType;

        ReactiveProperty<int> ItemObserved;

        bool warning = false;

        IDisposable tween;

        public void ShowWarning()
        {
            if (warning) return;
            warning = true;

            if(tween != null) tween.Dispose();

            var scaleTween = ScaleTween().TakeUntilDestroy(gameObject).Subscribe();
            var colorTween = ColorTween().TakeUntilDestroy(gameObject).Subscribe();
            // Both subscriptions are held in one disposable, so StopWarning can end the scale and
            // color effects with a single Dispose.
            tween = StableCompositeDisposable.Create(scaleTween, colorTween);
        }

        public void StopWarning()
        {
            if (!warning) return;
            warning = false;

            tween.Dispose();

            // The resting scale and color are set directly once the tweens have been disposed.
            text.transform.localScale = Vector3.one;
            text.color = Color.black;
        }

        void Start()
        {
            switch (this.ItemType)
            {
                case ItemType.Dango:
                    ItemObserved = SaveManager.status.Carrots;
                    break;

                case ItemType.Diamond:
                    ItemObserved = SaveManager.status.Diamonds;
                    break;
            }

            ItemObserved.Subscribe(v =>
            {
                text.text = v.ToString();
            })
            .AddTo(gameObject);
        }

        IObservable<Unit> ScaleTween()
        {
            var scaleTween = text.transform
                .ObserveTween(
                    x => {
                        var config = new GoTweenConfig();
                        config.scale(new Vector3(1.1f, 1.1f, 1f));
                        // GoKit treats -1 iterations as an endless loop, and PingPong makes the
                        // text grow to 1.1 and shrink back, each half taking 0.2 seconds.
                        config.setIterations(-1, GoLoopType.PingPong);
                        return Go.to(x, 0.2f, config);
                     },
                    x => x.localScale = new Vector3(1f, 1f, 1f))
                .TakeUntilDestroy(text.gameObject);

            return scaleTween;
        }

        IObservable<Unit> ColorTween()
        {
            var colorTween = text
                .ObserveTween(
                    x => {
                        // カラーTweenの設定
                        var config = new GoTweenConfig();
                        config.addTweenProperty(new ColorTweenProperty("color", Color.red));
                        // ここらへんは繰り返しの設定
                        config.setIterations(-1, GoLoopType.PingPong);
                        // play
                        return Go.to(x, 0.5f, config);
                        },
                    x => x.color = Color.white
                )
                .TakeUntilDestroy(text.gameObject);

            return colorTween;
        }
    }
}
