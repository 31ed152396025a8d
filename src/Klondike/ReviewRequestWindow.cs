using System;
using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// iOS/Android向けの好感度評価しますか？ポップアップを表示する機能
    /// </summary>
    public class ReviewRequestContext
    {
        private const string DEFAULT_TITLE_LOCALIZATION_KEY = "ReviewReminder_Title";
        public string title = UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText(DEFAULT_TITLE_LOCALIZATION_KEY);

        private const string DEFAULT_MESSAGE_LOCALIZATION_KEY = "ReviewReminder_Message";
        public string message = UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText(DEFAULT_MESSAGE_LOCALIZATION_KEY);

        private const string DEFAULT_RATE_LOCALIZATION_KEY = "ReviewReminder_Rate";
        public string rate = UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText(DEFAULT_RATE_LOCALIZATION_KEY);

        private const string DEFAULT_REMIND_LOCALIZATION_KEY = "ReviewReminder_Remind";
        public string remind = UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText(DEFAULT_REMIND_LOCALIZATION_KEY);

        private const string DEFAULT_DECLINE_LOCALIZATION_KEY = "ReviewReminder_Decline";
        public string decline = UnityUtility.SingletonMonoBehaviour<Localize>.SharedInstance.GetText(DEFAULT_DECLINE_LOCALIZATION_KEY);
    }

    public static class ReviewRequestWindow
    {
        public enum UserResponse
        {
            Rated,
            Remind,
            Never
        }

        public static bool isOpen { get { return open; } }

        private static bool open = false;
        private static Action<UserResponse> returnResponse;

        public static void Show(Action<UserResponse> onActionTaken = null) 
        {
            Show(new ReviewRequestContext(), onActionTaken);
        }

        public static void Show(ReviewRequestContext context, Action<UserResponse> onActionTaken = null)
        {
            CheckNotAlreadyOpen();

            open = true;
            returnResponse = onActionTaken;

            ShowPlatformDependantRatePopup(context);
        }

        private static void OnActionTaken(UserResponse response)
        {
            if (returnResponse != null) returnResponse(response);
            returnResponse = null;
            open = false;
        }

        private static void CheckNotAlreadyOpen()
        {
            if(open)
            {
                throw new InvalidOperationException("Review Request Window is already open.");
            }
        }
            
        #if UNITY_ANDROID

        private const string ANDROID_STORE_URL_BASE = "market://details?id=";
        public static string AndroidStoreURL { get { return ANDROID_STORE_URL_BASE + GetBundleIdentifier(); } }

        private static AndroidRateUsPopUp rateUsPopup;

        private static void ShowPlatformDependantRatePopup(ReviewRequestContext context)
        {
            var storeUrl = AndroidStoreURL;
            rateUsPopup = AndroidRateUsPopUp.Create (context.title, context.message, storeUrl, context.rate, context.remind, context.decline);
            rateUsPopup.ActionComplete += OnAndroidRateUsPopupClose;
        }

        private static void OnAndroidRateUsPopupClose (AndroidDialogResult dialogueResult) 
        {
            rateUsPopup.ActionComplete -= OnAndroidRateUsPopupClose;
            switch (dialogueResult) 
            {
            case AndroidDialogResult.RATED:
                OnActionTaken (UserResponse.Rated);
                break;
            
            case AndroidDialogResult.REMIND:
                OnActionTaken (UserResponse.Remind);
                break;
            
            case AndroidDialogResult.DECLINED:
                OnActionTaken (UserResponse.Never);
                break;
            
            default:
                throw new InvalidOperationException ("Something went terribly wrong. This response should not occur with a Review Request window.");
            }
        }

        private static string GetBundleIdentifier() 
        {
            var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var act = actClass.GetStatic<AndroidJavaObject>("currentActivity");
            return act.Call<string>("getPackageName");
        }

        #elif UNITY_IOS

        private static void ShowPlatformDependantRatePopup(ReviewRequestContext context)
        {
			IOSNativeReviewRequest.showReviewRequest("", context.title, context.message, context.decline, context.rate, context.remind);
			IOSNativeReviewRequest.OnReviewDecline+= () => { OnActionTaken(UserResponse.Never); };
			IOSNativeReviewRequest.OnReceiveReviewResult += (result) => 
			{ 
				switch(result)
				{
					case IOSNativeReviewRequestResult.Rate:
						OnActionTaken(UserResponse.Rated); 
						break;
					case IOSNativeReviewRequestResult.Remind:
						OnActionTaken(UserResponse.Remind);
						break;
					default:
						throw new InvalidOperationException("Something went terrible wrong. IOS returned a Nontype Native Result.");
				}
			};
        }
        #else

        // No review popup on other platforms: the request ends as a reminder for later.
        private static void ShowPlatformDependantRatePopup(ReviewRequestContext context)
        {
            OnActionTaken(UserResponse.Remind);
        }
        #endif
    }
}
