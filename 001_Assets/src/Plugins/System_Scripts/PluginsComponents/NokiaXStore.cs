/*
 * Runs store purchases through a Java store class on Android. Initialization only records the
 * instance. EnablePurchaseSystem registers with Java, keeps the completed-purchase receiver and an
 * optional restore delegate, and asks Java to restore the listed product ids. Each purchase stores
 * a single-use result delegate. Java reports results through NokiaXStoreReceiver with fixed
 * messages, and reports bought products through CompletedPurchaseReceiver.
 */
using UnityEngine;

public class NokiaXStore : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static NokiaXStore instance;

	/// <summary>
	/// The order matters: the int returned by Java is cast to this enum, so 0 is NotInicialized, 1
	/// is AlreadyPurchased and 2 is PurchaseStarted.
	/// </summary>
	public enum PurchaseStartingResult {NotInicialized, AlreadyPurchased, PurchaseStarted}

	/// <summary>
	/// Both are single-use: PassResult clears each one before calling it.
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;

	/// <summary>
	/// Kept for the life of the component and called on every completed purchase, unlike the
	/// single-use delegates above.
	/// </summary>
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

	//The store is reached when the purchase system is enabled
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		// Left false so that the first EnablePurchaseSystem call goes on to the Java registration.
		return isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate, string[] existingPurchases)
	{
		if (instance == null)
		{
			Debug.Log("Tried call EnablePurchaseSystem but NokiaXStore not added");
			return false;
		}

		// Once registered, later calls return true without replacing delegates or restoring again.
		if (instance.isPluginInicialized)
		{
			return true;
		}

		return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate, existingPurchases);
	}

	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate, string[] existingPurchases)
	{
		if (purchaseDelegate != null)
		{
			purchaseCompleteReceiver = purchaseDelegate;
		}
		else
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}

		// A null restore delegate keeps whatever was stored before.
		if (purchaseRestoreDelegate != null)
		{
			restoreDelegate = purchaseRestoreDelegate;
		}

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.nokiaxstore.NokiaXStoreClass", gameObject.name, "NokiaXStoreReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.nokiaxstore.NokiaXStoreClass");
				//Ask the store which of the game's products this user owns
				string[] productIds = existingPurchases ?? new string[0];
				componentClass.CallStatic("plugin_restorePurchases", productIds, productIds.Length);
			}
		}

		// Off Android this stays false, so every later call logs that the component is not
		// initialized.
		return isPluginInicialized;
	}

	//Message from java code
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		if (purchaseCompleteReceiver != null)
		{
			if (PluginParameters.pluginParameters.isDebugBuild)
			{
				Debug.Log("Successful purchase " + purchaseData);
			}
			purchaseCompleteReceiver(purchaseData);
		}
	}

	//Message from java code
	public void NokiaXStoreReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from Nokia X store purchase component " + messageFromJava);
		}

		if (messageFromJava == "RestoreComplete")
		{
			// Restore messages reach only restoreDelegate and purchase messages only
			// purchaseDelegate; any other text is only logged.
			PassResult(ref restoreDelegate, PluginConstants.PurchaseTransactionResult.TransactionSuccess);
		}
		else if (messageFromJava == "RestoreFailed")
		{
			PassResult(ref restoreDelegate, PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
		else if (messageFromJava == "PurchaseComplete")
		{
			PassResult(ref purchaseDelegate, PluginConstants.PurchaseTransactionResult.TransactionSuccess);
		}
		else if (messageFromJava == "PurchaseCanceled")
		{
			PassResult(ref purchaseDelegate, PluginConstants.PurchaseTransactionResult.TransactionCanceled);
		}
		else if (messageFromJava == "PurchaseFailed")
		{
			PassResult(ref purchaseDelegate, PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
	}

	static void PassResult(ref PluginConstants.PurchaseTransactionResultDelegate receiver, PluginConstants.PurchaseTransactionResult result)
	{
		// Clearing before the call means a callback that starts the next purchase keeps its new
		// delegate, and a repeated message finds null and does nothing.
		PluginConstants.PurchaseTransactionResultDelegate call = receiver;
		receiver = null;
		if (call != null)
		{
			call(result);
		}
	}

	/// <summary>
	/// Identical to the consumable version except for the Java method it calls.
	/// </summary>
	public static PurchaseStartingResult PurchaseNonConsumableItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false)
	{
		return StartPurchase("plugin_purchaseNonConsumableItem", purchaseBundleId, newDelegate, isNeedUseVerify);
	}

	public static PurchaseStartingResult PurchaseConsumableItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false)
	{
		return StartPurchase("plugin_purchaseConsumableItem", purchaseBundleId, newDelegate, isNeedUseVerify);
	}

	static PurchaseStartingResult StartPurchase(string javaMethod, string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (newDelegate == null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.NotInicialized;
			}
			// Stored before the Java call, so it replaces any purchase that has not yet been
			// answered.
			purchaseDelegate = newDelegate;

			if (Application.platform == RuntimePlatform.Android)
			{
				return (PurchaseStartingResult)(instance.componentClass.CallStatic<int>(javaMethod, purchaseBundleId, isNeedUseVerify));
			}
		}
		else
		{
			Debug.Log("Tried call " + javaMethod + " but NokiaXStore not initialized");
		}

		return PurchaseStartingResult.NotInicialized;
	}

	public static bool IsPurchaseExist(string purchaseBundleId)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// Off Android this falls through to false.
				return instance.componentClass.CallStatic<bool>("plugin_isPurchaseExist", purchaseBundleId);
			}
		}
		else
		{
			Debug.Log("Tried call IsPurchaseExist but NokiaXStore not initialized");
		}
		return false;
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
