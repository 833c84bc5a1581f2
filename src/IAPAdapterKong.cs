/*
 * Connects the game's purchase flow to KongregateAPI. Init waits for a network connection,
 * registers the purchase callback, builds a fixed product table and, one second later, passes it
 * to OnProductsArrived. Purchase sends a product's store ID and its numeric value to
 * KongregateAPI. OnPurchaseFinished receives an int back and, unless it is -1, reports success for
 * that value cast to eIAP.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class IAPAdapterKong : IIAPAdapter
{
    private bool initied = false;
    private Dictionary<eIAP, IAPProduct> products = null;
    /// <summary>
    /// getIapID indexes this array by the integer value of an eIAP, so the order here must match
    /// the enum's numbering for Purchase to send the right ID.
    /// </summary>
    string[] iapIDs = { "routez_iap_pack_1", "routez_iap_pack_2", "routez_iap_pack_3", "routez_iap_pack_4", "routez_iap_pack_0", "routez_double_cash" };

    public IAPAdapterKong()
    {
    }

    public override void Init()
    {
        // Without a connection, Init registers itself to run again when PluginManager reports one.
        // The removal below keeps it from running again on later connection events.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.OnConnectionOpened += Init;
            return;
        }

        PluginManager.OnConnectionOpened -= Init;

        KongregateAPI.OnPurchaseFinished += OnPurchaseFinished;

        products = new Dictionary<eIAP, IAPProduct>();
        products.Add(eIAP.pack_double_cash, new IAPProduct("iap", "desc", "huf" + UnityEngine.Random.Range(1, 10)));
        products.Add(eIAP.pack_0, new IAPProduct("iap0", "desc", "huf" + UnityEngine.Random.Range(1, 10)));
        products.Add(eIAP.pack_1, new IAPProduct("iap1", "desc", "huf" + UnityEngine.Random.Range(1, 10)));
        products.Add(eIAP.pack_2, new IAPProduct("iap2", "desc", "huf" + UnityEngine.Random.Range(1, 10)));

        this.initied = true;

        PluginManager.Instance.StartCoroutine(IE_OnProductsArrived());
    }

    public override Dictionary<eIAP, IAPProduct> GetIAPs()
    {
        return products;
    }

    public void OnPurchaseFinished(int item)
    {
        if (item != -1) PluginManager.iap.OnPurchaseSuccess((eIAP)item);
    }

    IEnumerator IE_OnProductsArrived()
    {
        yield return new WaitForSeconds(1);
        OnProductsArrived(products);
    }

    public override bool IsAvailable()
    {
        return products != null && Application.internetReachability != NetworkReachability.NotReachable;
    }

    string getIapID(int idx)
    {
        // Values outside the array, such as a negative cast, give an empty string instead of
        // throwing.
        if (idx >= 0 && idx < iapIDs.Length)
        {
            return iapIDs[idx];
        }
        return string.Empty;      
    }

    public override void Purchase(eIAP product)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OnPurchaseFailed(product, "No Connection");
            return;
        }
        if (!initied)
        {
            Debug.Log("Not initied!");
            return;
        }
        KongregateAPI.PurchaseItem(getIapID((int)product), (int)product);
    }

    public override void RestorePurchase()
    {

    }
}
