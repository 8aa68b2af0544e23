/*
 * Puts this object on World.SurfaceLayer in Start, and records the top and bottom edges of its 2D
 * collider once in Awake for callers to read.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Surface : MonoBehaviour {
    private float topEdgeCoordinate;
    private float bottomEdgeCoordinate;

    protected virtual void Awake() {
        Collider2D collider = GetComponent<Collider2D>();

        // The edges are read only here, so moving or resizing the collider later leaves the stored
        // values unchanged.
        topEdgeCoordinate = ColliderHelper.GetTopEdge(collider);
        bottomEdgeCoordinate = ColliderHelper.GetBottomEdge(collider);
    }

    protected virtual void Start() {
        SetObjectLayer(World.SurfaceLayer);
    }

    protected void SetObjectLayer(int layer) {
        gameObject.layer = layer;
    }

    public float GetTopEdge() {
        return topEdgeCoordinate;
    }

    public float GetBottomEdge() {
        return bottomEdgeCoordinate;
    }
}
