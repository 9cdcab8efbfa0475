/*
 * Takes a screenshot and hands it to the system share sheet with the localized share message.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class NativeShareManager : MonoBehaviour {
	private const string SNAPSHOT_NAME = "snapshot.png";

	private static NativeShareManager _instance;

	public static NativeShareManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(NativeShareManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<NativeShareManager>();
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

	public void TakeSnapshotAndShare() {
		StartCoroutine(TakeSnapshotAndShare_Coroutine());
	}

	private IEnumerator TakeSnapshotAndShare_Coroutine() {
		string path = Path.Combine(Application.persistentDataPath, SNAPSHOT_NAME);
		if (File.Exists(path)) {
			File.Delete(path);
		}

		// Let the frame that asked for the snapshot finish drawing first.
		yield return null;
		ScreenCapture.CaptureScreenshot(SNAPSHOT_NAME);

		// The file is written asynchronously on devices; give up after about five seconds.
		for (int tries = 100; !File.Exists(path) && tries > 0; tries--) {
			yield return new WaitForSecondsRealtime(0.05f);
		}

		if (File.Exists(path)) {
			string message = LocalizationDictionary.Instance.GetLocalizedElement(LocalizableElementId.SnapshotShareMessage);
			NativeShare.Share(message, path, string.Empty, string.Empty, "image/png", true, string.Empty);
		}
	}
}
