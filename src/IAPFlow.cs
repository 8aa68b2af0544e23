using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps through grown-up, age, buy and error overlays. SwitchOverlay keeps at most one active.
/// </summary>
public class IAPFlow : MonoBehaviour
{
    // Reference to the assembly of Renderers containg the Call Grownup Component
    public GameObject callGrownupOverlay;
    // Reference to the assembly of Renderers containg the Age Verification Component
    public GameObject ageVerificationOverlay;
    // Reference to the assembly of Renderers containg the Buy Section Component
    public GameObject iapOverlay;
    // Reference to the assembly of Renderers containg the Oops Component
    public GameObject errorOverlay;

    // Configuration data about the different sections.
    public List<SectionBuyOverlayData> sectionBuyOverlayList;

    // Reference to the game's input handler
    public InputHandler inputHandler;

    // Reference to the current overlay shown
    private GameObject currentOverlay;

    // SFXPlayer that will help with audio feedback during this flow.
    private SFXPlayer sfxPlayer;

    // Reference to the section whose purchase is to be initiated.
    private LockedSection sectionToBuy;
    // Whether or not the IAP Flow is active.
    private bool isFlowActive;

    private void Awake()
    {
        sfxPlayer = GetComponent<SFXPlayer>();
    }

    // Starts the entire IAP process, Displaying all screens until completed
    public void Initiate(LockedSection lockedSection)
    {
        // Must be set before ShowCallGrownupOverlay, which reads its audio clip.
        sectionToBuy = lockedSection;

        ShowCallGrownupOverlay();
        //To disable inputs to panning and character, to make sure Call Grownup is read carefully.
        if(inputHandler){
            inputHandler.EnableInputs = false;
        }
        isFlowActive = true;

    }

    // Requests Parent for Access.
    public void ShowCallGrownupOverlay()
    {
        SwitchOverlay(callGrownupOverlay);

        // Play call grownup audio line
        if (sfxPlayer)
            sfxPlayer.PlaySFX(sectionToBuy.GetCallGrownupAudioClip());

    }

    // Displays Screens for Age Verification.
    public void ShowAgeVerificationOverlay()
    {
        SwitchOverlay(ageVerificationOverlay);
    }

    // Displays Screens for Informing about what all will be unlocks
    public void ShowBuyOverlay()
    {
        IAPProduct productForIAP = sectionToBuy.GetProduct();
        // A product without a store price goes straight to the error overlay.
        if(productForIAP.HasPrice()){
            // Needs an entry whose sectionName matches. Otherwise List.Find returns null.
            SectionBuyOverlayData sectionData = sectionBuyOverlayList.Find(x=> x.sectionName == sectionToBuy.GetSectionName());
            GameObject buyOverlay = sectionData.buyOverlay;
            sectionData.priceText.text = productForIAP.GetPrice();
            SwitchOverlay(buyOverlay);
        } else {
            ShowErrorOverlay();
        }
    }

    // Invoked when Button is pressed for Purchase
    public void InvokeIAP() 
    {
        // NOTE: One-time IAP confirmation comes from OnSuccessfulPurchase() and OnUnsuccessfulPurchase().
        sectionToBuy.Purchase();
    }

    // Generic Displays Screens for failIAP, failAge, failParent
    public void ShowErrorOverlay()
    {
        SwitchOverlay(errorOverlay);

        // Play oops audio line
        if (sfxPlayer)
            sfxPlayer.PlaySFX(sectionToBuy.GetOopsAudioClip());
    }

    // Common End for the Flow.
    public void Terminate()
    {
        SwitchOverlay(null);
        if(inputHandler){
            inputHandler.EnableInputs = true;
        }
        if(sectionToBuy){
            sectionToBuy.Reset();
            // Reset
            sectionToBuy = null;
        }

        isFlowActive = false;
    }

    // Verifies IAP process completion and unlocks the product
    public void OnSuccessfulPurchase()
    {
        // Purchases can complete outside the flow, and Terminate nulls sectionToBuy, so both are
        // checked.
        if(sectionToBuy){
            sectionToBuy.Unlock(true);
            if (sfxPlayer)
                sfxPlayer.PlaySFX(sectionToBuy.GetSectionUnlockedClip());
        }
        // Terminate only when the flow is running, so inputs are not re-enabled by a late store
        // callback.
        if(isFlowActive){
            Terminate();
        }
    }

    // To be used when purchase fails
    public void OnUnsuccessfulPurchase()
    {
        ShowErrorOverlay();
    }

    // Utility function that switches between overlays
    private void SwitchOverlay(GameObject newOverlay){
        // Passing null only hides the current overlay and clears the reference.
        if(currentOverlay != null){
            currentOverlay.SetActive(false);
        }
        
        if(newOverlay != null){
            newOverlay.SetActive(true);
            newOverlay.SetActive(true);
        }

        currentOverlay = newOverlay;
    }
}
