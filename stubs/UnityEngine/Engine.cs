// Stand-in for the Unity engine, not the engine itself: the engine's own work, called by the program
// that hosts the game: building scenes and prefabs, waking scripts, copying objects, running frames
// and loading levels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The host's: builds the named scene's objects.
		public static Action<string> SceneBuilder;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static string levelToLoad;
		static bool building;
		static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

		// The host's: destroys every scene object and sets time and input back.
		public static void Reset() {
			foreach (GameObject go in scene.ToArray()) {
				Remove(go);
			}
			overlapping.Clear();
			levelToLoad = null;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Reset();
		}

		// The host's: runs builder; the objects it makes wake once it has set them all up.
		public static void Build(Action builder) {
			building = true;
			try {
				builder();
			} finally {
				building = false;
			}
			foreach (GameObject go in scene.ToArray()) {
				Awaken(go);
			}
		}

		// The host's, inside Build: takes an object and its children out of the scene, as an asset
		// that gets no messages and that Instantiate copies.
		public static GameObject Prefab(GameObject root) {
			root.asset = true;
			scene.Remove(root);
			foreach (Transform child in root.transform.children) {
				Prefab(child.gameObject);
			}
			return root;
		}

		// The host's: destroys the scene objects but those kept, then builds the named scene.
		public static void Load(string name) {
			levelToLoad = null;
			foreach (GameObject go in scene.ToArray()) {
				if (go != null && !go.kept && go.transform.parent == null) {
					Object.Destroy(go);
				}
			}
			overlapping.Clear();
			Application.loadedLevelName = name;
			Build(() => SceneBuilder(name));
		}

		// The host's: one frame. With timeScale 0 only Update and LateUpdate run.
		public static void RunFrame(float seconds) {
			Input.NextFrame();
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour script in Scripts(false)) {
				script.started = true;
				Send(script, "Start");
			}
			if (Time.timeScale > 0) {
				Broadcast("FixedUpdate");
				foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) {
					body.transform.position += body.velocity * Time.deltaTime;
				}
				Triggers();
			}
			Broadcast("Update");
			Broadcast("LateUpdate");
			if (levelToLoad != null) {
				Load(levelToLoad);
			}
		}

		static MonoBehaviour[] Scripts(bool started) {
			return Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(s => s.started == started).ToArray();
		}

		static void Broadcast(string message) {
			foreach (MonoBehaviour script in Scripts(true)) {
				Send(script, message);
			}
		}

		// OnTriggerEnter on both objects of each pair of colliders that has begun to overlap.
		static void Triggers() {
			Collider[] colliders = Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (a != null && b != null && a.Overlaps(b) && now.Add((a, b)) && !overlapping.Contains((a, b))) {
						a.gameObject.SendMessage("OnTriggerEnter", b);
						b.gameObject.SendMessage("OnTriggerEnter", a);
					}
				}
			}
			overlapping = now;
		}

		// Calls the message, found by name on the script's class whether private or not, unless the
		// script is destroyed or inactive.
		internal static void Send(MonoBehaviour script, string message, params object[] args) {
			if (script == null || !script.gameObject.activeInHierarchy) {
				return;
			}
			for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
				MethodInfo method = type.GetMethod(message, Members);
				if (method != null) {
					method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
					return;
				}
			}
		}

		internal static void Awaken(GameObject go) {
			if (building || go.asset || !go.activeInHierarchy) {
				return;
			}
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (!script.awoken) {
					script.awoken = true;
					Send(script, "Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Awaken(child.gameObject);
			}
		}

		internal static void Remove(GameObject go) {
			go.destroyed = true;
			scene.Remove(go);
			foreach (Component component in go.components) {
				component.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Remove(child.gameObject);
			}
		}

		internal static GameObject Instantiate(GameObject original, Action<GameObject> place) {
			GameObject copy = Copy(original, null);
			if (place != null) {
				place(copy);
			}
			Awaken(copy);
			return copy;
		}

		static GameObject Copy(GameObject original, Transform parent) {
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.activeSelf = original.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component component in original.components) {
				if (!(component is Transform)) {
					Component clone = (Component) Activator.CreateInstance(component.GetType(), true);
					CopyFields(component, clone);
					copy.Attach(clone);
				}
			}
			foreach (Transform child in original.transform.children) {
				Copy(child.gameObject, copy.transform);
			}
			return copy;
		}

		// As Unity's serializer: the public and [SerializeField] fields of serializable types, with
		// arrays and serializable classes copied, not shared, and null strings made empty. Other
		// fields keep what the class initialises them to.
		static void CopyFields(object from, object to) {
			for (Type type = from.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields(Members)) {
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && Serializable(field.FieldType)) {
						field.SetValue(to, CopyValue(field.GetValue(from), field.FieldType));
					}
				}
			}
		}

		static bool Serializable(Type type) {
			if (type.IsArray) {
				return Serializable(type.GetElementType());
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| type.Namespace == "UnityEngine" || type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object value, Type type) {
			Array array = value as Array;
			if (value == null) {
				return type == typeof(string) ? "" : null;
			} else if (array != null) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType()), i);
				}
				return copy;
			} else if (type.IsClass && !(value is Object) && !(value is string)) {
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy);
				return copy;
			}
			return value;
		}
	}
}
