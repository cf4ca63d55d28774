// A stand-in for the Unity engine, not the engine: objects, the scene that holds them, and the
// components the scripts use, with only the members they call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

#pragma warning disable 660, 661
	public class Object {
		public string name;
		internal bool destroyed;

		// A GameObject is copied into the scene with all its components; for a component, its
		// GameObject is copied and the copy's component returned.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			copy.components.Clear();
			foreach (Component c in source.components) {
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return component != null ? copy.components[source.components.IndexOf(component)] : copy;
		}

		// Takes effect at the end of the frame, or after t seconds of game time.
		public static void Destroy(Object obj) {
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t) {
			Engine.destroyAt.Add((obj, Time.time + t));
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public static GameObject Find(string name) {
			return Engine.scene.FirstOrDefault(g => g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.scene.Where(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float drag;
		internal Vector3 spin;

		public void AddTorque(Vector3 torque) {
			spin = spin + torque;
		}

		// A force over one step on mass 1, away from the point, falling to nothing at the radius.
		public void AddExplosionForce(float force, Vector3 position, float radius) {
			Vector3 away = transform.position - position;
			if (away.magnitude < radius)
				velocity = velocity + away.normalized * (force * (1 - away.magnitude / radius) * Time.fixedDeltaTime);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class AudioClip : Object {
	}

	// No sound device here: Play does nothing.
	public class AudioSource : Component {
		public AudioClip clip;
		public float pitch = 1;

		public void Play() {
		}
	}

	// Looks along +z from its position, with a vertical field of view and the screen's aspect.
	public class Camera : Component {
		public float fieldOfView = 60;

		float HalfHeight { get { return (float)System.Math.Tan(fieldOfView * System.Math.PI / 360); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 point) {
			return new Ray(transform.position, new Vector3((2 * point.x / Screen.width - 1) * HalfHeight * Aspect, (2 * point.y / Screen.height - 1) * HalfHeight, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 point) {
			Vector3 d = point - transform.position;
			return new Vector3((d.x / d.z / (HalfHeight * Aspect) + 1) * Screen.width / 2, (d.y / d.z / HalfHeight + 1) * Screen.height / 2, d.z);
		}
	}

	public class Collision {
		public ContactPoint[] contacts;
	}

	public struct ContactPoint {
		public Collider thisCollider, otherCollider;
	}

	public class GUIStyle {
	}

	public class GUISkin : Object {
		public GUIStyle button = new GUIStyle();
	}
}
