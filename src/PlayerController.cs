/*
 * Base player component that turns physics contacts and trigger overlaps into game reactions.
 * Ground collisions spawn a smoke puff and mark the player grounded. MoveablePlatform collisions
 * parent the player to the platform. Triggers are dispatched by tag, either to static events for
 * coins, specials and enemy or death, or to virtual hooks that subclasses override. Every trigger
 * is ignored while the player is dead or paused. Speed changes from GameManager scale the animator
 * through the animMultiplyer float.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    protected Rigidbody2D _rigidbody2D;
    [SerializeField]
    public Animator _animator;

    protected bool _isGrounded = false;
    public bool _isDead = false;
    public bool _isPause = false;

    /// <summary>
    /// These events are static, so they are shared by every player instance. Listeners receive the
    /// touched object. OnEnemy fires for enemy contact and for death triggers alike.
    /// </summary>
    public static System.Action<GameObject> OnCoins;
    public static System.Action<GameObject> OnSpecials;
    public static System.Action<GameObject> OnEnemy;

    /// <summary>
    /// Vertical offset from the player's position at which the landing smoke puff is placed.
    /// </summary>
    public float smokeYposition = -0.5f;

    protected virtual void FixedUpdate()
    {
    }

    private void OnEnable()
    {
        GameManager.OnSpeedChange += OnSpeedChange;
    }

    private void OnDisable()
    {
        GameManager.OnSpeedChange -= OnSpeedChange;
    }

    protected void OnSpeedChange(float currentSpeed)
    {
        Debug.Log(currentSpeed);
        // Needs _animator to be assigned. The parameter name must exist in the animator
        // controller.
        this._animator.SetFloat("animMultiplyer", currentSpeed);
    }

    protected virtual void OnGrounded(GameObject ground)
    {
        this._isGrounded = true;
    }

    protected virtual void OnMoveableGrounded()
    {
        this._isGrounded = true;
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("On Collision : " + collision.gameObject.name);
        if (collision.gameObject.tag == "Ground")
        {
            GameObject smokePuff = Resources.Load<GameObject>("Smoke_puff");
            // Created under the player and then reparented to the ground, so the puff stays with
            // the ground object instead of following the player.
            smokePuff = Instantiate(smokePuff, transform);
            smokePuff.transform.SetParent(collision.transform);

            Vector3 pos = transform.position;
            pos.y += smokeYposition;
            smokePuff.transform.position = pos;

            this.OnGrounded(collision.gameObject);
        }

        if (collision.gameObject.tag == "MoveablePlatform")
        {
            // Parenting makes the player's transform follow the platform as it moves.
            this.transform.SetParent(collision.transform);
            this.OnMoveableGrounded();
        }
    }

    protected virtual void OnEnemyCollided(GameObject enemy)
    {
        if (OnEnemy != null)
        {
            OnEnemy.Invoke(enemy);
        }
    }

    protected virtual void OnCollectable(GameObject collectable)
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // Enemy contact while dead or paused is ignored, like every other trigger.
        if (collision.gameObject.tag == "Enemy" && _isDead == false && this._isPause == false)
        {
            Debug.Log("Enemy collided");
            this._isDead = true;
            // Zeroes the velocity before listeners are notified, so the player stops where it was
            // hit.
            this._rigidbody2D.velocity = Vector2.zero;
            this.OnEnemyCollided(collision.gameObject);
        }
        else if (_isDead == false && this._isPause == false)
        {
            if (collision.gameObject.tag == "Finish")
            {
                // Finish triggers end handling here without any reaction.
                return;
            }

            if (collision.gameObject.tag == "Coins")
            {
                if (PlayerController.OnCoins != null)
                {
                    PlayerController.OnCoins.Invoke(collision.gameObject);
                }
            }
            else if (collision.gameObject.tag == "Specials")
            {
                if (PlayerController.OnSpecials != null)
                {
                    PlayerController.OnSpecials.Invoke(collision.gameObject);
                }
            }
            else if (collision.gameObject.tag == "DeathTrigger")
            {
                this._isDead = true;
                // Deactivating the object runs OnDisable, which unsubscribes from speed changes.
                this.gameObject.SetActive(false);

                // Death triggers reuse the enemy path, so OnEnemy listeners handle both ways of
                // dying, even though the object is already inactive.
                this.OnEnemyCollided(collision.gameObject);
            }
            else if (collision.gameObject.tag == "FlyingBird")
            {
                // Expects the bird to have an Animator with a Bird_Flyaway state.
                collision.gameObject.GetComponent<Animator>().Play("Bird_Flyaway");
            }
            else if (collision.gameObject.tag == "Collectable")
            {
                GameObject collectEffect = Resources.Load<GameObject>("Insect_collect_ParticlesFX");
                // The effect is created unparented at the collectable's position before the
                // subclass hook handles the pickup.
                collectEffect = Instantiate(collectEffect);

                collectEffect.transform.position = collision.transform.position;
                this.OnCollectable(collision.gameObject);
            }
            else if (collision.gameObject.tag == "Bolt")
            {
                // Bolts go to the same hook as collectables but without a particle effect.
                this.OnCollectable(collision.gameObject);
            }
        }
    }
}
