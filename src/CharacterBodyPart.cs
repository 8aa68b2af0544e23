/*
 * A body part renders through either a SpriteRenderer or an Anima2D SpriteMeshInstance and keeps
 * the sorting order it started with, so a band start can be added to it. With band start 200 and a
 * default order of 3, the part sorts at 203, and ResetSortingOrder returns it to 3.
 */
using UnityEngine;
using Anima2D;

public class CharacterBodyPart : MonoBehaviour {
    private SpriteRenderer spriteRenderer;
    private SpriteMeshInstance spriteMeshInstance;
    private int defaultSortingOrder;

    private void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // A SpriteRenderer is used when present; the mesh instance is only consulted without one.
        if (spriteRenderer) {
            defaultSortingOrder = spriteRenderer.sortingOrder;
        } else {
            spriteMeshInstance = GetComponent<SpriteMeshInstance>();
            defaultSortingOrder = spriteMeshInstance.sortingOrder;
        }
    }

    private void SetSortingOrder(int order) {
        if (spriteRenderer) {
            spriteRenderer.sortingOrder = order;
        } else {
            spriteMeshInstance.sortingOrder = order;
        }
    }

    public void OccupyBandwidth(Bandwidth bandwidth) {
        var sortingOrder = bandwidth.startIndex + defaultSortingOrder;
        SetSortingOrder(sortingOrder);
    }

    public void ResetSortingOrder() {
        SetSortingOrder(defaultSortingOrder);
    }
}
