// Stand-in for the Unity engine: only the members that this project calls, behaving as Unity does
// where the game depends on it. Engine is the stand-in's own entry for the player in example/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<(string name, Action build)> scenes = new List<(string, Action)>();
		public static bool quit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int pending = -1;
		internal static float clock, realClock;
		static List<Action> later = new List<Action>();
		static List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

		internal static IEnumerable<GameObject> Active() { return objects.Where(g => g.activeInHierarchy); }
		internal static List<GameObject> Roots() { return objects.Where(g => g.transform.parent == null).ToList(); }
		internal static void Later(Action action) { later.Add(action); }
		internal static void Invoke(MonoBehaviour target, string method, float delay) { invokes.Add((target, method, clock + delay)); }

		public static void Call(object target, MethodInfo method, params object[] args)
		{
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
		}

		internal static void Send(Component c, string message)
		{
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) Call(c, m);
		}

		static MonoBehaviour[] Behaviours() { return Active().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray(); }

		static void Awake()
		{
			foreach (MonoBehaviour c in Behaviours())
				if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
		}

		// One frame: answers due from earlier frames, Awake and Start of new objects, the input, Update,
		// the Invokes due, and at its end a requested scene load.
		public static void Frame(float seconds, Action input = null)
		{
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			clock += Time.deltaTime;
			realClock += seconds;
			List<Action> due = later;
			later = new List<Action>();
			due.ForEach(a => a());
			Awake();
			foreach (MonoBehaviour c in Behaviours())
				if (!c.started) { c.started = true; Send(c, "Start"); }
			if (input != null) input();
			foreach (MonoBehaviour c in Behaviours())
				if (c.started && c != null) Send(c, "Update");
			foreach (var i in invokes.Where(i => i.at <= clock).ToList())
			{
				invokes.Remove(i);
				if (i.target != null) Send(i.target, i.method);
			}
			if (pending < 0) return;
			int index = pending;
			pending = -1;
			foreach (GameObject g in Roots()) g.Remove();
			scenes[index].build();
			Awake();
		}
	}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// A destroyed Object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object Clone() { return (Object)MemberwiseClone(); }

		public static T FindObjectOfType<T>() where T : Object
		{
			return Engine.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Only a GameObject original is copied here, while Unity also clones from a component. The
		/// clone's Awake waits for the next Frame, whereas Unity runs it inside Instantiate for an
		/// active clone.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject copy = (original as GameObject).Copy(null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		/// <summary>
		/// Destruction here is immediate and works only on GameObjects, so a Component argument
		/// fails the cast and throws. Unity destroys just that component, and only after the
		/// current Update.
		/// </summary>
		public static void Destroy(Object obj) { ((GameObject)obj).Remove(); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.Where(t => t.gameObject.active).SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		/// <summary>
		/// Matches the whole name only; Unity also reads a name with slashes as a path through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Engine.Active().FirstOrDefault(g => g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Active().Where(g => g.tag == tag).ToArray(); }

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = (GameObject)Clone();
			copy.components = components.Select(c => (Component)c.Clone()).ToList();
			foreach (Component c in copy.components) { c.gameObject = copy; c.awoken = c.started = false; }
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.children = new List<Transform>();
			copy.transform.parent = parent;
			Engine.objects.Add(copy);
			foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
			return copy;
		}

		internal void Remove()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Remove();
			foreach (Component c in components)
			{
				if (c.awoken) Engine.Send(c, "OnDestroy");
				c.destroyed = true;
			}
			destroyed = true;
			transform.parent = null;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if ((object)parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}
	}

	/// <summary>
	/// These carry no values here, so positions and rotations set on a Transform are lost, unlike
	/// in Unity.
	/// </summary>
	public struct Vector3 { }
	public struct Quaternion { }

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public class Material
	{
		public Color color = Color.white;
		public override string ToString() { return color.ToString(); }
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Copies made by Instantiate share this Material with their original, so a colour set on
		/// one shows on both. In Unity, material gives each renderer its own instance.
		/// </summary>
		public Material material = new Material();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This flag is only stored here: a disabled MonoBehaviour still gets Start and Update,
		/// which Unity skips.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public class Camera : Behaviour { }
	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public void Play() { Debug.Log(name + " plays its sound"); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
	}

	// Kept in memory for the run of the program.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Application
	{
		// There is no browser here, so the address is printed.
		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
		public static void Quit() { Engine.quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int RandomRange(int min, int max) { return random.Next(min, max); }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The load takes effect at the end of the current frame, not inside the call.
		public static void LoadScene(string sceneName) { LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName)); }
		/// <summary>
		/// An unknown scene name arrives as index -1, which leaves nothing pending, so the load is
		/// silently dropped; Unity logs an error instead.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex) { Engine.pending = sceneBuildIndex; }
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour { public string text = ""; }
	public class Button : MonoBehaviour { public bool interactable = true; }
	public class Image : MonoBehaviour { }
}

namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float acceleration = 8;
	}
}
