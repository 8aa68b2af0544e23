/*
 * Serializable pair of a size, fixed after construction, and a start index that can change.
 */
using UnityEngine;

[System.Serializable]
public class Bandwidth
{
    public int size
    {
        get;
        private set;
    }
    public int startIndex
    {
        get;
        set;
    }

    public Bandwidth(int size, int startIndex)
    {
        this.size = size;
        this.startIndex = startIndex;
    }
}
