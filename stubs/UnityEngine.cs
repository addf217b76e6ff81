// Stand-in for the Unity engine, not the engine: only the members that src/ calls, plus the little
// player loop (PlayerLoop) that a host drives frame by frame. No rendering, physics or real sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class SerializeField : Attribute {
	}

	// Art is a blank placeholder with a name.
	public class Sprite {
		public string name;
	}

	public class AudioClip {
		public string name;
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public override string ToString () {
			return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	// A rotation kept as Euler angles in degrees.
	public struct Quaternion {
		public Vector3 eulerAngles;
	}

	public class GameObject {
		public string name, tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		// Set when its scene is unloaded; the engine then refuses it.
		internal bool destroyed;
		public bool activeSelf { get; private set; } = true;
		public bool active { get { return activeInHierarchy; } }
		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// Made in the loaded scene, under parent when one is given.
		public GameObject (string name, GameObject parent = null) {
			this.name = name;
			transform = AddComponent<Transform> ();
			if (parent != null) {
				transform.parent = parent.transform;
				parent.transform.children.Add (transform);
			}
			PlayerLoop.objects.Add (this);
		}
		public void SetActive (bool value) {
			if (destroyed) {
				throw new InvalidOperationException ("The GameObject " + name + " has been destroyed");
			}
			activeSelf = value;
		}
		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
		public T GetComponent<T> () {
			foreach (Component component in components) {
				if (component is T found) {
					return found;
				}
			}
			return default (T);
		}
		public static GameObject FindGameObjectWithTag (string tag) {
			return PlayerLoop.objects.Find (o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public string name { get { return gameObject.name; } }
		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
	}

	// Positions follow the parent's position; rotations stay the object's own.
	public class Transform : Component, IEnumerable {
		Vector3 localPosition;
		public Quaternion rotation;
		public Transform parent { get; internal set; }
		internal List<Transform> children = new List<Transform> ();
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) {
			return children [index];
		}
		public IEnumerator GetEnumerator () {
			return children.GetEnumerator ();
		}
		public void LookAt (Transform target) {
			Vector3 d = target.position - position;
			rotation.eulerAngles = new Vector3 (Degrees (-Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z))), Degrees (Math.Atan2 (d.x, d.z)), 0);
		}
		static float Degrees (double radians) {
			return (float) ((radians * 180 / Math.PI + 360) % 360);
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		// The player log.
		public static void print (object message) {
			Console.Error.WriteLine (message);
		}
		public void Invoke (string methodName, float time) {
			PlayerLoop.After (time, () => PlayerLoop.Call (this, methodName));
		}
		public void StartCoroutine (string methodName) {
			PlayerLoop.Step ((IEnumerator) PlayerLoop.Call (this, methodName));
		}
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip, float volumeScale) {
			if (!AudioListener.pause) {
				Console.WriteLine ("sound: " + clip.name);
			}
		}
	}

	public static class AudioListener {
		public static bool pause;
	}

	// Integer settings kept for the life of the process.
	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int> ();
		public static int GetInt (string key, int defaultValue = 0) {
			return ints.TryGetValue (key, out int value) ? value : defaultValue;
		}
		public static void SetInt (string key, int value) {
			ints [key] = value;
		}
		public static void DeleteAll () {
			ints.Clear ();
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Mathf {
		public static int FloorToInt (float f) {
			return (int) Math.Floor (f);
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }
		// The scene changes at the start of the next frame.
		public static void LoadLevel (int index) {
			PlayerLoop.pendingLevel = index;
		}
		public static void Quit () {
			PlayerLoop.quit = true;
		}
		// No browser here.
		public static void OpenURL (string url) {
			Console.WriteLine ("open: " + url);
		}
	}

	/// <summary>
	/// The engine's frame as a host drives it: a pending level is built by the builder registered
	/// for its index, then Start and Update run on the live behaviours, then the Invokes and
	/// coroutine steps that are due in game time.
	/// </summary>
	public static class PlayerLoop {
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static int pendingLevel = -1;
		public static bool quit;
		static Dictionary<int, Action> builders = new Dictionary<int, Action> ();
		static List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>> ();

		public static void Register (int index, Action build) {
			builders [index] = build;
		}
		public static void Frame (float seconds) {
			if (pendingLevel >= 0) {
				objects.ForEach (o => o.destroyed = true);
				objects.Clear ();
				timers.Clear ();
				Application.loadedLevel = pendingLevel;
				pendingLevel = -1;
				builders [Application.loadedLevel] ();
			}
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Live ()) {
				if (!behaviour.started) {
					behaviour.started = true;
					Call (behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Live ()) {
				if (behaviour.started) {
					Call (behaviour, "Update");
				}
			}
			List<KeyValuePair<float, Action>> due = timers.FindAll (t => t.Key <= Time.time);
			timers.RemoveAll (t => t.Key <= Time.time);
			foreach (KeyValuePair<float, Action> timer in due) {
				timer.Value ();
			}
		}
		// The active, enabled behaviours of the loaded scene, each checked as it is reached.
		static IEnumerable<MonoBehaviour> Live () {
			foreach (GameObject o in objects.ToArray ()) {
				foreach (Component component in o.components.ToArray ()) {
					if (component is MonoBehaviour behaviour && behaviour.enabled && o.activeInHierarchy) {
						yield return behaviour;
					}
				}
			}
		}
		public static object Call (object target, string method, params object[] args) {
			MethodInfo found = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return found == null ? null : found.Invoke (target, args);
		}
		internal static void After (float seconds, Action action) {
			timers.Add (new KeyValuePair<float, Action> (Time.time + seconds, action));
		}
		// Runs a coroutine to its next yield and resumes it when its wait has passed.
		internal static void Step (IEnumerator routine) {
			if (routine.MoveNext ()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				After (wait == null ? 0 : wait.seconds, () => Step (routine));
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}

// Imported by the scripts; nothing in them is called.
namespace UnityEngine.SceneManagement {
}

namespace UnityEngine.Advertisements {
}
