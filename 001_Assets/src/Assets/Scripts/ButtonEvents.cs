using UnityEngine;

// what the menu buttons hand over: native questions, the other-games link, the upsell and the rate question
public static class ButtonEvents {
	public static string url_othergames="http://studio.example";

	// Exit: the native question, quit on OK
	public static void InitExit() {
		BaseFunctions.ShowDialog(world.string4key("dlg_exit_capt"), world.string4key("dlg_exit_text"), world.string4key("bt_ok"), world.string4key("bt_cancel"), control.delegate_leave);
	}

	// Other games
	public static void initAboutUS() {
		Application.OpenURL(url_othergames);
	}

	// Unlock: the upsell (dialog.make_choice answers it); OK buys the full game in the store, Cancel closes, Restore restores a purchase
	public static void InitPurchase() {
		nfc_startmenu.is_unlock=true;
		nfc_startmenu.is_upsell_ready=true;
		dialog.create(dlg.d_upsell, world.string4key("bt_ok"), world.string4key("bt_cancel"), world.string4key("bt_restore"));
	}

	// the upsell that the game sends when a free player reaches a level of the full game
	public static void InitPurchSent() {
		InitPurchase();
	}

	// the rate question after a room's last level, answered into afterlevel.delegate_review
	public static void InitRate() {
		dialog.create(dlg.d_rateit, world.string4key("bt_ok"), world.string4key("bt_cancel"), string.Empty);
	}
}
