using UnityEngine;

public class MoreGamesComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static MoreGamesComponent instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.moregamescomponent.MoreGamesComponentClass", gameObject.name, "MoreGamesReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.moregamescomponent.MoreGamesComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void MoreGamesReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from more games component " + messageFromJava);
		}
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
