/*
 * Wraps AppLovin interstitials for the Klondike interstitial list. Init preloads an ad, and
 * CanShow reports whether a preloaded ad exists. Plugin events drive onAppLovinEventReceived. Both
 * loads and load failures emit on OnLoadSubject, and closing schedules a new preload a minute
 * later.
 */
using System;
using UniRx;

public class AppLovinInterstitial : Klondike.InterstitialAdBase
{
    /// <summary>
    /// A BehaviorSubject seeded with a value, so each new subscriber receives one emission
    /// immediately.
    /// </summary>
    private BehaviorSubject<Unit> OnLoadSubject = new BehaviorSubject<Unit>(Unit.Default);

    public override void Init()
    {
        AppLovin.PreloadInterstitial();
    }

    public override bool CanShow()
    {
        return AppLovin.HasPreloadedInterstitial();
    }

    public override void Show()
    {
        // When nothing is preloaded the call does nothing.
        if(CanShow())
        {
            AppLovin.ShowInterstitial();
        }
    }

    public IObservable<Unit> OnLoadAsObservable()
    {
        return OnLoadSubject.AsObservable();
    }

    // Communication from the AppLovin Android plugin
    private void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {
            // The interstitial was shown
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            // The interstitial closed
            Observable
                .Timer(TimeSpan.FromMinutes(1))
                .Subscribe(_ => AppLovin.PreloadInterstitial());
        }
        else if (ev.Contains("LOADEDINTER"))
        {
            // Interstitial ad was successfully loaded.
            OnLoadSubject.OnNext(Unit.Default);
        }
        else if (ev.Equals("LOADINTERFAILED"))
        {
            // Interstitial failed to load.
            OnLoadSubject.OnNext(Unit.Default);
        }
    }
}
