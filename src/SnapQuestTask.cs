/*
 * Completes the task when the SnapEventDispatcher on the same object reports that its target was
 * reached, then destroys any Draggable component on the object.
 */
using UnityEngine;

public class SnapQuestTask : QuestTask
{
    private SnapEventDispatcher snapEventDispatcher;
    private Draggable draggable;

    protected override void Awake()
    {
        base.Awake();
        draggable = GetComponent<Draggable>();
        snapEventDispatcher = GetComponent<SnapEventDispatcher>();
        snapEventDispatcher.OnTargetReachedEvent += OnSnapTaskCompleted;
    }

    private void OnSnapTaskCompleted()
    {
        // Unsubscribing first makes the completion run only once.
        snapEventDispatcher.OnTargetReachedEvent -= OnSnapTaskCompleted;
        Complete(gameObject);
        if (draggable)
        {
            Destroy(draggable);
        }
    }
}
