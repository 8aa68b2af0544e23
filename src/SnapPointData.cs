/*
 * Saved snap point holding the ids of snapped items and nested child snap points keyed by string;
 * name is excluded from serialization.
 */
using System;
using System.Collections.Generic;
using MessagePack;

[MessagePackObject(false)]
public class SnapPointData
{
    [IgnoreMember]
    public string name;

    [Key(0)]
    public List<string> snappablesRefs;

    [Key(1)]
    public Dictionary<string, SnapPointData> snapPointMap;

    /// <summary>
    /// Builds text such as "snappables:[a,b] contains:['k': 'n']", printing each child's name
    /// rather than its contents. A part whose collection is null or empty is left out, which gives
    /// an empty string when both are.
    /// </summary>
    public override string ToString()
    {
        string s = string.Empty;

        if(snappablesRefs != null && snappablesRefs.Count > 0)
        {
            s = String.Format("snappables:[{0}]", string.Join(",", snappablesRefs.ToArray()));
        }

        if (snapPointMap != null && snapPointMap.Count > 0)
        {
            if (s.Length > 0)
                s += " ";

            List<string> arrayList = new List<string>();

            foreach (KeyValuePair<string, SnapPointData> entry in snapPointMap)
            {
                var key = entry.Key;
                var val = entry.Value.name;
                arrayList.Add(String.Format("'{0}': '{1}'", key, val));
            }

            s = String.Format("{0}contains:[{1}]", s, string.Join(", ", arrayList.ToArray()));
        }

        return s;
    }
}
