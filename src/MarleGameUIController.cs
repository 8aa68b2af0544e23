/*
 * Drives on-screen and keyboard input for Marle on top of GameInputController and blocks input
 * once the character is dead. It cross-fades between run and idle as the move buttons go down and
 * up. It mirrors game events into the HUD: insect count, level progress, a game-over popup after
 * an enemy hit, and a completion panel. Pause state is written to the controller and broadcast
 * through OnPlayPauseToggle. Scene changes go through SceneLoader.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MarleGameUIController : GameInputController
{
    [SerializeField] private Slider _progressSlider;
    [SerializeField] private Text _insectCounter;

    public MarleController marleController;

    [SerializeField] private GameObject _overlayGo;
    [SerializeField] private GameObject _pauseGo;
    [SerializeField] private GameObject _gameoverGo;
    [SerializeField] private GameObject _gameCompleteGo;
    [SerializeField] private Button _pauseBtn;

    [SerializeField] private string _NextSceneName;

    public static Action<bool> OnPlayPauseToggle;

    private void OnEnable()
    {
        MarleController.OnInsectCollect += InsectCollect;
        MarleQuestGameManager.CurrentLevelCompletion += SetProgress;
        MarleQuestGameManager.OnCompletion += OnComplete;
        PlayerController.OnEnemy += OnGameOver;
    }

    private void OnDisable()
    {
        MarleController.OnInsectCollect -= InsectCollect;
        MarleQuestGameManager.CurrentLevelCompletion -= SetProgress;
        MarleQuestGameManager.OnCompletion -= OnComplete;
        PlayerController.OnEnemy -= OnGameOver;
    }

    public override void OnMoveLeftDown()
    {
        // Each move handler returns early while the character is dead, so no cross-fade replaces
        // the current animation.
        if(marleController._isDead)
            return;

        base.OnMoveLeftDown();
        // Run is started only on the ground. In the air the current animation is kept.
        if (!marleController._OnAir)
        {
            marleController._animator.CrossFade(marleController.runAnimation, 0.125f);
        }
    }

    public override void OnMoveLeftUp()
    {
        if(marleController._isDead)
            return;

        base.OnMoveLeftUp();
        // Releasing left while right is still held on the ground keeps running. Otherwise, and
        // always in the air, it falls back to idle.
        if (!Right || marleController._OnAir)
        {
            marleController._animator.CrossFade(marleController.idleAnimation, 0.125f);
        }
    }

    public override void OnMoveRightDown()
    {
        if(marleController._isDead)
            return;

        base.OnMoveRightDown();
        if (!marleController._OnAir)
        {
            marleController._animator.CrossFade(marleController.runAnimation, 0.125f);
        }
    }

    public override void OnMoveRightUp()
    {
        if(marleController._isDead)
            return;

        base.OnMoveRightUp();
        if (!Left || marleController._OnAir)
        {
            marleController._animator.CrossFade(marleController.idleAnimation, 0.125f);
        }
    }

    protected override void Update()
    {
        if(marleController._isDead)
            return;

        base.Update();

        // The up arrow gives the keyboard the same jump as the on-screen button.
        if (Input.GetKeyDown(KeyCode.UpArrow)) OnJumpBttnClick();
    }

    public override void OnTapClicked()
    {
        base.OnTapClicked();
    }

    public void SkipClick()
    {
        SceneLoader.LoadScene(_NextSceneName);
    }

    private void SetProgress(float progress)
    {
        _progressSlider.value = progress;
    }

    public void PlayPauseToggle(bool isPause)
    {
        if (isPause)
        {
            marleController._isPause = true;
            _pauseBtn.gameObject.SetActive(false);
            _overlayGo.SetActive(true);
            _pauseGo.SetActive(true);
            // Hides the game-over popup if it was showing, so only the pause panel sits on the
            // overlay.
            _gameoverGo.SetActive(false);
        }
        else
        {
            marleController._isPause = false;
            _pauseBtn.gameObject.SetActive(true);
            _overlayGo.SetActive(false);
        }

        if (OnPlayPauseToggle != null)
        {
            OnPlayPauseToggle(isPause);
        }
    }
    
    public void ReplayClick()
    {
        SceneLoader.LoadScene("merle_scene_4");
    }

    public void BackClick()
    {
        SceneLoader.LoadScene("merle_scene_3");
    }

    private void OnGameOver(GameObject enemy)
    {
        // The popup is delayed 1.5 s through a name-based Invoke, so ShowGameOverPopup must keep
        // its name. The enemy argument is not used.
        Invoke("ShowGameOverPopup", 1.5f);
    }

    private void ShowGameOverPopup()
    {
        _pauseBtn.gameObject.SetActive(false);
        _overlayGo.SetActive(true);
        _pauseGo.SetActive(false);
        _gameoverGo.SetActive(true);
    }

    private void InsectCollect(int _insect)
    {
        // The counter text is optional, and updates are skipped when it is not assigned.
        if (_insectCounter != null)
        {
            _insectCounter.text = _insect.ToString();
        }
    }

    public void OnJumpBttnClick()
    {
        marleController.OnJump();
    }

    private void OnComplete()
    {
        if (marleController != null)
        {
            marleController._animator.CrossFade(marleController.idleAnimation, 0.125f);
        }

        _gameCompleteGo.SetActive(true);
    }

    public void LoadNextScene()
    {
        StartCoroutine("Next");
    }
    
    public IEnumerator Next()
    {
        var anim = _gameCompleteGo.GetComponent<Animation>();
        anim.Play("ObjectivePanelCloseAnimation");
        // Waits the length of the default clip so the close animation can play before the scene
        // changes.
        yield return new WaitForSeconds(anim.clip.length);
        SceneLoader.LoadScene(_NextSceneName);
    }
}
