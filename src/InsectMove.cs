/*
 * Moves the object back and forth along local X with DOTween. It faces right on the way out and is
 * mirrored on the way back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class InsectMove : MonoBehaviour
{

    public float endValue;
    public float duration;

    private float startValue;
    private Vector3 defaultScale;

    // Start is called before the first frame update
    void Start()
    {
        // Both starting values are captured once, so the return trip and the un-mirrored scale
        // always go back to these.
        startValue = transform.localPosition.x;
        defaultScale = transform.localScale;
        StartCoroutine(MoveInsect());
    }


    IEnumerator MoveInsect()
    {
        while(true)
        {
            transform.DOLocalMoveX(endValue, duration);
            // The coroutine waits the tween's own duration, so each leg finishes before the scale
            // flip and the next tween.
            yield return new WaitForSeconds(duration);
            // A negative X scale mirrors the sprite for the return leg.
            transform.localScale = new Vector3(-defaultScale.x, defaultScale.y, defaultScale.z);
            transform.DOLocalMoveX(startValue, duration);
            yield return new WaitForSeconds(duration);
            transform.localScale = new Vector3(defaultScale.x, defaultScale.y, defaultScale.z);
        }
    }
}
