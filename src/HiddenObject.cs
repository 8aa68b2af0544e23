/*
 * Exposes an inspector-set id as read-only; the required BoxCollider2D is what the 2D tap raycasts
 * hit.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider2D))]
public class HiddenObject : MonoBehaviour
{

	[SerializeField]int _objectId;
	public int ObjectId{get {return _objectId;}}
}
