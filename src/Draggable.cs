/*
 * Runs a state machine for an object the player can pick up, drag and drop, and that then falls
 * onto the surface below it and lands. PickUp, OnDragged, Drop, Fall and Spawned move it between
 * states. Each real state change clears the animator triggers and fires the trigger for the new
 * state. Falling is a coroutine that moves Base.TargetPosition each fixed update toward a raycast
 * destination, and landing then passes through Dropped to Stable. Instance events let sibling
 * components react, and OnDraggedEndEvent can cancel the fall. Drop and falling need the limits
 * and configuration that Start sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(Base))]
[RequireComponent (typeof(Collider2D))]
[RequireComponent (typeof(Rigidbody2D))]
[DisallowMultipleComponent]
public class Draggable : MonoBehaviour
{
	/// <summary>
	/// Distance at which the fall loop counts the object as arrived.
	/// </summary>
	private const float fallDistanceThreshold = 0.01f;
	
	public delegate void OnAnyDraggedStartEventHandler (Draggable sender);
	public static event OnAnyDraggedStartEventHandler OnAnyDraggedStartEvent;
	public delegate void OnAnyDraggedEndEventHandler (Draggable sender);
	public static event OnAnyDraggedEndEventHandler OnAnyDraggedEndEvent;
	
	public delegate void OnPickedUpEventHandler ();
	public event OnPickedUpEventHandler OnPickedUpEvent;
	public delegate void OnDraggedEventHandler ();
	public event OnDraggedEventHandler OnDraggedEvent;
	/// <summary>
	/// Every handler gets the same variable, so any handler can set it false and keep the object
	/// where it was dropped. A later handler can set it back to true.
	/// </summary>
	public delegate void OnDraggedEndEventHandler (ref bool shouldFall);
	public event OnDraggedEndEventHandler OnDraggedEndEvent;
	public delegate void OnDroppedEventHandler ();
	public event OnDroppedEventHandler OnDroppedEvent;
	public delegate void OnFallStartEventHandler (Vector3 destination);
	public event OnFallStartEventHandler OnFallStartEvent;
	
	/// <summary>
	/// When set, Start mutes every Draggable that is not yet Stable. It is unmuted on landing or by
	/// Stabilize(true).
	/// </summary>
	public static bool shouldMuteOnStart;
	/// <summary>
	/// Passed as shouldAnimate for the Dropped transition in ProcessLanding.
	/// </summary>
	public static bool shouldAnimateOnInitialDrop;
	
	[SerializeField][Tooltip("When true, this Draggable will fall only on the Floor")]
	private bool onlyFallToFloor;
	
	/// <summary>
	/// Spawning is the enum's first member, so a new Draggable starts in Spawning.
	/// </summary>
	private State _currentState;
	private State CurrentState { get { return _currentState; } }
	
	/// <summary>
	/// Setting the current state again does nothing: triggers are neither reset nor fired. Triggers
	/// are reset before the switch so the animator sees only the new state's trigger.
	/// </summary>
	void SetCurrentState(State nextState, bool shouldAnimate = true, bool shouldResetTriggers = true){
		if (_currentState != nextState){
			if (shouldResetTriggers){
				ResetAllTriggers();
			}
			
			_currentState = nextState;
			
			if (shouldAnimate){
				TriggerAnimator();
			}
		}
	}
	
	public string DefaultSortingLayer { get; set; }
	public string SelectedSortingLayer { get; set; }
	
	public bool IsBeingDragged { get { return CurrentState == State.Dragged; } }
	public bool CanBePickedUp { get { return CurrentState == State.Stable; } }
	public bool CanBeDragged { get { return CurrentState == State.PickedUp ||  CurrentState == State.Dragged; } }
	/// <summary>
	/// InitialFall counts as falling, so the spawn drop uses the same fall loop as a normal drop.
	/// </summary>
	public bool IsFalling { get { return CurrentState == State.Falling || CurrentState == State.InitialFall; } }
	
	private int selectedSortingOrder;
	
	private Base _base;
	private Animator animator;
	private BoxCollider2D boxCollider2D;
	private Rigidbody2D rigidBody2D;
	
	private Configuration configuration;
	private SFXPlayer sfxPlayer;
	
	private PositionLimits positionLimits;
	
	/*
	 * Floor layer mask will make the Draggable fall to the Floor's 
	 * Plus the surface layer mask if onlyFallToFloor is unset
	 */
	private LayerMask CollisionLayerMask { get {
		LayerMask surfaceLayers = World.FloorLayerMask;

		if (!onlyFallToFloor) {
			surfaceLayers |= World.SurfaceLayerMask;
		}

		return surfaceLayers;
	} }

	private void Awake()
	{
		animator = GetComponent<Animator>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		rigidBody2D = GetComponent<Rigidbody2D>();

		if (!sfxPlayer) {
			sfxPlayer = GetComponent<SFXPlayer>();
		}

		// CullCompletely stops the animator while its renderers are not visible.
		animator.cullingMode = AnimatorCullingMode.CullCompletely;

		_base = GetComponent<Base>();
		
		// These are public and read at call time by PickUp and Drop, so other code can change them
		// after Awake.
		DefaultSortingLayer = World.ForegroundSortingLayer;
		SelectedSortingLayer = World.SelectedSortingLayer;
		
		selectedSortingOrder = World.SelectedSortingOrder;
	}
	
	void Start(){
		configuration = Configuration.Instance;
		positionLimits = PositionLimits.Create(_base);
		
		// This relies on the default Spawning state: objects created in place are muted until they
		// land.
		if (shouldMuteOnStart && _currentState != State.Stable){
			MuteSFX();
		}
	}

	/// <summary>
	/// Only Spawning becomes InitialFall. The coroutine still starts, but it does nothing unless
	/// the object is already falling, picked up or dragged.
	/// </summary>
	public void Spawned(){
		if (CurrentState == State.Spawning){
			SetCurrentState(State.InitialFall);
		}
		
		StartCoroutine(StartFalling());
	}

	private void Land(){
		StartCoroutine(ProcessLanding());
	}
	
	/// <summary>
	/// The state is captured before the switch so that landing from the spawn fall does not raise
	/// OnDroppedEvent. The body is held Static for one frame and then left Kinematic. Stable is set
	/// without resetting triggers, so the Dropped trigger stays set until DropAnimationCompleted.
	/// </summary>
	IEnumerator ProcessLanding(){
		var previousState = CurrentState;
		SetCurrentState(State.Dropped, shouldAnimateOnInitialDrop);
		
		rigidBody2D.bodyType = RigidbodyType2D.Static;

		yield return null;

		rigidBody2D.bodyType = RigidbodyType2D.Kinematic;
		
		if (previousState != State.InitialFall && OnDroppedEvent != null){
			OnDroppedEvent();
		}
		
		SetCurrentState(State.Stable, true, false);
		
		UnmuteSFX();
	}

	/// <summary>
	/// Null gives false, so a fall with no target surface ends only by distance. The bounds are
	/// inclusive: with top 2 and bottom 1.5, a bottom edge at 1.8 is inside.
	/// </summary>
	bool isInSurface(Surface surface){
		if (!surface){
			return false;
		}
		
		var landingCoordinate = _base.GetBottomEdgeCoordinate();
		
		return landingCoordinate <= surface.GetTopEdge() && landingCoordinate >= surface.GetBottomEdge();
	}
	
	public float GetDragHeight(){
		// Collider height times vertical scale; for example, 0.5 × 2 gives 1.
		return boxCollider2D.size.y * transform.localScale.y;
	}
	
	public Vector2 GetDragPosition(){
		return _base.TargetPosition;
	}

	public float GetLeftEdgeCoordinate(){
		return _base.GetLeftEdgeCoordinate();
	}
	
	public float GetRightEdgeCoordinate(){
		return _base.GetRightEdgeCoordinate();
	}

	public void SetPosition(Vector3 position){
		// Keeps the current depth so that only x and y move.
		position.z = _base.TargetPosition.z;
		_base.TargetPosition = position;
	}

	/// <summary>
	/// Only a Stable object can be picked up. Idle and Dropped are cleared so the animator does not
	/// fall back to them, and the sorting order is raised by selectedSortingOrder.
	/// </summary>
	public void PickUp(){
		if (CurrentState == State.Stable){
			animator.ResetTrigger("Idle");

			ResetTrigger(State.Dropped);
			SetCurrentState(State.PickedUp);
			SetSortingLayerAndOrder(SelectedSortingLayer, selectedSortingOrder);

			if (OnPickedUpEvent != null){
				OnPickedUpEvent();
			}
		}
	}

	/// <summary>
	/// The first call after PickUp switches to Dragged and raises the static start event once.
	/// Every call while Dragged raises OnDraggedEvent. position and acceleration are not read here.
	/// </summary>
	public void OnDragged(Vector2 position, float acceleration){
		if (CurrentState == State.PickedUp){
			ResetTrigger(State.Dropped);
			SetCurrentState(State.Dragged);
			
			if (OnAnyDraggedStartEvent != null){
				OnAnyDraggedStartEvent(this);
			}
		}
		
		if (CurrentState == State.Dragged && OnDraggedEvent != null){
			OnDraggedEvent();
		}
	}

	public void Drop(){
		if (CurrentState == State.Dragged || CurrentState == State.PickedUp){
			rigidBody2D.WakeUp();
			
			// Subtracting the same amount restores the order: 3 becomes 13 during the drag with an
			// offset of 10, then returns to 3.
			SetSortingLayerAndOrder(DefaultSortingLayer, -selectedSortingOrder);

			// Clamping happens before handlers run, so they see the final position.
			ClampCurrentPosition();
			
			var shouldFall = true;
			if (OnDraggedEndEvent != null){
				OnDraggedEndEvent(ref shouldFall);
			}
			
			if (OnAnyDraggedEndEvent != null){
				OnAnyDraggedEndEvent(this);
			}
			
			if (shouldFall){
				StartCoroutine(StartFalling());
			} else {
				Stabilize(false);
			}
		}
	}

	/// <summary>
	/// Sets Stable without moving or landing. The SFXPlayer is looked up again if Awake found none.
	/// </summary>
	public void Stabilize(bool unmute = false){
		SetCurrentState(State.Stable);
		
		if (unmute){
			if (!sfxPlayer){
				sfxPlayer = GetComponent<SFXPlayer>();
			}
			UnmuteSFX();
		}
	}

	/// <summary>
	/// Forces Falling from any state, including Stable.
	/// </summary>
	public void Fall()
	{
		ResetTrigger(State.Dropped);
		SetCurrentState(State.Falling);
		StartCoroutine(StartFalling());
	}

	IEnumerator StartFalling()
	{
		// Drop reaches this point in PickedUp state, so the state becomes Falling here.
		if (CurrentState == State.Dragged || CurrentState == State.PickedUp)
		{
			ResetTrigger(State.Dropped);
			SetCurrentState(State.Falling);
		}
		
		yield return (new WaitForFixedUpdate());
		
		// Checked after the wait, so a pickup during that fixed update stops the fall.
		if (IsFalling)
		{
			var hit = new RaycastHit2D();
			var startPosition = _base.TargetPosition;
			var shouldUseBottomEdge = false;
	
			// The first cast goes from the centre. If it hits a Floor, the cast is repeated from
			// the bottom edge. With onlyFallToFloor, only the bottom-edge cast is made.
			if (!onlyFallToFloor) {
				/* Find the object to collide with */
				hit = Physics2D.Raycast(startPosition, Vector2.down, Mathf.Infinity, CollisionLayerMask);
				var floor = hit ? hit.collider.GetComponent<Floor>() : null;
				if (floor) {
					shouldUseBottomEdge = true;
				}
			}
			
			if (shouldUseBottomEdge || onlyFallToFloor) { /* Hit the Floor instead */
				startPosition.y = _base.GetBottomEdgeCoordinate();
				hit = Physics2D.Raycast(startPosition, Vector2.down, Mathf.Infinity, CollisionLayerMask);
			}
			
			Vector3 destination;
			Surface targetSurface;
			
			// With no hit, the object falls straight to the lower position limit, with no surface
			// to land in.
			if (!hit) {
				destination = _base.TargetPosition;
				destination.y = positionLimits.Lower;
				targetSurface = null;
			} else {
				destination = hit.point;
				targetSurface = hit.collider.GetComponent<Surface>();
				
				if (!targetSurface) {
					Debug.LogErrorFormat("Could not find Surface for hit!: {0}", hit.collider.name);
				}
			}
			
			if (OnFallStartEvent != null){
				OnFallStartEvent(destination);
			}
			
			// If the object is already within the target surface, it lands without moving.
			if (isInSurface(targetSurface))
			{
				Land();
				yield break;
			}
			
			// Offsets the destination by the Base's bottom-edge offset, relative to the hit point.
			destination.y += _base.BottomEdgeOffset;
	
			var fallDistance = Vector2.Distance(_base.TargetPosition, destination);
			// Speed is set so the fall takes configuration.timeToFall at any distance. For
			// example, 3 units in 0.5 s gives 6 u/s, or 0.12 per 0.02 s step.
			var fallVelocity = fallDistance / configuration.timeToFall;
			var currentPosition = _base.TargetPosition;
	
			/* Ends when the object has landed */
			while (IsFalling && Vector2.Distance(currentPosition, destination) > fallDistanceThreshold) {
				var currentVelocity = fallVelocity * Time.fixedDeltaTime;
				Vector3 nextPosition = Vector2.MoveTowards(currentPosition, destination, currentVelocity);

				nextPosition.z = currentPosition.z;
				
				_base.TargetPosition = nextPosition;
				/* 
				 * NOTE: only having the one yield here means that if the CurrentState isn't 
				 * falling anymore (i.e. it's been PickedUp), then Land() won't be called. 
				 */ 
				yield return (new WaitForFixedUpdate());
				
				// Land starts ProcessLanding, which sets Dropped before its first yield. IsFalling
				// then becomes false and the loop exits.
				if (isInSurface(targetSurface))
				{
					Land();
				}

				currentPosition = _base.TargetPosition;
			}
			
			// Lands after reaching the destination, unless the object has already landed or been
			// picked up.
			if (IsFalling) {
				Land();
			}
		}
	}

	/// <summary>
	/// The layer is set outright, but the order is changed by a delta, so +n followed by -n
	/// restores it. The object needs at least one child for the SpriteMeshInstance pass.
	/// </summary>
	private void SetSortingLayerAndOrder(string layer, int changeInOrder)
	{
		foreach (SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>()){
			renderer.sortingLayerName = layer;
			renderer.sortingOrder += changeInOrder;
		}

		var childCount = transform.GetChild(0).childCount;
		for (int i = 0; i < childCount; i++)
		{
			var spriteMeshInstance = transform.GetChild(0).GetChild(i).GetComponent<Anima2D.SpriteMeshInstance>();
			if (spriteMeshInstance != null)
			{
				spriteMeshInstance.sortingLayerName = layer;
				spriteMeshInstance.sortingOrder += changeInOrder;
			}
		}
	}

	void TriggerAnimator(){
		if (animator){
			// The trigger name is "On" plus the state, for example "OnDragged", so the animator
			// must define triggers with these names.
			var triggerName = string.Format("On{0}", CurrentState.ToString());
			animator.SetTrigger(triggerName);
		}
	}
	
	void ResetAllTriggers(){
		// Lists every State member, so every trigger is cleared.
		var allStates = new State[]{State.Spawning, State.InitialFall, State.Stable, State.PickedUp, State.Dragged, State.Falling, State.Dropped};
		foreach	(var state in allStates){
			ResetTrigger(state);
		}
	}
	
	void ResetTrigger(State state){
		if (animator){
			var resetTrigger = string.Format("On{0}", state.ToString());
			animator.ResetTrigger(resetTrigger);
		}
	}
	
	/// <summary>
	/// Clears the Dropped trigger that landing leaves set.
	/// </summary>
	public void DropAnimationCompleted(){
		ResetAllTriggers();
	}
	
	void ClampCurrentPosition(){
		var clampedPosition = _base.TargetPosition;
		
		// For example, x = 12 with Right = 10 becomes 10.
		clampedPosition.x = Mathf.Clamp(clampedPosition.x, positionLimits.Left, positionLimits.Right);
		clampedPosition.y = Mathf.Clamp(clampedPosition.y, positionLimits.Lower, positionLimits.Upper);
		
		_base.TargetPosition = clampedPosition;
	}

	void MuteSFX(){
		if (sfxPlayer){
			sfxPlayer.Mute();
		}
	}
	
	void UnmuteSFX(){
		if (sfxPlayer){
			sfxPlayer.Unmute();
		}
	}
	
	/// <summary>
	/// Spawning must stay first, because it is the default state.
	/// </summary>
	private enum State {
		Spawning,
		InitialFall,
		Stable,
		PickedUp,
		Dragged,
		Falling,
		Dropped
	}
}
