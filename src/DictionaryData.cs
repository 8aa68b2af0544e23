using System;
using System.Collections.Generic;

/// <summary>
/// A string to string dictionary kept as an array of pairs, which Unity can serialize.
/// </summary>
[Serializable]
public class DictionaryData
{
    public KeyValuePairData[] serializedKVArray = new KeyValuePairData[0];

    /// <summary>
    /// A repeated key throws, as Dictionary.Add does.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (KeyValuePairData kv in serializedKVArray)
        {
            dictionary.Add(kv.Key, kv.Value);
        }
        return dictionary;
    }
}
