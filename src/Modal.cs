/*
 * Hides itself on Awake and wires its close button to Close; Open and Close switch its GameObject
 * on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Modal : MonoBehaviour {
    [Tooltip("A button that closes the modal")]
    public Button closeButton;

    private void Awake(){
        closeButton.onClick.AddListener(Close);
        gameObject.SetActive(false);
    }

    public void Close(){
        gameObject.SetActive (false);
    }

    public void Open(){
        gameObject.SetActive (true);
    }

}
