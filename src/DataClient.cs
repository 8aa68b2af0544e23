using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;

public class DataClient : MonoBehaviour {

	[SerializeField]
	bool useDebugRootURL = true;
	[SerializeField]
	string DEBUG_ROOT;
	[SerializeField]
	string PROMO_ROOT = "http://cross-promotion-tool.example";
	[SerializeField]
	string AD_VERSION;

	private const string MAIN_CONFIG_PATH = "/{platform}/{version}/{bundleID}.xml";
	private const string ADINFO_PATH = "/{platform}/{directory}/adinfo.xml";
	private const string ADIMG_PATH = "/{platform}/{directory}/{resolution}.jpg";

	public event Action InitDone;
	public event Action InitFail;


	private DeviceSpecs deviceSpecs;
	private RemoteConfig remoteConfig;

	private int[,] resInfo = {{240, 400}, {480, 640}, {640, 1024}, {1000, 1500}};
	private string[] resNames = {"l", "m", "h", "x", "xh"};

	private bool hasInitialized = false;

	public string BundleID{get; private set;}
	public string Resolution{get; private set;}
	public string AppVersion{get; private set;}

	public string UtmSource{ get { return remoteConfig.UtmSource; } }
	public string UtmMedium{ get { return remoteConfig.UtmMedium; } }
	public string UtmTerm{ get { return remoteConfig.UtmTerm; } }
	public string UtmCampaign{ get { return remoteConfig.UtmCampaign; } }

    public string UpdateThreshold { get { return remoteConfig.ForceUpdate; } }
    public bool ShouldForceUpdate { get { return remoteConfig.ShouldForceUpdate; } }
    public int Frequency { get { return remoteConfig.Frequency; } }
    public float Delay { get { return remoteConfig.Delay; } }
    public bool ShowPromo { get { return remoteConfig.ShowHouseAds; } }
    private string GetURLForPath(string path){
        string root = PROMO_ROOT;
        if (useDebugRootURL) {
            root = DEBUG_ROOT;
        }
        return root + path;
    }

	private string SubstitutePathVariables(string template){
		string buffer = template;
		buffer = Regex.Replace(buffer, "{platform}" , deviceSpecs.Platform );
		buffer = Regex.Replace(buffer, "{version}" , AD_VERSION );
		buffer = Regex.Replace(buffer, "{bundleID}" , BundleID );
		buffer = Regex.Replace(buffer, "{resolution}" , Resolution );
		return buffer;
	}

	private IEnumerator DownloadRemoteConfig(){

		string path = SubstitutePathVariables(MAIN_CONFIG_PATH);
		string url = GetURLForPath(path);
		Debug.LogFormat("URL: {0}", url);
		WWW remoteConfigRequest = new WWW(url);

		yield return remoteConfigRequest;

		if (remoteConfigRequest.error == null) {
			try{
				remoteConfig = RemoteConfig.Create(remoteConfigRequest.text);

				if(InitDone != null)
					InitDone();

				remoteConfigRequest.Dispose();
				yield break;
			}
			catch(Exception e){
				Debug.Log(e.Message);
			}
		} else {
			 Debug.Log(remoteConfigRequest.error);
		}
		remoteConfigRequest.Dispose();

		if(InitFail != null)
			InitFail();
	}

	private void CalculateResolution(){

		string resString = "image";
		bool foundValidRes = false;

		if(deviceSpecs.Width > deviceSpecs.Height){
    		resString += "_landscape";
		}

		for(int i = 0; i < resInfo.GetLength(0); ++i){

			if( (deviceSpecs.Width <= resInfo[i, 0] && deviceSpecs.Height <= resInfo[i, 1]) ||
				(deviceSpecs.Width <= resInfo[i, 1] && deviceSpecs.Height <= resInfo[i, 0]) ){

				resString = resString + "_" + resNames[i];
				foundValidRes = true;

				break;
			}
		}

		if(! foundValidRes){
			resString = resString + "_" + resNames[ resInfo.GetLength(0) ];
		}

		Resolution = resString;
	}

	public void Initialize(DeviceSpecs deviceSpecs){

		if(hasInitialized)
			return;

		hasInitialized = true;

		this.deviceSpecs = deviceSpecs;
		CalculateResolution();
		
#if UNITY_WP8 && !UNITY_EDITOR
		BundleID = CrossPromoConfig.WindowsPhoneAppId;
#else
		BundleID = Application.identifier;
#endif
		AppVersion = Application.version;

		StartCoroutine(DownloadRemoteConfig());
    }

	public int GetNumPromotions(){
		return remoteConfig.Dir.Length;
	}

	public string GetAdInfoURLForDirIndex(int dirIndex){
		string path = SubstitutePathVariables(ADINFO_PATH);
		path = Regex.Replace(path, "{directory}" , remoteConfig.Dir[dirIndex] );
		return GetURLForPath(path);
	}

	public string GetAdImageURLForDirIndex(int dirIndex){
		string path = SubstitutePathVariables(ADIMG_PATH);
		path = Regex.Replace(path, "{directory}" , remoteConfig.Dir[dirIndex] );
		return GetURLForPath(path);
	}
}
