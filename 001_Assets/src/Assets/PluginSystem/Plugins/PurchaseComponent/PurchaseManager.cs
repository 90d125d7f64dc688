/*
 * Routes in-app purchase requests to a store component. The choice depends on the running platform
 * and, on Android, on PluginParameters.pluginParameters.usedStoreName. InicializePurchaseSystem
 * must run first, because it sets the static isSystemInicialized flag. Every purchase entry point
 * and IsProductAlreadyPurchased refuse to work while that flag is false. Purchase methods report
 * their outcome only through the PurchaseTransactionResultDelegate passed to them, either at once
 * when a start fails or later from the store component. The purchase-complete delegate given at
 * initialization is how store components report granted products back to the game.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PurchaseManager
{
	/// <summary>
	/// Set from the store component's enable result, and on Google Play and Yandex also from the
	/// restore callback. It gates every purchase call and the ownership check.
	/// </summary>
	public static bool isSystemInicialized = false;
	/// <summary>
	/// True between the start of an asynchronous Android store initialization and its restore
	/// callback. Only the Google Play, Yandex and NokiaX branches set it.
	/// </summary>
	public static bool isInitialisationProcess = false;

	/// <summary>
	/// Inicializes the purchase system for current platform.
	/// </summary>
	/// <returns><c>true</c>, if everting is OK, else <c>false</c>.</returns>
	/// <param name="existingPurchases">list of purchased items.</param>
	public static bool InicializePurchaseSystem(string[] existingPurchases,
	                                     PluginConstants.PurchaseCompleteDelegate purchaseDelegate, 
	                                     PluginConstants.PurchaseTransactionResultDelegate purchaseRestoreDelegate)
	{
        if(PluginParameters.pluginParameters == null)
        {
            Debug.LogWarning("You try inicialize purchase system before initializin PluginSystem. Purchase system must be initialize on Start method.");
            PluginParameters.pluginParameters.LoadParameters(false);
        }

		// The platform decides the store. iOS and Windows each have a single component, Android
		// picks one by usedStoreName, and the web player and editor report success without any
		// store.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isSystemInicialized = IosPurchaseComponent.EnablePurchaseSystem(existingPurchases, purchaseDelegate);

			// On iOS the restore delegate is called synchronously with TransactionSuccess as soon
			// as enabling succeeds, so callers must accept it firing before this method returns.
			if (isSystemInicialized && purchaseRestoreDelegate != null)
			{
				purchaseRestoreDelegate.Invoke(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}

			return isSystemInicialized;
		}
		
		else if(Application.platform == RuntimePlatform.Android)
		{
			if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
			{
				// The wrapping lambda sets the flags to initialized and not in progress before the
				// caller's restore delegate runs. Code inside that delegate therefore already sees
				// a ready system.
				isInitialisationProcess = true;
				GPPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, 
				(PluginConstants.PurchaseTransactionResult purchaseResult) => 
				{
					Debug.Log("GooglePlay Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess = false;
					purchaseRestoreDelegate(purchaseResult);
				});
				// The return value of this call becomes isSystemInicialized, so the method can
				// return true before the restore callback has arrived.
				isSystemInicialized = GPPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, purchaseRestoreDelegate);
				
				return isSystemInicialized;
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				isSystemInicialized = AmazonInAppPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, purchaseRestoreDelegate);
				
				return isSystemInicialized;
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
			{
				isSystemInicialized = PlasmaComponent.EnablePurchaseSystem(purchaseDelegate, purchaseRestoreDelegate);
				
				return isSystemInicialized;
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.TStore)
			{
				isSystemInicialized = TStoreComponent.EnablePurchaseSystem(existingPurchases, purchaseDelegate, purchaseRestoreDelegate);
				
				return isSystemInicialized;
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore)
			{
				isInitialisationProcess = true;
				YandexStoreComponent.EnablePurchaseSystem(purchaseDelegate, 
				(PluginConstants.PurchaseTransactionResult purchaseResult) => 
				{
					Debug.Log("YandexStore Purchase System initialized, restoring purchases...");
					isSystemInicialized = true;
					isInitialisationProcess = false;
					purchaseRestoreDelegate(purchaseResult);
				});
				
				isSystemInicialized = YandexStoreComponent.EnablePurchaseSystem(purchaseDelegate, purchaseRestoreDelegate);
				
				return isSystemInicialized;
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaXStore)
			{
				isInitialisationProcess = true;
				Debug.Log("Enabling NokiaXPurchaseSystem");
				// For NokiaX the return value sets isSystemInicialized directly. The callback only
				// clears isInitialisationProcess and forwards the result, and existingPurchases is
				// the last argument here.
				isSystemInicialized = NokiaXStore.EnablePurchaseSystem(
				                                                                          purchaseDelegate, 
				                                                                          (purchaseResult) => {
					Debug.Log("NokiaXStore Purchase System initialized, restoring purchases...");
					isInitialisationProcess = false;
					purchaseRestoreDelegate(purchaseResult);
				},
				                                        existingPurchases);

				return isSystemInicialized;
			}
			// Any other Android store name, including the constructor default NotSetted, leaves
			// the system uninitialized.
			isSystemInicialized = false;
			return isSystemInicialized;
		}
		
		else if(Application.platform == RuntimePlatform.WP8Player || 
		        Application.platform == RuntimePlatform.MetroPlayerARM || 
		        Application.platform == RuntimePlatform.MetroPlayerX86 || 
		        Application.platform == RuntimePlatform.MetroPlayerX64)
		{
			isSystemInicialized = WinPurchaseComponent.EnablePurchaseSystem(purchaseDelegate, purchaseRestoreDelegate);

			return isSystemInicialized;
		}
		else if(Application.isWebPlayer)
		{
			// The web player and editor need no store setup and report success, so later calls
			// pass the isSystemInicialized gate.
			isSystemInicialized = true;
			return isSystemInicialized;
		}
		else if(Application.isEditor)
		{
			isSystemInicialized = true;
			return isSystemInicialized;
		}
		// Every other platform counts as unsupported.
		isSystemInicialized = false;
		return isSystemInicialized;
	}
	
	/// <summary>
	/// Records a pending subscription in preferences, then starts the purchase through the Windows
	/// purchase component.
	/// </summary>
	public static void StartPurchaseSubscription(string userIdInSocialNetwork, 
	                                      string productId , 
	                                      PluginConstants.PurchaseTransactionResultDelegate subscriptPurchaseResult )
	{
		if(!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
		{
			subscriptPurchaseResult(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		#region WP8, Metro
		// The key is productId:userIdInSocialNetwork. The value is the local time in invariant
		// culture, a semicolon and the enum name. For example, product "sub" and user "42" give
		// key "sub:42" with a value shaped like "MM/dd/yyyy HH:mm:ss;started".
		String date = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		BaseFunctions.SetStringToPreferences(productId+":"+userIdInSocialNetwork,
		                                     date+";"+
		                                     subscriptionPurchaseStatus.started);
		// This call goes to WinPurchaseComponent on every platform, with the consumable flag set
		// to true. A false return means the purchase never started, so failure is reported here.
		if(!WinPurchaseComponent.StartPurchaseProduct(productId, subscriptPurchaseResult, true))
		{
			subscriptPurchaseResult(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}

		#endregion
	}

	/// <summary>
	/// Status written into the subscription preference value; this class only ever writes started.
	/// </summary>
	public enum subscriptionPurchaseStatus
	{
		started,
		completed
	}
	
	/// <summary>
	/// Works like StartPurchaseProduct, except that on Android with Google Play the component calls
	/// pass true instead of false as their third argument. Every other platform and store falls
	/// through to StartPurchaseProduct, which repeats the network and initialization check.
	/// </summary>
	public static void StartPurchaseProductWithVerify(string productId , 
	                                                  PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate,
	                                                  bool isItemConsumable = false)
	{
		if(!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
		{
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}
		#region GooglePlaystore Verify check
		if( Application.platform == RuntimePlatform.Android &&
		   PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
		{
			if(isItemConsumable)
			{
				// Only Error counts as a failed start here. Any other start result leaves the
				// outcome to the component's later callback.
				if(GPPurchaseComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, true) == GPPurchaseComponent.PurchaseStartingResult.Error)
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
			else
			{
				GPPurchaseComponent.PurchaseStartingResult result = GPPurchaseComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, true);
				
				// An already owned non-consumable is treated as a fresh success. The component's
				// purchaseCompleteReceiver fires with the id so the game grants the item, and then
				// the caller gets TransactionSuccess.
				if(result == GPPurchaseComponent.PurchaseStartingResult.AlreadyPurchased)
				{
					GPPurchaseComponent.purchaseCompleteReceiver.Invoke(productId);
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
				}
				else if(result == GPPurchaseComponent.PurchaseStartingResult.Error)
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
		}
		else
		{
			StartPurchaseProduct(productId, newPurchaseDelegate, isItemConsumable);
		}
		#endregion
	}

	public static void StartPurchaseProduct(string productId , 
	                                        PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate,
	                                        bool isItemConsumable = false)
	{
        // No network or no initialized store fails at once through the delegate, before any
        // platform branch is chosen.
        if (!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
        {
            newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            return;
        }
        #region facebook canvas check
        // Facebook canvas payments apply only in the web player with the FBPayments store, and
        // also need is_useFBPurchase enabled in the Facebook parameters.
        if(Application.isWebPlayer &&
           PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.FBPayments)
		{
            Debug.Log("is_useFBPurchase: " + FacebookComponent.currentParameters.is_useFBPurchase);
            if(FacebookComponent.currentParameters.is_useFBPurchase)
            {
                FacebookComponent.CanvasPay(productId, newPurchaseDelegate);
            }
            else
            {
                newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
                return;
            }
        }
        #endregion
        #region iOS check
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // A false return means the start was refused and is reported at once. Otherwise the
            // component delivers the result later.
            if(!IosPurchaseComponent.StartPurchasingProduct(productId, newPurchaseDelegate))
            {
                newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            }
        }
        #endregion
        #region WP8, Metro
        else if(Application.platform == RuntimePlatform.WP8Player || 
           Application.platform == RuntimePlatform.MetroPlayerARM || 
           Application.platform == RuntimePlatform.MetroPlayerX86 || 
           Application.platform == RuntimePlatform.MetroPlayerX64)
        {
            if(!WinPurchaseComponent.StartPurchaseProduct(productId, newPurchaseDelegate, isItemConsumable))
            {
                newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            }
        }
        #endregion
		#region Android check
		else if(Application.platform == RuntimePlatform.Android)
		{
			// An Android store name that matches none of these branches falls through without
			// calling the delegate.
			if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
			{				
				if(isItemConsumable)
				{
					if(GPPurchaseComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, false) == GPPurchaseComponent.PurchaseStartingResult.Error)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					GPPurchaseComponent.PurchaseStartingResult result = GPPurchaseComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false);
					
					// Same owned-item handling as in StartPurchaseProductWithVerify, with the
					// third argument false.
					if(result == GPPurchaseComponent.PurchaseStartingResult.AlreadyPurchased)
					{
						GPPurchaseComponent.purchaseCompleteReceiver.Invoke(productId);
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
					}
					else if(result == GPPurchaseComponent.PurchaseStartingResult.Error)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore)
			{				
				if(isItemConsumable)
				{
					// Yandex and NokiaX report a failed start as NotInicialized rather than Error.
					// Other results are left to the component.
					if(YandexStoreComponent.PurchaseConsumableItem(productId, newPurchaseDelegate, false) == YandexStoreComponent.PurchaseStartingResult.NotInicialized)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					YandexStoreComponent.PurchaseStartingResult result = YandexStoreComponent.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false);
					
					if(result == YandexStoreComponent.PurchaseStartingResult.AlreadyPurchased)
					{
                        YandexStoreComponent.purchaseCompleteReceiver.Invoke(productId);
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
					}
					else if(result == YandexStoreComponent.PurchaseStartingResult.NotInicialized)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaXStore)
			{				
				if(isItemConsumable)
				{
					if(NokiaXStore.PurchaseConsumableItem(productId, newPurchaseDelegate, false) == NokiaXStore.PurchaseStartingResult.NotInicialized)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
				else
				{
					NokiaXStore.PurchaseStartingResult result = NokiaXStore.PurchaseNonConsumableItem(productId, newPurchaseDelegate, false);
					
					if(result == NokiaXStore.PurchaseStartingResult.AlreadyPurchased)
					{
						NokiaXStore.purchaseCompleteReceiver.Invoke(productId);
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
					}
					else if(result ==  NokiaXStore.PurchaseStartingResult.NotInicialized)
					{
						newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
					}
				}
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				// Amazon, Samsung and TStore each have one purchase call, so isItemConsumable has
				// no effect for them.
				if(!AmazonInAppPurchaseComponent.PurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
			{
				if(!PlasmaComponent.PurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.TStore)
			{
				if(!TStoreComponent.StartPurchaseItem(productId, newPurchaseDelegate))
				{
					newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
				}
			}
		}
		#endregion
		#region Editor
		else if(Application.platform == RuntimePlatform.OSXEditor ||
		        Application.platform == RuntimePlatform.WindowsEditor)
		{
			// Purchases always fail in the editor even though initialization succeeds there, while
			// IsProductAlreadyPurchased returns true in the editor.
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
		#endregion
		#region undefined
		else
		{
			// Reached by every other platform, including a web player whose store is not
			// FBPayments.
			newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
		}
        #endregion
    }

    // It work only for Win8/Metro platform
    public static void StartPurchaseApp(PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate)
    {
        #region Win8, Metro
        // Buys the app itself through the Windows component, behind the same network and
        // initialization gate as the product purchases.
        if (!BaseFunctions.IsNetworkAvailable() || !isSystemInicialized)
        {
            newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
            return;
        }
        if (!WinPurchaseComponent.StartPurchaseApp(newPurchaseDelegate))
        {
            newPurchaseDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
        }

        #endregion
    }

	/// <summary>
	/// Determines whether product is already purchased for the current store.
	/// </summary>
	/// <returns><c>true</c>if product is already purchased; otherwise, <c>false</c>.</returns>
	/// <param name="productId">Product identifier.</param>
	public static bool IsProductAlreadyPurchased(string productId)
	{
		// Logs an error and answers false when called before initialization.
		if(!isSystemInicialized)
		{
			Debug.LogError("Try call IsProductAlreadyPurchased but purchases not initialized");
			return false;
		}
		
		#region iOS
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return IosPurchaseComponent.IsProductPurchased(productId);
		}
		#endregion
		#region WP8, Metro
		else if(Application.platform == RuntimePlatform.WP8Player || 
		        Application.platform == RuntimePlatform.MetroPlayerARM ||
		        Application.platform == RuntimePlatform.MetroPlayerX64 || 
		        Application.platform == RuntimePlatform.MetroPlayerX86)
		{
			return WinPurchaseComponent.IsProductPurchased(productId);
		}
		#endregion
		#region Android
		else if(Application.platform == RuntimePlatform.Android)
		{
			if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
			{
				// Every Android store except TStore is queried with the lower-cased id, so "Coins"
				// and "coins" give the same answer there. TStore gets the id unchanged.
				return GPPurchaseComponent.IsPurchaseExist(productId.ToLower());
			}
			if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore)
			{
				return YandexStoreComponent.IsPurchaseExist(productId.ToLower());
			}
			if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaXStore)
			{
				return NokiaXStore.IsPurchaseExist(productId.ToLower());
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
			{
				return AmazonInAppPurchaseComponent.IsPurchaseExist(productId.ToLower());
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore)
			{
				return PlasmaComponent.IsPurchaseExist(productId.ToLower());
			}
			else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.TStore)
			{
				return TStoreComponent.IsPurchaseExist(productId);
			}
			else
			{
				return false;
			}
		}
		#endregion
		#region Editor
		else if(Application.platform == RuntimePlatform.OSXEditor ||
		        Application.platform == RuntimePlatform.WindowsEditor)
		{
			// The editor reports every product as owned.
			return true;
		}
		#endregion
		else
		{
			return false;
		}
	}
	
	public static bool AsyncTestProductPurchased(string productId,
	                                      FacebookComponent.TransactionResultDelegate resultReceiver)
	{
		// Returns false for every input, and resultReceiver is not invoked.
		bool result = false;

		return result;
	}
}
