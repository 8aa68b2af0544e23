namespace SimpleJSON
{
    /// <summary>
    /// The first byte Serialize writes for each node, telling its kind.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2
    }
}
