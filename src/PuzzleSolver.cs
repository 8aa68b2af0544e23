/*
 * Builds and runs a sliding-tile puzzle on an n×n grid with one empty slot at a random place.
 * Start places a tile on every other slot, then SuffleTile makes 15–24 random legal moves. Each
 * move is animated, and the next one starts from the tween's completion callback. Taps move a tile
 * into the empty slot when it is an orthogonal neighbour. _slotIndex, _emptySlotIndex and
 * _prevSlothIndex are the shared board state that every move updates.
 */
using System.Collections.Generic;
using DG.Tweening;
using Lean.Touch;
using UnityEngine;

public class PuzzleSolver : MonoBehaviour
{
    [SerializeField]
    private Sprite[]    _bgSpriteList;
    [SerializeField]
    private GameObject  _tilePrefab;
    [SerializeField]
    private int         noOfRowOrColumn = 4;
    [SerializeField]
    private float       blockSize = 1.33f;

    /// <summary>
    /// Board by slot number (row × n + column), null at the empty slot; replaced in Start with an
    /// n×n array.
    /// </summary>
    private PuzzleTile[]  _slotIndex = new PuzzleTile[9];
    private int _emptySlotIndex = -1;
    /// <summary>
    /// Slot that was empty before the last move; the shuffle uses it to avoid undoing that move at
    /// once.
    /// </summary>
    private int _prevSlothIndex = -1;

    /// <summary>
    /// True from SuffleTile until RecursiveMove runs out of moves; taps are ignored meanwhile.
    /// </summary>
    private bool isSuffling;

    public Vector3 STARTING_POINT = new Vector3(-1,1,0);

    private void OnEnable()
    {
        LeanTouch.OnFingerTap += OnFingerTap;
    }
    private void OnDisable()
    {
        LeanTouch.OnFingerTap -= OnFingerTap;
    }

    private void Start()
    {
        // Integer division happens before the float conversion: n = 4 gives 2, n = 3 gives 1.
        float halfGrid = noOfRowOrColumn / 2;
        STARTING_POINT = new Vector3(-halfGrid, halfGrid, 0);

        int spriteIndex = 0;
        GameObject go = null;
        PuzzleTile pt = null;

        int totalBlock = noOfRowOrColumn * noOfRowOrColumn;
        // _bgSpriteList needs at least n×n − 1 sprites, because every slot except this one takes
        // the next sprite.
        _emptySlotIndex = Random.Range(0, totalBlock);
        _slotIndex = new PuzzleTile[totalBlock];

        for (int i = 0; i < totalBlock; i++)
        {
            if (i == _emptySlotIndex)
            {
                continue;
            }

            go = Instantiate(_tilePrefab);
            // Column i % n goes right and row i / n goes down. Example with n = 4, blockSize 1.33:
            // slot 6 is column 2, row 1, at (−2, 2) + (2, −1) × 1.33 = (0.66, 0.67).
            go.transform.position = STARTING_POINT + (Vector3.right * (i % noOfRowOrColumn) - Vector3.up * (i / noOfRowOrColumn)) * blockSize;
            go.transform.SetParent(transform);
            pt = go.GetComponent<PuzzleTile>();
            pt.SetSprite(_bgSpriteList[spriteIndex]);
            // TileNumber is the sprite index, which differs from the slot number for slots after
            // the empty one.
            pt.TileNumber   = spriteIndex;
            _slotIndex[i]   = pt;
            pt.SlotId       = i;
            spriteIndex++;
        }

        SuffleTile();
    }

    private void SuffleTile()
    {
        if(isSuffling) return;

        // Random.Range with integers excludes the upper bound, so 15 to 24 moves.
        int totalMove = Random.Range(15, 25);
        isSuffling = true;

        RecursiveMove(totalMove);
    }

    private void OnFingerTap(LeanFinger finger)
    {
        Vector3 point = Camera.main.ScreenToWorldPoint(finger.ScreenPosition);
        // A zero-length raycast on the Tile layer works as a point test at the tapped world
        // position.
        RaycastHit2D hit = Physics2D.Raycast(point, Vector2.zero, 0.0f, 1<<LayerMask.NameToLayer("Tile"));
        if(hit && !isSuffling)
        {
            PuzzleTile puzzleTile = hit.collider.GetComponent<PuzzleTile>();
            List<int> possibleTile= GetPossibleTiles(true);

            for (int i = 0; i < possibleTile.Count; i++)
            {
                if(possibleTile[i] > -1 && possibleTile[i] == puzzleTile.SlotId)
                {
                    // World position of the empty slot, which the tapped tile moves into.
                    Vector3 newPos = STARTING_POINT + (Vector3.right * (_emptySlotIndex % noOfRowOrColumn) - Vector3.up * (_emptySlotIndex / noOfRowOrColumn)) * blockSize;
                    _prevSlothIndex = _emptySlotIndex;
                    // The tile and the empty slot swap: the empty slot takes the tile's old slot,
                    // and the tile takes the old empty slot.
                    _emptySlotIndex = puzzleTile.SlotId;

                    _slotIndex[_prevSlothIndex] = puzzleTile;
                    _slotIndex[_emptySlotIndex] = null;
                    puzzleTile.SlotId = _prevSlothIndex;
                    // The board state is already updated, so a tap during this 0.125 s tween sees
                    // the new layout.
                    puzzleTile.transform.DOMove(newPos, 0.125f);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns the slots orthogonally next to the empty one; a tile in any of them may slide in.
    /// Horizontal neighbours are checked against the column so they never wrap to another row.
    /// Example, n = 4, empty slot 5 (column 1, row 1): 6, 4, 9, 1. With addPreviousTile false,
    /// _prevSlothIndex is dropped from the list.
    /// </summary>
    private List<int> GetPossibleTiles(bool addPreviousTile = true)
    {
        int x = _emptySlotIndex % noOfRowOrColumn;
        int y = _emptySlotIndex / noOfRowOrColumn;
        List<int> list = new List<int>();

        if(x == 0)
        {
            if(addPreviousTile || (_emptySlotIndex + 1) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex + 1);
            }
        }
        else if(x == noOfRowOrColumn - 1)
        {
            if(addPreviousTile || (_emptySlotIndex - 1) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex - 1);
            }
        }
        else
        {
            if(addPreviousTile || (_emptySlotIndex + 1) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex + 1);
            }
            if(addPreviousTile || (_emptySlotIndex - 1) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex - 1);
            }
        }

        if(y == 0)
        {
            if(addPreviousTile || (_emptySlotIndex + noOfRowOrColumn) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex + noOfRowOrColumn);
            }
        }
        else if(y == noOfRowOrColumn - 1)
        {
            if(addPreviousTile || (_emptySlotIndex - noOfRowOrColumn) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex - noOfRowOrColumn);
            }
        }
        else
        {
            if(addPreviousTile || (_emptySlotIndex + noOfRowOrColumn) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex + noOfRowOrColumn);
            }
            if(addPreviousTile || (_emptySlotIndex - noOfRowOrColumn) != _prevSlothIndex)
            {
                list.Add(_emptySlotIndex - noOfRowOrColumn);
            }
        }

        return list;
    }

    /// <summary>
    /// Each step tweens one random neighbour tile into the empty slot over 0.05 s. The board update
    /// and the next step run in the completion callback, so moves never overlap.
    /// </summary>
    private void RecursiveMove(int currentMoveIndex)
    {
        if(currentMoveIndex <= 0)
        {
            isSuffling = false;
            return;
        }

        List<int> possibleEmptyTileIndex = GetPossibleTiles(false);
        // The slot picked here holds the tile to move; after the move it becomes the new empty
        // slot.
        int possibleMoveTileIndex        = possibleEmptyTileIndex[Random.Range(0, possibleEmptyTileIndex.Count)];
        Vector3 newPos = STARTING_POINT + (Vector3.right * (_emptySlotIndex % noOfRowOrColumn) - Vector3.up * (_emptySlotIndex / noOfRowOrColumn)) * blockSize;

        PuzzleTile puzzleTile = _slotIndex[possibleMoveTileIndex];
        puzzleTile.transform.DOMove(newPos, 0.05f).OnComplete(() => 
        {
            _prevSlothIndex = _emptySlotIndex;
            _emptySlotIndex = puzzleTile.SlotId;
            _slotIndex[_prevSlothIndex] = puzzleTile;
            _slotIndex[_emptySlotIndex] = null;
            puzzleTile.SlotId = _prevSlothIndex;

            RecursiveMove(--currentMoveIndex);
        });
    }
}
