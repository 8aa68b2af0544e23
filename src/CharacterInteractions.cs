using UnityEngine;

/// <summary>
/// The character interaction table imported from a spreadsheet (CharacterInteractionsAsset.asset),
/// one row per ordered pair of characters.
/// </summary>
public class CharacterInteractions : ScriptableObject
{
    public CharacterInteractionsData[] dataArray;
}
