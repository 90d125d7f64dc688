/*
 * Connects game code to a Java social-login class on Android for login, user data, friends data
 * and canvas payment. Each request stores a single-use delegate in a static field. The Java side
 * later answers through FacebookReceiver with a fixed message or with a data payload that follows
 * a prefix. The receiver parses any data into FacebookData and passes the result to the matching
 * delegate, which is cleared when used. Settings come from an XML resource that is read during
 * initialization.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System;

public class FacebookComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static FacebookComponent instance;

	public enum TransactionResult {TransactionSuccess, TransactionFailed, TransactionCanceled}

	public delegate void TransactionResultDelegate(TransactionResult result);

	public class FacebookParams
	{
		/// <summary>
		/// Filled from the XML element of the same name; it stays false when the file is missing.
		/// </summary>
		public bool is_useFBPurchase;

		public FacebookParams()
		{
			is_useFBPurchase = false;
		}
	}

	public static FacebookParams currentParameters = new FacebookParams();

	public static bool is_sortFriendsAlphabetic = false;

	/// <summary>
	/// One slot per kind of request, so a second request of the same kind replaces a delegate that
	/// has not yet been answered.
	/// </summary>
	static TransactionResultDelegate loginDelegate;
	static TransactionResultDelegate userDataDelegate;
	static TransactionResultDelegate friendsDataDelegate;
	static PluginConstants.PurchaseTransactionResultDelegate payDelegate;

	/// <summary>
	/// The prefixes are 9 and 12 characters long; Substring removes exactly those characters to
	/// leave the payload.
	/// </summary>
	const string USER_DATA_PREFIX = "UserData:";
	const string FRIENDS_DATA_PREFIX = "FriendsData:";

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		// The result is ignored, so a missing settings file never blocks registration with Java.
		LoadComponentParameters();

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass", gameObject.name, "FacebookReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code (or from the canvas page)
	public void FacebookReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from facebook component " + messageFromJava);
		}

		// "UserDataFailed" does not match the "UserData:" prefix, because its tenth character is
		// 'F' rather than ':'. It therefore reaches its own branch below.
		if (messageFromJava == "LoginSuccess")
		{
			Answer(ref loginDelegate, TransactionResult.TransactionSuccess);
		}
		else if (messageFromJava == "LoginFailed")
		{
			Answer(ref loginDelegate, TransactionResult.TransactionFailed);
		}
		else if (messageFromJava == "LoginCanceled")
		{
			Answer(ref loginDelegate, TransactionResult.TransactionCanceled);
		}
		else if (messageFromJava.StartsWith(USER_DATA_PREFIX))
		{
			// For "UserData:" followed by text, the text after the colon goes to SetUserData, and
			// a parse failure is reported as TransactionFailed.
			bool parsed = FacebookData.SetUserData(messageFromJava.Substring(USER_DATA_PREFIX.Length));
			Answer(ref userDataDelegate, parsed ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailed);
		}
		else if (messageFromJava == "UserDataFailed")
		{
			Answer(ref userDataDelegate, TransactionResult.TransactionFailed);
		}
		else if (messageFromJava.StartsWith(FRIENDS_DATA_PREFIX))
		{
			bool parsed = FacebookData.SetFriendsData(messageFromJava.Substring(FRIENDS_DATA_PREFIX.Length));
			Answer(ref friendsDataDelegate, parsed ? TransactionResult.TransactionSuccess : TransactionResult.TransactionFailed);
		}
		else if (messageFromJava == "FriendsDataFailed")
		{
			Answer(ref friendsDataDelegate, TransactionResult.TransactionFailed);
		}
		else if (messageFromJava == "PaymentFailed" || messageFromJava == "PaymentCanceled")
		{
			// Payment uses a different delegate type, so it repeats the clear-then-call steps of
			// Answer here.
			PluginConstants.PurchaseTransactionResultDelegate receiver = payDelegate;
			payDelegate = null;
			if (receiver != null)
			{
				receiver(messageFromJava == "PaymentFailed" ? PluginConstants.PurchaseTransactionResult.TransactionFailed : PluginConstants.PurchaseTransactionResult.TransactionCanceled);
			}
		}
	}

	//The receiver is cleared before the call, so that it may start the next request
	static void Answer(ref TransactionResultDelegate receiver, TransactionResult result)
	{
		TransactionResultDelegate call = receiver;
		receiver = null;
		if (call != null)
		{
			call(result);
		}
	}

	public static void OpenSessionWithLogin(TransactionResultDelegate resultDelegate)
	{
		// When the component is not ready, the delegate is called synchronously with
		// TransactionFailed before this method returns.
		if (instance != null && instance.IsPluginInicialized())
		{
			loginDelegate = resultDelegate;
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_openSessionWithLogin");
			}
			return;
		}

		Debug.Log("Tried call OpenSessionWithLogin but FacebookComponent not initialized");
		if (resultDelegate != null)
		{
			resultDelegate(TransactionResult.TransactionFailed);
		}
	}

	public static bool GetUserDataAsync(TransactionResultDelegate resultDelegate)
	{
		// A false return means no callback will come. The delegate is stored before the Java call
		// and removed again if Java refuses the request.
		if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
		{
			userDataDelegate = resultDelegate;
			if (instance.componentClass.CallStatic<bool>("plugin_getUserData"))
			{
				return true;
			}
			userDataDelegate = null;
		}
		return false;
	}

	public static bool GetFriendsDataAsync(TransactionResultDelegate resultDelegate)
	{
		if (instance != null && instance.IsPluginInicialized() && Application.platform == RuntimePlatform.Android)
		{
			friendsDataDelegate = resultDelegate;
			if (instance.componentClass.CallStatic<bool>("plugin_getFriendsData"))
			{
				return true;
			}
			friendsDataDelegate = null;
		}
		return false;
	}

	//Facebook canvas payment (web player)
	public static void CanvasPay(string productId, PluginConstants.PurchaseTransactionResultDelegate resultDelegate)
	{
		// With no delegate, nothing is stored and no result is reported.
		if (resultDelegate == null)
		{
			Debug.LogWarning("Purchase delegate NOT SETTED");
			return;
		}

		if (instance == null)
		{
			Debug.Log("Tried call CanvasPay but FacebookComponent not added");
			resultDelegate(PluginConstants.PurchaseTransactionResult.TransactionFailed);
			return;
		}

		// Stored before the receiver is called, so the call below finds it, clears it and answers
		// TransactionFailed.
		payDelegate = resultDelegate;
		Debug.Log("Facebook canvas pay " + productId);
		//The canvas page answers the pay dialog through FacebookReceiver. No page with a payment dialog runs
		//around this player, so the payment ends unpaid.
		instance.FacebookReceiver("PaymentFailed");
	}

	public static bool LoadComponentParameters()
	{
		XmlSerializer paramSerializer = new XmlSerializer(typeof(FacebookParams));
		try
		{
			Stream fileStream = new MemoryStream((Resources.Load("PluginParams/FacebookConfig", typeof(TextAsset)) as TextAsset).bytes);
			StreamReader dataReader = new StreamReader(fileStream);
			currentParameters = (FacebookParams)paramSerializer.Deserialize(dataReader);
			fileStream.Dispose();
		}
		catch (Exception)
		{
			currentParameters = new FacebookParams();
			Debug.Log("No parameters file /Resources/PluginParams/FacebookConfig.xml");
		}

		// Returns true on both paths; a read failure shows only in the log and in the default
		// settings.
		return true;
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
