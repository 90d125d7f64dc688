/*
 * Plain player record. The constructor zeroes the counts, empties name and photo, and sets
 * onlineStatus to Offline. serverId ends as an empty string, because its second assignment
 * overrides "0".
 */
using UnityEngine;

namespace SocialTypes
{
	public class User
	{
		public string serverId;
		public string name;
		public string photo;
		public int games;
		public int wins;
		public int losses;
		public int points;
		public bool appInstalled;
		public int social;
		public string socialId;
		public PlayerStatus onlineStatus;

		public User()
		{
			serverId = "0";
			name = string.Empty;
			photo = string.Empty;
			games = 0;
			wins = 0;
			losses = 0;
			points = 0;
			appInstalled = false;
			onlineStatus = PlayerStatus.Offline;
			serverId = string.Empty;
		}
	}
}
