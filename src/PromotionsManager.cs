/*
 * Loads and shows in-house cross-promotions and tells listeners whether one is coming. Once the
 * purchaser is ready or has failed, it starts the DataClient. On success it applies the remote
 * settings, and on launches whose count is a multiple of the remote frequency it downloads the
 * current promotion's XML and image and hands them to the display after the remote delay. Each
 * path that ends without a download raises OnWillShowCrossPromo(false), so KidozManager can stop
 * holding its menu ad. The launch count and a rotating promotion index persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using DordaTor;

[RequireComponent(typeof(DataClient))]
public class PromotionsManager : MonoBehaviour
{
	#region Delegates

	public delegate void DelOnWillShowCrossPromo(bool value);
	public event DelOnWillShowCrossPromo OnWillShowCrossPromo;

	#endregion

	#region static constants

	/// <summary>
	/// Incremented in each Awake; its remainder by the remote frequency decides whether a promotion
	/// is shown.
	/// </summary>
	private const string NUM_TIMES_OPENED_STORAGE_KEY = "CrossPromo:NumTimesOpened";
	private const string PROMO_DIR_INDEX_STORAGE_KEY = "CrossPromo:PromoDirIndex";

	#endregion

	#region singleton fun

	public static PromotionsManager Instance { get; private set; }
	#endregion

	#region Serialized Fields

	[SerializeField]
	private PromotionDisplay primaryDisplay;

	[Header ("Referral Params (Use {bundleID})") ]
	[SerializeField]
	private string utm_source;
	[SerializeField]
	private string utm_medium;
	[SerializeField]
	private string utm_term;
	[SerializeField]
	private string utm_campaign;

	#endregion
	[SerializeField]
	private bool showOnlyOnePromoPerVisit = true;

	#region Private Properties

	private IPromotionDisplay promotionDisplay;

	private DataClient dataClient;
	private DeviceSpecs deviceSpecs;

	private float lastAdShownTime;

	private bool isInitProcessFinished;

	#endregion

	#region Calculated Properties

	int NumTimesOpened
	{
		get
		{
			return PlayerPrefs.GetInt(NUM_TIMES_OPENED_STORAGE_KEY, 0);
		}
		set
		{
			PlayerPrefs.SetInt(NUM_TIMES_OPENED_STORAGE_KEY, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Wraps a stored index at or past the current promotion count back to 0 and saves it; with 3
	/// promotions, a stored 3 reads as 0.
	/// </summary>
	int PromoDirIndex
	{
		get
		{
			int value = PlayerPrefs.GetInt(PROMO_DIR_INDEX_STORAGE_KEY, 0);
			if (value >= dataClient.GetNumPromotions())
			{
				value = 0;
				PromoDirIndex = value;
			}
			return value;
		}
		set
		{
			PlayerPrefs.SetInt(PROMO_DIR_INDEX_STORAGE_KEY, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Measured from lastAdShownTime, which is set in Awake and moves on each promotion close or
	/// click.
	/// </summary>
	float TimeSinceLastAdShown
	{
		get
		{
			return Time.time - lastAdShownTime;
		}
	}

	#endregion


	#region Unity Functions

	private void Awake()
	{
		Instance = this;
		lastAdShownTime = Time.time;

		if (deviceSpecs == null)
		{
			deviceSpecs = new DeviceSpecs();
		}

		dataClient = GetComponent<DataClient>();

		dataClient.InitDone += OnDataClientInitialized;
		dataClient.InitFail += OnDataClientInitFailed;

		NumTimesOpened = NumTimesOpened +1;
	}

	private void Start()
	{
		StartCoroutine(WaitForPurchaserBeforeInit());
	}

	/// <summary>
	/// Polls once per frame; a failed purchaser ends the wait too, so the DataClient still gets
	/// initialized.
	/// </summary>
	IEnumerator WaitForPurchaserBeforeInit ()
	{
		while(!Purchaser.Instance.IsInitialized())
		{
			yield return null;
			if (Purchaser.Instance.InitializationFailed)
				break;
		}
		dataClient.Initialize(deviceSpecs);
	}

	#endregion

	#region other fun

	private void DisplayPromotion(bool error, Promotion promotion)
	{
		// The promotion is dropped without a message while the ad-block purchase is owned.
		if (!CanShowAds) return;

		if (error || promotion == null)
		{
			Debug.LogErrorFormat ("AdsManager cannot display promotion!");
			return;
		}

		float waitTime = dataClient.Delay;
		// The delay counts from the last ad: a Delay of 10 with 4 s since the last ad waits 6 s,
		// and once past the delay it waits 0.
		float actualWaitTime = System.Math.Max(0.0f, waitTime - TimeSinceLastAdShown);
		StartCoroutine (WaitAndShowAd(actualWaitTime, promotion));
	}

	delegate void OnPromotionDownloaded(bool error, Promotion promotion);

	IEnumerator WaitAndShowAd (float waitTime, Promotion promotion)
	{
		if (waitTime>0)
		{
			Debug.LogFormat("Show: waiting for {0} seconds...", waitTime);
		}
		yield return new WaitForSeconds(waitTime);
		// Checked again because the ad block may be bought during the wait.
		if (!CanShowAds)
		{
			yield break;
		}
		if (promotionDisplay != null && promotion != null && deviceSpecs != null)
		{
			promotionDisplay.Show(promotion, deviceSpecs);
			// Rotation advances only after a show, and the getter wraps the value on its next
			// read.
			PromoDirIndex++;
		}
	}

	/// <summary>
	/// False when no Purchaser exists.
	/// </summary>
	bool CanShowAds { get { return Purchaser.Instance != null ? !Purchaser.Instance.PurchasedAdBlock() : false; } }

	void AssignNewDisplayAndLoad ()
	{
	    Debug.Log( "PromotionsManager: AssignNewDisplayAndLoad(): OnWillShowCrossPromo-Event_NotNull? " + ( OnWillShowCrossPromo != null));
		if (!CanShowAds)
		{
		    Debug.Log("PromotionsManager: AssignNewDisplayAndLoad(). CanShowAds is FALSE");
		    if (OnWillShowCrossPromo != null)
				OnWillShowCrossPromo(false);
			return;
		}
		IPromotionDisplay newPrimaryDisplay = null;
		if (dataClient.ShowPromo)
		{
			newPrimaryDisplay = primaryDisplay;
		}
		else
		{
			Debug.LogWarning("CrossPromotion is off");
		    if (OnWillShowCrossPromo != null)
				OnWillShowCrossPromo(false);
			return;
		}
		// The old display is unhooked before the new one is hooked, so each display's events carry
		// these handlers only once.
		if (newPrimaryDisplay != promotionDisplay)
		{
			if (promotionDisplay != null)
			{
				promotionDisplay.OnBtnClickedEvent -= OnPromoClicked;
				promotionDisplay.OnAdClosedDone -= OnPromoClosed;
				promotionDisplay = null;
			}
			promotionDisplay = newPrimaryDisplay;
			if (promotionDisplay != null)
			{
				promotionDisplay.OnBtnClickedEvent += OnPromoClicked;
				promotionDisplay.OnAdClosedDone += OnPromoClosed;
			}
		}
		if (promotionDisplay != null)
		{
			int frequency = dataClient.Frequency;
			// A frequency above 99 also turns off the Kidoz main-menu ad.
			if (frequency > 99)
			    KidozManager.Instance.mainMenuAdEnabled = false;
			// The frequency must be nonzero for this modulo; with a frequency of 3, promotions
			// show on launch counts 3, 6 and 9.
			if (NumTimesOpened % frequency == 0)
			{
				if (OnWillShowCrossPromo != null)
					OnWillShowCrossPromo(true);
				// The true answer goes out before the download, so KidozManager drops its menu ad
				// even if the download then fails.
				StartCoroutine(DownloadPromotion(DisplayPromotion));
			}
			else
			{
				if (OnWillShowCrossPromo != null)
					OnWillShowCrossPromo(false);
			}
		}
		else
		{
			if (OnWillShowCrossPromo != null)
				OnWillShowCrossPromo(false);
		}
	}

	IEnumerator DownloadPromotion(OnPromotionDownloaded callback)
	{
		string url = dataClient.GetAdInfoURLForDirIndex(PromoDirIndex);
		Debug.Log(url);

		WWW www = new WWW(url);
		yield return www;
		// Any failed request, for the XML or for the image, ends in callback(true, null); the
		// image is fetched only after the XML succeeds.
		if (www.error == null)
		{
			string rawXML = www.text;
			Promotion promotion = Promotion.Create(rawXML, dataClient.BundleID, utm_source, utm_medium, utm_term, utm_campaign, dataClient.Resolution);
			url = dataClient.GetAdImageURLForDirIndex(PromoDirIndex);
			Debug.Log(url);
			WWW wwwImage = new WWW(url);
			yield return wwwImage;
			if (wwwImage.error == null)
			{
				promotion.texture = wwwImage.texture;
				callback(false, promotion);
				yield break;
			}		
		}
		callback(true, null);
	}

	public void OnDataClientInitialized()
	{
		if (dataClient.ShouldForceUpdate)
		{
			// System.Version compares numerically, so "1.9" is older than "1.10"; both strings
			// must parse, or the constructor throws.
			if (new System.Version(dataClient.AppVersion) < new System.Version(dataClient.UpdateThreshold))
			{
				Debug.LogWarning ("App needs to be Updated!");
				NativeBridge.Instance.ShowMessage("Update Available", "Please update game", "Ok");
			}
		}
		// Non-empty remote UTM values replace the inspector values that Promotion.Create uses.
		if (!string.IsNullOrEmpty(dataClient.UtmSource))
		{
			utm_source = dataClient.UtmSource;
		}
		if (!string.IsNullOrEmpty(dataClient.UtmMedium))
		{
			utm_medium = dataClient.UtmMedium;
		}
		if (!string.IsNullOrEmpty(dataClient.UtmTerm))
		{
			utm_term = dataClient.UtmTerm;
		}
		if (!string.IsNullOrEmpty(dataClient.UtmCampaign))
		{
			utm_campaign = dataClient.UtmCampaign;
		}

		isInitProcessFinished = true;
		AssignNewDisplayAndLoad();
	}

	public void OnDataClientInitFailed()
	{
		// Marks init as finished even on failure, so KidozManager's menu ad stops waiting on this
		// manager.
		isInitProcessFinished = true;
	
		Debug.LogError("AdsManager's DataClient failed to initialize");
	    if (OnWillShowCrossPromo != null)
			OnWillShowCrossPromo(false);    
	}

	public bool IsInitProcessFinished
	{
		get { return isInitProcessFinished;}
	}

	public void OnPromoClosed(string adType)
	{
		lastAdShownTime = Time.time;
		// Within a session the launch count does not change, so the frequency check passes again
		// and the next promotion in rotation follows after the delay.
		if (!showOnlyOnePromoPerVisit)
			AssignNewDisplayAndLoad();
	}

	public void OnPromoClicked(string adType)
	{
		lastAdShownTime = Time.time;
	}
		
	#endregion
}
