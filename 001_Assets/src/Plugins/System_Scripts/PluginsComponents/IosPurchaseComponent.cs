/*
 * Holds the iOS purchase flow state: configuration loaded from an XML resource, static one-shot
 * delegates for product requests, purchases and restores, and a receiver for completed purchase
 * data. EnablePurchaseSystem loads the configuration, stores the completion receiver and marks the
 * component ready on iPhone. The Start methods then store a delegate, and IosPurchaseReceiver
 * later maps a string message to a result and clears that delegate. Product details come back
 * empty and purchase state as NotPurchased, and on iPhone a purchase attempt reports PurchaseError
 * at once through IosPurchaseReceiver. InicializePLuginComponent must run first to set instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System;

public class IosPurchaseComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;
	
	public static IosPurchaseComponent instance;
	
	public enum ProductRequestResult {RequestSuccess, RequestFailed}
	
	/// <summary>
	/// XML config shape; its constructor supplies the defaults for omitted elements and for a
	/// missing file.
	/// </summary>
	public class AdditionaData
	{
		public bool isNeedUseServerValidation;
		public string releaseVerificationUrl;
		
		public AdditionaData()
		{
			isNeedUseServerValidation = false;
			releaseVerificationUrl = string.Empty;
		}
	}
	
	/// <summary>
	/// Each property returns string.Empty on every platform.
	/// </summary>
	public class ProductData
	{
		public string productId;

		public ProductData (string newProductId)
		{
			productId = newProductId;
		}
		
		public string productTitle
		{
			get
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}
		
		public string productDescription
		{
			get
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}
		
		public string productPrice
		{
			get
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
				}
				return string.Empty;
			}
		}		
	}
	
	public static AdditionaData componentParameters = new AdditionaData();
	public static Dictionary<string, ProductData> productList = new Dictionary<string, ProductData>();
	public delegate void ProductRequestDelegate(ProductRequestResult requestResult);
	
	/// <summary>
	/// The three result delegates are one-shot and are cleared after the next message;
	/// purchaseCompleteReceiver stays set.
	/// </summary>
	public static ProductRequestDelegate productRequestDelegate;
	public static PluginConstants.PurchaseTransactionResultDelegate purchaseResultReceiver;
	public static PluginConstants.PurchaseTransactionResultDelegate restoreResultReceiver;
	public static PluginConstants.PurchaseCompleteDelegate purchaseCompleteReceiver;
	
	//Releases + Server validation used 
	public static bool ValidateParameters()
	{
		//Tried to validate purchase BUT server validation NOT SETTED
		if (!componentParameters.isNeedUseServerValidation)
		{
			return true;
		}
		
		//In server validation purchases used, but parameters not valid
		if (string.IsNullOrEmpty(componentParameters.releaseVerificationUrl))
		{
			Debug.LogError("iOS purchase component parameters invalidate.");
			return false;
		}
		
		return true;
	}
	
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		
		// Returns true but leaves the flag false; readiness comes from EnablePurchaseSystem.
		return true;
	}

	public static bool EnablePurchaseSystem(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		return instance.EnablePluginSystemInner(existingPurchases, purchaseDelegate);
	}

	private bool EnablePluginSystemInner(string[] existingPurchases, PluginConstants.PurchaseCompleteDelegate purchaseDelegate)
	{
		// LoadComponentParameters always returns true, so execution always reaches the delegate
		// check.
		if (!LoadComponentParameters())
		{
			return false;
		}
		
		if (purchaseDelegate != null)
		{
			purchaseCompleteReceiver = purchaseDelegate;
		}
		else
		{
			Debug.Log("Error. Purchase delegate"+
			          "can not be null");
			return false;
		}
		
		// Only iPhone becomes ready; elsewhere the flag stays false and this returns false.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isPluginInicialized = true; //Nothing to initialize
		}

		return isPluginInicialized;
	}

	public void CompletedPurchaseReceiver(string purchaseData)
	{
		if (purchaseCompleteReceiver != null)
		{
			Debug.Log("Successful purchase "+ purchaseData);
			purchaseCompleteReceiver(purchaseData);
		}
	}
	
	/// <summary>
	/// One message is tested against all three pending delegates in turn.
	/// </summary>
	public void IosPurchaseReceiver(string messageFromJava)
	{
		Debug.Log("IosPurchaseReceiver: " + messageFromJava);
		//If product request receiver not Null, pass in request result
		if (productRequestDelegate != null)
		{
			if (messageFromJava == "ProductRequestSuccess")
			{
				productRequestDelegate(ProductRequestResult.RequestSuccess);
				productRequestDelegate = null;
			}
			else
			if (messageFromJava == "ProductRequestFailed")
			{
				productRequestDelegate(ProductRequestResult.RequestFailed);
				productRequestDelegate = null;
			}
			
		}
		
		// Cleared after whatever message arrives next, whether or not it matched one of the three
		// purchase outcomes.
		if (purchaseResultReceiver != null)
		{
			if (messageFromJava == "PurchaseSuccessful")
			{
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}
			else if (messageFromJava == "PurchaseError")
			{
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			}
			else if (messageFromJava == "PurchaseCanceled")
			{
				purchaseResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			}
			
			purchaseResultReceiver = null;
		}
		
		// Same rule for restores: any message ends a pending restore, and only the three restore
		// strings invoke it.
		if (restoreResultReceiver != null)
		{
			if (messageFromJava == "RestoreCompleted")
			{
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
			}
			else if (messageFromJava == "RestoreFailed")
			{
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			}
			else if (messageFromJava == "RestoreCanceled")
			{
				restoreResultReceiver(PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			}
			
			restoreResultReceiver = null;
		}
	}
	
	/// <summary>
	/// Returns false when not ready or when the delegate is null, and true otherwise.
	/// </summary>
	public static bool StartProductRequestAsync(string []productIdsForRequest, ProductRequestDelegate waitResponseDelegate)
	{
		if (instance.IsPluginInicialized())
		{
			if (waitResponseDelegate == null)
			{
				Debug.LogError("StartProductRequestAsync: Delegate can not be null");
				return false;
			}
			
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{

			}
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public static bool StartPurchasingProduct(string productId, PluginConstants.PurchaseTransactionResultDelegate newPurchaseDelegate)
	{
		Debug.Log("Try purchase Item " + productId);
		if (instance.IsPluginInicialized())
		{
			if (newPurchaseDelegate == null)
			{
				Debug.Log("Purchase result delegate can not be null");
				return false;
			}
			// Stored before the platform branches so the synchronous report on iPhone reaches it.
			purchaseResultReceiver = newPurchaseDelegate;
			
			//In play mode, purchase always sucessfull
			if (Application.platform == RuntimePlatform.OSXEditor)
			{
				// In the OS X editor this returns true without invoking the delegate, which stays
				// pending.
				return true;
			}
			
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// Reports through IosPurchaseReceiver synchronously, so the delegate just stored
				// receives TransactionFailed and is cleared before this returns true.
				instance.IosPurchaseReceiver("PurchaseError"); //StoreKit's answer: no App Store account pays on this player
				return true;
			}
			
			// Other platforms return false, and the delegate stays stored.
			return false;
		}
		else
		{
			Debug.Log("Ios purchase not inicialized");
			return false;
		}
	}
	
	public static bool StartRestoringPurchases(PluginConstants.PurchaseTransactionResultDelegate newRestoreDelegate)
	{
		Debug.Log("Try restore products");
		if (instance.IsPluginInicialized())
		{
			if (newRestoreDelegate == null)
			{
				Debug.Log("Purchase result delegate can not be null");
				return false;
			}
			restoreResultReceiver = newRestoreDelegate;

			// In the editor and on iPhone this returns true, and the delegate stays pending until
			// a restore message reaches IosPurchaseReceiver.
			if (Application.platform == RuntimePlatform.OSXEditor)
			{
				return true;
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{

				return true;
			}
			
			return false;
		}
		else 
		{
			Debug.Log("Ios purchase not inicialized");
			return false;
		}
	}
	
	public static bool IsProductPurchased(string productId)
	{
		string currentPurchaseDate = "NotPurchased";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		
		// NotPurchased is the sentinel: true only when a real date replaced it, and here it stays
		// unchanged, so the result is false.
		if (currentPurchaseDate == "NotPurchased"){
			return false;
		}
		
		return true;
	}
	
	public static string GetProductPurchaseDate(string productId)
	{
		// Returns the NotPurchased sentinel when no date is known.
		string currentPurchaseDate = "NotPurchased";
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
		
		return currentPurchaseDate;
	}
	
	/// <summary>
	/// Writes IosPurchaseConfig.xml under Application.dataPath/Resources/PluginParams, creating the
	/// folder if needed and overwriting the file that LoadComponentParameters reads through
	/// Resources.Load. It returns true; exceptions from the file calls propagate.
	/// </summary>
	public static bool SaveComponentParameters()
	{
		XmlSerializer paramSerializer = new XmlSerializer(typeof(AdditionaData));
		if (!Directory.Exists(Application.dataPath + "/Resources/PluginParams/"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams/");
		}
		
		Stream fileStream = new FileStream(Application.dataPath + "/Resources/PluginParams/IosPurchaseConfig.xml" , FileMode.Create, FileAccess.Write);
		paramSerializer.Serialize(fileStream, componentParameters);
		fileStream.Dispose();

		return true;
	}
	
	/// <summary>
	/// Always returns true. A missing or malformed resource resets componentParameters to defaults,
	/// whose server validation is off, so ValidateParameters then passes.
	/// </summary>
	public static bool LoadComponentParameters()
	{
		XmlSerializer paramSerializer = new XmlSerializer(typeof(AdditionaData));
		try
		{
			// A missing asset makes the cast null and the bytes access throw into the catch block.
			Stream fileStream = new MemoryStream((Resources.Load("PluginParams/IosPurchaseConfig", typeof(TextAsset)) as TextAsset).bytes);
			StreamReader dataReader = new StreamReader(fileStream);
			componentParameters = (AdditionaData)paramSerializer.Deserialize(dataReader);
			fileStream.Dispose();
		}
		catch (Exception)
		{
			componentParameters = new AdditionaData();
			Debug.Log("No parameters file /Resources/PluginParams/IosPurchaseConfig.xml");
		}
		
		return true;
	}
	
	void Awake()
	{

	}

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
