using System.Collections.Generic;
using UnityEngine;

public class MicList : MonoBehaviour
{
    // Global list of Mic references
    public static HashSet<Mic> mics = new HashSet<Mic>();

    /// <summary>
    /// Assigned in Start. FindNearbyMic called before any MicList Start would read a null
    /// configuration.
    /// </summary>
    private static Configuration configuration;

    /*** Unity Messages ***/
    private void Awake()
    {
        // Registers mics that were enabled before this subscribed to Mic events. Only active
        // objects are found.
        foreach(Mic mic in FindObjectsOfType<Mic>())
        {
            mics.Add(mic);
        }
        RegisterEventHandlers();
    }

    private void Start()
    {
        configuration = Configuration.Instance;
    }

    private void AddMic(Mic mic)
    {
        mics.Add(mic);
    }

    private void RemoveMic(Mic mic)
    {
        mics.Remove(mic);
    }

    /// <summary>
    /// Returns the nearest unoccupied mic in 2D, or null if none is in range.
    /// </summary>
    public static Mic FindNearbyMic(Character character)
    {
        Mic closest = null;

        if (mics.Count > 0) // prevent null exceptions
        {
            float closestDistanceSqr = Mathf.Infinity;
            Vector2 directionToTarget;
            float squaredDistance;
            foreach (Mic mic in mics)
            {

                if (mic != null && mic.IsAvailable) // unity's existence check
                {
                    directionToTarget = character.transform.position - mic.transform.position;
                    squaredDistance = Vector2.SqrMagnitude(directionToTarget);

                    // if the character is within a configurable distance of the mic and
                    // the mic is the closest so far, set the new closest
                    if (squaredDistance < closestDistanceSqr && squaredDistance < configuration.CharToMicThresholdSquared)
                    {
                        closest = mic;
                        closestDistanceSqr = squaredDistance;
                    }
                }
            }
        }
        return closest;
    }

    private void OnDestroy()
    {
        DeregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        /*** OnEnabled Event Handlers ***/
        // 1. So it can be found by the Character
        Mic.OnEnabledEvent += AddMic;
        Mic.OnDisabledEvent += RemoveMic;
    }

    private void DeregisterEventHandlers()
    {
        /*** OnEnabled Event Handlers ***/
        // 1. So it can be found by the Character
        Mic.OnEnabledEvent -= AddMic;
        Mic.OnDisabledEvent -= RemoveMic;
    }
}
