/*
 * Provides the shared setup for the plug-in tests, and the tests that call the plug-in system the
 * way the game does. PluginTestBase resets Player and Device for each test and collects the log in
 * a StringWriter. Boot adds BaseComponentClass to a GameObject named as in the scene and returns
 * BaseComponentClass.pluginSystemObject, the object that components are added to and queried on.
 * Tests then call the static plug-in methods and run Player.Frame so that answers arrive, then
 * inspect what Device recorded. Dispose deletes the temporary folders and restores dataPath,
 * platform and the log writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AndroidPlugins;
using UnityEngine;
using Xunit;

// Starts the plug-in system as the game's scene does, on a fresh device and a fresh install folder.
public abstract class PluginTestBase : IDisposable
{
	/// <summary>
	/// Everything the plug-in system writes to Player.log during a test collects here, so tests can
	/// search it with Contains.
	/// </summary>
	protected readonly StringWriter log = new StringWriter();
	/// <summary>
	/// Read by the field initialiser, before the constructor body runs Player.Reset; tests point
	/// dataPath at temporary folders, so this value is the source that Build copies from and what
	/// Dispose puts back.
	/// </summary>
	protected readonly string shippedData = Player.dataPath;

	protected PluginTestBase()
	{
		// xUnit creates a new instance for every test, so each test starts with Player and Device
		// reset and its own log.
		Player.Reset();
		Device.Reset();
		Player.log = log;
	}

	public void Dispose()
	{
		// Only folders whose names start with gj_plugins_, the prefix NewFolder gives, are
		// deleted. Both paths are checked because Boot sets persistentDataPath to a new folder and
		// Build sets dataPath to one.
		foreach (string folder in new[] { Player.persistentDataPath, Player.dataPath })
			if (Path.GetFileName(folder).StartsWith("gj_plugins_"))
				Directory.Delete(folder, true);
		Player.dataPath = shippedData;
		Player.platform = RuntimePlatform.Android;
		Player.log = Console.Out;
	}

	/// <summary>
	/// Returns a unique path under the temp folder; the folder is not created here.
	/// </summary>
	protected static string NewFolder() { return Path.Combine(Path.GetTempPath(), "gj_plugins_" + Guid.NewGuid().ToString("N")); }

	// The scene's DortaDorPluginSystem object: its Awake reads plugin_config and starts the components.
	protected static GameObject Boot(RuntimePlatform platform, string persistentData = null)
	{
		// The platform has to be set before AddComponent, because the Awake that chooses the
		// components runs during that call; iPhone and Android boots add different sets.
		Player.platform = platform;
		// Passing persistentData lets a test boot twice on the same install folder, as P5 does to
		// check that the push token is kept; otherwise each boot gets a fresh folder.
		Player.persistentDataPath = persistentData ?? NewFolder();
		new GameObject("DortaDorPluginSystem").AddComponent<BaseComponentClass>();
		// Returns the static pluginSystemObject rather than the GameObject just created; this is
		// what the tests query for components.
		return BaseComponentClass.pluginSystemObject;
	}
}

// P1, P3-P7, P11, P12: the plug-in system called as the game calls it.
public class PluginSystemTests : PluginTestBase
{
	/// <summary>
	/// Uses != null so that Unity's overloaded equality treats a missing component as null.
	/// </summary>
	static bool Has<T>(GameObject system) where T : Component { return system.GetComponent<T>() != null; }

	[Fact]
	public void P1_AndroidStartsTheConfiguredComponents()
	{
		GameObject system = Boot(RuntimePlatform.Android);
		Assert.True(system.GetComponent<BaseFunctions>().isPluginInicialized);
		Assert.True(system.GetComponent<PushComponent>().isPluginInicialized);
		Assert.True(system.GetComponent<FlurryComponent>().isPluginInicialized);
		Assert.True(system.GetComponent<LocalPushComponent>().isPluginInicialized);
		Assert.True(system.GetComponent<DortadorServerComponent>().isPluginInicialized);
		// A non-empty time URL shows the shipped server settings file was read, unlike in
		// MissingSettingsFileGivesDefaults, where these URLs are empty.
		Assert.NotEmpty(DortadorServerComponent.componentParameters.URL_GET_TIME);
		// Google Play billing reaches its store when the purchase system is enabled.
		Assert.False(system.GetComponent<GPPurchaseComponent>().isPluginInicialized);
		// GameCircle, Facebook and WinPurchase components are not added on this Android build; P6
		// adds GameCircle by hand.
		Assert.False(Has<GameCircleComponent>(system) || Has<FacebookComponent>(system) || Has<WinPurchaseComponent>(system));
	}

	[Fact]
	public void P1_IPhoneAddsEveryComponent()
	{
		GameObject system = Boot(RuntimePlatform.IPhonePlayer);
		// The iPhone boot adds the whole list below, whatever plugin_config enables.
		Assert.True(Has<BaseFunctions>(system) && Has<PushComponent>(system) && Has<GPPurchaseComponent>(system) && Has<PlasmaComponent>(system)
			&& Has<FacebookComponent>(system) && Has<MoreGamesComponent>(system) && Has<AmazonInAppPurchaseComponent>(system)
			&& Has<GameCircleComponent>(system) && Has<FlurryComponent>(system) && Has<AmazonPushComponent>(system)
			&& Has<IosPurchaseComponent>(system) && Has<TStoreComponent>(system) && Has<ScoreloopComponent>(system)
			&& Has<ChordComponent>(system) && Has<OBBExpansionComponent>(system) && Has<LocalPushComponent>(system)
			&& Has<VKComponent>(system) && Has<YandexStoreComponent>(system) && Has<NokiaXStore>(system)
			&& Has<YandexMetrica>(system) && Has<DortadorServerComponent>(system));
		// WinPurchaseComponent is the one component left out on iPhone.
		Assert.False(Has<WinPurchaseComponent>(system));
		Assert.DoesNotContain("Error", log.ToString());
	}

	[Fact]
	public void P3_BaseFunctions()
	{
		Boot(RuntimePlatform.Android);
		BaseFunctions.SetStringToPreferences("name", "jelly");
		BaseFunctions.SetStringToPreferences("room", "2");
		Assert.Equal("jelly", BaseFunctions.GetStringFromPreferences("name", "none"));
		// Removing one key leaves the others in place; ClearAllStringsInPreferences removes every
		// key, after which the default comes back.
		BaseFunctions.RemoveStringFromPreferences("name");
		Assert.Equal("none", BaseFunctions.GetStringFromPreferences("name", "none"));
		Assert.Equal("2", BaseFunctions.GetStringFromPreferences("room", "none"));
		BaseFunctions.ClearAllStringsInPreferences();
		Assert.Equal("none", BaseFunctions.GetStringFromPreferences("room", "none"));

		List<BaseFunctions.DialogResult> pressed = new List<BaseFunctions.DialogResult>();
		BaseFunctions.ShowDialog("Green Jelly", "Reset progress?", "OK", "Cancel", pressed.Add);
		// Device.dialog holds the open dialog; the frame that follows shows that no answer is
		// reported until a button is pressed.
		Assert.Equal(new[] { "OK", "Cancel" }, Device.dialog.buttons);
		Player.Frame();
		Assert.Empty(pressed);
		Device.Answer(0);
		Player.Frame();
		// ShowAlert opens a dialog with one button, here with an empty title, and its answer is
		// also reported as firstButton.
		BaseFunctions.ShowAlert("", "No connection", "OK", pressed.Add);
		Assert.Equal(new[] { "OK" }, Device.dialog.buttons);
		Device.Answer(0);
		Player.Frame();
		Assert.Equal(new[] { BaseFunctions.DialogResult.firstButton, BaseFunctions.DialogResult.firstButton }, pressed);

		Assert.Equal("com.dortador.greenjelly", BaseFunctions.GetBundleName());
		Assert.Equal("1.0", BaseFunctions.GetBuildVersion());
		// GetSystemLanguage maps the device's language code, here ru, to the SystemLanguages
		// value.
		Device.language = "ru";
		Assert.Equal(BaseFunctions.SystemLanguages.Russian, BaseFunctions.GetSystemLanguage());
		Assert.True(BaseFunctions.IsNetworkAvailable());
		Device.networkAvailable = false;
		Assert.False(BaseFunctions.IsNetworkAvailable());
		BaseFunctions.AcquireWakeLock();
		Assert.True(BaseFunctions.IsWakeLockAcquired());
		BaseFunctions.ReleaseWakeLock();
		// Release is checked on the device itself through wakeLockHeld, not through
		// IsWakeLockAcquired.
		Assert.False(Device.wakeLockHeld);
		BaseFunctions.rateIt();
		// rateIt opens the store page URL, which contains the bundle name checked above.
		Assert.Equal(new[] { "market://details?id=com.dortador.greenjelly" }, Player.openedUrls);
	}

	[Fact]
	public void P4_FlurryEvents()
	{
		Boot(RuntimePlatform.Android);
		FlurryComponent.LogEvent("menu_open");
		FlurryComponent.LogEventWithParams("level_done", new Dictionary<string, string> { { "level", "3" } });
		FlurryComponent.LogStartEventWithParams("level_play", new Dictionary<string, string> { { "room", "1" } });
		FlurryComponent.LogEndEventWithParams("level_play", new Dictionary<string, string>());

		// Four calls make three events: the end call adds no entry but marks the timed event
		// started under the same name as ended, so entry 2 is timed, ended, and keeps the start
		// call's parameters.
		Assert.Equal(3, Device.flurryEvents.Count);
		Assert.Equal("menu_open", Device.flurryEvents[0].name);
		Assert.Empty(Device.flurryEvents[0].parameters);
		Assert.Equal("3", Device.flurryEvents[1].parameters["level"]);
		Assert.False(Device.flurryEvents[1].timed);
		Assert.True(Device.flurryEvents[2].timed && Device.flurryEvents[2].ended);
		Assert.Equal("1", Device.flurryEvents[2].parameters["room"]);
	}

	[Fact]
	public void P5_PushTokensAndLocalNotifications()
	{
		// The install folder is kept so that the second boot below reuses it.
		string install = NewFolder();
		Boot(RuntimePlatform.Android, install);
		string token = PushComponent.GetToken();
		Assert.NotEmpty(token);

		LocalPushComponent.CreateLocalPush("Green Jelly", "The jelly misses you", false);
		LocalPushComponent.CreateAlarm("Green Jelly", "New day", true, 60000, 7);
		LocalPushComponent.CreateAlarm("Green Jelly", "Come back", true, 3000, 7);
		// Three calls leave two notifications. The two alarms share the last argument 7, and entry
		// 1 carries the 3000 ms delay of the later one, so only one alarm remains.
		Assert.Equal(2, Device.notifications.Count);
		Assert.Equal("The jelly misses you", Device.notifications[0].text);
		Assert.Equal(3000, Device.notifications[1].delayMilliseconds);

		// An Amazon build adds its push component as BaseComponentClass does; the registration id comes next frame.
		BaseComponentClass.pluginSystemObject.AddComponent<AmazonPushComponent>().InicializePLuginComponent();
		Player.Frame();
		Assert.Contains("Message from amazon push ", log.ToString());

		// Player and Device are reset and the system is booted again on the same install folder;
		// the token must match, so it survives the reset as long as persistentDataPath is
		// unchanged.
		Player.Reset();
		Device.Reset();
		Boot(RuntimePlatform.Android, install);
		Assert.Equal(token, PushComponent.GetToken());
	}

	[Fact]
	public void P6_GameCircle()
	{
		Boot(RuntimePlatform.Android);
		// As BaseComponentClass adds it in an Amazon build; signed in once the Java side answers.
		BaseComponentClass.pluginSystemObject.AddComponent<GameCircleComponent>().InicializePLuginComponent();
		// The frame comes before the calls because sign-in only completes when the answer arrives.
		Player.Frame();
		Assert.True(GameCircleComponent.ShowAchievementsWindow());
		Assert.True(GameCircleComponent.ShowLeadersBoardWindow());
		Assert.True(GameCircleComponent.SubmitScore(1200, "best_score"));
		Assert.True(GameCircleComponent.UnlockAward("first_candy"));
		// Each call is recorded as one string, with submitScore listing the leaderboard id before
		// the score.
		Assert.Equal(new[] { "showAchievements", "showLeaderboards", "submitScore best_score 1200", "unlockAward first_candy" }, Device.gameCircleCalls);
	}

	static void AddBridge()
	{
		// The P7 tests put a PluginMessageReciever on its own GameObject before calling its static
		// methods.
		new GameObject("PluginMessageReciever").AddComponent<PluginMessageReciever>();
	}

	[Fact]
	public void P7_MessagesFromJavaReachTheCallbacks()
	{
		Boot(RuntimePlatform.Android);
		AddBridge();
		List<object> got = new List<object>();
		// The bridge reports the pressed button as SocialTypes.DialogButton, not as
		// BaseFunctions.DialogResult.
		PluginMessageReciever.showDialog("Green Jelly", "Exit?", "OK", "Cancel", b => got.Add(b));
		Device.Answer(0);
		Player.Frame();
		// With full_version already owned at the GooglePlay store, the restore reports
		// Duplication.
		Device.MarkOwned("GooglePlay", "full_version");
		PluginMessageReciever.restoreAllPurchasedItems(e => got.Add(e));
		Player.Frame();
		PluginMessageReciever.openWebWindow("http://dortador.example/games", e => got.Add(e));
		Device.Answer(0);
		Player.Frame();
		// Three calls give four entries, in call order, so one call after the dialog reports
		// twice.
		Assert.Equal(new object[] { SocialTypes.DialogButton.Ok, SocialTypes.CatchedErrors.Duplication, SocialTypes.CatchedErrors.None,
			SocialTypes.CatchedErrors.Cancel }, got);

		// Button 0 on the rate prompt sets RateShowCount to 3 and opens the store page.
		PluginMessageReciever.askUserAboutRateGame();
		Device.Answer(0);
		Player.Frame();
		Assert.Equal(3, PlayerPrefs.GetInt("RateShowCount", 0));
		Assert.Contains("market://details?id=com.dortador.greenjelly", Player.openedUrls);
		// "Later" three times: the prompt is not shown a fourth time.
		PlayerPrefs.SetInt("RateShowCount", 0);
		for (int i = 0; i < 3; i++)
		{
			PluginMessageReciever.askUserAboutRateGame();
			// Answer(1) must succeed each time, so each of the three calls opened a dialog; after
			// them, the fourth call opens none.
			Assert.True(Device.Answer(1));
			Player.Frame();
		}
		PluginMessageReciever.askUserAboutRateGame();
		Assert.Null(Device.dialog);
	}

	[Fact]
	public void P7_CallsReachTheAndroidSide()
	{
		Boot(RuntimePlatform.Android);
		AddBridge();
		Device.language = "de";
		Assert.Equal("de", PluginMessageReciever.getLocale());
		Assert.Equal("com.dortador.greenjelly", PluginMessageReciever.getBundleName());
		Assert.True(PluginMessageReciever.isNetworkAvailable());
		// With a null callback, checkPurchasedItem returns false because nothing is bought yet.
		Assert.False(PluginMessageReciever.checkPurchasedItem("full_version", null));
		SocialTypes.CatchedErrors bought = SocialTypes.CatchedErrors.None;
		// The request is recorded as store:item for GooglePlay, and the PermissionError answer
		// arrives after one frame.
		PluginMessageReciever.purchaseItem("full_version", string.Empty, e => bought = e);
		Player.Frame();
		Assert.Equal(new[] { "GooglePlay:full_version" }, Device.purchaseRequests);
		Assert.Equal(SocialTypes.CatchedErrors.PermissionError, bought);

		PluginMessageReciever.inicializeBurstly();
		PluginMessageReciever.showBanner(0, PluginMessageReciever.BannerPosition.bottom);
		Assert.True(Device.adsInitialized);
		// The banner is recorded as its position, then its index.
		Assert.Equal("bottom 0", Device.banner);
		PluginMessageReciever.hideBanner();
		Assert.Null(Device.banner);
		PluginMessageReciever.showInterstitialScreen(2);
		PluginMessageReciever.showAchievementsWindow();
		// Screens are recorded in call order, with the interstitial index after its name.
		Assert.Equal(new[] { "interstitial 2", "achievements" }, Device.screens);

		PluginMessageReciever.logEventInFlurry("menu_open");
		PluginMessageReciever.logEventInFlurryWithParams("unlock", new Dictionary<string, string> { { "from", "menu" } });
		Assert.Equal("menu_open", Device.flurryEvents[0].name);
		Assert.Equal("menu", Device.flurryEvents[1].parameters["from"]);
	}

	[Fact]
	public void P11_WindowsStoreThroughWinApp()
	{
		Boot(RuntimePlatform.WP8Player);
		Assert.True(BaseFunctions.IsNetworkAvailable());
		List<string> bought = new List<string>();
		List<PluginConstants.PurchaseTransactionResult> results = new List<PluginConstants.PurchaseTransactionResult>();
		// Initialisation succeeds with no product list and reports TransactionSuccess into
		// results, so that is the first entry; the two purchases follow it, and both fail.
		Assert.True(PurchaseManager.InicializePurchaseSystem(null, bought.Add, results.Add));
		PurchaseManager.StartPurchaseProduct("candy_pack", results.Add, true);
		PurchaseManager.StartPurchaseApp(results.Add);
		Assert.False(PurchaseManager.IsProductAlreadyPurchased("candy_pack"));
		Assert.Equal(new[] { PluginConstants.PurchaseTransactionResult.TransactionSuccess, PluginConstants.PurchaseTransactionResult.TransactionFailed,
			PluginConstants.PurchaseTransactionResult.TransactionFailed }, results);
		Assert.Empty(bought);
	}

	[Fact]
	public void P12_ScreenShotNameInTheEditor()
	{
		GameObject system = Boot(RuntimePlatform.WindowsEditor);
		// ScreenShotMaker is reached by reflection, by its full name in the plug-in assembly, and
		// the generic GetComponent is built for it at run time.
		Type maker = typeof(BaseComponentClass).Assembly.GetType("Assets.PluginSystemScripts.UtilityClasses.ScreenShotMaker");
		object added = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(maker).Invoke(system, null);
		// The editor boot adds ScreenShotMaker, and its width field holds Screen.width.
		Assert.Equal(Screen.width, (int)maker.GetField("width").GetValue(added));
		string name = (string)maker.GetMethod("ScreenShotName").Invoke(null, new object[] { 1024, 768 });
		// For 1024 by 768 the name ends in screen_1024x768_, then the date and time to the second,
		// then .png.
		Assert.Matches(@"/screen_1024x768_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", name);
	}

	// Work handed to the app thread runs on the next frame, all of it.
	[Fact]
	public void EveryActionHandedToTheAppThreadRuns()
	{
		Boot(RuntimePlatform.Android);
		List<int> ran = new List<int>();
		BaseFunctions.InvokeOnAppThread(() => ran.Add(1));
		BaseFunctions.InvokeOnAppThread(() => ran.Add(2));
		Player.Frame();
		// Two actions handed over before one frame both run in that frame, in the order they were
		// handed over.
		Assert.Equal(new[] { 1, 2 }, ran);
	}
}
