/*
 * The draggable side of snapping: on drag end it asks SnapCoordinator for the nearest SnapPoint,
 * attaches to it, and tells the Draggable whether to fall. Attaching calls SnapPoint.Snap, which
 * calls SetSnapPoint back; the isSettingSnapPoint flag here and the point's own flag stop that
 * loop after one pass. Without shouldSnapBack, picking the object up unsnaps it. With it, the
 * object keeps its point while dragged and returns there when dropped where no point is found.
 * Positioning and sorting layers go through the Base component on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Snappable : MonoBehaviour {

    public delegate void OnDestroyedEventHandler(Snappable snappable);
    /// <summary>
    /// Raised from OnDestroy. SnapPoints subscribe to it so they can unsnap a Snappable that is
    /// destroyed while attached.
    /// </summary>
    public event OnDestroyedEventHandler OnDestroyedEvent;

    public delegate void OnSnappedEventHandler();
    public event OnSnappedEventHandler OnSnappedEvent;

    public delegate void OnUnsnappedEventHandler();
    public event OnUnsnappedEventHandler OnUnsnappedEvent;

    [Tooltip("The SnapChannels that this Snappable can snap to")]
    public List<SnapChannel> snapChannels;

    [Tooltip("Should this Snappable reorder when it is snappedto a SnapPoint")]
    public bool shouldSetOrderInLayer;

    [Tooltip("The change in Sorting Order for this Snappable when it is snapped to a SnapPoint")]
    public int snappedOrderInLayer = 1;

    [Tooltip("Time (in seconds) that it takes for this Snappable to move to its SnapPoint")]
    [SerializeField] private float timeToReachSnapPoint = 0.1f;

    [Tooltip("Should this Snappable snap back to it's previous SnapPoint when no SnapPoint was found on drop")]
    [SerializeField] private bool shouldSnapBack;

    public bool IsSnapped {
        get { return currentSnapPoint != null; }
    }

    public Transform SnappableTransform {
        // Reads the Base's transform. When Base has a parent shim, the setter moves this object
        // under the given transform; otherwise it copies that transform's pose and parent onto
        // this object.
        get { return _base.BaseTransform; }
        set {
            if (_base.HasCreatedParentShim) {
                transform.parent = value;
            }
            else {
                transform.position = value.position;
                transform.rotation = value.rotation;
                transform.localScale = value.localScale;

                transform.parent = value.parent;
            }
        }
    }

    private SnapPoint currentSnapPoint;
    /// <summary>
    /// Set while SetSnapPoint runs, so the point's call back into SetSnapPoint returns false at
    /// once.
    /// </summary>
    private bool isSettingSnapPoint;

    private readonly static string OnSnapStartTrigger = "OnSnapStart";
    private readonly static string OnUnsnapTrigger = "OnUnsnap";

    private Vector3 initialLocalScale;

    private Base _base;
    private Draggable draggable;
    private Animator animator;

    void Awake() {
        _base = GetComponent<Base>();
        draggable = GetComponent<Draggable>();
        animator = GetComponent<Animator>();
        
        // Captured once, so ResetLocalScale restores the scale from Awake.
        initialLocalScale = transform.localScale;

        if (draggable) {
            draggable.OnDraggedEndEvent += Snap;

            // With shouldSnapBack, the object stays attached while dragged, so picking it up does
            // not unsnap it.
            if (!shouldSnapBack) {
                draggable.OnPickedUpEvent += Unsnap;
            }
        }
    }

    void OnDestroy() {
        if (OnDestroyedEvent != null) {
            OnDestroyedEvent.Invoke(this);
        }

        if (draggable) {
            draggable.OnDraggedEndEvent -= Snap;

            if (!shouldSnapBack) {
                draggable.OnPickedUpEvent -= Unsnap;
            }
        }
    }

    public void Snap(ref bool shouldFall) {
        SnapPoint snapPoint = SnapCoordinator.FindNearestSnapPointForSnappable(this);
        bool isSnapped = SetSnapPoint(snapPoint);
        // shouldFall is true when no point was found or when SetSnapPoint was already running.
        shouldFall = isSnapped == false;
    }

    public bool SetSnapPoint(SnapPoint snapPoint, bool reParent = true) {
        if ( isSettingSnapPoint ) {
            return false;
        }

        if ( snapPoint ) {
            isSettingSnapPoint = true;
            
            // With snap-back, the old point was kept during the drag, so it is released here
            // before the new point takes the object. A drop on the same point skips this.
            if ( shouldSnapBack && currentSnapPoint != snapPoint ) {
                Unsnap();
            }

            // SnapPoint.Snap calls SetSnapPoint on this object in turn, and the guard above makes
            // that call return.
            snapPoint.Snap(this);

            if ( shouldSetOrderInLayer && currentSnapPoint != snapPoint ) {
                // The same amount is subtracted in Unsnap, so snaps and unsnaps must stay paired
                // or the order drifts; a drop on the point it holds adds nothing.
                ChangeSortingOrderBy(snappedOrderInLayer);
            }

            currentSnapPoint = snapPoint;
            draggable.Stabilize(true);

            if (OnSnappedEvent != null) {
                OnSnappedEvent.Invoke();
            }

            isSettingSnapPoint = false;

            return true;
        }
        else {
            // No point was found: a snap-back object moves to its previous point and is stabilized
            // with false, while any other object just reports failure.
            if (shouldSnapBack && currentSnapPoint) {
                SetSnapPosition(currentSnapPoint.transform.position);
                draggable.Stabilize(false);
            }

            return false;
        }
    }

    void Unsnap() {
        if ( currentSnapPoint ) {
            // Stopping the lerp keeps the object from continuing toward the point it just left.
            _base.StopLerping();
            if ( shouldSetOrderInLayer ) {
                ChangeSortingOrderBy(-snappedOrderInLayer);
            }

            currentSnapPoint.Unsnap(this);
            currentSnapPoint = null;

            if (OnUnsnappedEvent != null) {
                OnUnsnappedEvent.Invoke();
            }
        }
    }

    public void SetSortingLayer(string sortingLayerName) {
        _base.SetSortingLayer(sortingLayerName);
    }

    public void AddChannel(SnapChannel channel) {
        // A null list is left as it is, and duplicates are not added.
        if (snapChannels != null && !snapChannels.Contains(channel)) {
            snapChannels.Add(channel);
        }
    }

    public void DedupChannels() {
        var newList = new List<SnapChannel>();
        // Keeps the first occurrence of each channel, in the original order.
        foreach (var snapChannel in snapChannels) {
            if (!newList.Contains(snapChannel)) {
                newList.Add(snapChannel);
            }
        }
        snapChannels = newList;
    }

    public string GetName() {
        return _base.GetName();
    }

    public void ChangeSortingOrderBy(int changeInOrder) {
        SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer renderer in allRenderers) {
            renderer.sortingOrder += changeInOrder;
        }
    }

    public void SetSnapPosition(Vector3 position, bool shouldLerp = true) {
        if (shouldLerp) {
            // Moves over timeToReachSnapPoint seconds (0.1 by default); otherwise the target
            // position is set directly.
            _base.LerpTo(position, timeToReachSnapPoint);
        }
        else {
            _base.TargetPosition = position;
        }
    }

    public void TurnOnZIndexAutoSort() {
        _base.TurnOnZIndexAutoSort();
    }

    public void TurnOffZIndexAutoSort() {
        _base.TurnOffZIndexAutoSort();
    }

    public void PlaySnapAnimation() {
        if (animator) {
            animator.SetTrigger(OnSnapStartTrigger);
        }
    }

    public void PlayUnsnapAnimation() {
        if (animator) {
            animator.SetTrigger(OnUnsnapTrigger);
        }
    }

    public void ResetLocalScale() {
        transform.localScale = initialLocalScale;
    }

    public void StopLerping() {
        _base.StopLerping();
    }
}
