/*
 * Which publisher this build is for and the branding it shows. The publisher picks the ads id and
 * the premium bunnies, the branding picks the titles and publisher-only UI, and the bundle id
 * prefixes every in-app product id.
 */
using UnityEngine;

public class PublisherManager : MonoBehaviour {
	public enum Publishers { VELVEZO, CALMERO, DORSALIO, TORNERELOID }

	public enum BrandingOptions { CMGE_FATBUNNY, APPSOLUTE, DORSALIO_KAWAIIBUNNY }

	[Header("Build")]
	public Publishers ActivePublisher = Publishers.DORSALIO;
	public BrandingOptions ActiveBranding = BrandingOptions.DORSALIO_KAWAIIBUNNY;
	public string BundleID = "com.dorsalio.bunny";

	private static PublisherManager _instance;

	public static PublisherManager Instance {
		get {
			if (_instance == null) {
				GameObject obj = GameObject.Find(typeof(PublisherManager).Name);

				if (obj != null) {
					_instance = obj.GetComponent<PublisherManager>();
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
