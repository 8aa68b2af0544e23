/*
 * Wraps a serialized list of Interaction entries so they can be enumerated, counted and fired
 * together; InvokeAll calls each entry's Invoke in list order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InteractionList : IEnumerable
{
    [SerializeField]
    private List<Interaction> interactions;

    public InteractionList()
    {
        // Starting with an empty list lets Count and InvokeAll work before anything is added.
        interactions = new List<Interaction>();
    }

    public IEnumerator GetEnumerator()
    {
        return interactions.GetEnumerator();
    }

    public int Count { get { return interactions.Count; } }

    public void InvokeAll()
    {
        foreach (Interaction interaction in interactions)
        {
            interaction.Invoke();
        }
    }
}
