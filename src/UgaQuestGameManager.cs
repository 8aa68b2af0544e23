/*
 * Runs the Uga level on top of GameManager. Each frame it advances the stage and parallax and adds
 * elapsed time to progression. The level completes once that time reaches _levelCompletionTime and
 * the player holds at least totalBolt bolts. The Start coroutine reports progress every half
 * second while IncreaseSpeed raises the speed multiplier. An enemy hit ends the game and stops
 * IncreaseSpeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UgaQuestGameManager : GameManager
{
    [SerializeField] private ParallaxManager _parallaxManager;
    private bool _isGameOver = false;

    public static Action<float> CurrentLevelCompletion;
    public static Action OnCompletion;
    [SerializeField] private float _levelCompletionTime = 0f;
    private float _currentLevelProgression = 0f;
    [SerializeField] private UgaController _ugaController;
    public int totalBolt = 0;


    public float _currentSpeed = 0;

    private void OnEnable()
    {
        // Resets the shared speed multiplier to 1 each time the manager is enabled.
        GameManager.GetCurrentSpeedMultiplyer = 1;
        PlayerController.OnEnemy += OnEnemyHit;
        UgaGameUIController.OnPlayPauseToggle += OnPlayPause;
    }

    private void OnDisable()
    {
        PlayerController.OnEnemy -= OnEnemyHit;
        UgaGameUIController.OnPlayPauseToggle -= OnPlayPause;
    }

    // Start is called before the first frame update
    private IEnumerator Start()
    {
        StartCoroutine("IncreaseSpeed");
        
        while (!_isGameOver)
        {
            if (CurrentLevelCompletion != null)
            {
                // Progress is a fraction: 30 s into a 60 s level reports 0.5.
                CurrentLevelCompletion(_currentLevelProgression / _levelCompletionTime);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    protected override void Update()
    {
        if (_isGameOver)
            return;
        base.Update();
        // Time alone does not finish the level. With too few bolts, the stage keeps moving and
        // progression grows past the completion time.
        if (_currentLevelProgression >= _levelCompletionTime && _ugaController._boltCounter >= totalBolt)
        {
            StopCoroutine("Start");
            _currentLevelProgression = _levelCompletionTime;
            _isGameOver = true;
            if (OnCompletion != null)
            {
                OnCompletion();
                
            }

            return;
        }

        _tileLayout.MoveStage();
        _parallaxManager.UpdateParallax();
        _currentLevelProgression += Time.deltaTime;
    }

    private void OnEnemyHit(GameObject enemy)
    {
        Debug.Log("on enemy hit");
        _isGameOver = true;
        StopCoroutine("Start");
        StopCoroutine("IncreaseSpeed");
    }

    private void OnPlayPause(bool isPause)
    {
        if (isPause == false)
        {
            Time.timeScale = 1f;
            return;
        }
        // Pause runs time at 0.000001 rather than 0. Resuming sets it back to 1.
        Time.timeScale = 0.000001f;
    }

    private IEnumerator IncreaseSpeed()
    {
        _currentSpeed = 1f;
        while (_currentSpeed < 5f)
        {
            yield return new WaitForSeconds(15f);
            // Every 15 s the speed rises by 0.125, clamped to 2: 1.125, 1.25 and so on, reaching 2
            // after 8 steps (120 s). After that, each step sends 2 again.
            _currentSpeed = Mathf.Clamp(_currentSpeed + 0.125f , 1f, 2f);
            GameManager.GetCurrentSpeedMultiplyer = _currentSpeed;
            if (GameManager.OnSpeedChange != null)
            {
                GameManager.OnSpeedChange(_currentSpeed);
            }
        }
       

    }
}
