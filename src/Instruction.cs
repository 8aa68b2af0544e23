/*
 * Base for steps that move from Initialized through InProgress to Completed and signal completion
 * to listeners such as an instruction set.
 */
using UnityEngine;

public abstract class Instruction : MonoBehaviour
{
    public delegate void OnCompletionEventHandler();
    public event OnCompletionEventHandler OnCompletionEvent;
    protected enum State
    {
        Initialized,
        InProgress,
        Completed
    }

    private State currentState;

    protected void Initialize()
    {
        currentState = State.Initialized;
    }

    /// <summary>
    /// Subclasses override this; the base version only logs an error.
    /// </summary>
    public virtual void Begin()
    {
        Debug.LogError("Begin() not implemented");
    }

    /// <summary>
    /// Completion counts only from InProgress, so a second call, or a call before Begin, raises no
    /// event.
    /// </summary>
    protected void Complete()
    {
        if (isInProgress())
        {
            currentState = State.Completed;
            if (OnCompletionEvent != null)
            {
                OnCompletionEvent();
            }
        }
    }

    protected void SetInProgress()
    {
        currentState = State.InProgress;
    }

    protected bool hasInitialized()
    {
        return currentState == State.Initialized;
    }

    protected bool isInProgress()
    {
        return currentState == State.InProgress;
    }

    protected bool hasCompleted()
    {
        return currentState == State.Completed;
    }
}
