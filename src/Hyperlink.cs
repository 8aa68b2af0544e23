using UnityEngine;

public class Hyperlink : MonoBehaviour {
    [SerializeField] [Tooltip("Use different URLs for Android and iOS")]
    private bool usePlatformSpecificURLs;
    [SerializeField] private string url;
    [SerializeField] private string androidURL;
    [SerializeField] private string iOSURL;

    public void Open(){
        if (!usePlatformSpecificURLs)
            Application.OpenURL(url);
        else
            Application.OpenURL(androidURL);
    }

    public bool UsesPlatformSpecificURL(){
        return usePlatformSpecificURLs;
    }
}
