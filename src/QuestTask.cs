/*
 * Tracks one task as it goes from Initialized to InProgress to Completed. Instruct runs the
 * instruction interactions, and Complete runs the completion interactions and raises
 * OnCompletedEvent, which Quest listens to.
 */
using UnityEngine;

// A QuestTask represents either a step in a Quest or a standalone Quest.
public class QuestTask : MonoBehaviour
{
    protected enum State { Initialized, InProgress, Completed }

    public delegate void OnCompletedEventHandler(QuestTask task);
    public event OnCompletedEventHandler OnCompletedEvent;

    [Tooltip("Instructions on how to complete this Task")]
    [SerializeField]
    protected InteractionList instructions;

    [Tooltip("The interactions to execute when this QuestTask has been completed")]
    [SerializeField]
    protected InteractionList onCompletedInteractions;

    [Tooltip("If checked, this Quest Task can be completed anytime after initialization")]
    [SerializeField]
    private bool canCompleteAnytime;

    protected GameObject owner;
    protected State state;

    protected virtual void Awake()
    {
        owner = gameObject;
        state = State.Initialized;
    }

    public void Instruct()
    {
        // The first call moves the task into progress; after completion neither branch runs, so
        // instructions are no longer shown.
        if (state == State.Initialized)
        {
            state = State.InProgress;
        }
        if (state == State.InProgress)
        {
            instructions.InvokeAll();
        }
    }

    public void Complete(GameObject sender)
    {
        // Quest overrides nothing here; its onCompletedInteractions run in this method alone.
        if (sender == owner && state == State.InProgress || canCompleteAnytime)
        {
            // && binds tighter than ||, so canCompleteAnytime passes the check on its own, even
            // before Instruct or after completion, and each such call runs the interactions and
            // the event again.
            state = State.Completed;
            Debug.Log("Quest Task Completed");
            onCompletedInteractions.InvokeAll();

            //  Call event.
            if (OnCompletedEvent != null)
            {
                OnCompletedEvent(this);
            }
        }
    }

    public bool HasCompleted()
    {
        return state == State.Completed;
    }
}
