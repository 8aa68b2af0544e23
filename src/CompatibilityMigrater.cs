/*
 * On Awake, writes true to storage for each key in androidKeysToSetTrue, whatever value was stored
 * before.
 */
using Utility;
using UnityEngine;

public class CompatibilityMigrater : MonoBehaviour {


    [SerializeField] private string[] androidKeysToSetTrue;
    [SerializeField] private string[] iOSKeysToSetTrue;


    private void Awake()
    {
        foreach(var key in androidKeysToSetTrue)
        {
            StorageHelper.SetBool(key, true);
        }
    }
}
