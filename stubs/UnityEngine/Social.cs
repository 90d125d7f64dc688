// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Social (Game Center). Signing in gives a local
// player; reports are recorded in Player.socialReports and answered true.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}

	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public bool underage { get { return false; } }
			public string userName { get { return authenticated ? "LocalPlayer" : ""; } }
			public string id { get { return authenticated ? "local-1" : "0"; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null) callback(true);
			}
		}

		static LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Player.socialReports.Add(new KeyValuePair<string, double>(achievementID, progress));
			if (callback != null) callback(true);
		}

		internal static void Reset() { user = new LocalUser(); }
	}
}
