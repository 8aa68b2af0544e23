/*
 * Drives the end-of-game popup: showing it, the replay and back buttons that load scenes, and a
 * hint button that fades a sprite in and out. While a hint plays, the button is disabled so only
 * one blink runs at a time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameEndingUIController : MonoBehaviour
{
    [SerializeField] private GameObject _endingGo;
    [SerializeField] private GameObject _hintGo;
    public Button _hintBtn;
    [SerializeField] private Image _hintBtnMask;

    public void ShowEndPopup ()
    {
        _endingGo.SetActive(true);
    }

    public void OnReplay ()
    {
        SceneLoader.LoadScene("janet_scene_6");
        _hintBtn.gameObject.SetActive(true);
    }

    public void OnBack ()
    {
        SceneLoader.LoadScene("main");
    }

    public void HintButtonClicked ()
    {
        _hintBtn.interactable = false;
        _hintGo.SetActive(true);
        // The coroutine is started by its name as a string, so renaming BlinkHint without updating
        // this string would make the call fail at runtime.
        StartCoroutine("BlinkHint");
    }

    private IEnumerator BlinkHint ()
    {
        // The fade-in takes 1 second but the wait is 1.5 seconds, so the sprite stays fully opaque
        // for about half a second before fading out.
        _hintGo.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 1f);
        yield return new WaitForSeconds(1.5f);

        _hintGo.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1f);
        yield return new WaitForSeconds(1f);

        _hintGo.SetActive(false);
        // Re-enabling only after the sprite is hidden stops a second click from starting an
        // overlapping blink.
        _hintBtn.interactable = true;

        yield return null;
    }
}
