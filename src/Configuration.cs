/*
 * Holds tuning values for dragging and for character-to-mic interaction behind a single static
 * instance; a second copy destroys its own GameObject in Awake.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Configuration : MonoBehaviour {

    private static Configuration instance;

    public static Configuration Instance
    {
        get
        {
            return instance;
        }
    }

    [Tooltip("A Character and Mic must be within this distance to interact")]
    public float charToMicProximityThreshold;

    [Tooltip("Time it takes for a Draggable to fall")]
    public float timeToFall = 1.0f;

    /// <summary>
    /// Lets callers compare squared distances without taking a square root; a threshold of 2 gives
    /// 4.
    /// </summary>
    public float CharToMicThresholdSquared
    {
        get { return charToMicProximityThreshold * charToMicProximityThreshold; }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
