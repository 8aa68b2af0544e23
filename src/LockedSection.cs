using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A town area bought by IAP. While it is locked its items are kept inactive and a lock object
/// covers the area; a tap on the lock starts the IAPFlow for this section. It unlocks only once its
/// product is purchased (the product's stored flag, which only the store's answer sets).
/// </summary>
public class LockedSection : MonoBehaviour
{
    [Tooltip("The name of this section in the save data and in the IAPFlow's buy overlay list")]
    [SerializeField] private string sectionName;
    [Tooltip("The IAP that unlocks this section")]
    [SerializeField] private IAPProduct product;
    [Tooltip("The IAPFlow that runs the purchase when the lock is tapped")]
    [SerializeField] private IAPFlow iapFlow;
    [Tooltip("The cover shown while the section is locked. It needs a Collider2D: a tap on it starts the purchase")]
    [SerializeField] private GameObject lockObject;
    [Tooltip("The items (Bases) that stay inactive until the section is unlocked")]
    [SerializeField] private List<GameObject> lockedItems = new List<GameObject>();

    [Header("Audio")]
    [SerializeField] private AudioClip callGrownupAudioClip;
    [SerializeField] private AudioClip oopsAudioClip;
    [SerializeField] private AudioClip sectionUnlockedClip;

    private bool isLocked = true;
    // Set from a tap until the IAPFlow ends (Reset), so a second tap does not start it again.
    private bool isInPurchaseFlow;
    private InputHandler inputHandler;

    private void OnDestroy()
    {
        StopListeningForTaps();
    }

    /// <summary>
    /// Called once the scene is loaded: unlocks at once if the product was already purchased,
    /// otherwise hides the items and starts listening for taps on the lock. The items stay active
    /// until then, so the scene's start (their fall, their snap points) reaches them as it does the others.
    /// </summary>
    public void Initialize()
    {
        if (product.IsPurchased())
        {
            Unlock(false);
            return;
        }

        SetItemsActive(false);
        inputHandler = InputHandler.Instance;
        inputHandler.OnTapEndEvent.AddListener(lockObject, OnLockTapped);
    }

    private void OnLockTapped()
    {
        if (!isLocked || isInPurchaseFlow)
        {
            return;
        }

        isInPurchaseFlow = true;
        iapFlow.Initiate(this);
    }

    private void StopListeningForTaps()
    {
        if (inputHandler)
        {
            inputHandler.OnTapEndEvent.RemoveListener(lockObject);
        }
        inputHandler = null;
    }

    private void SetItemsActive(bool active)
    {
        foreach (GameObject item in lockedItems)
        {
            item.SetActive(active);
        }
    }

    public string GetSectionName()
    {
        return sectionName;
    }

    public IAPProduct GetProduct()
    {
        return product;
    }

    public IEnumerable<GameObject> GetLockedItems()
    {
        return lockedItems;
    }

    /// <summary>
    /// While the section is locked, every SnapPoint on the items and their children, inactive ones
    /// included, since FindObjectsOfType does not see them then; none once it is unlocked, when
    /// FindObjectsOfType finds them.
    /// </summary>
    public IEnumerable<SnapPoint> GetSnapPoints()
    {
        List<SnapPoint> snapPoints = new List<SnapPoint>();
        if (!isLocked)
        {
            return snapPoints;
        }
        foreach (GameObject item in lockedItems)
        {
            AddSnapPoints(item.transform, snapPoints);
        }
        return snapPoints;
    }

    private void AddSnapPoints(Transform node, List<SnapPoint> snapPoints)
    {
        snapPoints.AddRange(node.GetComponents<SnapPoint>());
        for (int i = 0; i < node.childCount; i++)
        {
            AddSnapPoints(node.GetChild(i), snapPoints);
        }
    }

    /// <summary>
    /// Saves the Ref ids of the items (giving an item an id if it has none yet).
    /// </summary>
    public LockedSectionData Serialize()
    {
        LockedSectionData data = new LockedSectionData();
        data.name = sectionName;
        foreach (GameObject item in lockedItems)
        {
            Ref itemRef = item.GetComponent<Ref>();
            itemRef.EnsureID();
            data.itemsRefs.Add(itemRef.GetID());
        }
        return data;
    }

    /// <summary>
    /// Takes the fabricated objects with the saved ids as this section's items.
    /// </summary>
    public void DeserializeRefs(LockedSectionData data, Func<string, GameObject> getGameObject)
    {
        lockedItems = new List<GameObject>();
        foreach (string refID in data.itemsRefs)
        {
            lockedItems.Add(getGameObject(refID));
        }
    }

    /// <summary>
    /// Asks the store for this section's product; the IAPFlow hears the answer from the Purchaser.
    /// </summary>
    public void Purchase()
    {
        product.Purchase();
    }

    /// <summary>
    /// Called when the IAPFlow ends, whatever its outcome.
    /// </summary>
    public void Reset()
    {
        isInPurchaseFlow = false;
    }

    /// <summary>
    /// Shows the items and drops the lock, but only if the product has been purchased.
    /// wasJustPurchased is true right after a purchase and false when a purchase made earlier is
    /// found at start; it only changes the log line.
    /// </summary>
    public void Unlock(bool wasJustPurchased)
    {
        if (!product.IsPurchased())
        {
            Debug.LogErrorFormat("LockedSection '{0}': not unlocked, '{1}' has not been purchased", sectionName, product.GetProductName());
            return;
        }

        if (!isLocked)
        {
            return;
        }

        // Taken while still locked: GetSnapPoints hands on none once the section is unlocked.
        IEnumerable<SnapPoint> snapPoints = GetSnapPoints();
        isLocked = false;
        isInPurchaseFlow = false;
        StopListeningForTaps();

        SetItemsActive(true);
        lockObject.SetActive(false);

        // The items were hidden since the scene's start, so they are spawned and their SnapPoints
        // initialized again here.
        foreach (GameObject item in lockedItems)
        {
            Draggable draggable = item.GetComponent<Draggable>();
            if (draggable != null)
            {
                draggable.Spawned();
            }
        }
        foreach (SnapPoint snapPoint in snapPoints)
        {
            snapPoint.Initialize();
        }

        Debug.LogFormat(wasJustPurchased ? "LockedSection '{0}': purchased and unlocked" : "LockedSection '{0}': unlocked (purchased before)", sectionName);
    }

    public AudioClip GetCallGrownupAudioClip()
    {
        return callGrownupAudioClip;
    }

    public AudioClip GetOopsAudioClip()
    {
        return oopsAudioClip;
    }

    public AudioClip GetSectionUnlockedClip()
    {
        return sectionUnlockedClip;
    }
}
