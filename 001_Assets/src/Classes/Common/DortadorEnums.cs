//This file was generated automatically. Do not modify!

// сгенерированные классы

public enum w_type {
	/// <summary>
	/// Every member has an explicit value, so each name keeps its number if entries are reordered.
	/// none = 0 is also what an unassigned w_type field holds.
	/// </summary>
	none = 0,	character = 1,	block = 2,	wall = 3,	spike = 4,	coin = 5,	finish = 6,	wall_circle = 7,	wall_circle_h = 8,	wall_once = 9,	elcity = 10,	teleport = 11,	batut = 12,	trash_bad = 13,	trash_good = 14,	wall_checker = 15,	elcity_outwall = 16,};

public enum snd {
	/// <summary>
	/// Values run from 0 to 59 without gaps, so s_count = 60 equals the number of real sounds and
	/// can size a per-sound array or bound a loop. A new sound must go before it, and s_count must
	/// then be raised.
	/// </summary>
	sbubble_blow = 0,	sbubble_inflate = 1,	ssurprise = 2,	schaaw = 3,	schew = 4,	shrap = 5,	sdrop = 6,	sfinal = 7,	sflight_airline = 8,	sflight_simple = 9,	spull = 10,	spull1 = 11,	spull2 = 12,	sstart = 13,	stakle_cut = 14,	sflyout = 15,	sdead_by_spin = 16,	sdead_by_clock = 17,	sdead_by_elcity = 18,	snewspaper = 19,	szomboyashik = 20,	swin = 21,	sroom_ch = 22,	sroom_sel = 23,	sbutton = 24,	scount = 25,	scount1 = 26,	scount2 = 27,	shiscore = 28,	sbatut_jump = 29,	scan_hang0 = 30,	scan_hang = 31,	scan_rotation = 32,	scancap_fall = 33,	scoin_get0 = 34,	scoin_get1 = 35,	scoin_get2 = 36,	scoin_proyob = 37,	selcity_clock = 38,	selcity_fade = 39,	selcity_get = 40,	selcity_work = 41,	sgoodtrash_get = 42,	sspike_rotation = 43,	steleport_ation = 44,	steleport_ation1 = 45,	stimer = 46,	sc_jelly_fill = 47,	sc_jelly_out = 48,	sc_refreg_close = 49,	sc_idea = 50,	sc_blink = 51,	sc_mouse_sorrw = 52,	sc_lick = 53,	sc_refreg_open = 54,	sc_thought = 55,	sc_look_up = 56,	sc_jump_down = 57,	sc_surprised = 58,	sc_step = 59,	s_count = 60,};

public enum snd_bg {
	/// <summary>
	/// smusic_off = 0 makes silence the default value of a snd_bg variable.
	/// </summary>
	smusic_off = 0,	smusic_menu = 1,	smusic_0 = 2,	smusic_0a = 3,};

/// <summary>
/// statik = 0 is the state a world_cond field holds until something assigns another one.
/// </summary>
public enum world_cond {
	statik = 0,	
	pre_play = 1,	
	play = 2,	
	pre_restart = 3,	
	pre_final = 4,	
	hiper_play = 5,
};

/// <summary>
/// a_cnt = 20 counts the animations from a_static to a_pulls2 and is not an animation itself. The
/// first five values line up with j_pose.
/// </summary>
public enum cmpr_anim {
	a_static = 0,	
	a_free = 1,	
	a_tensed1 = 2,	
	a_tensed2 = 3,	
	a_tensed3 = 4,	
	a_aim1 = 5,	
	a_flight = 6,	
	a_show = 7,	
	a_batut = 8,	
	a_teleport_in = 9,	
	a_teleport_out = 10,	
	a_elcity_death = 11,	
	a_spike_death = 12,	
	a_candy = 13,	
	a_smile = 14,	
	a_fear = 15,	
	a_hungry = 16,	
	a_spyeyes = 17,	
	a_pulls1 = 18,	
	a_pulls2 = 19,	
	a_cnt = 20,
};

/// <summary>
/// p_static to p_tensed3 carry the same numbers, 0 to 4, as a_static to a_tensed3 in cmpr_anim, so
/// a pose maps to the matching animation by value. p_cnt = 5 counts them.
/// </summary>
public enum j_pose {
	p_static = 0,	
	p_free = 1,	
	p_tensed1 = 2,	
	p_tensed2 = 3,	
	p_tensed3 = 4,	
	p_cnt = 5,
};

/// <summary>
/// ls_cnt = 5 counts the looped sounds numbered 0 to 4 and is not a sound itself.
/// </summary>
public enum l_snd {
	ls_can_rotation = 0,	
	ls_elcity_clock = 1,	
	ls_elcity_work = 2,	
	ls_spike_rotation = 3,	
	ls_timer = 4,	
	ls_cnt = 5,
};

public enum bcn_type {
	next = 0,	
	play = 1,	
	replay = 2,	
	ups = 3,	
	stats = 4,	
	prev = 5,	
	/// <summary>
	/// level0 to level3 are consecutive (6 to 9), so a level index is the value minus level0:
	/// level2 gives 8 - 6 = 2.
	/// </summary>
	level0 = 6,	
	level1 = 7,	
	level2 = 8,	
	level3 = 9,	
	llock = 10,	
	pause_min = 11,	
	play_min = 12,	
	b_revw = 13,	
	mm_text = 14,	
	mm_fbconn = 15,	
	mm_now = 16,	
	mm_unlock = 17,	
	mm_msc = 18,	
	mm_linktype = 19,
};

/// <summary>
/// The numbers run from 0 to 28 without gaps, and unlike snd or cmpr_anim there is no count entry
/// at the end.
/// </summary>
public enum menu_funcs {
	mf_main_menu = 0,	
	mf_restart = 1,	
	mf_selectroom = 2,	
	mf_selroom_back = 3,	
	mf_skip = 4,	
	mf_unlock = 5,	
	mf_playroom = 6,	
	mf_acheivements = 7,	
	mf_lboards = 8,	
	mf_options = 9,	
	mf_exit = 10,	
	mf_level = 11,	
	mf_afterlevel_immed = 12,	
	mf_aboutUS = 13,	
	mf_credits = 14,	
	mf_credits_back = 15,	
	mf_opt_back = 16,	
	mf_opt_loadfromserver = 17,	
	mf_opt_snd_swp = 18,	
	mf_opt_mus_swp = 19,	
	mf_opt_windowed = 20,	
	mf_opt_reset = 21,	
	mf_hiper_replay = 22,	
	mf_dlgbtn = 23,	
	mf_playgame_shift = 24,	
	mf_fbconn = 25,	
	mf_fbpostresult = 26,	
	mf_link_g5 = 27,	
	mf_link_dortador = 28,
};

/// <summary>
/// d_none = 0 means no dialog, which is also the default value of a dlg variable.
/// </summary>
public enum dlg {
	d_none = 0,	
	d_reset = 1,	
	d_rateit = 2,
	d_upsell = 3,
};

/// <summary>
/// ru = 0 makes Russian the default value of a lang variable.
/// </summary>
public enum lang {
	ru = 0,
	en = 1,	
	de = 2,	
	fr = 3,	
	it = 4,	
	es = 5,	
	ja = 6,	
	zh = 7,	
	ko = 8,	
	pt_PT = 9,	
	pt_BR = 10,
};

public enum ach_n {
	/// <summary>
	/// Achievements come in tiers with consecutive numbers: Good, Excellent and Master Jelly are 0,
	/// 1 and 2, and the same three tiers repeat for the drifter set at 3 to 5.
	/// </summary>
	ache_Good_Jelly = 0,	
	ache_Excellent_Jelly = 1,	
	ache_Master_Jelly = 2,	
	ache_Good_Jelly_drifter = 3,	
	ache_Excellent_Jelly_drifter = 4,	
	ache_Master_Jelly_drifter = 5,	
	ache_Trampoline_Fan = 6,	
	ache_Trampoline_Master = 7,	
	ache_Teleportation_Fan = 8,	
	ache_Teleportation_Master = 9,	
	ache_Electroshock_Fan = 10,	
	ache_Electroshock_Addict = 11,	
	ache_Cakes_Levels = 12,	
	ache_Cakes_Candy_Hunt = 13,	
	ache_Chocolate_Levels = 14,	
	ache_Chocolate_Candy_Hunt = 15,	
	ache_Waffles_Levels = 16,	
	ache_Waffles_Candy_Hunt = 17,	
	ache_Looser = 18,	
	ache_Inveterate_Looser = 19,
};

namespace NativeDialogModes{
	/// <summary>
	/// These members have no explicit values, so WEBVIEW_DIALOG_MODE is 0 and
	/// FAST_APP_SWITCH_SHARE_DIALOG is 1. Inserting a member before them shifts these numbers.
	/// </summary>
	public enum eModes{
		WEBVIEW_DIALOG_MODE,//Webview
		FAST_APP_SWITCH_SHARE_DIALOG // Диалог для быстрого перехода
	}
}
