// Stand-in for Unity IAP (not available here): no store answers, products have no price and nothing can be bought.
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

		public Product GetProduct(string productID)
		{
			return new Product { definition = new ProductDefinition { id = productID, type = productID.Contains("carrotpack") ? ProductType.Consumable : ProductType.NonConsumable } };
		}
	}
}
