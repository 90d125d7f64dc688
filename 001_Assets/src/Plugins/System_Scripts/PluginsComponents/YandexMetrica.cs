using UnityEngine;

public class YandexMetrica : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static YandexMetrica instance;

	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;

		if (Application.platform == RuntimePlatform.Android)
		{
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", "com.dortador.pluginsystem.yandexmetrica.YandexMetricaClass", gameObject.name, "YandexMetricaReceiver", PLUGIN_VERSION_CODE);
			if (isPluginInicialized)
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.yandexmetrica.YandexMetricaClass");
			}
		}

		return isPluginInicialized;
	}

	//Message from java code
	public void YandexMetricaReceiver(string messageFromJava)
	{
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			Debug.Log("Message from Yandex Metrica component " + messageFromJava);
		}
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
