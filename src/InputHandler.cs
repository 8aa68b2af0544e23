/*
 * Turns the first touch, or the left mouse button when no touch exists, into a per-frame state
 * machine that sorts each press into a tap or a drag and raises events with what lies under the
 * pointer. Update moves Idle to InputBegan on press, then to Held once the press stops qualifying
 * as a tap, and through InputEnd back to Idle on release. Hits come from a 2D ray cast through the
 * pointer's world point, skipped while over UI. EnableInputs selects between the normal events and
 * the Super ones: tap-start Super fires either way, pointer-up and tap-end Super only while inputs
 * are off, and drag events only while on.
 */
using System;
using Utility.Events;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputHandler : MonoBehaviour
{
    #region Variables
    [Tooltip("The strategy that is used to detect if the current touch is a tap or not. Recommended: Both")]
    public TapDetectionStrategy tapDetectionStrategy = TapDetectionStrategy.Both;
    [Tooltip("The Timeout (in seconds) to differentiate Taps and Drags")]
    [SerializeField]
    private float tapTimeout = 0.15f;

    [Tooltip("The Drag Threshold (distance) to differentiate Taps and Drags")]
    public float dragThreshold = 0.05f;

    [Tooltip("When set, prints debug logs to the console")]
    public bool isInDebugMode = false;

    private InputState state;
    /// <summary>
    /// Working timeout read by TapEndDetected; seeded from tapTimeout in Awake, overridden by
    /// SetTapTimeout and restored by ResetTapTimeout.
    /// </summary>
    private float tapTimeoutCurrentValue;

    public UtilityEvent<GameObject, OnTapEndEventHandler> OnTapEndEvent;

    private float tapBeginTime;
    private Vector2 tapStartPosition;
    /// <summary>
    /// Takes the flag returned through OnDragStartEvent and is cleared on every pointer up, so
    /// CanPan is false while a handler holds an object.
    /// </summary>
    private bool isDraggingSomething = false;
    /// <summary>
    /// Set when a drag starts and cleared when it ends, but only while EnableInputs is true.
    /// </summary>
    private bool isDrag = false;
    #endregion

    #region Properties & Events
    public static InputHandler Instance { get; private set; }
    private InputState State { get => state; set => state = value; }

    public static event OnTapStartSuperEventHandler OnTapStartSuperEvent;
    public static event OnTapEndSuperEventHandler OnTapEndSuperEvent;
    public static event OnPointerUpSuperEventHandler OnPointerUpSuperEvent;
    public static event OnTapStartEventHandler OnTapStartEvent;
    public static event OnPointerUpEventHandler OnPointerUpEvent;
    public static event OnDragStartEventHandler OnDragStartEvent;
    public static event OnDraggedEventHandler OnDraggedEvent;
    public static event OnDragEndEventHandler OnDragEndEvent;

    public bool EnableInputs { get; set; }

    /// <summary>
    /// True while the press still counts as a tap. With Both, a 0.15 timeout and a press at 1.00s,
    /// a move of 0.02 world units at 1.10s keeps it a tap, while at 1.20s the timeout fails and
    /// Update starts a drag.
    /// </summary>
    bool TapEndDetected()
    {
        // Distance is in world units, since CurrentTouchPosition is converted through the main
        // camera.
        bool dragCondition = Vector2.Distance(tapStartPosition, CurrentTouchPosition) < dragThreshold;
        bool tapTimeoutCondition = Time.time < (tapBeginTime + tapTimeoutCurrentValue);

        DebugModeLog($"DragCondition: {dragCondition}");
        DebugModeLog($"TapTimeout Condition: {tapTimeoutCondition}");

        switch (tapDetectionStrategy)
        {
            case TapDetectionStrategy.DragThreshold:
                return dragCondition;

            case TapDetectionStrategy.Timeout:
                return tapTimeoutCondition;

            case TapDetectionStrategy.Both:
                return dragCondition && tapTimeoutCondition;
        }
        return false;
    }

    public bool HasInput
    {
        get { return EnableInputs && (Input.touchCount > 0 || Input.GetMouseButton(0)); }
    }

    public bool IsPointerOverUI
    {
        // The first finger's id is passed for touch, and -1 for the mouse pointer.
        get { return EventSystem.current.IsPointerOverGameObject(Input.touches.Length > 0 ? Input.touches[0].fingerId : -1); }
    }

    private bool PointerDownDetected
    {
        get
        {
            if (Input.touches.Length > 0)
            {
                return Input.touches[0].phase == TouchPhase.Began;
            }

            return Input.GetMouseButtonDown(0);
        }
    }

    private bool PointerUpDetected
    {
        get
        {
            if (Input.touches.Length > 0)
            {
                return Input.touches[0].phase == TouchPhase.Ended;
            }

            return Input.GetMouseButtonUp(0);
        }
    }

    public Vector2 CurrentTouchPosition
    {
        get
        {
            // The first touch takes priority over the mouse; the world point's z is dropped when
            // returned as a Vector2.
            Vector2 pos = Input.touches.Length > 0 ? Input.touches[0].position : (Vector2)Input.mousePosition;
            return Camera.main.ScreenToWorldPoint(pos);
        }
    }

    public RaycastHit2D CurrentHit
    {
        get
        {
            return GetCurrentHitForPosition(CurrentTouchPosition);
        }
    }

    public RaycastHit2D GetCurrentHitForPosition(Vector3 position)
    {
        // While the pointer is over UI no ray is cast, and the default hit is falsy with a null
        // transform.
        if (!IsPointerOverUI)
        {
            // The ray starts at the camera's depth and runs along +Z, and the one-slot buffer
            // keeps only the first intersection.
            position.z = Camera.main.transform.position.z;
            Ray ray = new Ray(position, Vector3.forward);
            RaycastHit2D[] results = new RaycastHit2D[1];
            if (Physics2D.GetRayIntersectionNonAlloc(ray, results) > 0)
            { return results[0]; }
        }

        return new RaycastHit2D();
    }

    #endregion

    #region Flags
    public bool CanPan()
    {
        // Panning applies only to a drag in progress that no handler claimed and that is not over
        // UI.
        return HasInput && isDrag && !isDraggingSomething && !IsPointerOverUI;
    }
    #endregion

    #region Delegates
    public delegate void OnPointerUpSuperEventHandler(RaycastHit2D hit);
    public delegate void OnPointerUpEventHandler(RaycastHit2D hit);
    public delegate void OnTapEndEventHandler();
    public delegate void OnTapEndSuperEventHandler();
    public delegate void OnDragEndEventHandler(RaycastHit2D hit);
    /// <summary>
    /// Every subscriber receives the same ref flag, so a handler can set it to claim the drag and
    /// later handlers can overwrite it.
    /// </summary>
    public delegate void OnDragStartEventHandler(RaycastHit2D hit, ref bool hasPickedUpObject);
    public delegate void OnDraggedEventHandler(RaycastHit2D hit);
    public delegate void OnTapStartSuperEventHandler(RaycastHit2D hit);
    public delegate void OnTapStartEventHandler(RaycastHit2D hit);
    #endregion

    #region Enums
    public enum TapDetectionStrategy
    {
        DragThreshold, Timeout, Both
    }

    public enum InputState
    {
        Idle, InputBegan, Held, InputEnd
    }
    #endregion

    #region Methods

    #region Unity Methods
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            tapTimeoutCurrentValue = tapTimeout;
            // The lambda tells the event how to call each stored handler, which takes no
            // arguments.
            OnTapEndEvent = new UtilityEvent<GameObject, OnTapEndEventHandler>(call => call());
        }
        else
        {
            // A second handler destroys its whole GameObject, keeping Instance on the first.
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        switch (State)
        {
            case InputState.Idle:

                if (PointerDownDetected)
                {
                    OnTapStart();
                    State = InputState.InputBegan;
                }

                // Checked in the same frame as the press, so a press and release within one frame
                // raises tap start, pointer up and tap end, then lands in InputEnd.
                if (PointerUpDetected)
                {
                    OnPointerUp();
                    OnTapEnd();
                    State = InputState.InputEnd;
                }

                break;

            case InputState.InputBegan:

                if (PointerUpDetected)
                {
                    OnPointerUp();
                    OnTapEnd();
                    State = InputState.InputEnd;
                }
                else
                {
                    // Once the press stops qualifying as a tap before release, it becomes a drag;
                    // OnTapEnd is not raised for it.
                    if (!TapEndDetected())
                    {
                        OnDragStart();
                        State = InputState.Held;
                    }
                }

                break;

            case InputState.Held:

                if (PointerUpDetected)
                {
                    OnPointerUp();
                    OnDragEnd();
                    State = InputState.InputEnd;
                }
                else
                {
                    // Raised every frame the press is held, with a fresh raycast each time.
                    OnDrag();
                }

                break;

            case InputState.InputEnd:

                // InputEnd lasts exactly one frame before returning to Idle.
                State = InputState.Idle;

                break;
        }
    }

    private void OnPointerUp()
    {
        DebugModeLog("Pointer Up");

        if (EnableInputs)
        {
            if (OnPointerUpEvent != null)
            {
                OnPointerUpEvent(CurrentHit);
            }
        }
        else
        {
            if (OnPointerUpSuperEvent != null)
            {
                OnPointerUpSuperEvent(CurrentHit);
            }
        }

        // Cleared whether or not inputs are enabled.
        isDraggingSomething = false;
    }

    private void OnTapStart()
    {
        DebugModeLog("-----------");
        DebugModeLog("Tap Started");

        // Start time and world position are the reference points TapEndDetected compares against.
        tapBeginTime = Time.time;
        tapStartPosition = CurrentTouchPosition;

        // Cached so both tap-start events receive the same hit.
        RaycastHit2D currentHit = CurrentHit;

        if (OnTapStartSuperEvent != null)
        {
            OnTapStartSuperEvent(currentHit);
        }

        if (EnableInputs)
        {
            if (OnTapStartEvent != null)
            {
                OnTapStartEvent(currentHit);
            }
        }
    }

    private void OnTapEnd()
    {
        DebugModeLog("Tap Ended");

        if (EnableInputs)
        {
            // A RaycastHit2D is truthy only when a collider was hit; the event is then invoked for
            // the hit object's GameObject alone.
            if (CurrentHit)
            {
                if (CurrentHit.transform)
                {
                    if (CurrentHit.transform.gameObject)
                    {
                        OnTapEndEvent.InvokeForTarget(CurrentHit.transform.gameObject);
                    }
                }
            }
        }
        else
        {
            if (OnTapEndSuperEvent != null)
            {
                OnTapEndSuperEvent();
            }
        }
    }

    private void OnDragStart()
    {
        DebugModeLog("Drag Start");

        if (EnableInputs)
        {
            bool hasPickedUpObject = false;

            if (OnDragStartEvent != null)
            {
                OnDragStartEvent(CurrentHit, ref hasPickedUpObject);
            }

            // The flag stays false when no handler is subscribed or none sets it.
            isDraggingSomething = hasPickedUpObject;

            isDrag = true;
        }
    }

    private void OnDrag()
    {
        if (EnableInputs)
        {
            if (OnDraggedEvent != null)
            {
                OnDraggedEvent(CurrentHit);
            }
        }
    }

    private void OnDragEnd()
    {
        DebugModeLog("Drag End");

        if (EnableInputs)
        {
            if (OnDragEndEvent != null)
            {
                OnDragEndEvent(CurrentHit);
            }

            isDrag = false;
        }
    }

    /// <summary>
    /// Only affects the Timeout and Both strategies, and lasts until ResetTapTimeout.
    /// </summary>
    public void SetTapTimeout(float timeout)
    {
        tapTimeoutCurrentValue = timeout;
    }

    public void ResetTapTimeout()
    {
        tapTimeoutCurrentValue = tapTimeout;
    }

    private void DebugModeLog(object message)
    {
        if (isInDebugMode)
        {
            Debug.Log(message);
        }
    }
    #endregion

    #endregion
}
