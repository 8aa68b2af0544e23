/*
 * Reports the main menu opening and closing to the Kidoz ad manager and logs the ad-block status.
 */
using UnityEngine;

public class MainMenuCheck : MonoBehaviour {

	void Start () 
	{
        KidozManager.Instance.OnMainMenuStart();
        Debug.Log("[MainMenuCheck] $$$$$$$$$$ (remove_ads)=: " + Purchaser.Instance.PurchasedAdBlock() );
	}

	void OnDestroy()
	{
	    KidozManager.Instance.OnMainMenuEnd();

    }
}
