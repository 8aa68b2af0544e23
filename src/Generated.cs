/*
 * Moves a newly created object from its spawn point to an end position at constant speed, then
 * makes its Draggable fall. Generator calls OnGenerated. Picking the object up midway sets Idle,
 * which stops the move and skips the fall. Destruction is broadcast by name so generators can get
 * a slot back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Base))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BoxCollider2D))]
[DisallowMultipleComponent]
public class Generated : MonoBehaviour {
	private enum State {
		MoveToEndPosition,
		Idle
	}
	
	public delegate void OnDestroyedEventHandler(string objName);
	public static event OnDestroyedEventHandler OnDestroyedEvent;

	State currentState;
	Base _base;
	Animator animator;
	Draggable draggable;

	static readonly string OnGeneratedTrigger = "OnGenerated";

	void Awake()
	{
		_base = GetComponent<Base>();
		animator = GetComponent<Animator>();
		draggable = GetComponent<Draggable>();
	}

    private void OnDestroy()
    {
		if (OnDestroyedEvent != null)
		{
			// Generator.Regenerate matches this name against its own prefabs' names.
			OnDestroyedEvent(_base.GetName());
		}

		if (draggable) {
			draggable.OnPickedUpEvent -= CancelMove;
		}
	}

    public void OnGenerated(Vector2 endPosition, float timeToTravel, Generator generatedBy)
	{
		Debug.Log(generatedBy.GeneratorName + " Generated: " + _base.GetName());
		if (draggable) {
			// Stable lets the object be picked up while it is still moving.
			draggable.Stabilize();
			draggable.OnPickedUpEvent += CancelMove;
		}
		currentState = State.MoveToEndPosition;
		animator.SetTrigger(OnGeneratedTrigger);
		StartCoroutine(MoveToEndPosition(endPosition, timeToTravel));
	}

	public void CancelMove() {
		currentState = State.Idle;
		animator.ResetTrigger(OnGeneratedTrigger);
	}
	
	IEnumerator MoveToEndPosition (Vector2 endPosition, float timeToTravel) {
		var distance = Vector2.Distance(_base.TargetPosition, endPosition);
		// For example, 2 units over 0.5 s gives 4 u/s.
		var velocity = distance / timeToTravel;
		
		var currentPosition = (Vector2)_base.TargetPosition;
		// Exact equality works because MoveTowards lands exactly on the target.
		while (currentState == State.MoveToEndPosition && currentPosition != endPosition)
		{
			var currentVelocity = velocity * Time.fixedDeltaTime;
			_base.TargetPosition = Vector2.MoveTowards(_base.TargetPosition, endPosition, currentVelocity);
			yield return (new WaitForFixedUpdate());
			
			currentPosition = _base.TargetPosition;
		}

		// The fall is skipped when CancelMove ran during the move.
		if (draggable && currentState == State.MoveToEndPosition) {
			draggable.Fall();
		}

		currentState = State.Idle;
	}
}
