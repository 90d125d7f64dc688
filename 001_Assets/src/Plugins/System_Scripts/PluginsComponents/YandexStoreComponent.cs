/*
 * Connects purchases to an Android Java store class, which reports back by calling this object's
 * methods by name with string messages. Component start only records the instance and leaves it
 * uninitialized; EnablePurchaseSystem must run first to store the delegates and start the Java
 * side. Each purchase start stores a result delegate that the Java side later answers with a fixed
 * message string. Results go through PassResult, so each stored delegate fires at most once.
 */
using UnityEngine;

public class YandexStoreComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static YandexStoreComponent instance;

	/// <summary>
	/// The Java int is cast straight to this enum, so member order must match its codes: 0, 1 and
	/// 2.
	/// </summary>
	public enum PurchaseStartingResult {NotInicialized, AlreadyPurchased, PurchaseStarted}

	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;

	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

	//The store is reached when the purchase system is enabled
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		return isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		if (instance == null)
		{
			Debug.Log("Tried call EnablePurchaseSystem but YandexStoreComponent not added");
			return false;
		}

		// An already started store returns true at once, so the delegates passed to a second call
		// are dropped.
		if (instance.isPluginInicialized)
		{
			return true;
		}

		return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate);
	}

	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// A null completion delegate fails before anything touches the Java side.
		if (purchaseDelegate != null)
		{
			purchaseCompleteReceiver = purchaseDelegate;
		}
		else
		{
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}

		// The restore delegate is optional; null keeps any earlier one.
		if (purchaseRestoreDelegate != null)
		{
			restoreDelegate = purchaseRestoreDelegate;
		}

		// Off Android the flag stays false, so enabling returns false.
		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.yandexstorecomponent.YandexStoreComponentClass", gameObject.name, "YandexStoreReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.yandexstorecomponent.YandexStoreComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		// Purchase data that arrives before enabling, or with no completion delegate, is dropped
		// without a log.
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
	public void YandexStoreReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from Yandex store purchase component " + messageFromJava);
		}

		// Messages other than these five are only logged.
		if (messageFromJava == "RestoreComplete")
		{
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
		PluginConstants.PurchaseTransactionResultDelegate call = receiver;
		// The field is cleared before the call, so a callback that starts a new purchase keeps the
		// delegate it just set.
		receiver = null;
		if (call != null)
		{
			call(result);
		}
	}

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
			// A null delegate is reported as NotInicialized and nothing is sent to Java.
			if (newDelegate == null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.NotInicialized;
			}
			// This replaces any pending delegate, which then never hears its result.
			purchaseDelegate = newDelegate;

			if (Application.platform == RuntimePlatform.Android)
			{
				return (PurchaseStartingResult)(instance.componentClass.CallStatic<int>(javaMethod, purchaseBundleId, isNeedUseVerify));
			}
		}
		else
		{
			Debug.Log("Tried call " + javaMethod + " but YandexStoreComponent not initialized");
		}

		// Also reached when initialized but not on Android.
		return PurchaseStartingResult.NotInicialized;
	}

	public static bool IsPurchaseExist(string purchaseBundleId)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return instance.componentClass.CallStatic<bool>("plugin_isPurchaseExist", purchaseBundleId);
			}
		}
		else
		{
			Debug.Log("Tried call IsPurchaseExist but YandexStoreComponent not initialized");
		}
		// False means "not owned" or "unknown": it is also returned when not initialized or off
		// Android.
		return false;
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
