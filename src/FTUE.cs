/*
 * Runs the first-time tutorial instruction set once and remembers completion in storage under
 * storageKey. Awake subscribes to the set's completion and can clear the stored flag. When the set
 * finishes, the flag is stored as true, the home button is shown and OnCompletedEvent is raised.
 * StartRunning does nothing once the flag is true.
 */
using UnityEngine;

public class FTUE : MonoBehaviour
{
    public delegate void OnCompletedEventHandler();
    public event OnCompletedEventHandler OnCompletedEvent;

    public bool HasCompleted
    {
        get
        {
            return Utility.StorageHelper.GetBool(storageKey);
        }
        // Every write also saves storage and shows the home button only when the value is true, so
        // the button tracks the completion state.
        protected set
        {
            Utility.StorageHelper.SetBool(storageKey, value);
            PlayerPrefs.Save();
            Debug.Log(value);
            homeButton.SetActive(value);
        }
    }

    [Tooltip("The InputHandler tap timeout value to use during the FTUE")]
    [SerializeField]
    private float tapTimeout = 0.2f;

    [Tooltip("Starts the FTUE on every game load")]
    public bool resetOnStart;

    [Tooltip("The key in PlayerPrefs that will store FTUE Completion state")]
    public string storageKey;

    [Tooltip("The set of instructions to execute for the FTUE")]
    public InstructionSet instructionSet;

    public GameObject homeButton;

    public float TapTimeout
    {
        get
        {
            return tapTimeout;
        }
    }

    public void StartRunning()
    {
        if (!HasCompleted)
        {
            instructionSet.StartRunning();
        }
    }

    private void Awake()
    {
        instructionSet.OnCompletedEvent += OnInstructionSetCompleted;
        if (resetOnStart)
        {
            HasCompleted = false;
        }

        homeButton.SetActive(HasCompleted);
    }

    private void OnDestroy()
    {
        instructionSet.OnCompletedEvent -= OnInstructionSetCompleted;
    }

    private void OnInstructionSetCompleted()
    {
        HasCompleted = true;
        Debug.Log("FTUE Completed");
        if (OnCompletedEvent != null)
        {
            OnCompletedEvent();
        }
    }
}
