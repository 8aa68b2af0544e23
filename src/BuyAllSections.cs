/*
 * At Start, destroys this object if the purchaser reports any listed product as unlocked; Destroy
 * does the same when called directly.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class BuyAllSections : MonoBehaviour
{
    [SerializeField]
    private Purchaser purchaser;
    [SerializeField]
    private List<IAPProduct> productExceptions;

    private void Start()
    {
        // Keys come from IAPProduct.GetKey, which returns the Google Play key.
        var exceptions = productExceptions.Select(x => x.GetKey()).ToList();
        if(purchaser.HasUnlockedAny(exceptions))
            Destroy(gameObject);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
