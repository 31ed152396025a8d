/*
 * Decides when to ask the player for a review. Each reminder is a ReminderInfo saved in prefs
 * under "review." plus its key. EnsureDefinitions stores the inspector definitions for keys that
 * have not been saved yet. Show loads the stored copy, counts the call, and opens
 * ReviewRequestWindow once the count passes remindMePer. The window's answer resets the count, and
 * a Never answer turns off that reminder and every other one. onClose receives true only when the
 * window was shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Klondike
{
	public class ReviewReminderProxy : CachedSingletonMonoBehaviour<ReviewReminderProxy>
	{
		public static readonly string KEY_BASE = "review.";

		ReminderInfo currentInfo;

		System.Action<bool> onClose;

		[System.Serializable]
		public class ReminderInfo : IHashSerializable
		{
			public string key;

			public int remindMePer;

			[HideInInspector]
			public bool never;

			public int checkCount;

			public override string ToString ()
			{
				return string.Format ("[ReminderInfo] {0},remindPer={1},never={2},count={3}", key, remindMePer, never, checkCount);
			}

			#region IHashSerializable implementation

			public System.Collections.IDictionary ToHash ()
			{
				return new System.Collections.Hashtable(){
					{"key",key},
					{"remindMePer",remindMePer},
					{"never",never},
					{"checkCount",checkCount}
				};
			}

			public void LoadHash (System.Collections.IDictionary data)
			{
				key = data.GetString("key");
				remindMePer = data.GetInt("remindMePer");
				never = data.GetBool("never");
				checkCount = data.GetInt("checkCount");
			}

			#endregion
		}

		/// <summary>
		/// リマインドする要素リスト
		/// </summary>
		public List<ReminderInfo> definitions = new List<ReminderInfo>();


		#region プロパティ
		// 全部が不要かどうか
		bool NeverRemindAll
		{
			get
			{
				return PrefsSerialize.LoadInt(KEY_BASE + "never_all", 0) == 0 ? false : true;
			}
			set
			{
				PrefsSerialize.Save(KEY_BASE + "never_all", value ? 1 : 0);
			}
		}

		#endregion

		public void EnsureDefinitions ()
		{
			foreach (var item in definitions)
			{
				var info = LoadReminderInfo(item.key);
				if (info != null)
					continue;

				SaveReminderInfo(item);				
			}
		}
		#region メイン
		public void Show(string key, System.Action<bool> onClose = null)
		{
			// Only the latest callback is kept, so a Show call made while a window is open
			// replaces the earlier caller's callback.
			this.onClose = onClose;

			var info = LoadReminderInfo(key);
			// A key that was never saved, for example one that EnsureDefinitions has not stored,
			// reports false and shows nothing.
			if (info == null)
			{
				OnClose(false);
				return;
			}


			if (info.never || NeverRemindAll)
			{
				OnClose(false);
				return;
			}

			info.checkCount++;
			// With remindMePer 3, calls one to three only save the new count. The fourth call
			// reaches 4, which is not below 4, so the window opens. With remindMePer 0, every call
			// opens it.
			if (info.checkCount < info.remindMePer + 1)
			{
				SaveReminderInfo(info);
				OnClose(false);
				return;
			}

			currentInfo = info;
			StartCoroutine(ShowReviewRequestWindow());
		}

		IEnumerator ShowReviewRequestWindow()
		{
			// ゲームオーバー的なダイアログが出た瞬間にでるといい感じじゃないので、次の更新タイミングまで待たせる
			yield return new WaitForEndOfFrame();

			ReviewRequestWindow.Show(OnPopupClose);
		}

		void SaveReminderInfo(ReminderInfo info)
		{
			PrefsSerialize.Save(KEY_BASE + info.key, info);
		}

		ReminderInfo LoadReminderInfo(string key)
		{
			var info = new ReminderInfo();

			var success = PrefsSerialize.Load(KEY_BASE + key, info, false);
			return success == false ? null : info;
		}

		void OnPopupClose(ReviewRequestWindow.UserResponse response)
		{
			switch (response)
			{
				case ReviewRequestWindow.UserResponse.Never:
					currentInfo.never = true;
					NeverRemindAll = true;
					break;
			}

			currentInfo.checkCount = 0;
			SaveReminderInfo(currentInfo);

			OnClose(true);
		}

		void OnClose(bool show)
		{
			if (onClose != null)
				onClose(show);
		}
		#endregion
	}
}
