/*
 * Drives the runner character on top of PlayerController. A finger tap not over the GUI queues a
 * jump while grounded, and FixedUpdate applies it as an upward impulse. FixedUpdate also switches
 * the physics layer between PlayerAscend and PlayerDescend by vertical velocity. Animations
 * cross-fade between run, jump and in-air loop, and OnSpeedChange scales playback through the
 * animMultiplyer parameter.
 */
using Lean.Touch;
using UnityEngine;

public class JanetController : PlayerController
{
    [Header("Animation name")]
    public string runAnimation      = "Janet_Run_animation";
    public string jumpOuterAnimation= "Janet_jump_animation";
    public string jumpInnerAnimation= "Janet_jump_InairLoop";
    public string hitAnimation      = "Janet_hit";
    
    public float delayForJumpAnimation = 0.1f;

    [SerializeField]
    private float _jumpForce = 20;
    protected bool _isJump;

    /// <summary>
    /// Time since level load after which the in-air loop may replace the jump animation; set in
    /// OnJump to the current time plus delayForJumpAnimation.
    /// </summary>
    public float _jumpStartTime;
    
    public GameObject Manager;

    protected virtual void OnEnable() 
    {
        LeanTouch.OnFingerTap       += OnJump;
        // Subscribing here means jumps respond only while the component is enabled; OnDisable
        // removes both handlers.
        GameManager.OnSpeedChange   += OnSpeedChange;
    }

    protected virtual void OnDisable() 
    {
        LeanTouch.OnFingerTap       -= OnJump;
        GameManager.OnSpeedChange   -= OnSpeedChange;
    }


    private void OnSpeedChange(float currentSpeed)
    {
        Debug.Log(currentSpeed);
        if(_animator != null)
        {
            _animator.SetFloat("animMultiplyer", currentSpeed);
        }
    } 

    protected virtual void Start() 
    {
        _animator.Play(runAnimation);
    }

    /// <summary>
    /// Only records the request in _isJump; the force is applied in the next FixedUpdate.
    /// </summary>
    private void OnJump(LeanFinger finger) 
    {
        Debug.Log("jump" + finger.IsOverGui);
        if(finger.IsOverGui)
        {
            return;
        }

        if(_isDead)
        {
            return;
        }

        // Grounded is required, so a tap in the air does nothing.
        if(_isGrounded)
        {
            _isJump = true;
            _jumpStartTime = Time.timeSinceLevelLoad + delayForJumpAnimation;
            if(_animator != null)
            {
                _animator.CrossFade(jumpOuterAnimation, 0.125f);
            }
        }
    }

    /// <summary>
    /// A queued jump (_isJump) keeps the run cross-fade from replacing the jump animation that
    /// OnJump just started.
    /// </summary>
    protected override void OnGrounded(GameObject ground) 
    {
        if(_isDead)
        {
            return;
        }
        _isGrounded = true;

        if(!_isJump && _animator != null)
        {
            _animator.CrossFade(runAnimation, 0.125f);
        }
    }

    protected override void FixedUpdate() 
    {
        if(_isDead)
        {
            return;
        }

        // Clearing _isGrounded here stops repeated taps from queuing more jumps until OnGrounded
        // sets it again.
        if(_isJump)
        {
            _isJump     = false;
            _isGrounded = false;
            _rigidbody2D.AddForce(Vector2.up * _jumpForce, ForceMode2D.Impulse);
        }

        // Above 0.02 upward velocity the player moves to the PlayerAscend layer; the layer is
        // written only when it changes.
        if(_rigidbody2D.velocity.y > 0.02f && gameObject.layer != LayerMask.NameToLayer("PlayerAscend"))
        {
            gameObject.layer = LayerMask.NameToLayer("PlayerAscend");
        }
        if(_rigidbody2D.velocity.y < 0 && !_isGrounded)
        {
            if(gameObject.layer != LayerMask.NameToLayer("PlayerDescend"))
            {
                gameObject.layer = LayerMask.NameToLayer("PlayerDescend");
            }

            if(_animator != null)
            {
                // The in-air loop waits for falling, for _jumpStartTime to pass, and for the loop
                // not to be playing already, so it is not restarted each physics step.
                if(!_animator.GetCurrentAnimatorStateInfo(0).IsName(jumpInnerAnimation) && Time.timeSinceLevelLoad >= _jumpStartTime)
                {
                    _animator.CrossFade(jumpInnerAnimation, 0.125f);
                }
            }
        }
    }

    protected override void OnEnemyCollided(GameObject enemy)
    {
        base.OnEnemyCollided(enemy);
        // After a hit the player is forced onto the PlayerDescend layer before the hit animation
        // plays.
        gameObject.layer    = LayerMask.NameToLayer("PlayerDescend");
        _animator.Play(hitAnimation);
    }
}
