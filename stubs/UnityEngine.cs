// Stand-in for the Unity engine: only the members the game's scripts call, a frame loop, plain box
// physics and scene loading, so the scripts run outside Unity. Engine is the stand-in's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;
		static bool dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return dead(a) ? dead(b) : (object)a == b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !dead(o); }
		/// <summary>
		/// Destruction takes effect at once and accepts only a GameObject, whereas Unity waits
		/// until the end of the frame and also destroys components.
		/// </summary>
		public static void Destroy(Object o) { ((GameObject)o).kill(); }
		/// <summary>
		/// Only the object's own components are copied, as shallow copies, and its children are not
		/// cloned, whereas Unity's Instantiate clones the whole hierarchy.
		/// </summary>
		public static Object Instantiate(Object o) {
			GameObject s = (GameObject)o, g = new GameObject(s.name + "(Clone)") { tag = s.tag };
			g.comps.Clear();
			foreach (Component c in s.comps) g.attach(c.copy(g));
			return g;
		}
		public static T[] FindObjectsOfType<T>() where T : Component {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;
		public GameObject(string name) { this.name = name; all.Add(this); AddComponent<Transform>(); }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public T GetComponent<T>() where T : Component { return comps.OfType<T>().FirstOrDefault(); }
		public T AddComponent<T>() where T : Component, new() { T c = new T(); attach(c); return c; }
		internal void attach(Component c) {
			c.gameObject = this;
			comps.Add(c);
			if (c is Transform) transform = (Transform)c;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			b.awoken = b.started = false;
			if (activeInHierarchy) b.wake();
		}
		public void SetActive(bool v) {
			List<GameObject> was = all.FindAll(g => g.activeInHierarchy);
			active = v;
			foreach (GameObject g in all.ToList()) {
				if (was.Contains(g) == g.activeInHierarchy) continue;
				foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList()) {
					if (v) b.wake(); else b.sleep();
				}
			}
		}
		public void SendMessage(string m) {
			foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>().ToList()) b.call(m);
		}
		internal void kill() {
			if (activeInHierarchy) foreach (MonoBehaviour b in comps.OfType<MonoBehaviour>().ToList()) b.sleep();
			all.Remove(this);
			destroyed = true;
			foreach (Component c in comps) c.destroyed = true;
		}
		public static GameObject Find(string name) { return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal Component copy(GameObject g) { Component c = (Component)MemberwiseClone(); c.gameObject = g; return c; }
	}

	public class MonoBehaviour : Component {
		public bool enabled = true;
		internal bool awoken, started;
		public static void print(object message) { Debug.Log(message); }
		// Unity finds its messages by name, private ones and those of base classes too.
		internal void call(string m, params object[] args) {
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo f in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.Name == m && f.GetParameters().Length == args.Length) { f.Invoke(this, args); return; }
				}
			}
		}
		internal void wake() {
			if (!awoken) { awoken = true; call("Awake"); }
			if (enabled && gameObject.activeInHierarchy) call("OnEnable");
		}
		internal void sleep() { if (enabled) call("OnDisable"); }
	}

	public class Transform : Component {
		/// <summary>
		/// The position is world space only, so children do not move with their parent, unlike
		/// Unity.
		/// </summary>
		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
		// Held as Euler angles.
		public Vector3 rotation { get; set; }
		public Transform parent;
		public Vector3 up { get { double a = rotation.z * Math.PI / 180; return new Vector3(-(float)Math.Sin(a), (float)Math.Cos(a), 0); } }
		public void Translate(Vector3 v) { position += v; }
		public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
		public Transform FindChild(string name) {
			return GameObject.all.Where(g => g.transform.parent == this && g.name == name).Select(g => g.transform).FirstOrDefault();
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return a + -b; }
		public static Vector3 operator -(Vector3 a) { return a * -1; }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override string ToString() { return string.Format("({0:0.#}, {1:0.#}, {2:0.#})", x, y, z); }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp01(float f) { return Math.Max(0, Math.Min(1, f)); }
	}

	public static class Random {
		static System.Random r = new System.Random();
		public static int Range(int min, int max) { return r.Next(min, max); }
	}

	public static class Time {
		/// <summary>
		/// Every frame here lasts exactly 1/60 s, whereas Unity measures each frame's real
		/// duration.
		/// </summary>
		public static float deltaTime = 1f / 60;
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public enum KeyCode { Space, S, C, LeftArrow, RightArrow }

	// The host sets the keys held and the tilt.
	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> last = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return held.Contains(k) && !last.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return !held.Contains(k) && last.Contains(k); }
	}

	public enum RuntimePlatform { WindowsPlayer, WP8Player, IPhonePlayer, Android }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static string loadedLevelName;
		internal static string next;
		public static void LoadLevel(string name) { next = name; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory for the process, whereas Unity writes PlayerPrefs to disk so
		/// they last between runs.
		/// </summary>
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static string GetString(string key) { return prefs.ContainsKey(key) ? (string)prefs[key] : ""; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static int GetInt(string key) { return prefs.ContainsKey(key) ? (int)prefs[key] : 0; }
	}

	public class Renderer : Component {}
	public class AudioClip : Object {}

	public class AudioSource : Component {
		public void Stop() {}
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Debug.Log("Sound " + clip.name); }
	}

	// No assets here: a loaded resource is a blank one with the path as its name.
	public static class Resources {
		/// <summary>
		/// A missing path still yields an object here, whereas Unity's Resources.Load gives null.
		/// </summary>
		public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
	}

	public static class Social {
		public static void ShowLeaderboardUI() { Debug.Log("Leaderboard shown"); }
	}

	// Runs the frames and loads the scenes that the host registers by name.
	public static class Engine {
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static void each(string m) {
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (!b || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				if (m == "Start") { if (b.started) continue; b.started = true; }
				b.call(m);
			}
		}
		public static void Frame() {
			each("Start");
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it on a fixed
			// timestep, which can mean zero or several times in one frame.
			each("FixedUpdate");
			Physics.step();
			each("Update");
			Holoville.HOTween.HOTween.step(Time.deltaTime);
			Input.last = new HashSet<KeyCode>(Input.held);
			if (Application.next == null) return;
			foreach (GameObject g in GameObject.all.ToList()) g.kill();
			Application.loadedLevelName = Application.next;
			Application.next = null;
			if (scenes.ContainsKey(Application.loadedLevelName)) scenes[Application.loadedLevelName]();
		}
	}
}
