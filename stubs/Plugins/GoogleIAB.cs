// Stand-in for the Prime31 Google In-App Billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo, Prime31.Utils). It refuses: no one is ever charged, so every
// purchase ends unpaid (purchaseFailedEvent). The only way a purchase succeeds is a test's own call
// to GoogleIABManager.ReportPurchase. Events are raised at once, inside the call that causes them.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GooglePurchase {
	public enum GooglePurchaseState {
		Purchased,
		Canceled,
		Refunded
	}

	public string productId;
	public string orderId;
	public string signature;
	public string originalJson;
	public GooglePurchaseState purchaseState;

	public override string ToString () {
		return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
	}
}

public class GoogleSkuInfo {
	public string productId;
	public string description;
	public string price;

	public override string ToString () {
		return string.Format("<GoogleSkuInfo> productId: {0}, description: {1}, price: {2}", productId, description, price);
	}
}

public static class GoogleIABManager {
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	// Purchases reported by tests and not yet consumed, by product id.
	static Dictionary<string, GooglePurchase> ownedPurchases = new Dictionary<string, GooglePurchase>();

	/// <summary>
	/// Only tests call this: it stands for Google Play reporting that the user paid. Raises
	/// purchaseSucceededEvent with the purchase and remembers it, so that consumeProduct of its
	/// productId succeeds once. Nothing in the game, the console or the settings calls it.
	/// </summary>
	public static void ReportPurchase (GooglePurchase purchase) {
		if (purchase == null) throw new ArgumentNullException("purchase");
		if (purchase.productId == null) throw new ArgumentException("purchase.productId is null", "purchase");
		ownedPurchases[purchase.productId] = purchase;
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static List<GooglePurchase> OwnedPurchases () {
		return new List<GooglePurchase>(ownedPurchases.Values);
	}

	internal static void RaiseBillingSupported () {
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void RaiseQueryInventorySucceeded (List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void RaisePurchaseFailed (string error, int response) {
		if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
	}

	internal static void Consume (string productId) {
		GooglePurchase purchase;
		if (productId != null && ownedPurchases.TryGetValue(productId, out purchase)) {
			ownedPurchases.Remove(productId);
			if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase);
		} else {
			if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent("no owned purchase of " + productId + " to consume");
		}
	}
}

public static class GoogleIAB {
	// The billing library's "user cancelled" response: the purchase flow ended and nothing was paid.
	const int UnpaidResponse = -1005;

	/// <summary>
	/// Connects to billing: billingSupportedEvent.
	/// </summary>
	public static void init (string publicKey) {
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void unbindService () {
	}

	public static void setAutoVerifySignatures (bool shouldVerify) {
	}

	public static bool areSubscriptionsSupported () {
		return false;
	}

	/// <summary>
	/// queryInventorySucceededEvent with the purchases reported and not consumed yet, and one
	/// GoogleSkuInfo per sku: the sku as its id and description, and no price ("—"); there is no
	/// store listing here.
	/// </summary>
	public static void queryInventory (string[] skus) {
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		if (skus != null) {
			foreach (string sku in skus) {
				GoogleSkuInfo info = new GoogleSkuInfo();
				info.productId = sku;
				info.description = sku;
				info.price = "—";
				skuInfos.Add(info);
			}
		}
		GoogleIABManager.RaiseQueryInventorySucceeded(GoogleIABManager.OwnedPurchases(), skuInfos);
	}

	/// <summary>
	/// Never charges: purchaseFailedEvent("unpaid", UnpaidResponse).
	/// </summary>
	public static void purchaseProduct (string sku) {
		GoogleIABManager.RaisePurchaseFailed("unpaid", UnpaidResponse);
	}

	/// <summary>
	/// consumePurchaseSucceededEvent for a purchase that a test reported and that is not consumed
	/// yet, else consumePurchaseFailedEvent.
	/// </summary>
	public static void consumeProduct (string sku) {
		GoogleIABManager.Consume(sku);
	}
}

namespace Prime31 {
	public static class Utils {
		/// <summary>
		/// Prints the object as one log line; lists item by item.
		/// </summary>
		public static void logObject (object obj) {
			Debug.Log(Describe(obj));
		}

		static string Describe (object obj) {
			if (obj == null) return "null";
			if (obj is string) return (string)obj;
			IEnumerable list = obj as IEnumerable;
			if (list == null) return obj.ToString();
			StringBuilder text = new StringBuilder("[");
			bool first = true;
			foreach (object item in list) {
				if (!first) text.Append(", ");
				text.Append(Describe(item));
				first = false;
			}
			return text.Append("]").ToString();
		}
	}
}
