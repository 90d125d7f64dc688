/*
 * Wraps an in-app billing Java class on Android. EnablePurchaseSystem registers it and stores a
 * receiver for completed purchase data; the purchase calls start transactions whose outcome
 * arrives later as string messages. Those messages reach CompletedPurchaseReceiver and
 * GooglePurchaseReciever, which map them to transaction results and hand them to static delegates.
 * InicializePLuginComponent only records the instance and marks it uninitialized, so
 * EnablePurchaseSystem must run after it and before any purchase call. All state is static, so
 * only one pending purchase delegate and one restore delegate exist at a time.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GPPurchaseComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static GPPurchaseComponent instance;

	/// <summary>
	/// The integer returned by the Java purchase calls is cast straight to this enum, so
	/// declaration order fixes the mapping: 0 is Error, 1 AlreadyPurchased, 2 PurchaseStarted.
	/// </summary>
	public enum PurchaseStartingResult {Error, AlreadyPurchased, PurchaseStarted}

	/// <summary>
	/// One-shot callbacks: each is invoked for its matching message and then set to null.
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;

	/// <summary>
	/// Receives the raw purchase data string for every completed purchase; set by
	/// EnablePurchaseSystem and never cleared here.
	/// </summary>
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;

	public override bool InicializePLuginComponent() 
	{
		instance = this;
		// Registration is deferred to EnablePurchaseSystem, so this always returns false.
		isPluginInicialized = false;
		
		return isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// Needs instance from InicializePLuginComponent. Once registered it returns early, so a
		// second call keeps the earlier delegates.
		if (instance.isPluginInicialized) 
		{
			return true;
		}

		return instance.EnablePluginSystemInner(purchaseDelegate, purchaseRestoreDelegate);
	}

	/// <summary>
	/// The purchaseDelegate parameter hides the static field of the same name; it is stored in
	/// purchaseCompleteReceiver, while the static purchaseDelegate is set only by the purchase
	/// methods.
	/// </summary>
	private bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate, PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		
		if (purchaseDelegate != null)
		{
			purchaseCompleteReceiver = purchaseDelegate;
		}
		else
		{
			Debug.Log("Error. Purchase delegate " +
				"can not be null");
			// Returns before registration, so a null completion receiver leaves the component
			// unregistered and the purchase calls return Error.
			return false;
		}
		
		// The restore delegate is optional; passing null keeps whatever was stored before.
		if (purchaseRestoreDelegate!=null)
		{
			restoreDelegate = purchaseRestoreDelegate;
		}

		
		if (Application.platform == RuntimePlatform.Android) 
		{
			// Registers the billing Java class with GooglePurchaseReciever as the message target;
			// on other platforms isPluginInicialized stays false.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent", gameObject.name, "GooglePurchaseReciever", PLUGIN_VERSION_CODE);
			if (isPluginInicialized) 
			{
				componentClass = new AndroidJavaClass ("com.dortador.pluginsystem.gp_in_app_billing_component.GooglePurchaseComponent");
			}
		}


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
	public void GooglePurchaseReciever(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from GP purchase component " + messageFromJava);
		}
		
		//If retore result receiver not Null, pass in restore result
		if (restoreDelegate != null)
		{
			// Restore messages are checked first; a message matching neither the restore nor the
			// purchase strings is only logged, and only in debug builds.
			if (messageFromJava == "RestoreComplete")
			{
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate = null;
			}
			else if (messageFromJava == "RestoreFailed")
			{
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				restoreDelegate = null;
			}
		}

		// The delegate stored by the last purchase call receives the outcome once and is then
		// cleared.
		if (messageFromJava == "PurchaseComplete")
		{
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate = null;
		}
		else if (messageFromJava == "PurchaseCanceled")
		{
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			purchaseDelegate = null;
		}
		else if (messageFromJava == "PurchaseFailed")
		{
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			purchaseDelegate = null;
		}
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	void Awake()
	{

	}

	/// <summary>
	/// Stores newDelegate as the single pending purchase callback, replacing any earlier one, then
	/// asks Java to start the purchase. For example, a Java return of 2 becomes PurchaseStarted,
	/// and the result arrives later through GooglePurchaseReciever. Off Android the delegate is
	/// still stored but Error is returned.
	/// </summary>
	public static PurchaseStartingResult PurchaseNonConsumableItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (newDelegate == null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			purchaseDelegate = newDelegate;

			//Inside unity, use GooglePlayPlugin
			if (Application.platform == RuntimePlatform.Android)
			{
				return (PurchaseStartingResult)(instance.componentClass.CallStatic<int>("plugin_purchaseNonConcumableItem", purchaseBundleId, isNeedUseVerify));
			}
		}
		else
		{
			Debug.Log("Tried call PurchaseNonConsumableItem but GPPurchaseComponent not initialized");
		}

		return PurchaseStartingResult.Error;
	}

	/// <summary>
	/// Same flow as PurchaseNonConsumableItem, but calls the Java method for consumable items.
	/// </summary>
	public static PurchaseStartingResult PurchaseConsumableItem(string purchaseBundleId, PluginConstants.PurchaseTransactionResultDelegate newDelegate, bool isNeedUseVerify = false)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (newDelegate == null)
			{
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return PurchaseStartingResult.Error;
			}
			purchaseDelegate = newDelegate;
			//Inside unity, use GooglePlayPlugin Consumable
			if (Application.platform == RuntimePlatform.Android)
			{
				return (PurchaseStartingResult)(instance.componentClass.CallStatic<int>("plugin_purchaseConsumableItem", purchaseBundleId, isNeedUseVerify));
			}
		}
		else
		{
			Debug.Log("Tried call PurchaseConsumableItem but GPPurchaseComponent not initialized");
		}
		return PurchaseStartingResult.Error;
	}

	/// <summary>
	/// The answer comes from the Java side; false when not registered or not on Android.
	/// </summary>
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
			Debug.Log("Tried call IsPurchaseExist but GPPurchaseComponent not initialized");
		}
		return false;
	}

	public static void ConsumeNotEndedPurchase(string purchaseBundleId)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// The bool returned by Java is discarded.
				instance.componentClass.CallStatic<bool>("plugin_consumeNotEndedPurchase", purchaseBundleId);
			}	
		}
		else
		{
			Debug.Log("Tried call ConsumeNotEndedPurchase but GPPurchaseComponent not initialized");
		}
	}
}
