/*
 * Binds one store button to a product ID. A click plays a sound and asks the Purchaser to buy the
 * product. RefreshButton fills in the title and localized price from the store, or hides the
 * button when no product comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ProductButton : MonoBehaviour
{
    public string   productID;
    public Purchaser purchaser;

    public Button   button;

    public Text     textTitle;
    public Text     textPrice;

    public Image    imageProduct;
    public Sprite   spriteProduct;

    private void Start()
    {
        button.onClick.AddListener(() => {
            SoundManager.Instance.PlaySFX(0);
            purchaser.BuyProductID(productID);
        });
    }

    public void RefreshButton()
    {
        Product product = purchaser.GetProduct(productID);
        // GetProduct returns null before the store is initialized or for an unknown ID, so the
        // button hides itself in both cases.
        if (product != null)
        {
            if (textTitle != null) {
                textTitle.text = Idioma.Instance.GetText(productID);
            }

            textPrice.text = product.metadata.localizedPriceString;

            if (imageProduct != null) {
                imageProduct.sprite = spriteProduct;
            }

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
