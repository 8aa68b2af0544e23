/*
 * Spins the image clockwise forever from a coroutine; each step waits animationDelay times the
 * frame time, then turns by frame-scaled degrees.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RotateImage : MonoBehaviour {

    public float animationDelay;
    Image img;
    void Start()
    {
        img = GetComponent<Image>();
        StopCoroutine("RotateAnimation");
        StartCoroutine("RotateAnimation");
    }

    IEnumerator RotateAnimation()
    {
        while(true)
        {
            yield return new WaitForSeconds(animationDelay * Time.deltaTime);
            img.GetComponent<RectTransform>().transform.Rotate(new Vector3(0, 0, -200) * Time.deltaTime);
        }
    }


}
