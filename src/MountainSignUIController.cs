/*
 * Moves a single text label so it sits just above the newest planted sign and shows that sign's
 * one-based mountain number. Awake sets the static instance so that other code can call it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountainSignUIController : MonoBehaviour {
	public static MountainSignUIController instance = null;

	private Text mountainSignText = null;
	private RectTransform mountainSignRectTransform = null;

	private readonly Vector3 MOUNTAIN_TEXT_OFFSET = new Vector3(0f, 0.46f, 0f);

	private void Awake() {
		instance = this;

		CacheComponents();
	}

	private void CacheComponents() {
		mountainSignText = GetComponent<Text>();
		mountainSignRectTransform = GetComponent<RectTransform>();
	}

	public void OnNewSignPlanted(Vector3 signPosition, int mountainNumber) {
		mountainSignRectTransform.position = signPosition + MOUNTAIN_TEXT_OFFSET;

		mountainSignText.text = (mountainNumber + 1).ToString();
	}
}
