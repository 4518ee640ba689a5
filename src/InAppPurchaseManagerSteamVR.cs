/*
 * Acts as the purchase manager without any store connection: Initialize runs the empty product
 * refresh, sets AlreadyListed and yields one frame, and purchase requests do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseManagerSteamVR : InAppPurchaseManager
{
    #region Controll Operations

    public InAppPurchaseManagerSteamVR()
    {
    }

    private List<Scenario> ProductList
    {
        get
        {
            var productList = new List<Scenario>();
            foreach (var scenario in IController<GameController>.Instance.ScenarioManager.Chooser.Scenarios)
            {
                // Only scenarios that are both embedded and free are left out, so a paid embedded
                // scenario or a free non-embedded one is listed.
                if (scenario.IsEmbedded && scenario.Free) continue;
                productList.Add(scenario);
            }
            return productList;
        }
    }

    public override IEnumerator Initialize()
    {
        UpdateProductInformation();
        AlreadyListed = true;

        yield return null;
    }

    public override void InitiatePurchase(string sku)
    {
    }
    #endregion

    #region Tools

    public override void UpdateProductInformation()
    {
    }
    #endregion
}
