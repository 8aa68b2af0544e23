/*
 * Makes the player jump on any screen tap. The tap handler only sets a flag, and only when the
 * player is neither dead nor paused. The next physics step clears that flag and sets an upward
 * velocity equal to the jump force.
 */
using Lean.Touch;
using UnityEngine;

public class PaoloController : PlayerController
{
    private bool _isJump = false;

    [SerializeField]
    private float _jumpForce = 6f;

    /// <summary>
    /// Subscribes to taps and to speed changes, and OnDisable removes both handlers. Speed changes
    /// go to the base handler, which scales the animator.
    /// </summary>
    private void OnEnable()
    {
        LeanTouch.OnFingerTap += OnJump;
        GameManager.OnSpeedChange += OnSpeedChange;
    }
    private void OnDisable()
    {
        LeanTouch.OnFingerTap -= OnJump;
        GameManager.OnSpeedChange -= OnSpeedChange;
    }

    private void OnJump(Lean.Touch.LeanFinger finger)
    {
        if (this._isDead || this._isPause)
            return;
        this._isJump = true;
    }

    protected override void FixedUpdate()
    {
        if (this._isJump)
        {
            this._isJump = false;
            // Replaces the velocity instead of adding to it, so every jump starts at the same
            // upward speed, however fast the player is falling.
            this._rigidbody2D.velocity = Vector2.up * _jumpForce;
        }
    }
}
