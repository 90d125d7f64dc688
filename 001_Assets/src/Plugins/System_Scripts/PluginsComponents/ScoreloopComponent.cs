using UnityEngine;

public class ScoreloopComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static ScoreloopComponent instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.scoreloopcomponent.ScoreloopComponentClass", gameObject.name, "ScoreloopReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.scoreloopcomponent.ScoreloopComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void ScoreloopReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from Scoreloop component " + messageFromJava);
		}
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
