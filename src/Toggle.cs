/*
 * Two-image switch: only one of OnImage and OffImage is active at a time, matching isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toggle : MonoBehaviour {
    [Tooltip("The image to display when the Toggle is ON")]
    public Image OnImage;
    [Tooltip("The image to display when the Toggle is OFF")]
    public Image OffImage;
    private bool isOn;

    /// <summary>
    /// isOn starts false, so the Off image shows until SetState or ToggleState is called.
    /// </summary>
    private void Awake(){
        UpdateDisplay ();
    }

    private void UpdateDisplay(){
        OnImage.gameObject.SetActive (isOn);
        OffImage.gameObject.SetActive (!isOn);
    }

    public void SetState (bool shouldBeOn) {
        isOn = shouldBeOn;
        UpdateDisplay ();
    }

    public void ToggleState(){
        SetState(!isOn);
    }

}
