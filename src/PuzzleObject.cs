/*
 * Holds a tile's id, matched against the solved-position array, and the return position it is
 * given by Initialize when its scatter move ends.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PuzzleObject : MonoBehaviour
{
    [SerializeField] private int _objectId;
    public int ObjectId => _objectId;
    Vector3 _initialPosition;

    public Vector3 InitialPosition => _initialPosition;

    public void Initialize(Vector3 initialPosition)
    {
        _initialPosition = initialPosition;
    }
}
