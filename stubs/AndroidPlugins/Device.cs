// Stands in for the Java side of the Dortador Android plug-ins (not the real plug-ins): the device under them.
// Its state is public for the tests and the run: settings (network, language, bundle, build version, Facebook
// account), what the plug-ins showed or recorded, the open native dialog and Answer, the items a test marked owned.
// Preferences and push tokens are kept in files under Application.persistentDataPath, so they outlive a restart;
// Reset() forgets everything else, as a new process does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using com.unity3d.player;

namespace AndroidPlugins
{
	// A native dialog waiting for the user: button i sends tags[i] (if any) to receiverObject.receiverMethod.
	public class NativeDialog
	{
		public string message;
		public string[] buttons;
		public string[] tags;
		public string receiverObject, receiverMethod;
		internal Action<int> answered;
	}

	public class FlurryEvent
	{
		public string name;
		public Dictionary<string, string> parameters = new Dictionary<string, string>();
		public bool timed, ended;
	}

	// A notification put up now (alarmId -1) or an alarm due after delayMilliseconds.
	public class Notification
	{
		public string title, text;
		public bool customSound;
		public int delayMilliseconds, alarmId = -1;
	}

	public class FacebookUser
	{
		public string id, name, gender = "male", pictureUrl = "";
		public bool installed;
	}

	public static class Device
	{
		public static bool networkAvailable;
		public static string language;            // two-letter code; null: from Application.systemLanguage
		public static string bundleName;
		public static string buildVersion;
		public static bool wakeLockHeld;
		public static NativeDialog dialog;        // the open dialog, null when none
		public static string banner;              // the banner shown ("bottom 0"), null when none
		public static bool adsInitialized;
		public static FacebookUser facebookUser;  // the account signed in on the device, null when none
		public static readonly List<FacebookUser> facebookFriends = new List<FacebookUser>();
		public static readonly List<FlurryEvent> flurryEvents = new List<FlurryEvent>();
		public static readonly List<string> gameCircleCalls = new List<string>();
		public static readonly List<Notification> notifications = new List<Notification>();
		public static readonly List<string> screens = new List<string>();          // windows and ads shown
		public static readonly List<string> purchaseRequests = new List<string>(); // "store:productId"

		internal static readonly Dictionary<string, string[]> receivers = new Dictionary<string, string[]>();
		internal static bool facebookSessionOpen;
		internal static string rateLink;
		static readonly HashSet<string> owned = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		static Device() { Reset(); }

		public static void Reset()
		{
			networkAvailable = true;
			language = null;
			bundleName = "com.dortador.greenjelly";
			buildVersion = "1.0";
			wakeLockHeld = adsInitialized = facebookSessionOpen = false;
			dialog = null;
			banner = rateLink = null;
			facebookUser = null;
			facebookFriends.Clear();
			flurryEvents.Clear();
			gameCircleCalls.Clear();
			notifications.Clear();
			screens.Clear();
			purchaseRequests.Clear();
			receivers.Clear();
			owned.Clear();
		}

		// The user presses button buttonIndex of the open dialog; false when there is no such button.
		public static bool Answer(int buttonIndex)
		{
			NativeDialog answeredDialog = dialog;
			if (answeredDialog == null || buttonIndex < 0 || buttonIndex >= answeredDialog.buttons.Length)
				return false;
			dialog = null;
			string tag = answeredDialog.tags[buttonIndex];
			if (!string.IsNullOrEmpty(tag) && answeredDialog.receiverObject != null)
				UnityPlayer.UnitySendMessage(answeredDialog.receiverObject, answeredDialog.receiverMethod, tag);
			if (answeredDialog.answered != null)
				answeredDialog.answered(buttonIndex);
			return true;
		}

		// store: a PluginConstants.StoreNames name (GooglePlay, AmaznStore, SamsungStore, TStore, YandexStore, NokiaXStore).
		public static void MarkOwned(string store, string productId) { owned.Add(store + ":" + productId); }

		public static bool IsOwned(string store, string productId) { return owned.Contains(store + ":" + productId); }

		internal static void Consume(string store, string productId) { owned.Remove(store + ":" + productId); }

		internal static List<string> OwnedIn(string store)
		{
			List<string> found = new List<string>();
			foreach (string item in owned)
				if (item.StartsWith(store + ":", StringComparison.OrdinalIgnoreCase))
					found.Add(item.Substring(store.Length + 1));
			return found;
		}

		public static string Language()
		{
			if (language != null)
				return language;
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Russian: return "ru";
				case SystemLanguage.French: return "fr";
				case SystemLanguage.German: return "de";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.Japanese: return "ja";
				case SystemLanguage.Chinese: return "zh";
				case SystemLanguage.Korean: return "ko";
				case SystemLanguage.Portuguese: return "pt";
				default: return "en";
			}
		}

		// The receiver (object, method) that registered for a Java class, or null.
		internal static string[] ReceiverOf(Type javaClass)
		{
			string[] receiver;
			return receivers.TryGetValue(javaClass.FullName, out receiver) ? receiver : null;
		}

		// A message to the registered receiver of javaClass, or to another method of its object.
		internal static void Send(Type javaClass, string message, string method = null)
		{
			string[] receiver = ReceiverOf(javaClass);
			if (receiver == null)
			{
				Debug.LogWarning(javaClass.FullName + ": no receiver registered for " + message);
				return;
			}
			UnityPlayer.UnitySendMessage(receiver[0], method ?? receiver[1], message);
		}

		internal static void OpenDialog(Type javaClass, string message, string[] buttons, string[] tags, Action<int> answered = null)
		{
			string[] receiver = ReceiverOf(javaClass);
			dialog = new NativeDialog { message = message, buttons = buttons, tags = tags, answered = answered,
				receiverObject = receiver == null ? null : receiver[0], receiverMethod = receiver == null ? null : receiver[1] };
			Debug.Log("Native dialog: " + message + " [" + string.Join("] [", buttons) + "]");
		}

		// A preferences file under Application.persistentDataPath, read and written on every use.
		internal static Dictionary<string, string> LoadPreferences(string file)
		{
			string path = Path.Combine(Application.persistentDataPath, file + ".json");
			if (!File.Exists(path))
				return new Dictionary<string, string>();
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
		}

		internal static void SavePreferences(string file, Dictionary<string, string> values)
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, file + ".json"), JsonSerializer.Serialize(values));
		}

		// A value made once per install and kept: the push tokens.
		internal static string InstallValue(string key, string prefix)
		{
			Dictionary<string, string> values = LoadPreferences("install");
			string value;
			if (!values.TryGetValue(key, out value))
			{
				value = prefix + Guid.NewGuid().ToString("N");
				values[key] = value;
				SavePreferences("install", values);
			}
			return value;
		}
	}
}
