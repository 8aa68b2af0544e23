using UnityEngine;

/// <summary>
/// Tile view holding its sprite, sprite index and current board slot.
/// </summary>
public class PuzzleTile : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _bg; 

    public int TileNumber { get; set; }
    public int SlotId {get;set;}

    public void SetSprite(Sprite sprite)
    {
        _bg.sprite = sprite;
    }
}
