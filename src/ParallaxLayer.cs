/*
 * Scrolls one background layer and reuses its tiles so the layer seems endless. Awake lays the
 * tiles end to end in array order and pushes alternate tiles slightly forward or back in depth.
 * FixedUpdate pans the whole layer at panVelocity. Once the first tile in the queue has passed
 * beyond the camera's view plus a margin, it is moved past the last tile and sent to the back of
 * the queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxLayer : MonoBehaviour {
	public enum Direction { LEFT_TO_RIGHT, RIGHT_TO_LEFT }

	[Header("References")]
	public ParallaxLayerTile[] parallaxTiles = null;

	public Direction tilingDirection = Direction.LEFT_TO_RIGHT;
	public Direction panDirection = Direction.LEFT_TO_RIGHT;
	public float panVelocity = 0f;
	public readonly float overlap = 0f;

	private Queue<ParallaxLayerTile> tilesQueue = null;
	private float initialY = 0f;
	private int cameraEdgeOffset = 8;
	private Vector3 newPosition = new Vector3();

	private ParallaxLayerTile FirstTile {
		get => tilesQueue.Peek();
	}
	private ParallaxLayerTile LastTile {
		// Queue has no way to reach its last item, so this copies the queue to an array on every
		// call.
		get => tilesQueue.ToArray()[tilesQueue.Count - 1];
	}

	private void Awake() {
		initialY = transform.position.y;
		tilesQueue = new Queue<ParallaxLayerTile>(parallaxTiles);

		for (int i = 1; i < parallaxTiles.Length; i++) {
			ParallaxLayerTile currentTile = parallaxTiles[i];
			ParallaxLayerTile previousTile = parallaxTiles[i - 1];

			// With a previous right edge of 10 and a half width of 4, the tile's centre goes to x
			// = 14, so the two tiles touch.
			newPosition.Set(tilingDirection == Direction.LEFT_TO_RIGHT ? previousTile.RightEdge + currentTile.HalfWidth : previousTile.LeftEdge - currentTile.HalfWidth,
							currentTile.transform.position.y,
							currentTile.transform.position.z);
			currentTile.transform.position = newPosition;
		}

		AlternateDepths();
	}

	private void AlternateDepths() {
		for (int i = 0; i < parallaxTiles.Length; i++) {
			ParallaxLayerTile currentTile = parallaxTiles[i];
			// Even-indexed tiles shift z by +0.1 and odd ones by -0.1, so neighbouring tiles never
			// share a depth.
			float signMultiplier = i % 2 == 0 ? 1 : -1;
			float depthPosition = currentTile.transform.position.z + signMultiplier * 0.1f;

			newPosition.Set(currentTile.transform.position.x,
							currentTile.transform.position.y,
							depthPosition);
			currentTile.transform.position = newPosition;
		}
	}

	private void FixedUpdate() {
		PanParallaxLayer();

		switch (tilingDirection) {
			case Direction.LEFT_TO_RIGHT:
				// The left camera edge is camera x minus half the view width minus
				// cameraEdgeOffset. For example, camera x 20, size 5 and aspect 2 give 20 - 10 - 8
				// = 2, so a first tile ending at x = 1 is moved.
				if (CameraController.Instance.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect - cameraEdgeOffset > FirstTile.RightEdge) {
					newPosition.Set(LastTile.RightEdge + FirstTile.HalfWidth - overlap,
									FirstTile.transform.position.y,
									FirstTile.transform.position.z);
					FirstTile.transform.position = newPosition;
					tilesQueue.Enqueue(tilesQueue.Dequeue());
				}
				break;
			case Direction.RIGHT_TO_LEFT:
				if (CameraController.Instance.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect + cameraEdgeOffset < FirstTile.LeftEdge) {
					newPosition.Set(LastTile.LeftEdge - FirstTile.HalfWidth + overlap,
									FirstTile.transform.position.y,
									FirstTile.transform.position.z);
					FirstTile.transform.position = newPosition;
					tilesQueue.Enqueue(tilesQueue.Dequeue());
				}
				break;
		}
	}

	// Pans the parallax layer.
	private void PanParallaxLayer() {
		transform.position += panVelocity * Vector3.right * Time.fixedDeltaTime;
	}

	// Resets the parallax layer position to initial y.
	public void ResetParallexLayerPosition() {
		newPosition.Set(transform.position.x,
						initialY,
						transform.position.z);
		transform.position = newPosition;
	}

	// Reinitializes the current y position to initial y.
	public void ReInitializeToCurrentPosition() {
		initialY = transform.position.y;
	}
}
