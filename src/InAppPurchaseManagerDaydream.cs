#if !UNITY_WSA
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaseManagerDaydream : InAppPurchaseManager, IStoreListener
{
    private static IExtensionProvider m_StoreExtensionProvider;
    private static IStoreController m_StoreController = null;

    private Product product;

    #region Controll Operations

    public InAppPurchaseManagerDaydream()
    {
    }

    public override IEnumerator Initialize()
    {
        Debug.Log("[IAP] Initialize Purchase manager GoogleVR: " + (m_StoreController == null));
        CheckForCleanCache();

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

        yield return null;
    }

    private void CheckForCleanCache(bool force = false)
    {
        string version = "1.19.0";
        if (force || !version.Equals(PlayerPrefs.GetString("RenleRix-IAP-Version", "1.00.0")))
        {
            Debug.Log("[IAP] Deleting UnityPurchasing cache.");
            string unityPurchasing = System.IO.Path.Combine(System.IO.Path.Combine(Application.persistentDataPath, "Unity"), "UnityPurchasing");
            if (System.IO.Directory.Exists(unityPurchasing))
            {
                System.IO.Directory.Delete(unityPurchasing, true);
            }
            PlayerPrefs.SetString("RenleRix-IAP-Version", version);
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            Debug.Log("[IAP] IsInitialized: true");
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        if (IController<GameController>.Instance.ScenarioManager.Chooser != null)
        {
            foreach (var scenario in IController<GameController>.Instance.ScenarioManager.Chooser.Scenarios)
            {
                if (!scenario.Free)
                {
                    builder.AddProduct(scenario.SKU.ToLower(), ProductType.NonConsumable);
                }
            }
            builder.AddProduct("ULTIMATE_PACK".ToLower(), ProductType.NonConsumable);
        }
        else
        {
            Debug.Log("[IAP] Scenario Chooser is null!");
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public override void InitiatePurchase(string sku)
    {
        if (IsInitialized())
        {
            product = m_StoreController.products.WithID(sku.ToLower());
            if (IController<GameController>.Instance.IsCardboard)
            {
                IController<UiCanvas2DManager>.Instance.TransitionTo2D(DoThePurchase, "REMOVE_DEVICE_HEADSET_2");
            }
            else
            {
                DoThePurchase();
            }
        }
        else
        {
            Debug.Log("[IAP] BuyProductID FAIL. Not initialized.");
            IController<GameController>.Instance.MessageToShowOnMenuEnter = "FAIL! Not initialized. Product SKU '" + sku + "'.";
            IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose = 6f;
            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
    }

    private void DoThePurchase()
    {
        Debug.Log("[IAP] On switched to 2D");
        if (product != null && product.availableToPurchase)
        {
            Debug.Log(string.Format("[IAP] Purchasing product asychronously: '{0}'", product.definition.id));
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("[IAP] BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            IController<GameController>.Instance.MessageToShowOnMenuEnter = "FAIL! Not purchasing product, either is not found or is not available for purchase. Product SKU '" + (product != null ? product.definition.id : string.Empty) + "'.";
            IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose = 6f;
            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
    }

    public void Restore()
    {
        CheckForCleanCache(true);
        IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
    }

    private void RestorePurchases()
    {
        Debug.Log("[IAP] RestorePurchases called...");
        bool hasPurchasesToRestore = false;

        if (!IsInitialized())
        {
            Debug.Log("[IAP] RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("[IAP] RestorePurchases started ...");

            m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
            {
                Debug.Log("[IAP] RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                hasPurchasesToRestore = result;
            });
        }
        else
        {
            Debug.Log("[IAP] RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

        if (!hasPurchasesToRestore)
        {
            IController<GameController>.Instance.MessageToShowOnMenuEnter = Language.Get("RESTORE_FAILURE");
            IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose = 4f;

            if (IController<GameController>.Instance.IsCardboard)
            {
                IController<UiCanvas2DManager>.Instance.TransitionToVR(true);
            }
            else
            {
                IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
            }
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("[IAP] OnInitialized: PASS");
        AlreadyListed = true;
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        AlreadyListed = true;
        Debug.Log("[IAP] OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("[IAP] ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        PlayerConfiguration.SaveProduct(args.purchasedProduct.definition.id.ToUpper(), string.Empty, true);
        try
        {
            foreach (var scenario in IController<GameController>.Instance.ScenarioManager.Chooser.Scenarios)
            {
                if (scenario.SKU.Equals(args.purchasedProduct.definition.id.ToUpper()) || scenario.ContainsOtherSKU(args.purchasedProduct.definition.id.ToUpper()))
                {
                    scenario.Allowed = true;
                }
            }
        }
        catch { }

        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State == GameStateEnum.BUYING)
        {
            IController<GameController>.Instance.MessageToShowOnMenuEnter = Language.Get("SUCCESSFUL_PURCHASED");
            IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose = 6f;
            if (IController<GameController>.Instance.IsCardboard)
            {
                IController<UiCanvas2DManager>.Instance.TransitionToVR(true);
            }
            else
            {
                IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("[IAP] OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        IController<GameController>.Instance.MessageToShowOnMenuEnter = string.Format(Language.Get("PURCHASE_FAILURE"), failureReason);
        IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose = 6f;
        if (IController<GameController>.Instance.IsCardboard)
        {
            IController<UiCanvas2DManager>.Instance.TransitionToVR(true);
        }
        else
        {
            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
    }

    #endregion

    #region Tools

    public override void UpdateProductInformation()
    {
        if (IsInitialized())
        {
            foreach (var storeProduct in m_StoreController.products.all)
            {
                string sku = storeProduct.definition.id.ToUpper();
                PlayerConfiguration.SaveProduct(sku, storeProduct.metadata.localizedPriceString, storeProduct.hasReceipt || PlayerConfiguration.GetProductAllowed(sku));
            }
        }
    }

    #endregion
}
#endif
