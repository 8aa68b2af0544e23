using System;

/// <summary>
/// One entry of DictionaryData.
/// </summary>
[Serializable]
public class KeyValuePairData
{
    public string Key;
    public string Value;
}
