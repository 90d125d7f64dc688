// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: the player loop (life cycle, coroutines,
// deferred Destroy, scene loading, prefab copies). Driven by the host through UnityEngine.Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the imitated player loop. Each Frame call advances the frame count, takes in the host's
	/// input and queued native messages, and then works on the behaviours that had awoken before
	/// the frame began: first Start once each, then one FixedUpdate and one physics step, then
	/// Update. After that it resumes coroutines, carries out the Destroy calls queued during the
	/// frame, and loads any requested level last. Awake runs as soon as a component is added,
	/// unless this happens inside BuildDeferred, where it waits until the whole scene or prefab
	/// copy is built. Messages are found by reflection and cached per type and name.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> liveObjects = new List<GameObject>();
		internal static readonly List<Component> liveComponents = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		// While a scene or a prefab copy is built, Awake waits until the build is over.
		static readonly Stack<List<MonoBehaviour>> awakeScopes = new Stack<List<MonoBehaviour>>();
		internal static int buildingPrefab;
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Action<GameObject>> prefabBuilds = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, GameObject> prefabTemplates = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static string pendingLevel;
		internal static string loadedLevel;
		internal static int frameCount;
		static bool inFrame;
		static readonly Queue<string[]> nativeMessages = new Queue<string[]>();

		internal const float frameTime = 1f / 30f;

		// ---- components and messages ----

		internal static void ComponentAdded(Component c)
		{
			liveComponents.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null) return;
			if (awakeScopes.Count > 0) awakeScopes.Peek().Add(mb);
			else Awake(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Message(mb, "Awake");
		}

		// Runs build with Awake deferred, then the Awakes of everything it added, in creation order.
		internal static void BuildDeferred(Action build)
		{
			List<MonoBehaviour> added = new List<MonoBehaviour>();
			awakeScopes.Push(added);
			try { build(); }
			finally { awakeScopes.Pop(); }
			foreach (MonoBehaviour mb in added) Awake(mb);
		}

		static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

		// A parameterless instance method declared on the type or a base class, of any visibility.
		static void Message(MonoBehaviour mb, string name)
		{
			Type type = mb.GetType();
			var key = (type, name);
			MethodInfo m;
			if (!messageCache.TryGetValue(key, out m))
			{
				m = FindMethod(type, name, null);
				if (m != null && m.GetParameters().Length != 0) m = null;
				messageCache[key] = m;
			}
			if (m != null) Call(mb, m, null);
		}

		// The method SendMessage calls: one taking no argument or one that accepts the value.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) return m;
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
				}
			}
			return null;
		}

		// Exceptions are logged and the frame goes on, as in Unity.
		internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		internal static Type FindComponentType(string simpleName)
		{
			Type found;
			if (componentTypes.TryGetValue(simpleName, out found)) return found;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == simpleName && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
						return componentTypes[simpleName] = t;
			}
			return null;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);   // Unity runs a coroutine up to its first yield at once
			return co;
		}

		static void Step(Coroutine co)
		{
			co.atEndOfFrame = false;
			co.waitFor = null;
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { co.finished = true; return; }
			object y = co.routine.Current;
			co.resumeFrame = frameCount + 1;
			if (y is WaitForEndOfFrame) co.atEndOfFrame = true;
			else if (y is WWW || y is Coroutine) co.waitFor = y;
			else if (y is IEnumerator) co.waitFor = StartCoroutine(co.owner, (IEnumerator)y);
		}

		static bool Ready(Coroutine co)
		{
			if (co.atEndOfFrame || frameCount < co.resumeFrame) return false;
			WWW w = co.waitFor as WWW;
			if (w != null) return w.isDone;
			Coroutine c = co.waitFor as Coroutine;
			return c == null || c.finished;
		}

		static bool Dead(Coroutine co) { return co.finished || co.owner.destroyed; }

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (Dead(co)) { co.finished = true; continue; }
				if (endOfFrame ? co.atEndOfFrame : Ready(co)) Step(co);
			}
			coroutines.RemoveAll(co => co.finished);
		}

		// ---- destroy ----

		internal static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is Transform) { Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead."); return; }
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if ((object)go != null && go.isPrefab) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			pendingDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.transform.Detach();
				foreach (Component c in go.components) c.destroyed = true;
				go.components.Clear();
				go.destroyed = true;
				return;
			}
			Component comp = obj as Component;
			if ((object)comp != null) comp.gameObject.components.Remove(comp);
			obj.destroyed = true;
		}

		static void ProcessDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			Compact();
		}

		static void Compact()
		{
			liveObjects.RemoveAll(g => g.destroyed);
			liveComponents.RemoveAll(c => c.destroyed);
		}

		// ---- scenes and prefabs ----

		internal static void RequestLevel(string name) { pendingLevel = name; }

		internal static void LoadLevelNow(string name)
		{
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in liveObjects.ToArray())
				if ((object)go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			Compact();
			loadedLevel = name;
			BuildDeferred(build);
		}

		// The template behind a registered prefab path, built once.
		internal static GameObject PrefabTemplate(string path)
		{
			GameObject template;
			if (prefabTemplates.TryGetValue(path, out template)) return template;
			Action<GameObject> build;
			if (!prefabBuilds.TryGetValue(path, out build)) return null;
			buildingPrefab++;
			try
			{
				template = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				template.prefabBuild = build;
				build(template);
			}
			finally { buildingPrefab--; }
			prefabTemplates[path] = template;
			return template;
		}

		internal static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject;
			// Unity's Instantiate copies any Object, including components and assets, with
			// everything they hold. This stub copies GameObjects only and logs an error for
			// anything else.
			if ((object)src == null)
			{
				Debug.LogError("Instantiate: only GameObjects can be copied here, not " + (original == null ? "null" : original.GetType().Name));
				return null;
			}
			GameObject copy = null;
			if (src.prefabBuild != null)
			{
				BuildDeferred(() => { copy = new GameObject(src.name + "(Clone)"); src.prefabBuild(copy); });
				return copy;
			}
			// Not a prefab: a shallow copy (name, layer and transform) placed where the original is.
			copy = new GameObject(src.name + "(Clone)");
			copy.layer = src.layer;
			copy.transform.position = src.transform.position;
			copy.transform.eulerAngles = src.transform.eulerAngles;
			copy.transform.localScale = src.transform.localScale;
			return copy;
		}

		// ---- the frame ----

		internal static void QueueNativeMessage(string obj, string method, string message)
		{
			lock (nativeMessages) nativeMessages.Enqueue(new[] { obj, method, message });
		}

		static void DeliverNativeMessages()
		{
			while (true)
			{
				string[] m;
				lock (nativeMessages)
				{
					if (nativeMessages.Count == 0) return;
					m = nativeMessages.Dequeue();
				}
				GameObject go = GameObject.Find(m[0]);
				if (go == null) Debug.LogWarning("UnitySendMessage: no GameObject named '" + m[0] + "' for " + m[1]);
				else go.SendMessage(m[1], m[2]);
			}
		}

		internal static void Frame()
		{
			if (inFrame) throw new InvalidOperationException("Player.Frame is already running");
			inFrame = true;
			try
			{
				frameCount++;
				Input.BeginFrame();
				DeliverNativeMessages();
				List<MonoBehaviour> snapshot = new List<MonoBehaviour>();
				foreach (Component c in liveComponents)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && mb.awoken) snapshot.Add(mb);
				}
				foreach (MonoBehaviour mb in snapshot)
					if (!mb.started && !mb.destroyed) { mb.started = true; Message(mb, "Start"); }
				// no fixed step while time stands still (Time.timeScale 0), as in Unity
				foreach (MonoBehaviour mb in snapshot)
					if (!mb.destroyed && Time.timeScale > 0) Message(mb, "FixedUpdate");
				// Unity runs FixedUpdate and physics at a fixed timestep, zero or several times
				// per frame depending on elapsed time. Here they run exactly once per frame, by
				// Time.deltaTime, whenever timeScale is above 0.
				if (Time.timeScale > 0) Physics.Step(liveComponents, Time.deltaTime);
				foreach (MonoBehaviour mb in snapshot)
					if (!mb.destroyed) Message(mb, "Update");
				RunCoroutines(false);
				RunCoroutines(true);
				ProcessDestroys();
				if (pendingLevel != null)
				{
					string level = pendingLevel;
					pendingLevel = null;
					LoadLevelNow(level);
				}
				Input.EndFrame();
			}
			finally { inFrame = false; }
		}

		internal static void Reset()
		{
			foreach (GameObject go in liveObjects.ToArray()) DestroyNow(go);
			Compact();
			coroutines.Clear();
			pendingDestroy.Clear();
			prefabTemplates.Clear();
			pendingLevel = null;
			loadedLevel = null;
			frameCount = 0;
			lock (nativeMessages) nativeMessages.Clear();
		}
	}
}
