/*
 * Builds variants of the game's settings in temporary folders and checks PurchaseManager against
 * each store. Build copies every file of the shipped PluginParams into a new data folder, applies
 * text replacements given in pairs, and points Player.dataPath at it; Boot has to follow, because
 * components read their settings when they start. Until runs frames, with 5 ms sleeps, until a
 * condition holds or 5 s pass. The purchase tests switch the used store and its billing component,
 * then check that initialisation reports success, purchases report failure, store requests are
 * recorded, and nothing counts as bought.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AndroidPlugins;
using UnityEngine;
using Xunit;
using Result = PluginConstants.PurchaseTransactionResult;

// A build of the game (its settings files) and a wait for answers that come in later frames.
public abstract class BuildTestBase : PluginTestBase
{
	// The shipped PluginParams with the changes given (pairs of old and new text), in a fresh data folder.
	protected void Build(params string[] changes)
	{
		// The settings go in NewFolder()/Resources/PluginParams, so two GetDirectoryName steps
		// below lead back to the new data folder.
		string settings = Path.Combine(NewFolder(), "Resources", "PluginParams");
		Directory.CreateDirectory(settings);
		foreach (string file in Directory.GetFiles(Path.Combine(shippedData, "Resources", "PluginParams")))
		{
			string text = File.ReadAllText(file);
			// changes holds pairs: an even index is the text to find and the next index is its
			// replacement. Every pair is applied to every file, in order, so its length must be
			// even.
			for (int i = 0; i < changes.Length; i += 2)
				text = text.Replace(changes[i], changes[i + 1]);
			File.WriteAllText(Path.Combine(settings, Path.GetFileName(file)), text);
		}
		Player.dataPath = Path.GetDirectoryName(Path.GetDirectoryName(settings));
	}

	protected static string[] Enable(string component, bool enabled = true)
	{
		// Enable("X") turns enabled="false" n="X" into enabled="true" n="X", and enabled false
		// does the reverse; the attribute text has to match the settings files exactly, or nothing
		// is replaced.
		string from = enabled ? "false" : "true", to = enabled ? "true" : "false";
		return new[] { "enabled=\"" + from + "\" n=\"" + component + "\"", "enabled=\"" + to + "\" n=\"" + component + "\"" };
	}

	// Frames run while the answer travels (HTTP in real time), at most 5 s.
	protected static void Until(Func<bool> answered)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// The condition is tested before each frame; after 5000 ms the loop stops and the assert
		// below fails with its message.
		while (!answered() && clock.ElapsedMilliseconds < 5000)
		{
			Player.Frame();
			Thread.Sleep(5);
		}
		Assert.True(answered(), "no answer within 5 s");
	}
}

// P2: PurchaseManager on each platform and store; every store answers unpaid.
public class PurchaseTests : BuildTestBase
{
	const Result Success = Result.TransactionSuccess, Failed = Result.TransactionFailed;
	readonly List<string> bought = new List<string>();
	readonly List<Result> results = new List<Result>();

	/// <summary>
	/// isSystemInicialized is static and each test gets a new instance, so each test resets it;
	/// without this, an earlier test's initialisation would carry over.
	/// </summary>
	public PurchaseTests() { PurchaseManager.isSystemInicialized = false; }

	static string[] Changes(string store, string component)
	{
		// For TStore and TStoreComponent, usedStoreName GooglePlay becomes TStore,
		// GPInAppBillingComponent is switched off and TStoreComponent on. For GooglePlay, the
		// component is switched off and then on again, which leaves the shipped settings as they
		// were.
		List<string> changes = new List<string> { "<usedStoreName>GooglePlay<", "<usedStoreName>" + store + "<" };
		changes.AddRange(Enable("GPInAppBillingComponent", false));
		changes.AddRange(Enable(component));
		return changes.ToArray();
	}

	[Theory]
	[InlineData("GooglePlay", "GPInAppBillingComponent")]
	[InlineData("AmaznStore", "AmazonPurchaseComponent")]
	[InlineData("SamsungStore", "PlasmaComponent")]
	[InlineData("TStore", "TStoreComponent")]
	[InlineData("YandexStore", "YandexStoreComponent")]
	[InlineData("NokiaXStore", "NokiaXStore")]
	public void P2_AndroidStoresAnswerUnpaid(string store, string component)
	{
		Build(Changes(store, component));
		Boot(RuntimePlatform.Android);
		Assert.True(PurchaseManager.InicializePurchaseSystem(new[] { "full_version" }, bought.Add, results.Add));
		// Android stores answer in later frames, so each step waits for its result before the next
		// purchase starts.
		Until(() => results.Count == 1);
		PurchaseManager.StartPurchaseProduct("candy_pack", results.Add, true);
		Until(() => results.Count == 2);
		PurchaseManager.StartPurchaseProductWithVerify("full_version", results.Add);
		Until(() => results.Count == 3);

		Assert.Equal(new[] { Success, Failed, Failed }, results);
		// Both items reach the chosen store, recorded as store:item, and both fail.
		Assert.Equal(new[] { store + ":candy_pack", store + ":full_version" }, Device.purchaseRequests);
		Assert.False(PurchaseManager.IsProductAlreadyPurchased("full_version"));
		Assert.Empty(bought);
	}

	[Fact]
	public void P2_IPhoneStoreAnswersUnpaid()
	{
		Boot(RuntimePlatform.IPhonePlayer);
		Assert.True(PurchaseManager.InicializePurchaseSystem(null, bought.Add, results.Add));
		PurchaseManager.StartPurchaseProduct("full_version", results.Add);
		// Here the results are checked without running any frames: the init success and the
		// purchase failure are already in results.
		Assert.Equal(new[] { Success, Failed }, results);
		Assert.Contains("IosPurchaseReceiver: PurchaseError", log.ToString());
		Assert.False(PurchaseManager.IsProductAlreadyPurchased("full_version"));
	}

	[Fact]
	public void P2_WindowsSubscriptionAnswersUnpaid()
	{
		Boot(RuntimePlatform.WP8Player);
		Assert.True(PurchaseManager.InicializePurchaseSystem(null, bought.Add, results.Add));
		PurchaseManager.StartPurchaseSubscription("100", "month", results.Add);
		Assert.Equal(new[] { Success, Failed }, results);
		Assert.Empty(bought);
	}

	[Fact]
	public void P2_FacebookCanvasPaymentAnswersUnpaid()
	{
		Build(Changes("FBPayments", "FacebookComponent"));
		// FacebookConfig.xml is overwritten after Build and before Boot so that the component
		// reads is_useFBPurchase as true when it starts on the web player.
		File.WriteAllText(Path.Combine(Player.dataPath, "Resources", "PluginParams", "FacebookConfig.xml"), "<FacebookParams><is_useFBPurchase>true</is_useFBPurchase></FacebookParams>");
		Boot(RuntimePlatform.OSXWebPlayer);
		Assert.True(PurchaseManager.InicializePurchaseSystem(null, bought.Add, results.Add));
		PurchaseManager.StartPurchaseProduct("full_version", results.Add);
		// Only the purchase failure is in results; initialisation added no entry here.
		Assert.Equal(new[] { Failed }, results);
		Assert.Contains("Facebook canvas pay full_version", log.ToString());
		Assert.False(PurchaseManager.IsProductAlreadyPurchased("full_version"));
	}

	[Fact]
	public void P2_EditorFailsPurchasesAndCountsItemsOwned()
	{
		Boot(RuntimePlatform.WindowsEditor);
		Assert.True(PurchaseManager.InicializePurchaseSystem(null, bought.Add, results.Add));
		PurchaseManager.StartPurchaseProduct("full_version", results.Add);
		Assert.Equal(new[] { Failed }, results);
		Assert.True(PurchaseManager.IsProductAlreadyPurchased("full_version"));
	}

	[Fact]
	public void PurchaseFailsBeforeInitialisationAndWithoutNetwork()
	{
		Boot(RuntimePlatform.Android);
		// A purchase before initialisation fails and is the first result; initialisation then adds
		// Success, so Until waits for two.
		PurchaseManager.StartPurchaseProduct("full_version", results.Add);
		Assert.False(PurchaseManager.IsProductAlreadyPurchased("full_version"));
		Assert.True(PurchaseManager.InicializePurchaseSystem(null, bought.Add, results.Add));
		Until(() => results.Count == 2);
		Device.networkAvailable = false;
		// Without network, the verified purchase fails at once, and no request reaches the store.
		PurchaseManager.StartPurchaseProductWithVerify("full_version", results.Add);
		Assert.Equal(new[] { Failed, Success, Failed }, results);
		Assert.Empty(Device.purchaseRequests);
	}

	[Fact]
	public void RestoreGivesBackTheItemsOwned()
	{
		// Marked owned before boot so that the restore done during initialisation finds it and
		// reports it through bought.
		Device.MarkOwned("GooglePlay", "full_version");
		Boot(RuntimePlatform.Android);
		Assert.True(PurchaseManager.InicializePurchaseSystem(new[] { "full_version" }, bought.Add, results.Add));
		Until(() => results.Count == 1);
		Assert.Equal(new[] { "full_version" }, bought);
		Assert.True(PurchaseManager.IsProductAlreadyPurchased("full_version"));
		// Already owned: the store is asked, nothing is paid, the item is reported bought.
		PurchaseManager.StartPurchaseProductWithVerify("full_version", results.Add);
		Assert.Equal(new[] { Success, Success }, results);
		Assert.Equal(new[] { "full_version", "full_version" }, bought);
	}
}
