/*
 * Sets up the Halloween popup's buy buttons from the store's bundle product. When the product is
 * available, the promo button is shown with its localized price; otherwise the no-promo button is
 * shown. If the IAP listener is null, the method returns and leaves the buttons unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class HalloweenPopupController : MonoBehaviour
{

	public GameObject buyNowButton_Promo_Android;
	public GameObject buyNowButton_NoPromo_Android;
	public Text bundlePrice_Android;



	public void Show ()
	{
		CodelessIAPStoreListener mcIAP = MonetizationManager.Instance.IAP;

		if (mcIAP == null)
			return;



		// Get product info for this item
		bool readyForPurchase = false;
		string localizedPrice = null;
		Product product = mcIAP.GetProduct(MonetizationManager.Instance.IapPrefix + ".bundle6");

		if (product != null)
		{
			readyForPurchase = product.availableToPurchase;
			localizedPrice = product.metadata.localizedPriceString;
		}



		if (readyForPurchase == true)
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
