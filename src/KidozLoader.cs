/*
 * Makes sure one Kidoz ad manager exists: on the first load it is created from the prefab, and on
 * later loads the existing one is relinked at the end of the frame.
 */
using UnityEngine;
using System.Collections;

public class KidozLoader : MonoBehaviour {

    [SerializeField] private GameObject kidozManagerPrefab;

	// Use this for initialization
	void Awake () 
	{
	    if (KidozManager.Instance == null)
		    Instantiate(kidozManagerPrefab);
		else
		    StartCoroutine(ReLink());
	}
	
	IEnumerator ReLink()
	{
	    yield return new WaitForEndOfFrame();
        KidozManager.Instance.ReLinkOtherAPI();
    }
}
