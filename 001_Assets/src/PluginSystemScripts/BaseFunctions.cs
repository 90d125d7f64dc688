/*
 * Collects general device services behind static methods: preferences, native dialogs, system
 * language, network state, wake locks, build version, store rating and a main-thread action queue.
 * Most static methods go through instance, set by InicializePLuginComponent, and check the
 * initialization flag. On Android they call the native class; in the editor or web player
 * preferences use PlayerPrefs; otherwise they return a default. Dialog clicks come back as string
 * messages to BaseFunctionsReceiver, which turns them into DialogResult for the single static
 * buttonListener stored by ShowDialog or ShowAlert. InvokeOnAppThread queues actions that Update
 * later runs.
 */
using UnityEngine;
using System;



public class BaseFunctions : BaseComponentClass{
	public static BaseFunctions instance;
	/// <summary>
	/// Tags handed to the native dialog and compared in BaseFunctionsReceiver; the two uses must
	/// agree.
	/// </summary>
	const string FIRST_BUTTON_TAG = "okDialog";
	const string SECOND_BUTTON_TAG = "cancelDialog";

	public static int PLUGIN_VERSION_CODE = 2;

	public override bool InicializePLuginComponent ()
	{
		instance = this;

		isPluginInicialized = false;
		
		
		// These platforms count as initialized with no native call, so the static methods pass
		// their guard and fall through to their own platform branches.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.IPhonePlayer || Application.isWebPlayer)
		{
			isPluginInicialized = true;
		}
		
		if (Application.platform == RuntimePlatform.Android)
		{
			// Registers under the receiver name BaseFunctionsReceiver; componentClass exists only
			// when this returns true.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent",
			                                                             "com.dortador.pluginsystem.utils.BaseFunctions",
			                                                             gameObject.name,
			                                                             "BaseFunctionsReceiver",
			                                                             PLUGIN_VERSION_CODE);
			if (isPluginInicialized) {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.utils.BaseFunctions");
			}
			
		}
		

		return isPluginInicialized;
	}


	/// <summary>
	/// Only the two dialog tags act; other messages are only logged. The listener is not cleared
	/// here, so it stays until the next ShowDialog or ShowAlert. A click with no listener is
	/// dropped.
	/// </summary>
	public void BaseFunctionsReceiver(string messageFromJava)
	{

		Debug.Log("Message from base functions " + messageFromJava);

		if (messageFromJava == FIRST_BUTTON_TAG || messageFromJava == SECOND_BUTTON_TAG) {
			if (buttonListener != null) {
				DialogResult result;
				switch (messageFromJava) {
				case FIRST_BUTTON_TAG:
					result = DialogResult.firstButton;
					break;

				case SECOND_BUTTON_TAG:
				default:
					result = DialogResult.secondButton;
					break;
				}

				buttonListener(result);
			}
		}
	}

	/// <summary>
	/// Prints only when initialized and not on iPhone, so on iPhone it prints nothing.
	/// </summary>
	public static void NSlog(String logText)
	{
		if (instance.IsPluginInicialized ()) {
			
			
			if (Application.platform != RuntimePlatform.IPhonePlayer) {
				Debug.Log(logText);
			}
			
		}
	}

	/// <summary>
	/// Outside the Windows editor the text goes to WLog, and is dropped when no delegate was
	/// registered.
	/// </summary>
	public static void WinLog(String log)
	{
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			Debug.Log(log);
		} else{
			if(WLog != null){
				WLog(log);
			}
		}
	}

	public delegate void WP8Log(string message);

	public static WP8Log WLog;
	
	/// <summary>
	/// Replaces any earlier delegate; passing null turns WinLog off outside the Windows editor.
	/// </summary>
	public static void WP8_logdelegate(WP8Log _wpdelegate){	
		WLog = _wpdelegate;
	}

	/// <summary>
	/// Editor and web player read PlayerPrefs and Android reads native preferences. Every other
	/// case, including an uninitialized component, returns defaultValue.
	/// </summary>
	public static string GetStringFromPreferences(string keyName, string defaultValue)
	{
		if (instance.IsPluginInicialized ()) {
			
			
			if (Application.isEditor || Application.isWebPlayer) {
				return PlayerPrefs.GetString(keyName, defaultValue);
			}
			
			
			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<string>("plugin_getStringPreferenceParameter", keyName, defaultValue);
			}
			
			
		}
		
		
		return defaultValue;
	}


	public static bool isPreferencesContainsKey(String key){
		return false;
	}

	/// <summary>
	/// Writes to PlayerPrefs in the editor or web player and to native preferences on Android;
	/// elsewhere the value is not stored.
	/// </summary>
	public static void SetStringToPreferences(string keyName, string newValue)
	{
		if (instance.IsPluginInicialized ()) {




			if (Application.isEditor || Application.isWebPlayer) {
				PlayerPrefs.SetString(keyName, newValue);
			}

			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_setStringPreferenceParameter", keyName, newValue);
			}

		}
	}

	public static void RemoveStringFromPreferences(String keyName)
	{
		if (instance.IsPluginInicialized ()) {




			if (Application.isEditor || Application.isWebPlayer) {
				PlayerPrefs.DeleteKey(keyName);
			}

			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_removeStringParameter", keyName);
			}
		
		}
	}

	/// <summary>
	/// In the editor or web player this removes every PlayerPrefs key, not just those written by
	/// SetStringToPreferences.
	/// </summary>
	public static void ClearAllStringsInPreferences()
	{
		if (instance.IsPluginInicialized ()) {




			if (Application.isEditor || Application.isWebPlayer) {
				PlayerPrefs.DeleteAll();
			}

			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_clearStringParameters");
			}
		
		}
	}
	
	public enum DialogResult{
		firstButton,
		secondButton
	}

	public delegate void ButtonListenerInDialog(DialogResult result);
	public static ButtonListenerInDialog buttonListener;

	/// <summary>
	/// The listener is reset first, so a null callBack clears any earlier one. Outside Android the
	/// callback is stored but no dialog is shown from here.
	/// </summary>
	public static void ShowDialog(string title, string message, string button1Title, string button2Title, ButtonListenerInDialog callBack = null)
	{
		if (instance.IsPluginInicialized ()) {
		
			buttonListener = null;
			if (callBack != null) {
				buttonListener = callBack;
			}

		
			if (Application.platform != RuntimePlatform.Android) {
				return;
			}
		
			instance.componentClass.CallStatic("plugin_showDialog",
			                                   message, 
			                                   button1Title, 
			                                   button2Title, 
			                                   1,
			                                   FIRST_BUTTON_TAG,
			                                   SECOND_BUTTON_TAG);
		
		
		}
	}
	
	private static void DialogResultCallBack(WinPlugin.WinApp.DialogResult result)
	{
		if (buttonListener != null) {
			buttonListener((DialogResult)result);
		}
	}


	/// <summary>
	/// Sends the same button title and FIRST_BUTTON_TAG for both slots, so whichever button
	/// answers, the listener receives firstButton.
	/// </summary>
	public static void ShowAlert(string title, string message, string button1Title, ButtonListenerInDialog callBack = null)
	{
		if (instance.IsPluginInicialized ()) {
	
			buttonListener = null;
			if (callBack != null) {
				buttonListener = callBack;
			}


			if (Application.platform != RuntimePlatform.Android) {
				return;
			}

			instance.componentClass.CallStatic("plugin_showDialog",
			                                   message, 
			                                   button1Title, 
			                                   button1Title, 
			                                   0,
			                                   FIRST_BUTTON_TAG,
			                                   FIRST_BUTTON_TAG);
		}
	}

	/// <summary>
	/// Returns NotSetted when uninitialized or off Android; rateIt appends this value to store
	/// links.
	/// </summary>
	public static string GetBundleName()
	{
		string bundleName = "NotSetted";

		if (instance.IsPluginInicialized ()) {
	
		
			if (Application.platform == RuntimePlatform.Android) {
			bundleName = instance.componentClass.CallStatic<string>("plugin_getAppBundle");			
			}
		}
		
		
		
		return bundleName;
	}

	public static string GetSystemLanguageInString()
	{
		string systemLanguage = "en";
		if (instance.IsPluginInicialized ()) {
		
		
			if (Application.platform == RuntimePlatform.Android) {
				systemLanguage = instance.componentClass.CallStatic<string>("plugin_getSystemLanguage");
			}
		}
		
		return systemLanguage;
	}

	/// <summary>
	/// Maps the code from GetSystemLanguageInString. zh-Hans and zh give Chinese, while po, any
	/// unknown code and an uninitialized component give English. Off Android the code is always en.
	/// </summary>
	public static SystemLanguages GetSystemLanguage()
	{
		SystemLanguages returnLanguage = SystemLanguages.English;

		if (instance.IsPluginInicialized ()) {
		
			
			string nativeLanguage =GetSystemLanguageInString();
			
			switch (nativeLanguage) {
			case "en":
				returnLanguage = SystemLanguages.English;
				break;
			case "ru":
				returnLanguage = SystemLanguages.Russian;
				break;
			case "fr":
				returnLanguage = SystemLanguages.French;
				break;
			case "it":
				returnLanguage = SystemLanguages.Italian;
				break;
			case "de":
				returnLanguage = SystemLanguages.German;
				break;
			case "es":
				returnLanguage = SystemLanguages.Spanish;
				break;
			case "ja":
				returnLanguage = SystemLanguages.Japan;
				break;
				
				
			case "zh-Hans":
			case "zh":
				returnLanguage = SystemLanguages.Chinese;
				break;
			case "ko":
				returnLanguage = SystemLanguages.Korean;
				break;
			case "pt":
				returnLanguage = SystemLanguages.PortugalBrasil;
				break;
			case "po":
				returnLanguage = SystemLanguages.English;
				break;
			default:
				returnLanguage = SystemLanguages.English;
				break;
			}
		}
		
		
		return returnLanguage;
	}


	public enum SystemLanguages{
		English,
		Russian,
		French,
		Italian,
		Spanish,
		German,
		Japan,
		Chinese,
		Korean,
		PortugalBrasil,
	};

	/// <summary>
	/// Tests substrings in a fixed order, case-sensitively, and the last match wins. Example:
	/// portuguese contains es, giving Spanish, then po, giving English. A null lname throws
	/// NullReferenceException.
	/// </summary>
	public static SystemLanguages LanguageByName(string lname)
	{
		SystemLanguages returnLanguage = SystemLanguages.English;
		if (lname.Contains("en"))
		{
			returnLanguage = SystemLanguages.English;
		}
		if (lname.Contains("ru"))
		{
			returnLanguage = SystemLanguages.Russian;
		}
		if (lname.Contains("fr"))
		{
			returnLanguage = SystemLanguages.French;	
		}
		if (lname.Contains("it"))
		{
			returnLanguage = SystemLanguages.Italian;	
		}
		if (lname.Contains("de"))
		{
			returnLanguage = SystemLanguages.German;	
		}
		if (lname.Contains("es"))
		{
			returnLanguage = SystemLanguages.Spanish;
		}
		if (lname.Contains("ja"))
		{
			returnLanguage = SystemLanguages.Japan;	
		}
		if (lname.Contains("zh"))
		{
			returnLanguage = SystemLanguages.Chinese;		
		}
		if (lname.Contains("ko"))
		{
			returnLanguage = SystemLanguages.Korean;		
		}
		if (lname.Contains("pt"))
		{
			returnLanguage = SystemLanguages.PortugalBrasil;	
		}
		if (lname.Contains("po"))
		{
			returnLanguage = SystemLanguages.English;		
		}
		
		return returnLanguage;
	}
	
	/// <summary>
	/// Android asks native code and Windows Phone and Store ask WinApp. Editors, desktop web
	/// players and iPhone always report true. Any other platform, or an uninitialized component,
	/// reports false.
	/// </summary>
	public static bool IsNetworkAvailable()
	{
		bool result = false;

		if (instance.IsPluginInicialized ()) {
	
		
		
		
			if (Application.platform == RuntimePlatform.Android) {
				result = instance.componentClass.CallStatic<bool>("plugin_isNetworkConnectionAvailable");
			}

			if (Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64 || Application.platform == RuntimePlatform.MetroPlayerARM) {
				result = WinPlugin.WinApp.isNetworkAvaliable();
			}
		
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.IPhonePlayer) {
				result = true;
			}
		
		}
		
		return result;
	}

	public static void ClearLocalNotifications()
	{
	
	}
	
	public static int GetLocalNotificationCount()
	{
		return 0;
	}

	public static void SetBadgeNumber(int num = 0)
	{
	
	}

	public static void SetLocalNotification(string notificationString, int time, int number = 0, string soundName = "dummy")
	{
		
	}
	
	/// <summary>
	/// Unlike most methods here, this one and the three below check instance for null, so they
	/// return quietly before BaseFunctions has been added.
	/// </summary>
	public static void AcquireWakeLock()
	{
		if (instance != null && instance.IsPluginInicialized ()) {




			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_acqureWakeLock");
			}
		}
	}
	
	public static void ReleaseWakeLock()
	{
		if (instance != null && instance.IsPluginInicialized ()) {




			if (Application.platform == RuntimePlatform.Android) {
				instance.componentClass.CallStatic("plugin_releaseWakeLock");
			}
		}
	
	}

	/// <summary>
	/// False off Android or before initialization.
	/// </summary>
	public static bool IsWakeLockAcquired()
	{
		if (instance != null && instance.IsPluginInicialized ()) {

			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<bool>("plugin_isWakeLockAcquired");
			}
		}
		return false;
	}

	/// <summary>
	/// Falls back to 0.0 off Android or before initialization.
	/// </summary>
	public static string GetBuildVersion()
	{
		if (instance != null && instance.IsPluginInicialized ()) {



			if (Application.platform == RuntimePlatform.Android) {
				return instance.componentClass.CallStatic<string>("plugin_getBuildVersion");
			}

		}

		return "0.0";
	}

	/// <summary>
	/// Shared with Update and written only under invokeLock.
	/// </summary>
	static bool needInvokeOnAppThread = false;
	static Action actionToInvoke;
	static readonly object invokeLock = new object();
	/// <summary>
	/// Can be called from any thread. Actions are combined into one multicast delegate, so all
	/// those queued before the next frame run together, in the order added, on the thread that runs
	/// Update.
	/// </summary>
	public static void InvokeOnAppThread(Action action)
	{
		lock (invokeLock) {
			actionToInvoke += action;
		
			needInvokeOnAppThread = true;
		}
	}

	/// <summary>
	/// Picks a store link by usedStoreName: GooglePlay and NokiaXStore share the market scheme, and
	/// Samsung and Yandex use their own schemes. Windows stores go through WinApp.rateIt, and any
	/// other store does nothing.
	/// </summary>
	public static void rateIt()
	{

		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaXStore) {
			Application.OpenURL("market://details?id="+GetBundleName());
		} else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.SamsungStore){
			Application.OpenURL("samsungapps://ProductDetail/"+GetBundleName());
		}else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AppleStore){
			Application.OpenURL("http://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APPLE_APP_ID");
		}else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsPhoneStore || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore){
			WinPlugin.WinApp.rateIt();
		}
		else if(PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore){
			Application.OpenURL("yastore://details?id="+GetBundleName());
		}
	}

	#region BaseComponents

	void Awake()
	{
		
	}
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// The flag is read outside the lock as a cheap check. The queue is taken and cleared under the
	/// lock, then run outside it so other threads are not blocked. Actions queued during the run
	/// wait for the next frame, and if one throws, the rest of that batch is lost. Nothing runs
	/// unless this component has been added.
	/// </summary>
	void Update()
	{
		
		if (needInvokeOnAppThread) {
			Action action;
			lock (invokeLock) {
				needInvokeOnAppThread = false;
				action = actionToInvoke;
				actionToInvoke = null;
			}

			if (action != null) {
				action();
			}
		}
		
	}

	#endregion
}
