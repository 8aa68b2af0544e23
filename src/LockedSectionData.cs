/*
 * Saved locked section holding a list of item reference ids; name is excluded from serialization.
 */
using System.Collections.Generic;
using MessagePack;

[MessagePackObject(false)]
public class LockedSectionData
{
    [IgnoreMember]
    public string name;

    [Key(0)]
    public List<string> itemsRefs;

    public LockedSectionData()
    {
        itemsRefs = new List<string>();
    }
}
