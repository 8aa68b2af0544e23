/*
 * ResetStorage deletes each configured PlayerPrefs key; PlayerPrefs ignores keys that are not
 * stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorageReset : MonoBehaviour {
    [Tooltip("The PlayerPrefs keys to delete")]
    [SerializeField] private List<string> keysToDelete;

    public void ResetStorage () {
        foreach (var key in keysToDelete)
            PlayerPrefs.DeleteKey (key);
    }
}
