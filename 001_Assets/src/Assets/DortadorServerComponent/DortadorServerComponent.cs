/*
 * Loads the game's server addresses from an XML text resource into the static componentParameters
 * when the plug-in system starts this component. It makes no platform call. If the resource is
 * missing or cannot be read, every address falls back to an empty string, and initialization still
 * reports success.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System;

public class DortadorServerComponent : BaseComponentClass
{
	public static DortadorServerComponent instance;

	public class ServerParams
	{
		/// <summary>
		/// XmlSerializer fills each public field from the XML element with the same name, so
		/// renaming a field means renaming its element in the settings file.
		/// </summary>
		public string URL_SEND_SUBSCRIPTION_SANDBOX;
		public string URL_SEND_SUBSCRIPTION;
		public string URL_GET_SUBSCRIPTION_SANDBOX;
		public string URL_GET_SUBSCRIPTION;
		public string URL_GET_TIME;
		public string URL_SEND_SESSION;
		public string URL_GET_FRIENDS;
		public string URL_UPDATE_STATUS;
		public string URL_GET_STATUSES;
		public string URL_GET_USER;

		//No server addresses until the settings file gives them
		public ServerParams()
		{
			URL_SEND_SUBSCRIPTION_SANDBOX = string.Empty;
			URL_SEND_SUBSCRIPTION = string.Empty;
			URL_GET_SUBSCRIPTION_SANDBOX = string.Empty;
			URL_GET_SUBSCRIPTION = string.Empty;
			URL_GET_TIME = string.Empty;
			URL_SEND_SESSION = string.Empty;
			URL_GET_FRIENDS = string.Empty;
			URL_UPDATE_STATUS = string.Empty;
			URL_GET_STATUSES = string.Empty;
			URL_GET_USER = string.Empty;
		}
	}

	/// <summary>
	/// Until LoadComponentParameters runs, readers see empty addresses.
	/// </summary>
	public static ServerParams componentParameters = new ServerParams();

	public override bool InicializePLuginComponent()
	{
		instance = this;
		// LoadComponentParameters returns true on both of its paths, so this component is marked
		// initialized even when no file was read.
		isPluginInicialized = LoadComponentParameters();

		return isPluginInicialized;
	}

	public static bool LoadComponentParameters()
	{
		XmlSerializer paramSerializer = new XmlSerializer(typeof(ServerParams));
		try
		{
			// Resources.Load gives null for a missing asset, and .bytes then throws; the catch
			// below handles that case and any XML error.
			Stream fileStream = new MemoryStream((Resources.Load("PluginParams/DortadorServerConfig", typeof(TextAsset)) as TextAsset).bytes);
			StreamReader dataReader = new StreamReader(fileStream);
			componentParameters = (ServerParams)paramSerializer.Deserialize(dataReader);
			fileStream.Dispose();
		}
		catch (Exception)
		{
			// Replaces any partly read object, so no address survives from a failed read.
			componentParameters = new ServerParams();
			Debug.Log("No parameters file /Resources/PluginParams/DortadorServerConfig.xml");
		}

		return true;
	}

	//Own Awake, so that BaseComponentClass.Awake (the plug-in system start) does not run again for this component
	void Awake()
	{
	}
}
