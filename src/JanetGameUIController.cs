/*
 * Drives the runner game's HUD. It shows level progress on a slider and toggles the pause and
 * game-over panels. It raises OnPlayPauseToggle for JanetQuestGameManager and loads other scenes
 * by name from its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class JanetGameUIController : GameInputController
{
    /// <summary>
    /// Raised from PlayPauseToggle with true for pause and false for resume.
    /// </summary>
    public static System.Action<bool> OnPlayPauseToggle;

    [SerializeField]
    private Slider _progressSlider;

    [SerializeField]
    private GameObject  _overlayGo; 
    [SerializeField]
    private GameObject  _pauseGo; 
    [SerializeField]
    private GameObject  _gameoverGo; 

    [SerializeField]
    private Button      _pauseBtn;

    private void OnEnable() 
    {
        JanetQuestGameManager.CurrentLevelCompletion += SetProgress;
        PlayerController.OnEnemy += OnGameOver;
    }

    private void OnDisable() 
    {
        JanetQuestGameManager.CurrentLevelCompletion -= SetProgress;
        PlayerController.OnEnemy -= OnGameOver;
    }

    /// <summary>
    /// Receives the completed fraction of the level from JanetQuestGameManager every half second.
    /// </summary>
    private void SetProgress(float progress)
    {
        _progressSlider.value = progress;
    }

    public void SkipClick()
    {
        SceneLoader.LoadScene("janet_scene_5");
    }

    public void PlayPauseToggle(bool isPause)
    {
        if(isPause)
        {
            _pauseBtn.gameObject.SetActive(false);
            _overlayGo.SetActive(true);
            _pauseGo.SetActive(true);
            // The game-over panel is hidden, so pausing always shows only the pause panel over the
            // overlay.
            _gameoverGo.SetActive(false);
        }
        else
        {
            _pauseBtn.gameObject.SetActive(true);
            _overlayGo.SetActive(false);
        }

        OnPlayPauseToggle?.Invoke(isPause);
    }

    public void ReplayClick()
    {
        SceneLoader.LoadScene("janet_scene_4");
    }

    public void BackClick()
    {
        SceneLoader.LoadScene("janet_scene_3");
    }

    private void OnGameOver(GameObject enemy)
    {
        // The popup appears 1.5 seconds after the enemy hit, so the hit animation can be seen
        // first.
        Invoke("ShowGameOverPopup", 1.5f);
    }

    private void ShowGameOverPopup()
    {
        _pauseBtn.gameObject.SetActive(false);
            _overlayGo.SetActive(true);
            _pauseGo.SetActive(false);
            _gameoverGo.SetActive(true);
    }
}
