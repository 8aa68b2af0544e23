using UnityEngine;

[RequireComponent(typeof(Base))]
public class Mic : MonoBehaviour
{
    // Mic informs itself, MicLists upon being created/destroyed
    public delegate void OnEnabledEventHandler(Mic mic);
    public delegate void OnDisabledEventHandler(Mic mic);

    public static OnEnabledEventHandler OnEnabledEvent;
    public static OnDisabledEventHandler OnDisabledEvent;

    [Tooltip("The position a Character will snap to when interacting with Mic")]
    public Transform charPosition;

    private Character currentCharacter;

    // Mic references
    private Base _base;

    /// <summary>
    /// Free only while no character is snapped. UnsnapCharacter must be given the same character to
    /// clear this.
    /// </summary>
    public bool IsAvailable { get { return currentCharacter == null; } }

    /*** Unity Messages ***/
    private void Awake()
    {
        _base = GetComponent<Base>();
    }

    private void OnEnable()
    {
        // Inform the MicList that this Mic is now enabled
        if (OnEnabledEvent != null)
        {
            OnEnabledEvent(this);
        }
    }

    /// <summary>
    /// Overwrites any current character without releasing the previous one. Callers should check
    /// IsAvailable first.
    /// </summary>
    public void SnapCharacter(Character character)
    {
        character.SetPosition(charPosition);
        currentCharacter = character;
        _base.SetSortingLayer(World.ActiveMicSortingLayer);
    }

    public void UnsnapCharacter(Character character)
    {
        // A mismatched character leaves the mic occupied and its sorting layer unchanged.
        if (currentCharacter == character) // same character should've snapped
        {
            currentCharacter = null;
            _base.SetSortingLayer(World.ForegroundSortingLayer);
        }
    }

    private void OnDisable()
    {
        // Inform the MicLists that this Mic is now disabled
        if (OnDisabledEvent != null)
        {
            OnDisabledEvent(this);
        }
    }
}
