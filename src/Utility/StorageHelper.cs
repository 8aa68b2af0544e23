using UnityEngine;

namespace Utility
{
    /// <summary>
    /// Bools kept in PlayerPrefs as ints (1 for true, 0 for false). Nothing is written to disk until
    /// Save.
    /// </summary>
    public static class StorageHelper
    {
        public static bool GetBool(string key, bool defaultValue = false)
        {
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
