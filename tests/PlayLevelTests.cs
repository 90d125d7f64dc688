using System;
using System.Linq;
using AndroidPlugins;
using GreenJellyRun;
using UnityEngine;
using Xunit;

// G6 play, G7 the in-level menu, G8 after a level, G9 help mode, G10 clips, G14 achievements: each run through
// run/'s scenes as a player gives the input (640x960), then the rules they rest on. The levels share one layout:
// the jelly at (10,10), a wall up right (11.5,11.5) whose swing leads to the candies and the finish, and in most
// a wall up left (8.5,11.5) whose swing leads into a spike or electricity.
public class PlayLevelTests : IDisposable
{
	readonly GameStart game = new GameStart();

	public void Dispose() { game.Dispose(); }

	static readonly Vector2 jelly = new Vector2(10, 10), right = new Vector2(11.5f, 11.5f), left = new Vector2(8.5f, 11.5f);

	// The screen pixel of a point of the level.
	static string At(Vector2 p)
	{
		// WorldToScreen converts through Player.mainCamera, so the level camera is set only for
		// this call and cleared after it.
		Player.mainCamera = camcontrol.gcam;
		Vector2 s = Player.WorldToScreen(p);
		Player.mainCamera = null;
		// Input commands take whole pixels, so the point is rounded.
		return (int)Math.Round(s.x) + " " + (int)Math.Round(s.y);
	}

	// A tentacle shot from the jelly to a wall.
	void Catch(Vector2 wall)
	{
		// The drag starts where the jelly is now, not at its starting point.
		game.Input("drag " + At(trintakle.w.transform.position) + " " + At(wall));
	}

	// A swipe across the tentacle of the jelly hanging under the right wall.
	void Cut()
	{
		// At height 10.3 the swipe runs from x 9.5 to 13.5, across the wall's x of 11.5, so it
		// crosses the tentacle below that wall.
		game.Input("drag " + At(new Vector2(9.5f, 10.3f)) + " " + At(new Vector2(13.5f, 10.3f)));
	}

	void WaitFor(Func<bool> done, int frames = 600)
	{
		// The check runs one frame at a time. On timeout the assertion message carries the screen
		// dump.
		for (int i = 0; i < frames && !done(); i++) game.Input("wait 1");
		Assert.True(done(), "not within " + frames + " frames; the screen:\n" + Host.Screen());
	}

	void Press(string text)
	{
		gbutton b = game.Button(text);
		Assert.True(b != null, "no button \"" + text + "\" on\n" + Host.Screen());
		game.Click(b);
	}

	void StartMenu(RuntimePlatform platform = RuntimePlatform.Android)
	{
		game.Start(platform);
		game.Input("wait 90");
	}

	// The first start of the free game: Play, then the level as below.
	void FreeStart(RuntimePlatform platform = RuntimePlatform.Android)
	{
		StartMenu(platform);
		Press("Play");
		IntoLevel();
	}

	// A level chosen as the level select does (in the free room while the game is free), then as below.
	void PlayLevel(int room, int level)
	{
		nfc_startmenu.clear();
		world.w.SetRoom(room);
		menus.button_call(menu_funcs.mf_level, level);
		IntoLevel();
	}

	// Into the level: the intro clip skipped where it plays, the level's tutorial ended (Escape) where it has one.
	void IntoLevel()
	{
		game.Input("wait 5");
		if (clip_start.w) Press("Skip");
		WaitFor(() => world.w.cond == world_cond.play);
		// Escape ends the tutorial. The second wait then makes sure play goes on without it.
		if (world.w.is_helpmode) game.Input("key Escape");
		WaitFor(() => world.w.cond == world_cond.play && !world.w.is_helpmode);
	}

	// Swing from the right wall to the candies and the finish; the tally counted to its end.
	void Win()
	{
		Catch(right);
		WaitFor(() => afterlevel.w);
		// The tally counts as finished when the play button has become skip and tm_bst0 has run
		// down to zero.
		WaitFor(() => afterlevel.w.gb_play.bcn_func == menu_funcs.mf_skip && afterlevel.w.tm_bst0 <= 0);
	}

	// The full game bought in the store on this device (the test's own purchase, as the store would keep it).
	void Buy()
	{
		// The item is owned in the store before the buy. OK confirms the game's dialog, and answer
		// 0 the native one.
		Device.MarkOwned("GooglePlay", world.app_full_id);
		Press("Unlock full game");
		Press("OK");
		game.Input("wait 3\nanswer 0\nwait 2");
		Assert.False(world.is_freemium);
	}

	// A new process on the same device, with what it saved.
	void Restart(RuntimePlatform platform = RuntimePlatform.Android)
	{
		string data = Player.persistentDataPath;
		GameStart.ResetStatics();
		Player.Reset();
		Player.persistentDataPath = data;
		StartMenu(platform);
	}

	/// <summary>
	/// Destroyed entities test false and are not counted.
	/// </summary>
	static int Count(w_type tp) { return entity.objs.Count(e => e && e.tp == tp); }

	// G6: the first level builds its objects; after a shot at nothing, a tentacle shot from the jelly catches the
	// right wall, the jelly swings through the candies, which fly to the candy panel, and reaches the finish.
	[Fact]
	public void G6_PlayTheFirstLevel()
	{
		FreeStart();
		Assert.Equal("Levels/room_1/Level_101", files.level_path);
		Assert.Equal(new[] { 1, 2, 1, 3, 1 }, new[] { w_type.character, w_type.wall, w_type.elcity, w_type.coin, w_type.finish }.Select(Count));
		string screen = Host.Screen();
		foreach (string a in new[] { "char_atl", "point", "electro_anim_atl", "candy_110x110", "house", "candy_80x80", "pause" })
			Assert.Contains("atlas  " + a, screen);
		Assert.True(trintakle.w.rigidbody.isKinematic);     // it hangs where it is until a tentacle holds

		// The shot at nothing comes first, so the connection count below shows it left no tentacle
		// holding.
		game.Input("drag " + At(jelly) + " " + At(new Vector2(10, 4.4f)) + "\nwait 30");   // a shot at nothing
		Catch(right);
		Assert.Equal(1, trintakle.w.jt_conn_cnt);
		Assert.True(((wall)entity.objs.First(e => e && e.tp == w_type.wall)).jconn);
		Assert.False(trintakle.w.rigidbody.isKinematic);
		WaitFor(() => coin_place.w.ac_cnt == 3);            // the candies flew to the candy panel
		Assert.Equal(3, world.w.coinsn);
		WaitFor(() => world.w.cond == world_cond.pre_final);
		WaitFor(() => afterlevel.w);
		Assert.Contains("finish take", game.log.ToString());
		Assert.DoesNotContain("Exception:", game.log.ToString());
	}

	// G7: pause stops the level and shows play, restart and levels (skip only in the full game); Escape and play
	// close it; restart builds the level anew (after its tutorial, as a level with one restarts); levels goes to
	// the level select.
	[Fact]
	public void G7_InLevelMenu()
	{
		FreeStart();
		Catch(right);
		game.Input("wait 20");
		game.Click(menus.pause_gb);                          // the pause button, top left
		Assert.True(menus.is_show);
		// The pause sets timeScale to 0, which is why the jelly stays put while frames pass.
		Assert.Equal(0, Time.timeScale);
		Vector3 p = trintakle.w.transform.position;
		game.Input("wait 70");
		Assert.Equal(p, trintakle.w.transform.position);     // time stands still
		// Buttons with no text are icons and are dropped before comparing.
		Assert.Equal(new[] { "Levels", "Play", "Restart" }, Host.VisibleButtons().Where(b => b.b_active).Select(Host.ButtonText).Where(t => t != "").OrderBy(t => t));
		game.Input("key Escape\nwait 2");
		Assert.False(menus.is_show);
		Assert.Equal(1, Time.timeScale);
		Assert.NotEqual(p, trintakle.w.transform.position);
		// The menu is opened again so its Play button can be pressed.
		game.Input("key Escape\nwait 70");
		Press("Play");
		Assert.False(menus.is_show);

		trintakle before = trintakle.w;
		Assert.True(world.w.coinsn > 0);
		game.Input("key Escape\nwait 70");
		Press("Restart");                                    // the level again, after its tutorial again
		WaitFor(() => world.w.is_helpmode);
		game.Input("key Escape");
		// The rebuilt level has a new jelly, told apart from the old one by reference.
		WaitFor(() => trintakle.w != before && world.w.cond == world_cond.play && !world.w.is_helpmode);
		Assert.Equal(0, world.w.coinsn);
		Assert.True(trintakle.w.rigidbody.isKinematic);
		Assert.Equal(jelly, (Vector2)trintakle.w.transform.position);

		game.Input("key Escape\nwait 70");
		Press("Levels");
		game.Input("wait 10");
		Assert.True(level_select.is_show);
		Assert.False(trintakle.w);
	}

	// G8: the tally of the first level (level, candies, time, total), its progress saved (candies as stars, time,
	// score, the next level opened), Next to the next level; after a restart of the program the progress is read
	// back, and a better score on the same level is shown as the best score.
	[Fact]
	public void G8_TallyProgressNextAndBestScore()
	{
		FreeStart();
		// The first try is slow, so the replay later can beat its score.
		game.Input("wait 90");                               // a slow first try
		Win();
		world w = world.w;
		int total = w.pts_04;
		// The time points are floor((60 - g_time) * 20). For example, g_time 12.34 gives
		// floor(953.2) = 953 and a total of 1000 + 1500 + 953 = 3453.
		Assert.Equal(new[] { 1000f, 1500f, Mathf.Floor((60 - w.g_time) * 20) }, new[] { w.pts_01, w.pts_02, w.pts_03 });
		Assert.Equal(1000 + 1500 + (int)w.pts_03, total);
		string screen = Host.Screen();
		foreach (string t in new[] { "Level:", "1000", "Candies:", "1500", "Time:", "" + w.pts_03, "Total score", "" + total })
			Assert.Contains("label  \"" + t + "\"", screen);
		Assert.Contains("atlas  candy_154x154", screen);
		Assert.False(w.is_bestscore);
		Assert.Equal(new[] { "Next" }, Host.VisibleButtons().Select(Host.ButtonText));    // the free game: next only
		float time = w.g_time;

		Press("Next");
		// The next level starts with its tutorial file, whose name ends in h.
		WaitFor(() => files.level_path == "Levels/room_1/Level_102h");

		Restart();
		info_level first = info_room.lv_info(-1, 0);
		Assert.True(first.is_completed && info_room.lv_info(-1, 1).is_opened);
		// These are object arrays, so the int, float and int values are compared each as its own
		// type.
		Assert.Equal(new object[] { 3, time, total }, new object[] { first.star_cnt, first.l_time, first.l_score });
		Assert.False(info_room.lv_info(-1, 2).is_opened);

		PlayLevel(-1, 0);                                    // again, faster
		Win();
		Assert.True(world.w.is_bestscore && world.w.pts_04 > total);
		Assert.Contains("atlas  best_score_en", Host.Screen());
		info_room.init_rooms();
		Assert.Equal(world.w.pts_04, info_room.lv_info(-1, 0).l_score);
		Assert.True(info_room.lv_info(-1, 0).l_time < time);
	}

	// G8 and G7 in the full game: after a level restart, levels, next and rooms; skip in the pause menu.
	[Fact]
	public void G8_FullGameButtons()
	{
		StartMenu();
		Buy();
		PlayLevel(0, 6);
		Assert.Equal("Levels/room_1/Level_107", files.level_path);
		game.Input("key Escape\nwait 70");
		Press("Skip");                                       // skipped: done without candies, the next one loads
		WaitFor(() => world.w.level == 7 && world.w.cond == world_cond.play);
		Assert.True(info_room.lv_info(0, 6).is_completed && info_room.lv_info(0, 7).is_opened);
		Assert.Equal(0, info_room.lv_info(0, 6).star_cnt);

		Win();
		Assert.Equal(new[] { "Levels", "Next", "Restart", "Rooms" }, Host.VisibleButtons().Select(Host.ButtonText).OrderBy(t => t));
		Press("Restart");
		WaitFor(() => world.w.cond == world_cond.play);
		Assert.Equal("Levels/room_1/Level_108", files.level_path);
		Win();
		Press("Levels");
		game.Input("wait 10");
		Assert.True(level_select.is_show && world.w.room == 0);
		// Tag 7 is the eighth level, the file Level_108.
		game.Click(gbutton.buttons.First(b => b && b.bcn_func == menu_funcs.mf_level && b.b_tag == 7));
		WaitFor(() => world.w.cond == world_cond.play);
		Assert.Equal("Levels/room_1/Level_108", files.level_path);
		Win();
		Press("Rooms");
		game.Input("wait 10");
		Assert.True(room_select.w);
		Assert.False(level_select.is_show);
	}

	// G8: the last free level asks to rate the game; the answer is kept, and Next goes on to the rooms.
	[Fact]
	public void G8_RateQuestionAfterTheLastFreeLevel()
	{
		StartMenu();
		// The last free level is kept in room_3 as Level_301.
		PlayLevel(-1, world.max_freelevel - 1);
		Assert.Equal("Levels/room_3/Level_301", files.level_path);
		Win();
		Assert.Equal(dlg.d_rateit, dialog.current());
		Press("OK");
		game.Input("wait 2");
		Assert.Null(dialog.w);
		Assert.Equal(1, PlayerPrefs.GetInt("is_rated", 0));
		Assert.Equal(new[] { "market://details?id=" + BaseFunctions.GetBundleName() }, Player.openedUrls);
		Press("Next");
		game.Input("wait 10");
		Assert.True(room_select.w);
	}

	// G9: the first level's tutorial: the finger shows how to catch the walls with the training art, then the
	// level itself begins.
	[Fact]
	public void G9_TutorialEndsIntoTheLevel()
	{
		StartMenu();
		Press("Play");
		Press("Skip");
		WaitFor(() => world.w.is_helpmode);
		Assert.Equal("Levels/room_1/Level_101h", files.level_path);
		Assert.NotNull(game.Button("Play"));
		WaitFor(() => trintakle.w.jt_conn_cnt > 0);         // the finger's tentacle holds a wall
		string screen = Host.Screen();
		foreach (string a in new[] { "char_atl_training", "point_training", "house_training", "pointer" })
			Assert.Contains("atlas  " + a, screen);
		WaitFor(() => !world.w.is_helpmode && world.w.cond == world_cond.play);
		Assert.Contains("finish helper", game.log.ToString());
		Assert.Equal("Levels/room_1/Level_101", files.level_path);
		Assert.False(help_sym.w);
		screen = Host.Screen();
		Assert.Contains("atlas  char_atl ", screen);
		Assert.DoesNotContain("_training", screen);
	}

	// G10: the intro clip before the first level, played to its end or skipped; not again the second time.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void G10_IntroClip(bool skip)
	{
		StartMenu();
		Press("Play");
		game.Input("wait 5");
		Assert.True(clip_start.w);
		Assert.Contains("atlas  background_1", Host.Screen());
		if (skip) Press("Skip");
		WaitFor(() => files.level_path != null, 900);
		Assert.False(clip_start.w);
		Assert.Equal("Levels/room_1/Level_101h", files.level_path);

		PlayLevel(-1, 0);
		Assert.False(clip_start.w);
		// Splitting on the text gives one more piece than it has occurrences, so the clip started
		// exactly once.
		Assert.Equal(1, game.log.ToString().Split("start clip_start").Length - 1);
	}

	// G10: the final clip after the last level of the last room, and only there.
	[Fact]
	public void G10_FinalClipAfterTheLastLevel()
	{
		StartMenu();
		Buy();
		PlayLevel(2, 18);
		Win();
		Assert.False(clip_final.w);
		PlayLevel(2, 19);
		Assert.Equal("Levels/room_3/Level_320", files.level_path);
		Catch(right);
		WaitFor(() => clip_final.w && clip_final.w.cr == 1);   // the jelly fills the screen
		Assert.Contains("atlas  green_final", Host.Screen());
		// The clip must end within 150 frames of filling the screen.
		WaitFor(() => !clip_final.w, 150);
		Assert.True(afterlevel.w);
	}

	// G14: two electric shocks on the first level: counted in PlayerPrefs and the 50th reported through Social
	// where the platform has Game Center (the first report signs in); nothing on Android.
	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, true)]
	[InlineData(RuntimePlatform.Android, false)]
	public void G14_Achievements(RuntimePlatform platform, bool counted)
	{
		// The count starts one below 50, so the first shock reaches 50. Where it is counted,
		// Fan_cnt then stays at 50, Fan is 1 and Addict_cnt counts both shocks.
		PlayerPrefs.SetInt("ache_Electroshock_Fan_cnt", 49);
		FreeStart(platform);
		for (int i = 0; i < 2; i++)
		{
			trintakle t = trintakle.w;
			Catch(left);
			WaitFor(() => !t.is_alive);
			WaitFor(() => trintakle.w != t && world.w.cond == world_cond.play);
		}
		// One report, made by the shock that reached 50.
		Assert.Equal(counted ? new[] { "grp.com.norralia.grnjl.mac.Electroshock_Fan" } : new string[0], Player.socialReports.Select(r => r.Key));
		Assert.Equal(counted ? new[] { 50, 1, 2 } : new[] { 49, 0, 0 },
			new[] { "ache_Electroshock_Fan_cnt", "ache_Electroshock_Fan", "ache_Electroshock_Addict_cnt" }.Select(k => PlayerPrefs.GetInt(k, 0)));
	}

	// ---- the rules they rest on ----

	// A win saves the level where freemium_rl keeps it and opens the next: the next free level while free (the
	// last free one opens none), the next in the room when bought (the room's last opens none).
	[Theory]
	[InlineData(false, -1, 3, "Levels/room_1/Level_104", 0, 3, 1, 0)]
	[InlineData(false, -1, 4, "Levels/room_2/Level_201", 1, 0, 2, 0)]
	[InlineData(false, -1, 5, "Levels/room_3/Level_301", 2, 0, -1, -1)]
	[InlineData(true, 0, 6, "Levels/room_1/Level_107", 0, 6, 0, 7)]
	[InlineData(true, 1, 19, "Levels/room_2/Level_220", 1, 19, -1, -1)]
	public void WinSavesAndOpens(bool bought, int room, int level, string file, int savedRoom, int savedLevel, int openRoom, int openLevel)
	{
		// Free levels are kept in the real rooms. For example, free level 3 is saved as room 0,
		// level 3 (Level_104) and opens free level 4, saved as room 1, level 0 (Level_201).
		StartMenu();
		if (bought) Buy();
		PlayLevel(room, level);
		Assert.Equal(file, files.level_path);
		Assert.False(info_room.lv_info(savedRoom, savedLevel).is_completed);
		Win();
		info_room.init_rooms();                              // what the files hold
		info_level saved = info_room.lv_info(savedRoom, savedLevel);
		Assert.True(saved.is_completed);
		Assert.Equal(new object[] { world.w.coinsn, world.w.g_time, world.w.pts_04 }, new object[] { saved.star_cnt, saved.l_time, saved.l_score });
		// The won level itself counts as opened, so 2 means exactly one more level was opened and
		// 1 means none.
		int opened = Enumerable.Range(0, world.max_room).Sum(r => Enumerable.Range(0, world.max_level).Count(l => info_room.lv_info(r, l).is_opened));
		Assert.Equal(openRoom < 0 ? 1 : 2, opened);
		if (openRoom >= 0) Assert.True(info_room.lv_info(openRoom, openLevel).is_opened);
	}

	// A spike, electricity or the electric clock kills: the jelly dies where it is, and the level is built anew
	// with its candies back.
	[Theory]
	[InlineData(0, w_type.elcity, "Levels/room_1/Level_101")]
	[InlineData(1, w_type.spike, "Levels/room_1/Level_102")]
	[InlineData(3, w_type.elcity, "Levels/room_1/Level_104")]
	public void DeathRestartsTheLevel(int level, w_type killer, string file)
	{
		StartMenu();
		PlayLevel(-1, level);
		Assert.Equal(file, files.level_path);
		// Exactly one killer, the one the left wall's swing leads into.
		Assert.Equal(1, Count(killer));
		int candies = Count(w_type.coin);
		trintakle t = trintakle.w;
		Catch(left);
		WaitFor(() => !t.is_alive);
		Assert.Equal(world_cond.pre_restart, world.w.cond);
		Assert.Equal(1, camcontrol.focus_on);                // the camera closes in on it
		WaitFor(() => trintakle.w != t && world.w.cond == world_cond.play);
		Assert.Equal(file, files.level_path);
		Assert.Equal(candies, Count(w_type.coin));
		Assert.Equal(0, world.w.coinsn);
		Assert.Equal(jelly, (Vector2)trintakle.w.transform.position);
		Assert.False(afterlevel.w);
	}

	// The slingshot: a tentacle pulled from the hanging jelly and held stretches, and its release throws the jelly
	// away from the pull; a pull let go at once has not stretched and throws nothing.
	[Theory]
	[InlineData(8, false)]
	[InlineData(60, true)]
	public void HeldPullThrowsTheJelly(int frames, bool thrown)
	{
		StartMenu();
		PlayLevel(-1, 2);
		Catch(right);
		game.Input("wait 90");
		Vector2 p = trintakle.w.transform.position;
		// The drag pulls 6 units straight down from the hanging jelly. Over 8 frames it is let go
		// at once; over 60 it is held.
		game.Input("drag " + At(p) + " " + At(p + new Vector2(0, -6)) + " " + frames + "\nwait 10");
		Assert.Equal(thrown, trintakle.w.jump_vel.y > 0);
		// A throw must carry the jelly more than 3 units above where it hung.
		Assert.Equal(thrown, trintakle.w.transform.position.y > p.y + 3);
	}

	// A teleport and a trampoline on the way: cut from the wall it swings on (a swipe across its tentacle), the
	// jelly falls through the teleport and out of its pair above the finish, or bounces off the trampoline to it.
	[Theory]
	[InlineData(w_type.teleport, -1, 2, "Levels/room_1/Level_103")]
	[InlineData(w_type.batut, 0, 5, "Levels/room_1/Level_106")]
	public void CutFallsThroughATeleportOrOffATrampoline(w_type through, int room, int level, string file)
	{
		StartMenu();
		if (room >= 0) Buy();
		PlayLevel(room, level);
		Assert.Equal(file, files.level_path);
		Catch(right);
		game.Input("wait 90");
		Assert.Equal(world_cond.play, world.w.cond);         // the swing alone does not reach the finish
		Cut();
		Assert.Equal(0, trintakle.w.jt_conn_cnt);
		if (through == w_type.teleport)
			WaitFor(() => trintakle.w.is_hidden);            // inside the teleport
		else
			WaitFor(() => trintakle.w.jbody.c_anm == cmpr_anim.a_batut);
		WaitFor(() => world.w.cond == world_cond.pre_final);
	}

	// Where the jelly's path crosses a trampoline or an electric line, also when the path is vertical; a point
	// set's bounds as a rectangle.
	[Fact]
	public void CrossingPointAndBounds()
	{
		// The horizontal line y = 2 meets the vertical line x = 1 at (1, 2).
		Assert.Equal(new Vector2(1, 2), logic.intersect_pos(new Vector2(0, 2), new Vector2(4, 2), new Vector2(1, 5), new Vector2(1, -1)));
		Rect r = logic.lrbt(new[] { new Vector2(2, 3), new Vector2(5, 7) });
		// Points (2,3) and (5,7) give x 2, y 3, width 5 - 2 = 3 and height 7 - 3 = 4.
		Assert.Equal(new[] { 2f, 3f, 3f, 4f }, new[] { r.x, r.y, r.width, r.height });
	}
}
