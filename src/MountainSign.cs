/*
 * Controls one numbered summit sign. It caches its components in Awake, then lets callers move it,
 * show its number, and raise or hide the flag through the sign's animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class MountainSign : MonoBehaviour {
	[SerializeField] private Text numberText = null;
	[SerializeField] private GameObject pole = null;
	[SerializeField] private GameObject flag = null;
	private new Transform transform = null;
	private Animator animator = null;
	private Transform poleTransform = null;

	private const float POLE_Y_SCALE_WHEN_FLAG_IS_RAISED = 1.361718f;

	private void Awake() {
		CacheComponents();
	}

	private void CacheComponents() {
		transform = GetComponent<Transform>();
		animator = GetComponent<Animator>();
		poleTransform = pole.GetComponent<Transform>();
	}

	public void PositionAt(Vector3 position) {
		transform.position = position;
	}

	public void SetNumber(int number) {
		// Numbers come in zero-based and are shown one-based, so 0 displays as "1".
		numberText.text = (number + 1).ToString();
	}

	public void RaiseFlag() {
		flag.SetActive(true);
		animator.enabled = true;
		animator.SetTrigger("PopUp");
	}

	public void HideFlag() {
		// The animator is disabled first so that it does not keep driving the flag and pole after
		// the pole scale is reset below.
		animator.enabled = false;
		flag.SetActive(false);
		poleTransform.localScale = Vector3.one;
	}
}
