using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In the global namespace so the extension is seen without a using.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Shuffles the list in place (Fisher-Yates), drawing from UnityEngine.Random.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }
}
