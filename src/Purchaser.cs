/*
 * Wraps Unity IAP. It registers four consumable coin packs and three non-consumable unlocks, keeps
 * the store controller, and turns completed purchases into game rewards. The controller and
 * extension provider are static and shared, so Start initializes only while they are still null.
 * ProductButton reads products and starts purchases here. UnityPurchasing calls back through
 * OnInitialized, ProcessPurchase or OnPurchaseFailed, and results go to the ProductsStore,
 * SelecaoMapa or SelecaoPersonagem singletons.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    //===================================================================
    //  PRODUCT IDs
    //

    private static string kCoins1000    = "moedas_1000";
    private static string kCoins5000    = "moedas_5000";
    private static string kCoins10000   = "moedas_10000";
    private static string kCoins50000   = "moedas_50000";

    private static string kMap03        = "mapa_03";
    private static string kMap04        = "mapa_04";
    private static string kCharacter03  = "personagem_03";

    //===================================================================

    private static IStoreController m_StoreController;
    /// <summary>
    /// Static, so a later Purchaser instance sees a store that an earlier instance initialized.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    //================================================= PURCHASER INICIALIZAÇÃO

    public void InitializePurchasing()
    {
        // IsInitialized needs both the controller and the extension provider, which OnInitialized
        // sets together.
        if (IsInitialized()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance(
                                    StandardPurchasingModule.Instance());

        // Moedas
        builder.AddProduct(kCoins1000,  ProductType.Consumable);
        builder.AddProduct(kCoins5000,  ProductType.Consumable);
        builder.AddProduct(kCoins10000, ProductType.Consumable);
        builder.AddProduct(kCoins50000, ProductType.Consumable);

        // Compras
        builder.AddProduct(kMap03,          ProductType.NonConsumable);
        builder.AddProduct(kMap04,          ProductType.NonConsumable);
        builder.AddProduct(kCharacter03,    ProductType.NonConsumable);

        // Initialization runs asynchronously; until OnInitialized runs, GetProduct returns null
        // and BuyProductID does nothing.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public Product GetProduct(string productId)
    {
        if (IsInitialized()) {
            return m_StoreController.products.WithID(productId);
        }

        return null;
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // A purchase starts only for a product the store reports as available; otherwise the
            // call returns without any message.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // ...Product is not available.
            }
        }
        else
        {
            // ...Not initialized.
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized()) {
            return;
        }

        // Restore runs only on iPhone and macOS players; on any other platform the call does
        // nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions apple
                = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((bool result) => {});
        }
    }

    public void OnInitialized(IStoreController controller,
                              IExtensionProvider extensions)
    {
        m_StoreController       = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// After a failed initialization the controller stays null, so IsInitialized stays false and
    /// the store screen keeps showing its loading text.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    //================================================= STORE

    public PurchaseProcessingResult ProcessPurchase(
                                    PurchaseEventArgs args)
    {
        // IDs are compared ordinally. Each coin pack passes its coin count to OnCoinsBought, e.g.
        // "moedas_5000" credits 5000.
        if (String.Equals(args.
            purchasedProduct.definition.id, kCoins1000,
            StringComparison.Ordinal))
        {
            ProductsStore.Instance.OnCoinsBought(
                args.purchasedProduct.definition.id, 1000
            );
        }
        else if (String.Equals(args.
            purchasedProduct.definition.id, kCoins5000,
            StringComparison.Ordinal))
        {
            ProductsStore.Instance.OnCoinsBought(
                args.purchasedProduct.definition.id, 5000
            );
        }
        else if (String.Equals(args.
            purchasedProduct.definition.id, kCoins10000,
            StringComparison.Ordinal))
        {
            ProductsStore.Instance.OnCoinsBought(
                args.purchasedProduct.definition.id, 10000
            );
        }
        else if (String.Equals(args.
            purchasedProduct.definition.id, kCoins50000,
            StringComparison.Ordinal))
        {
            ProductsStore.Instance.OnCoinsBought(
                args.purchasedProduct.definition.id, 50000
            );
        }
        else if (String.Equals(args.
            purchasedProduct.definition.id, kMap03,
            StringComparison.Ordinal))
        {
            // The two map products pass 2 and 3, and the character product passes 2.
            SelecaoMapa.Instance.OnMapaComprado(2);
        }
        else if (String.Equals(args.
            purchasedProduct.definition.id, kMap04,
            StringComparison.Ordinal))
        {
            SelecaoMapa.Instance.OnMapaComprado(3);
        }
        else if (String.Equals(args.
            purchasedProduct.definition.id, kCharacter03,
            StringComparison.Ordinal))
        {
            SelecaoPersonagem.Instance.OnPersonagemComprado(2);
        }
        else
        {
            // ...Unrecognized product...
        }

        // Every purchase, including one with an unrecognized ID, is reported Complete, so Unity
        // IAP finishes the transaction at once.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product,
                                 PurchaseFailureReason failureReason)
    {
        // ShowErrorMessage skips the dialog when the user cancelled.
        ProductsStore.Instance.ShowErrorMessage(failureReason);
    }
}
