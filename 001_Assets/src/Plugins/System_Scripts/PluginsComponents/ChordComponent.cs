using UnityEngine;

public class ChordComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static ChordComponent instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.chordcomponent.ChordComponentClass", gameObject.name, "ChordReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.chordcomponent.ChordComponentClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void ChordReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from Chord component " + messageFromJava);
		}
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
