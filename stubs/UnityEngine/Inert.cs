// Stand-in for the Unity engine's rendering, camera, animation, audio, particle and physics components. They are
// inert: they keep the values set on them and draw, sound, animate and simulate nothing. Animation holds a blank
// state (length 0) for any clip name; an AudioSource plays only a looping clip (music) until stopped, and keeps the one-shots played on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public class Texture : Object { }
	public sealed class Sprite : Object { }
	public sealed class AudioClip : Object { }
	public sealed class AnimationClip : Object { }
	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
	}

	public class Material : Object
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureOffset { get; set; }
		public float GetFloat(string name) { object v; return values.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public Texture GetTexture(string name) { object v; return values.TryGetValue(name, out v) ? v as Texture : null; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; else values[name] = value; }
		public void SetTextureOffset(string name, Vector2 offset) { if (name == "_MainTex") mainTextureOffset = offset; else values[name] = offset; }
	}

	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public Material[] materials { get { return mats ?? (mats = new[] { new Material() }); } set { mats = value; } }
		public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
		/// <summary>
		/// The same object as material here. In Unity, reading material makes a per-renderer copy,
		/// while sharedMaterial is the shared asset.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		internal override Component CloneComponent() { var r = (Renderer)base.CloneComponent(); r.mats = null; return r; }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public void Clear() { }
	}
	public sealed class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); }
	public sealed class TextMesh : Component { public string text { get; set; } = ""; }

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get { foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera))) if (c.tag == "MainCamera") return c; return null; }
		}
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float aspect { get; set; } = 16f / 9f;
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		/// <summary>
		/// Ignores position and always casts along the camera's forward axis; Unity casts through
		/// the given screen point.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }
		/// <summary>
		/// x and y are always the screen centre here, whereas Unity projects the point through the
		/// camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(Screen.width / 2f, Screen.height / 2f, Vector3.Distance(position, transform.position)); }
	}
	public sealed class Canvas : Behaviour { }
	public sealed class Skybox : Behaviour { public Material material { get; set; } }

	public sealed class AnimationState : TrackedReference
	{
		public float length { get { return 0f; } }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
	}
	public sealed class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip { get; set; }
		public AnimationState this[string name] { get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; } }
		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }
		public bool Play() { return true; }
		public bool Play(string animation) { return true; }
		public void CrossFade(string animation) { }
		public void Rewind() { }
		public void Stop() { }
		internal override Component CloneComponent() { var a = (Animation)base.CloneComponent(); a.states = new Dictionary<string, AnimationState>(); return a; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public bool isPlaying { get { return playing && loop && clip != null; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		// The one-shots played, kept until the host or a test takes them.
		public readonly List<AudioClip> oneShots = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
	}

	public sealed class ParticleSystem : Component
	{
		public struct EmissionModule { public bool enabled { get; set; } }
		/// <summary>
		/// A fresh module on each read, so setting enabled on it is lost; in Unity the module
		/// writes through to its particle system.
		/// </summary>
		public EmissionModule emission { get { return new EmissionModule(); } }
		public float startRotation { get; set; }
		public float startSize { get; set; } = 1f;
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
		public float minEmission { get; set; }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class CapsuleCollider : Collider
	{
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
	}
	public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; }
	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
	}
}
