// Stand-in for Unity's Instantiate: a deep copy of a GameObject hierarchy with its components and
// their serialized fields; references inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject hierarchy in two passes. Copy makes each object and an empty instance of
	/// each component, and records which original maps to which copy. CopyFields then fills public
	/// and SerializeField fields, pointing references at the mapped copies. Unlike Unity's
	/// Instantiate, a UnityEvent field comes back as a fresh empty event, so persistent listeners
	/// set on the original are not carried over.
	/// </summary>
	static class Cloner
	{
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<object, object>();
			var was = Engine.buildingAsset;
			Engine.buildingAsset = true;
			GameObject root;
			try
			{
				root = Copy(original, null, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			finally { Engine.buildingAsset = was; }
			if (!was) Engine.Unasset(root);
			return root;
		}

		internal static Component CloneComponentOwner(Component original)
		{
			var root = Clone(original.gameObject);
			var index = original.gameObject.components.IndexOf(original);
			return root.components[index];
		}

		static GameObject Copy(GameObject o, Transform parent, Dictionary<object, object> map)
		{
			var c = new GameObject(parent == null ? o.name + "(Clone)" : o.name) { layer = o.layer, tag = o.tag };
			c.activeSelf_ = o.activeSelf_;
			if (o.transform is RectTransform) Transform.MakeRect(c);
			map[o] = c;
			map[o.transform] = c.transform;
			if (parent != null)
			{
				c.transform.parentT = parent;
				parent.children.Add(c.transform);
			}
			foreach (var comp in o.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(comp.GetType(), true);
				copy.gameObject = c;
				c.components.Add(copy);
				map[comp] = copy;
			}
			foreach (var child in o.transform.children) Copy(child.gameObject, c.transform, map);
			return c;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			foreach (var f in SerializedFields(from.GetType()))
			{
				object value;
				if (Convert(f.GetValue(from), map, depth, out value)) f.SetValue(to, value);
			}
		}

		static bool Convert(object v, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object) { object m; if (map.TryGetValue(v, out m)) result = m; return true; }
			if (v is UnityEventBase) { result = Activator.CreateInstance(v.GetType()); return true; }
			if (depth > 8) return false;
			var array = v as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(v.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) { object e; if (Convert(array.GetValue(i), map, depth + 1, out e)) copy.SetValue(e, i); }
				result = copy;
				return true;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)v) { object e; Convert(item, map, depth + 1, out e); list.Add(e); }
				result = list;
				return true;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) || typeof(IEnumerable).IsAssignableFrom(type)) return false;
			var clone = Activator.CreateInstance(type, true);
			CopyFields(v, clone, map, depth + 1);
			result = clone;
			return true;
		}
	}
}
