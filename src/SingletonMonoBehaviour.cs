/*
 * Base of a MonoBehaviour that has one live instance in the loaded scene. Instance looks it up
 * again whenever the one it holds is null or destroyed, as after the scene is loaded again.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T) FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
