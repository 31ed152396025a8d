/*
 * Shows and hides three nend ad placements from inspector references: a bottom banner, a rectangle
 * banner and a native ad view. Native ads reload automatically every 30 seconds while shown. App
 * pause and resume turn that reload off and on, once the first frame has passed.
 */
using UnityEngine;
using NendUnityPlugin.AD;
using NendUnityPlugin.AD.Native;
using NendUnityPlugin.Common;
using UniRx;
using System;

namespace Klondike {
  public class NendAdsController : MonoBehaviour {

    [SerializeField]
    NendAdBanner BottomBanner;
    [SerializeField]
    NendAdBanner Rectangle;
    [SerializeField]
    NendAdNative Native;
    [SerializeField]
    GameObject NendAdNativeView;

    IConnectableObservable<Unit> reloadTrigger;

    void Awake () {
      // NextFrame emits once on the next frame. Replay(1) caches that value, so later subscribers
      // get it at once and earlier ones wait for that frame.
      reloadTrigger = Observable.NextFrame().Replay(1);
      // Connecting starts the observable, and AddTo ends the connection when this GameObject is
      // destroyed.
      reloadTrigger.Connect().AddTo(this.gameObject);

      Rectangle.AdLoaded += OnFinishLoadBanner;

      // 5. 何かしらの原因で失敗した時に呼び出すことが出来ます。
      Rectangle.AdFailedToReceive += OnFailToLoad;
    }


    #region BottomBanner
    public void ShowBanner() {
      // Show goes with Resume and Hide with Pause, so a hidden banner also stops refreshing.
      BottomBanner.Show();
      BottomBanner.Resume();
    }
    public void HideBanner() {
      BottomBanner.Hide();
      BottomBanner.Pause();
    }

    #endregion

    #region  Rectangle 
    public void ShowRectangle() {
      Rectangle.Show();
      Rectangle.Resume();
    }
    public void HideRectangle() {
      Rectangle.Hide();
      Rectangle.Pause();
    }
    // 広告読み込み完了イベント
    void OnFinishLoadBanner(object sender, System.EventArgs args) {
    }

    // 広告読み込み失敗イベント
    void OnFailToLoad(object sender, System.EventArgs args) {
    }

    #endregion

    #region Native
    public void ShowNative() {
      // 一定間隔で自動更新する場合は、以下のメソッドで 間隔(ミリ秒) を指定してください。
      Native.EnableAutoReload(30 * 1000);
      NendAdNativeView.SetActive(true);
    }
    public void HideNative() {
      NendAdNativeView.SetActive(false);
      // 自動更新を止める（時間経過で勝手に更新されてしまうので）
      Native.DisableAutoReload();

    }
    #endregion

    void OnApplicationPause(bool isPaused) {
      if (isPaused) {
        // バックグラウンドになったタイミング
        reloadTrigger.Subscribe( _ => {
          Debug.Log("Application pause");
          this.Native.DisableAutoReload();
        });
      }
      else {
        // アクティブになったタイミング
        reloadTrigger.Subscribe( _ => {
          Debug.Log("Application resume");
          this.Native.EnableAutoReload(30 * 1000);
        });
      }
    }
  }
}
