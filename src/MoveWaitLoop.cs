/*
 * Moves this object from start to end over and over. Each cycle jumps to start, waits, raises
 * OnStartEvent, waits again, moves toward end once per physics step, raises OnEndEvent on arrival,
 * waits, and starts again. Each cycle runs as a new coroutine started by the one before it, so the
 * loop never stops by itself.
 */
using System.Collections;
using UnityEngine;

public class MoveWaitLoop : MonoBehaviour
{
    // A MoveLoop simply moves an object to a destination and repeats
    // Use-cases include water flow, etc.

    // Events (Delegates)
    public delegate void OnStartEventHandler();
    public event OnStartEventHandler OnStartEvent;

    public delegate void OnEndEventHandler();
    public event OnEndEventHandler OnEndEvent;

    //References
    [SerializeField]
    private Transform start;
    [SerializeField]
    private Transform end;

    // Customization
    [Tooltip("The speed to move at")]
    [SerializeField]
    private float speed;
    [Tooltip("The number of seconds to wait at the beginning before tap down")]
    [SerializeField]
    private float waitTimeAtStart;
    [Tooltip("The number of seconds to wait after tap down and before starting to move")]
    [SerializeField]
    private float waitTimeAfterStart;
    [Tooltip("The number of seconds to wait at the end before looping")]
    [SerializeField]
    private float waitTimeAtEnd;
    [Tooltip("If checked, this object will start moving, waiting and looping as soon as the Scene loads")]
    [SerializeField]
    private bool shouldStartMovingOnLoad;

    private const float PROXIMITY_THRESHOLD = 0.01f;

    private void Start()
    {
        // Only the end wait is clamped; a negative value becomes zero.
        if (waitTimeAtEnd < 0f)
        {
            waitTimeAtEnd = 0f;
        }

        if (shouldStartMovingOnLoad)
        {
            StartMoving();
        }
    }

    private IEnumerator Move()
    {
        // Each cycle starts by jumping to start, wherever the object was.
        transform.position = start.position;
        yield return new WaitForSeconds(waitTimeAtStart);

        if (OnStartEvent != null)
        {
            OnStartEvent();
        }

        yield return new WaitForSeconds(waitTimeAfterStart);

        while (!HasReachedDestination())
        {
            // MoveTowards never overshoots, so the loop ends when speed is positive. For example,
            // speed 2 with fixedDeltaTime 0.02 moves 0.04 units per step, which takes 25 steps to
            // cover 1 unit. The Vector2 result sets z to 0.
            transform.position = Vector2.MoveTowards(transform.position, end.position, speed * Time.fixedDeltaTime);
            yield return new WaitForFixedUpdate();
        }

        if (OnEndEvent != null)
        {
            OnEndEvent();
        }

        StartCoroutine(WaitAndLoop());
    }

    private float DistanceToEnd()
    {
        return Vector2.Distance(transform.position, end.position);
    }

    private bool HasReachedDestination()
    {
        return DistanceToEnd() <= PROXIMITY_THRESHOLD; // was using Mathf.Epsilon as the threshold but it felt too restrictive, so I made it more lenient
    }

    private IEnumerator WaitAndLoop()
    {
        // after reaching the end, wait, then start moving again
        yield return new WaitForSeconds(waitTimeAtEnd);
        StartMoving();
    }

    public void StartMoving()
    {
        // Each call starts another independent cycle, so calling it while a cycle is running makes
        // two loops move the object.
        StartCoroutine(Move());
    }
}
