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
#if UNITY_IOS
            Application.OpenURL(iOSURL);
#else
            Application.OpenURL(androidURL);
#endif
    }

    public bool UsesPlatformSpecificURL(){
        return usePlatformSpecificURLs;
    }
}
