/*
 * Allows consumption only in the window after a drag ends. The flag is set when a drag ends and
 * cleared on pickup, landing or fall start, and DestroyEdible destroys the object only while it is
 * set.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Animator))]
public class Edible : MonoBehaviour
{
	private static readonly string OnConsumedTrigger = "OnConsumed";
	private Animator animator;
	private bool canBeConsumed;
	
	private void Awake() {
		canBeConsumed = false;
		animator = GetComponent<Animator>();
		RegisterEventHandlers();
	}
	
	/// <summary>
	/// Returns false and leaves the object in place when it cannot be consumed. Destroy takes
	/// effect at the end of the frame, after the trigger is set.
	/// </summary>
	public bool DestroyEdible() {
		if (canBeConsumed) {
			Animate();
			Destroy(gameObject);
			return true;
		}       
		return false;
	}
	
	/// <summary>
	/// Leaves shouldFall untouched, so the fall goes ahead. The fall start, one fixed update later,
	/// clears the flag again.
	/// </summary>
	private void MarkAsCanBeConsumed(ref bool shouldFall) {
		canBeConsumed = true;
	}

    private void MarkAsCannotBeConsumed() {
		canBeConsumed = false;
	}

    /// <summary>
    /// Matches the OnFallStartEvent signature; the destination is ignored.
    /// </summary>
    private void MarkAsCannotBeConsumed(Vector3 destination) {
		MarkAsCannotBeConsumed();
	}
	
	private void OnDestroy() {
		DeregisterEventHandlers();
	}
	
	private void RegisterEventHandlers() {
		// Without a Draggable nothing is subscribed, and the object can never be consumed.
		var draggable = GetComponent<Draggable>();
		if (draggable) {
			draggable.OnPickedUpEvent += MarkAsCannotBeConsumed;
			draggable.OnDraggedEndEvent += MarkAsCanBeConsumed;
			draggable.OnDroppedEvent += MarkAsCannotBeConsumed;
			draggable.OnFallStartEvent += MarkAsCannotBeConsumed;
		}
	}
	
	private void DeregisterEventHandlers() {
		var draggable = GetComponent<Draggable>();
		if (draggable) {
			draggable.OnPickedUpEvent -= MarkAsCannotBeConsumed;
			draggable.OnDraggedEndEvent -= MarkAsCanBeConsumed;
			draggable.OnDroppedEvent -= MarkAsCannotBeConsumed;
			draggable.OnFallStartEvent -= MarkAsCannotBeConsumed;
		}
	}
	
	private void Animate() {
		if (animator) {
			animator.SetTrigger(OnConsumedTrigger);
		} else {
			Debug.LogErrorFormat("{0}: This looks like it's an old prefab. No animator found.", this.name);
		}
	}
}
