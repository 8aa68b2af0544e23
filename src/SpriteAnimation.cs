/*
 * Cycles a SpriteRenderer through a list of sprites, one every gap seconds, looping forever.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    public List<Sprite> sequences = new List<Sprite>();
    public float gap = 1;
    public int startIndex;
    SpriteRenderer thisRenderer;
    // Start is called before the first frame update
    void Start()
    {
        thisRenderer = gameObject.GetComponent<SpriteRenderer>();
        StartCoroutine("PlayAnimation");
    }

    IEnumerator PlayAnimation()
    {
        int index = startIndex;
        while (true)
        {
            // Advances before showing, so the first sprite shown follows startIndex. With 4
            // sprites and startIndex 3, it shows 0, 1, 2, 3, 0 and so on.
            index = (int) Mathf.Repeat(index + 1, sequences.Count);
            thisRenderer.sprite = sequences[index];
            yield return new WaitForSeconds(gap);
        }
    }
}
