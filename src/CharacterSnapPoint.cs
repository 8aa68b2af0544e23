/*
 * Sits on a character and moves its snapped objects to the selected sorting layer while the
 * character is picked up, and back to the characters layer when it is dropped. It finds its
 * character before the base Awake runs and snaps objects without lerping.
 */
using UnityEngine;

// A snap point that sits on a character
public class CharacterSnapPoint : SnapPoint {
    protected Character character;

    protected override void Awake() {
        // Set before base.Awake; RegisterEventHandlers below reads character and needs it to be
        // non-null.
        character = GetComponentInParent<Character>();
        shouldLerpSnappables = false;
        base.Awake();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    protected override void RegisterEventHandlers() {
        base.RegisterEventHandlers();
        var draggable = character.GetComponent<Draggable>();
        if (draggable) {
            draggable.OnPickedUpEvent += SetDraggedLayer;
            draggable.OnDroppedEvent += ResetToCharacterLayer;
        }
    }

    protected override void DeregisterEventHandlers() {
        base.DeregisterEventHandlers();
        var draggable = character.GetComponent<Draggable>();
        if (draggable) {
            draggable.OnPickedUpEvent -= SetDraggedLayer;
            draggable.OnDroppedEvent -= ResetToCharacterLayer;
        }
    }

    protected virtual void SetDraggedLayer() {
        SetSortingLayerOnSnappables(World.SelectedSortingLayer);
    }

    protected virtual void ResetToCharacterLayer() {
        SetSortingLayerOnSnappables(World.CharactersSortingLayer);
    }

    public override void Snap(Snappable snappable) {
        base.Snap(snappable);

        // A newly snapped object takes the characters layer at once, matching a character that is
        // not being dragged.
        ResetToCharacterLayer();
    }
}
