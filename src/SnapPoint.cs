/*
 * A position that Snappables attach to; it can parent, rescale, re-sort and animate them. Snapping
 * runs both ways: Snap records the Snappable and calls its SetSnapPoint, which calls back into
 * Snap, and a guard flag on each side ends the loop after one pass. Static events announce each
 * point as it is enabled or disabled, and per-instance events report snaps and unsnaps. The list
 * of current Snappables is serialized, saved as reference IDs by SerializeData and rebuilt by
 * DeserializeRefs. Initialize applies the list as it stands, snapping each entry in place without
 * lerping.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SnapPoint : MonoBehaviour {

    public delegate void OnEnabledEventHandler(SnapPoint snapPoint);
    /// <summary>
    /// Static, so it is shared by every SnapPoint. Listeners receive the instance that was enabled.
    /// </summary>
    public static OnEnabledEventHandler OnEnabledEvent;

    public delegate void OnDisabledEventHandler(SnapPoint snapPoint);
    public static OnDisabledEventHandler OnDisabledEvent;

    public delegate void OnSnappedEventHandler();
    public event OnSnappedEventHandler OnSnappedEvent;

    public delegate void OnUnsnappedEventHandler();
    public event OnUnsnappedEventHandler OnUnsnappedEvent;

    [Tooltip("The SnapChannel that this SnapPoint can be snapped to")]
    public SnapChannel snapChannel;

    [Tooltip("Should the Snappable be the child of this SnapPoint")]
    public bool shouldParentSnappable;

    [Tooltip("Should this SnapPoint rescale the Snappable based on the SnapPoint's scale")]
    public bool shouldRescaleSnappable = true;

    [Tooltip("Can multiple Snappables snap to this SnapPoint")]
    public bool canSnapMultiple;

    [Tooltip("Should this SnapPoint reorder when a Snappable is snapped to it")]
    public bool shouldSetOrderInLayer;

    [Tooltip("The list of Snappables that this SnapPoint is snapped to (only one is allowed if canSnapMultiple is disabled)")]
    [SerializeField] protected List<Snappable> currentSnappables = new List<Snappable>();

    [Tooltip("The change in Sorting Order for this SnapPoint when a Snappable is snapped to it")]
    public int snappedOrderInLayer = -1;

    [Tooltip("A Snappable must be within this distance of the SnapPoint to be able to snap to it")]
    public float snapProximityThreshold = 2.5f;

    [Tooltip("If set, objects will lerp to this SnapPoint. Else, the Snappable will animate when Snapped")]
    [SerializeField] protected bool shouldLerpSnappables = true;

    [Header("For Debuggin in the Editor")]
    [Tooltip("Gizmo Color for this SnapPoint's Proximity Threshold")]
    public Color proximityThresholdGizmoColor = Color.magenta;

    /// <summary>
    /// Squared so that callers can compare it with squared distances; the default of 2.5 gives
    /// 6.25.
    /// </summary>
    public float SnapProximityThresholdSquared {
        get { return snapProximityThreshold * snapProximityThreshold; }
    }

    private Base parentBase;

    /// <summary>
    /// Set while Snap runs, so the call back from Snappable.SetSnapPoint returns at once instead of
    /// snapping again.
    /// </summary>
    private bool isSettingSnappable;
    /// <summary>
    /// Lets Initialize apply the sorting change only on its first run.
    /// </summary>
    private bool hasInitialized;

    protected virtual void Awake() {
        RegisterEventHandlers();
    }

    void OnEnable() {
        if (OnEnabledEvent != null) {
            OnEnabledEvent.Invoke(this);
        }
    }

    protected virtual void Start() {
        
    }

    public void Initialize() {
        // The parent Base is cached only here, so GetParentBase returns null before Initialize has
        // run.
        parentBase = GetComponentInParent<Base>();

        if (currentSnappables.Count > 0) {
            // Rebuilding the list drops null entries, including destroyed Unity objects, before
            // anything is snapped.
            var validSnappables = new List<Snappable>();
            foreach (Snappable snappable in currentSnappables) {
                if (snappable != null) {
                    validSnappables.Add(snappable);
                }
            }

            currentSnappables = validSnappables;
        }

        // Snap only shifts sorting when the point was empty, but the list is already filled at
        // this step, so the shift is done directly.
        if (currentSnappables.Count > 0) {
            // A locked section initializes its points again on unlock; the order changes once.
            if (shouldSetOrderInLayer && !hasInitialized) ChangeSortingOrderBy(snappedOrderInLayer);
            if (canSnapMultiple) {
                foreach (Snappable snappable in currentSnappables) {
                    // snapAnyway is needed because every entry is already in the list. Lerping is
                    // off, so each Snappable lands in place and plays its snap animation.
                    Snap(snappable, true, false);
                }
            }
            else {
                Snap(currentSnappables[0], true, false);
                // A single-slot point keeps only the entry it snapped.
                while (currentSnappables.Count > 1) {
                    currentSnappables.RemoveAt(1);
                }
            }
        }
        hasInitialized = true;
    }

    void OnDisable() {
        if (OnDisabledEvent != null) {
            OnDisabledEvent.Invoke(this);
        }
    }

    protected virtual void OnDestroy() {
        DeregisterEventHandlers();
    }

    protected virtual void RegisterEventHandlers() {;}
    protected virtual void DeregisterEventHandlers() {;}

    protected virtual void RegisterEventHandlersForSnappable(Snappable snappable) {
        if (snappable) {
            snappable.OnDestroyedEvent += OnSnappableDestroyed;
        }
    }

    protected virtual void DeregisterEventHandlersForSnappable(Snappable snappable) {
        if (snappable) {
            snappable.OnDestroyedEvent -= OnSnappableDestroyed;
        }
    }

    private void OnSnappableDestroyed(Snappable destroyed) {
        Snappable snappable = null;
        if (currentSnappables.Count > 0) {
            // The event names the Snappable that was destroyed, which on a multi-slot point need
            // not be the first entry.
            snappable = destroyed;
        }

        // Unsnap returns at once on null, so an empty point does nothing on this event.
        Unsnap(snappable);
    }

    protected void SetSortingLayerOnSnappables(string layer) {
        foreach (Snappable snappable in currentSnappables) {
            snappable.SetSortingLayer(layer);
        }
    }

    private bool HasSnapped(Snappable snappable) {
        return currentSnappables.Contains(snappable);
    }

    public bool IsAvailable {
        // A multi-slot point is always available; a single-slot point is available only while
        // empty.
        get { return canSnapMultiple || currentSnappables.Count == 0; }
    }

    public bool HasSnappables{
        get { return currentSnappables.Count > 0; }
    }

    public virtual void Snap(Snappable snappable) {
        Snap(snappable, false);
    }

    protected virtual void Snap(Snappable snappable, bool snapAnyway, bool shouldLerp = true) {
        
        // Lerping needs both the caller and this point to allow it. Otherwise the Snappable jumps
        // into place and its snap animation plays.
        bool shouldActuallyLerp = (shouldLerp && shouldLerpSnappables);

        if (isSettingSnappable) {
            return;
        }

        // An entry already in the list is snapped again only when snapAnyway is set.
        if (snappable && (!HasSnapped(snappable) || snapAnyway)) {
            isSettingSnappable = true;
            
            // The sorting shift happens only for the first Snappable of an empty point. Unsnap
            // undoes it when the last one leaves.
            if ( shouldSetOrderInLayer && !HasSnappables ) {
                ChangeSortingOrderBy(snappedOrderInLayer);
            }

            if (!currentSnappables.Contains(snappable)) {
                currentSnappables.Add(snappable);
            }

            Transform snappableTransform = snappable.SnappableTransform;
            if (shouldParentSnappable) {
                snappableTransform.parent = this.transform;
            }

            snappable.SetSnapPosition(transform.position, shouldActuallyLerp);

            if (shouldRescaleSnappable) {
                snappable.ResetLocalScale();
            }

            if (!shouldActuallyLerp) {
                snappable.PlaySnapAnimation();
            }

            // Passing this point makes the Snappable call Snap back, and the isSettingSnappable
            // guard turns that call away.
            snappable.SetSnapPoint(this, false);

            // Subscribing lets the point unsnap a Snappable that is destroyed while attached.
            RegisterEventHandlersForSnappable(snappable);

            if (OnSnappedEvent != null) {
                OnSnappedEvent.Invoke();
            }

            isSettingSnappable = false;
        }
        else {
            if (snappable == null) {
                Debug.LogErrorFormat("{0}: null Snappable", name);
            }
            else {
                Debug.LogErrorFormat("{0}: could not snap!", name);
            }
        }
        
    }

    public virtual void Unsnap(Snappable snappable) {
        if (snappable == null) {
            return;
        }

        if (shouldParentSnappable) {
            Transform snappableTransform = snappable.SnappableTransform;
            snappableTransform.parent = null;
            // After unparenting, the world rotation is reset to zero.
            snappableTransform.eulerAngles = Vector3.zero;

            // Writing the transform back hands it to Snappable's setter, which copies its pose and
            // parent onto the Snappable's own transform when Base has no parent shim.
            snappable.SnappableTransform = snappableTransform;
        }

        if (shouldRescaleSnappable) {
            snappable.ResetLocalScale();
        }

        // Mirrors Snap: the unsnap animation plays only when this point does not lerp.
        if (!shouldLerpSnappables) {
            snappable.PlayUnsnapAnimation();
        }

        currentSnappables.Remove(snappable);

        if ( shouldSetOrderInLayer && !HasSnappables ) {
            // Negating the same amount restores the order that Snap shifted.
            ChangeSortingOrderBy(-snappedOrderInLayer);
        }

        DeregisterEventHandlersForSnappable(snappable);

        if (OnUnsnappedEvent != null) {
            OnUnsnappedEvent.Invoke();
        }
    }

    public void ChangeSortingOrderBy(int changeInOrder) {
        // GetComponentsInChildren includes this object's own renderers and, by default, skips
        // inactive ones.
        SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer renderer in allRenderers) {
            renderer.sortingOrder += changeInOrder;
        }
    }

    public virtual SnapPointData SerializeData(Func<Snappable, string> getRefID) {
        // An empty point yields null rather than empty data.
        if (currentSnappables.Count == 0) {
            return null;
        }

        SnapPointData data = new SnapPointData();

        var snappablesRefs = new List<string>();

        data.name = name;

        foreach (Snappable snappable in currentSnappables) {
            // Null entries are skipped, so there can be fewer saved refs than list entries.
            if (snappable != null) {
                var snappableRefID = getRefID(snappable);
                snappablesRefs.Add(snappableRefID);
            }
        }

        data.snappablesRefs = snappablesRefs;

        return data;
    }

    public virtual void DeserializeRefs(SnapPointData data, Func<string, Snappable> getSnappable) {
        // The list is replaced, not merged; with no refs, the point ends up empty.
        currentSnappables = new List<Snappable>();
        
        if (data.snappablesRefs != null && data.snappablesRefs.Count > 0) {
            if (canSnapMultiple) {
                foreach (string snapptableRef in data.snappablesRefs) {
                    // Whatever getSnappable returns is added without a check; Initialize drops
                    // null entries.
                    Snappable snappable = getSnappable(snapptableRef);
                    currentSnappables.Add(snappable);
                }
            }
            else {
                // A single-slot point takes only the first reference.
                Snappable snappable = getSnappable(data.snappablesRefs[0]);
                currentSnappables.Add(snappable);
            }
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = proximityThresholdGizmoColor;
        // The sphere's radius is the unsquared threshold.
        Gizmos.DrawWireSphere(transform.position, snapProximityThreshold);
    }

    public void EnsureSnappableNotLerping() {
        foreach (Snappable snappable in currentSnappables) {
            // Stops any lerp in progress on each attached Snappable.
            snappable.StopLerping();
        }
    }

    public Base GetParentBase() {
        return parentBase;
    }
}
