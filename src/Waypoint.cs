/*
 * Exposes this object's world position as a path point.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    public Vector3 GetPosition()
    {
        return transform.position;
    }
}
