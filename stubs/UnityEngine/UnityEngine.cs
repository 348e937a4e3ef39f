// A plain stand-in for the Unity engine, holding only what this project calls: no rendering, no
// real physics. Engine.Frame runs one frame in the engine's order; the start and the tests call it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {
	public class ExecuteInEditMode : Attribute {}
	public class AddComponentMenu : Attribute { public AddComponentMenu (string menuName) {} }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent (Type type) : Attribute {
		public Type type = type;
	}

	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		/// <summary>
		/// Only these four messages are ever sent, OnGUI once per frame; unlike Unity, Awake,
		/// FixedUpdate, LateUpdate and OnDestroy are never called.
		/// </summary>
		internal static readonly string[] names = { "Start", "Update", "OnWillRenderObject", "OnGUI" };
		static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find (Type type, string name) {
			MethodInfo m;
			if (!found.TryGetValue((type, name), out m))
				found[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		public static void Reset () {
			objects.Clear(); doomed.Clear(); GUI.drawn.Clear(); Input.Clear();
			Application.quit = false;
			Screen.showCursor = true;
		}

		internal static List<T> Live<T> () => objects.Where(go => go.activeSelf).SelectMany(go => go.components).OfType<T>().ToList();

		static void Call (MonoBehaviour b, int method) {
			if (b.enabled && b.started) b.Method(method)?.Invoke();
		}

		public static void Frame (float deltaTime) {
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> live = Live<MonoBehaviour>();
			foreach (MonoBehaviour b in live)
				if (b.enabled && !b.started) { b.started = true; b.Method(0)?.Invoke(); }
			live.ForEach(b => Call(b, 1));
			// Bodies move only by their velocity, once per frame after Update, with no gravity,
			// mass or collisions, unlike Unity's physics.
			foreach (Rigidbody body in Live<Rigidbody>()) body.transform.position += body.velocity * deltaTime;
			List<Renderer> drawn = Live<Renderer>();
			// OnWillRenderObject goes to every behaviour on each object with a Renderer, once per
			// enabled camera, whereas Unity sends it only for objects that camera will draw.
			foreach (Camera cam in Live<Camera>().FindAll(c => c.enabled)) {
				Camera.current = cam;
				foreach (Renderer r in drawn)
					foreach (Component c in r.gameObject.components)
						if (c is MonoBehaviour b) Call(b, 2);
			}
			Camera.current = null;
			GUI.drawn.Clear();
			live.ForEach(b => Call(b, 3));
			foreach (Object o in doomed) {
				o.destroyed = true;
				if (o is GameObject go) go.components.ForEach(c => c.destroyed = true);
				else ((Component)o).gameObject.components.Remove((Component)o);
			}
			objects.RemoveAll(go => go.destroyed);
			doomed.Clear();
			Input.Clear();
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool (Object o) => o != null && !o.destroyed;
		public static void Destroy (Object o) { if (o != null) Engine.doomed.Add(o); }

		/// <summary>
		/// Only a GameObject may be passed, and only its own components are copied; Unity clones
		/// the whole hierarchy, children included, and calls Awake on the copies.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject from = (GameObject)original, go = new GameObject(from.name + "(Clone)");
			go.tag = from.tag;
			foreach (Component c in from.components.FindAll(c => !(c is Transform))) {
				Component copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				copy.Cloned();
				go.components.Add(copy);
			}
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		public GameObject gameObject => this;
		public Renderer renderer => GetComponent<Renderer>();
		/// <summary>
		/// Only the flag changes here; Unity also sends OnEnable or OnDisable.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }
		public bool CompareTag (string tag) => this.tag == tag;

		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T> () where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent (Type type) => components.Find(type.IsInstanceOfType);
		public T GetComponent<T> () where T : Component => (T)GetComponent(typeof(T));

		/// <summary>
		/// A message no component handles is dropped silently here, whereas Unity by default logs
		/// an error.
		/// </summary>
		public void SendMessage (string methodName, object value = null) {
			foreach (Component c in components.ToArray()) {
				MethodInfo m = c is MonoBehaviour ? Engine.Find(c.GetType(), methodName) : null;
				m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public GUIText guiText => GetComponent<GUIText>();
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T>();
		public void SendMessage (string methodName, object value = null) => gameObject.SendMessage(methodName, value);
		internal virtual void Cloned () {}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		Action[] methods;
		internal Action Method (int i) => (methods ??= Array.ConvertAll(Engine.names, n => {
			MethodInfo m = Engine.Find(GetType(), n);
			return m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), this, m);
		}))[i];
		internal override void Cloned () { started = false; methods = null; }
		public static void print (object message) => Console.WriteLine(message);
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public void Rotate (float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle); }
		// The old form: turns in place about a world axis, the angle in radians.
		public void RotateAround (Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * 180 / MathF.PI, axis) * rotation; }
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1);
		Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public Material () {}
		public Material (Material source) { color = source.color; vectors = new Dictionary<string, Vector4>(source.vectors); }
		public void SetVector (string name, Vector4 vector) { vectors[name] = vector; }
		public Vector4 GetVector (string name) => vectors.GetValueOrDefault(name);
	}

	public class Renderer : Component {
		Material own;
		public Material sharedMaterial;
		public Material material => own ??= sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
		internal override void Cloned () { own = null; }
	}

	public class ParticleSystem : Component {
		/// <summary>
		/// Both do nothing here; in Unity they halt the particle system.
		/// </summary>
		public void Pause () {}
		public void Stop () {}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		/// <summary>
		/// The force is added straight to velocity, ignoring mass and time step, unlike Unity's
		/// default force mode.
		/// </summary>
		public void AddForce (Vector3 force) { velocity += force; }
	}

	// A box of side 1 around its object's position.
	public class Collider : Component {}

	public class GUIText : Behaviour {
		public string text;
	}

	public class Camera : Behaviour {
		public static Camera current;
		const float tanHalfFov = 0.57735f;
		static float aspect => (float)Screen.width / Screen.height;
		public static Camera main => Engine.Live<Camera>().Find(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

		public Ray ScreenPointToRay (Vector3 p) =>
			new Ray(transform.position, transform.rotation * new Vector3((2 * p.x / Screen.width - 1) * tanHalfFov * aspect, (2 * p.y / Screen.height - 1) * tanHalfFov, 1));
		public Vector3 WorldToScreenPoint (Vector3 p) {
			N.Vector3 v = N.Vector3.Transform((p - transform.position).n, N.Quaternion.Inverse(transform.rotation.n));
			return new Vector3((v.X / v.Z / tanHalfFov / aspect + 1) * Screen.width / 2, (v.Y / v.Z / tanHalfFov + 1) * Screen.height / 2, v.Z);
		}
		/// <summary>
		/// Draws nothing here; a Unity camera renders its view.
		/// </summary>
		public void Render () {}
	}

	public struct Ray (Vector3 origin, Vector3 direction) {
		public Vector3 origin = origin, direction = direction.normalized;
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { distance = maxDistance };
			N.Vector3 o = ray.origin.n, inverse = N.Vector3.One / ray.direction.n, half = new N.Vector3(0.5f);
			foreach (Collider c in Engine.Live<Collider>()) {
				N.Vector3 p = c.transform.position.n, t1 = (p - half - o) * inverse, t2 = (p + half - o) * inverse;
				N.Vector3 near = N.Vector3.Min(t1, t2), far = N.Vector3.Max(t1, t2);
				float enter = Math.Max(near.X, Math.Max(near.Y, near.Z)), exit = Math.Min(far.X, Math.Min(far.Y, far.Z));
				if (enter > 0 && enter <= exit && enter <= hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = enter, point = ray.origin + ray.direction * enter };
			}
			return hitInfo.collider != null;
		}
	}

	public static class GUI {
		public static readonly List<Rect> drawn = new List<Rect>();
		public static void Label (Rect position, Texture image) { drawn.Add(position); }
	}

	public static class Screen {
		public static int width = 800, height = 600;
		public static bool showCursor = true;
	}

	public class Texture : Object {
		public int width, height;
	}

	public static class Time {
		public static float deltaTime;
	}

	public static class Application {
		public static bool quit;
		public static void Quit () { quit = true; }
	}

	public static class Debug {
		public static void DrawLine (Vector3 start, Vector3 end) {}
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static Vector3 mousePosition;
		public static readonly HashSet<int> buttonsDown = new HashSet<int>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetMouseButtonDown (int button) => buttonsDown.Contains(button);
		public static bool GetKeyDown (KeyCode key) => keysDown.Contains(key);
		/// <summary>
		/// Returns the value put in axes and 0 for any other name, where Unity throws for an axis
		/// that is not set up.
		/// </summary>
		public static float GetAxis (string axisName) => axes.GetValueOrDefault(axisName);
		internal static void Clear () { buttonsDown.Clear(); keysDown.Clear(); axes.Clear(); }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range (int min, int max) => random.Next(min, max);
		public static float Range (float min, float max) => min + random.Next(0x1000001) / (float)0x1000000 * (max - min);
	}

	public struct Vector3 (float x, float y, float z) {
		public float x = x, y = y, z = z;
		Vector3 (N.Vector3 v) : this(v.X, v.Y, v.Z) {}
		internal N.Vector3 n => new N.Vector3(x, y, z);
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public Vector3 normalized => new Vector3(N.Vector3.Normalize(n));
		public void Scale (Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }
		public static float Dot (Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.n * d);
		public static Vector3 operator * (Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, q.n));
		public static implicit operator Vector4 (Vector3 v) => new Vector4 { x = v.x, y = v.y, z = v.z };
	}

	public struct Vector4 {
		public float x, y, z, w;
	}

	public struct Quaternion {
		internal N.Quaternion n;
		Quaternion (N.Quaternion q) { n = q; }
		const float radians = MathF.PI / 180;
		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		// Turns about z, then x, then y, in degrees.
		public static Quaternion Euler (float x, float y, float z) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * radians, x * radians, z * radians));
		public static Quaternion AngleAxis (float angle, Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.n, angle * radians));
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
			N.Vector3 f = N.Vector3.Normalize(forward.n), r = N.Vector3.Normalize(N.Vector3.Cross(upwards.n, f)), u = N.Vector3.Cross(f, r);
			return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
		}
		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(a.n * b.n);
	}

	public struct Color (float r, float g, float b, float a = 1) {
		public float r = r, g = g, b = b, a = a;
	}

	public struct Rect (float x, float y, float width, float height) {
		public float x = x, y = y, width = width, height = height;
	}
}
