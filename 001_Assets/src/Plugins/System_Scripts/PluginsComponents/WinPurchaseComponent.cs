/*
 * Runs purchases on the Windows players through WinApp. Initialization creates WinApp and routes
 * its purchase results to WinPurchaseReceiver. EnablePurchaseSystem must come next: it keeps the
 * receivers, reports unfulfilled consumables, reports a full app licence as a purchase, and
 * answers the restore request. Each purchase stores a single-use delegate, which the receiver
 * answers.
 */
using UnityEngine;
using WinPlugin;

public class WinPurchaseComponent : BaseComponentClass
{
	public static WinPurchaseComponent instance;

	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

	/// <summary>
	/// Created only during initialization on a Windows player; every method checks
	/// IsPluginInicialized before using it.
	/// </summary>
	static WinApp winApp;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64)
		{
			winApp = new WinApp();
			WinApp.PurchaseCompleted = WinPurchaseReceiver;
			isPluginInicialized = true;
		}

		return isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		if (instance == null || !instance.IsPluginInicialized())
		{
			return false;
		}

		if (purchaseDelegate == null)
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}
		purchaseCompleteReceiver = purchaseDelegate;
		// Unlike the purchase delegate, the restore delegate may be null.
		restoreDelegate = purchaseRestoreDelegate;

		winApp.ReportUnfulfilledConsumables();

		//Restore: the app's licence from the store tells whether the full app is bought
		if (WinApp.license != null && WinApp.license.isActive && !WinApp.license.isTrial)
		{
			// An active licence that is not a trial counts as owning WinApp.APPLICATION; a trial
			// licence or no licence reports nothing.
			purchaseCompleteReceiver(WinApp.APPLICATION);
		}
		// Restore is answered with success right away, even when nothing is owned.
		if (restoreDelegate != null)
		{
			PluginConstants.PurchaseTransactionResultDelegate receiver = restoreDelegate;
			restoreDelegate = null;
			receiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
		}

		return true;
	}

	//Result of a store purchase, from WinApp
	static void WinPurchaseReceiver(bool result, string productId)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Windows store purchase of " + productId + ": " + result);
		}

		// A failed purchase reaches only the single-use delegate, with TransactionFailed. This
		// path never reports a cancel.
		if (result && purchaseCompleteReceiver != null)
		{
			purchaseCompleteReceiver(productId);
		}

		PluginConstants.PurchaseTransactionResultDelegate receiver = purchaseDelegate;
		purchaseDelegate = null;
		if (receiver != null)
		{
			receiver(result ? PluginConstants.PurchaseTransactionResult.TransactionSuccess : PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}

	public static bool StartPurchaseProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool consumable)
	{
		if (instance == null || !instance.IsPluginInicialized())
		{
			return false;
		}

		if (newDelegate == null)
		{
			Debug.LogWarning("Purchase delegate NOT SETTED");
			return false;
		}
		// A second purchase started before the first is answered replaces the delegate, so only
		// the latest caller hears a result.
		purchaseDelegate = newDelegate;
		winApp.PurchaseProduct(productId, consumable);

		return true;
	}

	public static bool StartPurchaseApp(PluginConstants.PurchaseTransactionResultDelegate newDelegate)
	{
		if (instance == null || !instance.IsPluginInicialized())
		{
			return false;
		}

		if (newDelegate == null)
		{
			Debug.LogWarning("Purchase delegate NOT SETTED");
			return false;
		}
		purchaseDelegate = newDelegate;
		winApp.PurchaseApp();

		return true;
	}

	public static bool IsProductPurchased(string productId)
	{
		if (instance == null || !instance.IsPluginInicialized())
		{
			return false;
		}

		return WinApp.isProductActive(productId);
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
