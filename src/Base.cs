/*
 * Keeps an entity's depth ordering by setting z from the y of its bottom edge, using edge offsets
 * measured once in Awake from its collider or sprite bounds. Every move should go through
 * TargetPosition, which sets the moved flag that LateUpdate checks so z is recomputed only after a
 * move. TargetPosition writes to this object's transform, or to a parent shim once
 * CreateParentShim has run. LerpTo drives TargetPosition from a coroutine in fixed steps.
 * SerializeData and Deserialize pass identity through the required Ref component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Ref))]
public class Base : MonoBehaviour
{
    public string baseName = string.Empty;

    public bool HasCreatedParentShim { get; private set; }

    private Ref _ref;

    private Transform _targetTransform;

    // Multiple factors could affect the Z-Index of any game action.
    // When this option is checked, the renderer will be automatically
    // sorted along the z-axis (before it is redered) to ensure the 
    // bottom most entities are drawn behind higher up entities.
    [Tooltip("When checked, this object will be sorted along the Z-Axis to maintain perspective")]
    [SerializeField]
    private bool shouldAutoSortZIndex;
    /// <summary>
    /// Set by the TargetPosition setter and in Awake, and cleared only by UpdateZIndex, so z is
    /// recomputed once per move rather than every frame.
    /// </summary>
    private bool hasMovedSinceLastZUpdate;
    public float BottomEdgeOffset { get; private set; }
    public float TopEdgeOffset { get; private set; }
    public float LeftEdgeOffset { get; private set; }
    public float RightEdgeOffset { get; private set; }

    private Coroutine lerpCoroutine;
    public bool IsLerping { get; private set; }

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        _ref = GetComponent<Ref>();
        _targetTransform = transform;
        spriteRenderer = GetComponent<SpriteRenderer>();

        // This is for getting the offset of the entity's
        // current collider or sprite from it's center for
        // figuring out Z-Ordering
        Vector3 currentPosition = TargetPosition;
        // Edges default to the position itself, so with neither a Collider2D nor a SpriteRenderer
        // all four offsets end up zero.
        float bottomExtentValue = currentPosition.y;
        float topExtentValue = currentPosition.y;
        float leftExtentValue = currentPosition.x;
        float rightExtentValue = currentPosition.x;
        bool extentsWereSet = false;
        Bounds entityBounds = new Bounds();
        Collider2D col2D = GetComponent<Collider2D>();
        // A collider takes precedence over the sprite when both exist.
        if (col2D)
        {
            entityBounds = col2D.bounds;
            extentsWereSet = true;
        }
        else if (spriteRenderer)
        {
            entityBounds = spriteRenderer.bounds;
            extentsWereSet = true;
        }

        if (extentsWereSet)
        {
            Vector3 min = entityBounds.min;
            leftExtentValue = min.x;
            bottomExtentValue = min.y;
            topExtentValue = entityBounds.max.y;
            rightExtentValue = entityBounds.max.x;
        }

        // Example: position y 2 with bounds min y 1.5 and max y 3 gives BottomEdgeOffset 0.5 and
        // TopEdgeOffset 1; the offsets are set only here, so later size changes are not picked up.
        BottomEdgeOffset = Mathf.Abs(currentPosition.y - bottomExtentValue);
        TopEdgeOffset = Mathf.Abs(currentPosition.y - topExtentValue);
        LeftEdgeOffset = Mathf.Abs(currentPosition.x - leftExtentValue);
        RightEdgeOffset = Mathf.Abs(currentPosition.x - rightExtentValue);
        hasMovedSinceLastZUpdate = true;
        IsLerping = false;
        lerpCoroutine = null;
    }

    private void LateUpdate()
    {
        if (shouldAutoSortZIndex && hasMovedSinceLastZUpdate)
        {
            UpdateZIndex();
        }
    }

    private void OnDestroy()
    {
        if (HasCreatedParentShim)
        {
            Destroy(transform.parent.gameObject);
        }
    }

    private void UpdateZIndex()
    {
        Vector3 pos = TargetPosition;
        float bottomEdgeCoordinateForPosY = GetBottomEdgeCoordinateForY(pos.y);

        pos.z = World.CalculateZIndexForY(bottomEdgeCoordinateForPosY);

        // Assigning TargetPosition sets the moved flag again, so the clear must come after it or
        // sorting would repeat every frame.
        TargetPosition = pos;
        hasMovedSinceLastZUpdate = false;
    }

    public void TurnOnZIndexAutoSort()
    {
        shouldAutoSortZIndex = true;
    }

    public void TurnOffZIndexAutoSort()
    {
        shouldAutoSortZIndex = false;
    }

    public bool IsAutoSortingZIndex()
    {
        return shouldAutoSortZIndex;
    }

    public float GetBottomEdgeCoordinate()
    {
        return GetBottomEdgeCoordinateForY(TargetPosition.y);
    }

    /// <summary>
    /// Gives the bottom edge for a y the entity has not moved to yet; with BottomEdgeOffset 0.5, y
    /// 3 gives 2.5.
    /// </summary>
    public float GetBottomEdgeCoordinateForY(float y)
    {
        return y - BottomEdgeOffset;
    }

    public float GetTopEdgeCoordinate()
    {
        return TargetPosition.y + TopEdgeOffset;
    }

    public float GetLeftEdgeCoordinate()
    {
        return TargetPosition.x - LeftEdgeOffset;
    }

    public float GetRightEdgeCoordinate()
    {
        return TargetPosition.x + RightEdgeOffset;
    }

    /// <summary>
    /// Inserts a new empty object between this object and its parent, at the same world position;
    /// from then on TargetPosition, BaseTransform and z sorting act on that shim, and OnDestroy
    /// removes it.
    /// </summary>
    public void CreateParentShim()
    {
        if (!HasCreatedParentShim)
        {
            GameObject newParent = new GameObject();
            newParent.transform.parent = transform.parent;
            newParent.transform.position = transform.position;
            transform.parent = newParent.transform;
            newParent.name = name + "Parent";
            HasCreatedParentShim = true;
            _targetTransform = transform.parent;
        }
    }

    public Transform BaseTransform { get { return _targetTransform; } }

    public Vector3 TargetPosition
    {
        get
        {
           return _targetTransform.position;
        }
        set
        {
            _targetTransform.position = value;
            hasMovedSinceLastZUpdate = true;
        }
    }

    public string GetName()
    {
        return baseName;
    }

    public BaseData SerializeData()
    {
        BaseData data = new BaseData();

        data.name = GetName();

        if (_ref == null)
        {
            _ref = GetComponent<Ref>();

            if (_ref == null)
            {
                Debug.LogErrorFormat("{0}: No Ref", name);
            }
        }
        _ref.EnsureID();
        data.refData = _ref.Serialize();

        // Reads this object's own transform rather than TargetPosition, so with a shim the saved x
        // and y are the child's world position.
        Vector3 pos = transform.position;
        data.x = pos.x;
        data.y = pos.y;

        return data;
    }

    public void Deserialize(BaseData data, RefDictionary refDictionary)
    {
        _ref.Deserialize(data.refData, refDictionary);
    }

    public void SetSortingLayer(string layer)
    {
        if (spriteRenderer)
        {
            spriteRenderer.sortingLayerName = layer;
        }

        // GetComponentsInChildren includes this object's own renderer, so it receives the layer
        // here as well.
        foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>())
        {
            renderer.sortingLayerName = layer;
        }
    }

    public void LerpTo(Vector3 destination, float timeToReach)
    {
        IsLerping = true;
        lerpCoroutine = StartCoroutine(Lerp(TargetPosition, destination, timeToReach));
    }

    public void StopLerping()
    {
        if (IsLerping)
        {
            StopCoroutine(lerpCoroutine);
            lerpCoroutine = null;
            IsLerping = false;
        }
    }

    private IEnumerator Lerp(Vector3 start, Vector3 end, float time)
    {
        // Speed is fixed from the starting distance: 4 units in 2 seconds gives 2 units per
        // second, or 0.04 per step at a 0.02 fixed timestep.
        float distance = Vector2.Distance(start, end);
        float speed = distance / time;
        while (distance > Mathf.Epsilon)
        {
            // Moves only in x and y; z is copied from the current position so the value set by z
            // sorting is kept.
            Vector3 next = Vector2.MoveTowards(TargetPosition, end, speed * Time.fixedDeltaTime);
            next.z = TargetPosition.z;
            TargetPosition = next;
            yield return new WaitForFixedUpdate();
            distance = Vector2.Distance(TargetPosition, end);
        }
        // Reached only when the loop ends on its own; StopLerping clears the flag itself because a
        // stopped coroutine never gets here.
        IsLerping = false;
    }
}
