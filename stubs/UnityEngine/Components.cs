// Stand-in for the Unity engine, not the engine itself: the built-in components and assets that the
// game calls. There is no renderer and no sound device: they hold what a screen or a speaker would
// be given, and sounds play nothing.
namespace UnityEngine {
	// An orthographic camera looking along +z at a screen of Screen.width by Screen.height pixels.
	public sealed class Camera : Component {
		public float orthographicSize = 5;

		public static Camera main { get { return (Camera) FindObjectOfType(typeof(Camera)); } }

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			Vector3 eye = transform.position;
			float aspect = (float) Screen.width / Screen.height;
			return new Vector3(eye.x + (position.x * 2 - 1) * orthographicSize * aspect,
				eye.y + (position.y * 2 - 1) * orthographicSize, eye.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height));
			return new Ray(origin, new Vector3(0, 0, 1));
		}
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class Material : Object {
		public Color color = new Color(1, 1, 1, 1);

		public Material(string name) {
			this.name = name;
		}

		public Material(Material source) {
			name = source.name;
			color = source.color;
		}
	}

	public class Renderer : Component {
		public Material sharedMaterial;
		bool ownMaterial;

		// As in Unity, the first read gives this renderer its own copy of the material.
		public Material material {
			get {
				if (!ownMaterial && sharedMaterial != null) {
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				ownMaterial = false;
			}
		}
	}

	public class TextMesh : Component {
		public string text;
	}

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
	}

	// A sphere of radius times the larger of the object's x and y scale; overlaps are found in the
	// x-y plane.
	public class Collider : Component {
		public float radius = 0.5f;

		internal bool Overlaps(Collider other) {
			Vector3 gap = transform.position - other.transform.position;
			return new Vector2(gap.x, gap.y).magnitude < Reach() + other.Reach();
		}

		float Reach() {
			Vector3 scale = transform.localScale;
			return radius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y));
		}
	}

	public class AudioClip : Object {
		public AudioClip(string name) {
			this.name = name;
		}
	}

	public class AudioSource : Component {
		public bool mute;

		public void PlayOneShot(AudioClip clip) {
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
		}
	}
}
