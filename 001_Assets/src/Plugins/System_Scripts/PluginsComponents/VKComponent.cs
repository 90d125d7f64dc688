using UnityEngine;

public class VKComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static VKComponent instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.vkcomponent.VKComponentClass", gameObject.name, "VKReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.vkcomponent.VKComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void VKReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from VK component " + messageFromJava);
		}
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
