/*
 * Registers the expansion component with the Java plug-in system on Android and keeps the Java
 * class for later calls; on other platforms it stays uninitialized. Messages from Java are only
 * logged, and only in debug builds.
 */
using UnityEngine;

public class OBBExpansionComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static OBBExpansionComponent instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			// Java is given this object's name and the receiver method's name, so that name must
			// match the method below.
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.obbexpansioncomponent.OBBExpansionComponentClass", gameObject.name, "OBBExpansionReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.obbexpansioncomponent.OBBExpansionComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void OBBExpansionReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from OBB expansion component " + messageFromJava);
		}
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
