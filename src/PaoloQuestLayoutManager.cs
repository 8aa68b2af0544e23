/*
 * Spawns and scrolls obstacle columns. Active columns move left at a fixed 2.5 units per second.
 * Each new column appears at a configured x with a random height between -2 and 2. The next column
 * is spawned once the last one has travelled left by a random distance. A column deactivates
 * itself past its own threshold and is then reused. A new instance of one of five prefabs loaded
 * from Resources is made only when no inactive column exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaoloQuestLayoutManager : MonoBehaviour
{
    [SerializeField]
    private float _columnAddMinDistance = 5f;

    [SerializeField]
    private float _columnAddMaxDistance = 10f;

    [SerializeField]
    private float _columnAddXPos = 0f;

    private List<Column> _colums = null;
    private Column _lastColumnAdded = null;

    private float _nextColumnToAdd = 0f;

    private void Start()
    {
        this._colums = new List<Column>();

        this.AddNewColumn();
    }

    private void Update()
    {
        for (int i = 0; i < this._colums.Count; i++)
        {
            if (this._colums[i].gameObject.activeSelf == false)
            {
                continue;
            }

            // Uses a fixed speed that, unlike the parallax layers, ignores the game speed
            // multiplier.
            this._colums[i].transform.Translate(Time.deltaTime * -2.5f, 0, 0);
        }

        // Relies on Start having spawned a first column, since _lastColumnAdded is read here every
        // frame.
        if (this._lastColumnAdded.transform.position.x <= this._nextColumnToAdd)
        {
            this.AddNewColumn();
        }
    }

    private void AddNewColumn()
    {
        this._lastColumnAdded = this.GetColumsFromPool();
        this._lastColumnAdded.transform.position = Vector3.right * this._columnAddXPos + Vector3.up * Random.Range(-2f, 2f);

        // Example: with add x 10 and a distance range of 5 to 10, a draw of 7 gives a threshold of
        // 3. The next column then spawns after this one moves 7 units, about 2.8 seconds at 2.5
        // units per second.
        this._nextColumnToAdd = this._columnAddXPos - Random.Range(this._columnAddMinDistance, this._columnAddMaxDistance);
    }

    private Column GetColumsFromPool()
    {
        Column col = null;

        for (int i = 0; i < this._colums.Count; i++)
        {
            if (this._colums[i].gameObject.activeSelf == false)
            {
                col = this._colums[i];
                col.gameObject.SetActive(true);
                break;
            }
        }

        if (col == null)
        {
            // The integer Random.Range excludes its maximum, so this picks one of the prefabs
            // "Column 0" to "Column 4".
            int index = Random.Range(0, 5);
            GameObject prefab = Resources.Load<GameObject>("Column " + index);
            prefab = Instantiate(prefab, this.transform);

            col = prefab.GetComponent<Column>();
            this._colums.Add(col);
        }

        return col;
    }
}
