using UnityEngine;

public class PushComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static PushComponent instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.pushcomponent.PushComponentClass", gameObject.name, "PushReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.pushcomponent.PushComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void PushReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from push component " + messageFromJava);
		}
	}

	//Push token of this install: from the Java side on Android, the push channel on Windows
	public static string GetToken()
	{
		if (Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64)
		{
			return WinPlugin.WinApp.pushChannelUri ?? string.Empty;
		}

		if (instance != null && instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				return instance.componentClass.CallStatic<string>("plugin_getPushToken");
			}
		}
		else
		{
			Debug.Log("Tried call GetToken but PushComponent not initialized");
		}

		return string.Empty;
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
