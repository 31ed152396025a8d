// Stand-in for Unity's assets and built-in components: textures, sprites, audio, canvas group, camera,
// colliders and raycasts. Nothing is drawn or heard: a renderer and a sound device are not rebuilt,
// the components keep the state the game sets and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Object
	{
		public readonly int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>Nothing is rendered here, so the capture is empty.</summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class Font : Object { }
	public class Material : Object { public int renderQueue; }
	public class Renderer : Component { public Material material = new Material(); }

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] public AudioClip clip;
		[SerializeField] public float volume = 1f;
		[SerializeField] public bool loop;
		float endTime = -1f;
		/// <summary>The one-shot clips this source was asked to play, with their volumes.</summary>
		public readonly List<KeyValuePair<AudioClip, float>> playedOneShots = new List<KeyValuePair<AudioClip, float>>();

		public bool isPlaying { get { return endTime >= 0 && (loop || Time.time < endTime); } }
		public void Play() { endTime = Time.time + (clip != null ? clip.length : 0f); }
		public void Stop() { endTime = -1f; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { playedOneShots.Add(new KeyValuePair<AudioClip, float>(clip, volumeScale)); }
	}

	public sealed class CanvasGroup : Behaviour { [SerializeField] public float alpha = 1f; }

	public class Camera : Behaviour
	{
		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		/// <summary>Screen points and world points coincide: nothing is projected.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] public Vector3 center;
		[SerializeField] public Vector3 size = Vector3.one;
	}

	public class Collider2D : Component { }

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] public Vector2 offset;
		[SerializeField] public Vector2 size = Vector2.one;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>Rays run along +z: a box is hit when the ray's x, y fall inside it and it lies ahead.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
		{
			var hits = new List<RaycastHit>();
			foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
			{
				var local = box.transform.InverseTransformPoint(origin) - box.center;
				if (Math.Abs(local.x) > box.size.x / 2 || Math.Abs(local.y) > box.size.y / 2) continue;
				float z = box.transform.TransformPoint(box.center).z, half = Math.Abs(box.size.z * box.transform.lossyScale.z) / 2;
				float distance = Math.Max(0, z - half - origin.z);
				if (origin.z > z + half || distance > maxDistance) continue;
				hits.Add(new RaycastHit { collider = box, distance = distance });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
		{
			var hits = RaycastAll(origin, direction);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction this is a point test against the boxes, in their own rotated space.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			foreach (var box in Object.FindObjectsOfType<BoxCollider2D>().Reverse())
			{
				var local = (Vector2)box.transform.InverseTransformPoint(origin) - box.offset;
				if (Math.Abs(local.x) <= box.size.x / 2 && Math.Abs(local.y) <= box.size.y / 2) return new RaycastHit2D { collider = box };
			}
			return new RaycastHit2D();
		}
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		/// <summary>Layers named by the project take the next free user layer the first time they are asked for.</summary>
		public static int NameToLayer(string layerName)
		{
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName);
		}
	}

	// Immediate-mode GUI and gizmos: drawing is the renderer's work, which is not rebuilt.
	public enum TextAnchor { MiddleCenter = 4 }
	public enum FontStyle { Normal, Bold }
	public class GUIStyle
	{
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { alignment = other.alignment; fontStyle = other.fontStyle; }
	}
	public class GUISkin { public GUIStyle label = new GUIStyle(); }
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static void Box(Rect position, string text) { }
		/// <summary>No pointer reaches the immediate-mode GUI here.</summary>
		public static bool Button(Rect position, string text) { return false; }
	}
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void Label(string text, GUIStyle style) { }
		public static void EndArea() { }
	}
	public static class GUIUtility { public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { } }
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
