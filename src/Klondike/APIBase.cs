/*
 * Builds request URLs for the game's server API. Every overload ends in the key and value array
 * form. That form formats a base URL from the API name, app identifier and version, adds the saved
 * user id when there is one, then appends each pair as "&key=value". Mismatched input yields null
 * after an error is logged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Klondike
{
	public class APIBase {

		// 送信する援助パラメータを生成
		public static string MakeURL(string apiName)
		{
			return MakeURL (apiName, new string[]{}, new string[]{});
		}

		/// <summary>
		/// Reads str as alternating keys and values, and a repeated key keeps its last value; for
		/// example ("a","1","b","2") appends "&amp;a=1&amp;b=2".
		/// </summary>
		public static string MakeURL(string apiName, params string[] str)
		{
			if (str.Length % 2 != 0)
			{
				Debug.LogError (string.Format("params is Odd! length : {0}", str.Length));
				return null;
			}

			Dictionary<string,string> dict = new Dictionary<string,string> ();
			for (int i = 0; i < str.Length; i = i + 2)
			{
				dict [str [i]] = str [i + 1];
			}

			return MakeURL (apiName, dict);
		}

		public static string MakeURL(string apiName, string key, string value)
		{
			return MakeURL (apiName, new string[] { key }, new string[] { value });
		}

		/// <summary>
		/// Keys and values are copied in the same enumeration order, so each value stays aligned
		/// with its key.
		/// </summary>
		public static string MakeURL(string apiName, Dictionary<string, string> dict) {
			string[] keys = new string[dict.Keys.Count];
			dict.Keys.CopyTo(keys, 0);
			string[] values = new string[dict.Values.Count];
			dict.Values.CopyTo(values, 0);
			return MakeURL (apiName, keys, values);
		}

		public static string MakeURL(string apiName, string[] keys, string[] values) {
			if (keys.Length != values.Length)
			{
				Debug.LogError ("Not equal keys and values length");
				return null;
			}

			string apiURL = null;
			if (string.IsNullOrEmpty(SaveManager.status.UserId))
			{
				apiURL = string.Format(GameConfig.apiURL + GameConfig.apiBaseURL, apiName, Application.identifier, Application.version);
			}
			else
			{
				apiURL = string.Format(GameConfig.apiURL + GameConfig.apiBaseWithUserId, apiName, Application.identifier, Application.version, SaveManager.status.UserId);
			}
			for (int i = 0; i < keys.Length; i++)
			{
				apiURL += MakeValue (keys [i], values [i]);
			}
			return apiURL;
		}

		static string MakeValue(string key, string value)
		{
			return string.Format("&{0}={1}", key, value);
		}
		
	}
}
