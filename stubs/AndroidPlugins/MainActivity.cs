// Stands in for the Java side of the Dortador Android plug-ins (not the real plug-ins): the plug-in system's
// activity, which registers each component's receiver, and the base functions (preferences, dialogs, device facts).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using AndroidPlugins;

namespace com.dortador.pluginsystem
{
	public static class MainActivity
	{
		// Registers the receiver of a component's Java class; false when that plug-in is not in the build.
		// A class with a static OnRegistered starts its work (sign-in, restore, registration) there.
		public static bool plugin_inicializeComponent(string className, string objectName, string receiverMethod, int versionCode)
		{
			Type javaClass = typeof(MainActivity).Assembly.GetType(className);
			if (javaClass == null)
			{
				Debug.Log("Plugin component " + className + " is not in this build");
				return false;
			}
			Device.receivers[className] = new string[] { objectName, receiverMethod };
			MethodInfo onRegistered = javaClass.GetMethod("OnRegistered", BindingFlags.Static | BindingFlags.NonPublic);
			if (onRegistered != null)
				onRegistered.Invoke(null, null);
			return true;
		}
	}
}

namespace com.dortador.pluginsystem.utils
{
	public static class BaseFunctions
	{
		const string PREFERENCES = "preferences";

		public static string plugin_getStringPreferenceParameter(string key, string defaultValue)
		{
			string value;
			return Device.LoadPreferences(PREFERENCES).TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void plugin_setStringPreferenceParameter(string key, string value)
		{
			Dictionary<string, string> values = Device.LoadPreferences(PREFERENCES);
			values[key] = value;
			Device.SavePreferences(PREFERENCES, values);
		}

		public static void plugin_removeStringParameter(string key)
		{
			Dictionary<string, string> values = Device.LoadPreferences(PREFERENCES);
			if (values.Remove(key))
				Device.SavePreferences(PREFERENCES, values);
		}

		public static void plugin_clearStringParameters()
		{
			Device.SavePreferences(PREFERENCES, new Dictionary<string, string>());
		}

		// dialogMode 0: one button (button1); otherwise two.
		public static void plugin_showDialog(string message, string button1, string button2, int dialogMode, string tag1, string tag2)
		{
			if (dialogMode == 0)
				Device.OpenDialog(typeof(BaseFunctions), message, new[] { button1 }, new[] { tag1 });
			else
				Device.OpenDialog(typeof(BaseFunctions), message, new[] { button1, button2 }, new[] { tag1, tag2 });
		}

		public static string plugin_getAppBundle() { return Device.bundleName; }

		public static string plugin_getSystemLanguage() { return Device.Language(); }

		public static bool plugin_isNetworkConnectionAvailable() { return Device.networkAvailable; }

		public static void plugin_acqureWakeLock() { Device.wakeLockHeld = true; }

		public static void plugin_releaseWakeLock() { Device.wakeLockHeld = false; }

		public static bool plugin_isWakeLockAcquired() { return Device.wakeLockHeld; }

		public static string plugin_getBuildVersion() { return Device.buildVersion; }
	}
}
