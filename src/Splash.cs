/*
 * After Start, waits waitTimeInSeconds of scaled game time, then asks the scene navigator to load
 * the next scene.
 */
using System.Collections;
using UnityEngine;

public class Splash : MonoBehaviour {
    [SerializeField] private SceneNavigator sceneNavigator;
    [SerializeField] private float waitTimeInSeconds = 1f;

    private void Start() {
        StartCoroutine(WaitAndLoadMainMenu());
    }

    private IEnumerator WaitAndLoadMainMenu() {
        yield return new WaitForSeconds(waitTimeInSeconds);
        sceneNavigator.LoadNextScene();
    }
}
