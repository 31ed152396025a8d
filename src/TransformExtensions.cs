using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shorthands for building the scene: resetting transforms, making children, copying objects and
/// offsetting vectors.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// Local position and rotation to zero and scale to one, so the object sits at its parent's origin.
	/// </summary>
	public static void Reset(this Transform t)
	{
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static void Init(this Transform t)
	{
		t.Reset();
	}

	/// <summary>
	/// A new child object at the parent's origin holding a new T, named after T.
	/// </summary>
	public static T CreateChild<T>(this Transform parent) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.SetParent(parent);
		go.transform.Reset();
		return go.AddComponent<T>();
	}

	public static GameObject Copy(this GameObject original)
	{
		return Object.Instantiate(original);
	}

	/// <summary>
	/// The direct children, as they are now.
	/// </summary>
	public static IEnumerable<Transform> Children(this Transform t)
	{
		return t.Cast<Transform>().ToList();
	}

	public static Vector3 AddX(this Vector3 v, float x) { return new Vector3(v.x + x, v.y, v.z); }
	public static Vector3 AddY(this Vector3 v, float y) { return new Vector3(v.x, v.y + y, v.z); }
	public static Vector3 AddZ(this Vector3 v, float z) { return new Vector3(v.x, v.y, v.z + z); }
	public static Vector3 SetX(this Vector3 v, float x) { return new Vector3(x, v.y, v.z); }
	public static Vector2 Add(this Vector2 v, float x, float y) { return new Vector2(v.x + x, v.y + y); }
}
