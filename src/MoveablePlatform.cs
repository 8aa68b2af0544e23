using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Only local X moves; Y and Z are left untouched.
/// </summary>
public class MoveablePlatform : MonoBehaviour
{
    public float endValue; // The end value of the move
    public float duration; // The duration of the move
    private float startValue; // The start value of the move

    private void Start()
    {
        // Local X is captured once, so the platform always returns to where it sat at Start.
        startValue = transform.localPosition.x; // Get the initial x value of the game object
        StartCoroutine(MovePlatform()); // Start the coroutine to move the platform
    }

    private IEnumerator MovePlatform()
    {
        while (true)
        {
            transform.DOLocalMoveX(endValue, duration); // Move the object to the end value
            // Waiting the same duration keeps each tween finished before the next starts; the
            // timer and tween run separately, so a slowed time scale or a changed duration could
            // overlap moves.
            yield return new WaitForSeconds(duration); // Wait for the move to complete
            transform.DOLocalMoveX(startValue, duration); // Move the object back to the start value
            yield return new WaitForSeconds(duration); // Wait for the move to complete
        }
    }
}
