/*
 * Keeps one configuration object alive across scene loads and mutes or unmutes the main camera's
 * AudioSource from the Music flag, which the M key toggles; a later duplicate reapplies the stored
 * flag and then destroys itself.
 */
using UnityEngine;

public class PersistentConfiguration : MonoBehaviour {
	protected bool Music {
		get {
			return _music;
		}
		set {
			_music = value;
			RefreshMusicActivation();
		}
	}

	private bool _music;


	void RefreshMusicActivation() {
		Camera.main.GetComponent<AudioSource>().mute = !Instance.Music;
	}

	static private PersistentConfiguration _Instance = null;
	static public PersistentConfiguration Instance {
		get {
			return _Instance;
		}
	}
	
	void Awake() {		
		if (_Instance != null && _Instance != this) {
			RefreshMusicActivation();
			Destroy(gameObject);
		}
		else {
			_Instance = this;
			DontDestroyOnLoad(gameObject);
			Music = true;
		}
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.M)) {
			Music = !Music;
		}
	}
}
