/*
 * Moves Draggable objects under the pointer by reacting to the static drag-start, drag and
 * drag-end events of InputHandler, which it subscribes to in Awake and unsubscribes from in
 * OnDestroy. A pickup stores the offset between the object and the touch, and every drag places
 * the object at the touch plus that offset, so one object is held at a time. The drop can restore
 * the position the object would have had without the visual offsets.
 */
using UnityEngine;

public class DragCoordinator : MonoBehaviour
{
    private Draggable draggedObject;

    public InputHandler inputHandler;

    [Tooltip("Applies an offset based on an object's height")]
    public bool applyHeightOffset;

    [Tooltip("Applies an offset when a Draggable is picked up to make it easier to see what it is")]
    public bool applyUXTouchOffset = true;
    public float heightOffsetMultiplier = 1f;
    [Tooltip("Drops a picked up Draggable where the cursor/finger is as opposed to where it is visibly located")]
    public bool shouldDropInPlace = true;
    /// <summary>
    /// The offset applied while dragging: the pickup offset with the optional UX and height
    /// adjustments added.
    /// </summary>
    private Vector2 touchOffset = Vector2.zero;
    private Vector2 pureTouchOffset = Vector2.zero;
    public Vector2 uxTouchOffset = new Vector2(0, -0.5f);

    public bool IsDraggingSomething
    {
        get { return draggedObject != null; }
    }

    private void Awake()
    {
        RegisterEventHandlers();
    }

    // Eventing Functions
    private void RegisterEventHandlers()
    {
        InputHandler.OnDragStartEvent += PickUpObject;
        InputHandler.OnDraggedEvent += DragObject;
        InputHandler.OnDragEndEvent += DropObject;
    }

    private void DeregisterEventHandlers()
    {
        InputHandler.OnDragStartEvent -= PickUpObject;
        InputHandler.OnDraggedEvent -= DragObject;
        InputHandler.OnDragEndEvent -= DropObject;
    }

    /// <summary>
    /// hasPickedUpObject is set only when a Draggable accepts the pickup; a hit that fails leaves
    /// draggedObject empty.
    /// </summary>
    private void PickUpObject(RaycastHit2D currentHit, ref bool hasPickedUpObject)
    {
        if (currentHit.transform != null)
        {
            draggedObject = currentHit.transform.gameObject.GetComponent<Draggable>();
            if (draggedObject && draggedObject.CanBePickedUp)
            {
                // Example: an object at (2, 3) touched at (2, 2.8) gives pureTouchOffset (0, 0.2);
                // subtracting uxTouchOffset (0, -0.5) makes touchOffset (0, 0.7), which lifts the
                // object above the finger.
                pureTouchOffset = draggedObject.GetDragPosition() - inputHandler.CurrentTouchPosition;
                touchOffset = pureTouchOffset;

                if (applyUXTouchOffset)
                {
                    touchOffset -= uxTouchOffset;
                }

                if (applyHeightOffset)
                {
                    touchOffset += (new Vector2(0, draggedObject.GetDragHeight()) * heightOffsetMultiplier);
                }

                draggedObject.PickUp();
                hasPickedUpObject = true;
            }
            else
            {
                draggedObject = null;
            }
        }
    }

    private void DragObject(RaycastHit2D currentHit)
    {
        if (draggedObject != null)
        {
            if (draggedObject.CanBeDragged)
            {
                Vector2 newPosition = inputHandler.CurrentTouchPosition + touchOffset;
                draggedObject.SetPosition(newPosition);

                float intensity = 0;
                draggedObject.OnDragged(draggedObject.transform.position, intensity);
            }
        }
    }

    private void DropObject(RaycastHit2D currentHit)
    {
        if (draggedObject && draggedObject.CanBeDragged)
        {
            if (shouldDropInPlace)
            {
                // If the position read back is the one last set, this equals the current touch
                // plus pureTouchOffset, which removes the UX and height lift; with the numbers
                // above, a touch at (5, 1) drops the object at (5, 1.2) rather than (5, 1.7).
                Vector2 newPosition = draggedObject.GetDragPosition() - touchOffset + pureTouchOffset;
                draggedObject.SetPosition(newPosition);
            }
            draggedObject.Drop();
            draggedObject = null;
            touchOffset = Vector2.zero;
        }
    }

    private void OnDestroy()
    {
        DeregisterEventHandlers();
    }
}
