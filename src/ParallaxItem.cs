/*
 * Sprite piece of a parallax layer that hides itself once it has scrolled past the left edge of
 * the main camera's view. On the first Awake it records its sprite bounds and a disable x just
 * beyond that edge. It then runs a coroutine that checks its position once per frame. Later
 * enables restart that coroutine, and disables stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParallaxItem : MonoBehaviour
{
    private float _disableXPos = 0f;
    private bool _isInitialized = false;

    private Bounds _spriteBounds;

    public Bounds SpriteBounds { get { return _spriteBounds; } }

    private void OnEnable()
    {
        if (this._isInitialized)
        {
            this.StartCoroutine("CheckDisablePosition");
        }
    }

    private void OnDisable()
    {
        // Stops coroutines that were started with this same name string.
        this.StopCoroutine("CheckDisablePosition");
    }

    private void Awake()
    {
        if (this._isInitialized == true)
        {
            return;
        }

        SpriteRenderer renderer = this.GetComponent<SpriteRenderer>();
        Vector3 viewBottomLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);

        this._spriteBounds = renderer.bounds;
        // Example: with the view's left edge at -9 and a half-width of 2, the item disables below
        // x = -12. At that point it is fully out of view plus one unit.
        this._disableXPos = viewBottomLeft.x - this._spriteBounds.extents.x - 1f;

        this._isInitialized = true;

        this.StartCoroutine("CheckDisablePosition");
    }

    private IEnumerator CheckDisablePosition()
    {
        while (true)
        {
            if (this.transform.position.x < this._disableXPos)
            {
                this.gameObject.SetActive(false);
            }
            // Checks again after each rendered frame, for as long as the object stays active.
            yield return new WaitForEndOfFrame();
        }
    }
}
