/*
 * Asset holding a service name and per-platform keys, with a switch that makes both key getters
 * return the test keys instead. The service name is the same in both modes.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu]
public class PlatformKeys : ScriptableObject
{
    [SerializeField]
    private string serviceName;

    [SerializeField]
    private string iOSKey;

    [SerializeField]
    private string androidKey;

    [SerializeField]
    private bool shouldUseTestAccounts;

    [SerializeField]
    private string testIOSKey;

    [SerializeField]
    private string testAndroidKey;

    public string GetServiceName()
    {
        return serviceName;
    }

    /// <summary>
    /// Reads shouldUseTestAccounts on every call, so toggling it on the asset changes the result
    /// immediately.
    /// </summary>
    public string GetiOSKey()
    {
        if (shouldUseTestAccounts)
            return testIOSKey;
        else
            return iOSKey;
    }

    public string GetAndroidKey()
    {
        if (shouldUseTestAccounts)
            return testAndroidKey;
        else
            return androidKey;
    }

    public bool IsInTestMode()
    {
        return shouldUseTestAccounts;
    }
}
