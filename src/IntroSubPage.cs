/*
 * Fades a set of UI graphics in or out over 0.25 s, then invokes the caller's callback once the
 * fades report completion. It counts finished tweens down from the number of graphics.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IntroSubPage : MonoBehaviour
{
    [SerializeField] private Graphic[] _fadeElement;
    private System.Action _callback;
    /// <summary>
    /// Counts the fades still running. Each show or hide call resets it to the full count.
    /// </summary>
    private int _numObjectToHide = 0;

    public void ShowPage(System.Action callback)
    {
        _callback = callback;
        _numObjectToHide = _fadeElement.Length;
        for (int i = 0; i < _fadeElement.Length; i++)
        {
            _fadeElement[i].DOFade(1,0.25f).OnComplete(OnTweenComplete);
        }
    }
    public void HidePage(System.Action callback)
    {
        _callback = callback;
        _numObjectToHide = _fadeElement.Length;
        for (int i = 0; i < _fadeElement.Length; i++)
        {
            // A fade still running would complete into this count, so it is stopped first.
            _fadeElement[i].DOKill();
            _fadeElement[i].DOFade(0,0.25f).OnComplete(OnTweenComplete);
        }
    }

    private void OnTweenComplete()
    {
        _numObjectToHide--;
        Debug.Log($"Object left to hide: {_numObjectToHide}");
        // With an empty array no tween runs, so the callback is never invoked.
        if (_numObjectToHide <= 0)
        {
            _callback?.Invoke();
        }
    }
}
