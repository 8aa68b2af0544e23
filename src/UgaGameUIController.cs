/*
 * Drives the in-game overlay by listening to static player and quest events, switching the pause,
 * game over and completion panels and updating the progress bar and bolt count. Pause changes are
 * rebroadcast through the static OnPlayPauseToggle event, and the buttons load scenes by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UgaGameUIController : GameInputController
{
    public UgaController ugaController;

    [SerializeField]
    private Slider _progressSlider;

    [SerializeField]
    private Text _boltCounter;

    [SerializeField]
    private GameObject _overlayGo;

    [SerializeField]
    private GameObject _pauseGo;

    [SerializeField]
    private GameObject _gameoverGo;

    [SerializeField]
    private GameObject _gameCompleteGo;

    [SerializeField]
    private Button _pauseBtn;

    [SerializeField]
    private string _NextSceneName;

    public static System.Action<bool> OnPlayPauseToggle;

    /// <summary>
    /// Handlers are added here and removed in OnDisable in matching pairs, so these static events
    /// stop calling this controller once it is disabled.
    /// </summary>
    void OnEnable()
    {
        UgaController.OnBoltCollect += BoltCollect;
        UgaQuestGameManager.CurrentLevelCompletion += SetProgress;
        UgaQuestGameManager.OnCompletion += OnComplete;
        PlayerController.OnEnemy += OnGameOver;
    }

    void OnDisable()
    {
        UgaController.OnBoltCollect -= BoltCollect;
        UgaQuestGameManager.CurrentLevelCompletion -= SetProgress;
        UgaQuestGameManager.OnCompletion -= OnComplete;
        PlayerController.OnEnemy -= OnGameOver;
    }

    #region Input Actions
    public void SkipClick()
    {
        SceneLoader.LoadScene(_NextSceneName);
    }

    private void SetProgress(float progress)
    {
        _progressSlider.value = progress;
    }

    /// <summary>
    /// Pausing also hides the game over panel; resuming restores the pause button and hides only
    /// the overlay. Either way the state is rebroadcast to any OnPlayPauseToggle listeners.
    /// </summary>
    public void PlayPauseToggle(bool isPause)
    {
        if(isPause)
        {
            _pauseBtn.gameObject.SetActive(false);
            _overlayGo.SetActive(true);
            _pauseGo.SetActive(true);
            _gameoverGo.SetActive(false);
        }
        else
        {
            _pauseBtn.gameObject.SetActive(true);
            _overlayGo.SetActive(false);
        }

        if(OnPlayPauseToggle != null)
        {
            OnPlayPauseToggle(isPause);
        }
    }

    public void ReplayClick()
    {
        SceneLoader.LoadScene("Uga_scene_2");
    }

    public void BackClick()
    {
        SceneLoader.LoadScene("Uga_scene_1");
    }
    #endregion

    private void OnGameOver(GameObject enemy)
    {
        // Shows the game over popup 1.5 s after the event, through Invoke by method name.
        Invoke("ShowGameOverPopup", 1.5f);
    }

    private void ShowGameOverPopup()
    {
        _pauseBtn.gameObject.SetActive(false);
        _overlayGo.SetActive(true);
        _pauseGo.SetActive(false);
        _gameoverGo.SetActive(true);
    }

    private void BoltCollect(int _bolt)
    {
        if(_boltCounter != null)
            _boltCounter.text = _bolt.ToString();
    }

    #region Player Controller Actions
    public void OnJumpBttnClick()
    {
        ugaController.OnJump();
    }
    #endregion

    private void OnComplete()
    {
        // Cross-fades the player to its idle animation over 0.125 s if a controller is assigned,
        // before showing the completion panel.
        if(ugaController != null)
        {
            ugaController._animator.CrossFade(ugaController.idleAnimation, 0.125f);
        }

        _gameCompleteGo.SetActive(true);
    }

    public void LoadNextScene()
    {
        StartCoroutine("Next");

    }
     public IEnumerator Next()
    {
        // Plays the close animation by name but waits for the length of the component's default
        // clip before loading _NextSceneName.
        var anim = _gameCompleteGo.GetComponent<Animation>();
        anim.Play("ObjectivePanelCloseAnimation");

        yield return new WaitForSeconds(anim.clip.length);
        SceneLoader.LoadScene(_NextSceneName);
    }

}
