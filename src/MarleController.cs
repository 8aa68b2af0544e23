/*
 * Drives the player in a side-scroller: the character walks back to its start x and then sets
 * MoveLayout, so the stage scrolls instead. After the base physics step, FixedUpdate reads the
 * static GameInputController flags and moves left or right at 2.5 units per second. It flips the
 * scale to face the way the character walks. Landing picks idle or run clips, enemy contact plays
 * a burn or hit clip, and collectables raise a counter event.
 */
using System;
using Anima2D;
using UnityEngine;

public class MarleController : JanetController
{
    public static Action<int> OnInsectCollect;

    private float _leftMarginX;
    private float _characterIdleXPos;
    private bool _onMoveableGround;

    public bool _OnAir;


    public SpriteMeshInstance _spriteRenderer;
    private Bounds _characterBounds;

    public bool MoveLayout { get; private set; }

    private bool isFlip = false;
    private Vector3 defaultScale;

    public string idleAnimation;
    public string burnAnimation;
    public int _insectCounter;

    /// <summary>
    /// Empty overrides, so the base class's enable and disable logic does not run for this
    /// controller.
    /// </summary>
    protected override void OnEnable()
    {
    }

    protected override void OnDisable()
    {

    }

    protected override void Start()
    {

        GameInputController.Left = false;
        GameInputController.Right = false;
        MoveLayout = false;
        Debug.Log("Merle controller start" +MoveLayout);
        _animator.Play(idleAnimation);
        _leftMarginX = Camera.main.ViewportToWorldPoint(Vector3.zero).x;
        _characterBounds = _spriteRenderer.spriteMesh.sprite.bounds;
        _characterIdleXPos = transform.position.x;
        defaultScale = transform.localScale;
    }

    protected override void FixedUpdate()
    {
        if (_isDead)
        {
            return;
        }

        // MoveLayout is cleared each step unless the character stands on moveable ground and is
        // not jumping. Right input below can set it again in the same step, so off moveable ground
        // it stays true only while right is held at the start x.
        if (!_isJump && _onMoveableGround)
        {

        }
        else
        {
            if (MoveLayout)
            {
                MoveLayout = false;
            }
            
        }
        if (_isJump)
        {

            // Detaches while jumping so the character stops following whatever it was parented to.
            transform.SetParent(null);
        }
        base.FixedUpdate();

        if (GameInputController.Left && !_isDead)
        {
            // extents.x is half the sprite bounds' width, so position minus it must stay right of
            // the left margin captured in Start.
            if (transform.position.x - (_characterBounds.extents.x) > _leftMarginX)
            {
                transform.Translate(-Time.deltaTime * 2.5f, 0f, 0f);
            }
            isFlip = true;
            FlipCharacter();

        }
        else if (GameInputController.Right && !_isDead)
        {
            if (transform.position.x < _characterIdleXPos)
            {
                transform.Translate(Time.deltaTime * 2.5f, 0f, 0f);
            }
            else if (!MoveLayout)
            {
                MoveLayout = true;
            }
            isFlip = false;
            FlipCharacter();
        }
    }

    void FlipCharacter()
    {
        if (isFlip)
        {
            transform.localScale = new Vector3(-defaultScale.x, defaultScale.y, defaultScale.z);
        }
        else
        {
            transform.localScale = new Vector3(defaultScale.x, defaultScale.y, defaultScale.z);
        }
    }

    /// <summary>
    /// Landing on ordinary ground clears the moveable-ground flag. With no direction held it fades
    /// to idle, otherwise to run, unless a jump is under way.
    /// </summary>
    protected override void OnGrounded(GameObject ground)
    {
        if (_isDead)
        {
            return;
        }

        
        _OnAir = false;
        _isGrounded = true;
        _onMoveableGround = false;

        if (!_isJump && _animator != null && !GameInputController.Left && !GameInputController.Right)
        {
            _animator.CrossFade(idleAnimation, 0.125f);
        }
        else if (!_isJump && _animator != null)
        {
            _animator.CrossFade(runAnimation, 0.125f);
        }

    }

    protected override void OnMoveableGrounded()
    {
        base.OnMoveableGrounded();
        Debug.Log("On movable grounded");

        _onMoveableGround = true;
        _animator.CrossFade(idleAnimation, 0.125f);
    }



    protected override void OnEnemyCollided(GameObject enemy)
    {
        base.OnEnemyCollided(enemy);
        Debug.Log("Collide with Enemy");
        gameObject.layer = LayerMask.NameToLayer("PlayerDescend");
        if (enemy.name.Contains("Fire"))
        {
          _animator.Play(burnAnimation);
        }
        else {
            _animator.Play(hitAnimation);
        }
    }

    protected override void OnCollectable(GameObject collectable)
    {
        collectable.SetActive(false);
        // Listeners get the running total, so the first insect sends 1.
        _insectCounter++;
        if (OnInsectCollect != null)
        {
            OnInsectCollect(_insectCounter);
        }
    }

    /// <summary>
    /// Only a grounded, living character can jump; the jump start time is set delayForJumpAnimation
    /// seconds past the current level time.
    /// </summary>
    public void OnJump()
    {
        if (_isDead)
        {
            return;
        }

        if (_isGrounded)
        {
            _isJump = true;
            _OnAir = true;
            _jumpStartTime = Time.timeSinceLevelLoad + delayForJumpAnimation;

            if (_animator != null)
            {
                _animator.CrossFade(jumpOuterAnimation, 0.125f);
            }
        }
    }
}
