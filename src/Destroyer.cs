/*
 * Trigger-collider component that destroys any Destroyable staying inside it, and plays its own
 * trigger only when that destruction succeeded.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Base))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Collider2D))]
[RequireComponent(typeof(Animator))]
public class Destroyer : MonoBehaviour {
    private static readonly string OnDestroyedTrigger = "OnDestroyedSomething";

    private Animator animator;

    private void Awake() {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Runs on every physics step while the colliders overlap, so a dragged Destroyable still
    /// inside is destroyed as soon as it is dropped.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision) {
        var destroyable = collision.gameObject.GetComponent<Destroyable>();
        if (destroyable && destroyable.DestroyDestroyable()) Animate();
    }

    public void Animate() {
        if (animator) {
            animator.SetTrigger(OnDestroyedTrigger);
        } else {
            Debug.LogErrorFormat("{0}: This looks like it's an old prefab. No animator found.", name);
        }
    }
}
