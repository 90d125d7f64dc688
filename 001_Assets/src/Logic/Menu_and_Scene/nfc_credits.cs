using UnityEngine;

public class nfc_credits : MonoBehaviour {
	/// <summary>
	/// Single live instance, set by create and nulled by clear; clear does nothing while it is
	/// null.
	/// </summary>
	public static nfc_credits w;

	// objects
	public Transform bg_go;
	public TextMesh[] tline;
	/// <summary>
	/// Number of text lines; tline is sized from it, and Update treats index tl_cnt-1 as the line
	/// whose fade-out restarts the scroll.
	/// </summary>
	public int tl_cnt;

	public float scsize;
	/// <summary>
	/// Scroll clock in world units, used both as bg_go's y position and to compute each line's
	/// fade; reset to 0 to loop.
	/// </summary>
	public float tm;
	/// <summary>
	/// Vertical spacing between lines; line i sits at y = -6 - i*y_sh under bg_go.
	/// </summary>
	public float y_sh;

	public gbutton gb_g5link;
	public gbutton gb_maxlink;
	public gbutton gb_back;

	// Use this for initialization
	public static void create() { // создание класса
		GameObject p = new GameObject();
		p.name = "nfc_credits";
		p.transform.parent = control.w.gui_place;
		p.transform.localPosition = new Vector3(0, 0, 0);
		w = p.AddComponent<nfc_credits>();
		w.init();
	}

	public static void clear() { // удаление класса
		if (w) {
			// The link buttons are parented under text lines inside this object, so destroying it
			// takes their GameObjects with it.
			gbutton.remove_button(w.gb_back);
			show_glogo.clear();
			Destroy(w.gameObject);
			w = null;
		}
	}


	void init() {
		tl_cnt = 40;
		tline = new TextMesh[tl_cnt];

		transform.position = new Vector3(0,0,0);

		// Moving parent of every text line; Update shifts only this transform so all lines scroll
		// together.
		bg_go = new GameObject().transform;
		bg_go.gameObject.name = "transport";
		bg_go.parent = transform;
		bg_go.position = new Vector3(0,0,0);

		atlas al_backg = atlas.create_single(transform, texpack.tu_byname("lvl_pack_back"));
		al_backg.SetOpaqueShader();
		// ресайз бедной джипег-картинки
		if (texpack.is_iPh5) al_backg.MulScale(1.109375f);
		else if (texpack.is_android) al_backg.MulScale(0.9375f / world.xscl);
		// Placed at z 1.3, behind the text lines at z 0 and the link buttons at -0.1.
		al_backg.transform.position = new Vector3(0,0, 1.3f);

		// Mac-only side panels, anchored at opposite edges and placed symmetrically left and right
		// of centre.
		if (world.is_mac) {
			float addx = 1.875f;
			atlas at_macbgl = atlas.create_single(al_backg.transform, texpack.tu_byname("macbg_l"));
			at_macbgl.SetAnchor(new Vector2(0f, 0.5f));
			at_macbgl.transform.position = new Vector3(-addx - 26.666666f, 0, -18f);
			atlas at_macbgr = atlas.create_single(al_backg.transform, texpack.tu_byname("macbg_r"));
			at_macbgr.SetAnchor(new Vector2(1, 0.5f));
			at_macbgr.transform.position = new Vector3(addx + 26.666666f, 0, -18f);
		}

		show_glogo.create();

		// make texts
		tm = 0;
		y_sh = 1.1f;
		scsize = 0.192f;

		Font fnt_arialc = Resources.Load("Font/arial_credits") as Font;
		for (int i = 0; i < tl_cnt; i++) {
			// make
			GameObject g = new GameObject();
			g.name = "text str " + i;
			g.transform.parent = bg_go;
			g.transform.localPosition = new Vector3(0, -6f - (0+i)*y_sh, 0);
			string lng;
			switch (i) {
			case 0: lng = ""; break;
			case 1: lng = "© 2012 G5 Entertainment AB"; break;
			case 2: lng = "G5 Entertainment is a registered trademark"; break;
			case 3: lng = "of G5 Entertainment AB."; break;
			case 4: lng = ""; break;
			case 5: lng = "Look for more great games"; break;
			case 6: lng = ""; break; // G5 link
			case 7: lng = ""; break;
			case 8: lng = "Producer"; break;
			case 9: lng = "Pavel Orlov"; break;
			case 10: lng = ""; break;
			case 11: lng = "Art director"; break;
			case 12: lng = "Dmitry “Raven” Kovalev"; break;
			case 13: lng = ""; break;
			case 14: lng = "Artists"; break;
			case 15: lng = "Roman Lisitsyn"; break;
			case 16: lng = "Zaitsev Gennady"; break;
			case 17: lng = "Olga Smirnova"; break;
			case 18: lng = ""; break;
			case 19: lng = "QA"; break;
			case 20: lng = "Irina Volkova"; break;
			case 21: lng = "Daria Morozova"; break;
			case 22: lng = "Kirill Fedorov"; break;
			case 23: lng = "Natalia Popova"; break;
			case 24: lng = "Boris Lebedev"; break;
			case 25: lng = ""; break;
			case 26: lng = "Management"; break;
			case 27: lng = "Yuri Sokolov - CEO"; break;
			case 28: lng = "Artem Egorov – COO"; break;
			case 29: lng = "Denis Pavlov – CFO"; break;
			case 30: lng = "Timur Belov - DD"; break;
			case 31: lng = ""; break;
			case 32: lng = "This game was developed by"; break;
			case 33: lng = "Game Studio DortaDor.example"; break;
			case 34: lng = "Look for more great games from"; break;
			case 35: lng = ""; break; // dortador link
			case 36: lng = ""; break;
			case 37: lng = ""; break;
			case 38: lng = ""; break;
			case 39: lng = ""; break;

			default: lng = ""; break;
			}
			// make texts
			tline[i] = g.AddComponent<TextMesh>();
			tline[i].font = fnt_arialc;
			tline[i].text = lng;
			tline[i].anchor = TextAnchor.MiddleCenter;
			tline[i].characterSize = scsize;

			MeshRenderer mr = g.AddComponent<MeshRenderer>();
			mr.material = tline[i].font.material; // tex
			// Starts fully transparent so nothing shows until Update computes each line's alpha.
			mr.material.color = new Color(1,1,1,0); // color


		}

		// G5 link
		gb_g5link = gbutton.make_button(bcn_type.mm_linktype, menu_funcs.mf_link_g5, new Vector2(0,0),
		                              tline[6].transform, true, true);
		gb_g5link.make_label("from G5 at www.G5.example", 0.24f, 0);
		// Small negative z puts the button just in front of its text line, which it follows as
		// bg_go scrolls.
		gb_g5link.transform.localPosition = new Vector3(0,0, -0.1f);
		gb_g5link.ml.gameObject.layer = 0;
		// dortador link
		gb_maxlink = gbutton.make_button(bcn_type.mm_linktype, menu_funcs.mf_link_dortador, new Vector2(0,0),
		                              tline[35].transform, true, true);
		gb_maxlink.transform.localPosition = new Vector3(0,0, -0.1f);
		gb_maxlink.make_label("dortador.example", 0.24f, 0);
		gb_maxlink.ml.gameObject.layer = 0;

		// back
		gb_back = gbutton.make_button(bcn_type.prev, menu_funcs.mf_credits_back, new Vector2(1.19f, 0.1f),
		                              control.w.gui_place, true, true);
		// Set in world space rather than locally, scaled by world.y2xk and world.xscl.
		gb_back.transform.position = new Vector3(-6.1f *world.y2xk, -15f/world.xscl +3f, -20f);
		gb_back.make_uplabel(world.string4key("lb_back"));
	}

	void Update() {
		float deltatime = Time.deltaTime;
		// make texts visible
		tm += deltatime * 1.3f;
		bg_go.position = new Vector3(0,tm,0);
		// calc alpha
		float l1 = 0;
		float l2 = 2f;
		float l3 = 11f;
		float l4 = 15f;
		for (int i = 0; i < tl_cnt; i++) {
			// How far line i has scrolled past its own start. Example: tm 5.5 and i 3 give tv 2.2,
			// inside the opaque band.
			float tv = (tm - y_sh*(0+i));
			float ualpha = 0;
			// tsc stays 1 here, so characterSize ends up equal to scsize.
			float tsc = 1f;
			Vector3 txt_color = new Vector3(1, 1, 1);

			if (tv < l1) {
				ualpha = 0;
			} else if (tv < l2) {
				ualpha = (tv - l1)/(l2 - l1);
			} else if (tv < l3) {
				ualpha = 1;
			} else if (tv < l4) {
				// Example: tv 13 gives 1 - (13-11)/4 = 0.5.
				ualpha = 1 - (tv - l3)/(l4 - l3);
			} else {
				ualpha = 0;
				// Only the last line passing l4 resets tm, at 39*1.1 + 15 = 57.9, so one cycle
				// lasts about 44.5 s.
				if (i == tl_cnt-1) {
					tm = 0;
				}
			}

			// Link rows get a tinted colour, which is also applied to their button labels below.
			if (i == 6 || i == 35) {
				txt_color = new Vector3(0.5f, 1-0.15294118f, 1);
			}

			// set alpha
			tline[i].renderer.material.color = new Color(txt_color.x, txt_color.y, txt_color.z, ualpha);
			// set scale
			tline[i].characterSize = scsize * tsc;
			
			// add scale to g5 link
			if (i == 6) {
				// The button label is a separate mesh, so its colour and size are set to match the
				// row it sits on.
				gb_g5link.ml.renderer.material.color = new Color(txt_color.x, txt_color.y, txt_color.z, ualpha);
				gb_g5link.ml.lb_mesh.characterSize = scsize * tsc;
			} else if (i == 35) {
				gb_maxlink.ml.renderer.material.color = new Color(txt_color.x, txt_color.y, txt_color.z, ualpha);
				gb_maxlink.ml.lb_mesh.characterSize = scsize * tsc;
			}
		}

		// make active - in screen...
		float ly = gb_g5link.transform.position.y;
		// Links are active only while their world y lies between -7 and 8, so off-screen links
		// can't be pressed.
		gb_g5link.make_active(ly > -7 && ly < 8);
		ly = gb_maxlink.transform.position.y;
		gb_maxlink.make_active(ly > -7 && ly < 8);

	} // Update
}
