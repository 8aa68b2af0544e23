/*
 * Lets an object be destroyed by something touching it: it plays its destroy trigger and removes
 * the GameObject, but refuses while it is being dragged. Draggable pick-up and drop events toggle
 * CanBeDestroyed, and DestroyDestroyable reports whether destruction happened so the caller can
 * react.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Base))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class Destroyable : MonoBehaviour {
    private static readonly string OnDestroyedTrigger = "OnDestroyedSelf";

    private Base _base;
    private Animator animator;

    public bool CanBeDestroyed { get; set; }

    private void Awake() {
        _base = GetComponent<Base>();
        animator = GetComponent<Animator>();

        // Starts destroyable; an object without a Draggable never changes this.
        CanBeDestroyed = true;
        RegisterEventHandlers();
    }

    /// <summary>
    /// Returns true only when it destroyed the object. Unity's Destroy takes effect after the
    /// current update, so the rest of this call still runs on a live object.
    /// </summary>
    public bool DestroyDestroyable() {
        if (CanBeDestroyed) {
            Debug.Log("Destroyed: " + _base.GetName());
            Animate();
            Destroy(gameObject);
            return true;
        }

        return false;
    }

    private void MarkAsCanBeDestroyed() {
        CanBeDestroyed = true;
    }

    private void MarkAsCannotBeDestroyed() {
        CanBeDestroyed = false;
    }

    private void OnDestroy() {
        DeregisterEventHandlers();
    }

    private void RegisterEventHandlers() {
        var draggable = GetComponent<Draggable>();
        // Without a Draggable, neither handler is attached and the flag stays true.
        if (draggable) {
            draggable.OnPickedUpEvent += MarkAsCannotBeDestroyed;
            draggable.OnDroppedEvent += MarkAsCanBeDestroyed;
        }
    }

    private void DeregisterEventHandlers() {
        var draggable = GetComponent<Draggable>();
        if (draggable) {
            draggable.OnPickedUpEvent -= MarkAsCannotBeDestroyed;
            draggable.OnDroppedEvent -= MarkAsCanBeDestroyed;
        }
    }

    private void Animate() {
        if (animator) {
            animator.SetTrigger(OnDestroyedTrigger);
        } else {
            Debug.LogErrorFormat("{0}: This looks like it's an old prefab. No animator found.", name);
        }
    }
}
