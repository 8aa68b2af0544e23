/*
 * Keeps one persistent loader object across scenes and exposes a static LoadScene. LoadScene shows
 * a loading display, waits, then loads the named scene asynchronously. The sceneLoaded callback
 * hides the display, restores time scale to 1 and removes itself after one load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] private GameObject _loaderParent;
    [SerializeField] private GameObject _loaderCube;
    
    static SceneLoader _instance = null;

    private void Awake()
    {
        // The first instance survives scene changes. Copies found in later scenes destroy
        // themselves, so _instance stays the first one.
        if (_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            _loaderParent.SetActive(false);
            _loaderCube.SetActive(false);
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void LoadScene(string sceneName)
    {
        // Requires an instance created in Awake before any call.
        _instance.StartCoroutine(LoadCo(sceneName));
    }

    static IEnumerator LoadCo(string sceneName)
    {
        SceneManager.sceneLoaded += OnSceneLoadComplete;;
        _instance._loaderParent.SetActive(true);
        _instance._loaderCube.SetActive(true);
        // Fixed two-second loader display before the load begins, in real time so a paused scene loads too.
        yield return new WaitForSecondsRealtime(2.0f);
        SceneManager.LoadSceneAsync(sceneName);
    }

    static void OnSceneLoadComplete(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneLoadComplete;
        _instance._loaderParent.SetActive(false);
        _instance._loaderCube.SetActive(false);
        // Restores normal speed after a paused game, such as the 0.000001 time scale set while
        // paused.
        if (Time.timeScale < 1f)
        {
            Time.timeScale = 1f;
        }
    }
}
