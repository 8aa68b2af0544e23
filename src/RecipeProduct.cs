using UnityEngine;

/// <summary>
/// A spawned combine result. It starts in front of everything and hands z sorting back to Base on
/// the next drag.
/// </summary>
[RequireComponent(typeof(Base))]
[RequireComponent(typeof(Animator))]
[DisallowMultipleComponent]
public class RecipeProduct : MonoBehaviour
{
    // A RecipeProduct is a Combinable by-product of dropping an Ingredient onto another

    // references
    private Base _base;
    private Animator animator;
    private Draggable draggable; // may be null (e.g. Uncombine products aren't draggable)
    private Snappable snappable; // may be null (e.g. Ingredient simply dropped to null)
    private readonly string OnCreatedTrigger = "OnProductCreated";

    /*** Unity Messages ***/
    private void Awake()
    {
        _base = GetComponent<Base>();
        animator = GetComponent<Animator>();
        draggable = GetComponent<Draggable>();
        snappable = GetComponent<Snappable>();

        // disable sprite stabilization for the product
        if (draggable)
        {
            // Turned off as soon as the product exists, before the spawn animation.
            draggable.Stabilize(false);
        }
    }

    /// <summary>
    /// Listens to a static event, so any drag, of any object, turns this product's auto-sort back
    /// on, and then it unsubscribes.
    /// </summary>
    private void ResetZIndexSortingState(Draggable sender)
    {
        _base.TurnOnZIndexAutoSort();
        Draggable.OnAnyDraggedStartEvent -= ResetZIndexSortingState;
    }

    public void Created(bool shouldTurnOnAutoSort = true)
    {
        // trigger the fade in animation
        animator.SetTrigger(OnCreatedTrigger);

        // turn off the z-index auto sort (we want the product to be foremost, until it's dragged)
        _base.TurnOffZIndexAutoSort();
        // If auto-sort is not restored here, the product stays unsorted until something else turns
        // it back on.
        if (shouldTurnOnAutoSort)
        {
            Draggable.OnAnyDraggedStartEvent += ResetZIndexSortingState;
        }
    }

    private void OnDestroy()
    {
        Draggable.OnAnyDraggedStartEvent -= ResetZIndexSortingState;
    }

    /*** Animation Event Inteface ***/
    public void CombineAnimationCompleted()
    {
        bool shouldFall = true;

        // first attempt to snap the product
        if (snappable)
        {
            snappable.Snap(ref shouldFall);
        }

        // if it was not snapped, let it fall into place
        if (shouldFall && draggable)
        {
            draggable.Fall();
        }
    }
}
