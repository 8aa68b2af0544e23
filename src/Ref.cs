/*
 * Gives a component a persistent alphanumeric id of 16 characters and creates one on Awake if none
 * is stored. Deserialize replaces the id and registers this component under it in a RefDictionary.
 */
using UnityEngine;

public class Ref : MonoBehaviour
{
    private const int ID_LENGTH = 16;

    [SerializeField]
    [ReadOnly]
    private string id;

    private void Awake()
    {
        EnsureID();
    }

    private bool HasID()
    {
        return id.Length > 0;
    }

    private void CreateID()
    {
        id = ID.GenerateAlphanumeric(ID_LENGTH);
    }

    public string GetID()
    {
        return id;
    }

    public void EnsureID()
    {
        // An existing id is never replaced here.
        if (!HasID())
        {
            CreateID();
        }
    }

    public RefData Serialize()
    {
        return new RefData(id);
    }

    public void Deserialize(RefData data, RefDictionary refDictionary)
    {
        id = data.id;
        refDictionary.Register(id, this);
    }
}
