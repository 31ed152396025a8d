/*
 * Shows a loss effect that closes itself. On creation it logs an analytics event and starts a
 * timer, then pops its main area in. After three seconds it shrinks the area, emits on
 * CloseAsObservable and destroys itself. Unlike the roulette dialog, Create makes a new object on
 * every call.
 */
using UnityEngine;
using Klondike;
using UnityEngine.UI;
using UniRx;
using UniRxExtensions;
using System.Collections;
using Firebase.Analytics;

namespace Klondike{
	public class LoseEffectForCard : MonoBehaviour {
	
	    [SerializeField]
	    GameObject mainArea;

	    Subject<Unit> closeSubject = new Subject<Unit>();

	    #region Create method

	    public static LoseEffectForCard Create(GameObject prefab, Transform parent) {
	        GameObject go = Instantiate(prefab);
	        go.transform.SetParent(parent);
	        go.transform.localScale = Vector3.one;
	        go.transform.localPosition = Vector3.zero;
	        LoseEffectForCard instance = go.GetComponent<LoseEffectForCard>();

	        return instance;
	    }

	    #endregion

	    void Awake() {
	        FirebaseAnalytics.LogEvent("roulette_lose");
	        // The coroutine runs as an observable bound to this object's lifetime, so destroying
	        // the object early stops the countdown and no close event fires.
	        this.AutoClose().ToObservableSafe().TakeUntilDestroy(gameObject).Subscribe();
	    }

	    void Start() {
	        ShowTween().TakeUntilDestroy(gameObject).Subscribe();
	    }

	    public IObservable<Unit> CloseAsObservable() {
	        return closeSubject.AsObservable();
	    }

	    IEnumerator AutoClose() {
	        yield return new WaitForSeconds (3.0f);
	        yield return CloseTween().ToYieldInstruction();
			// Emits before Destroy so subscribers run while the object still exists.
			closeSubject.OnNext (Unit.Default);
			Destroy (gameObject);
	    }

	    #region Animation 

	    IObservable<Unit> ShowTween() {
	        return mainArea.transform.ObserveTween(x => {
	            var config = new GoTweenConfig();
	            config.scale(new Vector3(1f, 1f, 1f));
	            config.setEaseType(GoEaseType.BackOut);
	            return Go.to(x, 0.4f, config);
	        }, x => {
	            // Starts from 0.2 scale, and BackOut lets the grow overshoot full size slightly
	            // before settling.
	            x.localScale = new Vector3(0.2f, 0.2f, 1f);
	        }).TakeUntilDestroy(mainArea);
	    }

	    IObservable<Unit> CloseTween() {
	        return mainArea.transform.ObserveTween(x => {
	            var config = new GoTweenConfig();
	            config.scale(new Vector3(0f, 0f, 1f));
	            config.setEaseType(GoEaseType.BackOut);
	            return Go.to(x, 0.2f, config);
	        }).TakeUntilDestroy(mainArea);
	    }

	    #endregion

	}
}
