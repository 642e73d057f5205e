// Stand-in for Unity's UI, events, event system and scene manager: UnityEvent listeners run on Invoke, the selected
// object is kept, and SceneManager.LoadScene asks the player loop (EngineLoop) to load the scene at the frame's end.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public abstract class UnityEventBase
	{
		// The copy on an instantiated object: listeners joined by a scene set-up stand for the inspector's calls,
		// which Instantiate keeps, pointing at the copies of the objects they name (remap).
		internal UnityEventBase CopyFor(System.Func<object, object> remap) { var e = (UnityEventBase)MemberwiseClone(); e.Rebind(remap); return e; }
		internal abstract void Rebind(System.Func<object, object> remap);
		internal static T Rebind<T>(T call, System.Func<object, object> remap) where T : System.Delegate
		{
			object target = call.Target;
			if (target == null || target is Object) return target == null ? call : (T)System.Delegate.CreateDelegate(typeof(T), remap(target), call.Method);
			object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, remap(f.GetValue(target)));
			return (T)System.Delegate.CreateDelegate(typeof(T), copy, call.Method);
		}
	}
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();
		internal override void Rebind(System.Func<object, object> remap) { calls = calls.ConvertAll(c => Rebind(c, remap)); }
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
	}
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		internal override void Rebind(System.Func<object, object> remap) { calls = calls.ConvertAll(c => Rebind(c, remap)); }
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public bool sendNavigationEvents { get; set; } = true;
		public GameObject currentSelectedGameObject { get; private set; }
		/// <summary>
		/// Only the field is set in this stub; Unity's EventSystem also sends deselect and select
		/// events to the old and new objects.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		/// <summary>
		/// No OnDisable clears current here, so a disabled event system stays current, unlike
		/// Unity.
		/// </summary>
		void OnEnable() { current = this; }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;
	public abstract class Graphic : UIBehaviour { public Color color { get; set; } = Color.white; }
	public abstract class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}
	public class Text : MaskableGraphic { public string text { get; set; } = ""; }
	public class Selectable : UIBehaviour { public bool interactable { get; set; } = true; }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
	}
	/// <summary>
	/// The value is stored as given, with no event, unlike Unity's Slider and Scrollbar, which
	/// clamp it to their range and raise onValueChanged.
	/// </summary>
	public class Slider : Selectable { public float value { get; set; } }
	public class Scrollbar : Selectable { public float value { get; set; } }
	public class InputField : Selectable { public string text { get; set; } = ""; }
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene { public string name { get; internal set; } }
	public class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() { return new Scene { name = EngineLoop.activeScene }; }
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
		internal static void RaiseSceneLoaded(string name)
		{
			if (sceneLoaded == null) return;
			foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
				try { handler(new Scene { name = name }, LoadSceneMode.Single); }
				catch (System.Exception e) { EngineLoop.LogException(e); }
		}
	}
}
