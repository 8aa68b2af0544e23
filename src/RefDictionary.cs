/*
 * Registry from string ids to Ref objects, whose lookups return null or default for unknown ids
 * instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefDictionary
{
    private Dictionary<string, Ref> _dictionary;

    public RefDictionary()
    {
        _dictionary = new Dictionary<string, Ref>();
    }

    /// <summary>
    /// Returns false and keeps the existing entry when the id is already registered.
    /// </summary>
    public bool Register(string id, Ref _ref)
    {
        bool returnedSuccessfully = false;
        if(!_dictionary.ContainsKey(id))
        {
            _dictionary.Add(id, _ref);
            returnedSuccessfully = true;
        }

        return returnedSuccessfully;
    }

    public bool Deregister(string id)
    {
        bool returnedSuccessfully = false;
        if(_dictionary.ContainsKey(id))
        {
            _dictionary.Remove(id);
            returnedSuccessfully = true;
        }
        return returnedSuccessfully;
    }

    public int Count
    {
        get { return _dictionary.Count; }
    }

    public Ref Get(string _id)
    {
        if (!_dictionary.ContainsKey(_id)) return null;

        return _dictionary[_id];
    }

    public GameObject GetGameObject(string _id)
    {
        if (!_dictionary.ContainsKey(_id)) return null;

        return _dictionary[_id].gameObject;
    }

    /// <summary>
    /// For an unknown id this returns default(T), which is null for reference types; otherwise it
    /// delegates to the stored Ref's GetComponent.
    /// </summary>
    public T GetComponent<T>(string _id)
    {
        if (!_dictionary.ContainsKey(_id)) return default(T);

        return _dictionary[_id].GetComponent<T>();
    }
}
