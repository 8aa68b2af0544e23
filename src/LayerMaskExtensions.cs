using UnityEngine;

public static class LayerMaskExtensions
{
    /// <summary>
    /// The layer index of a one-bit mask, e.g. 256 gives 8. With several bits set it gives the
    /// lowest; an empty mask gives -1.
    /// </summary>
    public static int MaskToLayer(this LayerMask mask)
    {
        int bits = mask;
        for (int layer = 0; layer < 32; layer++)
        {
            if ((bits & (1 << layer)) != 0)
            {
                return layer;
            }
        }
        return -1;
    }
}
