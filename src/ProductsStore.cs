/*
 * Runs the in-app store screen and its purchase and error dialogs. Opening the panel waits for the
 * Purchaser to initialize, checking once per frame, then refreshes every ProductButton; closing
 * hides them again. The Purchaser calls back through the static Instance. OnCoinsBought credits
 * coins and shows the purchase dialog, and ShowErrorMessage shows a localized failure text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ProductsStore : MonoBehaviour 
{
    public Purchaser        purchaser;
    public ProductButton[]  products;

    [Header("Store UI")]
    public GameObject       panelStore;
    public Button           buttonOpen;
    public Button           buttonClose;
    public GameObject       textLoading;

	[Header("Purchased Message")]
    public GameObject       panelPurchase;
    public Image            imagePurchase;
    public Text             textProductMessage;
    public Button           buttonClosePurchase;

    [Header("Error Message")]
    public GameObject       panelError;
    public Text             textError;
    public Button           buttonCloseError;


    /// <summary>
    /// Maps each product ID to its button and is built in Awake. Dictionary.Add throws on a
    /// duplicate productID, and the indexer in OnCoinsBought throws for an ID with no button.
    /// </summary>
    private Dictionary<string, ProductButton>
                            productButtons;

    public static ProductsStore  Instance;

    private void Awake()
    {
        Instance = this;

        productButtons
            = new Dictionary<string, ProductButton>();

        foreach (ProductButton button in products) {
            productButtons.Add(button.productID, button);
        }
    }

    private void Start()
    {
        buttonOpen.onClick.AddListener(OpenStore);
        buttonClose.onClick.AddListener(CloseStore);

        buttonClosePurchase.onClick.AddListener(ClosePurchase);
        buttonCloseError.onClick.AddListener(CloseErrorMessage);
    }

    private void OpenStore()
    {
        // The sound plays only when the panel was closed, so the repeat call from WaitForPurchaser
        // is silent.
        if (!panelStore.activeSelf) {
            panelStore.SetActive(true);
            SoundManager.Instance.PlaySFX(0);
        }

        if (purchaser.IsInitialized())
        {
            textLoading.SetActive(false);

            foreach (KeyValuePair<string, ProductButton> entry
                                            in productButtons) {
                entry.Value.RefreshButton();
            }
        }
        else
        {
            textLoading.SetActive(true);

            StartCoroutine(WaitForPurchaser());
        }
    }

    private IEnumerator WaitForPurchaser()
    {
        // Checks once per frame until the Purchaser has a store controller, then reopens the store
        // to refresh the buttons.
        while (!purchaser.IsInitialized()) {
            yield return null;
        }

        OpenStore();
    }

    private void CloseStore()
    {
        panelStore.SetActive(false);

        // Stops a pending WaitForPurchaser so the panel is not refilled after it is closed.
        StopAllCoroutines();

        foreach (KeyValuePair<string, ProductButton> entry
                                            in productButtons) {
            // Buttons are hidden on close; on the next open, RefreshButton shows each button whose
            // product exists.
            entry.Value.gameObject.SetActive(false);
        }
    }

    private void ClosePurchase()
    {
        panelPurchase.SetActive(false);
    }

    //================================================= COMPRA

    public void OnCoinsBought(string productId, int coins)
    {
        MoedaManager.Instance.AddSaldoJogador(coins, true);

        ProductButton   productButton = productButtons[productId];
        imagePurchase.sprite    = productButton.spriteProduct;

        string purchasedMsg     = Idioma.Instance.GetText("RECOMPENSA_MSG");
        // The product name shown is the text RefreshButton last placed on that button's title.
        textProductMessage.text = string.Format("{0} {1}!", purchasedMsg,
                                  productButton.textTitle.text);

        panelPurchase.SetActive(true);

        SoundManager.Instance.PlaySFX(23);

        int compras = PlayerPrefs.GetInt("compras");
            // Integer division counts purchases in units of 500 coins: 1000 coins adds 2 and 50000
            // adds 100. The new total is stored before AdManager updates its interstitial setting.
            compras += coins / 500;
        PlayerPrefs.SetInt("compras", compras);

        AdManager.Instance.UpdateAllowInterstitial();
    }

    public void ShowErrorMessage(PurchaseFailureReason failureReason)
    {
        string erroMsg;
        bool isDisplayable = true;
        switch (failureReason)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_0");
                break;

            case PurchaseFailureReason.ExistingPurchasePending:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_1");
                break;

            case PurchaseFailureReason.ProductUnavailable:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_2");
                break;

            case PurchaseFailureReason.SignatureInvalid:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_3");
                break;

            // A user cancellation gets a message but is not shown.
            case PurchaseFailureReason.UserCancelled:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_4");
                isDisplayable = false;
                break;

            case PurchaseFailureReason.PaymentDeclined:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_5");
                break;

            case PurchaseFailureReason.DuplicateTransaction:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_6");
                break;

            case PurchaseFailureReason.Unknown:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_7");
                break;

            // Any reason without its own case uses the same text as Unknown.
            default:
                erroMsg = Idioma.Instance.GetText("IAP_ERRO_7");
                break;
        }

        if (isDisplayable) {
            textError.text = erroMsg;
            panelError.SetActive(true);
        }
    }

    private void CloseErrorMessage()
    {
        panelError.SetActive(false);
    }
}
