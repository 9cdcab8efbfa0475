/*
 * Vibrates the device. Unity offers one vibration only, so it is kept for hard feedback (a death);
 * soft feedback (every jump) stays silent rather than buzz on each hop.
 */
using UnityEngine;

public class HapticFeedbackController : MonoBehaviour {
	public enum VibrationStrength { SOFT, HARD }

	private static HapticFeedbackController _instance;

	public static HapticFeedbackController Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(HapticFeedbackController).Name);

				if (obj != null) {
					_instance = obj.GetComponent<HapticFeedbackController>();
				}
			}

			return _instance;
		}
		private set { _instance = value; }
	}

	private void Awake() {
		if (Instance == null) {
			Instance = this;
		}
	}

	public void Vibrate(VibrationStrength strength) {
		if (strength == VibrationStrength.HARD) {
			Handheld.Vibrate();
		}
	}
}
