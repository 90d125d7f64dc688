/*
 * Forwards event logging from game code to a Java class on Android through JNI static calls, after
 * a registration step that records this component as the static instance.
 * InicializePLuginComponent must run first: it asks the main plugin class to register the Java
 * class with this GameObject's name and the FlurryReceiver callback, and only on success creates
 * componentClass. Every static logging method checks instance and IsPluginInicialized before
 * calling Java, and its iOS and WP8 branches do nothing. LoadComponentParameters fills the shared
 * currentParameters from an XML resource and falls back to constructor defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System;

public class FlurryComponent : BaseComponentClass
{
	/// <summary>
	/// Sent with the registration call as this component's version number.
	/// </summary>
	public static int PLUGIN_VERSION_CODE = 1;
	/// <summary>
	/// Holds constructor defaults until LoadComponentParameters runs; each load replaces the whole
	/// object rather than updating fields.
	/// </summary>
	public static FlurryParams currentParameters = new FlurryParams();
	
	public static FlurryComponent instance;
	
	/// <summary>
	/// Shape of the XML config: XmlSerializer builds it through the parameterless constructor and
	/// then sets only the elements present, so constructor values remain for any element the file
	/// omits.
	/// </summary>
	public class FlurryParams
	{
		public string flurryAppId;
		public string flurryAppIdDebug;
		public int secondsBeforeEndSession;
		
		public FlurryParams()
		{
			flurryAppId = "YOUR_FLURRY_APP_ID";
			flurryAppIdDebug = "YOUR_FLURRY_APP_ID";
			secondsBeforeEndSession = 120;
		}
	}
	
	public override bool InicializePLuginComponent()
	{
		instance = this;
		// Reset first so a failed registration, or any non-Android platform, reports false.
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			// The Java class is registered by name along with this GameObject's name and the
			// FlurryReceiver method name, which tell the Java side where to send messages back.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.flurrycomponent.FlurryComponentClass", gameObject.name, "FlurryReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.flurrycomponent.FlurryComponentClass");
			}
		}

		return isPluginInicialized;
	}
	
	/// <summary>
	/// Registered as the callback target; incoming messages are ignored.
	/// </summary>
	public void FlurryReceiver(string messageFromJava)
	{
	}
	
	public static void LogEvent(string eventName)
	{
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_callFlurryEvent", eventName);
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{

			}
			
			if (Application.platform == RuntimePlatform.WP8Player)
			{

			}
		}
	}
	
	public static void LogEventWithParams(string eventName, Dictionary<string, string> parameters)
	{
		// Keys and Values enumerate in the same order, so index i of both arrays is one pair; e.g.
		// {level:3, mode:hard} becomes [level, mode] and [3, hard]. The copy happens before the
		// initialization check, so parameters must not be null even when nothing will be sent.
		string []keysForParameters = new string[parameters.Count];
		parameters.Keys.CopyTo(keysForParameters, 0);
		string []valuesForParameters = new string[parameters.Count];
		parameters.Values.CopyTo(valuesForParameters, 0);
		
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// The Java method receives the two parallel arrays plus the pair count.
				instance.componentClass.CallStatic("plugin_callFlurryEventWithParams", eventName, keysForParameters, valuesForParameters, parameters.Count);
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{

			}
			
			if (Application.platform == RuntimePlatform.WP8Player)
			{

			}
		}
	}
	
	/// <summary>
	/// Same array copying as LogEventWithParams, but calls the Java method for starting a timed
	/// event under eventName.
	/// </summary>
	public static void LogStartEventWithParams(string eventName, Dictionary<string, string> parameters)
	{
		string []keysForParameters = new string[parameters.Count];
		parameters.Keys.CopyTo(keysForParameters, 0);
		string []valuesForParameters = new string[parameters.Count];
		parameters.Values.CopyTo(valuesForParameters, 0);
		
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_callFlurryTimedEventWithParams", eventName, keysForParameters, valuesForParameters, parameters.Count);
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{

			}
			
			if (Application.platform == RuntimePlatform.WP8Player)
			{
				
			}
		}
	}
	
	public static void LogEndEventWithParams(string eventName, Dictionary<string, string> parameters)
	{
		string []keysForParameters = new string[parameters.Count];
		parameters.Keys.CopyTo(keysForParameters, 0);
		string []valuesForParameters = new string[parameters.Count];
		parameters.Values.CopyTo(valuesForParameters, 0);
		
		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// Ends the timed event on the Java side, identified by the same eventName used to
				// start it.
				instance.componentClass.CallStatic("plugin_endFlurryTimedEventWithParams", eventName, keysForParameters, valuesForParameters, parameters.Count);
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{

			}
			
			if (Application.platform == RuntimePlatform.WP8Player)
			{

			}
		}
	}
	
	/// <summary>
	/// Returns false without loading on the two web player platforms. Elsewhere it returns true
	/// even when the resource is missing or malformed, because the catch falls back to defaults.
	/// </summary>
	public static bool LoadComponentParameters()
	{
		XmlSerializer paramSerializer = new XmlSerializer(typeof(FlurryParams));
		if (Application.platform != RuntimePlatform.WindowsWebPlayer &&
			Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			try
			{
				// Resources.Load yields null when the asset is absent, so the cast gives null and
				// the bytes access throws into the catch block; malformed XML lands there too.
				Stream fileStream = new MemoryStream((Resources.Load("PluginParams/FlurryConfig", typeof(TextAsset)) as TextAsset).bytes);
				StreamReader dataReader = new StreamReader(fileStream);
				currentParameters = (FlurryParams)paramSerializer.Deserialize(dataReader);
				fileStream.Dispose();
			}
			catch (Exception)
			{
				currentParameters = new FlurryParams();
				Debug.Log("No parameters file " + Application.dataPath + "/Resources/PluginParams/FlurryConfig.xml");
			}
		
			return true;
		}
		return false;
		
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
