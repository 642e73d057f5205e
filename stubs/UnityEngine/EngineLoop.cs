// Stand-in for the Unity engine's player loop (not an engine type): the loaded scene's objects, the messages
// called by name (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit),
// coroutines, deferred destruction and scene loads. The host and the tests call Frame() to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal class Routine
		{
			public MonoBehaviour owner; public IEnumerator routine; public string methodName;
			public Coroutine handle = new Coroutine(); public object waiting; public float until; public int steppedFrame = -1;
		}

		internal static List<GameObject> roots = new List<GameObject>();
		internal static int deferAwake;
		internal static bool creatingAsset;
		static List<Routine> routines = new List<Routine>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		internal static string activeScene = "";
		public static float frameStep = 0.02f;
		public static int frameCount { get; private set; }

		// The set-up that builds each scene by name, registered by the host (or a test).
		public static Dictionary<string, Action> sceneSetups = new Dictionary<string, Action>();

		// Drops every object and coroutine: a clean engine for the next run or test.
		public static void Reset()
		{
			foreach (GameObject go in roots.ToList()) DestroyNow(go);
			roots.Clear(); routines.Clear(); destroyQueue.Clear(); pendingScene = null; activeScene = "";
			deferAwake = 0; Time.Reset(); Input.Reset();
		}

		internal static IEnumerable<GameObject> AllObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject r in roots.ToList()) Collect(r, list);
			return list;
		}
		static void Collect(GameObject go, List<GameObject> list)
		{
			if (go.destroyed) return;
			list.Add(go);
			foreach (Transform c in go.transform.children.ToList()) Collect(c.gameObject, list);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(b => b.enabled && !b.destroyed).ToList();
		}

		// Awake and OnEnable for every behaviour in the tree that is active and has not had them.
		internal static void AwakeTree(GameObject go)
		{
			if (deferAwake > 0 || go.isAsset) return;
			foreach (MonoBehaviour b in GameObject.Behaviours(go).ToList())
				if (b.gameObject.activeInHierarchy) Activate(b);
		}

		internal static void Activate(MonoBehaviour b)
		{
			if (deferAwake > 0 || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
			if (b.enabled && !b.live && !b.destroyed) { b.live = true; Send(b, "OnEnable"); }
		}

		internal static void Deactivate(MonoBehaviour b, bool stopRoutines = true)
		{
			if (stopRoutines) StopCoroutines(b);
			if (b.live) { b.live = false; Send(b, "OnDisable"); }
		}

		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethod).ToList();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && Accepts(m.GetParameters()[0].ParameterType, value))
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && value == null);
			}
			return methods[key] = found;
		}
		static bool Accepts(Type p, object value)
		{
			if (p.IsInstanceOfType(value)) return true;
			return (p == typeof(float) || p == typeof(double)) && (value is int || value is float);
		}

		// Calls a message on one behaviour by name; an IEnumerator result runs as a coroutine. An exception is logged.
		internal static bool Send(MonoBehaviour b, string name, object value = null, bool isMessage = false)
		{
			MethodInfo m = FindMethod(b.GetType(), name, value);
			if (m == null) return false;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? new object[0]
					: new[] { value is int && m.GetParameters()[0].ParameterType == typeof(float) ? (float)(int)value : value };
				object r = m.Invoke(b, args);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}

		internal static void LogException(Exception e)
		{
			Debug.Log(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var r = new Routine { owner = owner, routine = routine, methodName = methodName };
			routines.Add(r);
			Step(r);
			return r.handle;
		}

		static void Step(Routine r)
		{
			r.steppedFrame = frameCount;
			bool more;
			try { more = r.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) { Finish(r); return; }
			object w = r.routine.Current;
			r.waiting = w;
			if (w is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)w).seconds;
			else if (w is IEnumerator) r.waiting = StartCoroutine(r.owner, (IEnumerator)w, null);
		}

		static void Finish(Routine r) { r.handle.done = true; routines.Remove(r); }

		static bool Ready(Routine r)
		{
			if (r.waiting is WaitForSeconds) return Time.time >= r.until;
			if (r.waiting is Coroutine) return ((Coroutine)r.waiting).done;
			return r.steppedFrame != frameCount;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Routine, bool> which = null)
		{
			foreach (Routine r in routines.Where(r => r.owner == (object)owner && (which == null || which(r))).ToList()) Finish(r);
		}

		internal static void QueueDestroy(Object obj, float when) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, when)); }

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (MonoBehaviour b in GameObject.Behaviours(go).ToList()) { Deactivate(b); if (b.awoken) Send(b, "OnDestroy"); }
				MarkDestroyed(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				roots.Remove(go);
				return;
			}
			Component c = obj as Component;
			if (c is MonoBehaviour) { Deactivate((MonoBehaviour)c); if (((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnDestroy"); }
			if (c != null) c.gameObject.components.Remove(c);
			obj.destroyed = true;
		}
		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform t in go.transform.children) MarkDestroyed(t.gameObject);
		}

		// Runs one frame: time advances by one step, then Start, FixedUpdate, Update, coroutines, LateUpdate,
		// due destructions and a requested scene load.
		public static void Frame()
		{
			frameCount++;
			Time.Advance(frameStep);
			Input.NextFrame();
			DestroyDue(); // what was destroyed since the last frame (a duplicate in its Awake) gets no Start
			foreach (MonoBehaviour b in Live()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled) Send(b, "FixedUpdate");
			foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled) Send(b, "Update");
			foreach (Routine r in routines.ToList())
				if (routines.Contains(r) && !r.owner.destroyed && r.owner.gameObject.activeInHierarchy && Ready(r)) Step(r);
			foreach (MonoBehaviour b in Live()) if (b.isActiveAndEnabled) Send(b, "LateUpdate");
			DestroyDue();
			if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
		}

		static void DestroyDue()
		{
			foreach (var d in destroyQueue.ToList())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		// Destroys what is not kept across loads, builds the scene through its set-up, then Awake/OnEnable and sceneLoaded.
		public static void LoadSceneNow(string name)
		{
			foreach (GameObject go in roots.ToList()) if (!go.keptAcrossLoads) DestroyNow(go);
			destroyQueue.RemoveAll(d => d.Key.destroyed);
			activeScene = name;
			Action setup;
			deferAwake++;
			try { if (sceneSetups.TryGetValue(name, out setup)) setup(); }
			finally { deferAwake--; }
			foreach (GameObject go in roots.ToList()) AwakeTree(go);
			SceneManagement.SceneManager.RaiseSceneLoaded(name);
		}

		// Builds objects outside any scene, as assets (prefabs) are: they get no messages until instantiated.
		public static GameObject CreateAsset(string name)
		{
			creatingAsset = true;
			try { return new GameObject(name); } finally { creatingAsset = false; }
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in Live()) Send(b, "OnApplicationQuit");
		}
	}
}
