/*
 * Persistent singleton that decides when Kidoz interstitials show: once on main-menu entry and on
 * a repeating timer during gameplay, in both cases only while canShowAds reports no ad-block
 * purchase. Scene objects report menu and game start and end. The menu ad is parked in
 * pendingMainMenuAd until the purchaser, the Kidoz SDK and the promotions manager have all
 * finished starting, and it is dropped for the visit if the promotions manager announces a
 * cross-promo. Kidoz callbacks mark the SDK ready and rearm the gameplay timer after each close.
 */
using KidozSDK;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class KidozManager : MonoBehaviour
{
	private bool isInitialized;
	private bool kidozInit;
	/// <summary>
	/// Holds the promotions manager's last answer; while it is true, Kidoz_initSuccess does not
	/// retry a parked menu ad.
	/// </summary>
	private bool willShowCrossPromo;
	/// <summary>
	/// Set when a menu ad was wanted before the SDK or the promotions manager was ready; it is
	/// cleared on menu exit or when a cross-promo takes the visit.
	/// </summary>
	private bool pendingMainMenuAd;
    private bool isInMainMenu;
	/// <summary>
	/// Keeps WaitForPurchaser from requesting a second menu ad once one is under way.
	/// </summary>
	private bool isShowingMainMenuAd;
    public bool mainMenuAdEnabled;
    
    private bool isInGame;
    private bool canShowAds = true;
    
    public bool CanShowAds { get { return canShowAds; } }
    
    /// <summary>
    /// float.MaxValue disables the gameplay timer; OnGameStart arms it and OnGameEnd disarms it.
    /// </summary>
    private float nextAdTime = float.MaxValue;
    [SerializeField] private float gameAdDelay = 120;

    /// <summary>
    /// Cleared when a cross-promo claims the current menu visit; OnMainMenuEnd sets it back.
    /// </summary>
    private bool canShowMenuAdd = true;

    // Properties
    public static KidozManager Instance { get; private set; }

    void Awake ()
    {
        // A duplicate only logs an error, and the newest instance still becomes Instance.
        if(Instance != null)
            Debug.LogError("There are more than 1 instance of "+ GetType().FullName);

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // setup callbacks
        Kidoz.initSuccess += Kidoz_initSuccess;
        Kidoz.initError += Kidoz_initError;
        Kidoz.interstitialOpen += Kidoz_interstitialOpen;
        Kidoz.interstitialClose += Kidoz_interstitialClose;
        Kidoz.interstitialReady += Kidoz_interstitialReady;
        Kidoz.interstitialOnLoadFail += Kidoz_interstitialOnLoadFail;
        Kidoz.interstitialOnNoOffers += Kidoz_interstitialOnNoOffers;
    }

    void Start()
    {
        Purchaser.Instance.OnPurchaseSuccessfulEvent.AddListener(OnPurchseSuccessfull);
        PromotionsManager.Instance.OnWillShowCrossPromo += Instance_OnWillShowCrossPromo;
        // This is a provisional value read before the purchaser may be ready; isInitialized stays
        // false until a ready or failed purchaser confirms it.
        canShowAds = !Purchaser.Instance.PurchasedAdBlock();

        Debug.Log("KIDOZ_MANAGER: Start(): canShowAds? " + canShowAds);
        if (Purchaser.Instance.IsInitialized())
        {
            UpdateCanShowAds();
            isInitialized = true;
   		    Debug.Log("KIDOZ_MANAGER: Start(): PurchaserAlreadyInit. canShowAds? " + canShowAds );
        }
        else
        {

            StartCoroutine(WaitForPurchaser());
        }
    }
    
    /// <summary>
    /// Called by KidozLoader in later scenes; the cross-promo handler is removed before it is
    /// added, so repeated calls leave a single subscription.
    /// </summary>
    public void ReLinkOtherAPI()
    {
        Purchaser.Instance.OnPurchaseSuccessfulEvent.AddListener(OnPurchseSuccessfull);
        PromotionsManager.Instance.OnWillShowCrossPromo -= Instance_OnWillShowCrossPromo;
        PromotionsManager.Instance.OnWillShowCrossPromo += Instance_OnWillShowCrossPromo;
       
    }

    /// <summary>
    /// Resolves a parked menu ad: an upcoming cross-promo cancels it for this visit, while a false
    /// answer retries OnMainMenuStart if the player is still in the menu.
    /// </summary>
    private void Instance_OnWillShowCrossPromo(bool value)
    {
        Debug.Log("##### OnWillShowCrossPromo: " + value);
        willShowCrossPromo = value;
        if (pendingMainMenuAd)
        {
            if (value)
            {
                pendingMainMenuAd = false;
                canShowMenuAdd = false;
            }
            else if (isInMainMenu)
            {
                canShowMenuAdd = true;
                OnMainMenuStart();
            }
         }
        
    }

    private void OnPurchseSuccessfull()
    {
	    Debug.Log("KIDOZ_MANAGER: OnPurchseSuccessfull()");

        UpdateCanShowAds();
    }
    
    private IEnumerator WaitForPurchaser()
    {
        // Polls once per frame; a failed purchaser also ends the wait, and the ad-block state it
        // reports is then used as is.
        while (!Purchaser.Instance.IsInitialized())
        {
            yield return null;
            if(Purchaser.Instance.InitializationFailed)
                break;
        }

        UpdateCanShowAds();
        isInitialized = true;

        Debug.Log("KIDOZ_MANAGER: WaitForPurchaser()-WaitEnd: PurchaserInit. canShowAds? " + canShowAds);
        
        // Replays the menu entry that OnMainMenuStart skipped while isInitialized was false.
        if (isInMainMenu && !isShowingMainMenuAd)
            OnMainMenuStart();
    }
    
    private void UpdateCanShowAds()
    {
        canShowAds = !Purchaser.Instance.PurchasedAdBlock();
        Debug.Log("KIDOZ_MANAGER: UpdateCanShowAds(): " + canShowAds);
    }
    
    public void OnMainMenuStart()
    {
	    isInMainMenu = true;
	    isInGame = false;
        // Before initialization only the location flags change, and WaitForPurchaser calls back
        // here later.
        if (isInitialized)
        {
	        Debug.Log("KIDOZ_MANAGER: OnMainMenuStart");
		
		    if (canShowAds && canShowMenuAdd)
		    {
				// If either dependency is unfinished, the ad is parked and retried from
				// Kidoz_initSuccess or Instance_OnWillShowCrossPromo.
				if (kidozInit && PromotionsManager.Instance.IsInitProcessFinished)
				{
				    if (mainMenuAdEnabled)
				    {
						Debug.Log("KIDOZ_MANAGER: OnMainMenuStart: Showing Ad");
		            	isShowingMainMenuAd = true;
						if (Kidoz.getIsInterstitialLoaded())
						{
							Kidoz.showInterstitial();
						}
						else
						{
							Kidoz.loadInterstitialAd(true);
						}
				     }
				     else
				         Debug.Log("KIDOZ_MANAGER: OnMainMenuStart: DISABLED");
				}
				else
				{
					Debug.Log("KIDOZ_MANAGER: OnMainMenuStart: pendingMainMenuAd SET true");
					pendingMainMenuAd = true;
				}
			}
			
		}
    }
    
    /// <summary>
    /// Clears the pending state so a late cross-promo answer cannot trigger a menu ad outside the
    /// menu, and lifts a cross-promo's cancel so the next visit decides its menu ad anew.
    /// </summary>
    public void OnMainMenuEnd()
    {
        Debug.Log("KIDOZ_MANAGER: OnMainMenuEnd");
        isInMainMenu = false;
        isShowingMainMenuAd = false;
        pendingMainMenuAd = false;
        canShowMenuAdd = true;
        willShowCrossPromo = false;
    }

    public void OnGameStart()
    {
        Debug.Log("KIDOZ_MANAGER: OnGameStart");
        UpdateCanShowAds();
        isInMainMenu = false;
        isInGame = true;
        // Example: a gameAdDelay of 120 and a start at Time.time 30 set nextAdTime to 150, so the
        // first gameplay ad is tried on the first frame after 150 s.
        nextAdTime = Time.time + gameAdDelay;
        if (canShowAds)
        {
            Debug.Log("OnGameStart: Loading Ad");
            Kidoz.loadInterstitialAd(false);
        }
    }
    
    public void OnGameEnd()
    {
        Debug.Log("KIDOZ_MANAGER: OnGameEnd");
        nextAdTime = float.MaxValue;
        isInGame = false;
    }

    void Update()
    {
        // The cached flag is checked first, and the purchaser is queried again only after the
        // timer expires; a newly bought ad block disarms the timer.
        if (canShowAds && isInGame && nextAdTime < Time.time)
        {
            UpdateCanShowAds();
            if (canShowAds)
            {
                // nextAdTime is not moved here; Kidoz_interstitialClose rearms it once the ad
                // closes.
                if (Kidoz.getIsInterstitialLoaded())
                {
                    Kidoz.showInterstitial();
                }
                else
                {
                    Kidoz.loadInterstitialAd(true);
                }
            } 
            else
                nextAdTime = float.MaxValue;
        }
    }
    
    /// <summary>
    /// Requests the next interstitial a quarter second after ShowAd has shown one.
    /// </summary>
    private IEnumerator LoadNextAd()
    {
        yield return new WaitForSeconds(0.25f);
        Kidoz.loadInterstitialAd(false);
	}

    #region watchers

    private void Kidoz_initSuccess(string obj)
    {
        Debug.Log("Kidoz_initSuccess " + obj);
        kidozInit = true;

        // Retries a parked menu ad; if the promotions manager has not finished yet,
        // OnMainMenuStart parks it again.
        if (pendingMainMenuAd && !willShowCrossPromo)
        {
            UpdateCanShowAds();
            OnMainMenuStart();
        }
    }

    private void Kidoz_initError(string obj)
    {
        Debug.Log("Kidoz_initError " + obj);
    }

    private void Kidoz_interstitialReady(string obj)
    {
        Debug.Log("Kidoz_interstitialReady " + obj);
    }

    private void Kidoz_interstitialOnLoadFail(string obj)
    {
        Debug.Log("Kidoz_interstitialOnLoadFail " + obj);
    }

    private void Kidoz_interstitialOpen(string obj)
    {
        Debug.Log("Kidoz_interstitialOpen " + obj);
    }

    private void Kidoz_interstitialClose(string obj)
    {
        Debug.Log("Kidoz_interstitialClose " + obj);
        // Reloads after every close, whether in the menu or in game, and restarts the gameplay
        // delay only while in game.
        Kidoz.loadInterstitialAd(false);
        if (isInGame)
            nextAdTime = Time.time + gameAdDelay;
    }

    private void Kidoz_interstitialOnNoOffers(string obj)
    {
        Debug.Log("Kidoz_interstitialOnNoOffers " + obj);
    }
#endregion

	/// <summary>
	/// Re-reads the purchase state before showing, so an ad-block bought moments ago is respected.
	/// </summary>
	public void ShowAdNow () {
	    Debug.Log("KIDOZ_MANAGER: ShowAdNow()");
	    UpdateCanShowAds();
		if (canShowAds) {

		    Debug.Log("KIDOZ_MANAGER: ShowAdNow(): Can Show Ads.");
			ShowAd();
		}
	}

	private void ShowAd()
	{
		if (Kidoz.getIsInterstitialLoaded())
		{
     	    Debug.Log("KIDOZ_MANAGER: ShowAd(): Showing Loaded Ad");
			Kidoz.showInterstitial();
			StartCoroutine(LoadNextAd());
		}
		else
		{
  	        Debug.Log("KIDOZ_MANAGER: ShowAd(): Loading and showing Ad");
			Kidoz.loadInterstitialAd(true);
		}
	}
}
