/*
 * Holds one saved scene object as a MessagePack record: a name, a 2D position, and optional
 * generator, snap-point and reference parts that stay null when absent.
 */
using System;
using System.Text;
using MessagePack;

[MessagePackObject(false)]
public class BaseData
{
    [Key(0)]
    public string name;

    [Key(1)]
    public float x;

    [Key(2)]
    public float y;

    [Key(3)]
    public GeneratorData generatorData;

    [Key(4)]
    public SnapPointData snapPointData;

    [Key(5)]
    public RefData refData;
    
    public override string ToString()
    {
        StringBuilder s = new StringBuilder();

        // Falls back to "-" when there is no reference, so name "oven" at (1, 2) prints "oven:-
        // [x:1, y:2]".
        string id = "-";

        if(refData != null)
        {
            id = refData.id;
        }

        s.Append(String.Format("{0}:{3} [x:{1}, y:{2}]", name, x, y, id));

        if (generatorData != null)
            s.Append(" " + generatorData.ToString());

        if (snapPointData != null)
            s.Append(" " + snapPointData.ToString());

        return s.ToString();
    }
}
