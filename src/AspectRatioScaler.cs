/*
 * On Awake, multiplies this object's local scale by scaleFactor once if the screen's
 * width-to-height ratio is at least the threshold.
 */
using UnityEngine;

public class AspectRatioScaler : MonoBehaviour {
    [SerializeField] [Tooltip("For aspect ratios greater than or equal to this threshold, this GameObject will be rescaled by the specofied scale factor")]
    private float thresholdAspectRatio = 2f;
    [SerializeField] private float scaleFactor = 1f;

    private void Awake(){
        // The float cast keeps the fraction, so 2340x1080 gives 2.17, which passes the default
        // threshold of 2.
        var aspectRatio = (float) Screen.width / Screen.height;
        if (aspectRatio >= thresholdAspectRatio)
            transform.localScale *= scaleFactor;
    }
}
