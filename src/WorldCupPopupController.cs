/*
 * Sets up a bundle offer popup using Unity IAP. It looks up the product with the prefix plus
 * ".bundle3" and shows either the promo buy button with the localized price or the no-promo
 * button.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class WorldCupPopupController : MonoBehaviour
{
    public GameObject buyNowButton_Promo_Android;
    public GameObject buyNowButton_NoPromo_Android;
    public Text bundlePrice_Android;

    public void Show()
    {
        CodelessIAPStoreListener storeListener = MonetizationManager.Instance.IAP;
        // With no store listener, the method returns before touching the buttons, which keep
        // whatever state they had before.
        if (storeListener == null)
        {
            return;
        }

        bool availableToPurchase = false;
        string localizedPrice = null;

        Product product = storeListener.GetProduct(MonetizationManager.Instance.IapPrefix + ".bundle3");
        // A missing product leaves availableToPurchase false, so the no-promo button is shown and
        // the price text keeps its previous value.
        if (product != null)
        {
            availableToPurchase = product.availableToPurchase;
            localizedPrice = product.metadata.localizedPriceString;
        }

        if (availableToPurchase)
        {
            bundlePrice_Android.text = localizedPrice;
            buyNowButton_Promo_Android.SetActive(true);
            buyNowButton_NoPromo_Android.SetActive(false);
        }
        else
        {
            buyNowButton_Promo_Android.SetActive(false);
            buyNowButton_NoPromo_Android.SetActive(true);
        }
    }
}
