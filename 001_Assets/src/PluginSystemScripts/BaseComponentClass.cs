/*
 * Serves as the base for plugin components and bootstraps the whole plugin system. The first
 * instance's Awake calls InicializePLuginSystem. That method loads parameters, finds the shared
 * plugin object and creates the Java main class on Android. It then adds and initializes one
 * component for each enabled index in enabledPlugins, treating every index as enabled on iPhone.
 * Next it adds platform-specific components for Windows Phone, Windows Store and the Windows
 * editor, and finally the enabled inner plugins. Subclasses override InicializePLuginComponent,
 * register through the shared pluginSystemMainClass and keep their own componentClass and
 * initialization flag.
 */
using UnityEngine;
using Assets.PluginSystemScripts.UtilityClasses;

public class BaseComponentClass : MonoBehaviour{



	public enum PLuginTargetPlatforms{
		Android,
		iOS
	}

	public TextAsset[] parameterAssets;
	/// <summary>
	/// Set by each subclass's InicializePLuginComponent; static entry points check it through
	/// IsPluginInicialized.
	/// </summary>
	public bool isPluginInicialized;
	/// <summary>
	/// Every component is added to this object, found by the name DortaDorPluginSystem, so an
	/// object with that name must exist when InicializePLuginSystem runs.
	/// </summary>
	public static GameObject pluginSystemObject;
	/// <summary>
	/// Holds the first instance to wake and marks that the system has already been set up.
	/// </summary>
	public static BaseComponentClass instanceForCoroutine;

	/// <summary>
	/// Created only on Android. Subclasses register their Java classes through its
	/// plugin_inicializeComponent.
	/// </summary>
	public static AndroidJavaClass pluginSystemMainClass;

	/// <summary>
	/// Per-component Java class, left null unless native registration succeeds.
	/// </summary>
	public AndroidJavaClass componentClass;



	/// <summary>
	/// Logs a warning when not initialized, then returns the flag, so callers use it as a guard.
	/// </summary>
	public bool IsPluginInicialized()
	{
		if (!isPluginInicialized) {
			Debug.LogWarning("Try call plugin function. But plugin not initialized.");
		}
		return isPluginInicialized;
	}


	public virtual int getPluginVersion()
	{
		return 2;
	}

	public virtual int getPluginID()
	{
		return 0;
	}

	/// <summary>
	/// Default setup does no native work and reports success.
	/// </summary>
	public virtual bool InicializePLuginComponent()
	{
		return true;
	}
	
	
	public static void InicializePLuginSystem()
	{


		// Loaded first because both loops below read enabledPlugins and innerEnabledPLugins.
		PluginParameters.pluginParameters.LoadParameters(false);
		pluginSystemObject = GameObject.Find("DortaDorPluginSystem");


		if (Application.platform == RuntimePlatform.Android) {
						pluginSystemMainClass = new AndroidJavaClass ("com.dortador.pluginsystem.MainActivity");
						if (pluginSystemMainClass == null) {
								Debug.LogError ("Cant find main plugin class");
								return;
						}
				}
	
		// Each index names one component type; indices 0 and 15 add nothing. On iPhone every index
		// below Count is processed whatever its flag. Example: with enabledPlugins[7] true on
		// Android, an AmazonInAppPurchaseComponent is added and initialized. If Count is 10,
		// indices 10 and above are never reached.
		for (int pluginIndex = 0; pluginIndex < PluginParameters.pluginParameters.enabledPlugins.Count; pluginIndex++) {
			if (PluginParameters.pluginParameters.enabledPlugins[pluginIndex] || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				
				if (pluginIndex == 1) {
					BaseFunctions baseFunctions = pluginSystemObject.AddComponent<BaseFunctions>();
					baseFunctions.InicializePLuginComponent();
				}
				
				if (pluginIndex == 2) {
					PushComponent pushComponent = pluginSystemObject.AddComponent<PushComponent>();
					pushComponent.InicializePLuginComponent();
				}
				
				if (pluginIndex == 3) {
					GPPurchaseComponent gpPurchase = pluginSystemObject.AddComponent<GPPurchaseComponent>();
					gpPurchase.InicializePLuginComponent();
				}
				
				if (pluginIndex == 4) {
					PlasmaComponent plasmaComponent = pluginSystemObject.AddComponent<PlasmaComponent>();
					plasmaComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 5) {
					FacebookComponent facebookComponent = pluginSystemObject.AddComponent<FacebookComponent >();
					facebookComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 6) {
					MoreGamesComponent moreGames = pluginSystemObject.AddComponent<MoreGamesComponent>();
					moreGames.InicializePLuginComponent();
				}

				if (pluginIndex == 7) {
					AmazonInAppPurchaseComponent amazonInApp = pluginSystemObject.AddComponent<AmazonInAppPurchaseComponent>();
					amazonInApp.InicializePLuginComponent();
				}

				if (pluginIndex == 8) {
					GameCircleComponent gameCircle = pluginSystemObject.AddComponent<GameCircleComponent>();
					gameCircle.InicializePLuginComponent();
				}

				if (pluginIndex == 9) {
					FlurryComponent flurryComponent = pluginSystemObject.AddComponent<FlurryComponent>();
					flurryComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 10) {
					AmazonPushComponent pushComponent = pluginSystemObject.AddComponent<AmazonPushComponent>();
					pushComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 11) {
					IosPurchaseComponent iosPluginComponent = pluginSystemObject.AddComponent<IosPurchaseComponent>();
					iosPluginComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 12) {
					TStoreComponent tstoreComponent = pluginSystemObject.AddComponent<TStoreComponent>();
					tstoreComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 13) {
					ScoreloopComponent scoreloop = pluginSystemObject.AddComponent<ScoreloopComponent>();
					scoreloop.InicializePLuginComponent();
				}

				if (pluginIndex == 14) {
					ChordComponent chord = pluginSystemObject.AddComponent<ChordComponent>();
					chord.InicializePLuginComponent();
				}

				if (pluginIndex == 16) {
					OBBExpansionComponent obbComponent = pluginSystemObject.AddComponent <OBBExpansionComponent>();
					obbComponent.InicializePLuginComponent();
				}

				if (pluginIndex == 17) {
					LocalPushComponent local = pluginSystemObject.AddComponent <LocalPushComponent>();
					local.InicializePLuginComponent();
				}

				if (pluginIndex == 18) {
					VKComponent vk = pluginSystemObject.AddComponent <VKComponent>();
					vk.InicializePLuginComponent();
				}

				if (pluginIndex == 19) {
					YandexStoreComponent yandex = pluginSystemObject.AddComponent<YandexStoreComponent>();
					yandex.InicializePLuginComponent();
				}

				if (pluginIndex == 20) {
					NokiaXStore nokiaXStore = pluginSystemObject.AddComponent<NokiaXStore>();
					nokiaXStore.InicializePLuginComponent();
				}

				if (pluginIndex == 21) {
					YandexMetrica yandexMetrica = pluginSystemObject.AddComponent<YandexMetrica>();
					yandexMetrica.InicializePLuginComponent();
				}
			}
		}
				

		// Windows Phone and Windows Store builds get the purchase component regardless of
		// enabledPlugins, but only when no instance exists yet.
		if (Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86  || Application.platform == RuntimePlatform.MetroPlayerX64 ) {

			if (WinPurchaseComponent.instance == null) {
				WinPurchaseComponent wp8componentObj = pluginSystemObject.AddComponent<WinPurchaseComponent>();
				wp8componentObj.InicializePLuginComponent();
			}

		}

		if (Application.platform == RuntimePlatform.WindowsEditor) {
			// Added without calling InicializePLuginComponent.
			pluginSystemObject.AddComponent<Assets.PluginSystemScripts.UtilityClasses.ScreenShotMaker>();

		}

		// Only inner index 0 is mapped, to the server component.
		for (int innerPluginIndex = 0; innerPluginIndex < PluginParameters.pluginParameters.innerEnabledPLugins.Count; innerPluginIndex++) {
			if (PluginParameters.pluginParameters.innerEnabledPLugins[innerPluginIndex] || Application.platform == RuntimePlatform.IPhonePlayer)
			{

				if (innerPluginIndex == 0) {
					DortadorServerComponent serverComponent = pluginSystemObject.AddComponent<DortadorServerComponent>();
					serverComponent.InicializePLuginComponent();
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// The first instance to wake runs setup and keeps its object across scene loads. Any later one
	/// destroys its whole GameObject, so another copy of the plugin object in a later scene does
	/// not repeat setup.
	/// </summary>
	void Awake()
	{
		if (instanceForCoroutine == null) {
			instanceForCoroutine = this;
			
			InicializePLuginSystem();
			
			DontDestroyOnLoad(transform.gameObject);
		} else {
			Destroy(transform.gameObject);
		}
	}
	
	
	
	
}
