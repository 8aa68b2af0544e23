/*
 * Steps the first child's sprite through the poster list on each click, wrapping back to the first
 * poster after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteChange : MonoBehaviour
{
    public List<Sprite> poster = new List<Sprite>();
    
    private SpriteRenderer sRenderer;

    int count = 0;


    private void Awake()
    {
        sRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
    }

    void SpriteChanger()
    {
        if (poster.Count > 0 && count < poster.Count )
        {
            sRenderer.sprite = poster[count];
            count++;
            
        }
        else
        {
            // Wrapping shows poster 0 and sets count to 1 so the next click shows poster 1. With 3
            // posters, clicks show 0, 1, 2, 0, 1.
            count = 1;
            sRenderer.sprite = poster[0];
        }
    }


    private void OnMouseDown()
    {
        SpriteChanger();
    }
}
