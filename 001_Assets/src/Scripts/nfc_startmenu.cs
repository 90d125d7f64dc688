/*
 * Builds and runs the start menu. The static create() makes a GameObject under the GUI root and
 * keeps its component in the static w. init() then lays out a background, a logo and a vertical
 * stack of buttons whose heights come from a running topy value. A store action goes through
 * delegate_upsellpress, which starts a buy or restore request with delegate_purrpurr as its
 * callback; on success that callback saves the unlock in PlayerPrefs and rebuilds the menu with
 * clear() then create(). Static flags carry state between these callbacks and Update, which counts
 * is_fbfirstpost down to call post_to_facebook.
 */
using UnityEngine;

public class nfc_startmenu : MonoBehaviour
{
	/// <summary>
	/// Frame countdown, 0 meaning idle. delegate_fbfirstconn sets it to 12, and Update calls
	/// post_to_facebook on the frame it drops from 1 to 0.
	/// </summary>
	public static int is_fbfirstpost = 0;
	/// <summary>
	/// delegate_upsellpress only handles a press while this is true, and it resets it to false on
	/// entry, so one shown upsell screen yields at most one action.
	/// </summary>
	public static bool is_unlock = false;
	/// <summary>
	/// While true, delegate_purrpurr shows neither the success nor the failure alert; that callback
	/// resets it to false on each path out.
	/// </summary>
	public static bool is_silent_purchase = false;
	public static bool is_upsell_ready = false;
	
	public static int m_UIMoreGames = 0;
	public static int m_UIButtonEvents = 0;
	public static bool is_xpromoafterUpsell = false;
	/// <summary>
	/// True after the "unlock" (restore) button or after a successful result that came back as
	/// Duplication; any other upsell button sets it false.
	/// </summary>
	public static bool is_alreadypaid = false;
	public static bool is_showmgUI = false;
	
	public atlas al_backg;
	/// <summary>
	/// Spinner shown while a store request is pending. If it exists after delegate_upsellpress, the
	/// buttons stay locked until unlock_buttons destroys it.
	/// </summary>
	public atlas al_workround;

	public gbutton gb_play;
	public gbutton gb_unlock;
	public gbutton gb_opt;
	public gbutton gb_exit;
	public gbutton gb_aboutUS;
	public gbutton gb_share;



	/// <summary>
	/// The single live menu, or null. The static store callbacks test it before touching UI because
	/// their results can arrive when no menu exists.
	/// </summary>
	public static nfc_startmenu w = null;

	/// <summary>
	/// Needs control.w to exist, since the menu is parented to its gui_place; init runs at once, so
	/// the buttons exist when create returns.
	/// </summary>
	public static void create()
	{
		GameObject o = new GameObject();
		o.name = "nfc_startmenu";
		o.transform.parent = control.w.gui_place;
		o.transform.localPosition = new Vector3(0f,0f,0f);
		w = o.AddComponent<nfc_startmenu>();
		w.init();
	}

	/// <summary>
	/// Each button is made with control.w.gui_place as its parent argument rather than this
	/// transform, so each is removed through gbutton.remove_button before the menu object is
	/// destroyed. gb_play and gb_opt are removed unconditionally because init always makes them;
	/// the others exist only in some builds.
	/// </summary>
	public static void clear()
	{
		if (w) {
			Debug.Log("CLEARING START MENU");
			gbutton.remove_button(w.gb_play);
			if (w.gb_unlock)
				gbutton.remove_button(w.gb_unlock);
			gbutton.remove_button(w.gb_opt);
			if (w.gb_exit)
				gbutton.remove_button(w.gb_exit);
			if (w.gb_aboutUS)
				gbutton.remove_button(w.gb_aboutUS);
			show_glogo.clear();
			Destroy(w.gameObject);
		}
	}
	
	public static bool touch_behaviour()
	{
		if (!w)
			return false;
		
		if (control.tcount() != 0) {
			int t = control.ttouch(0);
		}
		return false;
	}

	void init()
	{
		is_xpromoafterUpsell = false;

		// Cheat builds add a label with the build date and number.
		if (world.is_cheat_levelopen) {
			level_num l = level_num.create();
			l.lvt_l.SetText("Build version");
			l.lv_l.SetText((world.build_date + " v" + world.build_andr_num));
			l.transform.localPosition = new Vector3(0f, -13.4f/world.xscl, 60f);
			l.dt1_stay = 12f;
		}

		al_backg = atlas.create_single(transform, texpack.tu_byname("smenu_back"));
		al_backg.SetOpaqueShader();
		al_backg.transform.position = new Vector3(0f, 0f, 1.3f);

		// On these two Windows runtime platforms, side panels are added at x = ±(1.875 + 80/3) ≈
		// ±28.54, anchored left and right respectively, behind the background's children at z -18.
		if (Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM) {
			float osxk = 1.875f;
			atlas ms_l = atlas.create_single(al_backg.transform, texpack.tu_byname("macbg_l"));
			ms_l.SetAnchor(new Vector2(0f, 0.5f));
			ms_l.transform.position = new Vector3(-osxk - 80f/3f, 0f, -18f);
			atlas ms_r = atlas.create_single(al_backg.transform, texpack.tu_byname("macbg_r"));
			ms_r.SetAnchor(new Vector2(1f, 0.5f));
			ms_r.transform.position = new Vector3(osxk + 80f/3f, 0f, -18f);
		}


		show_glogo.create();
		
		// Layout cursor: each stacked button sits at topy, and topy then falls by that button's
		// atlas height plus spc. A button 3 units high with spc 0.39 puts the next one 3.39 lower.
		float topy = 18.3f;
		float midx = -10f;
		
		float spc = 0.39f;
		
		// These two store builds use spacing 0.7 and, further down, also skip the exit and
		// other-games buttons.
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.YandexStore || PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.NokiaXStore)
		{
			spc = 0.7f;
		}
		else
		{
			spc = 0.39f;
		}
		

		// True in a full (non-freemium) build; when false, an unlock button heads the stack.
		bool fbcnt = !world.is_freemium;	

		// Chinese, Japanese and Korean add a title image and start the stack 3.4 lower, at 14.9
		// instead of 18.3.
		if (world.ln == lang.zh || world.ln == lang.ja || world.ln == lang.ko) {
			atlas asian = atlas.create_single(transform, texpack.tu_byname("asian_" +world.l_str));
			asian.transform.position = new Vector3(0f, 6.8f, -1f);
			topy -= 3.4f;
		}

		if (!fbcnt) {
			gb_unlock = gbutton.make_button(bcn_type.mm_unlock, menu_funcs.mf_unlock, new Vector2(0f,0f), control.w.gui_place, true, true);
			gb_unlock.transform.localPosition = new Vector3(1f*10f, topy, midx);

			// Vertical label offset for the unlock button, lowered to 0.28 or 0.25 for three
			// languages.
			float desy = 0.32f;
			if (world.ln == lang.es)
				desy = 0.28f;
			if (world.ln == lang.fr)
				desy = 0.25f;
			if (world.ln == lang.pt_BR)
				desy = 0.28f;

			gb_unlock.make_label(world.string4key("bt_unlock_game"), desy, -0.15f);
			gb_unlock.make_labelshade(new Vector3(50f, 2f, 54f));
			gb_unlock.make_label_bold();

			
			gb_unlock.make_bll(16);
			world.t2accurate(gb_unlock.transform);
			
			topy -= gb_unlock.atl.asize.y+spc;
		}
		else {
			// Without an unlock button only a fixed 1.4 gap is taken, so play starts at 16.9, or
			// 13.5 with the Asian title.
			topy -= 1.4f;
		}

		gb_play = gbutton.make_button(bcn_type.mm_now, menu_funcs.mf_playgame_shift, new Vector2(0f,0f), control.w.gui_place, true, true);
		gb_play.transform.localPosition = new Vector3(1f*10f, topy, midx);
		gb_play.make_label(world.string4key("bt_play_game"), 0.37f, -0.15f);
		gb_play.make_labelshade(new Vector3(15f, 18f, 63f));
		gb_play.make_label_bold();
		
		gb_play.make_bll(16);
		world.t2accurate(gb_play.transform);
		
		topy -= gb_play.atl.asize.y+spc;
	
		gb_opt = gbutton.make_button(bcn_type.mm_msc, menu_funcs.mf_options, new Vector2(0f,0f), control.w.gui_place, true, true);
		gb_opt.transform.localPosition = new Vector3(1f*10f, topy, midx);
		gb_opt.make_label(world.string4key("bt_help_n_options"), 0.26f, -0.08f);
		gb_opt.make_labelshade(new Vector3(22f, 52f, 59f));
		gb_opt.make_label_bold();
		
		gb_opt.make_bll(16);
		world.t2accurate(gb_opt.transform);
		
		topy -= gb_opt.atl.asize.y+spc;

		if (PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.YandexStore && PluginParameters.pluginParameters.usedStoreName != PluginConstants.StoreNames.NokiaXStore)
		{
			gb_exit = gbutton.make_button(bcn_type.mm_msc, menu_funcs.mf_exit, new Vector2(0f,0f), control.w.gui_place, true, true);
			gb_exit.transform.localPosition = new Vector3(1f*10f, topy, midx);
			gb_exit.make_label(world.string4key("bt_exit"), 0.26f, -0.08f);
			gb_exit.make_labelshade(new Vector3(22f, 52f, 59f));
			gb_exit.make_label_bold();
			
			gb_exit.make_bll(16);
			world.t2accurate(gb_exit.transform);
			
			topy -= gb_exit.atl.asize.y+spc;
			
			gb_aboutUS = gbutton.make_button(bcn_type.mm_text, menu_funcs.mf_aboutUS, new Vector2(0f,0f), control.w.gui_place, true, true);
			// The other-games button is placed at a fixed y of 6.5, not from topy.
			gb_aboutUS.transform.localPosition = new Vector3(10f, 6.5f, midx);
			gb_aboutUS.atl.SetCadr(0f);
			gb_aboutUS.make_label(world.string4key("bt_other_games"));
			gb_aboutUS.make_labelshade(new Vector3(130f, 0f, 8f));
			
			gb_aboutUS.make_bll(16);
			world.t2accurate(gb_aboutUS.transform);
		}

		bg_vol = 1f;

		sounds.play_bg(snd_bg.smusic_menu, 1f);

		Resources.UnloadUnusedAssets();
	}
	
	public float bg_vol;
	
	void Update()
	{
		// In a full build any remaining unlock button is removed here, each frame.
		if (!world.is_freemium && w.gb_unlock != null)
			gbutton.remove_button(w.gb_unlock);

		control.is_idle = false;
		
		if (is_fbfirstpost > 0) {
			is_fbfirstpost--;
			if (is_fbfirstpost == 0) {
				post_to_facebook();
			}
		}
	}
	
	/// <summary>
	/// Only fills the PluginDefine wall fields (name, caption, link, picture, description); nothing
	/// is sent in this method. The device word comes from the texpack flags and stays empty if none
	/// is set; the store wording and link are chosen by checking world.is_android, is_andr_amzn and
	/// is_andr_nook in that order, falling back to the last branch.
	/// </summary>
	public void post_to_facebook()
	{
		string urlOfTheImage = "http://dortador.example/wp-content/themes/dortador/images/GJ_512_" + (texpack.is_iPad?"HD":string.Empty) + ".png";

		string desc = string.Empty;

		PluginDefine.FB_WALL_NAME = "Green Jelly";
		
		PluginDefine.FB_WALL_CAPTION = "I have just started the captivating adventure in the delicious game Green Jelly.";
		
		desc = desc + "Learn more, read reviews and download Green Jelly for ";
		if (texpack.is_iPhone) desc = desc + "iPhone";
		else if (texpack.is_iPad) desc = desc + "iPad";
		else if (texpack.is_android) desc = desc + "android";
		desc = desc + " by ELNOLOR Entertainment on the ";
		if (world.is_android) {
			desc = desc + "Android Market";
			PluginDefine.FB_WALL_LINK = "http://play.google.com/store/apps/details?id=" + world.app_id;
		}
		else if (world.is_andr_amzn) {
			desc = desc + "Amazon AppStore";
			PluginDefine.FB_WALL_LINK = "http://www.amazon.com/gp/mas/dl/android?p=" + world.app_id;
		}
		else if (world.is_andr_nook) {
			desc = desc + "Nook Shop";
			PluginDefine.FB_WALL_LINK = "http://search.barnesandnoble.com/books/e/2940043937360";
		}
		else {
			desc = desc + "AppStore";
			PluginDefine.FB_WALL_LINK = "http://phobos.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=" + world.app_id + "&mt=8";
		}
		desc = desc + ".";
		
		PluginDefine.FB_WALL_PICTURE = urlOfTheImage;
		PluginDefine.FB_WALL_DESCRIPTION = desc;
		
		print("post to wall");
	}
	
	void OnGUI()
	{

	}
	
	/// <summary>
	/// Receives the id of the pressed upsell button: "buy" starts a purchase or, in the
	/// is_andr_nook build, opens the store page; "unlock" starts a restore; "close" only logs.
	/// Without network an alert appears instead. isworking marks requests that show a spinner; when
	/// none is shown, the buttons are enabled again at once.
	/// </summary>
	public static void delegate_upsellpress(string _buttonID)
	{
		if (is_unlock) {
			is_unlock = false;
			is_upsell_ready = false;
			
			bool isworking = false;
			print("apcel skrin butten: " + _buttonID);
			
			bool isin = BaseFunctions.IsNetworkAvailable();
			
			if (_buttonID == "buy") {
				if (isin) {
					print("bue: " + world.app_full_id);
					if (world.is_andr_nook) {
						print("nook store go");
						Application.OpenURL("nookapps://details?ean=2940043937360");
						PluginMessageReciever.s3eDSUtilsGotoNOOKShop("2940043937360");
					} else {
						isworking = true;
						PluginMessageReciever.purchaseItem(world.app_full_id, string.Empty, delegate_purrpurr);
					}
				} else {
					dialog.showAlert("", "dlg_noinet_text", "bt_ok");
				}
			}
			
			if (_buttonID == "unlock") {
				if (isin) {
					if (world.is_android || world.is_andr_amzn) {
						PluginMessageReciever.restoreAllPurchasedItems(delegate_purrpurr);
					} else {
						PluginMessageReciever.restoreTransaction(string.Empty, delegate_purrpurr);
						isworking = true;
					}
				}
				else {
					dialog.showAlert("", "dlg_noinet_text", "bt_ok");
				}
				// Set even when offline and no restore was started.
				is_alreadypaid = true;
			}
			else {
				is_alreadypaid = false;
			}
			if (_buttonID == "close") {
				print("close");
			}
			else {
				is_xpromoafterUpsell = false;
			}
			
			if (isworking && w) {
				// Spinner on layer 12, turned by a rotator at -40.
				w.al_workround = atlas.create(w.transform, new Vector3(10f, 15f, -20f), Resources.Load("tex/gui/working") as Texture2D, 1);
				w.al_workround.gameObject.layer = 12;
				w.al_workround.make_fullatlas();
				rotator r = w.al_workround.gameObject.AddComponent<rotator>();
				r.rvel = -40f;
			}
			
			if (w && !w.al_workround)
				w.unlock_buttons();
		}
	}

	/// <summary>
	/// Result handler for both purchase and restore. Success needs a None or Duplication result, a
	/// freemium build and checkPurchasedItem reporting the full item; then the game is marked full,
	/// room resets to 0, and the unlock is saved. Any other outcome shows a failure alert unless it
	/// was Cancel, silent or already full, then re-enables the buttons.
	/// </summary>
	public static void delegate_purrpurr(SocialTypes.CatchedErrors callback)
	{
		print("back from shop...: " + callback);
		
		bool s_fullpurch = PluginMessageReciever.checkPurchasedItem(world.app_full_id, null);
		
		print("full purchase: " + s_fullpurch);
		
		if (callback == SocialTypes.CatchedErrors.Duplication || callback == SocialTypes.CatchedErrors.None) {
			
			if (world.is_freemium && s_fullpurch)
			{
				print("unlock completion...");
				
				// Duplication means the item was already owned.
				if (callback != SocialTypes.CatchedErrors.None)
					is_alreadypaid = true;
				
				if (!is_silent_purchase)
					dialog.showAlert("dlg_purok_capt", "dlg_purok_text", "bt_ok");
				
				world.is_freemium = false;
				world.w.room = 0;
				
				// The saved device id is the MD5 of world.id_string, stored next to the
				// full_purchased flag.
				string uidp = world.id_string();
				string md = logic.crypt_md5(uidp);
				PlayerPrefs.SetInt("full_purchased", 1);
				PlayerPrefs.SetString("full_purchase_devId", md);
				PlayerPrefs.Save();
				
				if (w != null) {
					// Rebuilding with is_freemium now false lays the menu out without the unlock
					// button.
					clear();
					create();
				}
				
				is_silent_purchase = false;
				return;
			}
		}
		
		if (callback != SocialTypes.CatchedErrors.Cancel && !is_silent_purchase && world.is_freemium)
			dialog.showAlert("dlg_purfail_capt", "dlg_purfail_text", "bt_ok");
		
		if (w) {
			w.unlock_buttons();
		}
		
		is_silent_purchase = false;
	}
	
	/// <summary>
	/// Destroys the spinner and re-enables play, unlock, options and share; exit and other-games
	/// are not touched.
	/// </summary>
	public void unlock_buttons()
	{
		print("unlock_buttons");
		
		if (w.al_workround)
			Destroy(w.al_workround.gameObject);
		w.al_workround = null;
		w.gb_play.make_active(true);
		if (w.gb_unlock)
			w.gb_unlock.make_active(true);
		w.gb_opt.make_active(true);
		if (w.gb_share)
			w.gb_share.make_active(true);
		
	}
	
	// FB INNER
	
	public void fbconn()
	{
	}
	
	public void delegate_fbfirstconn(int result)
	{
		// A result of 1 starts the 12-frame countdown read by Update.
		if (result == 1) { //succ
			print("is_fbfirstpost");
			is_fbfirstpost = 12;
		}
	}
}
