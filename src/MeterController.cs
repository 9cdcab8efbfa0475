/*
 * Moves a bunny marker between two dot markers to show progress, through a static Instance that is
 * cleared on destroy.
 */
using UnityEngine;

public class MeterController : MonoBehaviour
{
	public static MeterController Instance;

	[SerializeField]
	private RectTransform lowerDotRectTransform;

	[SerializeField]
	private RectTransform upperDotRectTransform;

	[SerializeField]
	private RectTransform bunnyRectTransform;

	private Vector3 lowerDotPosition;

	private Vector3 upperDotPosition;

	private void Awake()
	{
		Instance = this;
		lowerDotPosition = lowerDotRectTransform.localPosition;
		upperDotPosition = upperDotRectTransform.localPosition;
	}

	public void OnProgressUpdate(float progress)
	{
		// Uses the dots' current world positions. Lerp clamps progress: 0 puts the bunny on the
		// lower dot, and 1 or more puts it on the upper dot.
		bunnyRectTransform.position = Vector3.Lerp(lowerDotRectTransform.position, upperDotRectTransform.position, progress);
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
