/*
 * Drives Animator triggers from a MoveWaitLoop on the same object. The start trigger fires when
 * the loop ends its first wait, and the end trigger fires when the loop reaches its destination.
 */
using UnityEngine;

[RequireComponent(typeof(MoveWaitLoop))]
[RequireComponent(typeof(Animator))]
public class MoveAnimation : MonoBehaviour
{
    private Animator animator;
    private MoveWaitLoop moveWaitLoop;

    [SerializeField]
    private string StartTrigger;

    [SerializeField]
    private string EndTrigger;

    /*** Unity Messages ***/
    private void Awake()
    {
        animator = GetComponent<Animator>();
        moveWaitLoop = GetComponent<MoveWaitLoop>();

        moveWaitLoop.OnStartEvent += OnStart;
        moveWaitLoop.OnEndEvent += OnEnd;
    }

    /*** Event Handlers ***/
    private void OnStart()
    {
        animator.SetTrigger(StartTrigger);
    }

    private void OnEnd()
    {
        animator.SetTrigger(EndTrigger);
    }

    /*** Unity Messages ***/
    private void OnDestroy()
    {
        // Removes the handlers added in Awake so the loop keeps no references to this destroyed
        // component.
        moveWaitLoop.OnStartEvent -= OnStart;
        moveWaitLoop.OnEndEvent -= OnEnd;
    }
}
