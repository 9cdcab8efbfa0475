/*
 * Gives a sprite tile's world half-width and its left and right edges.
 */
using UnityEngine;

public class ParallaxLayerTile : MonoBehaviour {
	public float HalfWidth {
		get => GetComponent<SpriteRenderer>().sprite.bounds.size.x * 0.5f * transform.lossyScale.x;
	}
	public float RightEdge {
		get => transform.position.x + HalfWidth;
	}
	public float LeftEdge {
		get => transform.position.x - HalfWidth;
	}
}
