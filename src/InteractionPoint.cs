using UnityEngine;

/// <summary>
/// Announces enable and disable through static events, so InteractionPointsList can keep its set
/// current without scanning the scene.
/// </summary>
public class InteractionPoint : MonoBehaviour
{
    // InteractionPoint informs the InteractionPointsList upon being enabled/disabled
    public delegate void OnEnabledEventHandler(InteractionPoint point);
    public delegate void OnDisabledEventHandler(InteractionPoint point);

    public static OnEnabledEventHandler OnEnabledEvent;
    public static OnDisabledEventHandler OnDisabledEvent;

    // Each InteractionPoint has its base reference
    private Base _base;

    [Tooltip("The character and the Interaction point must be within this distance of each other to interact")]
    public float interactionPointProximityThreshold = 3.5f;

    [Header("For Debuggin in the Editor"), Tooltip("Gizmo Color for this InteractionPoint's Proximity Threshold")]
    public Color proximityThresholdGizmoColor = Color.blue;

    /// <summary>
    /// Squared so callers can compare against SqrMagnitude without a square root. For example, the
    /// default 3.5 gives 12.25.
    /// </summary>
    public float InteractionPointProximityThresholdSquared { get { return interactionPointProximityThreshold * interactionPointProximityThreshold; } }

    /*** Unity Messages ***/
    private void Awake()
    {
        _base = GetComponent<Base>();
    }

    private void OnEnable()
    {
        // Inform the InteractionPointList that this InteractionPoint is now enabled
        if (OnEnabledEvent != null)
        {
            OnEnabledEvent(this);
        }
    }

    private void OnDisable()
    {
        // Inform the InteractionPointList that this InteractionPoint is now disabled
        if (OnDisabledEvent != null)
        {
            OnDisabledEvent(this);
        }
    }

    public string GetName()
    {
        return _base.baseName;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = proximityThresholdGizmoColor;
        Gizmos.DrawWireSphere(transform.position, interactionPointProximityThreshold);
    }
}
