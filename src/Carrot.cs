/*
 * Base for pickups worth an integer value that cache their collider and animator in Awake;
 * OnCollected switches both off, and Reset switches them back on so the pickup can be used again.
 */
using UnityEngine;
[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Animator))]
public abstract class Carrot : MonoBehaviour {

	[SerializeField]
	protected int value;
	protected Transform transform;
	protected CircleCollider2D circleCollider;
	protected Animator animator;

	public int Value{ get { return value; } }

	private void Awake(){
		this.transform = GetComponent<Transform> ();
		this.circleCollider = GetComponent<CircleCollider2D> ();
		this.animator = GetComponent<Animator> ();
	}

	/// <summary>
	/// Awake must run first, because both fields are null until it does.
	/// </summary>
	public virtual void Reset(){
		circleCollider.enabled = true;
		animator.enabled = true;
	}

	public virtual void OnCollected(){
		circleCollider.enabled = false;
		animator.enabled = false;
	}
}
