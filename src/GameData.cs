/*
 * Root save record: a list of scene objects, locked sections keyed by name, and a version string,
 * all serialized by MessagePack under fixed integer keys. Both constructors start with empty
 * collections, so Add works right after construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MessagePack;

[MessagePackObject(false)]
public class GameData
{
    [Key(0)]
    public List<BaseData> objects;

    // [locked section name/Id : list of 'BaseData.refData.set' on unlock]
    [Key(1)]
    public Dictionary<string, LockedSectionData> lockedSections;

    [Key(2)]
    public string version;

    public GameData()
    {
        this.objects = new List<BaseData>();
        this.version = "X.X.X";
        this.lockedSections = new Dictionary<string, LockedSectionData>();
    }

    public GameData(string version)
    {
        this.objects = new List<BaseData>();
        this.version = version;
        this.lockedSections = new Dictionary<string, LockedSectionData>();
    }

    public void Add(BaseData data)
    {
        objects.Add(data);
    }
    
    public override string ToString()
    {
        StringBuilder s = new StringBuilder("Version:");
        s.Append(version + "\n");

        foreach (BaseData datum in objects)
        {
            s.Append(String.Format("{0}\n", datum.ToString()));
        }

        return s.ToString();
    }

    /// <summary>
    /// Parses the version string with System.Version and returns null instead of throwing when it
    /// cannot be parsed, so "1.2.3" yields 1.2.3 while the default "X.X.X" yields null.
    /// </summary>
    public Version GetVersion()
    {
        Version gameVersion = null;

        try
        {
            gameVersion = new Version(version);
        }
        catch (Exception)
        {
            gameVersion = null;
        }

        return gameVersion;
    }
}
