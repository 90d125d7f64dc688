using System;
using System.Linq;
using AndroidPlugins;
using GreenJellyRun;
using UnityEngine;
using Xunit;

// G11: the full-game unlock against the store stand-in, which answers unpaid unless the test marks the item owned.
public class UnlockTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance per test and disposes it, so each test has its own game.
	/// </summary>
	readonly GameStart game = new GameStart();

	public void Dispose() { game.Dispose(); }

	/// <summary>
	/// Unlock must stay first: AssertStartMenuBack skips the first entry when the game is full.
	/// </summary>
	static readonly string[] startMenu = { "Unlock full game", "Play", "Help & Options", "Exit", "Other games" };
	static readonly string[] upsell = { "OK", "Cancel", "Restore purchase" };
	const string fullItem = "GooglePlay:com.dortador.greenjelly.full";

	string[] Shown() { return Host.VisibleButtons().Select(Host.ButtonText).ToArray(); }

	// Unlock on the start menu: the upsell over the start menu, whose buttons it holds until it is answered.
	void OpenUpsell()
	{
		game.Click(game.Button("Unlock full game"));
		Assert.Equal(dlg.d_upsell, dialog.current());
		Assert.Equal(upsell, Shown());
		Assert.Contains("label  \"Unlock full game \" at", Host.Screen());   // the text keeps its padding space
	}

	// The start menu is back with its buttons working: Unlock while the game is free, none when it is full.
	void AssertStartMenuBack(bool full)
	{
		Assert.Null(Device.dialog);
		// Both sides are sorted because button order is not checked.
		Assert.Equal(startMenu.Skip(full ? 1 : 0).OrderBy(s => s), Shown().OrderBy(s => s));
		Assert.True(Host.VisibleButtons().All(b => b.b_active));
		Assert.Equal(!full, world.is_freemium);
		// The full flag is kept in PlayerPrefs. After Restart the game stays full from this, since
		// the store no longer has the item owned.
		Assert.Equal(full ? 1 : 0, PlayerPrefs.GetInt("full_purchased", 0));
	}

	// A new process on the same device: the store stand-in forgets what the test marked owned.
	void Restart()
	{
		string data = Player.persistentDataPath;
		GameStart.ResetStatics();
		Player.Reset();
		Device.Reset();
		// Restoring the data path keeps the saved data on disk across the reset.
		Player.persistentDataPath = data;
		game.Start();
		game.Input("wait 90");
	}

	// The job: Unlock buys in the store, which answers unpaid; with the item owned the same path unlocks for good.
	[Fact]
	public void G11_UnlockFailsUnpaid_UnlocksWhenOwned_StaysFull()
	{
		game.Start();
		game.Input("wait 90");
		Assert.True(world.is_freemium);
		OpenUpsell();
		game.Click(game.Button("OK"));
		game.Input("wait 3");
		// A single request: the failed purchase is not retried.
		Assert.Equal(new[] { fullItem }, Device.purchaseRequests);
		Assert.Equal("Purchase failed The purchase could not be completed. Please try again later.", Device.dialog.message);
		// Answering the dialog's first button closes it.
		game.Input("answer 0\nwait 2");
		AssertStartMenuBack(false);

		Device.MarkOwned("GooglePlay", world.app_full_id);
		OpenUpsell();
		game.Click(game.Button("OK"));
		game.Input("wait 3");
		Assert.StartsWith("Thank you! The full version of Green Jelly is now unlocked.", Device.dialog.message);
		game.Input("answer 0\nwait 2");
		AssertStartMenuBack(true);

		Restart();
		Assert.False(Device.IsOwned("GooglePlay", world.app_full_id));
		AssertStartMenuBack(true);
		Assert.DoesNotContain("Exception:", game.log.ToString());
	}

	// The branches: what the player answers, whether the store has the item, whether the device is online.
	[Theory]
	[InlineData("Cancel", false, true, null, false)]                             // cancelled
	[InlineData("OK", false, true, "Purchase failed", false)]                    // the store answers unpaid
	[InlineData("Restore purchase", false, true, "Purchase failed", false)]      // nothing to restore
	[InlineData("OK", true, true, "Thank you!", true)]                           // already bought
	[InlineData("Restore purchase", true, true, "Thank you!", true)]             // restored
	[InlineData("OK", true, false, " No Internet connection.", false)]          // no network
	[InlineData("Restore purchase", true, false, " No Internet connection.", false)]
	public void G11_Branches(string answer, bool owned, bool network, string shown, bool full)
	{
		game.Start();
		game.Input("wait 90");
		if (owned) Device.MarkOwned("GooglePlay", world.app_full_id);
		Device.networkAvailable = network;
		OpenUpsell();
		game.Click(game.Button(answer));
		game.Input("wait 3");
		// Only OK with a network sends a purchase. Restore and offline answers send none. The
		// offline message starts with a space.
		Assert.Equal(answer == "OK" && network ? new[] { fullItem } : new string[0], Device.purchaseRequests);
		if (shown == null)
			Assert.Null(Device.dialog);
		else
			Assert.StartsWith(shown, Device.dialog.message);
		game.Input("answer 0\nwait 2");
		AssertStartMenuBack(full);
		Assert.DoesNotContain("Exception:", game.log.ToString());
	}

	// The free room's levels are kept in the rooms by freemium_rl; once they are done, Play opens room 1 after its
	// free levels, and a level there leads to the upsell over the start menu.
	[Fact]
	public void G11_ALevelPastTheFreeOnesLeadsToTheUpsell()
	{
		game.Start();
		game.Input("wait 90");
		for (int lv = 0; lv < world.max_freelevel; lv++)
		{
			// Room -1 stands for the free room. save_info stores the level at the room and index
			// freemium_rl gives, offset by one room.
			world.w.room = -1;
			world.w.level = lv;
			info_room.save_info();   // what a finished level saves
		}
		for (int lv = 0; lv < world.max_freelevel; lv++)
		{
			Vector2 rl = world.freemium_rl(lv);
			Assert.True(info_room.rooms[(int)rl.x + 1].levels[(int)rl.y].is_completed);
		}
		Assert.False(info_room.lv_info(0, 4).is_completed);

		game.Click(game.Button("Play"));
		game.Input("wait 30");
		Assert.True(level_select.is_show);
		Assert.Equal(0, world.w.room);
		string[] levels = Host.VisibleButtons().Select(b => b.gameObject.name).Where(n => n.StartsWith("button_lvl_")).ToArray();
		Assert.DoesNotContain("button_lvl_3", levels);
		game.Click(Host.VisibleButtons().First(b => b.gameObject.name == "button_lvl_5"));
		game.Input("wait 2");
		Assert.False(level_select.is_show);
		// The upsell goes over the start menu, not over the level select.
		Assert.True(nfc_startmenu.w);
		Assert.Equal(upsell, Shown());
		game.Click(game.Button("OK"));
		game.Input("wait 3");
		Assert.StartsWith("Purchase failed", Device.dialog.message);
		game.Input("answer 0\nwait 2");
		AssertStartMenuBack(false);

		// the upsell that menus.cmf_skip sends over the level select, the start menu left: answered, it leaves no
		// working sign behind
		nfc_startmenu.clear();
		world.w.room = 0;
		// Skipping at room 0's first paid level sends the upsell over the level select.
		world.w.level = world.r1_freelevel;
		menus.button_call(menu_funcs.mf_skip, 0);
		game.Input("wait 2");
		Assert.True(level_select.is_show);
		Assert.False(nfc_startmenu.w);
		game.Click(game.Button("OK"));
		game.Input("wait 3");
		Assert.StartsWith("Purchase failed", Device.dialog.message);
		// No atlas with the "working" texture may outlive the answered upsell.
		Assert.DoesNotContain(Player.LiveObjects(), o => o.GetComponent<atlas>() && o.GetComponent<atlas>().texture && o.GetComponent<atlas>().texture.name == "working");
		Assert.DoesNotContain("Exception:", game.log.ToString());
	}
}
