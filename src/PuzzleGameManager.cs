/*
 * Runs a drag-and-drop jigsaw. Two seconds after start, each tile records its solved position,
 * shrinks to 0.75 scale and slides to a random spot on the left or right of the view. LeanTouch
 * finger events pick the tile under the finger on the Tile layer and drag it on a plane facing the
 * camera. A tile snaps home within the snapping distance, or glides back to its scattered spot on
 * release. When every tile is placed, input is unhooked, the hint panel fades in, and two seconds
 * later the ending dialog and objects appear.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Touch;
using UnityEngine;
using DG.Tweening;

public class PuzzleGameManager : MonoBehaviour
{
    [SerializeField] PuzzleObject[] _puzzleTiles;
    [SerializeField] private SimpleDialogUIController _dialogUiController;
    [SerializeField] private GameObject _questEndingGo;
    [SerializeField] private GameObject _hintPanel;
    /// <summary>
    /// Holds the solved positions, filled by array slot but read back by each tile's ObjectId, so
    /// the two must match. It stays null until the shuffle, which blocks selection before then.
    /// </summary>
    private Vector2[] _tilePositions;
    [SerializeField] private int _numCompletedTile = 0;
    Vector3 _fingerDownOffset;
    PuzzleObject _selectedTile;
    Plane _plane;

    [SerializeField] private float _snappingDistance = 0.5f;
    public GameObject eventSystem;

    private void OnEnable()
    {
        // The event system stays off until the tiles are scattered. ShuffleTile turns it back on.
        eventSystem.SetActive(false);
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;
    }

    private void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnFingerSet -= DragTile;
    }

    private void Start()
    {
        Invoke("ShuffleTile", 2f);
    }

    private void ShuffleTile()
    {
        Vector3 leftBoundary = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 rightBoundary = Camera.main.ViewportToWorldPoint(new Vector3(1, 0));
        leftBoundary.z = 0;
        // Both anchors are shifted 3 units right and up from the bottom corners of the view. The
        // first half of the tiles goes near the left anchor and the rest near the right one; with
        // 5 tiles, 5/2 = 2 go left and 3 go right.
        leftBoundary += Vector3.right * 3 + Vector3.up * 3;
        rightBoundary.z = 0;
        rightBoundary += Vector3.right * 3+ Vector3.up * 3;
        // A default plane whose normal and position are set on each finger down.
        _plane = new Plane();
        _tilePositions = new Vector2[_puzzleTiles.Length];

        for (int i = 0; i < _puzzleTiles.Length/2; i++)
        {
            Vector3 endPosition = leftBoundary + Vector3.up * Random.Range(-1.5f, 5.5f) + Vector3.right * Random.Range(-2f, 0.5f );
            _tilePositions[i] = _puzzleTiles[i].transform.position;
            _puzzleTiles[i].transform.localScale = Vector3.one * 0.75f;
            StartCoroutine(MoveTile(_puzzleTiles[i], endPosition));
        }
        
        for (int i = _puzzleTiles.Length/2; i < _puzzleTiles.Length; i++)
        {
            Vector3 endPosition = rightBoundary + Vector3.up * Random.Range(-1.5f, 5.5f) + Vector3.left * Random.Range(4f, 6.5f );
            _tilePositions[i] = _puzzleTiles[i].transform.position;
            _puzzleTiles[i].transform.localScale = Vector3.one * 0.75f;
            StartCoroutine(MoveTile(_puzzleTiles[i], endPosition));
        }

        eventSystem.SetActive(true);
    }
    IEnumerator MoveTile(PuzzleObject obj, Vector3 endPos)
    {
        // The slide ends early if the player grabs the tile or its collider was disabled by
        // snapping. Either way, the return spot becomes the scatter target, not where the tile
        // stopped.
        while (obj.transform.position != endPos && obj != _selectedTile && obj.GetComponent<Collider2D>().enabled)
        {
            // Moves the tile 10 world units per second toward the target.
            obj.transform.position = Vector3.MoveTowards(obj.transform.position, endPos, Time.deltaTime*10);
            yield return null;
        }

        obj.Initialize(endPos);
        yield return null;
    }
    void OnFingerDown(LeanFinger finger)
    {
        Vector2 point = Camera.main.ScreenToWorldPoint(finger.ScreenPosition);
        // A zero-direction, zero-distance cast tests only what lies under the finger, limited to
        // the Tile layer.
        RaycastHit2D hit = Physics2D.Raycast(point, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Tile"));

        // Only one tile can be held at a time.
        if (hit && _tilePositions != null && _selectedTile == null)
        {
            Ray cameraRay = Camera.main.ScreenPointToRay(finger.ScreenPosition);
            float dist = 0;

            _selectedTile = hit.collider.GetComponent<PuzzleObject>();
            // Sorting order 6 draws the held tile above the resting tiles at 5.
            _selectedTile.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 6;
            // A plane through the tile, facing along the camera ray, keeps the drag at the tile's
            // depth. The offset keeps the grab point under the finger instead of jumping the
            // tile's center there.
            _plane.SetNormalAndPosition(cameraRay.direction, _selectedTile.transform.position);
            _plane.Raycast(cameraRay, out dist);
            _fingerDownOffset = _selectedTile.transform.position - cameraRay.GetPoint(dist);

            LeanTouch.OnFingerSet += DragTile;
        }
    }

    void OnFingerUp(LeanFinger finger)
    {
        // Unhooked before the null check so a release never leaves dragging attached.
        LeanTouch.OnFingerSet -= DragTile;

        if (_selectedTile == null)
            return;
        
        _selectedTile.gameObject.GetComponent<SpriteRenderer>().sortingOrder =5;
        // An unsnapped tile glides back to the spot recorded by Initialize.
        _selectedTile.transform.DOMove(_selectedTile.InitialPosition, 0.25f).SetEase(Ease.Linear);
        _selectedTile = null;
    }

    void DragTile(LeanFinger finger)
    {
        Ray cameraRay = Camera.main.ScreenPointToRay(finger.ScreenPosition);
        float dist = 0;
        
        _plane.Raycast(cameraRay, out dist);
        
        _selectedTile.transform.position = _fingerDownOffset + cameraRay.GetPoint(dist);  
        // Comparing squared distances avoids a square root. With a snapping distance of 0.5, the
        // tile snaps once sqrMagnitude is at most 0.25.
        dist = (_tilePositions[_selectedTile.ObjectId] - (Vector2)_selectedTile.transform.position).sqrMagnitude;

        if (dist <= _snappingDistance *_snappingDistance )
        {
            // Dragging stops as soon as the tile snaps, and the selection is cleared, so
            // OnFingerUp does not send the tile back.
            LeanTouch.OnFingerSet -= DragTile;
            _selectedTile.gameObject.GetComponent<SpriteRenderer>().sortingOrder =5;
            var boxCollider = _selectedTile.gameObject.GetComponent<BoxCollider2D>();
            var polygonCollider = _selectedTile.gameObject.GetComponent<PolygonCollider2D>();

            // Disabling the collider keeps the placed tile out of the Tile raycast and ends any
            // MoveTile loop still running for it.
            if (boxCollider != null)
            {
                _selectedTile.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
            else if (polygonCollider != null)
            {
                _selectedTile.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
            }
            
            _selectedTile.transform.DOMove(_tilePositions[_selectedTile.ObjectId], 0.25f).SetEase(Ease.OutBounce);
            _selectedTile.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
            _selectedTile = null;
            _numCompletedTile++;

            // The puzzle is done when the number of snaps reaches the number of tiles.
            if (_numCompletedTile >= _puzzleTiles.Length)
            {
                // Hides the tiles' shared parent, taken from the first tile.
                _puzzleTiles[0].transform.parent.gameObject.SetActive(false);
                _hintPanel.SetActive(true);
                _hintPanel.GetComponent<SpriteRenderer>().DOColor(new Color(1,1,1,1), 1f);
                LeanTouch.OnFingerDown -= OnFingerDown;
                LeanTouch.OnFingerUp -= OnFingerUp;
                LeanTouch.OnFingerSet -= DragTile;
                // Name-based Invoke, so EndGame must keep its name.
                Invoke("EndGame", 2f);
            }
        }
    }

    private void EndGame()
    {
        _dialogUiController.ShowDialog();
        _dialogUiController.GetComponent<GameEndingUIController>()._hintBtn.gameObject.SetActive(false);
        _questEndingGo.SetActive(true);
    }
}
