/*
 * Drives a tutorial through Animator states: Begin fires an enabling trigger, each pointer-up
 * while in progress fires the next-state trigger, and Update completes the instruction once layer
 * 0 reaches the named last state.
 */
using UnityEngine;

public class FTUEInstruction : Instruction
{
    [Tooltip("The Animator to run this FTUE on")]
    public Animator animator;

    [Tooltip("The name of the trigger to use to flip through the animator's FTUE states")]
    public string nextStateTrigger;

    [Tooltip("The name of the last state of the FTUE")]
    public string lastStateName;

    [Tooltip("The name of the trigger to use to enable the initial transition to the FTUE state machine")]
    public string enableStateMachineTrigger = "EnableFTUE";

    [Tooltip("When set, fires the trigger once on Begin")]
    [SerializeField]
    private bool setTriggerOnBegin = true;

    private void Awake()
    {
        Initialize();
    }

    private void Start()
    {
        InputHandler.OnPointerUpSuperEvent += GoToNextState;
    }

    private void OnDestroy()
    {
        // Update already unsubscribes on completion, so the handler is removed here only in the
        // other states.
        if (!hasCompleted())
        {
            InputHandler.OnPointerUpSuperEvent -= GoToNextState;
        }
    }

    public override void Begin()
    {
        if (hasInitialized())
        {
            SetInProgress();
            if (setTriggerOnBegin)
            {
                animator.SetTrigger(enableStateMachineTrigger);
                // Advances one state straight away with an empty hit, since the hit argument is
                // not read.
                GoToNextState(new RaycastHit2D());
            }
        }
    }

    private void GoToNextState(RaycastHit2D hit)
    {
        if (isInProgress())
        {
            animator.SetTrigger(nextStateTrigger);

        }
    }

    private void Update()
    {
        if (isInProgress())
        {
            // Only the current state of layer 0 is checked, so a last state on another layer never
            // completes the instruction.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName(lastStateName))
            {
                Complete();
                InputHandler.OnPointerUpSuperEvent -= GoToNextState;
            }
        }
    }
}
