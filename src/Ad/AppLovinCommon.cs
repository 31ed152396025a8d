/*
 * Initializes AppLovin on device builds only: outside the editor it creates the default plugin,
 * sets the serialized SDK key, then initializes the SDK.
 */
using UnityEngine;

namespace Ad
{
    /// <summary>
    /// AppLovin に共通するものを初期化する
    /// </summary>
    public class AppLovinCommon : MonoBehaviour
    {
        [SerializeField]
        private string sdkKey;

        private void Awake()
        {
            // エディタでは呼ばない
            if (Application.isEditor)
            {
                return;
            }

            // AppLovinPluginはシーン終了時に削除するので、破棄されないようにインスタンス化しておく 
            AppLovin.getDefaultPlugin();
        
            AppLovin.SetSdkKey(sdkKey);
            AppLovin.InitializeSdk();
        }
    }   
}
