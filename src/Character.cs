/*
 * Drives a draggable character's Animator from its own pick-up, drop and fall events, which Awake
 * wires up through RegisterEventHandlers. On drop, Interact looks for a nearby mic first, then an
 * interaction point, then another character, and acts only on the first kind it finds. Objects the
 * character holds or wears are kept in a set, so their sorting order can be moved with the
 * character's render band whenever OccupyBandwidth assigns a new band start. The static enable,
 * disable and fall-start events let a CharacterList track characters and re-sort their bands.
 * Whether the character has already introduced itself is persisted through Utility.StorageHelper
 * under a key built from its name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Base))]
[RequireComponent(typeof(Draggable))]
public class Character : MonoBehaviour {
    private static readonly string stopTalkingTrigger = "StopTalking";
    private static readonly string introducedKeyPrefix = "HasIntroduced_";

    public delegate void OnCharacterFallStartEventHandler();

    public delegate void OnDisabledEventHandler(Character character);

    public delegate void OnEnabledEventHandler(Character character);

    /// <summary>
    /// These static events are shared by every Character, so a subscriber hears each character's
    /// enable, disable and fall start without holding a reference to any of them.
    /// </summary>
    public static OnEnabledEventHandler OnEnabledEvent;
    public static OnDisabledEventHandler OnDiasbledEvent;
    public static OnCharacterFallStartEventHandler OnCharacterFallStartEvent;

    /// <summary>
    /// Objects currently held or worn. Each one has had its sorting order raised by
    /// currentBandwidth plus the offset, and OccupyBandwidth walks this set to shift them again.
    /// </summary>
    private HashSet<Snappable> snappables = new HashSet<Snappable>();
    private Base _base;
    private Draggable draggable;
    private Animator animator;
    private Mic snappedMic;
    private SFXPlayer sfxPlayer;
    private CharacterBodyPart[] bodyParts;

    /// <summary>
    /// Built in Awake from the prefix and the Base name, so characters with the same name share one
    /// introduction flag.
    /// </summary>
    private string hasIntroducedSelfKey;

    private string introductionDialogueTrigger = "Introduction";

    private static string holdObjectTriggerFormat = "Hold Object {0}";
    private static string letGoOfObjectTriggerFormat = "Let Go Of Object {0}";
    /// <summary>
    /// Extra order added on top of the band start for held and worn objects; with band start 200, a
    /// snapped object is shifted by 250.
    /// </summary>
    private static readonly int snappableSortingOrderOffset = 50;

    /// <summary>
    /// Start index of the band last given by OccupyBandwidth; it stays 0 until the first
    /// assignment.
    /// </summary>
    private int currentBandwidth;

    /// <summary>
    /// Names of every Animator parameter containing "MicDialogue", collected in Awake.
    /// </summary>
    private List<string> micDialogueTriggers;

    /// <summary>
    /// Draw pile of those names in shuffled order. Each mic interaction dequeues one, so no line
    /// repeats until all have been used.
    /// </summary>
    private Queue<string> shuffledDialogueTriggers;

    [Tooltip("CharacterInteractionsAsset.asset from Assets/Data")]
    public CharInteractionsMap charInteractionsMap;

    [Tooltip("Two characters must be within this distance of each other to interact")]
    public float characterProximityThreshold = 5f;

    [Header("For Debuggin in the Editor")]
    [Tooltip("Gizmo Color for this Character's Proximity Threshold")]
    public Color proximityThresholdGizmoColor = Color.red;

    private static readonly string eatTrigger = "Eat";
    private static readonly string drinkTrigger = "Drink";

    /// <summary>
    /// Cleared on pick-up and set on drop, so ConsumeEdible does nothing while the character is
    /// being dragged.
    /// </summary>
    private bool canConsumeEdibles = true;

    /// <summary>
    /// Set from the fall destination in OnFallStart and read through TargetYCoordinate only while
    /// the character is falling.
    /// </summary>
    private float targetYCoordinate;

    /// <summary>
    /// Name of the interaction point last triggered. Empty means none, which
    /// StopInteractingWithPoint checks before stopping sound.
    /// </summary>
    private string interactingWithPoint = string.Empty;

    /// <summary>
    /// A read returns false when nothing is stored yet, and each write is saved at once.
    /// </summary>
    private bool HasIntroducedSelf {
        get => Utility.StorageHelper.GetBool(hasIntroducedSelfKey, false);
        set {
            Utility.StorageHelper.SetBool(hasIntroducedSelfKey, value);
            Utility.StorageHelper.Save();
        }
    }

    /// <summary>
    /// Squared so distances can be compared with sqrMagnitude without a square root; a threshold of
    /// 5 gives 25.
    /// </summary>
    public float CharacterProximityThresholdSquared => characterProximityThreshold * characterProximityThreshold;

    public float TargetYCoordinate {
        // While falling, sorting uses where the character will land rather than where it is now,
        // so the band order already matches its final position.
        get => draggable.IsFalling ? targetYCoordinate : _base.GetBottomEdgeCoordinate();
        private set => targetYCoordinate = value;
    }

    private void Awake() {
        // This can run before the fields below are assigned because RegisterEventHandlers fetches
        // Draggable itself.
        RegisterEventHandlers();

        micDialogueTriggers = new List<string>();

        _base = GetComponent<Base>();
        draggable = GetComponent<Draggable>();
        sfxPlayer = GetComponent<SFXPlayer>();
        animator = GetComponent<Animator>();

        // The Animator is optional; without one the trigger list stays empty and mic lines are
        // skipped.
        if (animator) {
            var allParameters = animator.parameters;
            foreach (var parameter in allParameters)
                if (parameter.name.Contains("MicDialogue"))
                    micDialogueTriggers.Add(parameter.name);
        }

        // Runs after the list is filled, so the first queue holds every line.
        ResetShuffledDialogueTriggers();
        bodyParts = GetComponentsInChildren<CharacterBodyPart>();

        hasIntroducedSelfKey = $"{introducedKeyPrefix}{_base.GetName()}";
    }

    /// <summary>
    /// Shuffles the list in place and copies it into a new queue; the list itself keeps the latest
    /// order.
    /// </summary>
    private void ResetShuffledDialogueTriggers() {
        micDialogueTriggers.Shuffle();
        shuffledDialogueTriggers = new Queue<string>(micDialogueTriggers);
    }

    private void OnEnable() {
        // Lets CharacterList add this character back to its lookup set each time it is enabled.
        OnEnabledEvent?.Invoke(this);
    }

    private void Start() {
        draggable.DefaultSortingLayer = World.CharactersSortingLayer;
    }

    // called on OnDrop()
    private void Interact() {
        // Priority order is mic, then interaction point, then character; only one of them is acted
        // on per drop.
        var mic = MicList.FindNearbyMic(this);
        if (mic) {
            InteractWithMic(mic);
        } else {
            var point = InteractionPointsList.FindNearbyInteractionPoint(this);
            if (point) {
                Debug.Log("Nearest Interaction Point: " + point.name);
                InteractWithObject(point);
            } else {
                var character = CharacterList.FindNearbyCharacter(this);
                if (character) {
                    Debug.Log("Nearest Character: " + character.GetName());
                    InteractWithCharacter(character);
                    // Both sides get a trigger so the two characters animate together, each
                    // looking up its own trigger for the pair.
                    character.InteractWithCharacter(this);
                }
            }
        }
    }

    /// <summary>
    /// Same pairing as the last branch of Interact, used after sitting on "Santa Throne" so the
    /// character also reacts to whoever is nearby.
    /// </summary>
    private void InteractWithCharacterAlso() {
        var character = CharacterList.FindNearbyCharacter(this);
        if (character) {
            Debug.Log("Nearest Character: " + character.GetName());
            InteractWithCharacter(character);
            character.InteractWithCharacter(this);
        }
    }

    private void OnDisable() {
        // Lets CharacterList drop this character from its lookup set.
        OnDiasbledEvent?.Invoke(this);
    }

    private void OnDestroy() {
        // Unsubscribes from Draggable, pairing with the subscription made in Awake.
        DeregisterEventHandlers();
    }

    public string GetName() {
        return _base.GetName();
    }

    public void InteractWithCharacter(Character otherCharacter) {
        if (animator) {
            // The trigger is looked up with this character first and the other second.
            animator.SetTrigger(charInteractionsMap.GetTrigger(this, otherCharacter));
        } else {
            Debug.LogError("Character " + GetName() + " doesn't have an Animator");
        }
    }

    public void InteractWithObject(InteractionPoint point) {
        if (animator) {
            // The point's name is used directly as the trigger name and is remembered, so a later
            // pick-up can stop its sound.
            interactingWithPoint = point.GetName();
            animator.SetTrigger(interactingWithPoint);
            Debug.Log("kon character?" + interactingWithPoint + "  " + gameObject.name);

            // Playing the music stand stops the background track and sets every other Character to
            // idle with its sound muted.
            if (interactingWithPoint == "MusicStand") {
                AudioPlayer.Instance.StopBackgroundTrack();
                var characters = FindObjectsOfType<Character>();
                foreach (var otherCharacter in characters)
                    if (otherCharacter != this)
                        otherCharacter.OnPlayMusicStand();
            }

            if (interactingWithPoint == "Santa Throne") {
                Debug.Log(gameObject.name + "??????????????????????????");
                // Range on ints excludes the upper bound, giving 0 to 49, so roll <= 25 matches 26
                // of 50 values: a 52% chance of the sound.
                var roll = UnityEngine.Random.Range(0, 50);
                if (roll <= 25)
                    sfxPlayer.PlaySFX(sfxPlayer.brrClip);
                InteractWithCharacterAlso();
            }
        }
    }

    public void OnPlayMusicStand() {
        if (animator) {
            // Pending Idle and OnStable triggers are cleared before Idle is set, so a queued
            // trigger does not fire after it.
            animator.ResetTrigger("Idle");
            animator.ResetTrigger("OnStable");

            animator.SetTrigger("Idle");
            // This is the same SFXPlayer as sfxPlayer, since the Animator comes from this same
            // object.
            animator.GetComponent<SFXPlayer>().Mute();
        }
    }

    public void HoldObject(Snappable snappable, HoldPoint.Hand hand) {
        if (animator) {
            // The hand value is formatted into the trigger name, so each hand has its own pair of
            // hold and let-go triggers.
            var trigger = string.Format(holdObjectTriggerFormat, hand);
            var offTrigger = string.Format(letGoOfObjectTriggerFormat, hand);

            // Resetting the opposite trigger keeps a pending let-go from undoing this hold.
            animator.ResetTrigger(offTrigger);
            animator.SetTrigger(trigger);
        } else {
            Debug.LogError("Character " + GetName() + " doesn't have an Animator");
        }

        var mic = snappable.GetComponent<Mic>();
        // Holding a mic plays a line without snapping the character to it.
        if (mic)
            InteractWithMic(mic, false);
        
        // Raises the object's sorting order into this character's band and turns off its own
        // sorting so that order sticks.
        AddSnappable(snappable);
        snappable.TurnOffZIndexAutoSort();
    }

    public void LetGoOfObject(Snappable snappable, HoldPoint.Hand hand) {
        // Only objects this character registered are released; null and unknown objects are
        // ignored, so a second call for the same object does nothing.
        if (snappable != null && snappables.Contains(snappable)) {
            var mic = snappable.GetComponent<Mic>();

            // Letting go of a mic cuts off the current line and its talking animation.
            if (mic && sfxPlayer) {
                sfxPlayer.Stop();
                animator.SetTrigger(stopTalkingTrigger);
            }

            if (animator) {
                var trigger = string.Format(holdObjectTriggerFormat, hand);
                var offTrigger = string.Format(letGoOfObjectTriggerFormat, hand);

                animator.ResetTrigger(trigger);
                animator.SetTrigger(offTrigger);
            } else {
                Debug.LogError("Character " + GetName() + " doesn't have an Animator");
            }

            // Subtracts the offset based on the current band, which OccupyBandwidth keeps equal to
            // the offset applied.
            RemoveSnappable(snappable);
            snappable.TurnOnZIndexAutoSort();
        }
    }

    public void InteractWithMic(Mic mic, bool shouldSnapToMic = true) {
        // A character dropped at a mic is snapped to it and remembered, so picking it up undoes
        // the snap.
        if (shouldSnapToMic) {
            mic.SnapCharacter(this);
            snappedMic = mic;
        }

        if (animator) {
            // The very first mic use under the stored key plays the introduction instead of a
            // random line.
            if (!HasIntroducedSelf) {
                animator.SetTrigger(introductionDialogueTrigger);
                HasIntroducedSelf = true;
            } else if (micDialogueTriggers.Count > 0) {
                // Refill when all lines have been used; a character with no MicDialogue parameters
                // says no line.
                if (shuffledDialogueTriggers.Count == 0) ResetShuffledDialogueTriggers();

                var randomComment = shuffledDialogueTriggers.Dequeue();
                animator.SetTrigger(randomComment);
            }
        }
    }

    public void Wear(Snappable wearable, WearPoint atWearPoint) {
        var wearPointName = atWearPoint.GetName();
        Debug.LogFormat("Wearing '{0}' at '{1}", wearable.GetName(), wearPointName);
        // The trigger name is "OnWear" followed by the wear point's name.
        animator.SetTrigger($"OnWear{wearPointName}");
        AddSnappable(wearable);
        wearable.TurnOffZIndexAutoSort();
    }

    public void TakeOffWearable(Snappable wearable) {
        RemoveSnappable(wearable);
        wearable.TurnOnZIndexAutoSort();
    }

    private void UnsnapFromMic() {
        if (snappedMic) {
            // Moves the character to the selected layer before releasing it from the mic, since
            // this runs on pick-up.
            _base.SetSortingLayer(World.SelectedSortingLayer);
            snappedMic.UnsnapCharacter(this);
            snappedMic = null;
        }
    }

    /// <summary>
    /// The offset is currentBandwidth + 50: in band 300 an object's order goes up by 350, and
    /// RemoveSnappable subtracts the same amount.
    /// </summary>
    private void AddSnappable(Snappable snappable) {
        snappables.Add(snappable);
        snappable.ChangeSortingOrderBy(currentBandwidth + snappableSortingOrderOffset);
    }

    private void RemoveSnappable(Snappable snappable) {
        snappables.Remove(snappable);
        snappable.ChangeSortingOrderBy(-(currentBandwidth + snappableSortingOrderOffset));
    }

    public void SetPosition(Transform newTransform) {
        // When Base has created a parent shim, the parent is moved so the whole hierarchy follows.
        if (_base.HasCreatedParentShim) {
            transform.parent.position = newTransform.position;
        } else {
            transform.position = newTransform.position;
        }
    }

    /// <summary>
    /// At most one trigger plays, and only if DestroyEdible reports success. An edible with a
    /// Liquid component is drunk; any other is eaten.
    /// </summary>
    public void ConsumeEdible(Edible edible) {
        if (canConsumeEdibles) {
            var liquid = edible.GetComponent<Liquid>();

            if (edible.DestroyEdible()) {
                if (liquid) {
                    Debug.Log(GetName() + " drinks " + edible.name);
                    animator.SetTrigger(drinkTrigger);
                } else {
                    Debug.Log(GetName() + " eats " + edible.name);
                    animator.SetTrigger(eatTrigger);
                }
            }
        }
    }

    private void MarkAsCanConsumeEdibles() {
        canConsumeEdibles = true;
    }

    /// <summary>
    /// Called on pick-up. It stops the point's sound and clears the name, or only logs when no
    /// point is active or there is no SFXPlayer.
    /// </summary>
    private void StopInteractingWithPoint() {
        Debug.Log("Stop interacting with Point: " + interactingWithPoint);
        if (!interactingWithPoint.Equals(string.Empty) && sfxPlayer) {
            sfxPlayer.Stop();
            interactingWithPoint = string.Empty;
        }
        else{
            Debug.Log("Picked up");
        }
    }

    /// <summary>
    /// Stores the landing height for TargetYCoordinate before raising the event, so CharacterList
    /// sorts by where characters will land.
    /// </summary>
    private void OnFallStart(Vector3 destination) {
        targetYCoordinate = destination.y;
        OnCharacterFallStartEvent?.Invoke();
    }

    /// <summary>
    /// Body parts get the new band directly. Held objects are offset relatively, so the old offset
    /// is removed and the new one added: moving from 100 to 200 shifts an object by -150 then +250,
    /// a net +100.
    /// </summary>
    public void OccupyBandwidth(Bandwidth bandwidth) {
        var previousBandwidth = currentBandwidth;
        currentBandwidth = bandwidth.startIndex;

        foreach (var bodyPart in bodyParts) bodyPart.OccupyBandwidth(bandwidth);

        foreach (var snappable in snappables) {
            snappable.ChangeSortingOrderBy(-(previousBandwidth + snappableSortingOrderOffset));
            snappable.ChangeSortingOrderBy(currentBandwidth + snappableSortingOrderOffset);
        }
    }

    private void MarkAsCannotConsumeEdibles() {
        canConsumeEdibles = false;
    }

    /// <summary>
    /// Drop runs Interact and re-enables eating; pick-up unsnaps from the mic, stops the point's
    /// sound and disables eating; fall start stores the landing height.
    /// </summary>
    private void RegisterEventHandlers() {
        draggable = GetComponent<Draggable>();
        if (draggable) {
            draggable.OnDroppedEvent += Interact;
            draggable.OnPickedUpEvent += UnsnapFromMic;
            draggable.OnPickedUpEvent += StopInteractingWithPoint;
            draggable.OnDroppedEvent += MarkAsCanConsumeEdibles;
            draggable.OnPickedUpEvent += MarkAsCannotConsumeEdibles;
            draggable.OnFallStartEvent += OnFallStart;
        }
    }

    private void DeregisterEventHandlers() {
        draggable = GetComponent<Draggable>();
        if (draggable) {
            draggable.OnDroppedEvent -= Interact;
            draggable.OnPickedUpEvent -= UnsnapFromMic;
            draggable.OnPickedUpEvent -= StopInteractingWithPoint;
            draggable.OnDroppedEvent -= MarkAsCanConsumeEdibles;
            draggable.OnPickedUpEvent -= MarkAsCannotConsumeEdibles;
            draggable.OnFallStartEvent -= OnFallStart;
        }
    }

    private void OnDrawGizmosSelected() {
        // Editor view of the proximity radius used by CharacterList.FindNearbyCharacter.
        Gizmos.color = proximityThresholdGizmoColor;
        Gizmos.DrawWireSphere(transform.position, characterProximityThreshold);
    }
}
