using System.Collections.Generic;
using UnityEngine;

public class InteractionPointsList : MonoBehaviour
{
    /// <summary>
    /// Static, so entries outlive the component and scenes. The HashSet ignores points that are
    /// both scanned and announced.
    /// </summary>
    public static HashSet<InteractionPoint> interactionPoints = new HashSet<InteractionPoint>();

    /*** Unity Messages ***/
    private void Awake()
    {
        // Catches points whose OnEnable ran before this subscribed. FindObjectsOfType returns only
        // active objects.
        foreach (InteractionPoint interactionPoint in FindObjectsOfType<InteractionPoint>())
        {
            interactionPoints.Add(interactionPoint);
        }
        RegisterEventHandlers();
    }

    private void AddInteractionPoint(InteractionPoint point)
    {
        interactionPoints.Add(point);
    }

    private void RemoveInteractionPoint(InteractionPoint point)
    {
        interactionPoints.Remove(point);
    }

    /// <summary>
    /// Returns the nearest point within that point's own threshold, comparing 2D (x, y) distance
    /// only. Returns null when no point is close enough.
    /// </summary>
    public static InteractionPoint FindNearbyInteractionPoint(Character character)
    {
        InteractionPoint closest = null;

        if (interactionPoints.Count > 0) // prevent null exceptions
        {
            float closestDistanceSqr = Mathf.Infinity;
            Vector2 directionToTarget;
            float squaredDistance;
            foreach (InteractionPoint point in interactionPoints)
            {

                // A destroyed point can remain in the set after missing OnDisable. Unity's
                // overloaded null check skips it.
                if (point != null) // unity's existence check
                {
                    directionToTarget = character.transform.position - point.transform.position;
                    squaredDistance = Vector2.SqrMagnitude(directionToTarget);

                    // if the character is within a configurable distance of the 'COI' and
                    // the 'COI' is the closest so far, set the new closest
                    if (squaredDistance < closestDistanceSqr && squaredDistance < point.InteractionPointProximityThresholdSquared)
                    {
                        closest = point;
                        closestDistanceSqr = squaredDistance;
                    }
                }
            }
        }
        return closest;
    }

    private void OnDestroy()
    {
        DeregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        /*** OnEnabled Event Handlers ***/
        // 1. So it can be found by the Character
        InteractionPoint.OnEnabledEvent += AddInteractionPoint;
        InteractionPoint.OnDisabledEvent += RemoveInteractionPoint;
    }

    private void DeregisterEventHandlers()
    {
        /*** OnEnabled Event Handlers ***/
        // 1. So it can be found by the Character
        InteractionPoint.OnEnabledEvent -= AddInteractionPoint;
        InteractionPoint.OnDisabledEvent -= RemoveInteractionPoint;
    }
}
