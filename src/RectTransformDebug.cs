/*
 * Polls every half second. When print is switched on, it logs the RectTransform's anchors and
 * offsets once, then turns print back off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RectTransformDebug : MonoBehaviour {

    public bool print;

    public RectTransform rectTransform;

    IEnumerator Start() {

        while(true) {

            if(print) {

                print = false;
                Debug.Log(string.Format("Anchor min: {0}, Anchor max: {1}", rectTransform.anchorMin, rectTransform.anchorMax));
                Debug.Log(string.Format("offset min: {0}, offset max: {1}", rectTransform.offsetMin, rectTransform.offsetMax));

            }

            yield return new WaitForSeconds(0.5f);

        }

    }

}
