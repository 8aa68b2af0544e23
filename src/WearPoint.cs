/*
 * A CharacterSnapPoint that also dresses the character: snapping a Snappable calls character.Wear,
 * and unsnapping it calls TakeOffWearable.
 */
using UnityEngine;

public class WearPoint : CharacterSnapPoint {
    [Tooltip("The Character will attempt to play an animation triggered by 'OnWear{wearableName}'. For example, if the 'wearableName' is 'Hat', it will trigger 'OnWearHat'.")]
    [SerializeField]
    private string wearableName;

    public override void Snap(Snappable snappable) {
        base.Snap(snappable);
        // Wear runs after base.Snap even if the base returned early without snapping.
        character.Wear(snappable, this);
    }

    public override void Unsnap(Snappable snappable) {
        base.Unsnap(snappable);
        character.TakeOffWearable(snappable);
    }

    public string GetName() {
        return wearableName;
    }
}
