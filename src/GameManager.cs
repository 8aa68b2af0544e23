/*
 * Holds the global speed multiplier in a static field and raises it over time. Start resets the
 * multiplier to 1, then adds 0.125 every 10 seconds. Each new value is sent through OnSpeedChange.
 */
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour
{

    public static System.Action<float>  OnSpeedChange;

    /// <summary>
    /// Static, so every GameManager and subclass shares one value; read through
    /// GetCurrentSpeedMultiplyer.
    /// </summary>
    private static float _currentSpeed = 1;
    [SerializeField]
    protected SceneLayoutManager  _tileLayout;


    public static float GetCurrentSpeedMultiplyer 
    { 
        get
        {
            return _currentSpeed;
        }
        set
        {
            _currentSpeed = value;
        }
    }
    
    private System.Collections.IEnumerator Start() 
    {
        _currentSpeed = 1;
        while(_currentSpeed < 5)
        {
            yield return new WaitForSeconds(10);
            // The clamp caps the value at 2, reached after 8 steps (80 seconds). Because the value
            // stays below 5, the loop keeps going and re-sends 2 every 10 seconds.
            _currentSpeed = Mathf.Clamp(_currentSpeed + 0.125f, 1, 2);
            OnSpeedChange?.Invoke(_currentSpeed);
        }
    }
    
    protected virtual void Update() 
    {}
}
