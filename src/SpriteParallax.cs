/*
 * Scrolls one parallax layer of sprite items and keeps it filled from a pool. The scene-assigned
 * item list holds the items currently in play. ScrollParallax moves active items left by speed
 * times the game speed multiplier. It also moves items that ParallaxItem has deactivated back to
 * the pool. Once the last item has moved past a threshold distance, it spawns a new one. New items
 * go just off the right screen edge at a fixed height, or, when min and max distance are equal,
 * exactly that distance right of the previous item.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteParallax : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _parallaxPrefab;

    [SerializeField]
    private float _minDistance = 0f;

    [SerializeField]
    private float _maxDistance = 0f;

    [SerializeField]
    private float _yPos = 0f;

    /// <summary>
    /// Must hold at least one item at start, since Start uses its last element as the spacing
    /// reference.
    /// </summary>
    [SerializeField]
    private List<ParallaxItem> _parallaxItems;

    [SerializeField]
    protected float _parallaxSpeed = 1f;

    /// <summary>
    /// True when min and max distances differ. Items then spawn off-screen with random spacing;
    /// otherwise they follow each other at the fixed distance.
    /// </summary>
    private bool _useRandomPos = true;

    private List<ParallaxItem> _parallaxItemsPool = null;
    private ParallaxItem _lastAddedItem;

    private float _nextAddPosition;
    private float _screenRightEdgeX;

    private void Start()
    {
        GameObject prefab = null;
        ParallaxItem item = null;
        float nextDistance = 0f;

        this._parallaxItemsPool = new List<ParallaxItem>();

        this._useRandomPos = !Mathf.Approximately(this._minDistance, this._maxDistance);

        // The pool starts with three inactive instances of random prefabs. GetParallaxItem takes
        // from this pool and adds another such instance when it is empty.
        for (int i = 0; i < 3; i++)
        {
            prefab = this._parallaxPrefab[Random.Range(0, this._parallaxPrefab.Length)];

            prefab = Instantiate(prefab, this.transform);
            item = prefab.GetComponent<ParallaxItem>();
            item.gameObject.SetActive(false);

            this._parallaxItemsPool.Add(item);
        }

        // Example: with the last item at x = 4 and a distance of 3, the next spawn happens once
        // that item reaches x = 1.
        nextDistance = Mathf.Approximately(this._minDistance, _maxDistance) ? this._minDistance : Random.Range(this._minDistance, this._maxDistance);
        this._lastAddedItem = this._parallaxItems[this._parallaxItems.Count - 1];
        this._nextAddPosition = this._lastAddedItem.transform.position.x - nextDistance;

        // World x of the viewport's right edge, used to place randomly spaced items just out of
        // view.
        this._screenRightEdgeX = Camera.main.ViewportToWorldPoint(Vector3.one).x;
    }

    public void ScrollParallax()
    {
        float movingAmount = Time.deltaTime * this._parallaxSpeed * GameManager.GetCurrentSpeedMultiplyer;

        // Iterates backwards so that RemoveAt does not skip the element that follows.
        for (int i = this._parallaxItems.Count - 1; i >= 0; i--)
        {
            if (this._parallaxItems[i].gameObject.activeSelf == false)
            {
                ParallaxItem item = this._parallaxItems[i];
                this._parallaxItems.RemoveAt(i);
                this._parallaxItemsPool.Add(item);
            }
            else
            {
                Vector3 pos = this._parallaxItems[i].transform.position;
                pos.x -= movingAmount;
                this._parallaxItems[i].transform.position = pos;
            }
        }

        // At most one item is spawned per call.
        if (this._lastAddedItem.transform.position.x <= this._nextAddPosition)
        {
            float nextDistance = 0f;
            ParallaxItem item = this.GetParallaxItem();

            if (this._useRandomPos)
            {
                // The centre sits half a sprite width past the screen edge, so the sprite's left
                // edge lines up with the right edge of the view.
                item.transform.position = Vector3.up * this._yPos + Vector3.right * (this._screenRightEdgeX + item.SpriteBounds.extents.x);
            }
            else
            {
                // Keeps the previous item's y and places the new item exactly _minDistance to its
                // right.
                item.transform.position = this._lastAddedItem.transform.position + Vector3.right * this._minDistance;
            }

            nextDistance = Mathf.Approximately(this._minDistance, this._maxDistance) ? this._minDistance : Random.Range(this._minDistance, this._maxDistance);

            this._parallaxItems.Add(item);
            // The threshold is measured from the new item, which becomes the reference for the
            // next spawn.
            this._nextAddPosition = item.transform.position.x - nextDistance;

            // Activated only after positioning, so ParallaxItem's restarted coroutine checks from
            // the new position.
            item.gameObject.SetActive(true);
            this._lastAddedItem = item;
        }
    }

    private ParallaxItem GetParallaxItem()
    {
        ParallaxItem item = null;

        if (this._parallaxItemsPool.Count == 0)
        {
            // With the pool empty, one new random prefab instance is created inactive, so the pick
            // below always finds an item.
            GameObject instance = Instantiate(this._parallaxPrefab[Random.Range(0, this._parallaxPrefab.Length)], this.transform);
            instance.SetActive(false);
            this._parallaxItemsPool.Add(instance.GetComponent<ParallaxItem>());
        }

        // Picks randomly from the pool, so the order of prefabs in the layer varies.
        int index = Random.Range(0, this._parallaxItemsPool.Count);
        item = _parallaxItemsPool[index];
        this._parallaxItemsPool.RemoveAt(index);

        return item;
    }
}
