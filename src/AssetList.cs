using UnityEngine;

/// <summary>
/// The asset list generated from Airtable (AssetList.asset) for the editor tooling.
/// </summary>
public class AssetList : ScriptableObject
{
}
