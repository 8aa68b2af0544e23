/*
 * Stores one channel name as a Unity ScriptableObject asset.
 */
using UnityEngine;

public class SnapChannel : ScriptableObject 
{
    [SerializeField]
    public string channelName;
}
