/*
 * Scrolls the floor of a runner level made of prefabs loaded from Resources under a quest-named
 * folder. Start places the first floor at the left screen edge. MoveStage is called each frame by
 * the game manager. It moves each tile left by the speed multiplier and destroys tiles once past
 * the left edge. It spawns the next prefab one length to the right when the front tile's end nears
 * the right edge. It keeps the leading tile in slot 0.
 */
using UnityEngine;

public class SceneLayoutManager : MonoBehaviour
{
    [SerializeField]
    private float           _floorPrefabLength = 80;
    [SerializeField]
    private int             _totalFloorTiles = 2;
    [SerializeField]
    private QuestName       _currentQuestName;

    [SerializeField]
    private float           _tileMoveSpeed  = 3.5f;
    
    private GameObject[]    _layoutTile;
    private float           _leftMarginX;
    private float           _rightMarginX;
    /// <summary>
    /// Number of the next floor prefab to load (floor_N); the first prefab loaded is floor_2.
    /// </summary>
    public int              _nextTileIndex = 2;
    private string          _questName = string.Empty;

    // Start is called before the first frame update
    public void Start()
    {
        GameObject go = null;
        // Viewport (0,0) is the bottom-left corner in world space; its X becomes the left margin.
        Vector3 pos = Camera.main.ViewportToWorldPoint(Vector3.zero);
        if(_currentQuestName == QuestName.JANET_QUEST)
        {
            _questName = "Janet";
        }
        else if(_currentQuestName == QuestName.MERLE_QUEST)
        {
            _questName = "Merle";
        }
        else if(_currentQuestName == QuestName.UGA_QUEST)
        {
            _questName = "Uga";
        }

        _leftMarginX = pos.x;
        _rightMarginX = Camera.main.ViewportToWorldPoint(Vector3.one).x;

        pos.y = 0;
        // The first tile's centre sits half a prefab length right of the left screen edge, at y =
        // 0.
        pos.x += _floorPrefabLength/2;
        pos.z = 0;
        
        go = Resources.Load<GameObject>(string.Format("{0}/floor_{1}",_questName, _nextTileIndex));
        go = Instantiate(go);
        go.transform.SetParent(transform);
        go.transform.position = pos;
        _layoutTile = new GameObject[2];
        _layoutTile[0] = go;

        // The += both increments and passes the new value. With _totalFloorTiles 2: 2 → Repeat(3,
        // 2) = 1, so later prefabs are floor_1, floor_0, floor_1, and so on.
        _nextTileIndex = (int)Mathf.Repeat(_nextTileIndex += 1, _totalFloorTiles);
    }
    public void MoveStage() 
    {
        bool    isCompleted = false;
        for (int i = 0; i < _layoutTile.Length; i++)
        {
            if(_layoutTile[i] != null)
            {
                // Example: default speed 3.5 with multiplier 1.5 moves tiles 5.25 units per
                // second.
                _layoutTile[i].transform.Translate(-(Time.deltaTime * _tileMoveSpeed * GameManager.GetCurrentSpeedMultiplyer), 0, 0);
                // A tile is removed once its centre is half a length plus 2 units left of the
                // screen edge.
                if(_layoutTile[i].transform.position.x < (_leftMarginX - (_floorPrefabLength /2) - 2))
                {
                    Destroy(_layoutTile[i]);
                    _layoutTile[i] = null;
                    isCompleted = true;
                }
            }    
        }

        // The index check always passes after the Repeat in Start, because Repeat keeps the value
        // below _totalFloorTiles.
        if(_layoutTile[_layoutTile.Length - 1] == null 
            && _nextTileIndex <= _totalFloorTiles)
        {
            // instantiate 3rd tile if width is greater then <2nd tile pos.x + _prefabLength/2 - (left + right margin)>
            if((_layoutTile[_layoutTile.Length - 2].transform.position.x + 40 - _rightMarginX) < 5)
            {
                Vector3     pos = _layoutTile[_layoutTile.Length - 2].transform.position;
                GameObject  go = Resources.Load<GameObject>(string.Format("{0}/floor_{1}",_questName, _nextTileIndex));
                pos.x += _floorPrefabLength;
                go = Instantiate(go);
                go.transform.SetParent(transform);
                go.transform.position = pos;
                _layoutTile[_layoutTile.Length - 1] = go;

                _nextTileIndex = (int)Mathf.Repeat(_nextTileIndex += 1, _totalFloorTiles);
            }
        }
        
        if(!isCompleted)
        {
            return;
        }
        
        //shift array

        for (int i = 0; i < _layoutTile.Length; i++)
        {
            if(_layoutTile[i] == null)
            {
                if(i+1 < _layoutTile.Length)
                {
                    if(_layoutTile[i+1] != null)
                    {
                        _layoutTile[i] = _layoutTile[i+1];
                        _layoutTile[i+1] = null;
                    }
                }
            }
        }
    }
}
