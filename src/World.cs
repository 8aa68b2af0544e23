/*
 * Static scene settings filled in once by Initialize: floor and surface masks with their layer
 * indices, the primary audio player, and the world bounds. It also names the sorting layers and
 * orders, and exposes the bounds' edges. CalculateZIndexForY maps a y position linearly onto a
 * depth between the bounds' z values. Until Initialize runs, every value is a default.
 */
using UnityEngine;

public static class World {
    // Configured during initialization.
    public static LayerMask FloorLayerMask {get; private set;}
    public static LayerMask SurfaceLayerMask {get; private set;}
    public static int FloorLayer {get; private set;}
    public static int SurfaceLayer {get; private set;}
    public static AudioPlayer PrimaryAudioPlayer { get; private set; }
    public static Vector3 MinBounds { get; private set; }
    public static Vector3 MaxBounds { get; private set; }

    #region Sorting Order Data
    /// <summary>
    /// Depth units per unit of height, set by Initialize.
    /// </summary>
    private static float zIndexTransformFactor;
    private const int DEFAULT_SORTING_ORDER = 0;
    private const int SELECTED_SORTING_ORDER = 10;

    private const string STATIC_BG_SORTING_LAYER = "StaticBackground";
    private const string FOREGROUND_SORTING_LAYER = "Foreground";
    private const string CHARACTERS_SORTING_LAYER = "Characters";
    private const string SELECTED_SORTING_LAYER = "Dragged";
    private const string ACTIVE_MIC_SORTING_LAYER = "Active Mic";
    private const string HELD_SORTING_LAYER = "Held Object";
    private const string DRAGGED_HELD_SORTING_LAYER = "Dragged Held Object";
    public static int DefaultSortingOrder { get {return DEFAULT_SORTING_ORDER; }}
    public static string StaticBGSortingLayer { get {return STATIC_BG_SORTING_LAYER; }}
    public static string ForegroundSortingLayer { get {return FOREGROUND_SORTING_LAYER; }}
    public static string CharactersSortingLayer { get {return CHARACTERS_SORTING_LAYER; }}
    public static int SelectedSortingOrder { get {return SELECTED_SORTING_ORDER; }}
    public static string SelectedSortingLayer { get {return SELECTED_SORTING_LAYER; }}
    public static string ActiveMicSortingLayer { get {return ACTIVE_MIC_SORTING_LAYER; }}
    public static string HeldObjectSortingLayer { get {return HELD_SORTING_LAYER; }}
    public static string DraggedHeldObjectSortingLayer { get {return DRAGGED_HELD_SORTING_LAYER; }}
    #endregion

    public static void Initialize (LayerMask floorsLayerMask, LayerMask surfacesLayerMask, AudioPlayer audioPlayer, Vector3 minBounds, Vector3 maxBounds) {
        FloorLayerMask = floorsLayerMask;
        SurfaceLayerMask = surfacesLayerMask;
        
        FloorLayer = LayerMaskExtensions.MaskToLayer(FloorLayerMask);
        SurfaceLayer = LayerMaskExtensions.MaskToLayer(SurfaceLayerMask);

        PrimaryAudioPlayer = audioPlayer;

        MinBounds = minBounds;
        MaxBounds = maxBounds;

        var zLength = Mathf.Abs (MaxBounds.z - MinBounds.z);
        var yLength = Mathf.Abs (MaxBounds.y - MinBounds.y);
        // Example: z from -3 to 4 and y from -5 to 5 gives 7 / 10 = 0.7. If both y bounds are
        // equal, the division is by zero.
        zIndexTransformFactor = zLength / yLength;
    }

    public static float CalculateZIndexForY (float y) {
        // With that example, y = 0 gives 5 * 0.7 - 3 = 0.5, and higher objects get a larger z. The
        // absolute value makes a y below MinBounds.y map as if it were that far above.
        return (Mathf.Abs (y - MinBounds.y)) * zIndexTransformFactor + MinBounds.z;
    }

    /// <summary>
    /// These edges come straight from the bounds; PositionLimits.Create builds its limits from
    /// them.
    /// </summary>
    public static float GetBottomOfTheWorld () => MinBounds.y;
    public static float GetTopOfTheWorld () => MaxBounds.y;
    public static float GetWorldLeftEdge () => MinBounds.x;
    public static float GetWorldRightEdge () => MaxBounds.x;
}
