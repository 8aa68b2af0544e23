/*
 * Hides itself on Awake; Show and Dismiss switch its GameObject on and off and log its name.
 */
using UnityEngine;

public class Overlay : MonoBehaviour {
    private void Awake(){
        Dismiss();
    }

    public void Show(){
        Debug.Log("OvShow: " + gameObject.name);
        gameObject.SetActive(true);
    }

    public void Dismiss(){
        Debug.Log("OvHide: " + gameObject.name);
        gameObject.SetActive(false);
    }
}
