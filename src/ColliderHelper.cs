using UnityEngine;

/// <summary>
/// World Y of a 2D collider's edges, read from its bounds.
/// </summary>
public static class ColliderHelper
{
    public static float GetTopEdge(Collider2D collider)
    {
        return collider.bounds.max.y;
    }

    public static float GetBottomEdge(Collider2D collider)
    {
        return collider.bounds.min.y;
    }
}
