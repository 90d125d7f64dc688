/*
 * Bridges Unity code and an Android Java class for purchases, dialogs, rating prompts, ads,
 * analytics events and server time. Awake keeps the instance, creates the AndroidJavaClass named
 * by PluginDefine.mainClassName, and registers this GameObject's name and ProcessMessageFromJava
 * so Java can send string messages back. Request methods store the caller's callback in a static
 * field and call a static Java method. The outcome later arrives as a message that
 * ProcessMessageFromJava routes to that stored callback. Java is only called on Android with
 * isNeedUseAndroidPlugin set; otherwise methods return their defaults.
 */
using UnityEngine;
using System;
using System.Collections;

public class PluginMessageReciever : MonoBehaviour {
    public enum BannerPosition
    {
        top,
        bottom
    }
    /// <summary>
    /// Set in Awake; getTimeFromServer starts its coroutine on it, so that call needs Awake to have
    /// run.
    /// </summary>
    private static PluginMessageReciever instance;
    /// <summary>
    /// Setting this false stops every Java call, although Awake still creates MainClass and
    /// registers the receiver on Android.
    /// </summary>
    public static bool isNeedUseAndroidPlugin = true;
    public static AndroidJavaClass MainClass;
    /// <summary>
    /// Minimum gap in seconds between interstitials. At 0 the delay is never raised above 0, so no
    /// call is held back.
    /// </summary>
    private static float interstitialMaxDelayTime = 0.0f;
    /// <summary>
    /// Counts down in Update by frame time; showInterstitialScreen refuses to show while this is
    /// above 0.
    /// </summary>
    private static float interstitialDelayTime = 0.0f;

    /// <summary>
    /// Selects which success messages reach purchaseCallBack. When false, the store's
    /// PurchaseComplete, RestoredPurchaseComplete and TransactionRestored are reported. When true,
    /// only PurchaseValidationSucceed and PurchaseValidationDenied are reported, so a success is
    /// not reported twice.
    /// </summary>
    private static bool useServerPurchaseValidation = false;
    private static string serverPurchaseValidationUrl = "http://203.0.113.10/checkpurchase/sandbox_check_service.php";
    
    /// <summary>
    /// Evaluated on every access: loads the PluginParams server config text asset, parses it as XML
    /// and returns the text of its URL_GET_TIME child. A missing asset or element throws a
    /// NullReferenceException.
    /// </summary>
    private static string URL_GET_TIME { get { return System.Xml.Linq.XElement.Parse(((TextAsset)Resources.Load("PluginParams/DortadorServerConfig", typeof(TextAsset))).text).Element("URL_GET_TIME").Value; } }

    private static string getIosSettingsLanguage()
    {
        return Application.systemLanguage.ToString();
        
    }

    private static SocialTypes.ErrorReceiver openWebWindowReceiver = null;
    private static SocialTypes.DialogReceiver alertCallBack = null;
    private static SocialTypes.ErrorReceiver purchaseCallBack = null;
    /// <summary>
    /// Cap on rate prompts, counted in the PlayerPrefs key RateShowCount.
    /// </summary>
    private static int maxRateShowCount = 3;
    /// <summary>
    /// Starts as local time when the class is first used, and is replaced only when a server reply
    /// parses as a DateTime.
    /// </summary>
    public static DateTime currentTime = DateTime.Now;
    private static SocialTypes.Receiver getTimeRequest = null;

    /// <summary>
    /// Called from Java, which was given this object's name and method name in Awake. Each known
    /// message string becomes a call to the callback stored by the matching request, and unknown
    /// strings are only logged. Callbacks stay stored after use, so a later message reaches the
    /// last one set.
    /// </summary>
    public void ProcessMessageFromJava(string message)
    {
        Debug.Log(message);
        switch (message)
        {
            case "NeedExitProgram": Application.Quit(); break;
            // Needs a scene object named MainMenuSceneManager; in a scene without it, Find returns
            // null and the SendMessage call throws.
            case "NeedResetStatistic": GameObject.Find("MainMenuSceneManager").SendMessage("ResetStatistic"); break;
            case "WebWindowClosed":
                if (openWebWindowReceiver != null)
                {
                    openWebWindowReceiver(SocialTypes.CatchedErrors.Cancel);
                }
                break;
            case "WebWindowError": 
                if (openWebWindowReceiver != null)
                {
                    openWebWindowReceiver(SocialTypes.CatchedErrors.NetworkError);
                }
                break;
            case "RateOk":
                // Filling the counter to the cap makes askUserAboutRateGame return early from then
                // on.
                PlayerPrefs.SetInt("RateShowCount", maxRateShowCount);
                // Passes the raw message to a rateDialog method on a component of this same
                // GameObject; SendMessage logs an error if none exists.
                this.gameObject.SendMessage("rateDialog", message);
                Debug.Log("Rate success");
                 break;
            case "RateCancel":
                this.gameObject.SendMessage("rateDialog", message);
                Debug.Log("Rate canceled");
                break;
            case "okDialog":
                if (alertCallBack != null)
                {
                    alertCallBack(SocialTypes.DialogButton.Ok);
                }
                break;
            case "cancelDialog":
                if (alertCallBack != null)
                {
                    alertCallBack(SocialTypes.DialogButton.Cancel);
                }
                break;
            case "PurchaseComplete":
                if (!useServerPurchaseValidation && purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.None);
                }
                break;
            case "RestoredPurchaseComplete":
                if (!useServerPurchaseValidation && purchaseCallBack != null)
                {
                    // Restored purchases are reported as Duplication, so the caller can tell them
                    // from a fresh purchase.
                    purchaseCallBack(SocialTypes.CatchedErrors.Duplication);
                }
                break;
            case "TransactionRestored":
                if (!useServerPurchaseValidation && purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.None);
                }
                break;
            case "CantMakePurchase":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.PermissionError);
                }
                break;
            case "TransactionCanceled":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.Cancel);
                }
                break;
            case "TransactionError":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.NetworkError);
                }
                break;
            case "TransactionUnknownError":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.NetworkError);
                }
                break;
            case "RestoreTransactionSuccess":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.None);
                }
                break;
            case "RestoreTransactionError":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.NetworkError);
                }
                break;
            case "PurchaseValidationSucceed":
                if (useServerPurchaseValidation && purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.None);
                }
                break;
            case "PurchaseValidationDenied":
                if (useServerPurchaseValidation && purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.PermissionError);
                }
                break;
            // A validation error is forwarded whatever useServerPurchaseValidation is, unlike the
            // two validation results above.
            case "PurchaseValidationError":
                if (purchaseCallBack != null)
                {
                    purchaseCallBack(SocialTypes.CatchedErrors.NetworkError);
                }
                break;
        }
        Debug.Log("Message from natinve recieved: " + message);
    }

    public static void setRateLink(string newRateUrl)
    {
        Debug.Log("Try set rate link");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("setRateLink", newRateUrl);
        }
    }

    void onReceivePushMessage(string inviterIndex)
    {
    }

    /// <summary>
    /// The callback argument is not used. The answer is Java's synchronous bool, or false off
    /// Android.
    /// </summary>
    public static bool checkPurchasedItem(string itemId, SocialTypes.ErrorReceiver callBack)
    {
        bool result = false;
        Debug.Log("Try check " + itemId);
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            result = MainClass.CallStatic<bool>("checkPurchasedItem", itemId);
        }
        return result;
    }

    public static void purchaseItem(string itemId, string message, SocialTypes.ErrorReceiver callBack)
    {
        purchaseCallBack = callBack;
        Debug.Log("purchase Item");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("buyItem", itemId);
        }
    }

    /// <summary>
    /// Only stores the callback; no Java call is made here.
    /// </summary>
    public static void restoreTransaction(string message, SocialTypes.ErrorReceiver callBack)
    {
        purchaseCallBack = callBack;
        Debug.Log("restoring transaction");
    }

    /// <summary>
    /// Returns true once the request is handed to Java, not when restoring succeeds; outcomes
    /// arrive through ProcessMessageFromJava.
    /// </summary>
    public static bool restoreAllPurchasedItems(SocialTypes.ErrorReceiver callBack)
    {
        purchaseCallBack = callBack;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            Debug.Log("Try first restore");
            MainClass.CallStatic("restoreAllPurchasedItems");
            return true;
        }
        return false;
    }

    public static bool isSubscriptionNotExpired(string subscriptionName)
    {
        bool result = false;
        return result;
    }

    public static void addSubscriptionDate(string subscriptionName, DateTime time)
    {
    }

    public static void clearPurchasedItemList()
    {
    }

    public static void updateSubscription(string subscriptionName, SocialTypes.ErrorReceiver callBack)
    {
        purchaseCallBack = callBack;
    }

    public static void clearSubscriptionList()
    {
    }

    /// <summary>
    /// First maps the system language to a two-letter code, with anything besides Russian, English,
    /// French and German becoming "en". On Android with the plugin on, Java's getLanguage result
    /// replaces it. Example: a French system language off Android gives "fr".
    /// </summary>
    public static string getLocale()
    {
        string result = Application.systemLanguage.ToString();
        switch (result)
        {
            case "Russian": result = "ru"; break;
            case "English": result = "en"; break;
            case "French": result = "fr"; break;
            case "German": result = "de"; break;
            default: result = "en"; break;
        } 
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            result = MainClass.CallStatic<string>("getLanguage");
        }
        return result;
    }

    public static void setIosSettingsLanguage(string language)
    {
    }

    public static string getPrefence(string key)
    {
        return string.Empty;
    }

    public static void setPrefence(string key, string value)
    {
    }

    /// <summary>
    /// Off Android this reports false even when a network is present.
    /// </summary>
    public static bool isNetworkAvailable()
    {
        bool result = false;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            result = MainClass.CallStatic<bool>("isNetworkAvailable");
        }
        return result;
       
    }
    public static int s3eDSUtilsGotoNOOKShop(string szEAN)
    {
        int result = 0;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            result = MainClass.CallStatic<int>("s3eDSUtilsGotoNOOKShop", szEAN);
        }
        return result;
    }
    /// <summary>
    /// Waits for the request to finish. On a network error or an unparsable body, currentTime keeps
    /// its previous value. The callback runs in every case, so it does not signal success.
    /// </summary>
    private static IEnumerator getServerTime()
    {
        WWW request = new WWW(URL_GET_TIME);
        yield return request;
        if (request.error == null)
        {
            DateTime parsedTime;
            if (DateTime.TryParse(request.text, out parsedTime))
                currentTime = parsedTime;
        }
        Debug.Log(currentTime.ToString());
        if (getTimeRequest != null)
        {
            getTimeRequest();
        }
    }
    /// <summary>
    /// If called again before the first request ends, getTimeRequest is replaced, and both
    /// coroutines then invoke the newer callback.
    /// </summary>
    public static void getTimeFromServer(SocialTypes.Receiver timeRequest)
    {
        getTimeRequest = timeRequest;
        instance.StartCoroutine(getServerTime());
    }

    public static string getBundleName()
    {
        string result = "com.dortador.application";
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            result = MainClass.CallStatic<string>("getPackageNameFunc");
        }
        return result;
    }

    public static void openWebWindow(string url, SocialTypes.ErrorReceiver callBack)
    {
        Debug.Log("Try open more games window");
        openWebWindowReceiver = callBack;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("openMoreGamesWindow", url);
        }
    }

    public static void askUserAboutExit()
    {
        Debug.Log("Try show exit dialog");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showExitQuery", Application.systemLanguage.ToString());
        }
    }

    /// <summary>
    /// title is not passed to Java. Java receives message and buttonTitle, an empty second button
    /// title, then 0, and "cancelDialog" for both message names. Any reply therefore reaches
    /// alertCallBack as Cancel.
    /// </summary>
    public static void showAlert(string title, string message, string buttonTitle, SocialTypes.DialogReceiver callBack)
    {
        alertCallBack = callBack;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showDialog", message, buttonTitle, string.Empty, 0, "cancelDialog", "cancelDialog");
        }
    }

    public static bool hideDialog()
    {
        bool result = false;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            result = MainClass.CallStatic<bool>("HideDialog"); 
        }
        return result;
    }

    /// <summary>
    /// Passes 1 and the distinct names okDialog and cancelDialog, which ProcessMessageFromJava
    /// turns into DialogButton.Ok and DialogButton.Cancel. title is not passed on.
    /// </summary>
    public static void showDialog(string title, string message, string button1Title, string button2Title, SocialTypes.DialogReceiver callBack)
    {
        alertCallBack = callBack;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showDialog", message, button1Title, button2Title, 1, "okDialog", "cancelDialog");
        }
    }

    /// <summary>
    /// The stored count rises only when the Java call is made. Example: with a cap of 3, prompts
    /// show at counts 0, 1 and 2, and the fourth call returns early.
    /// </summary>
    public static void askUserAboutRateGame()
    {
        Debug.Log("Try show rate dialog");
        int count = PlayerPrefs.GetInt("RateShowCount", 0);
        if (count >= maxRateShowCount)
            return;
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showRateQuery", Application.systemLanguage.ToString());
            PlayerPrefs.SetInt("RateShowCount", count + 1);
        }
    }

    public static void userPressOkInRateDialog()
    {
        Debug.Log("Try increase rate secuence");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("increaseRateStatistic", string.Empty);
        }
    }

    public static void askUserAboutResetStatistic()
    {
        Debug.Log("Try show reset statistic dialog");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("promptForStatisticReset", Application.systemLanguage.ToString());
        }
    }

    /// <summary>
    /// Uses raw JNI on the class named in PluginDefine. It attaches the current thread, finds the
    /// static method with one String parameter and a void return, and passes an empty Java string.
    /// A nonzero attach result or a zero class or method handle skips the call without logging.
    /// </summary>
    public static void inicializeBurstly()
    {
        Debug.Log("Try inicialize Burstly");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            if (AndroidJNI.AttachCurrentThread() == 0)
            {
                IntPtr cls = AndroidJNI.FindClass(PluginDefine.mainClassName);
                if (cls != IntPtr.Zero)
                {
                    IntPtr method = AndroidJNI.GetStaticMethodID(cls, "inicializeBurstly", "(Ljava/lang/String;)V");
                    if (method != IntPtr.Zero)
                    {
                        jvalue[] parameters = new jvalue[1];
                        parameters[0] = new jvalue();
                        parameters[0].l = AndroidJNI.NewStringUTF("");
                        AndroidJNI.CallStaticVoidMethod(cls, method, parameters);
                    }
                }
            }

        }
    }

    /// <summary>
    /// The position is sent as the enum name "top" or "bottom", followed by the zone index as a
    /// decimal string.
    /// </summary>
    public static void showBanner(int bannerZoneIndex, BannerPosition position)
    {
        Debug.Log("Try show banner (index=" + bannerZoneIndex + ") at " + position.ToString());
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showBanner", position.ToString(), bannerZoneIndex.ToString());
        }
    }

    public static void hideBanner()
    {
        Debug.Log("Try hide banner");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("hideBanner", "");
        }
    }

    /// <summary>
    /// The cooldown restarts before the platform check, so an off-Android call still starts it.
    /// Example: with a maximum of 30, a call at time 0 blocks others until Update has counted 30
    /// seconds down.
    /// </summary>
    public static void showInterstitialScreen(int interstitionalZoneIndex)
    {
        if (interstitialDelayTime > 0.0f)
        {
            Debug.Log("Interstitial delay time not ended");
            return;
        }
        interstitialDelayTime = interstitialMaxDelayTime;
        Debug.Log("Try show interstitial screen with zone index " + interstitionalZoneIndex);
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showInterstitial", interstitionalZoneIndex.ToString());
        }
    }

    public static void showAchievementsWindow()
    {
        Debug.Log("Try show achievements");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("showAchievements");
        }
    }

    public static void inicializeFlurry()
    {
    }

    public static void logEventInFlurry(string eventName)
    {
        Debug.Log("Try log flurry event");
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("callFlurryEvent", eventName);
        }
    }

    /// <summary>
    /// Copies keys and values into parallel arrays. A Dictionary's Keys and Values enumerate in
    /// matching order, so key[i] pairs with value[i]. A null dictionary throws before the platform
    /// check.
    /// </summary>
    public static void logEventInFlurryWithParams(string eventName, System.Collections.Generic.Dictionary<string, string> parameters)
    {
        Debug.Log("Try log flurry event");
        String[] key = new string[parameters.Count];
        parameters.Keys.CopyTo(key, 0);
        String[] value = new string[parameters.Count];
        parameters.Values.CopyTo(value, 0);
        if (Application.platform == RuntimePlatform.Android && isNeedUseAndroidPlugin)
        {
            MainClass.CallStatic("callFlurryEventWithParams", eventName, key, value, parameters.Count);
        }
    }

    /// <summary>
    /// Runs each frame to drive the interstitial cooldown; the value may dip a little below 0,
    /// which still counts as ended.
    /// </summary>
    public void Update()
    {
        if (interstitialDelayTime > 0.0f)
        {
            interstitialDelayTime -= Time.deltaTime;
        }
    }

	/// <summary>
	/// On Android MainClass stays null until this runs, so static methods that call Java must not
	/// run before Awake. A second instance's Awake replaces instance and registers its own
	/// GameObject.
	/// </summary>
	public void Awake () {
        instance = this;
        if (Application.platform == RuntimePlatform.Android)
        {
            MainClass = new AndroidJavaClass(PluginDefine.mainClassName);
            MainClass.CallStatic("registerMessageReciever", this.gameObject.name, "ProcessMessageFromJava");
        }
	}
	public void Start () {

    }
}
