using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads its configured scene, raising OnGoingToNavigateSceneEvent first so listeners can save.
/// </summary>
public class SceneNavigator : MonoBehaviour
{
    public delegate void OnGoingToNavigateSceneEventHandler();
    public event OnGoingToNavigateSceneEventHandler OnGoingToNavigateSceneEvent;

    [Tooltip("The name of the Scene to load")]
    [SerializeField] private string sceneName;

    public void LoadNextScene()
    {
        if (OnGoingToNavigateSceneEvent != null)
        {
            OnGoingToNavigateSceneEvent();
        }

        SceneManager.LoadScene(sceneName);
    }
}
