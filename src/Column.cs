/*
 * Deactivates its own game object each frame once its x position falls below a configured
 * threshold.
 */
using UnityEngine;

public class Column : MonoBehaviour
{
    [SerializeField]
    private float _leftRemovePosX = 0f;

    private void Update()
    {
        if (this.transform.position.x < this._leftRemovePosX)
        {
            this.gameObject.SetActive(false);
        }
    }
}
