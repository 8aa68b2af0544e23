/*
 * Drives a loading overlay through Animator triggers: StartAnimation activates the object and
 * fires Start, or Loop when the start animation is skipped, and AnimateHide fires End. Hiding
 * happens in two steps, because End only starts the animation; the object stays active until
 * ActuallyHide deactivates it and raises OnHiddenEvent.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class LoadingScreen : MonoBehaviour
{
    public delegate void OnHiddenEventHandler();
    public event OnHiddenEventHandler OnHiddenEvent;

    [Tooltip("If set, the loading screen starts animating as soon as it wakes up")]
    [SerializeField]
    private bool startOnWake;

    [Tooltip("If set, the loading screen will start with Loop animation instead of Start animation")]
    [SerializeField]
    private bool skipStartAnimation;

    private Animator animator;

    private readonly string TriggerStart = "Start";
    private readonly string TriggerLoop = "Loop";
    private readonly string TriggerEnd = "End";

    /// <summary>
    /// The Animator must be cached before StartAnimation runs, so startOnWake is handled only after
    /// the lookup.
    /// </summary>
    private void Awake()
    {
        animator = GetComponent<Animator>();

        if(startOnWake) {
            StartAnimation();
        }
    }

    public void StartAnimation()
    {
        gameObject.SetActive(true);

        if (skipStartAnimation) {
            animator.SetTrigger(TriggerLoop);
        }
        else {
            animator.SetTrigger(TriggerStart);
        }
    }

    public void AnimateHide()
    {
        animator.SetTrigger(TriggerEnd);
    }

    public void ActuallyHide()
    {
        gameObject.SetActive(false);

        if (OnHiddenEvent != null) {
            OnHiddenEvent();
        }
    }
}
