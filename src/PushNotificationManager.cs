/*
 * Only a persistent singleton. The first instance registers itself and survives scene loads, later
 * copies destroy their GameObject, and Instance looks the object up by the class name while unset.
 */
using UnityEngine;

public class PushNotificationManager : MonoBehaviour {
	private static PushNotificationManager _instance;

	public static PushNotificationManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(PushNotificationManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<PushNotificationManager>();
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
