/*
 * Completes on the first tap end reported by the InputHandler singleton, removing the listener
 * registered for this gameObject before calling Complete with its own object.
 */
using UnityEngine;

public class TapQuestTask : QuestTask
{
    private InputHandler inputHandler;

    protected override void Awake()
    {
        base.Awake();
        inputHandler = InputHandler.Instance;
        inputHandler.OnTapEndEvent.AddListener(gameObject, OnTapTaskCompleted);
    }

    private void OnTapTaskCompleted()
    {
        inputHandler.OnTapEndEvent.RemoveListener(gameObject);
        Complete(gameObject);
    }
}
