/*
 * Persistent singleton with no other behaviour. The first instance that is found or awakened
 * survives scene loads, and later duplicates destroy their own GameObject.
 */
using UnityEngine;

public class DevTools : MonoBehaviour {
	private static DevTools _instance;

	public static DevTools Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(DevTools).Name);

				if (obj != null) {
					_instance = obj.GetComponent<DevTools>();
				}
			}

			return _instance;
		}
		private set { _instance = value; }
	}

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);
	}
}
