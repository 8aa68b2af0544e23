/*
 * While another collider stays inside this trigger, any Edible on that object is passed to the
 * parent Character on each physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Mouth : MonoBehaviour
{
    private Character character;

    private void Awake()
    {
        character = GetComponentInParent<Character>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        Edible edible = collision.gameObject.GetComponent<Edible>();
        if (edible)
        {
            character.ConsumeEdible(edible);
        }
    }
}
