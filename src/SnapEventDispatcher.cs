/*
 * Forwards the snap event of one chosen Snappable or SnapPoint as its own OnTargetReachedEvent, so
 * listeners need no reference to the target. targetType picks which field is watched; with None,
 * nothing is subscribed and the event never fires. Handlers are added in Awake and removed in
 * OnDestroy under the same conditions.
 */
using UnityEngine;

public class SnapEventDispatcher : MonoBehaviour {

    public enum TargetType { None, Snappable, SnapPoint };

    public delegate void OnTargetReachedEventHandler();
    public event OnTargetReachedEventHandler OnTargetReachedEvent;

    [SerializeField] private TargetType targetType;
    [SerializeField] private Snappable targetSnappable;
    [SerializeField] private SnapPoint targetSnapPoint;

    void Awake() {
        // An empty target with a matching type is not registered, and its error is logged below.
        RegisterEventHandlers();

        if (targetType == TargetType.Snappable) {
            if (targetSnappable == null) {
                Debug.LogError("Target Snappable is empty!");
            }
        }
        else if (targetType == TargetType.SnapPoint) {
            if (targetSnapPoint == null) {
                Debug.LogError("Target SnapPoint is empty!");
            }
        }
    }

    void OnDestroy() {
        DeregisterEventHandlers();
    }

    private void TargetReached() {
        // The null check keeps a snap that has no listeners from throwing.
        if (OnTargetReachedEvent != null) {
            OnTargetReachedEvent.Invoke();
        }
    }

    private void RegisterEventHandlers() {
        if (targetType == TargetType.Snappable && targetSnappable) {
            targetSnappable.OnSnappedEvent += TargetReached;
        }
        else if (targetType == TargetType.SnapPoint && targetSnapPoint) {
            targetSnapPoint.OnSnappedEvent += TargetReached;
        }
    }

    private void DeregisterEventHandlers() {
        // Uses the same conditions as RegisterEventHandlers, so exactly the handler that was added
        // is removed.
        if (targetType == TargetType.Snappable && targetSnappable) {
            targetSnappable.OnSnappedEvent -= TargetReached;
        }
        else if (targetType == TargetType.SnapPoint && targetSnapPoint) {
            targetSnapPoint.OnSnappedEvent -= TargetReached;
        }
    }
}
