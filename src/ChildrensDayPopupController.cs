/*
 * Picks which buy button to show for the bundle product found under the store prefix plus
 * ".bundle2". If that product exists and can be bought, its localized price fills the label and
 * the promo button shows; otherwise the no-promo button shows.
 */
using UnityEngine.UI;
using UnityEngine;
public class ChildrensDayPopupController : MonoBehaviour {

	public GameObject buyNowButton_Promo_Android;
	public GameObject buyNowButton_NoPromo_Android;

	public Text bundlePrice_Android;
	public void Show(){
		 
		UnityEngine.Purchasing.CodelessIAPStoreListener iapListener = MonetizationManager.Instance.IAP;
		// With no store listener, neither button is touched, so both keep their current active
		// state.
		if (iapListener == null) {
			return;
		}
		bool isAvailableToBePurchased = false;
		string price = null;
		UnityEngine.Purchasing.Product bundleProduct = iapListener.GetProduct (MonetizationManager.Instance.IapPrefix+".bundle2");
		if (bundleProduct != null) {
			isAvailableToBePurchased = bundleProduct.availableToPurchase;
			price = bundleProduct.metadata.localizedPriceString;
		}
		if (isAvailableToBePurchased) {
			bundlePrice_Android.text = price;
			buyNowButton_Promo_Android.SetActive (true);
			buyNowButton_NoPromo_Android.SetActive (false);
		} else {
			buyNowButton_Promo_Android.SetActive (false);
			buyNowButton_NoPromo_Android.SetActive (true);
		}
	}
}
