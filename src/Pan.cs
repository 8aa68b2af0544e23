/*
 * Pans an orthographic camera by touch drag or by fixed steps, keeping the view inside a target
 * sprite's bounds. Initialize turns the sprite bounds and camera size into a clamp box for the
 * camera centre. Update converts each frame's screen-space drag into world units, and MoveCameraBy
 * translates and then clamps. PanCamera applies the same move in one of four directions and is
 * called by ScreenScroller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Pan : MonoBehaviour
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }

    [Tooltip("A reference to the InputHandler")]
    public InputHandler inputHandler;

    [Tooltip("An option to invert panning. Set to true for 'unnatural' scrolling, a.k.a. insanity")]
    public bool inverted;

    [Tooltip("Used to figure out the bounds to pan within")]
    public SpriteRenderer target;

    [Tooltip("Enable panning along the X-Axis")]
    public bool enableXAxis = true;

    [Tooltip("Enable panning along the Y-Axis")]
    public bool enableYAxis;

    [Tooltip("The speed at which the camera pans at")]
    public float panSpeed = 1.0f;

    private Dictionary<Direction, Vector2> directionMap;

    public Vector2 MinBounds { get; private set; }
    public Vector2 MaxBounds { get; private set; }

    /// <summary>
    /// Visible world area of the camera, set only when a target is assigned.
    /// </summary>
    public Size OrthographicSize { get; private set; }

    private new Camera camera;
    private Vector3 minCameraBounds = Vector3.zero;
    private Vector3 maxCameraBounds = Vector3.zero;

    private bool isTouchingSurface;
    private Vector2 previousTouchPosition;

    private bool hasInitialized = false;

    private void Awake()
    {
        // Clears the guard so the camera values are recomputed here even if another component
        // already called Initialize.
        hasInitialized = false;
        directionMap = new Dictionary<Direction, Vector2>();
        directionMap.Add(Direction.Left, Vector2.left);
        directionMap.Add(Direction.Right, Vector2.right);
        directionMap.Add(Direction.Up, Vector2.up);
        directionMap.Add(Direction.Down, Vector2.down);
        Initialize();
    }

    /// <summary>
    /// Guarded by hasInitialized, so later calls, such as the one from ScreenScroller.Awake, do
    /// nothing until Awake clears the flag.
    /// </summary>
    public void Initialize()
    {
        if (!hasInitialized)
        {
            hasInitialized = true;
            camera = GetComponent<Camera>();

            if (target)
            {
                MinBounds = target.bounds.min;
                MaxBounds = target.bounds.max;

                OrthographicSize = new Size();
                // orthographicSize is half the view height, so size 5 with aspect 1.6 gives a
                // height of 10 and a width of 16.
                OrthographicSize.height = 2f * camera.orthographicSize;
                OrthographicSize.width = camera.aspect * OrthographicSize.height;

                // Insets the sprite bounds by half the view so that the view edge, not its centre,
                // stops at the sprite edge; bounds x -20..20 with width 16 give a centre range of
                // -12..12.
                minCameraBounds.x = MinBounds.x + OrthographicSize.width / 2.0f;
                maxCameraBounds.x = MaxBounds.x - OrthographicSize.width / 2.0f;

                minCameraBounds.y = MinBounds.y + OrthographicSize.height / 2.0f;
                maxCameraBounds.y = MaxBounds.y - OrthographicSize.height / 2.0f;

                // Min and max z are both the current z, so clamping keeps the camera depth fixed.
                minCameraBounds.z = camera.transform.position.z;
                maxCameraBounds.z = camera.transform.position.z;

                ClampCameraPosition();
            }
        }
    }

    private void Update()
    {
        Vector3 currentTouchPosition = camera.WorldToScreenPoint(inputHandler.CurrentTouchPosition);

        if (inputHandler.CanPan())
        {
            // On the first frame of a touch the previous position is reset to the current one, so
            // no jump from an old touch is applied.
            if (!isTouchingSurface)
            {
                previousTouchPosition = currentTouchPosition;
                isTouchingSurface = true;
            }
        }
        else
        {
            isTouchingSurface = false;
        }

        if (isTouchingSurface)
        {
            Vector3 delta = Vector3.zero;

            if (enableXAxis)
            {
                // A 1600 px wide view showing 16 units makes each pixel 0.01 units, so a 100 px
                // drag becomes 1 unit.
                delta.x = currentTouchPosition.x - previousTouchPosition.x;

                // Covert back to world units
                delta.x *= OrthographicSize.width / camera.pixelWidth;
            }

            if(enableYAxis)
            {
                delta.y = currentTouchPosition.y - previousTouchPosition.y;
                
                // Convert back to world units
                delta.y *= OrthographicSize.height / camera.pixelHeight;
            }

            // By default the delta is negated so the content follows the finger: dragging right
            // moves the camera left.
            if(!inverted)
            {
                delta.x *= -1;
                delta.y *= -1;
            }

            MoveCameraBy(delta);
            previousTouchPosition = currentTouchPosition;
        }
    }

    private void MoveCameraBy(Vector3 delta)
    {
        camera.transform.Translate(delta);
        ClampCameraPosition();
    }

    private void ClampCameraPosition()
    {
        Vector3 pos = camera.transform.position;

        pos.x = Mathf.Clamp(pos.x, minCameraBounds.x, maxCameraBounds.x);
        pos.y = Mathf.Clamp(pos.y, minCameraBounds.y, maxCameraBounds.y);
        pos.z = Mathf.Clamp(pos.z, minCameraBounds.z, maxCameraBounds.z);

        camera.transform.position = pos;
    }

    public void PanCamera(Direction panDirection, float speedMultiplier = 1.0f)
    {
        Vector3 delta = Vector3.zero;
        // Moves panSpeed times the multiplier in world units per call, with no frame-time scaling;
        // for example, Left with panSpeed 1.0 and multiplier 2.0 gives (-2, 0).
        delta = directionMap[panDirection] * panSpeed * speedMultiplier;

        MoveCameraBy(delta);
    }
}
