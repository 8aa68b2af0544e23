/*
 * Runs a level whose progress is time spent scrolling: while the player's MoveLayout is set,
 * Update moves the tile layout and parallax and adds scaled delta time. A coroutine reports the
 * fraction of the required time every half second until the game ends. An enemy hit ends the game.
 * Reaching the time with enough insects collected raises OnCompletion.
 */
using System;
using System.Collections;
using UnityEngine;


public class MarleQuestGameManager : GameManager
{
    public static Action<float> CurrentLevelCompletion;
    public static Action OnCompletion;

    [SerializeField]
    private float _levelCompletionTime;
    [SerializeField]
    private MarleController _marleController;
    [SerializeField]
    private ParallaxManager _parallaxManager;
    private float _currentLevelProgression;

    private bool _isGameOver;

    private void OnEnable()
    {
        GameManager.GetCurrentSpeedMultiplyer = 1;
        PlayerController.OnEnemy += OnEnemyHit;
        MarleGameUIController.OnPlayPauseToggle += OnPlayPause;
    }

    private void OnDisable()
    {
        PlayerController.OnEnemy -= OnEnemyHit;
        MarleGameUIController.OnPlayPauseToggle -= OnPlayPause;
    }

    public int insectCounter;

    private IEnumerator Start()
    {
        while (!_isGameOver)
        {
            if (CurrentLevelCompletion != null)
            {
                // For example, 30 s of scrolling against a 60 s target reports 0.5.
                CurrentLevelCompletion(_currentLevelProgression / _levelCompletionTime);
            }
            yield return new WaitForSeconds(0.5f);
        }
        
    }

    protected override void Update()
    {
        // Once over, by enemy hit or completion, the stage stops moving and progress stops
        // growing.
        if (_isGameOver)
        {
            return;
        }

        base.Update();
        // Completion needs both the scroll time and the insect count.
        if (_currentLevelProgression >= _levelCompletionTime && _marleController._insectCounter >= insectCounter)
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
        if (_marleController.MoveLayout)
        {
            _tileLayout.MoveStage();
            _parallaxManager.UpdateParallax();
            _currentLevelProgression += Time.deltaTime;
        }

    }

    private void OnPlayPause(bool isPause)
    {
        // Pausing sets the time scale to a tiny value rather than 0, so scaled waits and delta
        // time nearly stop.
        Time.timeScale = isPause ? 0.000001f : 1f;
    }

    private void OnEnemyHit(GameObject enemy)
    {
        Debug.Log("on enemy hit");
        _isGameOver = true;
    }
}
