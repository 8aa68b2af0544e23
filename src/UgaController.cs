/*
 * Moves Uga between two lanes. Each tap flips lanes, plays a fly animation and lerps the y
 * position in a coroutine, and further taps are ignored until the move ends. On a bolt, it hides
 * the bolt's sprite, spawns a particle effect on it and broadcasts the new total through
 * OnBoltCollect. On enemy contact, it plays a hit animation after the base handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UgaController : PlayerController
{
    private bool _isLaneChanging = false;

    [Header("Animation Name")]
    public string idleAnimation;
    [SerializeField] private float _laneChangeSpeed = 2.5f;
    /// <summary>
    /// Lane sign: 1 is the lower lane, where Start places Uga, and -1 is the upper lane. Each jump
    /// negates it.
    /// </summary>
    private int _laneIndex = 1;

    public int _boltCounter;
    public static Action<int> OnBoltCollect;

    private void OnEnable()
    {
        GameInputController.OnTap += OnJump;
        GameManager.OnSpeedChange += OnSpeedChange;
    }

    private void OnDisable()
    {
        GameInputController.OnTap -= OnJump;
        GameManager.OnSpeedChange -= OnSpeedChange;
    }

    public void OnJump()
    {
        if (_isLaneChanging || _isDead)
            return;
        _laneIndex *= -1;
        _isLaneChanging = true;
        if (_laneIndex < 0)
        {
            _animator.Play("Uga_Fly_up");
        }
        else
        {
            _animator.Play("Uga_Fly_down");
        }
        // Targets y 0.22 for the upper lane and -4.2 for the lower lane.
        StartCoroutine("ChangeLane", _laneIndex < 0 ? 0.22f : -4.2f );
    }

    void Start()
    {
        Vector3 pos = transform.position;
        pos.y = -3.57f;
        transform.position = pos;
        _animator.Play("Uga_walk_animation");
    }
    
    private IEnumerator ChangeLane(float toYVal)
    {
        Vector3 position = this.transform.position;
        float fromYValue = position.y;
        float progressVal = 0f;

        // Progress rises by deltaTime × speed each frame, so at the default 2.5 a lane change
        // takes about 0.4 s. The assignment after the loop puts the exact target in place.
        while (progressVal <= 1)
        {
            position.y = Mathf.Lerp(fromYValue, toYVal, progressVal);
            progressVal += Time.deltaTime * _laneChangeSpeed;

            this.transform.position = position;
            yield return new WaitForEndOfFrame();
        }

        position.y = toYVal;
        this.transform.position = position;
        _isLaneChanging = false;
        // Walking resumes only if no enemy was hit during the move.
        if(!_isDead)
            _animator.Play("Uga_walk_animation");
    }

    protected override void OnCollectable(GameObject collectable)
    {
        collectable.GetComponent<SpriteRenderer>().enabled = false;

        _boltCounter++;
        GameObject particlePrefab = Resources.Load<GameObject>("Bolt_Collection_particles");
        // The particle is parented to the collectable and centered on it.
        particlePrefab = Instantiate(particlePrefab, collectable.transform);

        particlePrefab.transform.localPosition = Vector3.zero;

        if (OnBoltCollect != null)
        {
            OnBoltCollect(_boltCounter);
        }
    }

    protected override void OnEnemyCollided(GameObject enemy)
    {
        base.OnEnemyCollided(enemy);
        _animator.Play("Uga_hit");
    }
}
