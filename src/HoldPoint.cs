/*
 * Hand snap point: after the base snap or unsnap, it makes the character hold or let go of the
 * object with that hand.
 */
using UnityEngine;

public class HoldPoint : CharacterSnapPoint {
    public enum Hand { Left, Right };

    [Tooltip("The Hand that this HoldPoint is placed on")]
    public Hand hand;

    public override void Snap(Snappable snappable) {
        base.Snap(snappable);
        character.HoldObject(snappable, hand);
    }

    public override void Unsnap(Snappable snappable) {
        base.Unsnap(snappable);
        character.LetGoOfObject(snappable, hand);
    }
}
