/*
 * Registers an Android-side push class with the plugin system during initialization and writes
 * every message it sends back to the Unity log; it offers nothing else.
 */
using UnityEngine;
using Assets.PluginSystemScripts.UtilityClasses;

public class AmazonPushComponent : BaseComponentClass {

	public static AmazonPushComponent instance;
	
	public static int PLUGIN_VERSION_CODE = 1;
	
	public override bool InicializePLuginComponent ()
	{
		instance = this;

		isPluginInicialized = false;
		
		if (Application.platform == RuntimePlatform.Android) {
			// Passes the Java class, this object's name, the receiver method name
			// AmazonPushReceiver and the version. componentClass is created only on success, and
			// other platforms stay uninitialized.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent",
			                                                             "com.dortador.pluginsystem.amazonpushcomponent.AmazonPushComponentClass",
			                                                             gameObject.name,                                                                                "AmazonPushReceiver",
			                                                             PLUGIN_VERSION_CODE);
			if (isPluginInicialized) {
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.amazonpushcomponent.AmazonPushComponentClass");
			}
		}


		return isPluginInicialized;
	}

	/// <summary>
	/// Logs every message, with no debug-build check.
	/// </summary>
	public void AmazonPushReceiver(string messageFromJava)
	{
		Debug.Log("Message from amazon push " + messageFromJava);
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
