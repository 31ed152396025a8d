// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 lossyScale { get { return parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale); } }
		public Quaternion rotation
		{
			get { return parentT == null ? m_LocalRotation : parentT.rotation * m_LocalRotation; }
			set { m_LocalRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }

		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>With worldPositionStays the world position, rotation and scale are kept.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT && p != null) return;
			var before = Engine.ActiveBehaviours(gameObject);
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this); else Engine.RemoveRoot(gameObject);
			parentT = p;
			if (p != null)
			{
				p.children.Add(this);
				if (p.gameObject.isAsset) Engine.MarkAsset(gameObject);
			}
			else Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActivationChanged(gameObject, before);
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			// For a root object, Siblings builds a new list from Engine.roots, so the move never
			// reaches Engine.roots; Unity reorders root objects in the scene too.
			var list = Siblings();
			list.Remove(this);
			list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		List<Transform> Siblings() { return parentT != null ? parentT.children : Engine.roots.Select(g => g.transform).ToList(); }

		/// <summary>Swaps the object's Transform for a RectTransform, as Unity does when UI is added.</summary>
		internal static RectTransform MakeRect(GameObject go)
		{
			var old = go.transform;
			var rt = new RectTransform { gameObject = go, parentT = old.parentT, children = old.children };
			rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			foreach (var c in rt.children) c.parentT = rt;
			go.components[0] = rt;
			return rt;
		}
	}

	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
		/// <summary>
		/// anchoredPosition is taken as plain localPosition, and rect is centred on the origin,
		/// which matches Unity only with a centred pivot and anchors that meet at the parent's
		/// centre.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Rect rect { get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); } }
	}
}
