/*
 * Lets other code or events show or hide this GameObject.
 */
using UnityEngine;

public class EnableDisable : MonoBehaviour {
    public void Enable() {
        gameObject.SetActive(true);
    }
    public void Disable() {
        gameObject.SetActive(false);
    }
}
