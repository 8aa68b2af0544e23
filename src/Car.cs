/*
 * Slides the object along its local x axis to xValue over time seconds at start, then halts the
 * Rotate spin on every listed wheel when the slide finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Car : MonoBehaviour
{
    public float xValue = 0;
    public List<GameObject> wheel = new List<GameObject>();
   public float time = 3f;
    // Start is called before the first frame update
    void Start()
    {
        transform.DOLocalMoveX(xValue, time).OnComplete((() =>
        {
            for (int i = 0; i < wheel.Count; i++)
            {
                wheel[i].GetComponent<Rotate>().Stop();
            }
        }));
    }
}
