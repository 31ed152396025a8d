using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Klondike {
	public static class TypeUtility {
		/// <summary>
		/// Turns a value read back from saved data (long, double, string, bool, null, a list) into
		/// the member's type. Null gives the type's default; a DateTime comes back from its text.
		/// </summary>
		public static object ConvertTo(object value, Type type) {
			if (value == null) {
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(value)) {
				return value;
			}
			if (type.IsEnum) {
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value));
			}
			if (type == typeof(DateTime)) {
				return DateTime.Parse(value.ToString());
			}
			if (type.IsArray) {
				var items = ((IEnumerable)value).Cast<object>().ToArray();
				var array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) {
					array.SetValue(ConvertTo(items[i], type.GetElementType()), i);
				}
				return array;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The instance fields and properties of target's type and its base types, private ones
		/// included, that carry attribute T.
		/// </summary>
		public static IEnumerable<MemberInfo> FindMembersByAttribute<T>(object target) where T : Attribute {
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			var result = new List<MemberInfo>();
			for (var type = target.GetType(); type != null; type = type.BaseType) {
				result.AddRange(type.GetFields(flags).Where(f => f.IsDefined(typeof(T), true)));
				result.AddRange(type.GetProperties(flags).Where(p => p.IsDefined(typeof(T), true)));
			}
			return result;
		}
	}
}
