// Stands in for the Java side of the Dortador Android plug-ins (not the real plug-ins): the older bridge that
// PluginMessageReciever calls (PluginDefine.mainClassName). Its messages go to the object and method that
// registered (ProcessMessageFromJava).
using System.Collections.Generic;
using UnityEngine;
using AndroidPlugins;
using com.dortador.pluginsystem.flurrycomponent;

namespace com.dortador.testC2DM
{
	public static class MainActivity
	{
		const string STORE = "GooglePlay";

		public static void registerMessageReciever(string objectName, string method) { Device.receivers[typeof(MainActivity).FullName] = new string[] { objectName, method }; }

		static void Send(string message) { Device.Send(typeof(MainActivity), message); }

		static bool IsRussian(string language) { return language == "Russian"; }

		public static void setRateLink(string url) { Device.rateLink = url; }

		public static bool checkPurchasedItem(string productId) { return Device.IsOwned(STORE, productId); }

		// Nothing can be paid here: an owned item comes back as already bought, anything else cannot be bought.
		public static void buyItem(string productId)
		{
			Device.purchaseRequests.Add(STORE + ":" + productId);
			if (!Device.networkAvailable)
				Send("TransactionError");
			else if (Device.IsOwned(STORE, productId))
				Send("RestoredPurchaseComplete");
			else
				Send("CantMakePurchase");
		}

		public static void restoreAllPurchasedItems()
		{
			if (!Device.networkAvailable)
			{
				Send("RestoreTransactionError");
				return;
			}
			foreach (string productId in Device.OwnedIn(STORE))
				Send("RestoredPurchaseComplete");
			Send("RestoreTransactionSuccess");
		}

		public static string getLanguage() { return Device.Language(); }

		public static bool isNetworkAvailable() { return Device.networkAvailable; }

		public static string getPackageNameFunc() { return Device.bundleName; }

		public static int s3eDSUtilsGotoNOOKShop(string ean)
		{
			Device.screens.Add("NOOK shop " + ean);
			return 0;
		}

		// A web window stays open until the user closes it (button 0).
		public static void openMoreGamesWindow(string url)
		{
			if (!Device.networkAvailable)
			{
				Send("WebWindowError");
				return;
			}
			Device.screens.Add("web " + url);
			Device.OpenDialog(typeof(MainActivity), url, new[] { "Close" }, new[] { "WebWindowClosed" });
		}

		public static void showExitQuery(string language)
		{
			Device.OpenDialog(typeof(MainActivity), IsRussian(language) ? "Выйти из игры?" : "Exit the game?",
				new[] { "OK", IsRussian(language) ? "Отмена" : "Cancel" }, new[] { "NeedExitProgram", null });
		}

		public static void promptForStatisticReset(string language)
		{
			Device.OpenDialog(typeof(MainActivity), IsRussian(language) ? "Сбросить статистику?" : "Reset the statistics?",
				new[] { "OK", IsRussian(language) ? "Отмена" : "Cancel" }, new[] { "NeedResetStatistic", null });
		}

		// Rating opens the store page (the rate link, or the market page of this app).
		public static void showRateQuery(string language)
		{
			Device.OpenDialog(typeof(MainActivity), IsRussian(language) ? "Оцените игру!" : "Rate the game!",
				new[] { IsRussian(language) ? "Оценить" : "Rate", IsRussian(language) ? "Позже" : "Later" }, new[] { "RateOk", "RateCancel" },
				button => { if (button == 0) Application.OpenURL(Device.rateLink ?? "market://details?id=" + Device.bundleName); });
		}

		// Counts the times the user agreed to rate, in the preferences.
		public static void increaseRateStatistic(string unused)
		{
			Dictionary<string, string> values = Device.LoadPreferences("rate");
			string count;
			values["rate_count"] = (values.TryGetValue("rate_count", out count) ? int.Parse(count) + 1 : 1).ToString();
			Device.SavePreferences("rate", values);
		}

		// dialogMode 0: one button (button1); otherwise two.
		public static void showDialog(string message, string button1, string button2, int dialogMode, string tag1, string tag2)
		{
			if (dialogMode == 0)
				Device.OpenDialog(typeof(MainActivity), message, new[] { button1 }, new[] { tag1 });
			else
				Device.OpenDialog(typeof(MainActivity), message, new[] { button1, button2 }, new[] { tag1, tag2 });
		}

		public static bool HideDialog()
		{
			bool wasOpen = Device.dialog != null;
			Device.dialog = null;
			return wasOpen;
		}

		public static void inicializeBurstly(string unused) { Device.adsInitialized = true; }

		public static void showBanner(string position, string zoneIndex) { Device.banner = position + " " + zoneIndex; }

		public static void hideBanner(string unused) { Device.banner = null; }

		public static void showInterstitial(string zoneIndex) { Device.screens.Add("interstitial " + zoneIndex); }

		public static void showAchievements() { Device.screens.Add("achievements"); }

		public static void callFlurryEvent(string eventName) { FlurryComponentClass.Log(eventName, null, null, 0, false); }

		public static void callFlurryEventWithParams(string eventName, string[] keys, string[] values, int count) { FlurryComponentClass.Log(eventName, keys, values, count, false); }
	}
}
