using UnityEngine;
using UnityEngine.EventSystems;

public class CrossPromoAgeGate : MonoBehaviour {

    [SerializeField]
    AgeVerifier ageVerifier;
    string urlToOpen;

    /*
     *	Call this function to verify the user meets the age requirement before opening the desired url.
     *	(Ex: When user clicks on a URL button)
     */
    public void VerifyAndOpenURL(string url){
        // The url is kept until verification succeeds, and OpenURL uses it then. A second call
        // before that replaces it.
        urlToOpen = url;
        ShowAgeGate();
    }

    /*
     *	Presents the age gate UI.
     */
    private void ShowAgeGate(){

        ageVerifier.gameObject.SetActive(true);
    }

    /*
     *	Called when the user has been verified.
     *	Will open the url in default browser.
     */
    public void OpenURL(){
        Application.OpenURL(urlToOpen);
    }
}
