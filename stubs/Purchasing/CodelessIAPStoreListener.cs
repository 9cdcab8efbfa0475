// Stand-in for Unity IAP (not available here): no store answers, products have no price and nothing can be bought.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseFailureReason { PurchasingUnavailable, DuplicateTransaction }

	public interface IStoreController { }

	public interface IExtensionProvider { }

	public class ProductDefinition
	{
		public string id;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "";
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase;
	}

	public class CodelessIAPStoreListener
	{
		public static CodelessIAPStoreListener Instance { get; } = new CodelessIAPStoreListener();
		public IStoreController StoreController { get { return null; } }
		public IExtensionProvider ExtensionProvider { get { return null; } }

		// No store answers here: every purchase fails as unavailable.
		internal void InitiatePurchase(IAPButton button)
		{
			Debug.Log("[IAP] purchase of " + button.productId + " failed: purchasing unavailable");
			button.onPurchaseFailed.Invoke(GetProduct(button.productId), PurchaseFailureReason.PurchasingUnavailable);
		}

		public Product GetProduct(string productID)
		{
			return new Product { definition = new ProductDefinition { id = productID, type = productID.Contains("carrotpack") ? ProductType.Consumable : ProductType.NonConsumable } };
		}
	}

	// The codeless purchase button: a tap on its Button asks the store for its product; the answer goes to its events.
	public class IAPButton : MonoBehaviour
	{
		public string productId;
		public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
		public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

		void Awake() { GetComponent<UI.Button>().onClick.AddListener(() => CodelessIAPStoreListener.Instance.InitiatePurchase(this)); }
	}
}
