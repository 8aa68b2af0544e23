/*
 * Plays the puzzle scenes through taps and drags at world positions. These are the hidden objects
 * in janet_scene_2, the jigsaw in "puzzle" and the 4x4 sliding puzzle. At turns positions into "x
 * y" command text, and Listed, DragHome and Grid read each scene's state back from its images and
 * transforms. The jigsaw and sliding tests wait first so the scatter and shuffle are over before
 * input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzlesTests
{
    /// <summary>
    /// The invariant culture keeps a decimal point in the command: (1.5, -0.25) becomes "1.5 -0.25"
    /// even under a culture that writes commas.
    /// </summary>
    static string At(Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);

    static Image[] Listed(Harness h)
    {
        var list = h.Find("ObjectList").transform;
        // Entries are read in sibling order, and each entry's sprite name is used as the name of
        // the scene object it stands for.
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<Image>()).ToArray();
    }

    static void TapObject(Harness h, string name) => h.Run("tap " + At(h.Find(name).transform.position));

    [Fact]
    public void HiddenObjectsDrawFiveDistinctIncludingTheMandatoryOneGreyed()
    {
        using var h = new Harness("janet_scene_2");
        // Four reloads give five separate random draws. Each draw must list five different
        // objects, include object_6, and show every entry in half-alpha black until it is found.
        for (int round = 0; round < 5; round++)
        {
            if (round > 0) h.Run("load janet_scene_2");
            var names = Listed(h).Select(i => i.sprite.name).ToList();
            Assert.Equal(5, names.Distinct().Count());
            Assert.Contains("object_6", names);
            Assert.All(Listed(h), i => Assert.Equal(new Color(0, 0, 0, 0.5f), i.color));
        }
    }

    [Fact]
    public void TappingListedObjectsFindsThemAndAllFoundEnablesNext()
    {
        using var h = new Harness("janet_scene_2");
        var listed = Listed(h).Select(i => i.sprite.name).ToList();
        // Takes the lowest-numbered object of object_0 to object_9 that is not listed, so tapping
        // it must change nothing.
        string unlisted = Enumerable.Range(0, 10).Select(i => "object_" + i).First(n => !listed.Contains(n));

        TapObject(h, unlisted);
        h.Run("wait 1.5");
        Assert.NotNull(h.Find(unlisted));
        Assert.All(Listed(h), i => Assert.Equal(0.5f, i.color.a));

        TapObject(h, listed[0]);
        Assert.True(h.Find("FoundEffect").activeSelf);
        h.Run("wait 1.5");
        Assert.Null(h.Find(listed[0]));
        // A found object is removed after the 1.5 s effect and its entry turns white. Next stays
        // off until all five entries are found.
        Assert.Equal(Color.white, Listed(h)[0].color);
        Assert.False(h.Find("NextButton").GetComponent<Button>().interactable);

        foreach (var name in listed.Skip(1)) TapObject(h, name);
        Assert.True(h.Find("NextButton").GetComponent<Button>().interactable);
        Assert.Null(h.Find("HintButton"));
    }

    // Janet's quest: the dialog's objective loads the hidden objects, and their Next the camera intro.
    [Fact]
    public void JanetsDialogLeadsToTheHiddenObjectsAndTheirNextToTheCameraIntro()
    {
        using var h = new Harness("janet_scene_1");
        h.Run("wait 12");
        for (int i = 0; i < 4; i++) h.Run("click Next", "wait 3");
        h.Run("click Next", "wait 2.6");
        Assert.Equal("janet_scene_2", Host.ActiveScene);
        foreach (var name in Listed(h).Select(i => i.sprite.name).ToList()) TapObject(h, name);
        h.Run("click NextButton", "click ObjectiveNextButton", "wait 3");
        Assert.Equal("janet_scene_3", Host.ActiveScene);
    }

    [Fact]
    public void HintRechargesThenMarksAnUnfoundObject()
    {
        using var h = new Harness("janet_scene_2");
        var hint = h.Find("HintButton").GetComponent<Button>();
        var listed = Listed(h).Select(i => i.sprite.name).ToList();
        TapObject(h, listed[0]);
        h.Run("wait 2");
        Assert.False(hint.interactable);
        // Two seconds after a find, the hint is still recharging with its mask between 0.5 and
        // 0.65 full; 3.2 s more lets the click through.
        Assert.InRange(h.Find("HintMask").GetComponent<Image>().fillAmount, 0.5f, 0.65f);

        h.Run("wait 3.2", "click HintButton");
        Assert.False(hint.interactable);
        var spot = h.Find("HintEffect").transform.position;
        var marked = Enumerable.Range(0, 10).Select(i => h.Find("object_" + i))
            .First(o => o != null && (o.transform.position - spot).magnitude < 0.01f).name;
        Assert.Contains(marked, listed.Skip(1));

        h.Run("wait 3.1");
        Assert.Null(h.Find("HintEffect"));
    }

    /// <summary>
    /// Home positions of piece_0 to piece_5, listed top to bottom: the left column first, then the
    /// right.
    /// </summary>
    static Vector3[] Homes = { new(-0.6f, 1.2f), new(-0.6f, 0), new(-0.6f, -1.2f), new(0.6f, 1.2f), new(0.6f, 0), new(0.6f, -1.2f) };

    // Later pieces lie on top of earlier ones, so the highest unplaced piece of a side is always the one picked.
    static void DragHome(Harness h, int piece) =>
        h.Run("drag " + At(h.Find("piece_" + piece).transform.position) + " " + At(Homes[piece]), "wait 0.5");

    [Fact]
    public void JigsawPieceSnapsNearHomeAndReturnsFromElsewhere()
    {
        using var h = new Harness("puzzle");
        h.Run("wait 3");
        var piece = h.Find("piece_5").transform;
        var scatter = piece.position;
        // A drop at (0, 4), away from home, sends the piece back to its scatter spot. A drop at
        // home snaps it and disables its collider, so a later drag leaves it there.
        Assert.True(scatter.x > 5f);

        h.Run("drag " + At(scatter) + " 0 4", "wait 0.5");
        Near(scatter, piece.position);

        DragHome(h, 5);
        Near(Homes[5], piece.position);
        Assert.False(piece.GetComponent<BoxCollider2D>().enabled);

        h.Run("drag " + At(Homes[5]) + " 3 3", "wait 0.5");
        Near(Homes[5], piece.position);
    }

    // A drag before the scatter leaves the picture as it is.
    [Fact]
    public void JigsawIgnoresDragsBeforeTheScatter()
    {
        using var h = new Harness("puzzle");
        h.Run("wait 0.5", "drag " + At(Homes[0]) + " 3 3", "wait 0.5");
        Near(Homes[0], h.Find("piece_0").transform.position);
        Assert.DoesNotContain("Exception", h.Log.ToString());
    }

    [Fact]
    public void JigsawAllPlacedShowsPictureThenDialogAndEnding()
    {
        using var h = new Harness("puzzle");
        h.Run("wait 3");
        // Pieces 5 down to 1 leave the board in place. Only placing piece_0 removes it and shows
        // the hint panel, and the dialog and ending follow 2 s later.
        for (int i = 5; i > 0; i--) DragHome(h, i);
        Assert.NotNull(h.Find("Board"));
        DragHome(h, 0);
        Assert.Null(h.Find("Board"));
        Assert.NotNull(h.Find("HintPanel"));

        h.Run("wait 2");
        Assert.NotNull(h.Find("DialogPanel"));
        Assert.NotNull(h.Find("QuestEnding"));
        Assert.Null(h.Find("HintButton"));
    }

    // Grid cell (column, row) of each tile, rows counted down from the top.
    static Dictionary<(int, int), Transform> Grid(Harness h)
    {
        var grid = h.Find("SlidingPuzzle").transform;
        var cells = new Dictionary<(int, int), Transform>();
        for (int i = 0; i < grid.childCount; i++)
        {
            var t = grid.GetChild(i);
            // Cells are 1.33 apart with the top-left cell at (-2, 2). For example, x -2 gives
            // column 0, x 1.99 gives column 3 and y -1.99 gives row 3. A tile more than 0.01 off a
            // cell, such as one mid-slide, fails the assert.
            float c = (t.position.x + 2) / 1.33f, r = (2 - t.position.y) / 1.33f;
            Assert.True(Math.Abs(c - MathF.Round(c)) < 0.01f && Math.Abs(r - MathF.Round(r)) < 0.01f);
            cells.Add(((int)MathF.Round(c), (int)MathF.Round(r)), t);
        }
        return cells;
    }

    [Fact]
    public void SlidingShuffleLeavesFifteenTilesOnTheGridWithOneGap()
    {
        using var h = new Harness("sliding_puzzle");
        h.Run("wait 2");
        var cells = Grid(h);
        Assert.Equal(15, cells.Count);
        Assert.All(cells.Keys, k => Assert.InRange(k.Item1, 0, 3));
        Assert.All(cells.Keys, k => Assert.InRange(k.Item2, 0, 3));
        // Row by row the tiles are no longer in their built order (0..14).
        var order = cells.OrderBy(c => c.Key.Item2).ThenBy(c => c.Key.Item1).Select(c => c.Value.GetComponent<PuzzleTile>().TileNumber);
        Assert.NotEqual(Enumerable.Range(0, 15), order);
    }

    [Fact]
    public void SlidingOnlyTilesBesideTheGapMove()
    {
        using var h = new Harness("sliding_puzzle");
        h.Run("wait 2");
        var cells = Grid(h);
        // The gap is the one cell of the sixteen without a tile. Beside accepts cells one step
        // away by column or row, not diagonally.
        var gap = (from c in Enumerable.Range(0, 4) from r in Enumerable.Range(0, 4) select (c, r)).Single(k => !cells.ContainsKey(k));
        bool Beside((int c, int r) k) => Math.Abs(k.c - gap.c) + Math.Abs(k.r - gap.r) == 1;

        // Includes the tile at the other end of the row, one slot index away from a gap at the edge.
        foreach (var cell in cells.Keys.Where(k => !Beside(k))) h.Run("tap " + At(cells[cell].position), "wait 0.2");
        // Each tap on a tile not beside the gap must leave every cell holding the same Transform.
        Assert.Equal(cells, Grid(h));

        var mover = cells.Keys.First(Beside);
        h.Run("tap " + At(cells[mover].position), "wait 0.3");
        var after = Grid(h);
        // The moved tile's Transform now sits in the old gap, and its own former cell has become
        // the gap.
        Assert.Same(cells[mover], after[gap]);
        Assert.False(after.ContainsKey(mover));
    }

    // A tap on the tile the shuffle slides into the gap (the cell the moving tile left) is ignored, so no
    // two tiles meet in one cell.
    [Fact]
    public void SlidingIgnoresTapsDuringTheShuffle()
    {
        using var h = new Harness("sliding_puzzle");
        var grid = h.Find("SlidingPuzzle").transform;
        var tiles = Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).ToList();
        bool Off(float cell) => Math.Abs(cell - MathF.Round(cell)) > 0.01f;
        Transform moving = null;
        while (moving == null)
        {
            h.Run("wait 0.0167");
            // Polls frame by frame, about 1/60 s each, until some tile is off the grid, which
            // means a shuffle slide is under way.
            moving = tiles.FirstOrDefault(t => Off((t.position.x + 2) / 1.33f) || Off((2 - t.position.y) / 1.33f));
        }
        int left = moving.GetComponent<PuzzleTile>().SlotId;
        // The slot becomes column left % 4 and row left / 4. For example, slot 6 gives column 2,
        // row 1, which is tapped at (0.66, 0.67).
        h.Run("tap " + At(new Vector3(-2 + 1.33f * (left % 4), 2 - 1.33f * (left / 4))));
        for (int i = 0; i < 6; i++)
        {
            h.Run("wait 0.0167");
            // For six frames no two tiles may be within one unit of each other. With cells 1.33
            // apart, that rules out two tiles sharing a cell.
            Assert.DoesNotContain(tiles, a => tiles.Any(b => a != b && (a.position - b.position).magnitude < 1));
        }
    }
}
