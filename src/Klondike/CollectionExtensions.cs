using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Klondike {
	/// <summary>
	/// List helpers, and readers for the hashes that saved data comes back as (Hashtable before
	/// Json, Dictionary and List of long, double, string, bool after).
	/// </summary>
	public static class CollectionExtensions {
		/// <summary>
		/// A null sequence counts as empty.
		/// </summary>
		public static bool IsEmpty<T>(this IEnumerable<T> source) {
			return source == null || !source.Any();
		}

		public static string JoinedString<T>(this IEnumerable<T> source, string separator) {
			return string.Join(separator, source);
		}

		/// <summary>
		/// The items from the last to the first.
		/// </summary>
		public static IEnumerable<T> FromLast<T>(this IList<T> list) {
			for (int i = list.Count - 1; i >= 0; i--) {
				yield return list[i];
			}
		}

		/// <summary>
		/// -1 when the item is not in the list.
		/// </summary>
		public static int GetIndex<T>(this IList<T> list, T item) {
			return list.IndexOf(item);
		}

		public static IEnumerable<(int i, T val)> Indexed<T>(this IEnumerable<T> source) {
			return source.Select((val, i) => (i, val));
		}

		/// <summary>
		/// A shuffled copy, drawn from UnityEngine.Random.
		/// </summary>
		public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source) {
			return source.OrderBy(_ => UnityEngine.Random.Range(0, int.MaxValue)).ToList();
		}

		/// <summary>
		/// Copies the items first, so the action may change the collection (reparent, destroy).
		/// </summary>
		public static void ForeachImmediate<T>(this IEnumerable<T> source, Action<T> action) {
			foreach (var item in source.ToList()) {
				action(item);
			}
		}

		/// <summary>
		/// Copies every entry of other into self, replacing equal keys; returns self.
		/// </summary>
		public static T UpdateWith<T>(this T self, IDictionary other) where T : IDictionary {
			foreach (DictionaryEntry entry in other) {
				self[entry.Key] = entry.Value;
			}
			return self;
		}

		// Readers: a missing key gives 0, false, the default string or an empty sequence.
		public static int GetInt(this IDictionary data, string key) {
			return Convert.ToInt32(data[key]);
		}

		public static bool GetBool(this IDictionary data, string key) {
			return Convert.ToBoolean(data[key]);
		}

		public static string GetString(this IDictionary data, string key, string defaultValue = null) {
			var value = data[key];
			return value == null ? defaultValue : value.ToString();
		}

		public static IEnumerable<object> GetEnumerable(this IDictionary data, string key) {
			var value = data[key] as IEnumerable;
			return value == null ? Enumerable.Empty<object>() : value.Cast<object>();
		}

		public static int[] GetIntArray(this IDictionary data, string key) {
			return data.GetEnumerable(key).Select(Convert.ToInt32).ToArray();
		}
	}
}
