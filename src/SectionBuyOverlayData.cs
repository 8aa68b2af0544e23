using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A locked section's buy panel and the label that shows its price, found by sectionName.
/// </summary>
[Serializable]
public class SectionBuyOverlayData
{
    public string sectionName;
    public GameObject buyOverlay;
    public Text priceText;
}
