/*
 * Checks how the plug-in system behaves when something is missing or answered in an unusual way: a
 * billing call made before the purchase system is enabled, a data folder holding only
 * plugin_config.xml, a data folder with no settings at all, and a dialog closed with its second
 * button. Each test boots through PluginTestBase, then reads the captured log and what Device
 * recorded.
 */
using System.IO;
using AndroidPlugins;
using UnityEngine;
using Xunit;

// The error paths the plug-in jobs rest on.
public class PluginErrorTests : PluginTestBase
{
	[Fact]
	public void CallBeforeInitialisationWarnsAndDoesNothing()
	{
		Boot(RuntimePlatform.Android);
		bool answered = false;
		// Google Play billing is not initialised until PurchaseManager enables the purchase system.
		GPPurchaseComponent.PurchaseStartingResult started = GPPurchaseComponent.PurchaseNonConsumableItem("full_version", r => answered = true);
		// The frame is run so that any callback due on the next frame would have arrived; answered
		// must still be false afterwards, and the store received no request.
		Player.Frame();
		Assert.Equal(GPPurchaseComponent.PurchaseStartingResult.Error, started);
		Assert.Contains("Warning: Try call plugin function. But plugin not initialized.", log.ToString());
		Assert.False(answered);
		Assert.Empty(Device.purchaseRequests);
	}

	[Fact]
	public void MissingSettingsFileGivesDefaults()
	{
		string data = NewFolder();
		Directory.CreateDirectory(Path.Combine(data, "Resources", "PluginParams"));
		// Only plugin_config.xml is copied, so the components it enables still start, but the
		// server settings file is absent and the server URLs fall back to empty strings.
		File.Copy(Path.Combine(shippedData, "Resources", "PluginParams", "plugin_config.xml"), Path.Combine(data, "Resources", "PluginParams", "plugin_config.xml"));
		Player.dataPath = data;
		GameObject system = Boot(RuntimePlatform.Android);
		Assert.True(system.GetComponent<DortadorServerComponent>().isPluginInicialized);
		Assert.Contains("No parameters file /Resources/PluginParams/DortadorServerConfig.xml", log.ToString());
		Assert.Equal(string.Empty, DortadorServerComponent.componentParameters.URL_GET_USER);
	}

	[Fact]
	public void DialogAnsweredWithTheSecondButton()
	{
		Boot(RuntimePlatform.Android);
		BaseFunctions.DialogResult? pressed = null;
		BaseFunctions.ShowDialog("Green Jelly", "Exit?", "OK", "Cancel", r => pressed = r);
		// Answer(1) presses the second button and must succeed, and the dialog is gone at once,
		// yet pressed is only set after Player.Frame().
		Assert.True(Device.Answer(1));
		Assert.Null(Device.dialog);
		Player.Frame();
		Assert.Equal(BaseFunctions.DialogResult.secondButton, pressed);
	}

	// No plug-in settings at all: every component is listed, off, and the iPhone starts them all as it does with
	// the settings file.
	[Fact]
	public void MissingPluginConfigListsEveryComponentOff()
	{
		// A fresh, empty folder becomes dataPath, so no Resources/PluginParams folder exists;
		// FullName of the DirectoryInfo returned by CreateDirectory is the path used.
		Player.dataPath = Directory.CreateDirectory(NewFolder()).FullName;
		GameObject system = Boot(RuntimePlatform.IPhonePlayer);
		Assert.Contains("No parameters file /Resources/PluginParams/plugin_config.xml", log.ToString());
		Assert.Equal((int)PluginParameters.ComponentNames.ComponentsCount, PluginParameters.pluginParameters.enabledPlugins.FindAll(e => !e).Count);
		Assert.True(system.GetComponent<BaseFunctions>());
		Assert.True(system.GetComponent<DortadorServerComponent>());
	}
}
