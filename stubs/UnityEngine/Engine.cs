// A stand-in for the Unity engine, not the engine: the runtime that plays a scene frame by frame
// (messages, scaled time, fixed steps, a plain physics, one-frame input, the GUI button,
// PlayerPrefs), and the few members the host calls to play it. No rendering, no sound.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Time {
		public static float time { get; internal set; }
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	// Set by the host.
	public static class Screen {
		public static int width, height;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Escape }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// Touches and keys last one frame.
	public static class Input {
		public static Touch[] touches { get; internal set; }
		internal static KeyCode? key;

		public static bool GetKeyDown(KeyCode k) {
			return key == k;
		}
	}

	public static class GUI {
		// True in the frame a touch ends inside the rectangle; GUI y counts from the top.
		public static bool Button(Rect position, string text, GUIStyle style) {
			return Input.touches.Any(t => t.phase == TouchPhase.Ended && position.Contains(t.position.x, Screen.height - t.position.y));
		}
	}

	public static class Application {
		public static void Quit() {
			Engine.Send("OnApplicationQuit");
			Engine.running = false;
		}
	}

	// Values are kept in a small file, one "key=value" a line.
	public static class PlayerPrefs {
		public static string path = "PlayerPrefs.txt";
		internal static Dictionary<string, int> values;

		static Dictionary<string, int> Values {
			get {
				if (values == null)
					values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue) {
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static void Save() {
			File.WriteAllLines(path, Values.Select(v => v.Key + "=" + v.Value));
		}
	}

	public static class Engine {
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<(Object obj, float at)> destroyAt = new List<(Object, float)>();
		static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
		static float fixedTime;
		static string click;
		static readonly Vector3 gravity = new Vector3(0, -20, 0);

		// False once Application.Quit has run.
		public static bool running { get; internal set; }

		public static GameObject[] objects { get { return scene.ToArray(); } }

		// A fresh, empty scene at time 0; PlayerPrefs are read again from their file.
		public static void Load() {
			scene.Clear();
			destroyAt.Clear();
			touching.Clear();
			Time.time = fixedTime = 0;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Input.touches = new Touch[0];
			Input.key = null;
			click = null;
			PlayerPrefs.values = null;
			running = true;
		}

		// Keeps the object out of the scene: it gets no messages and no search finds it.
		public static GameObject Prefab(GameObject obj) {
			scene.Remove(obj);
			return obj;
		}

		// The input of the next frame.
		public static void Touch(TouchPhase phase, float x, float y) {
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
		}

		public static void KeyDown(KeyCode key) {
			Input.key = key;
		}

		public static void Click(string name) {
			click = name;
		}

		public static void Pause(bool paused) {
			Send("OnApplicationPause", paused);
		}

		// One frame of the given real seconds.
		public static void Frame(float seconds) {
			Time.time += seconds * Time.timeScale;
			while (fixedTime + Time.fixedDeltaTime <= Time.time) {
				fixedTime += Time.fixedDeltaTime;
				StartNew();
				Send("FixedUpdate");
				Physics(Time.fixedDeltaTime);
			}
			StartNew();
			GameObject clicked = click == null ? null : GameObject.Find(click);
			if (clicked != null && clicked.collider != null && clicked.collider.enabled)
				Send(clicked, "OnMouseDown");
			Send("Update");
			Send("OnGUI");
			foreach (var d in destroyAt.ToArray()) {
				if (d.at > Time.time)
					continue;
				destroyAt.Remove(d);
				d.obj.destroyed = true;
				if (d.obj is GameObject g && scene.Remove(g))
					g.components.ForEach(c => c.destroyed = true);
			}
			Input.touches = new Touch[0];
			Input.key = null;
			click = null;
		}

		static void StartNew() {
			foreach (GameObject g in objects)
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.started).ToArray()) {
					b.started = true;
					Call(b, "Start");
				}
		}

		internal static void Send(string message, params object[] args) {
			foreach (GameObject g in objects)
				Send(g, message, args);
		}

		static void Send(GameObject g, string message, params object[] args) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
				Call(b, message, args);
		}

		static void Call(MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// Gravity, drag and motion for each body; a sphere rests and rolls on the top of a box that
		// has no body; spheres that begin to overlap are told so on both sides.
		static void Physics(float dt) {
			GameObject[] all = objects;
			BoxCollider[] floors = all.Select(g => g.GetComponent<BoxCollider>()).Where(b => b != null && b.enabled && b.rigidbody == null).ToArray();
			foreach (GameObject g in all) {
				Rigidbody body = g.rigidbody;
				if (body == null)
					continue;
				body.velocity = (body.velocity + gravity * dt) * (1 / (1 + body.drag * dt));
				g.transform.position = g.transform.position + body.velocity * dt;
				SphereCollider sphere = g.GetComponent<SphereCollider>();
				if (sphere == null)
					continue;
				foreach (BoxCollider box in floors) {
					Vector3 p = g.transform.position, c = box.transform.position;
					float top = c.y + box.size.y / 2;
					if (System.Math.Abs(p.x - c.x) <= box.size.x / 2 && System.Math.Abs(p.z - c.z) <= box.size.z / 2 && p.y > c.y && p.y - sphere.radius < top) {
						g.transform.position = new Vector3(p.x, top + sphere.radius, p.z);
						body.velocity = new Vector3(body.velocity.x, System.Math.Max(body.velocity.y, 0), body.velocity.z);
					}
				}
			}
			SphereCollider[] spheres = all.Select(g => g.GetComponent<SphereCollider>()).Where(s => s != null && s.enabled).ToArray();
			var now = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < spheres.Length; i++)
				for (int j = i + 1; j < spheres.Length; j++) {
					SphereCollider a = spheres[i], b = spheres[j];
					if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius)
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)))
						continue;
					Send(a.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { thisCollider = a, otherCollider = b } } });
					Send(b.gameObject, "OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { thisCollider = b, otherCollider = a } } });
				}
			touching = now;
		}
	}
}
