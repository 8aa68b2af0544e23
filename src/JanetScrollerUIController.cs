/*
 * Relays the jump button to listeners of the static OnJump action and sends the back button to the
 * scene named main.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JanetScrollerUIController : MonoBehaviour
{
    public static Action OnJump;

    public void OnJumpClick()
    {
        if (OnJump != null)
        {
            OnJump();
        }
    }

    public void OnBackClick()
    {
        SceneManager.LoadScene("main");
    }
}
