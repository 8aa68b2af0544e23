/*
 * Saved generator state holding an unsigned numLeft counter, with a ToString for logs.
 */
using MessagePack;

[MessagePackObject(false)]
public class GeneratorData
{
    [Key(0)]
    public uint numLeft;

    public override string ToString()
    {
        return string.Format("[numLeft: {0}]", numLeft);
    }
}
