using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of T components on this GameObject. It starts with the ones already there, hands out a
/// free one (adding a new component when none is free) and takes it back on Retire.
/// </summary>
public class ObjectPool<T> : MonoBehaviour where T : Component
{
    public delegate void OnRetiredEventHandler(T item);
    /// <summary>
    /// Raised when an item goes back to the pool, so whoever held it can drop its reference.
    /// </summary>
    public event OnRetiredEventHandler OnRetiredEvent;

    private List<T> available = new List<T>();

    protected virtual void Awake()
    {
        available.AddRange(GetComponents<T>());
    }

    public virtual T GetNextAvailable()
    {
        T item;
        if (available.Count > 0)
        {
            item = available[0];
            available.RemoveAt(0);
        }
        else
        {
            item = gameObject.AddComponent<T>();
        }

        return item;
    }

    protected void Retire(T item)
    {
        available.Add(item);

        if (OnRetiredEvent != null)
        {
            OnRetiredEvent(item);
        }
    }
}
