/*
 * Shows a pop-up after a lost roulette spin. On creation it logs an analytics event and plays a
 * sound, then scales its main area in and waits for one of two buttons. Either button runs the
 * closing animation, emits on its own stream and destroys the dialog. Callers learn which choice
 * was made by subscribing to PurchaseAsObservable or CloseAsObservable right after Create returns.
 */
using UnityEngine;
using Klondike;
using UnityEngine.UI;
using UniRx;
using UniRxExtensions;
using Firebase.Analytics;

public class FailedRouletteDialog : MonoBehaviour {

    [SerializeField]
    GameObject mainArea;
   
    [SerializeField]
    CanvasGroup background;

    [SerializeField]
    Button purchaseButton;

    [SerializeField]
    Button closeButton;

    Subject<Unit> purchaseSubject = new Subject<Unit>();
    Subject<Unit> closeSubject = new Subject<Unit>();

    /// <summary>
    /// Holds the one live dialog, and Create returns it instead of making another. After the dialog
    /// destroys itself, Unity's overloaded null check makes this compare equal to null, so the next
    /// Create builds a fresh one.
    /// </summary>
    static FailedRouletteDialog instance;

    #region Create method

    public static FailedRouletteDialog Create(GameObject prefab, Transform parent) {
        if (instance == null) {
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            instance = go.GetComponent<FailedRouletteDialog>();
        }

        return instance;
    }

    #endregion
    
    /// <summary>
    /// Awake runs only when Create actually instantiates, so the event and sound occur once per
    /// built dialog, not once per Create call.
    /// </summary>
    void Awake() {
        FirebaseAnalytics.LogEvent("roulette_lose");
        CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_lottery_lose);
    }

    void Start() {
        ShowTween().TakeUntilDestroy(gameObject).Subscribe();

        purchaseButton
            .OnClickAsObservable()
            .Subscribe(_ => {
                // The subject fires only after the closing tween completes and before Destroy, so
                // subscribers still run while the object exists.
                CloseTween().Subscribe(__ => {
                    purchaseSubject.OnNext(Unit.Default);
                    Destroy(gameObject);
                });
            });

        closeButton
            .OnClickAsObservable()
            .Subscribe(_ => {
                CloseTween().Subscribe(__ => {
                    closeSubject.OnNext(Unit.Default);
                    Destroy(gameObject);
                });
            });
    }

    public IObservable<Unit> PurchaseAsObservable() {
        return purchaseSubject.AsObservable();
    }

    public IObservable<Unit> CloseAsObservable() {
        return closeSubject.AsObservable();
    }

    #region Animation 

    IObservable<Unit> ShowTween() {
        return mainArea.transform.ObserveTween(x => {
            var config = new GoTweenConfig();
            config.scale(new Vector3(1f, 1f, 1f));
            config.setEaseType(GoEaseType.ExpoOut);
            return Go.to(x, 0.4f, config);
        }, x => {
            // Sets the start scale to 0.2 before the 0.4 s ExpoOut tween grows it to full size.
            x.localScale = new Vector3(0.2f, 0.2f, 1f);
        }).TakeUntilDestroy(mainArea);
    }

    IObservable<Unit> CloseTween() {
        var mainAreaTween = mainArea.transform.ObserveTween(x => {
            var config = new GoTweenConfig();
            config.scale(new Vector3(0f, 0f, 1f));
            config.setEaseType(GoEaseType.ExpoOut);
            return Go.to(x, 0.2f, config);
        }).TakeUntilDestroy(mainArea);

        var backgroundTween = background.ObserveTween(x => {
            var config = new GoTweenConfig();
            config.floatProp("alpha", 0f);
            config.setEaseType(GoEaseType.ExpoOut);
            return Go.to(x, 0.2f, config);
        }).TakeUntilDestroy(background);

        // Runs the 0.2 s shrink and the background fade side by side. Zip waits until both have
        // emitted, a[1] keeps the background's value, and First completes after that single pair,
        // so the caller continues only once both tweens have ended.
        return Observable.Zip(mainAreaTween, backgroundTween)
            .Select(a => a[1])
            .First();
    }

    #endregion

}
