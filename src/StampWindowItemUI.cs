/*
 * Animates a stamp into place when it starts, moving from moveFrom to moveTo while scaling from
 * 0.4 to 1, then signals ObserveDone once.
 */
using UnityEngine;
using UniRx;

public class StampWindowItemUI : MonoBehaviour
{
    public Vector3 moveFrom;
    public Vector3 moveTo;
    private AsyncSubject<Unit> done;

    public IObservable<Unit> ObserveDone()
    {
        // AsyncSubject keeps its last value, so a late subscriber still gets the signal, but it
        // exists only if ObserveDone was called before the tweens ended.
        return done ?? (done = new AsyncSubject<Unit>());
    }

    void Start()
    {
        ShowTween().TakeUntilDestroy(gameObject).SubscribeWithState(this, (_, self) =>
        {
            self.OnDone();
        });
    }

    void OnDone()
    {
        if (done != null)
        {
            done.OnNext(Unit.Default);
            done.OnCompleted();
        }
    }

    IObservable<Unit> ShowTween()
    {
        var move = transform.ObserveTween(x =>
        {
            var config = new GoTweenConfig();
            config.localPosition(moveTo)
            .setEaseType(GoEaseType.BackIn);
            return Go.to(x, 0.5f, config);
        }, x => x.localPosition = moveFrom);
        var scale = transform.ObserveTween(x =>
        {
            var config = new GoTweenConfig();
            config.scale(new Vector3(1.0f, 1.0f, 1.0f))
            .setEaseType(GoEaseType.BackOut);
            return Go.to(x, 0.5f, config);
        }, x => x.localScale = new Vector3(0.4f, 0.4f, 1.0f));

        // WhenAll emits once both the move and the scale tweens have completed.
        return Observable.WhenAll(move, scale);
    }
}
