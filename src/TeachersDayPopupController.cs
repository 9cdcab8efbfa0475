/*
 * Sets up the bundle popup from the store. If the product named by the IAP prefix plus ".bundle5"
 * exists and can be bought, its localized price is shown and the promo button is active; otherwise
 * only the no-promo button is active. If the IAP listener is null, the buttons are left untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class TeachersDayPopupController : MonoBehaviour
{

	public GameObject buyNowButton_Promo_Android;
	public GameObject buyNowButton_NoPromo_Android;
	public Text bundlePrice_Android;



	public void Show ()
	{
		CodelessIAPStoreListener mcIAP = MonetizationManager.Instance.IAP;

		if (mcIAP == null)
			return;

		Product product = mcIAP.GetProduct(MonetizationManager.Instance.IapPrefix + ".bundle5");
		bool readyForPurchase = product != null && product.availableToPurchase;

		if (readyForPurchase)
			bundlePrice_Android.text = product.metadata.localizedPriceString;

		buyNowButton_Promo_Android.SetActive(readyForPurchase);
		buyNowButton_NoPromo_Android.SetActive(!readyForPurchase);
	}

}
