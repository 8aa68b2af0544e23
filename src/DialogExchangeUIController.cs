/*
 * Shows dialog lines pushed by DialogExchangeManager. Each line sets the speaker's avatar from
 * Resources and types its text out one character at a time. The next button raises the static
 * OnNextDialog so that listeners can send the following line. When the manager signals completion,
 * the dialog panel closes and the objective panel opens. Its close animation plays before the next
 * scene is loaded through SceneLoader.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogExchangeUIController : MonoBehaviour
{
    public static Action OnNextDialog;

    [SerializeField] private GameObject _dialogPanel;
    [SerializeField] private GameObject _objectivePanel;

    [SerializeField] private Text _dialogBox;
    [SerializeField] private Image _avatarIconHolder;
    [SerializeField] private string nextSceneName;
    [SerializeField] private string replaySceneName;

    private string _prevAvatarImageName = string.Empty;

    private void OnEnable()
    {
        DialogExchangeManager.OnDialog += OnDialog;
        DialogExchangeManager.OnDialogCompletion += OnDialogCompletion;
    }

    private void OnDisable()
    {
        DialogExchangeManager.OnDialog -= OnDialog;
        DialogExchangeManager.OnDialogCompletion -= OnDialogCompletion;
    }

    public void OnNextClick()
    {
        if (OnNextDialog != null)
        {
            OnNextDialog();
        }
    }

    private void OnDialog(DialogStruct dialogStruct)
    {
        // The speaker name is used as a sprite path under a Resources folder, so speaker X loads
        // UI/Images/X.
        Sprite avatarSprite = Resources.Load<Sprite>(string.Format("UI/Images/{0}", dialogStruct.Speaker));
        _avatarIconHolder.sprite = avatarSprite;

        // Stopping by name halts a line that is still being typed, so two typing coroutines never
        // write into the box at once. This works because the coroutine is also started by its
        // string name.
        StopCoroutine("TypeText");
        if (!_dialogPanel.activeSelf)
        {
            _dialogPanel.SetActive(true);
        }
        _dialogBox.text = string.Empty;
        _prevAvatarImageName = dialogStruct.Speaker;

        StartCoroutine("TypeText", dialogStruct.Dialog);
    }

    private IEnumerator TypeText(string text)
    {
        int substringLength = 1;
        // For "Hi" the box shows "H" and then "Hi", 0.05 s apart. An empty string leaves the box
        // empty.
        while (substringLength <= text.Length)
        {
            _dialogBox.text = text.Substring(0, substringLength);
            substringLength++;
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void OnDialogCompletion()
    {
        _dialogPanel.SetActive(false);
        _objectivePanel.SetActive(true);
    }

    public void Next()
    {
        StartCoroutine("LoadNextScene");
    }

    public IEnumerator LoadNextScene()
    {
        var anim = _objectivePanel.GetComponent<Animation>();
        anim.Play("ObjectivePanelCloseAnimation");
        // Waits as long as the component's default clip, so the scene change follows the panel's
        // close animation when that clip is the default.
        yield return new WaitForSeconds(anim.clip.length);
        SceneLoader.LoadScene(nextSceneName);
    }
    
    public void LoadReplayScene()
    {
        SceneLoader.LoadScene(replaySceneName);
    }
}
