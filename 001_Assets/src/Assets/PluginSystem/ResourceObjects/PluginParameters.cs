using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot(ElementName = "PluginsParameters")]
[System.Serializable]
public class PluginParameters
{
	public enum ComponentNames
	{
		BaseComponent,
		PluginSystemUtils,
		PushComponent,
		GPInAppBillingComponent,
		PlasmaComponent,
		FacebookComponent,
		MoreGamesComponent,
		AmazonPurchaseComponent,
		GameCircleComponent,
		FlurryComponent,
		AmazonPushComponent,
		IosPurchaseComponent,
		TStoreComponent,
		ScoreloopComponent,
		ChordComponent,
		WinPurchaseComponent,
		OBBExpansionComponent,
		LocalPushComponent,
		VKComponent,
		YandexStoreComponent,
		NokiaXStore,
		YandexMetrica,
		ComponentsCount
	}
	
	public enum InnerComponentNames
	{
		DortaDorServerComponent,
		ComponentsCount
	}
	
	[System.Serializable]
	public struct PluginComponentSetting
	{
		[XmlAttribute("enabled")]
		public bool enabled;
		[XmlAttribute("n")]
		public string name;
		
		public PluginComponentSetting(bool pluginEnabled, string pluginName)
		{
			enabled = pluginEnabled;
			name = pluginName;
		}
	}
	
	public PluginParameters()
	{
		eclipseProjectPath = string.Empty;
		buildPath = string.Empty;
		isDebugBuild = true;
		enabledPlugins = new List<bool>();
		exportPlugins = new List<bool>();
		plugins = new List<PluginComponentSetting>();
		innerEnabledPLugins = new List<bool>();
		usedStoreName = PluginConstants.StoreNames.NotSetted;
		screenOrientation = PluginConstants.Orientation.NotSetted;
	}
	
	public static PluginParameters pluginParameters = new PluginParameters();
	
	[XmlElement("eclipseProjectPath")]
	public string eclipseProjectPath;
	[XmlElement("buildPath")]
	public string buildPath;
	[XmlElement]
	public bool isDebugBuild;
	[XmlElement]
	public PluginConstants.StoreNames usedStoreName;
	[XmlElement]
	public PluginConstants.Orientation screenOrientation;
	[XmlIgnore]
	public List<bool> enabledPlugins;
	[XmlElement("enabledPlugins")]
	public List<bool> exportPlugins;
	[XmlElement("plugin")]
	public List<PluginComponentSetting> plugins;
	[XmlElement("innerEnabledPLugins")]
	public List<bool> innerEnabledPLugins;

	public void SaveParameters()
	{
	}

	public void LoadParameters(bool isNeedLoadAtEditor = true)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(PluginParameters));
		
		#if UNITY_WEBPLAYER
		{
			TextAsset textAsset = Resources.Load("PluginParams/plugin_config", typeof(TextAsset)) as TextAsset;
			Stream stream = new MemoryStream(textAsset.bytes);
			StreamReader reader = new StreamReader(stream);
			pluginParameters = (PluginParameters) serializer.Deserialize(reader);
			stream.Dispose();
		}
		#else
		
		try
		{
			Stream stream;
			
			if (isNeedLoadAtEditor)
			{
				enabledPlugins.Clear();
				stream = new FileStream(Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_config.xml", FileMode.Open, FileAccess.Read);

				var reader = new XmlTextReader(stream);
				try { pluginParameters = (PluginParameters) serializer.Deserialize(reader); }
				finally { stream.Close(); }

				for(int i = pluginParameters.enabledPlugins.Count; i < (int)ComponentNames.ComponentsCount; i++)
				{
					pluginParameters.enabledPlugins.Add(false);
				}
				for(int i = pluginParameters.innerEnabledPLugins.Count; i < (int)InnerComponentNames.ComponentsCount; i++)
				{
					pluginParameters.innerEnabledPLugins.Add(false);
				}
				
				if (File.Exists(Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml") )
				{
					var eclipseSerializer = new XmlSerializer(typeof(EclipseProject));
					using (var eclipseStream = new FileStream(Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml", FileMode.Open, FileAccess.Read))
					{
					var eclipseReader = new XmlTextReader(eclipseStream);
					var eclipse = (EclipseProject)eclipseSerializer.Deserialize(eclipseReader);
					if( eclipse.path != string.Empty)
					{
						pluginParameters.eclipseProjectPath = eclipse.path;
						
					}
					}
				}
			}
			else
			{
				TextAsset textAsset = Resources.Load("PluginParams/plugin_config", typeof(TextAsset)) as TextAsset;
				stream = new MemoryStream(textAsset.bytes);
				StreamReader reader = new StreamReader(stream);
				pluginParameters = (PluginParameters) serializer.Deserialize(reader);
				stream.Dispose();
				
				if (File.Exists(Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml") )
				{
					var eclipseSerializer = new XmlSerializer(typeof(EclipseProject));
					using (var eclipseStream = new FileStream(Application.dataPath + "/Editor/DortaDorPluginSystem/PluginConfigs/plugin_project_path.xml", FileMode.Open, FileAccess.Read))
					{
					var eclipseReader = new XmlTextReader(eclipseStream);
					var eclipse = (EclipseProject)eclipseSerializer.Deserialize(eclipseReader);
					if( eclipse.path != string.Empty)
					{
						pluginParameters.eclipseProjectPath = eclipse.path;
						
					}
					}
				}
			}
			
			enabledPlugins.Clear();
			
			for(int i = pluginParameters.enabledPlugins.Count; i < (int)ComponentNames.ComponentsCount; i++)
			{
				pluginParameters.enabledPlugins.Add(false);
			}

			if(pluginParameters.plugins == null || pluginParameters.plugins.Count == 0 )
			{
				for(int index = 0; index < pluginParameters.exportPlugins.Count; index ++)
				{
					pluginParameters.enabledPlugins[index] = pluginParameters.exportPlugins[index];
				}
			}
			else
			{
				for(int index = 0; index < pluginParameters.plugins.Count; index ++)
				{
					pluginParameters.enabledPlugins[index] = pluginParameters.plugins[index].enabled;
				}
			}
		}
		catch(System.Exception e)
		{
			pluginParameters =  new PluginParameters();
			for(int i = 0; i < (int)ComponentNames.ComponentsCount; i++)
			{
				pluginParameters.enabledPlugins.Add(false);
				pluginParameters.plugins.Add(new PluginComponentSetting(false, ((ComponentNames)i).ToString()));
			}
			for(int i = 0; i < (int)InnerComponentNames.ComponentsCount; i ++)
			{
				pluginParameters.innerEnabledPLugins.Add(false);
			}
			if (isNeedLoadAtEditor)
				Debug.Log("No parameters file /Editor/DortaDorPluginSystem/PluginConfigs/plugin_config.xml");
			else
				Debug.Log("No parameters file /Resources/PluginParams/plugin_config.xml");

			Debug.Log("System.Exception: " + e);
		}
		
		#endif
	}
	
	[System.Serializable]
	public class EclipseProject
	{
		[XmlElement("path")]
		public string path = string.Empty;
	}
}
