// Stand-in for Unity's player loop: frames, Start/Update/LateUpdate/OnGUI, coroutines, Invoke, Destroy, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each Frame advances time by the fixed deltaTime, not wall-clock time. It then calls Start,
	/// Update, due Invoke calls, ready coroutines, LateUpdate and OnGUI, carries out due Destroy
	/// calls, and finally loads any pending level. Unlike Unity, there is no FixedUpdate, OnGUI
	/// runs once per frame rather than once per GUI event, and a scene is a builder registered with
	/// RegisterScene, not an asset.
	/// </summary>
	public static class EngineLoop
	{
		public static float deltaTime = 0.02f;
		public static List<string> log = new List<string>();

		internal static float time;
		internal static int frameCount;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOp;

		internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); scenes.Clear(); log.Clear();
			time = 0; frameCount = 0; deltaTime = 0.02f; pendingLevel = null; pendingOp = null;
			Input.Clear();
			Application.Clear();
			PlayerPrefs.Drop();
			Resources.cache.Clear();
			Shader.globals.Clear();
			Random.seed = 0;
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunFor(float seconds) { Frames(Mathf.CeilToInt(seconds / deltaTime - 0.001f)); }

		public static void Frame()
		{
			frameCount++;
			time += deltaTime;
			Input.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && Live(mb)) { mb.started = true; Call(mb, "Start", null, false); }
			Run("Update");
			foreach (Invocation i in invokes.ToArray())
				if (time >= i.due - 1e-4f && invokes.Remove(i) && i.owner) Call(i.owner, i.method, null, false);
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && Ready(c)) Step(c);
			Run("LateUpdate");
			Run("OnGUI");
			var due = destroyQueue.FindAll(d => d.Value <= time + 1e-4f);
			destroyQueue.RemoveAll(d => d.Value <= time + 1e-4f);
			foreach (var d in due) DestroyNow(d.Key);
			if (pendingLevel != null) LoadPending();
			Input.EndFrame();
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.started && Live(mb)) Call(mb, message, null, false);
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.go.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.components) if (c is MonoBehaviour mb) l.Add(mb);
			return l;
		}

		static void LoadPending()
		{
			string level = pendingLevel;
			AsyncOperation op = pendingOp;
			pendingLevel = null; pendingOp = null;
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.dontDestroy) DestroyNow(g);
			Application.loadedLevelName = level;
			Action build;
			// A level name with no registered builder still unloads the current roots and leaves
			// an empty scene, whereas Unity logs that the level is not in the build settings.
			if (scenes.TryGetValue(level, out build)) build();
			if (op != null) op.isDone = true;
		}

		internal static void AddToScene(GameObject root)
		{
			MarkInScene(root);
			ActiveChanged(root, true);
		}

		static void MarkInScene(GameObject g)
		{
			g.inScene = true;
			objects.Add(g);
			foreach (Transform t in g.transform.children) MarkInScene(t.gameObject);
		}

		// g's activeInHierarchy changed: wake, enable or disable its components and its children's.
		internal static void ActiveChanged(GameObject g, bool root)
		{
			if (!root && !g.activeSelf) return;
			foreach (Component c in g.components.ToArray()) Activate(c);
			foreach (Transform t in g.transform.children.ToArray()) ActiveChanged(t.gameObject, false);
		}

		internal static void Activate(Component c)
		{
			bool on = c.go.inScene && c.go.activeInHierarchy && !c.destroyed;
			var mb = c as MonoBehaviour;
			if (mb == null)
			{
				c.OnEngineEnable(on && (!(c is Behaviour) || ((Behaviour)c).enabled));
				return;
			}
			if (on && !mb.awoken) { mb.awoken = true; Call(mb, "Awake", null, false); }
			on = mb.enabled && c.go.activeInHierarchy && !c.destroyed;
			if (on != mb.enableCalled) { mb.enableCalled = on; Call(mb, on ? "OnEnable" : "OnDisable", null, false); }
			if (!c.go.activeInHierarchy) routines.RemoveAll(r => r.owner == mb && (r.done = true));
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g)
			{
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				DestroyTree(g);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
				DestroyComponent(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in g.components.ToArray()) DestroyComponent(c);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void DestroyComponent(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null) c.OnEngineEnable(false);
			else
			{
				if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable", null, false); }
				if (mb.awoken) Call(mb, "OnDestroy", null, false);
				routines.RemoveAll(r => r.owner == mb && (r.done = true));
				invokes.RemoveAll(i => i.owner == mb);
			}
			c.destroyed = true;
		}

		internal static Object[] Find(Type type, bool inactiveToo)
		{
			var l = new List<Object>();
			foreach (GameObject g in objects)
			{
				if (g.destroyed || !(inactiveToo || g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			var a = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}

		// Calls a script method by name as Unity's messages do; an IEnumerator result runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool message)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			try
			{
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					if (arg != null && !pt.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, pt.IsEnum ? Enum.GetUnderlyingType(pt) : pt);
					args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
				}
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e && (message || name == "Start")) StartRoutine(mb, e);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			var key = (type, name, arg == null ? null : arg.GetType());
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo one = null, none = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none = none ?? m;
					else if (ps.Length == 1 && (one == null || (arg != null && ps[0].ParameterType.IsInstanceOfType(arg)))) one = m;
				}
				found = arg != null ? one ?? none : none ?? one;
			}
			return methods[key] = found;
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.WriteLine(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message);
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			var c = new Coroutine { owner = owner, body = body };
			routines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is WaitForSeconds) return time >= c.until - 1e-4f;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return frameCount > c.frame;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.body.MoveNext(); }
				catch (Exception e) { LogException(e); more = false; }
				if (c.done) return;
				if (!more)
				{
					c.done = true;
					routines.Remove(c);
					if (c.waiter != null && c.waiter.wait == c) Step(c.waiter);
					return;
				}
				object y = c.body.Current;
				if (y is IEnumerator) y = StartRoutine(c.owner, (IEnumerator)y);
				c.wait = y;
				c.frame = frameCount;
				if (y is WaitForSeconds) c.until = time + ((WaitForSeconds)y).seconds;
				if (y is Coroutine sub)
				{
					if (sub.done) continue;
					sub.waiter = c;
				}
				return;
			}
		}
	}
}
