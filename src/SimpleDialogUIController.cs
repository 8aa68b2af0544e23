/*
 * Shows a panel and types a dialog string one character every 0.125 s, then enables the next
 * button if _activeButtonAfterText is set. Otherwise ShowNextButton must be called. Clicking next
 * loads _sceneToLoad when it is non-empty and raises OnNext.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SimpleDialogUIController : MonoBehaviour
{
    public static Action OnNext;

    [SerializeField]
    private bool _autoPlay;

    [SerializeField]
    private GameObject _dialogPanel;
    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private Text _dialogText;

    [SerializeField]
    private string _dialog;
    [SerializeField]
    private bool _activeButtonAfterText = true;

    
    [SerializeField]
    private string _sceneToLoad = "janet_scene_4";

    private void Start()
    {
        if (_autoPlay)
        {
            ShowDialog();
        }
    }

    public void ShowDialog()
    {
        _nextButton.interactable = false;
        _dialogPanel.SetActive(true);

        StartCoroutine("WriteDialog");
    }

    public void ShowNextButton()
    {
        _nextButton.interactable = true;
    }

    private IEnumerator WriteDialog()
    {
        // Starting at 1 shows the first character at once; "hello" takes five steps, about 0.625
        // s. An empty string skips the loop.
        int charIndex = 1;
        while (charIndex <= _dialog.Length)
        {
            _dialogText.text = _dialog.Substring(0, charIndex);
            charIndex++;
            yield return new WaitForSeconds(0.125f);
        }

        if (_activeButtonAfterText)
        {
            _nextButton.interactable = true;
        }
    }

    public void OnNextClick()
    {
        // With an empty scene name, the click only raises OnNext.
        if (!string.IsNullOrEmpty(_sceneToLoad))
        {
            SceneLoader.LoadScene(_sceneToLoad);
        }

        if (OnNext != null)
        {
            OnNext();
        }
    }
}
