/*
 * Builds the options menu under the GUI root and runs a hidden press-and-hold toggle. create
 * stores the instance in w and calls init. init places the background and logo, then stacks
 * buttons downward from y 18, each one below the last by its atlas height plus y_gap. Mac builds
 * add a windowed button and side panels, and a server-load button appears only when
 * menus.is_loadfromserverbutton is set. Buttons live in static fields so clear can remove
 * whichever exist. While the menu is open, touch_behaviour times a hold near one fixed point and
 * flips the cheat flag after more than 5.1 seconds.
 */
using UnityEngine;

public class nfc_options : MonoBehaviour {
	/// <summary>
	/// Live instance, or null while the menu is closed; touch_behaviour returns false straight away
	/// in that case.
	/// </summary>
	public static nfc_options w;

	// objects
	public atlas al_backg;
	/// <summary>
	/// Static so clear can reach them; clear checks each one first because gb_windowed and gb_load
	/// are created only under some conditions.
	/// </summary>
	public static gbutton opt_snd_check;
	public static gbutton opt_mus_check;
	public static gbutton gb_ach; // achievements
	public static gbutton gb_lead; // leaderboard
	public static gbutton gb_credit;
	public static gbutton gb_windowed;
	public static gbutton opt_reset;
	public static gbutton opt_back;
	public static gbutton gb_load;

	// Use this for initialization
	public static void create() { // создание класса
		GameObject p = new GameObject();
		p.name = "nfc_options";
		p.transform.parent = control.w.gui_place;
		p.transform.localPosition = new Vector3(0, 0, 0);
		w = p.AddComponent<nfc_options>();
		w.init();
	}
	
	public static void clear() { // удаление класса
		if (w) {
			if (opt_snd_check) gbutton.remove_button(opt_snd_check);
			if (opt_mus_check) gbutton.remove_button(opt_mus_check);
			if (gb_ach) gbutton.remove_button(gb_ach);
			if (gb_lead) gbutton.remove_button(gb_lead);
			if (gb_credit) gbutton.remove_button(gb_credit);
			if (gb_windowed) gbutton.remove_button(gb_windowed);
			if (opt_reset) gbutton.remove_button(opt_reset); 
			if (opt_back) gbutton.remove_button(opt_back);
			if (gb_load) gbutton.remove_button(gb_load);

			// The cheat label outlives this menu; only its text is blanked here, and init sets it
			// back to "Cheat mode" when the menu reopens.
			if (world.is_cheat_levelopn_al) world.is_cheat_levelopn_al.SetText("");

			show_glogo.clear();
			Destroy(w.gameObject);
			w = null;
		}
	}

	public static bool touch_behaviour() { // выполнить код если было нажатие на кнопку
		if (w == null) return false;

		// check cheat
		Vector2 ucheat = control.mp - new Vector2(-7.5f, 11.5f);
		// only touch down (and maybe move?)
		if ((control.ml == 2) && (ucheat.magnitude < 2f)) {
			// Time adds up only on calls where control.ml is 2 and the pointer is inside the
			// radius; any other call zeroes it, so the hold must be unbroken.
			world.is_cheat_levelopn_tm += Time.deltaTime;
			// After 5.1 s the timer restarts and the flag flips, so keeping the hold toggles it
			// again every 5.1 s.
			if (world.is_cheat_levelopn_tm > 5.1f) {
				world.is_cheat_levelopn_tm = 0;
				world.is_cheat_levelopen = !world.is_cheat_levelopen;
				// Turning on shows the label and FPS display; turning off removes both, nulling
				// the label so the null checks in init and clear skip it.
				if (world.is_cheat_levelopen) {
					show_cheatmode();
					fps_show.create();
				} else {
					fps_show.delete();
					if (world.is_cheat_levelopn_al) {
						Destroy(world.is_cheat_levelopn_al.gameObject);
						world.is_cheat_levelopn_al = null;
					}
				}
			} 
		} else {
			world.is_cheat_levelopn_tm = 0;
		}


		// Returns false on every path.
		return false;
    }
    
	void init() {
		al_backg = atlas.create_single(transform, texpack.tu_byname("lvl_pack_back"));
		al_backg.SetOpaqueShader();
		// ресайз бедной джипег-картинки
		if (texpack.is_iPh5) al_backg.MulScale(1.109375f);
		else if (texpack.is_android) al_backg.MulScale(0.9375f / world.xscl);
		al_backg.transform.position = new Vector3(0,0, 1.2f);
		
		show_glogo.create();
		if (world.is_cheat_levelopn_al) world.is_cheat_levelopn_al.SetText("Cheat mode");

		// make buttons
		float start_y = 18;
		float center_x = -10;
		float y_step = 3.2f;
		float y_gap = 0.21f;

		// SOUND on/off
		opt_snd_check = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_opt_snd_swp, new Vector2(0,0),
		                                    control.w.gui_place, true, true);
		opt_snd_check.transform.localPosition = new Vector3(10, start_y, center_x);
		opt_snd_check.atl.SetCadr(1); // on anim
		opt_snd_check.make_label(world.string4key("bt_sound") + 
		                         world.string4key(sounds.snd_on ? "bt_on" : "bt_off"), 0.26f, 0.15f);
		opt_snd_check.make_labelshade(new Vector3(7,88,0));
		opt_snd_check.make_bll(10);
		opt_snd_check.make_showfromzero();
		// Example: with a 3-unit-tall button, the next one starts at 18 - 3 - 0.21 = 14.79.
		start_y = start_y - opt_snd_check.atl.asize.y - y_gap;
		
		// music on/off
		opt_mus_check = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_opt_mus_swp, new Vector2(0,0),
		                                    control.w.gui_place, true, true);
		opt_mus_check.transform.localPosition = new Vector3(10, start_y, center_x);
		opt_mus_check.atl.SetCadr(1); // on anim
		opt_mus_check.make_label(world.string4key("bt_music") + 
		                         world.string4key(sounds.mus_on ? "bt_on" : "bt_off"), 0.26f, 0.15f);
		opt_mus_check.make_labelshade(new Vector3(7,88,0));
		opt_mus_check.make_bll(10);
		opt_mus_check.make_showfromzero();
		start_y = start_y - opt_mus_check.atl.asize.y - y_gap;

		// Mac OS specific
		if (world.is_mac) {
			// windowed
			gb_windowed = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_opt_windowed, new Vector2(0,0),
			                                     control.w.gui_place, true, true);
			gb_windowed.transform.localPosition = new Vector3(10, start_y, center_x);
			gb_windowed.atl.SetCadr(1); // on anim
			gb_windowed.make_label("windowed", 0.26f, 0.15f);
			gb_windowed.make_labelshade(new Vector3(7,88,0));
			gb_windowed.make_bll(10);
			gb_windowed.make_showfromzero();
			start_y = start_y - gb_windowed.atl.asize.y - y_gap;

			// Same mirrored side panels as the credits screen, parented to this menu's background.
			float addx = 1.875f;
			atlas at_macbgl = atlas.create_single(al_backg.transform, texpack.tu_byname("macbg_l"));
			at_macbgl.SetAnchor(new Vector2(0f, 0.5f));
			at_macbgl.transform.position = new Vector3(-addx - 26.666666f, 0, -18f);
			atlas at_macbgr = atlas.create_single(al_backg.transform, texpack.tu_byname("macbg_r"));
			at_macbgr.SetAnchor(new Vector2(1, 0.5f));
			at_macbgr.transform.position = new Vector3(addx + 26.666666f, 0, -18f);
		}

		// RESET SAVE
		opt_reset = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_opt_reset, new Vector2(0,0),
		                                    control.w.gui_place, true, true);
		opt_reset.transform.localPosition = new Vector3(10, start_y, center_x);
		opt_reset.atl.SetCadr(0); // on anim
		opt_reset.make_label(world.string4key("bt_reset"), 0.26f, 0.15f);
		opt_reset.make_labelshade(new Vector3(192,110,2));
		opt_reset.make_bll(10);
		opt_reset.make_showfromzero();
		start_y = start_y - opt_reset.atl.asize.y - y_gap;

		// CREDITS
		gb_credit = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_credits, new Vector2(0,0),
		                                    control.w.gui_place, true, true);
		gb_credit.transform.localPosition = new Vector3(10, start_y, center_x);
		gb_credit.make_label(world.string4key("bt_credits"), 0.26f, 0.15f);
		gb_credit.make_labelshade(new Vector3(7,88,0));
		gb_credit.make_bll(10);
		// start_y is not lowered after this button, so the load button below is offset from the
		// credits row.
		gb_credit.make_showfromzero();

		// BACK
		opt_back = gbutton.make_button(bcn_type.prev, menu_funcs.mf_opt_back, new Vector2(1.19f, 0.1f),
		                                   control.w.gui_place, true, true);
		// Set in world space, scaled by world.y2xk and world.xscl, the same spot as the credits
		// back button.
		opt_back.transform.position = new Vector3(-6.1f *world.y2xk, -15f/world.xscl +3f, -20f);
		opt_back.make_uplabel(world.string4key("lb_back"));



		// LOAD FROM SERVER
		if (menus.is_loadfromserverbutton) {
			gb_load = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_opt_loadfromserver, 
			                                           new Vector2(0,0),
			                                           control.w.gui_place, true, true);
			gb_load.transform.localPosition = 
				new Vector3(14, start_y - y_step*4, center_x);
			gb_load.atl.SetCadr(4);
			// Label text reflects files.is_use_ftp at the moment the menu is built.
			gb_load.make_label("Use server: " + (files.is_use_ftp ? "on" : "off"));

		}
	}

	private static void show_cheatmode() {
		// Stored on world rather than on this menu, so it stays after the menu closes until the
		// toggle removes it.
		world.is_cheat_levelopn_al = mlabel.create_label(new Vector2(0f, -8.57f), "Cheat mode", 0.5f);
		world.is_cheat_levelopn_al.SetColor(new Color(1f, 0.99196786f, 0f, 1f));
	}
}
