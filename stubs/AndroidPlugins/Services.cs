// Stands in for the Java side of the Dortador Android plug-ins (not the real plug-ins): push, local notifications,
// Game Circle, Flurry, Facebook, and the components that are only registered.
using System.Collections.Generic;
using System.Text.Json;
using AndroidPlugins;

namespace com.dortador.pluginsystem.pushcomponent
{
	public static class PushComponentClass
	{
		// Made at the first registration of this install, kept after.
		public static string plugin_getPushToken() { return Device.InstallValue("push_token", "APA91b"); }
	}
}

namespace com.dortador.pluginsystem.amazonpushcomponent
{
	public static class AmazonPushComponentClass
	{
		// Device messaging registration: the registration id goes to the receiver.
		static void OnRegistered()
		{
			Device.Send(typeof(AmazonPushComponentClass), Device.InstallValue("adm_registration_id", "amzn1.adm-registration.v3."));
		}
	}
}

namespace com.dortador.pluginsystem.localpushcomponent
{
	public static class LocalPushComponentClass
	{
		public static void plugin_createLocalPush(string title, string text, bool isNeedUseCustomSound)
		{
			Device.notifications.Add(new Notification { title = title, text = text, customSound = isNeedUseCustomSound });
		}

		// An alarm replaces the pending one with the same id.
		public static void plugin_createAlarmNotification(string title, string text, bool isNeedUseCustomSound, int delayInMiliseconds, int alarmId)
		{
			Device.notifications.RemoveAll(n => n.alarmId == alarmId);
			Device.notifications.Add(new Notification { title = title, text = text, customSound = isNeedUseCustomSound, delayMilliseconds = delayInMiliseconds, alarmId = alarmId });
		}
	}
}

namespace com.dortador.pluginsystem.gamecirclecomponent
{
	public static class GameCircleComponentClass
	{
		static void OnRegistered() { Device.Send(typeof(GameCircleComponentClass), "GameCircleInicialized"); }

		public static void plugin_showAchievements() { Device.gameCircleCalls.Add("showAchievements"); }

		public static void plugin_showLeaderboards() { Device.gameCircleCalls.Add("showLeaderboards"); }

		public static void plugin_submitScore(int score, int scoreContext, string leaderboard) { Device.gameCircleCalls.Add("submitScore " + leaderboard + " " + score); }

		public static void plugin_unlockAward(string award) { Device.gameCircleCalls.Add("unlockAward " + award); }
	}
}

namespace com.dortador.pluginsystem.flurrycomponent
{
	public static class FlurryComponentClass
	{
		public static void plugin_callFlurryEvent(string eventName) { Log(eventName, null, null, 0, false); }

		public static void plugin_callFlurryEventWithParams(string eventName, string[] keys, string[] values, int count) { Log(eventName, keys, values, count, false); }

		public static void plugin_callFlurryTimedEventWithParams(string eventName, string[] keys, string[] values, int count) { Log(eventName, keys, values, count, true); }

		// Ends the last running timed event of that name; Flurry ignores an end without a start.
		public static void plugin_endFlurryTimedEventWithParams(string eventName, string[] keys, string[] values, int count)
		{
			FlurryEvent running = Device.flurryEvents.FindLast(e => e.name == eventName && e.timed && !e.ended);
			if (running == null)
				return;
			running.ended = true;
			for (int i = 0; i < count; i++)
				running.parameters[keys[i]] = values[i];
		}

		internal static void Log(string eventName, string[] keys, string[] values, int count, bool timed)
		{
			FlurryEvent logged = new FlurryEvent { name = eventName, timed = timed };
			for (int i = 0; i < count; i++)
				logged.parameters[keys[i]] = values[i];
			Device.flurryEvents.Add(logged);
		}
	}
}

namespace com.dortador.pluginsystem.facebookcomponent
{
	// Signs in the account that the test or the run put on the device (Device.facebookUser) and answers its data
	// and its friends' (Device.facebookFriends) in Facebook's JSON.
	public static class FacebookComponentClass
	{
		public static void plugin_openSessionWithLogin()
		{
			if (!Device.networkAvailable)
				Device.Send(typeof(FacebookComponentClass), "LoginFailed");
			else if (Device.facebookUser == null)
				Device.Send(typeof(FacebookComponentClass), "LoginCanceled");
			else
			{
				Device.facebookSessionOpen = true;
				Device.Send(typeof(FacebookComponentClass), "LoginSuccess");
			}
		}

		public static bool plugin_getUserData()
		{
			if (!Device.facebookSessionOpen)
				return false;
			Answer("UserData:", ToJson(Device.facebookUser));
			return true;
		}

		public static bool plugin_getFriendsData()
		{
			if (!Device.facebookSessionOpen)
				return false;
			List<object> friends = new List<object>();
			foreach (FacebookUser friend in Device.facebookFriends)
				friends.Add(ToJson(friend));
			Answer("FriendsData:", new Dictionary<string, object> { { "data", friends } });
			return true;
		}

		static void Answer(string prefix, object data)
		{
			if (Device.networkAvailable)
				Device.Send(typeof(FacebookComponentClass), prefix + JsonSerializer.Serialize(data));
			else
				Device.Send(typeof(FacebookComponentClass), prefix.TrimEnd(':') + "Failed");
		}

		static Dictionary<string, object> ToJson(FacebookUser user)
		{
			Dictionary<string, object> url = new Dictionary<string, object> { { "url", user.pictureUrl } };
			return new Dictionary<string, object>
			{
				{ "id", user.id }, { "name", user.name }, { "gender", user.gender }, { "installed", user.installed },
				{ "picture", new Dictionary<string, object> { { "data", url } } }
			};
		}
	}
}

// Components that the game only registers.
namespace com.dortador.pluginsystem.moregamescomponent { public static class MoreGamesComponentClass { } }
namespace com.dortador.pluginsystem.scoreloopcomponent { public static class ScoreloopComponentClass { } }
namespace com.dortador.pluginsystem.chordcomponent { public static class ChordComponentClass { } }
namespace com.dortador.pluginsystem.obbexpansioncomponent { public static class OBBExpansionComponentClass { } }
namespace com.dortador.pluginsystem.vkcomponent { public static class VKComponentClass { } }
namespace com.dortador.pluginsystem.yandexmetrica { public static class YandexMetricaClass { } }
