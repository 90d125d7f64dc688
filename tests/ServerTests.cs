using System;
using System.Collections.Generic;
using AndroidPlugins;
using DortadorServer;
using UnityEngine;
using Xunit;
using State = UserSubscription.SubscriptionState;
using Transaction = ExtendedUser.TransactionResult;

// P7 (server time), P8 and P9 against the Dortador server stand-in on this machine.
public class ServerTests : BuildTestBase
{
	readonly List<object> got = new List<object>();

	// The build's server addresses on a free port of this machine (after the changes given); the server is not started.
	Server Settings(params string[] changes)
	{
		Server server = new Server(Server.FreePort());
		// The port replacement is added after the caller's changes, so those changes still see
		// 8090 in the text and can match on it.
		List<string> all = new List<string>(changes) { "127.0.0.1:8090", "127.0.0.1:" + server.Port };
		Build(all.ToArray());
		return server;
	}

	Server Started(params string[] changes)
	{
		Server server = Settings(changes);
		server.Start();
		return server;
	}

	void Answered(int count) { Until(() => got.Count == count); }

	void Check(string userId)
	{
		// Waits for exactly one answer more than got already holds.
		int count = got.Count + 1;
		// With 7 passed here, P9 sees the trial still running at first and expired once the server
		// clock moves 8 days.
		UserSubscription.CheckSubscription(userId, DateTime.Now, 7, s => got.Add(s));
		Answered(count);
	}

	[Fact]
	public void P8_LoginFriendsStatisticsAndStatuses()
	{
		using (Started(Enable("FacebookComponent")))
		{
			Boot(RuntimePlatform.Android);
			Device.facebookUser = new FacebookUser { id = "100", name = "Ann", pictureUrl = "http://graph.example/100.jpg" };
			Device.facebookFriends.Add(new FacebookUser { id = "200", name = "Bob", installed = true });
			Device.facebookFriends.Add(new FacebookUser { id = "300", name = "Cid" });
			// Bob's game on his own device: he is known to the server (uid 1) and in a game.
			ExtendedUser.UpdateUserStatistic(new FacebookData.UserData { idInSocialNetwork = "200", userName = "Bob" }, r => got.Add(r));
			Answered(1);
			ExtendedUser.UpdatePlayerStatus("1", ExtendedUser.OnlinePlayerStatus.InGame, null, r => got.Add(r));
			Answered(2);

			// Bob took server id 1 above, so Ann's login gets 2; friends are split by whether they
			// have the app installed.
			ExtendedUser.StartStandartLoginFlow(r => got.Add(r));
			Answered(3);
			Assert.Equal("Ann", ExtendedUser.mainUser.userName);
			Assert.Equal("http://graph.example/100.jpg", ExtendedUser.mainUser.userPhotoLink);
			Assert.Equal("2", ExtendedUser.mainUser.idInServer);
			ExtendedUser.ExtendedUserData bob = Assert.Single(ExtendedUser.usersWithInstalledApp);
			Assert.Equal("1", bob.idInServer);
			Assert.Equal("Cid", Assert.Single(ExtendedUser.usersWithoutInstalledApp).userName);

			// The first-player win is sent for ids 2 and 1, so Ann gains a win and Bob, id 1, a
			// loss.
			ExtendedUser.SendStatistic(ExtendedUser.GameResult.FirstPlayerWin, 2, 1, 10, 4, r => got.Add(r));
			Answered(4);
			ExtendedUser.UpdateFriendsStatistics(r => got.Add(r));
			Answered(5);
			ExtendedUser.UpdateUserStatistic(ExtendedUser.mainUser, r => got.Add(r));
			Answered(6);
			// bob is the object held in usersWithInstalledApp, so UpdateFriendsStatistics updates
			// its counts in place.
			Assert.Equal(new[] { 1, 0, 1 }, new[] { bob.playedGamesCount, bob.numberOfGamesWon, bob.numberOfGamesLost });
			Assert.Equal(1, ExtendedUser.lastReceivedUserData.numberOfGamesWon);

			// With a status callback this call gives two answers, the status and the transaction
			// result, so the count goes from 6 to 8.
			ExtendedUser.UpdatePlayerStatus("2", ExtendedUser.OnlinePlayerStatus.Online, s => got.Add(s), r => got.Add(r));
			Answered(8);
			ExtendedUser.GetFriendsStatus(r => got.Add(r));
			Answered(9);
			Assert.Equal(ExtendedUser.OnlinePlayerStatus.InGame, bob.onlineStatusInGame);
			ExtendedUser.GetCustomSetStatuses(new[] { "1", "2" }, (r, ids, statuses) => got.Add(string.Join(" ", ids) + " " + string.Join(" ", statuses)));
			Answered(10);
			Assert.Equal("1 2 InGame Online", got[9]);
			// Index 9 is removed before index 6 so that the lower index still points at the same
			// entry; after both removals, every remaining entry is a transaction result.
			got.RemoveAt(9);
			Assert.Equal(ExtendedUser.OnlinePlayerStatus.Online, got[6]);
			got.RemoveAt(6);
			Assert.All(got, r => Assert.Equal(Transaction.TransactionSuccess, r));
		}
	}

	[Fact]
	public void P9_SubscriptionOnTheServer()
	{
		using (Server server = Started())
		{
			Boot(RuntimePlatform.Android);
			// paid is taken before the checks and used for the update, so the expiry checked below
			// is paid plus 30 days.
			DateTime paid = DateTime.Now;
			Check("100");
			Check("100");
			// Eight days on the server clock exceed the trial, so the third check gives
			// ExpiredTrial.
			server.AdvanceClock(TimeSpan.FromDays(8));
			Check("100");
			UserSubscription.UpdateSubscription("100", paid, 30, r => got.Add(r));
			Answered(4);
			Check("100");
			Assert.Equal(paid.AddDays(30).ToString("s"), UserSubscription.subscriptionExpirationDate.ToString("s"));
			// The server clock is now 38 days ahead, past paid plus 30, so the next check gives
			// Expired; an empty user id then gives GetStatusFailed.
			server.AdvanceClock(TimeSpan.FromDays(30));
			Check("100");
			Check(string.Empty);
			Assert.Equal(new object[] { State.AddedTrial, State.NotExpiredTrial, State.ExpiredTrial, UserSubscription.UpdateSubscriptionResult.UpdatedSucessfull,
				State.NotExpired, State.Expired, State.GetStatusFailed }, got);
		}
	}

	[Fact]
	public void P7_P9_ServerTime()
	{
		using (Server server = Started())
		{
			Boot(RuntimePlatform.Android);
			new GameObject("PluginMessageReciever").AddComponent<PluginMessageReciever>();
			// With the server clock 3 days ahead, both times must land within the minute before
			// now plus 3 days.
			server.AdvanceClock(TimeSpan.FromDays(3));
			UserSubscription.getTimeFromServer(r => got.Add(r));
			PluginMessageReciever.getTimeFromServer(() => got.Add("bridge"));
			Answered(2);
			Assert.Contains(UserSubscription.TimeRequestResult.TimeRequestSuccessfull, got);
			Assert.InRange(UserSubscription.currentServerTime, DateTime.Now.AddDays(3).AddMinutes(-1), DateTime.Now.AddDays(3));
			Assert.InRange(PluginMessageReciever.currentTime, DateTime.Now.AddDays(3).AddMinutes(-1), DateTime.Now.AddDays(3));
		}
	}

	[Fact]
	public void ServerDownThenTheUnsentSubscriptionIsResolved()
	{
		// Settings points the game at the port but leaves the server stopped, so each request
		// below fails.
		Server server = Settings(Enable("FacebookComponent"));
		Boot(RuntimePlatform.Android);
		new GameObject("PluginMessageReciever").AddComponent<PluginMessageReciever>();
		// Taken before any request; the failed bridge call must leave it unchanged.
		DateTime lastTime = PluginMessageReciever.currentTime;
		Device.facebookUser = new FacebookUser { id = "100", name = "Ann" };
		ExtendedUser.StartStandartLoginFlow(r => got.Add(r));
		Answered(1);
		UserSubscription.UpdateSubscription("100", DateTime.Now, 30, r => got.Add(r));
		Answered(2);
		Check("100");
		UserSubscription.getTimeFromServer(r => got.Add(r));
		Answered(4);
		PluginMessageReciever.getTimeFromServer(() => got.Add("bridge"));
		Answered(5);
		Assert.Equal(new object[] { Transaction.TransactionFailed, UserSubscription.UpdateSubscriptionResult.UpdatingFailed, State.GetStatusFailed,
			UserSubscription.TimeRequestResult.TimeRequestFailed, "bridge" }, got);
		Assert.Equal(lastTime, PluginMessageReciever.currentTime);

		// The server is back: the game sends the subscription kept on the device.
		using (server)
		{
			server.Start();
			got.Clear();
			// The first call sends the subscription that the failed update kept on the device; the
			// second finds nothing left. It is not waited for: Check counts from got's size, so
			// NothingToResolve must already be in got by then.
			UserSubscription.ResolveUnsendedSubscriptions("100", 30, r => got.Add(r));
			Answered(1);
			UserSubscription.ResolveUnsendedSubscriptions("100", 30, r => got.Add(r));
			Check("100");
			Assert.Equal(new object[] { UserSubscription.ResolveSubcriptionResult.SuccessResolved, UserSubscription.ResolveSubcriptionResult.NothingToResolve,
				State.NotExpired }, got);
		}
	}

	[Fact]
	public void UnknownAnswersFail()
	{
		// The user and time addresses lead to requests that answer in another form.
		using (Started("8090/time<", "8090/subscription/get<", "8090/user/get<", "8090/time<"))
		{
			Boot(RuntimePlatform.Android);
			ExtendedUser.UpdateUserStatistic(new FacebookData.UserData { idInSocialNetwork = "100" }, r => got.Add(r));
			Answered(1);
			UserSubscription.getTimeFromServer(r => got.Add(r));
			Answered(2);
			Assert.Equal(new object[] { Transaction.TransactionFailed, UserSubscription.TimeRequestResult.TimeRequestFailed }, got);
		}
	}
}
