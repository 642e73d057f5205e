// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Objects live in the loaded scene; destroyed objects compare equal to null; MonoBehaviour messages run by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y) { return IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Clones a GameObject (or the GameObject of a Component) with its children, components and their field values;
		// references inside the copied hierarchy point at the copies, as in the engine.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			// An Object that is neither a GameObject nor a Component is returned as the same
			// instance, uncopied, unlike Unity, whose Instantiate makes a new copy of any Object,
			// such as a material or a ScriptableObject.
			if (source == null) return original;
			var map = new Dictionary<object, object>();
			EngineLoop.deferAwake++;
			GameObject copy;
			try
			{
				copy = source.CloneTree(null, map);
				foreach (var pair in map.ToList())
					if (pair.Value is Component && !(pair.Value is Transform)) RemapFields(pair.Value, map);
				copy.name = source.name + "(Clone)";
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			finally { EngineLoop.deferAwake--; }
			EngineLoop.AwakeTree(copy);
			return original is Component ? (Object)map[original] : copy;
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					object mapped;
					if (v is Object && map.TryGetValue(v, out mapped)) f.SetValue(target, mapped);
					else if (v is Events.UnityEventBase) f.SetValue(target, ((Events.UnityEventBase)v).CopyFor(o => o != null && map.TryGetValue(o, out mapped) ? mapped : o));
					else if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; a.Rank == 1 && i < a.Length; i++)
						{
							object e = a.GetValue(i);
							if (e != null && map.TryGetValue(e, out mapped)) a.SetValue(mapped, i);
						}
						f.SetValue(target, a);
					}
				}
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) EngineLoop.QueueDestroy(obj, Time.time + t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keptAcrossLoads = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in EngineLoop.AllObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) list.Add(go);
				else foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) list.Add(c);
			}
			Array result = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) result.SetValue(list[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keptAcrossLoads, isAsset, activated;
		bool active = true;
		Transform trans;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && components.Contains(typeof(RectTransform));
			trans = rect ? new RectTransform() : new Transform();
			trans.go = this;
			this.components.Add(trans);
			isAsset = EngineLoop.creatingAsset;
			if (!isAsset) EngineLoop.roots.Add(this);
			if (components != null) foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
			if (!isAsset) EngineLoop.AwakeTree(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return trans; } }
		/// <summary>
		/// Any int is kept as the layer here, unlike Unity, which accepts only layers 0 to 31 and
		/// reports an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !isAsset && !destroyed && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			var before = Behaviours(this).Where(b => b.isActiveAndEnabled).ToList();
			active = value;
			if (value) EngineLoop.AwakeTree(this);
			else foreach (var b in before) EngineLoop.Deactivate(b);
		}

		internal static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
		{
			foreach (Component c in root.components.ToList()) if (c is MonoBehaviour) yield return (MonoBehaviour)c;
			foreach (Transform child in root.transform.children.ToList())
				foreach (var b in Behaviours(child.gameObject)) yield return b;
		}

		public Component AddComponent(Type componentType)
		{
			// Asking for another Transform or RectTransform returns the object's existing
			// transform here, even a plain Transform when a RectTransform was asked, rather than
			// adding a component.
			if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return trans;
			Component c = (Component)Activator.CreateInstance(componentType);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy) EngineLoop.Activate((MonoBehaviour)c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = trans; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		internal List<Component> GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			if (!includeInactive && !activeInHierarchy) return list;
			list.AddRange(GetComponents(type));
			foreach (Transform child in trans.children) list.AddRange(child.gameObject.GetComponentsInChildren(type, includeInactive));
			return list;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		/// <summary>
		/// Unity throws for a tag that is not defined in the project; here an unknown tag matches
		/// nothing and gives an empty array.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToList())
				if (c is MonoBehaviour && !c.destroyed) received |= EngineLoop.Send((MonoBehaviour)c, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(name);
			map[this] = copy;
			map[trans] = copy.trans;
			copy.layer = layer; copy.tag = tag; copy.active = active;
			if (trans is RectTransform)
			{
				var rt = new RectTransform(); rt.go = copy; copy.components[0] = rt; copy.trans = rt;
				((RectTransform)trans).CopyTo(rt); map[trans] = rt;
			}
			copy.trans.localPosition = trans.localPosition; copy.trans.localRotation = trans.localRotation; copy.trans.localScale = trans.localScale;
			if (parent != null) { EngineLoop.roots.Remove(copy); copy.trans.SetParent(parent, false); }
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				Component cc = c.CloneComponent();
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in trans.children) child.gameObject.CloneTree(copy.trans, map);
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		internal virtual Component CloneComponent() { var c = (Component)MemberwiseClone(); c.destroyed = false; return c; }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				bool was = isActiveAndEnabled;
				isEnabled = value;
				if (this is MonoBehaviour && go != null && go.activeInHierarchy)
				{
					if (value && !was) EngineLoop.Activate((MonoBehaviour)this);
					else if (!value && was) EngineLoop.Deactivate((MonoBehaviour)this, false);
				}
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		internal override Component CloneComponent()
		{
			var c = (MonoBehaviour)base.CloneComponent(); c.awoken = c.started = c.live = false; return c;
		}
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
			return EngineLoop.StartCoroutine(this, r as IEnumerator, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, r => r.routine == routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, r => r.methodName == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}
}
