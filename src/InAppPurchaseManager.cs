/*
 * Abstract MonoBehaviour contract for store back ends: coroutine start-up, purchase by SKU and
 * product refresh.
 */
using System.Collections;
using UnityEngine;

public abstract class InAppPurchaseManager : MonoBehaviour
{
    public bool AlreadyListed;

    public abstract IEnumerator Initialize();

    public abstract void InitiatePurchase(string sku);

    public abstract void UpdateProductInformation();
}
