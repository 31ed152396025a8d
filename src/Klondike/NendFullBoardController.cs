/*
 * Interstitial full-board ad built on InterstitialAdBase. Init creates the ad from the Android
 * spot ID and API key, wires its events and starts loading. isReady becomes true when a load
 * succeeds and false when the ad is dismissed, and the next ad is then loaded at once. Load errors
 * are only logged, which leaves isReady false.
 */
using UnityEngine;

namespace Klondike {
  public class NendFullBoardController : InterstitialAdBase {

    public string IOSApiKey;
    public string IOSSpotID;
    public string AndroidApiKey;
    public string AndroidSpotID;
    private NendUnityPlugin.AD.FullBoard.NendAdFullBoard m_Ad;
    private string m_Status = string.Empty;
    private bool isReady = false;

    public override void Init () {
      this.m_Ad = NendUnityPlugin.AD.FullBoard.NendAdFullBoard.NewFullBoardAd(this.AndroidSpotID, this.AndroidApiKey);
      this.m_Ad.AdLoaded += (_) => { this.isReady = true; };
      this.m_Ad.AdFailedToLoad += delegate (NendUnityPlugin.AD.FullBoard.NendAdFullBoard ad, NendUnityPlugin.AD.FullBoard.NendAdFullBoard.FullBoardAdErrorType error) {
        switch (error) {
          case NendUnityPlugin.AD.FullBoard.NendAdFullBoard.FullBoardAdErrorType.FailedAdRequest:
            Debug.Log("Nend Full Borad FailedAdRequest");
            break;
          case NendUnityPlugin.AD.FullBoard.NendAdFullBoard.FullBoardAdErrorType.FailedDownloadImage:
            Debug.Log("Nend Full Borad FailedDownloadImage");
            break;
          case NendUnityPlugin.AD.FullBoard.NendAdFullBoard.FullBoardAdErrorType.InvalidAdSpaces:
            Debug.Log("Nend Full Borad InvalidAdSpaces");
            break;
        }
      };

      this.m_Ad.AdShown += delegate (NendUnityPlugin.AD.FullBoard.NendAdFullBoard ad) {
      };

      this.m_Ad.AdClicked += delegate (NendUnityPlugin.AD.FullBoard.NendAdFullBoard ad) {
      };

      this.m_Ad.AdDismissed += delegate (NendUnityPlugin.AD.FullBoard.NendAdFullBoard ad) {
        // Clearing isReady before reloading keeps CanShow false until the replacement ad has
        // loaded.
        this.isReady = false;
        LoadAd();
      };

      LoadAd();
    }

    public void LoadAd() {
      // Calls made before Init, while m_Ad is still null, do nothing.
      if (this.m_Ad != null) {
        this.m_Status = "Loading...";
        this.m_Ad.Load();
      }
    }

    public override bool CanShow() {
      // Show does not check isReady, so callers must check it here first.
      return this.isReady;
    }

    public override void Show () {
      if (this.m_Ad != null) {
        this.m_Ad.Show();
      }
    }

  }
}
