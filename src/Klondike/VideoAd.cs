/*
 * Picks one rewarded-video network per request and reports the outcome. Show orders maio, AppLovin
 * and Unity Ads by values from DatastoreManager when it is initialized, and otherwise uses that
 * fixed order. It then mutes background music and shows the first provider that can show.
 * Completion and failure from AppLovin, maio and Unity Ads all pass through OnCompleted or
 * OnFailed, which unmute the music and publish to the completed and failed streams.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UniRx;

namespace Klondike {
  public class VideoAd : MonoBehaviour {
    [SerializeField] Ad.AppLovinVideo applovinAd;
    [SerializeField] MaioUser maioUser;
    [SerializeField] private string unityAdsAndroidGameID;
    [SerializeField] private string unityAdsIOSGameID;
    public bool UnityAdsTestMode;
    public enum VideoType {
      Applovin,
      Chartboost,
      Vungle,
      UnityAds,
    }

    UniRx.Subject<VideoType> show;
    UniRx.Subject<UniRx.Unit> completed;
    UniRx.Subject<UniRx.Unit> failed;

    const string MovieTypeMaio = "Maio";
    const string MovieTypeApplovin = "Applovin";
    const string MovieTypeUnityAds = "UnityAds";

    // Use this for initialization
    void Start () {
      // Do Subscribe
      applovinAd.CompletedAsObservable().Subscribe( _ => {
        Debug.Log("VideoAd Applovin CompleteAsObservable");
        OnCompleted();
      }).AddTo(this);

      applovinAd.FailedAsObservable().Subscribe( _ => { 
        Debug.Log("VideoAd Applovin FailedAsObservable");
        OnFailed();
      }).AddTo(this);

      maioUser.OnFinishedAsObservable().Subscribe( _ => { 
        OnCompleted();
      }).AddTo(this);

      maioUser.OnFailedAsObservable().Subscribe( _ => { 
        OnFailed();
      }).AddTo(this);

      // Each platform initializes with its own game ID.
      Advertisement.Initialize(Application.platform == RuntimePlatform.IPhonePlayer ? unityAdsIOSGameID : unityAdsAndroidGameID);
    }

    public void ShowUnityAds() {

      // Unity Ads is shown only when it is initialized and the rewardedVideo placement is ready.
      // Otherwise the request is reported as failed at once, so the music is unmuted.
      if (Advertisement.isInitialized && Advertisement.IsReady("rewardedVideo")) {
        var options = new ShowOptions {
          resultCallback = HandleShowResult,
        };

        Advertisement.Show("rewardedVideo", options);
      } else {
        OnFailed();
      }
    }

    void HandleShowResult(ShowResult result) {

      switch (result) {
        case ShowResult.Finished:
          Debug.Log("The ad was successfully shown.");
          OnCompleted();
          break;
        // A skip earns nothing: it is reported as failed, which unmutes the music.
        case ShowResult.Skipped:
          Debug.Log("The ad was skipped before reaching the end.");
          OnFailed();
          break;
        case ShowResult.Failed:
          Debug.LogError("The ad failed to be shown.");
          OnFailed();
          break;
        // Any other result raises neither event, and the music stays as it was.
        default:
          break;
      }

    }

    public void Show () {

      var list = new List<string>();

      if(CachedSingletonMonoBehaviour<DatastoreManager>.SharedInstance.Initialized) {
        var map = new Dictionary<string, int>();
        // int.Parse throws FormatException if a stored value is not a whole number.
        map.Add(MovieTypeMaio, int.Parse(CachedSingletonMonoBehaviour<DatastoreManager>.SharedInstance.AdData.maio_m));
        map.Add(MovieTypeApplovin, int.Parse(CachedSingletonMonoBehaviour<DatastoreManager>.SharedInstance.AdData.applovin_m));
        map.Add(MovieTypeUnityAds, int.Parse(CachedSingletonMonoBehaviour<DatastoreManager>.SharedInstance.AdData.unityads_m));
        var sortedMap = new List<KeyValuePair<string, int>>(map);
        // Sorted ascending by value, so the smallest number is tried first: maio 2, AppLovin 1 and
        // Unity Ads 3 give AppLovin, maio, Unity Ads. List.Sort is not stable, so ties can come in
        // either order.
        sortedMap.Sort(sortRule);

        foreach(var item in sortedMap) {
          list.Add(item.Key);
        }
      } else {
        list.Add(MovieTypeMaio);
        list.Add(MovieTypeApplovin);
        list.Add(MovieTypeUnityAds);
      }

      if (list.Count > 0) {
        for (var i = 0; i < list.Count; i++) {
          // maio and AppLovin are skipped when not ready. Unity Ads is taken whenever it is
          // reached, and ShowUnityAds reports any readiness failure through OnFailed.
          if(list[i] == MovieTypeMaio && maioUser.CanShow()) {
            Debug.Log(MovieTypeMaio);
            // Music is muted before the ad starts, and OnCompleted or OnFailed unmutes it.
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.SetMuteBGM(true);
            maioUser.Show();
            return;
          } else if(list[i] == MovieTypeApplovin && AppLovin.IsIncentInterstitialReady()) {
            Debug.Log(MovieTypeApplovin);
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.SetMuteBGM(true);
            ShowApplovin();
            return;
          } else if(list[i] == MovieTypeUnityAds) {
            Debug.Log(MovieTypeUnityAds);
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.SetMuteBGM(true);
            ShowUnityAds();
            return;
          }
        }
      }
    }

    int sortRule(KeyValuePair<string, int> kvp1, KeyValuePair<string, int> kvp2) {
      // Negative when kvp1's value is smaller, which gives ascending order.
      return kvp1.Value - kvp2.Value;
    }
    void OnCompleted() {
      Debug.Log("VideoAd OnCompleted");
      CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.SetMuteBGM(false);
      // Nothing is published until someone has asked for the stream, so results before the first
      // subscription are dropped.
      if (completed != null) completed.OnNext(UniRx.Unit.Default);
    }
    public IObservable<UniRx.Unit> CompletedAsObservable() {
      // Every caller gets the same subject, created on the first request.
      return completed = completed ?? new UniRx.Subject<UniRx.Unit>();
    }

    void OnFailed() {
      Debug.Log("VideoAd OnFailed");
      CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.SetMuteBGM(false);
      if (failed != null) failed.OnNext(UniRx.Unit.Default);
    }
    public IObservable<UniRx.Unit> FailedAsObservable() {
      return failed = failed ?? new UniRx.Subject<UniRx.Unit>();
    }

    public bool ShowChartboost () {
      return false;
    }

    public bool ShowVungle() {
      return false;
    }

    public bool ShowApplovin () {
      // Returns false without showing when the AppLovin ad is not valid.
      if (applovinAd.IsValid) {
        applovinAd.Show();
      } else {
        Debug.Log("Applovin Failed");
        return false;
      }

      return true;
    }

  }
}
