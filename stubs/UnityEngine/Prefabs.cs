// Stand-in for prefab data: fills a component's unassigned serialized fields with blank objects, as a
// prefab made in the editor would hold them. It stands for data only, never for logic.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Each null field of type GameObject, Transform or a component gets a child object named after
		/// the field (holding that component, itself filled); a Sprite, Texture2D or AudioClip field gets a
		/// blank one. Fields already set, arrays and lists are left as they are.
		/// </summary>
		public static T Fill<T>(T component) where T : Component
		{
			Fill(component, 0);
			return component;
		}

		static void Fill(Component component, int depth)
		{
			for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || f.GetValue(component) as Object) continue;
					var value = Blank(f.FieldType, f.Name, component.transform, depth);
					if (value != null) f.SetValue(component, value);
				}
		}

		static object Blank(Type type, string name, Transform parent, int depth)
		{
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), Vector2.zero);
			if (type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
			if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || depth > 4) return null;
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			var c = go.GetComponent(type) ?? go.AddComponent(type);
			Fill(c, depth + 1);
			return c;
		}
	}
}
