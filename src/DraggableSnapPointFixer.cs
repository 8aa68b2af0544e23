/*
 * Subscribes to its Draggable's pickup event and tells each SnapPoint found among its children at
 * Awake to stop any lerp of its snappable. SnapPoints added later are not included.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Draggable))]
public class DraggableSnapPointFixer : MonoBehaviour
{
	private Draggable _draggable;
	private List<SnapPoint> snapPoints;
	
	private void Awake() {
		_draggable = GetComponent<Draggable>();
		snapPoints = new List<SnapPoint>(GetComponentsInChildren<SnapPoint>());
		
		_draggable.OnPickedUpEvent += OnPickedUp;
	}
	
	private void OnDestroy() {
		_draggable.OnPickedUpEvent -= OnPickedUp;
	}
	
	private void OnPickedUp() {
		foreach (var snapPoint in snapPoints) {
			snapPoint.EnsureSnappableNotLerping();
		}
	}
}
