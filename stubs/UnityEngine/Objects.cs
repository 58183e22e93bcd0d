// Stand-in for the Unity engine, not the engine itself: objects, game objects, components and
// transforms, with only the members that the game calls, behaving as Unity's do for them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	public class Object {
		public string name { get; set; }
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object) a == null || a.destroyed;
			bool bNull = (object) b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only a GameObject passes this cast and any other Object throws. Unity also accepts a
		/// component, copying its whole object and returning the copy's component.
		/// </summary>
		public static Object Instantiate(Object original) {
			return Engine.Instantiate((GameObject) original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.Instantiate((GameObject) original, go => {
				go.transform.position = position;
				go.transform.rotation = rotation;
			});
		}

		/// <summary>
		/// The object is removed at once, and a GameObject is also taken off its parent. Unity
		/// instead destroys objects at the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject go) {
				go.transform.parent = null;
				Engine.Remove(go);
			} else {
				Component component = (Component) obj;
				component.destroyed = true;
				component.gameObject.components.Remove(component);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component) target).gameObject;
			go.kept = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			return Engine.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components)
				.Where(type.IsInstanceOfType).ToArray();
		}

		public static Object[] FindSceneObjectsOfType(Type type) {
			return FindObjectsOfType(type);
		}

		public static Object FindObjectOfType(Type type) {
			return FindObjectsOfType(type).FirstOrDefault();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, asset;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.scene.Add(this);
		}

		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			activeSelf = value;
			Engine.Awaken(this);
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component {
			T component = (T) Activator.CreateInstance(typeof(T), true);
			Attach(component);
			Engine.Awaken(this);
			return component;
		}

		internal void Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
		}

		// Calls the named method, public or private, on each of the object's scripts.
		public void SendMessage(string methodName, object value) {
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray()) {
				Engine.Send(script, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		// The object itself first, then its children depth first.
		public T GetComponentInChildren<T>() where T : Component {
			T found = GetComponent<T>();
			for (int i = 0; (object) found == null && i < transform.children.Count; i++) {
				found = transform.children[i].GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
	}

	// Children follow their parent's position; rotation and scale stay each transform's own.
	public sealed class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
				position = world;
			}
		}

		public Transform GetChild(int index) {
			return children[index];
		}
	}
}
