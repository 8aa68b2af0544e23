/*
 * Reports the start and end of a gameplay scene to the Kidoz ad manager and logs the ad-block
 * status.
 */
using UnityEngine;

public class GameCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    KidozManager.Instance.OnGameStart();
		Debug.Log("[GameCheck] $$$$$$$$$$ (remove_ads)=: " + Purchaser.Instance.PurchasedAdBlock() );
	}
	
	void OnDestroy()
	{
	    KidozManager.Instance.OnGameEnd();
	}
}
