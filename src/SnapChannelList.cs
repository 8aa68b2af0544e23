using UnityEngine;

/// <summary>
/// The list of SnapChannel assets generated from Airtable (SnapChannelList.asset) for the editor
/// tooling.
/// </summary>
public class SnapChannelList : ScriptableObject
{
}
