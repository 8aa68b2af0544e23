using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A static registry, so FindNearestSnapPointForSnappable works without an instance once Awake has
/// run.
/// </summary>
public class SnapCoordinator : MonoBehaviour {
    // The HashSet is chosen over other collection types because of the ease of add/remove/contains APIs.
    // With respect to autonomous snapping, there are stark disadvantages to other collection types as follows:
    //
    // Array: Good iteration performance, bad add/remove performance (new array must be initialized)
    // List: Good iteration performance, bad add/remove performance (possibly triggers array copy)
    // Linked List: Poor iteration performance, good add/remove performance
    //
    // Therefore, the HashSet is chosen. It fares better (ranging from okay to decent) in all criteria.
    private static HashSet<SnapPoint> snapPoints;

    /// <summary>
    /// Rebuilds the set from the scene, and the enable and disable events keep it current
    /// afterwards. HashSet ignores a duplicate Add, so a point found here that then raises
    /// OnEnabledEvent is stored once.
    /// </summary>
    private void Awake(){
         // Locate all the Snap Points in the current scene.
        SnapPoint[] snapPointArray = FindObjectsOfType<SnapPoint>();
        // Store them in a HashSet.
        snapPoints = new HashSet<SnapPoint> (snapPointArray);
        // Subscribe to Snap Point events, so that we may update our HashSet appropriately.
        SnapPoint.OnEnabledEvent += AddSnapPoint;
        SnapPoint.OnDisabledEvent += RemoveSnapPoint;
    }

    private void OnDestroy(){
        SnapPoint.OnEnabledEvent -= AddSnapPoint;
        SnapPoint.OnDisabledEvent -= RemoveSnapPoint;
    }

    /// <summary>
    /// Returns null when no available, channel-matching point lies within its threshold.
    /// </summary>
    public static SnapPoint FindNearestSnapPointForSnappable (Snappable snappable) {
        SnapPoint nearestSnapPoint = null;
        float nearestSnapSqrMag = float.PositiveInfinity;
        // This snappable can be snapped to the following channels:
        var snappableChannels = new HashSet<SnapChannel> (snappable.snapChannels);
        // Where is this snappable?
        var snappablePos = snappable.transform.position;
        // Iterate over every snap point.
        foreach (var snapPoint in snapPoints) {
            // If the snap point is currently available, and if the snappable supports this snap point...
            if (snapPoint.IsAvailable && snappableChannels.Contains (snapPoint.snapChannel)) {

                // Then, check the distance between the snappable and the snap point...
                var snapDistSqrMag = Vector2.SqrMagnitude (snappablePos - snapPoint.transform.position);
                // Vector2.SqrMagnitude takes the Vector3 difference as a Vector2, so z depth is
                // ignored. Squared values avoid a square root.
                bool withinSnapRange = snapDistSqrMag <= snapPoint.SnapProximityThresholdSquared;
                // If it is within the Snap Proximity Threshold, and it is the nearest so far, store it, and record its square magnitude.
                if (withinSnapRange && snapDistSqrMag < nearestSnapSqrMag) {
                    nearestSnapPoint = snapPoint;
                    nearestSnapSqrMag = snapDistSqrMag;
                }
            }
        }

        // Return the nearest snap point that we have found so far.
        return nearestSnapPoint;
    }

    private void AddSnapPoint (SnapPoint snapPoint) {
        snapPoints.Add (snapPoint);
    }

    private void RemoveSnapPoint (SnapPoint snapPoint) {
        // Removing a point that is absent returns false and does not throw.
        snapPoints.Remove (snapPoint);
    }
}
