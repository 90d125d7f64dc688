using System;
using System.Collections.Generic;
using System.Linq;
using GreenJellyRun;
using UnityEngine;
using Xunit;

// G2 options, G3 credits, G4 room select, G5 level select, G13 sounds: each run through run/'s scenes as a player
// gives the input (640x960 Android), then the rules they rest on.
public class MenuTests : IDisposable
{
	readonly GameStart game = new GameStart();

	public void Dispose() { game.Dispose(); }

	/// <summary>
	/// These are screen pixels for a 640x960 screen.
	/// </summary>
	const string roomCentre = "320 480";	// the room in the middle of the room select
	const string cheat = "95 825";	// the cheat spot of the options, (-7.5, 11.5) of the level camera

	void StartMenu()
	{
		game.Start();
		game.Input("wait 90");
	}

	// A new process on the same device, with what it saved.
	void Restart()
	{
		// Only the persistent folder is kept, so saved prefs and files survive while everything
		// else starts as in a new process.
		string data = Player.persistentDataPath;
		GameStart.ResetStatics();
		Player.Reset();
		Player.persistentDataPath = data;
		StartMenu();
	}

	void Press(string text)
	{
		gbutton b = game.Button(text);
		Assert.True(b != null, "no button \"" + text + "\" on\n" + Host.Screen());
		game.Click(b);
		game.Input("wait 10");
	}

	// A level's progress saved as finishing it saves it.
	static void Complete(int room, int level, int candies)
	{
		// save_info takes no arguments and saves for the room and level world.w holds. They are
		// set only for the call, then put back to room -1, level 0.
		world.w.room = room;
		world.w.level = level;
		world.w.coinsn = candies;
		info_room.save_info();
		world.w.room = -1;
		world.w.level = 0;
	}

	// The free start (the first level with its clip) has been played: Play goes to the room select.
	static void FreeStartPlayed()
	{
		PlayerPrefs.SetInt("is_freefirststart", 1);
	}

	// The full game bought on this device, as the purchase saves it.
	static void BoughtHere()
	{
		PlayerPrefs.SetInt("full_purchased", 1);
		PlayerPrefs.SetString("full_purchase_devId", logic.crypt_md5(SystemInfo.deviceUniqueIdentifier));
	}

	static List<gbutton> LevelButtons()
	{
		// Only the first oj_cnt entries of gbutton.buttons are in use, and a destroyed button
		// tests false. Sorting by tag makes index follow level number.
		return gbutton.buttons.Take(gbutton.oj_cnt).Where(b => b && b.bcn_func == menu_funcs.mf_level).OrderBy(b => b.b_tag).ToList();
	}

	// The candies shown on a level button (each turns with a rotator).
	static int Candies(gbutton b)
	{
		// A candy belongs to the button when it sits anywhere under the button's transform.
		return Player.LiveObjects().Count(go => go.GetComponent<rotator>() && Under(go.transform, b.transform));
	}

	static bool Under(Transform t, Transform parent)
	{
		// The walk starts at t itself, so an object counts as under itself.
		for (; t != null; t = t.parent) if (t == parent) return true;
		return false;
	}

	static bool[] RoomsOpen()
	{
		return room_select.w.galaxys.Select(g => g.is_opened()).ToArray();
	}

	// G2: the switches (labels, PlayerPrefs, sounds), reset through the native dialog, credits and back.
	[Fact]
	public void G2_Options()
	{
		StartMenu();
		// One level is done, so Reset progress has something to clear.
		Complete(-1, 0, 2);
		Press("Help & Options");
		string screen = Host.Screen();
		foreach (string t in new[] { "Sound: On", "Music: On", "Reset progress", "Credits" })
			Assert.Contains("label  \"" + t + "\"", screen);
		Assert.NotNull(game.Button("Back"));
		Assert.True(sounds.w.sbutton.isPlaying);            // the press was heard

		// The sound is stopped first, so the next check tells whether a press with sound off is
		// heard.
		sounds.w.sbutton.Stop();
		Press("Sound: On");
		Assert.Contains("label  \"Sound: Off\"", Host.Screen());
		Assert.False(sounds.snd_on);
		Assert.Equal(0, PlayerPrefs.GetInt("snd_on", 1));
		Assert.False(sounds.w.sbutton.isPlaying);           // and now is not

		Press("Music: On");
		Assert.Contains("label  \"Music: Off\"", Host.Screen());
		Assert.False(sounds.mus_on);
		Assert.Equal(0, PlayerPrefs.GetInt("mus_on", 1));
		Assert.False(sounds.w.smusic_menu.isPlaying);
		Press("Music: Off");
		Assert.NotNull(game.Button("Music: On"));
		Assert.Equal(1, PlayerPrefs.GetInt("mus_on", 0));
		Assert.True(sounds.w.smusic_menu.isPlaying);

		Press("Reset progress");
		Assert.Contains("dialog \"All your progress will be lost. Do you want to reset the game?\"", Host.Screen());
		// Answer 1 keeps the progress, and the saved files still hold it.
		game.Input("answer 1\nwait 2");
		info_room.init_rooms();                              // what the saved files hold
		Assert.True(info_room.lv_info(-1, 0).is_completed);
		Press("Reset progress");
		game.Input("answer 0\nwait 2");
		Assert.False(info_room.lv_info(-1, 0).is_completed);
		info_room.init_rooms();
		Assert.False(info_room.lv_info(-1, 0).is_completed);
		Assert.False(info_room.lv_info(-1, 1).is_opened);

		Press("Credits");
		Assert.True(nfc_credits.w && !nfc_options.w);
		Press("Back");
		Assert.NotNull(game.Button("Reset progress"));
		Press("Back");
		Assert.NotNull(game.Button("Play"));
		Assert.False(nfc_options.w);
	}

	// G2: five seconds on the top-left spot toggle the level-open cheat, its label and the fps display.
	[Fact]
	public void G2_CheatSpotTogglesLevelOpen()
	{
		StartMenu();
		Press("Help & Options");
		// A drag from the spot to itself holds it for 160 frames, just over five seconds at the 30
		// fps the display shows.
		game.Input("drag " + cheat + " " + cheat + " 160");
		game.Input("wait 35");
		Assert.True(world.is_cheat_levelopen);
		string screen = Host.Screen();
		Assert.Contains("label  \"Cheat mode\"", screen);
		Assert.Contains("label  \"30 fps\"", screen);

		// A second hold turns the cheat off again and removes the fps display.
		game.Input("drag " + cheat + " " + cheat + " 160");
		Assert.False(world.is_cheat_levelopen);
		Assert.False(fps_show.w);
		Assert.DoesNotContain("Cheat mode", Host.Screen());
	}

	// G3: the publisher and studio links, each clicked while it scrolls by; back to the options.
	[Fact]
	public void G3_CreditsLinksOpenTheirAddresses()
	{
		StartMenu();
		Press("Help & Options");
		Press("Credits");
		foreach (string link in new[] { "from G5 at www.G5.example", "dortador.example" })
		{
			gbutton b = null;
			// The loop waits at most 1800 frames, about a minute at 30 fps. It looks the button up
			// again each frame, since the list scrolls, and stops once the link is active and its
			// label is on screen.
			for (int i = 0; i < 1800 && !(b && b.b_active && Host.Screen().Contains("label  \"" + link + "\"")); i++)
			{
				game.Input("wait 1");
				b = game.Button(link);
			}
			game.Click(b);
		}
		// Addresses are recorded in click order.
		Assert.Equal(new[] { "http://www.publisher.example", "http://studio.example" }, Player.openedUrls);
		Press("Back");
		Assert.True(nfc_options.w && !nfc_credits.w);
	}

	// G4: the free room open, the next locked; swiping both ways; the locked room stays, the open one opens its
	// level select; back (twice) to the start menu.
	[Fact]
	public void G4_RoomSelect()
	{
		FreeStartPlayed();
		StartMenu();
		Press("Play");
		Assert.True(room_select.w);
		string screen = Host.Screen();
		Assert.Contains("label  \"Porridge\"", screen);
		Assert.Contains("label  \"Open\"", screen);
		Assert.DoesNotContain("atlas  lock", screen);
		Assert.Equal(new[] { true, false, false, false, false }, RoomsOpen());

		// A right-to-left swipe goes to the next room. Room select index 1 is world room 0, one
		// less, since the free room is -1.
		game.Input("drag 500 480 140 480\nwait 60");
		Assert.Equal(1, room_select.r_num);
		Assert.Equal(0, world.w.room);
		screen = Host.Screen();
		Assert.Contains("label  \"Cakes\"", screen);
		Assert.Contains("atlas  lock", screen);
		// A click on a locked room does nothing.
		game.Input("click " + roomCentre + "\nwait 60");
		Assert.True(room_select.w && !level_select.is_show);

		game.Input("drag 140 480 500 480\nwait 60");
		Assert.Equal(0, room_select.r_num);
		Assert.Equal(-1, world.w.room);
		game.Input("click " + roomCentre);
		// This is checked before the wait, because the sound starts on the click.
		Assert.True(sounds.w.sroom_sel.isPlaying);
		game.Input("wait 60");
		Assert.True(level_select.is_show && !room_select.w);
		// The free room has six levels.
		Assert.Equal(6, LevelButtons().Count);

		Press("Back");
		Assert.True(room_select.w && !level_select.is_show);
		Press("Back");
		Assert.False(room_select.w);
		Assert.NotNull(game.Button("Play"));
	}

	// G5: the free room's levels from saved progress: the first done with two candies, the second open, the rest
	// locked; a locked one does nothing, the open one loads.
	[Fact]
	public void G5_LevelSelect()
	{
		FreeStartPlayed();
		StartMenu();
		Complete(-1, 0, 2);
		// Restarting makes the level select build from saved data, not from what is in memory.
		Restart();
		Press("Play");
		game.Input("click " + roomCentre + "\nwait 60");
		List<gbutton> lv = LevelButtons();
		// Level 1 is done and level 2 opened by it, so only the first two are active.
		Assert.Equal(new[] { true, true, false, false, false, false }, lv.Select(b => b.b_active));
		Assert.Equal(new[] { false, false, true, true, true, true }, lv.Select(b => b.bcn_tp == bcn_type.llock));
		Assert.Equal(new[] { 2, 0 }, lv.Take(2).Select(Candies));
		string screen = Host.Screen();
		Assert.Contains("label  \"1\"", screen);
		Assert.Contains("label  \"2\"", screen);
		Assert.DoesNotContain("label  \"3\"", screen);

		game.Click(lv[2]);
		game.Input("wait 10");
		Assert.True(level_select.is_show);
		// A locked level loads no file.
		Assert.Null(files.level_path);

		game.Click(lv[1]);
		game.Input("wait 2");
		Assert.False(level_select.is_show);
		Assert.Equal(1, world.w.level);
		Assert.StartsWith("Levels/room_1/Level_102", files.level_path);
		Assert.Contains("Levels/room_1/Level_102", game.log.ToString());
	}

	// G13: the menu music loops on the menus, the level music in the level (as the screen dump tells); sounds
	// pause with the pause menu and go on after it.
	[Fact]
	public void G13_SoundsFollowTheScreens()
	{
		StartMenu();
		sounds s = sounds.w;
		// All of these loop sounds must have loop set, or a counted sound would stop by itself.
		Assert.True(new[] { s.smusic_menu, s.smusic_0, s.scan_rotation, s.selcity_clock, s.selcity_work, s.sspike_rotation, s.stimer }.All(a => a.loop));
		Assert.Equal(0.7f, s.selcity_work.volume);
		Assert.Contains("sounds playing: smusic_menu\n", Host.Screen());

		Press("Play");                                       // the free start: the clip, skipped, then the first level
		game.Input("key Escape\nwait 30");
		if (world.w.is_helpmode) game.Input("key Escape\nwait 30");    // its tutorial, if it has one, ended too
		Assert.Equal(world_cond.play, world.w.cond);
		string playing = Host.Screen().Split('\n').Single(l => l.Contains("sounds playing:"));
		Assert.Contains("smusic_0", playing);
		Assert.DoesNotContain("smusic_menu", playing);

		// A loop sound is running, so the pause has something to stop.
		sounds.inc_loop(l_snd.ls_timer);
		game.Input("key Escape\nwait 2");
		Assert.True(menus.is_show && sounds.is_paused);
		Assert.False(s.stimer.isPlaying);
		game.Input("key Escape\nwait 2");
		Assert.True(!menus.is_show && !sounds.is_paused);
		Assert.True(s.stimer.isPlaying);
	}

	// ---- the rules they rest on ----

	// The sound and music settings saved by the options are read at the start.
	[Fact]
	public void SavedSettingsReadAtStart()
	{
		PlayerPrefs.SetInt("snd_on", 0);
		PlayerPrefs.SetInt("mus_on", 0);
		StartMenu();
		Assert.False(sounds.snd_on || sounds.mus_on);
		Assert.False(sounds.w.smusic_menu.isPlaying);
		Press("Help & Options");
		Assert.False(sounds.w.sbutton.isPlaying);
		Assert.NotNull(game.Button("Sound: Off"));
		Assert.NotNull(game.Button("Music: Off"));
	}

	// Loop sounds: counted, started by the first and stopped by the last; paused with the rest, resumed if still
	// counted; stop_all stops every sound and forgets the counts; nothing plays while the sound is off.
	[Fact]
	public void LoopSoundsCountPauseAndStop()
	{
		StartMenu();
		sounds s = sounds.w;
		// The timer is counted twice and the can once. After one decrement each, the timer still
		// counts 1 and plays, while the can's count reaches 0 and stops it.
		sounds.inc_loop(l_snd.ls_timer);
		sounds.inc_loop(l_snd.ls_timer);
		sounds.inc_loop(l_snd.ls_can_rotation);
		sounds.dec_loop(l_snd.ls_timer);
		Assert.True(s.stimer.isPlaying && s.scan_rotation.isPlaying);
		sounds.dec_loop(l_snd.ls_can_rotation);
		Assert.False(s.scan_rotation.isPlaying);

		sounds.play(snd.scoin_get0);
		sounds.pause_snds(true);
		Assert.False(s.stimer.isPlaying || s.scoin_get0.isPlaying);
		sounds.inc_loop(l_snd.ls_elcity_work);              // not started while paused
		Assert.False(s.selcity_work.isPlaying);
		sounds.pause_snds(false);
		Assert.True(s.stimer.isPlaying && s.selcity_work.isPlaying);
		// A one-shot sound is not resumed after the pause.
		Assert.False(s.scoin_get0.isPlaying);

		sounds.stop_all();
		Assert.False(s.stimer.isPlaying || s.selcity_work.isPlaying);
		Assert.True(s.lp_snds.All(n => n == 0));

		sounds.snd_on = false;
		sounds.play(snd.scoin_get0);
		sounds.inc_loop(l_snd.ls_timer);
		Assert.False(s.scoin_get0.isPlaying || s.stimer.isPlaying);
	}

	// Which levels of a room open: the first and those that completed levels opened; the locked ones are shown
	// locked and do nothing, unless the cheat is on or, in the free game, they lead to the upsell.
	[Theory]
	[InlineData(true, false, new[] { 4, 5, 6 })]
	[InlineData(true, true, null)]
	[InlineData(false, false, null)]
	public void LevelsOpenAfterCompletedOnes(bool bought, bool cheat, int[] active)
	{
		// The purchase is read at start, so it is saved before the game starts.
		if (bought) BoughtHere();
		StartMenu();
		Assert.Equal(!bought, world.is_freemium);
		Complete(0, 4, 3);
		Complete(0, 5, 1);
		world.is_cheat_levelopen = cheat;
		world.w.SetRoom(0);
		menus.make_levelselect();
		// One frame lets the level select build its buttons.
		game.Input("wait 1");

		List<gbutton> lv = LevelButtons();
		Assert.Equal(Enumerable.Range(4, 16), lv.Select(b => b.b_tag));    // room 1's first four are the free room's
		// Levels 4 and 5 are done and 5 opened 6, so only tags above 6 are shown locked.
		Assert.Equal(lv.Select(b => b.b_tag > 6), lv.Select(b => b.bcn_tp == bcn_type.llock));
		// These are the candies saved by the two Complete calls: 3 for level 4, 1 for level 5,
		// none for level 6.
		Assert.Equal(new[] { 3, 1, 0 }, lv.Take(3).Select(Candies));
		// Null means all 16 are active, with the cheat on or, when free, because locked levels
		// lead to the upsell.
		Assert.Equal(active ?? Enumerable.Range(4, 16).ToArray(), lv.Where(b => b.b_active).Select(b => b.b_tag));
	}

	// Which rooms open: free, the free room, and every room once the last free level is done; bought, room 1 and
	// the free room, then room 2 at 54 candies and room 3 at 108, or all with the cheat; the new room never.
	[Fact]
	public void RoomsOpenByFreeLevelsOrCandies()
	{
		FreeStartPlayed();
		StartMenu();
		Press("Play");
		Assert.Equal(new[] { true, false, false, false, false }, RoomsOpen());
		// Level max_freelevel - 1 is the last free one. Completing it opens rooms 1 to 3.
		Complete(-1, world.max_freelevel - 1, 1);
		Press("Back");
		Press("Play");                                       // the free levels done: room 1's levels
		Assert.True(level_select.is_show && world.w.room == 0);
		Press("Back");
		Assert.Equal(new[] { true, true, true, true, false }, RoomsOpen());

		info_room.clear_rooms();
		BoughtHere();
		Restart();
		Press("Play");
		Assert.Equal(new[] { true, true, false, false, false }, RoomsOpen());
		// The room needs all stars of room 0: 18 levels times 3 stars is 54.
		Assert.Equal("0 / 54", room_select.w.galaxys[2].lb_coins.stext);
		// Exactly the 54 needed, so room 2 opens at the threshold.
		for (int lv = 0; lv < 18; lv++) info_room.lv_info(0, lv).star_cnt = 3;
		Press("Back");
		Press("Play");
		Assert.Equal(new[] { true, true, true, false, false }, RoomsOpen());
		Assert.Equal("54 / 108", room_select.w.galaxys[3].lb_coins.stext);
		for (int lv = 0; lv < 18; lv++) info_room.lv_info(1, lv).star_cnt = 3;
		Press("Back");
		Press("Play");
		Assert.Equal(new[] { true, true, true, true, false }, RoomsOpen());

		// With progress cleared, the cheat alone opens every room but the new one.
		info_room.clear_rooms();
		world.is_cheat_levelopen = true;
		Press("Back");
		Press("Play");
		Assert.Equal(new[] { true, true, true, true, false }, RoomsOpen());
	}
}
