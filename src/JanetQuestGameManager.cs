/*
 * Runs the level for the runner quest. Each frame, Update scrolls the floor tiles and parallax
 * layers and adds frame time to the progress total. When the total reaches _levelCompletionTime,
 * it loads the next scene. Start reports progress every half second. IncreaseSpeed raises the
 * shared speed multiplier every 15 seconds. An enemy hit stops progress, and pause sets the time
 * scale near zero.
 */
using UnityEngine;
using DG.Tweening;

public class JanetQuestGameManager : GameManager
{
    public static System.Action<float> CurrentLevelCompletion;

    [SerializeField]
    private ParallaxManager   _parallaxManager;

    [SerializeField]
    private float               _levelCompletionTime;

    /// <summary>
    /// A separate instance field, not the static speed in GameManager; IncreaseSpeed copies it into
    /// the shared multiplier.
    /// </summary>
    public float _currentSpeed;

    private float _currentLevelProgression = 0;
    private bool _isGameOver;


    private void OnEnable() 
    {
        // Resets the shared multiplier, which is static and would otherwise keep its value from an
        // earlier run.
        GameManager.GetCurrentSpeedMultiplyer   = 1;
        PlayerController.OnEnemy                += OnEnemyHit;
        JanetGameUIController.OnPlayPauseToggle += OnPlayPause;
    }
    
    private void OnDisable() 
    {
        PlayerController.OnEnemy                -= OnEnemyHit;
        JanetGameUIController.OnPlayPauseToggle -= OnPlayPause;
    }

    private System.Collections.IEnumerator Start() 
    {
        StartCoroutine("IncreaseSpeed");

        while(!_isGameOver)
        {
            // Example: with _levelCompletionTime 60 and 30 seconds of progress, listeners receive
            // 0.5.
            CurrentLevelCompletion?.Invoke(_currentLevelProgression / _levelCompletionTime);
            yield return new WaitForSeconds(0.5f);
        }
    }

    private System.Collections.IEnumerator IncreaseSpeed() 
    {
        _currentSpeed = 1;
        while(_currentSpeed < 5)
        {
            yield return new WaitForSeconds(15);
            // Same 0.125 steps with a cap of 2 as in GameManager, but every 15 seconds, so the cap
            // is reached after 120 seconds.
            _currentSpeed = Mathf.Clamp(_currentSpeed + 0.125f, 1, 2);
            GameManager.GetCurrentSpeedMultiplyer = _currentSpeed;
            OnSpeedChange?.Invoke(_currentSpeed);
        }
    }
    
    protected override void Update() 
    {
        if(_isGameOver)
        {
            return;
        }

        // Progress is measured in seconds of scaled frame time, so pausing (a tiny time scale)
        // effectively freezes it.
        if(_currentLevelProgression >= _levelCompletionTime)
        {
            //end scene
            StopCoroutine("Start");
            // Pinning progress at the limit and setting _isGameOver makes this branch run only
            // once.
            _currentLevelProgression = _levelCompletionTime;
            _isGameOver = true;
            SceneLoader.LoadScene("janet_scene_5");
        }
        else
        {
            //level progress
            base.Update();
            _tileLayout.MoveStage();
            _parallaxManager.UpdateParallax();
            _currentLevelProgression += Time.deltaTime;
        }
    }

    private void OnPlayPause(bool isPause)
    {
        if(!isPause)
        {
            Time.timeScale = 1;
        }
        else
        {
            // A time scale near zero nearly stops deltaTime-driven motion and progress.
            Time.timeScale = 0.000001f;
        }
    }

    private void OnEnemyHit(GameObject enemy)
    {
        Debug.Log("on enemy hit");
        // Stops Update and ends the progress loop in Start.
        _isGameOver = true;
    }
}
