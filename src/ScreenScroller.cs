/*
 * Places an edge trigger near the left or right side of its parent Pan camera's view. While
 * enabled, it pans that camera each frame in which a tracked position lies beyond the trigger.
 * Awake positions the trigger once, EnableScroller supplies the position source and
 * DisableScroller clears it.
 */
using System;
using UnityEngine;

public class ScreenScroller : MonoBehaviour
{
    private enum OffsetType
    {
        Fixed,
        Percent
    }

    [Tooltip("The direction that this Scroller will pan the camera in")]
    public Pan.Direction direction;

    [Tooltip("Is the edge offset a fixed value, or a percent of the device width")]
    [SerializeField]
    private OffsetType edgeOffsetType = OffsetType.Percent;

    [Tooltip("The number of units (value > 0) or percent width (0.0 <= value <= 1.0) from the configured direction's edge of the Camera that this Scroller is placed at")]
    [SerializeField]
    private float edgeOffset = 1.0f;

    [Tooltip("A factor that is multiplied into the Pan component's configured speed")]
    [SerializeField]
    private float speedMultiplier = 1.0f;

    private Pan pan;

    private bool _enabled;
    private Func<Vector3> getTargetPositionDelegate;

    private void Awake()
    {
        pan = GetComponentInParent<Pan>();
        // Calling Initialize first ensures OrthographicSize is set even if the Pan's own Awake has
        // not run yet.
        pan.Initialize();

        float panCenterX = pan.transform.position.x;

        // Converts a percent offset to world units and overwrites edgeOffset, so 0.1 of a
        // 16-unit-wide view becomes 1.6.
        if (edgeOffsetType == OffsetType.Percent)
        {
            edgeOffset = edgeOffset * pan.OrthographicSize.width;
        }

        // Distance from the view centre to the trigger: with width 16 and offset 1.6 this is 8 -
        // 1.6 = 6.4, and it is negated for Left so the trigger sits at centre - 6.4.
        float distFromEdgeToCenter = pan.OrthographicSize.width / 2.0f - Mathf.Abs(edgeOffset);
        Vector3 position = transform.position;

        if (direction == Pan.Direction.Left)
        {
            distFromEdgeToCenter *= -1.0f;
        }

        position.x = panCenterX + distFromEdgeToCenter;

        // Assert that this panner is newly placed into it's correct position
        transform.position = position;

        _enabled = false;
        getTargetPositionDelegate = null;
    }

    private void Update()
    {
        if (_enabled && ContainsTarget())
        {
            pan.PanCamera(direction, speedMultiplier);
        }
    }

    private bool ContainsTarget()
    {
        if (getTargetPositionDelegate == null) return false;

        Vector3 targetPosition = getTargetPositionDelegate();

        // Up and Down never count as containing the target, so scrollers set to those directions
        // never pan.
        if (direction == Pan.Direction.Left)
        {
            return targetPosition.x <= transform.position.x;
        }
        else if (direction == Pan.Direction.Right)
        {
            return transform.position.x <= targetPosition.x;
        }
        else
        {
            return false;
        }
    }

    public void EnableScroller(Func<Vector3> _getTargetPositionDelegate)
    {
        _enabled = true;
        getTargetPositionDelegate = _getTargetPositionDelegate;
    }

    public void DisableScroller()
    {
        _enabled = false;
        getTargetPositionDelegate = null;
    }

}
