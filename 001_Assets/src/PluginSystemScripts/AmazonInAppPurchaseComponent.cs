/*
 * Bridges Amazon in-app purchases to an Android-side Java class through the plugin system's shared
 * main class. InicializePLuginComponent only records the instance and leaves the flag false.
 * Native setup happens later in EnablePurchaseSystem, which stores the completion delegate before
 * registering. PurchaseItem keeps one pending result delegate and calls native code. Results come
 * back as string messages to AmaoznPurchaseReciever, which invokes and clears the matching
 * delegate. On any platform other than Android, queries and purchases return false.
 */
using System.Linq;
using UnityEngine;
using Assets.PluginSystemScripts.UtilityClasses;

public class AmazonInAppPurchaseComponent : BaseComponentClass
{
	/// <summary>
	/// Set when the plugin system adds this component. Every static method dereferences it, so it
	/// must be set before they are called.
	/// </summary>
	public static AmazonInAppPurchaseComponent instance;

	/// <summary>
	/// One-shot delegates: restoreDelegate is cleared after a restore report, and purchaseDelegate
	/// after a purchase result.
	/// </summary>
	public static PluginConstants.PurchaseTransactionResultDelegate restoreDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate;
	/// <summary>
	/// Long-lived receiver of raw purchase data, set by EnablePurchaseSystem.
	/// </summary>
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;


	public static int PLUGIN_VERSION_CODE = 1;

	/// <summary>
	/// Always returns false. The component becomes usable only after EnablePurchaseSystem succeeds.
	/// </summary>
	public override bool InicializePLuginComponent ()
	{
		instance = this;
		isPluginInicialized = false;




		return isPluginInicialized;
	}

	public static bool EnablePurchaseSystem(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,
	                                        PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
		// A later call after success returns true without replacing the stored delegates.
		if (instance.isPluginInicialized) {
			return true;
		}

		return instance.EnablePluginSystemInner (purchaseDelegate, purchaseRestoreDelegate);

	}




	/// <summary>
	/// The purchaseDelegate parameter hides the static field of that name and is stored in
	/// purchaseCompleteReceiver.
	/// </summary>
	bool EnablePluginSystemInner(PluginConstants.PurchaseCompleteDelegate purchaseDelegate,
	                             PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{




		if (purchaseDelegate != null) {
			purchaseCompleteReceiver = purchaseDelegate;		
		} else {
			Debug.Log("Error. Purchase delegate can not be null");
			return false;
		}

		if (purchaseRestoreDelegate != null) {
			restoreDelegate = purchaseRestoreDelegate;
		}
		
		if (Application.platform == RuntimePlatform.Android) {
			// The receiver name passed here matches AmaoznPurchaseReciever. componentClass is
			// created only when native registration reports success.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent",
			                                                             "com.dortador.pluginsystem.amazonpurchasecomponent.AmazonPurchaseClass",
			                                                             gameObject.name,
			                                                             "AmaoznPurchaseReciever",
			                                                             PLUGIN_VERSION_CODE);
			if (isPluginInicialized) {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.amazonpurchasecomponent.AmazonPurchaseClass");
			}
		}
		
		
		
		return isPluginInicialized;
	}
	
	public void CompletedPurchaseReceiver(string purchaseData)
	{
		if (purchaseCompleteReceiver != null) {
			
			
			if (PluginParameters.pluginParameters.isDebugBuild) {
				Debug.Log ("Successful purchase " + purchaseData);
			}
			
			purchaseCompleteReceiver(purchaseData);
		}
	}

	public void AmaoznPurchaseReciever(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild) {
			Debug.Log ("Message from Plasma purchase component " + messageFromJava);
		}

		if (restoreDelegate != null) {
			// Only the exact string RestoreComplete triggers the restore delegate; other messages
			// fall through to the purchase checks.
			if (messageFromJava == "RestoreComplete") {
				restoreDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				restoreDelegate = null;
			}
		}

		if (messageFromJava == "PurchaseComplete") {
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			purchaseDelegate = null;
		} else if(messageFromJava == "PurchaseError"){
			purchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			purchaseDelegate = null;
		}
	}

	public static bool IsPurchaseExist(string purchaseBundleId)
	{
		if (instance.IsPluginInicialized ()) {
			
			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<bool>("plugin_isItemPurchased", purchaseBundleId);
			}

		}

		return false;
	}

	/// <summary>
	/// Stores newDelegate before the native call so the later result message can reach it,
	/// replacing any earlier pending delegate. Returns the native call's result.
	/// </summary>
	public static bool PurchaseItem(string purchaseBundleId,
	                                PluginConstants.PurchaseTransactionResultDelegate newDelegate)
	{
		if (instance.IsPluginInicialized ()) {
			

			if (newDelegate == null) {
				Debug.LogWarning("Purchase delegate NOT SETTED");
				return false;
			}
			purchaseDelegate = newDelegate;

			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<bool>("plugin_purchaseItem", purchaseBundleId);
				
				
			}
			
			


		}
		
		return false;
	}

	#region engine functions

	void Awake()
	{

	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	#endregion
}
