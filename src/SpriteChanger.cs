/*
 * Swaps the sprite on this object's SpriteRenderer among ten inspector slots, using no-argument
 * methods that can be bound to events, and can restore the starting sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteChanger : MonoBehaviour
{
    [SerializeField] private Sprite sprite01;
    [SerializeField] private Sprite sprite02;
    [SerializeField] private Sprite sprite03;
    [SerializeField] private Sprite sprite04;
    [SerializeField] private Sprite sprite05;
    [SerializeField] private Sprite sprite06;
    [SerializeField] private Sprite sprite07;
    [SerializeField] private Sprite sprite08;
    [SerializeField] private Sprite sprite09;
    [SerializeField] private Sprite sprite10;
    
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Captured in Awake from the renderer, so ResetSprite restores the sprite the object started
    /// with, not the last one set.
    /// </summary>
    private Sprite originalSprite;
    
    void Awake(){
        spriteRenderer = GetComponent<SpriteRenderer>();
        originalSprite = spriteRenderer.sprite;
    }

    public void ResetSprite(){
        spriteRenderer.sprite = originalSprite;
    }

    public void SetSprite01(){
        // An unassigned slot sets the sprite to null, so the renderer shows nothing.
        spriteRenderer.sprite = sprite01;
    }

    public void SetSprite02(){
        spriteRenderer.sprite = sprite02;
    }

    public void SetSprite03(){
        spriteRenderer.sprite = sprite03;
    }

    public void SetSprite04(){
        spriteRenderer.sprite = sprite04;
    }

    public void SetSprite05(){
        spriteRenderer.sprite = sprite05;
    }

    public void SetSprite06(){
        spriteRenderer.sprite = sprite06;
    }

    public void SetSprite07(){
        spriteRenderer.sprite = sprite07;
    }

    public void SetSprite08(){
        spriteRenderer.sprite = sprite08;
    }

    public void SetSprite09(){
        spriteRenderer.sprite = sprite09;
    }

    public void SetSprite10(){
        spriteRenderer.sprite = sprite10;
    }
}
