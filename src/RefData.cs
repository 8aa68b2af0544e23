/*
 * Saved reference holding a string id that is set through the constructor.
 */
using MessagePack;

[MessagePackObject(false)]
public class RefData
{
    [Key(0)]
    public string id;

    public RefData(string _id)
    {
        this.id = _id;
    }
}
