// Stand-in for the Unity player loop, driven by the host: scenes built by host-registered builders (an
// asynchronous load takes a quarter of a second, its progress rising), the script lifecycle (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy; found by reflection, private too),
// coroutines, Invoke, deferred Destroy and Instantiate; as Unity's serializer does, a component's serialized
// string fields start as "", its arrays and lists empty. One frame is 1/60 s, scaled by Time.timeScale.
// Nothing here is game logic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		/// <summary>The frames an asynchronous scene load takes, its progress rising on each.</summary>
		const int SceneLoadFrames = 15;

		/// <summary>Host setting: print Debug.Log even while the game has logging turned off.</summary>
		public static bool Logs;
		/// <summary>Exceptions thrown by the game's messages and coroutines (each is printed too).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		internal sealed class SceneData
		{
			public string name;
			public int handle;
			public bool loaded = true;
		}

		internal sealed class Lifecycle
		{
			public bool awoken, started, enabled;
			public Action update, fixedUpdate, lateUpdate;
		}

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
		static readonly List<(string name, AsyncOperation op)> sceneLoads = new List<(string, AsyncOperation)>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static List<Action> nextFrame = new List<Action>();
		static readonly SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad", handle = -1 };
		static SceneData active, building;
		static int lastHandle;
		static float fixedAccumulator;

		internal static SceneData ActiveScene => active;
		internal static IEnumerable<GameObject> Objects => objects;

		// ---- host API ----

		/// <summary>Registers the builder that makes a scene's objects when the game loads it by name.</summary>
		public static void AddScene(string name, Action builder) => builders[name] = builder;

		/// <summary>Makes an asset root: a prefab outside any scene, with no lifecycle until instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			objects.Remove(go);
			go.asset = true;
			go.sceneData = null;
			return go;
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = FrameTime;
			Time.unscaledTime += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			foreach (AudioSource source in Find<AudioSource>(false)) source.Advance(Time.unscaledDeltaTime);
			List<Action> calls = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action call in calls)
			{
				try { call(); }
				catch (Exception e) { Report(e); }
			}
			ProcessSceneLoads();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Broadcast(l => l.fixedUpdate);
				// WaitForFixedUpdate coroutines resume here before Physics.Simulate, whereas Unity
				// resumes them after its physics step and its trigger and collision messages.
				Resume(c => c.wait is WaitForFixedUpdate);
				Physics.Simulate();
				RunStarts();
			}
			RunStarts();
			Broadcast(l => l.update);
			Resume(IsReady);
			RunInvokes();
			Broadcast(l => l.lateUpdate);
			Render();
			Resume(c => c.wait is WaitForEndOfFrame);
			RunDestroys();
		}

		/// <summary>Like a fresh start of the player: every object, scene, coroutine and timer is gone.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); pendingStart.Clear(); pendingAwake.Clear(); coroutines.Clear();
			invokes.Clear(); destroys.Clear(); sceneLoads.Clear(); scenes.Clear(); builders.Clear(); Errors.Clear(); nextFrame.Clear();
			Physics.Reset();
			active = building = null;
			fixedAccumulator = 0;
			Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1;
			SceneManager.sceneLoaded = null;
		}

		/// <summary>For the outside stand-ins: answers that come back on the next frame, as a service's would.</summary>
		internal static void NextFrame(Action call) => nextFrame.Add(call);

		// ---- scenes ----

		internal static AsyncOperation LoadScene(string name, bool async)
		{
			if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			var op = new AsyncOperation { frames = async ? SceneLoadFrames : 1, startFrame = Time.frameCount };
			sceneLoads.Add((name, op));
			return op;
		}

		static void ProcessSceneLoads()
		{
			while (sceneLoads.Count > 0)
			{
				var (name, op) = sceneLoads[0];
				if (Time.frameCount - op.startFrame < op.frames)
				{
					op.progress = (Time.frameCount - op.startFrame) / (float)op.frames;
					return;
				}
				sceneLoads.RemoveAt(0);
				foreach (SceneData s in scenes) s.loaded = false;
				foreach (GameObject go in objects.ToArray())
				{
					if (go.sceneData != dontDestroy && go.transform.parent == null) DestroyNow(go);
				}
				scenes.Clear();
				RenderSettings.Reset();
				var scene = new SceneData { name = name, handle = ++lastHandle };
				scenes.Add(scene);
				active = building = scene;
				try { builders[name](); }
				catch (Exception e) { Report(e); }
				building = null;
				MonoBehaviour[] made = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (MonoBehaviour mb in made) Wake(mb);
				op.Finish();
				SceneManager.sceneLoaded?.Invoke(new Scene(scene), LoadSceneMode.Single);
			}
		}

		static SceneData Target()
		{
			if (building != null) return building;
			if (active == null)
			{
				active = new SceneData { name = "Untitled", handle = ++lastHandle };
				scenes.Add(active);
			}
			return active;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.asset) return;
			SetScene(go.transform.root.gameObject, dontDestroy, false);
		}

		static bool IsLive(GameObject go) => !go.asset && !go.destroyed && go.sceneData != null && go.sceneData.loaded;

		static void SetScene(GameObject go, SceneData scene, bool asset)
		{
			go.sceneData = scene;
			go.asset = asset;
			if (asset) objects.Remove(go);
			foreach (Transform child in go.transform.children) SetScene(child.gameObject, scene, asset);
		}

		// ---- objects and the lifecycle ----

		internal static void Register(GameObject go)
		{
			go.sceneData = Target();
			objects.Add(go);
		}

		internal static void ParentChanged(GameObject go)
		{
			Transform parent = go.transform.parent;
			if (parent != null && (parent.gameObject.sceneData != go.sceneData || parent.gameObject.asset != go.asset))
				SetScene(go, parent.gameObject.sceneData, parent.gameObject.asset);
		}

		internal static void ComponentAdded(Component c)
		{
			if (!(c is MonoBehaviour mb) || !IsLive(c.gameObject)) return;
			Track(mb);
			if (building != null) pendingAwake.Add(mb);
			else Wake(mb);
		}

		static void Track(MonoBehaviour mb)
		{
			mb.life = new Lifecycle();
			behaviours.Add(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.life.awoken)
			{
				mb.life.awoken = true;
				mb.life.update = Message(mb, "Update");
				mb.life.fixedUpdate = Message(mb, "FixedUpdate");
				mb.life.lateUpdate = Message(mb, "LateUpdate");
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.life.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
		}

		static void Enable(MonoBehaviour mb)
		{
			mb.life.enabled = true;
			Call(mb, "OnEnable");
			if (!mb.life.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
		}

		static void Disable(MonoBehaviour mb)
		{
			mb.life.enabled = false;
			Call(mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (!IsLive(go) || building != null) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (mb.life == null || mb.destroyed) continue;
				if (nowActive) Wake(mb);
				else if (!mb.gameObject.activeInHierarchy)
				{
					if (mb.life.enabled) Disable(mb);
					StopAllCoroutines(mb);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.life == null || !mb.life.awoken || mb.destroyed || !IsLive(mb.gameObject) || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.life.enabled) Enable(mb);
			else if (!mb.enabled && mb.life.enabled) Disable(mb);
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				MonoBehaviour mb = pendingStart[0];
				pendingStart.RemoveAt(0);
				if (mb.destroyed || !mb.life.enabled || mb.life.started) continue;
				mb.life.started = true;
				if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
			}
		}

		static void Broadcast(Func<Lifecycle, Action> message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.life.started || !mb.life.enabled) continue;
				Action a = message(mb.life);
				if (a == null) continue;
				try { a(); }
				catch (Exception e) { Report(e); }
			}
		}

		internal static IEnumerable<T> Find<T>(bool includeInactive)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is T t && !c.destroyed) yield return t;
				}
			}
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsAbstract);
				if (found != null) break;
			}
			return methods[(type, name, parameters)] = found;
		}

		static Action Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name, 0);
			if (m == null) return null;
			return () => m.Invoke(mb, null);
		}

		/// <summary>Calls a message on a behaviour; an exception is reported and the engine goes on.</summary>
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Method(mb.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(mb, args); }
			catch (Exception e) { Report(e); return null; }
		}

		/// <summary>Sends a message to every live, enabled behaviour on a GameObject (trigger contacts).</summary>
		internal static void Send(GameObject go, string name, params object[] args)
		{
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				// Disabled behaviours get no message here, whereas Unity also sends trigger
				// messages to disabled MonoBehaviours.
				if (!mb.destroyed && mb.life != null && mb.life.awoken && mb.enabled && go.activeInHierarchy) Call(mb, name, args);
			}
		}

		/// <summary>The rendering step: OnBecameVisible / OnBecameInvisible when a renderer starts or stops being
		/// seen (enabled, active and isVisible, the host's setting).</summary>
		static void Render()
		{
			foreach (Renderer r in Find<Renderer>(true))
			{
				bool seen = r.enabled && r.isVisible && r.gameObject.activeInHierarchy;
				if (seen == r.seen) continue;
				r.seen = seen;
				Send(r.gameObject, seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e);
			Console.Error.WriteLine("[exception] " + e);
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			// A null routine is only logged as an inactive object here and gets a stopped handle,
			// whereas Unity's MonoBehaviour.StartCoroutine throws a NullReferenceException for a
			// null routine.
			if (routine == null || owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.stopped = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more;
				try { more = co.routine.MoveNext(); }
				catch (Exception e)
				{
					Report(e);
					co.stopped = true;
					coroutines.Remove(co);
					return;
				}
				if (!more)
				{
					co.done = true;
					coroutines.Remove(co);
					foreach (Coroutine waiting in coroutines.Where(c => c.wait == co).ToArray()) Advance(waiting);
					return;
				}
				object y = co.routine.Current;
				co.frame = Time.frameCount;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(co.owner, nested);
				co.wait = y;
				if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
				if (y is Coroutine inner && inner.done) continue;
				return;
			}
		}

		static bool IsReady(Coroutine c)
		{
			switch (c.wait)
			{
				case null: return c.frame < Time.frameCount;
				case WaitForSeconds _: return Time.time >= c.until;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction custom: return !custom.keepWaiting;
				case Coroutine inner: return inner.done;
				case WaitForEndOfFrame _:
				case WaitForFixedUpdate _: return false;
				default: return c.frame < Time.frameCount;
			}
		}

		static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!coroutines.Contains(co) || co.frame == Time.frameCount && !(co.wait is WaitForEndOfFrame) && !(co.wait is WaitForFixedUpdate)) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.stopped = true;
					coroutines.Remove(co);
					continue;
				}
				bool go;
				try { go = ready(co); }
				catch (Exception e) { Report(e); go = false; }
				if (go) Advance(co);
			}
		}

		internal static void StopCoroutine(Coroutine co)
		{
			if (co == null) return;
			co.stopped = true;
			coroutines.Remove(co);
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToArray()) StopCoroutine(co);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

		internal static void CancelInvoke(MonoBehaviour owner) => invokes.RemoveAll(i => i.owner == (object)owner);
		internal static bool IsInvoking(MonoBehaviour owner, string method) => invokes.Exists(i => i.owner == (object)owner && i.method == method);

		static void RunInvokes()
		{
			foreach (var call in invokes.Where(i => i.due <= Time.time).ToArray())
			{
				invokes.Remove(call);
				if (!call.owner.destroyed) Call(call.owner, call.method);
			}
		}

		// ---- destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj) destroys.Add((obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (var d in destroys.Where(d => d.due <= Time.time).ToArray())
			{
				destroys.Remove(d);
				DestroyNow(d.target);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				MonoBehaviour[] all = go.GetComponentsInChildren<MonoBehaviour>(true);
				foreach (MonoBehaviour mb in all) if (mb.life != null && mb.life.enabled && !mb.destroyed) Disable(mb);
				foreach (MonoBehaviour mb in all) if (mb.life != null && mb.life.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				Forget(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb.life != null)
				{
					if (mb.life.enabled) Disable(mb);
					if (mb.life.awoken) Call(mb, "OnDestroy");
					StopAllCoroutines(mb);
					behaviours.Remove(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) Forget(child.gameObject);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb)
				{
					StopAllCoroutines(mb);
					behaviours.Remove(mb);
					pendingStart.Remove(mb);
				}
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Every field is copied shallowly here, whereas Unity's Instantiate copies only an
				// object's serialized fields.
				var copy = (Object)MemberwiseClone.Invoke(original, null);
				copy.NewInstanceId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, map);
			foreach (var pair in map.ToArray())
			{
				if (pair.Key is Component from && !(from is Transform)) { CopyFields(from, (Component)pair.Value, map); Serialize((Component)pair.Value); }
			}
			Transform src = source.transform, dst = root.transform;
			dst.localPosition = parent == null ? src.position : src.localPosition;
			dst.localRotation = parent == null ? src.rotation : src.localRotation;
			dst.localScale = src.localScale;
			root.name = source.name + "(Clone)";
			SceneData scene = parent != null ? parent.gameObject.sceneData : Target();
			if (parent != null && parent.gameObject.asset) throw new InvalidOperationException("Instantiate under an asset.");
			foreach (GameObject made in map.Values.OfType<GameObject>()) { made.sceneData = scene; made.asset = false; objects.Add(made); }
			if (parent != null) dst.SetParent(parent, false);
			var made2 = map.Values.OfType<GameObject>().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour mb in made2) Track(mb);
			if (building != null) pendingAwake.AddRange(made2);
			else foreach (MonoBehaviour mb in made2) Wake(mb);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source);
			map[source] = go;
			foreach (Component c in source.components)
			{
				Component copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { copy.gameObject = go; go.components.Add(copy); }
				map[c] = copy;
			}
			Transform t = go.transform, s = source.transform;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Transform child in s.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParentRaw(t);
			}
			return go;
		}

		static readonly MethodInfo MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool IsStub(Type t) => t.Assembly == typeof(Engine).Assembly;

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsStub(t) ? Internal(f) : !Serialized(f)) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
		}

		/// <summary>As Unity's serializer gives a component: its serialized string fields hold "", its arrays and lists
		/// an empty one, never null.</summary>
		internal static void Serialize(Component c)
		{
			// Null fields of a [Serializable] class type stay null here, whereas Unity's
			// serializer always constructs them.
			for (Type t = c.GetType(); !IsStub(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.GetValue(c) != null || !Serialized(f)) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, "");
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
		}

		static bool Internal(FieldInfo f) => f.DeclaringType == typeof(MonoBehaviour) || f.DeclaringType == typeof(Object);

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return SerializableType(f.FieldType);
		}

		/// <summary>
		/// Any [Serializable] type counts here, so Dictionary and HashSet fields, and arrays or
		/// lists of arrays or lists, are copied on Instantiate, though Unity's serializer skips
		/// them.
		/// </summary>
		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable || IsStub(t) && t.IsValueType;
		}

		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _: return v;
				case Delegate _: return v;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map), i);
					return array;
				case IList list when v.GetType().IsGenericType:
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (object item in list) copy.Add(CloneValue(item, map));
					return copy;
			}
			Type type = v.GetType();
			if (type.IsPrimitive || type.IsEnum || !type.IsSerializable && !type.IsValueType) return v;
			object clone = MemberwiseClone.Invoke(v, null);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.FieldType.IsPrimitive) f.SetValue(clone, CloneValue(f.GetValue(v), map));
			}
			return clone;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done, stopped;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; internal set; }
		internal int frames, startFrame;
		internal void Finish() { progress = 1f; isDone = true; }
	}
}
