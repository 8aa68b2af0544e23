/*
 * Main menu: clears unused assets and forces garbage collection on start, then loads a scene by
 * name for each menu button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MainUIcontroller : MonoBehaviour
{                            
    private void Start() 
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void OnPuzzleClick()
    {
        SceneManager.LoadScene("puzzle");
    }

    public void OnJanetQuestClick()
    {
        SceneManager.LoadScene("janet_scene_1");
    }

    public void OnMarleQuestClick()
    {
        SceneManager.LoadScene("marle_quest");
    }

    public void OnUgaQuestClick()
    {
        SceneManager.LoadScene("uga_quest");
    }
}
