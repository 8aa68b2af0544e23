/*
 * Destroys its own GameObject destroyTimeInterval seconds after Start, through a delayed Invoke by
 * method name.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
    public float destroyTimeInterval;

    // Use this for initialization
    void Start()
    {
        this.Invoke("DestroyObject", destroyTimeInterval);
    }

    void DestroyObject()
    {
        Destroy(this.gameObject);
    }
}
