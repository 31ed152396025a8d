// Stand-in for the Unity player loop: the frame driver that a host or a test calls, the lifecycle
// messages, coroutines, end-of-frame destruction, scene loading and the resource registry.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Tick> ticks = new List<Tick>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool buildingAsset;
		static string pendingScene;

		/// <summary>Raised by Reset: the native SDKs' stand-ins lose what the old process gave them.</summary>
		internal static event Action Restarted;

		/// <summary>The pointer position the device reports (Input.mousePosition).</summary>
		public static Vector3 mousePosition;

		// ---- the host's side ----

		/// <summary>Runs one frame of the given length in seconds.</summary>
		public static void Step(float seconds = 1f / 60f)
		{
			// Unlike Unity's player loop, a frame here sends no FixedUpdate or OnGUI and runs no
			// physics or rendering. It runs posted actions, Start, Update, yield-null and timed
			// coroutines, EveryFrame ticks, LateUpdate, WaitForEndOfFrame coroutines, and then
			// pending destroys and the scene load.
			Time.Advance(seconds);
			keysDown.Clear();
			keysDown.UnionWith(queuedKeys);
			queuedKeys.Clear();
			for (int n = posted.Count; n > 0 && posted.TryDequeue(out var action); n--) Guard(action);
			RunStarts();
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Invoke(b, "Update");
			RunCoroutines(false);
			foreach (var t in ticks.ToArray()) if (!t.removed) Guard(t.action);
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Invoke(b, "LateUpdate");
			RunCoroutines(true);
			foreach (var o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			if (pendingScene != null) LoadPendingScene();
		}

		/// <summary>Runs frames until the given scaled time has passed.</summary>
		public static void Run(float seconds, float step = 1f / 60f)
		{
			float end = Time.time + seconds;
			do Step(step); while (Time.time < end - 1e-4f);
		}

		public static IDisposable EveryFrame(Action tick)
		{
			var t = new Tick { action = tick };
			ticks.Add(t);
			return t;
		}

		/// <summary>Thread-safe: the action runs on the main thread early in the next frame.</summary>
		public static void Post(Action action) { posted.Enqueue(action); }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; Application.sceneNames.Remove(name); Application.sceneNames.Add(name); }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object LoadResource(string path) { return resources.TryGetValue(path, out var o) ? o : null; }

		/// <summary>Builds a prefab: objects made inside are assets, with no lifecycle until instantiated.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			var was = buildingAsset;
			buildingAsset = true;
			try { return build(); } finally { buildingAsset = was; }
		}

		/// <summary>Makes a ScriptableObject as loading an asset does: fields are filled before Awake.</summary>
		public static T Asset<T>(Action<T> fill) where T : ScriptableObject
		{
			var so = (T)Activator.CreateInstance(typeof(T), true);
			fill(so);
			// Only Awake is sent here. Unity also calls OnEnable on a ScriptableObject when it is
			// created or loaded, which this method does not do.
			Invoke(so, "Awake");
			return so;
		}

		/// <summary>The device's keyboard: the key counts as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key) { queuedKeys.Add(key); }

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
		/// <summary>
		/// Only OnApplicationQuit is sent, and every object stays alive afterwards. A quitting
		/// Unity player goes on to call OnDisable and OnDestroy as it unloads the scene.
		/// </summary>
		public static void Quit() { Broadcast("OnApplicationQuit", null); }

		/// <summary>Drops every object and clears every registry; PlayerPrefs are kept.</summary>
		public static void Reset()
		{
			// A killed app runs none of its objects' callbacks.
			foreach (var go in objects.ToArray()) MarkDestroyed(go);
			objects.Clear(); roots.Clear(); coroutines.Clear(); pendingDestroy.Clear(); ticks.Clear();
			while (posted.TryDequeue(out _)) { }
			scenes.Clear(); resources.Clear(); queuedKeys.Clear(); keysDown.Clear();
			Application.sceneNames.Clear();
			Application.loadedLevelName = null;
			pendingScene = null;
			buildingAsset = false;
			Time.Reset();
			if (Restarted != null) Restarted();
		}

		// ---- object registry and lifecycle ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (!go.isAsset) roots.Add(go);
		}
		internal static void AddRoot(GameObject go) { if (!go.isAsset && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static void MarkAsset(GameObject go)
		{
			go.isAsset = true;
			roots.Remove(go);
			foreach (Transform c in go.transform) MarkAsset(c.gameObject);
		}

		/// <summary>A finished clone becomes a live root object and wakes up.</summary>
		internal static void Unasset(GameObject root)
		{
			SetAsset(root, false);
			roots.Add(root);
			ActivationChanged(root, new HashSet<Behaviour>());
		}
		static void SetAsset(GameObject go, bool value)
		{
			go.isAsset = value;
			foreach (Transform c in go.transform) SetAsset(c.gameObject, value);
		}

		internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
		internal static IEnumerable<Component> LiveComponents() { return LiveObjects().SelectMany(g => g.components).ToArray(); }
		static Behaviour[] Behaviours() { return LiveComponents().OfType<Behaviour>().ToArray(); }

		internal static void Attach(Component c)
		{
			var b = c as Behaviour;
			if (b != null && c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Invoke(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable");
		}

		static IEnumerable<Behaviour> HierarchyBehaviours(GameObject go)
		{
			return go.GetComponentsInChildren<Behaviour>(true);
		}

		internal static HashSet<Behaviour> ActiveBehaviours(GameObject go)
		{
			return new HashSet<Behaviour>(HierarchyBehaviours(go).Where(b => b.awoken && b.isActiveAndEnabled));
		}

		/// <summary>Sends Awake, OnEnable and OnDisable to what the activation change woke or put to sleep.</summary>
		internal static void ActivationChanged(GameObject go, HashSet<Behaviour> before)
		{
			foreach (var b in HierarchyBehaviours(go).ToArray())
			{
				if (b.destroyed) continue;
				bool active = b.gameObject.activeInHierarchy;
				if (active && !b.awoken) Wake(b);
				else if (active && b.enabled && !before.Contains(b)) Invoke(b, "OnEnable");
				else if (!active && before.Contains(b))
				{
					StopCoroutines(b as MonoBehaviour, c => true);
					Invoke(b, "OnDisable");
				}
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var due = Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToArray();
				if (due.Length == 0) return;
				foreach (var b in due)
				{
					if (b.started || !b.isActiveAndEnabled) continue;
					b.started = true;
					var routine = Invoke(b, "Start") as IEnumerator;
					if (routine != null) StartCoroutine((MonoBehaviour)b, routine, null);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				var all = HierarchyBehaviours(go).ToArray();
				foreach (var b in all.Where(b => b.awoken && b.isActiveAndEnabled))
				{
					StopCoroutines(b as MonoBehaviour, c => true);
					Invoke(b, "OnDisable");
				}
				foreach (var b in all.Where(b => b.awoken)) Invoke(b, "OnDestroy");
				if (go.destroyed) return;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				roots.Remove(go);
				MarkDestroyed(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null)
			{
				var b = comp as Behaviour;
				if (b != null && b.awoken)
				{
					StopCoroutines(b as MonoBehaviour, c => true);
					if (b.isActiveAndEnabled) Invoke(b, "OnDisable");
					Invoke(b, "OnDestroy");
				}
				comp.gameObject.components.Remove(comp);
			}
			obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (var c in go.components) c.destroyed = true;
			foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
		}

		static void LoadPendingScene()
		{
			var name = pendingScene;
			pendingScene = null;
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var go in roots.Where(g => !g.keepOnLoad).ToArray()) DestroyNow(go);
			Application.loadedLevelName = name;
			Guard(build);
		}
		internal static void LoadScene(string name) { pendingScene = name; }

		static void Broadcast(string message, object arg)
		{
			foreach (var b in Behaviours().Where(b => b.awoken && b.gameObject.activeInHierarchy))
				Invoke(b, message, arg == null ? null : new[] { arg });
		}

		// ---- messages ----

		/// <summary>Calls the named method, of any access level, if the object's type has it.</summary>
		internal static object Invoke(object target, string name, object[] args = null)
		{
			var m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = Tuple.Create(type, name, argc);
			if (methods.TryGetValue(key, out var found)) return found;
			MethodInfo m = null;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
			return methods[key] = m;
		}

		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "") + "' is inactive!");
				return null;
			}
			var state = new CoroutineState { owner = owner, methodName = methodName };
			state.stack.Push(routine);
			state.handle = new Coroutine { state = state };
			coroutines.Add(state);
			Advance(state);
			return state.handle;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<CoroutineState, bool> which)
		{
			if (ReferenceEquals(owner, null)) return;
			foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) Finish(c);
		}

		static void Finish(CoroutineState c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static void Advance(CoroutineState c)
		{
			c.wait = null;
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!more) { c.stack.Pop(); continue; }
				var current = top.Current;
				var nested = current as IEnumerator;
				var other = current as Coroutine;
				if (nested != null) c.stack.Push(nested);
				else if (other != null && !other.state.done) { c.wait = other; return; }
				else if (other != null) continue;
				else
				{
					var seconds = current as WaitForSeconds;
					// Every other yielded value resumes on the next frame, as null does. Unity
					// instead waits for the FixedUpdate step on WaitForFixedUpdate and for
					// completion on an AsyncOperation.
					c.wait = current is WaitForEndOfFrame ? current : seconds != null ? (object)(Time.time + seconds.seconds) : null;
					c.frame = Time.frameCount;
					return;
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				bool ready;
				if (endOfFrame) ready = c.wait is WaitForEndOfFrame;
				else if (c.wait is WaitForEndOfFrame) ready = false;
				else if (c.wait is Coroutine) ready = ((Coroutine)c.wait).state.done;
				else if (c.wait is float) ready = Time.frameCount > c.frame && Time.time >= (float)c.wait - 1e-5f;
				else ready = Time.frameCount > c.frame;
				if (ready) Advance(c);
			}
		}

		internal sealed class CoroutineState
		{
			public MonoBehaviour owner;
			public string methodName;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public int frame;
			public bool done;
			public Coroutine handle;
			public bool Holds(IEnumerator e) { return stack.Contains(e); }
		}

		sealed class Tick : IDisposable
		{
			public Action action;
			public bool removed;
			public void Dispose() { removed = true; ticks.Remove(this); }
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal Engine.CoroutineState state; }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
}
