// Stands in for the Java side of the Dortador Android plug-ins (not the real plug-ins): the store components.
// Nothing can be paid on this device: a purchase fails, a restore finds nothing, no item is owned, unless a test
// marked it owned (Device.MarkOwned). The answers go back through the component's receiver, as the stores' do.
using System;
using AndroidPlugins;

namespace AndroidPlugins
{
	/// <summary>
	/// Each store class hands its calls to Billing with its own store name, so owned items are kept
	/// apart per store, and each purchase request is logged in Device.purchaseRequests before
	/// ownership is checked. Restore sends only RestoreFailed while Device.networkAvailable is
	/// false, and a null productIds list restores every owned item of that store. StartPurchase
	/// never signals success by message. Purchase returns true whatever happens and needs both
	/// ownership and network to send CompletedPurchaseReceiver, then PurchaseComplete.
	/// </summary>
	internal static class Billing
	{
		// A purchase request; true when the item is already owned.
		static bool Request(string store, string productId)
		{
			Device.purchaseRequests.Add(store + ":" + productId);
			return Device.IsOwned(store, productId);
		}

		// Each owned item (among productIds, or any) to CompletedPurchaseReceiver, then RestoreComplete.
		internal static void Restore(Type javaClass, string store, string[] productIds = null)
		{
			if (!Device.networkAvailable)
			{
				Device.Send(javaClass, "RestoreFailed");
				return;
			}
			foreach (string productId in Device.OwnedIn(store))
				if (productIds == null || Array.Exists(productIds, id => string.Equals(id, productId, StringComparison.OrdinalIgnoreCase)))
					Device.Send(javaClass, productId, "CompletedPurchaseReceiver");
			Device.Send(javaClass, "RestoreComplete");
		}

		// Google Play's form: 1 = already owned (no message), 2 = started and answered PurchaseFailed.
		internal static int StartPurchase(Type javaClass, string store, string productId)
		{
			if (Request(store, productId))
				return 1;
			Device.Send(javaClass, "PurchaseFailed");
			return 2;
		}

		// Answered by messages only: an owned item completes, anything else fails with failMessage.
		internal static bool Purchase(Type javaClass, string store, string productId, string failMessage)
		{
			if (Request(store, productId) && Device.networkAvailable)
			{
				Device.Send(javaClass, productId, "CompletedPurchaseReceiver");
				Device.Send(javaClass, "PurchaseComplete");
			}
			else
				Device.Send(javaClass, failMessage);
			return true;
		}
	}
}

namespace com.dortador.pluginsystem.gp_in_app_billing_component
{
	public static class GooglePurchaseComponent
	{
		const string STORE = "GooglePlay";

		static void OnRegistered() { Billing.Restore(typeof(GooglePurchaseComponent), STORE); }

		public static int plugin_purchaseNonConcumableItem(string productId, bool isNeedUseVerify) { return Billing.StartPurchase(typeof(GooglePurchaseComponent), STORE, productId); }

		public static int plugin_purchaseConsumableItem(string productId, bool isNeedUseVerify) { return Billing.StartPurchase(typeof(GooglePurchaseComponent), STORE, productId); }

		public static bool plugin_isPurchaseExist(string productId) { return Device.IsOwned(STORE, productId); }

		public static bool plugin_consumeNotEndedPurchase(string productId)
		{
			if (!Device.IsOwned(STORE, productId))
				return false;
			Device.Consume(STORE, productId);
			return true;
		}
	}
}

namespace com.dortador.pluginsystem.yandexstorecomponent
{
	public static class YandexStoreComponentClass
	{
		const string STORE = "YandexStore";

		static void OnRegistered() { Billing.Restore(typeof(YandexStoreComponentClass), STORE); }

		public static int plugin_purchaseNonConsumableItem(string productId, bool isNeedUseVerify) { return Billing.StartPurchase(typeof(YandexStoreComponentClass), STORE, productId); }

		public static int plugin_purchaseConsumableItem(string productId, bool isNeedUseVerify) { return Billing.StartPurchase(typeof(YandexStoreComponentClass), STORE, productId); }

		public static bool plugin_isPurchaseExist(string productId) { return Device.IsOwned(STORE, productId); }
	}
}

namespace com.dortador.pluginsystem.nokiaxstore
{
	public static class NokiaXStoreClass
	{
		const string STORE = "NokiaXStore";

		public static void plugin_restorePurchases(string[] productIds, int count) { Billing.Restore(typeof(NokiaXStoreClass), STORE, productIds); }

		public static int plugin_purchaseNonConsumableItem(string productId, bool isNeedUseVerify) { return Billing.StartPurchase(typeof(NokiaXStoreClass), STORE, productId); }

		public static int plugin_purchaseConsumableItem(string productId, bool isNeedUseVerify) { return Billing.StartPurchase(typeof(NokiaXStoreClass), STORE, productId); }

		public static bool plugin_isPurchaseExist(string productId) { return Device.IsOwned(STORE, productId); }
	}
}

namespace com.dortador.pluginsystem.tstorecomponent
{
	public static class TStoreComponentClass
	{
		const string STORE = "TStore";

		public static void plugin_restorePurchases(string[] productIds, int count) { Billing.Restore(typeof(TStoreComponentClass), STORE, productIds); }

		public static bool plugin_purchaseItem(string productId) { return Billing.Purchase(typeof(TStoreComponentClass), STORE, productId, "PurchaseFailed"); }

		public static bool plugin_isPurchaseExist(string productId) { return Device.IsOwned(STORE, productId); }
	}
}

namespace com.dortador.pluginsystem.amazonpurchasecomponent
{
	public static class AmazonPurchaseClass
	{
		const string STORE = "AmaznStore";

		static void OnRegistered() { Billing.Restore(typeof(AmazonPurchaseClass), STORE); }

		public static bool plugin_purchaseItem(string productId) { return Billing.Purchase(typeof(AmazonPurchaseClass), STORE, productId, "PurchaseError"); }

		public static bool plugin_isItemPurchased(string productId) { return Device.IsOwned(STORE, productId); }
	}
}

namespace com.dortador.pluginsystem.plasmacomponent
{
	public static class PlasmaComponentClass
	{
		const string STORE = "SamsungStore";

		static void OnRegistered() { Billing.Restore(typeof(PlasmaComponentClass), STORE); }

		public static bool plugin_purchaseItem(string productId) { return Billing.Purchase(typeof(PlasmaComponentClass), STORE, productId, "PurchaseError"); }

		public static bool plugin_isPurchaseExist(string productId) { return Device.IsOwned(STORE, productId); }
	}
}
