/*
 * Runs a sideways scrolling carousel of room entries. init builds one galaxy_can per slot, and
 * Update moves them all by the shared offset sh_y, easing it toward multiples of the slot width
 * d_sh. touch_behaviour, called each frame from elsewhere, turns drags into csh_y and swipes or
 * side taps into the pending shift ash_y. A tap on an opened entry sets is_tched; 0.3 s later
 * Update turns that entry into a level ghost and starts out_tm, during which explore_out fades to
 * black and then opens the room. Most scroll state lives in static fields alongside w.
 */
using UnityEngine;

public class room_select : MonoBehaviour
{
	public static room_select w;

	/// <summary>
	/// Slot width in scroll units; init sets it to 21, so slot i is centred at sh_y = 21·i.
	/// </summary>
	public static float d_sh = 11.2f;
	public static float d_1sh = 0f;

	/// <summary>
	/// Index of the centred slot in galaxys.
	/// </summary>
	public static int r_num = 0;
	public static int r_gal = 0;

	public Transform b_ground;
	public atlas al_backg;

	public gbutton gb_back;

	public bool is_frz = false;
	public bool is_show_newroom = false;

	public Transform galcam;
	public galaxy_can[] galaxys;
	public Vector2[] gn_pos;
	public Vector2[] gn_scl;

	/// <summary>
	/// Touch index being followed, or -1 when none.
	/// </summary>
	public static int c_tch = 0;

	public static Vector2 ct_pos;

	public static float sh_y = 0f;
	public static float csh_y = 0f;
	public static float dsh_y = 0f;
	public static float mxsh_y = 0f;
	/// <summary>
	/// Scroll still to be animated; Update moves part of it into sh_y each frame.
	/// </summary>
	public static float ash_y = 0f;
	public float sp0 = 0f;

	public static int snum = 0;
	public int star_cnt;
	public static float t_stp0 = 0.29f;

	public bool is_autoshiftup = false;

	public static bool is_mmov = false;

	public static bool is_push = false;

	public static bool is_tched = false;
	public static float tched_tm = 0f;
	public static int tched_rm = 0;

	public bool is_gn_pop_anim;
	public float gn_pop_animt;

	public float out_tm;

	public atlas atl320;
	public float atm32;

	public static void create()
	{
		GameObject o = (GameObject)Instantiate(Resources.Load("objs/roomsel_place"));
		o.transform.parent = control.w.gui_place;
		o.transform.localPosition = new Vector3(0f,0f,0f);
		world.w.is_helpmode = false;
		w = o.GetComponent<room_select>();
		w.init();
	}
	
	public static void clear()
	{
		if (w != null) {
			if (w.gb_back)
				gbutton.remove_button(w.gb_back);
			// b_ground sits under entity.ambience, not this object, so it is destroyed separately.
			Destroy(w.b_ground.gameObject);
			Destroy(w.gameObject);
			w = null;
		}
	}

	/// <summary>
	/// Queues one slot to the right unless already on the last. touch_behaviour ignores input until
	/// the shift ends, then treats r_num as tapped.
	/// </summary>
	public static void make_autoshift()
	{
		if (w && r_num < w.galaxys.Length-1) {
			w.is_autoshiftup = true;
			ash_y += d_sh;
		}
	}
	
	public static bool touch_behaviour()
	{
		if (w == null || w.out_tm > 0f)
			return false;
		
		bool toch = false;
		Vector2 m = new Vector2(0f,0f);
		int t;
		
		int selt = -1;
		
		if (w.is_autoshiftup) {
			if (ash_y == 0 && !is_tched) {
				selt = r_num;
				w.is_autoshiftup = false;
			}
			else
				return true;
		}

		if (!is_tched && control.tcount() > 0) {
			if (c_tch >= 0) {
				m = control.tpos(c_tch, 0);
				float mspd = 1.33f;
				
				// Past either end, drag speed drops from 1.33 to 0.34 to resist overscroll.
				if (sh_y > mxsh_y || sh_y < 0) {
					mspd = 0.34f;
				}
				
				float scsh = ct_pos.x - m.x;
				csh_y += scsh*mspd;
				
				if (csh_y < -d_sh)
					csh_y = -d_sh;
				if (csh_y > d_sh)
					csh_y = d_sh;
				
				if (!is_mmov)
				{
					// A drag becomes a move only beyond 0.8; csh_y resets to 0 so Update, which
					// sets sh_y to r_num·d_sh + csh_y, starts from the slot centre without a jump.
					if (Mathf.Abs(csh_y) > 0.8f) {
						is_mmov = true;
						csh_y = 0f;
						galaxy_can.selected = null;
					}
				}
				else
				{
					dsh_y += scsh*mspd;
				}
				ct_pos = m;
				
				// When the followed touch reports condition 3 or 0 it is released. After a move,
				// ash_y gets the rest of the way to the neighbour slot: with d_sh 21, r_num 2 and
				// csh_y 5, sh_y is 47 and ash_y gains 16, ending at 63, slot 3.
				if (control.tcond(c_tch) == 3 || control.tcond(c_tch) == 0)
				{
					c_tch = -1;
					galaxy_can.selected = null;
					if (is_mmov)
					{
						if (csh_y < -0.01f)
						if (r_num > 0)
						{
							ash_y -= d_sh + csh_y;
						}
						if (csh_y > 0.01f)
						if (r_num < w.galaxys.Length-1)
						{
							ash_y += d_sh - csh_y;
						}
					}
					else
					{
						csh_y = 0f;
					}
				}
				
				// A release without a move above y -10 steps one slot left for x ≤ -6 or right for
				// x ≥ 5.
				if (!is_mmov && c_tch == -1) {
					if (m.y > -10f)
					{
						if (m.x <= -6f) {
							if (r_num > 0)
								ash_y -= d_sh;
						}
						else
						if (m.x >= 5f) {
							if (r_num < w.galaxys.Length-1)
								ash_y += d_sh;
						}
					}
				}
				
				is_push = false;
				
				// Touches in the centre area pick the slot nearest sh_y, capped at the last one.
				if (m.x > -6.0f && m.x < 5f && m.y > -9.0f) {
					selt = (int)Mathf.Round(sh_y/d_sh);
					if (selt > w.galaxys.Length-1)
						selt = w.galaxys.Length-1;
				}
				
				if (is_mmov || ash_y != 0)
					galaxy_can.is_jmp_animation_prep = true;
			}
			else {
				t = control.ttouch(0);
				// A new touch is only taken on condition 1 while no shift is running.
				if (control.tcond(t) == 1) {
					if (ash_y == 0) {
						m = control.tpos(t, 0);
						c_tch = t;
						ct_pos = m;
					}
				}
			}
		} else {
			c_tch = -1;

			csh_y = 0f;
			is_mmov = false;
		}
		
		// Only an opened entry is selected, and not during a move. While the finger is down it is
		// just highlighted via is_push; on release (c_tch < 0) the 0.3 s commit starts.
		if (selt > -1)
			if (!is_mmov)
				if (w.galaxys[selt].is_opened())
			{
				tched_rm = selt;
				is_push = true;
				galaxy_can.selected = w.galaxys[selt];
				galaxy_can.sel_ps = m;

				if (c_tch < 0) {
					is_push = false;
					is_tched = true;
					tched_tm = 0.3f;
					sounds.play(snd.sroom_sel);
				}
			}
		
		return toch;
	}
	
	public static void update_galaxylabels()
	{
		snum = info_room.stars_all();
		print("w=" + w);
		if (w) {
			print("snum=" + snum);
			for (int i = 0; i < w.galaxys.Length; i++) {
				galaxy_can g = w.galaxys[i];
				g.update_label();
			}
		}
	}
	
	void init()
	{
		float wscl = world.g_xscl();

		w = this;

		snum = info_room.stars_all();
		galcam.camera.orthographicSize = 15f/wscl;
		d_sh = 21f;
		
		GameObject o = new GameObject();
		o.name = "b_ground";
		
		b_ground = o.transform;
		b_ground.parent = entity.ambience.transform;
		
		al_backg = atlas.create_single(b_ground, texpack.tu_byname("lvl_pack_back"), new Vector2(1f, 1f), new Vector2(0.0f, 0.5f));
		al_backg.transform.localPosition = new Vector3(-30f*world.y2xk, 0f, 0.7f);
		al_backg.SetTile(new Vector2(10f, 1f));
		al_backg.MulScale(1f/world.xscl);
		
		is_show_newroom = true;
		
		
		// Slot count: max_room, plus 1 when is_freem_st (the first room index becomes -1), plus 1
		// for the trailing new-room entry. For max_room 5 with is_freem_st there are 7 slots, g_rm
		// -1 to 5.
		int gmx = world.max_room;
		int gof = 0;
		
		if (world.is_freem_st) {
			gof -= 1;
			gmx += 1;
		}
		
		if (is_show_newroom)
			gmx += 1;
		
		galaxy_can gc = null;
		
		galaxys = new galaxy_can[gmx];
		
		for (int i = 0; i < gmx; i++) {
			GameObject none = new GameObject();
			none.name = "galaxy_src_" + i;
			none.layer = 8;
			none.transform.parent = transform;
			
			gc = none.AddComponent<galaxy_can>();
			gc.g_i = i+1;
			gc.g_rm = gof+i;
			
			if (gc.g_rm == world.w.room_cselected)
				r_num = i;
			
			if (is_show_newroom) {
				if (i == gmx-1) {
					gc.is_newroom = true;
				}
			}
			
			gc.init();
			galaxys[i] = gc;
			gc.move_position(0f, 0f);
			gc.Update();
		}
		
		
		print("r_num=" + r_num);
		sh_y = d_sh*r_num;
		mxsh_y = (galaxys.Length-1)*d_sh;


		is_push = false;
		is_tched = false;
		
		gb_back = gbutton.make_button(bcn_type.prev, menu_funcs.mf_selroom_back, new Vector2(1.19f,0.1f), control.w.gui_place, true, true);
		gb_back.transform.position = new Vector3(-6.5f*world.y2xk, -15f/wscl+3, -20f);
		gb_back.make_uplabel(world.string4key("lb_back"));
		world.t2accurate(gb_back.transform);
		
		
		is_gn_pop_anim = true;
		gn_pop_animt = 0f;
	
		c_tch = -1;
		// Runs one Update so every entry is placed before the first frame.
		Update();
		for (int i = 0; i < galaxys.Length; i++) {
			gc = galaxys[i];
			gc.Update();
		}
		
		sounds.play_bg(snd_bg.smusic_menu, 1f);
	}
	
	void Update()
	{
		float dt = Time.deltaTime;
		
		if (out_tm > 0f) {
			explore_out();
			return;
		}
		
		if (is_mmov && c_tch >= 0) {
			sh_y = (0+r_num)*d_sh + csh_y;
		}
		
		// Each frame moves 20% of the pending shift, at least 0.12 and never past it; 21 left
		// gives a step of 4.2. Within 12% of d_sh, the shift is re-aimed at the nearest slot by
		// blending 30% of what is left with 70% of the offset; below 0.05 it snaps.
		if (Mathf.Abs(ash_y) > 0f) {
			float k = 0.2f;
			float mn = 0.12f;
			
			float ashv = ash_y*k;
			
			if (ashv > 0f) {
				if (ashv < mn)
					ashv = mn;
				
				if (ashv > ash_y)
					ashv = ash_y;
			}
			else {
				if (ashv > -mn)
					ashv = -mn;
				
				if (ashv < ash_y)
					ashv = ash_y;
			}
			
			sh_y += ashv;
			ash_y -= ashv;
			
			if (ash_y < d_sh*0.12f && ash_y > 0f || ash_y > -d_sh*0.12f && ash_y < 0f) {
				float nvlg = Mathf.Round(sh_y/d_sh)*d_sh;
				float nsh = sh_y - nvlg;
				ash_y = ash_y*0.3f - nsh*0.7f;
			}
			
			if (Mathf.Abs(ash_y) < 0.05f) {
				ash_y = 0f;
				sh_y = Mathf.Round(sh_y/d_sh)*d_sh;
			}
		}
		
		// Scroll may overshoot either end by at most 0.7 slot.
		if (sh_y < -d_sh*0.7f) {
			sh_y = -d_sh*0.7f;
		}
		else if (sh_y > mxsh_y+d_sh*0.7f) {
			sh_y = mxsh_y+d_sh*0.7f;
		}
		
		// Fraction of the way into the first slot, kept in 0..1, given to every entry.
		float k_ssh = sh_y/d_sh;
		if (k_ssh < 0f)
			k_ssh = 0f;
		if (k_ssh > 1f)
			k_ssh = 1f;
		
		for (int i = 0; i < galaxys.Length; i++) {
			galaxy_can gc = galaxys[i];
			gc.move_position(sh_y, k_ssh);
		}
		
		// Background moves at 0.7 of the scroll speed.
		b_ground.position = new Vector3(-sh_y*0.7f, 0f, 0f);
		
		// At rest, the nearest slot becomes r_num and the world room; sh_y then eases toward the
		// nearest valid slot by 10·dt of the gap per frame.
		if (c_tch < 0)
		if (ash_y == 0f)
		{
			int pcurr = (int)Mathf.Round(sh_y/d_sh);
			if (pcurr > w.galaxys.Length-1)
				pcurr = w.galaxys.Length-1;
			
			if (pcurr != r_num) {
				r_num = pcurr;
				
				if (r_num >= 0)
					world.w.SetRoom(w.galaxys[r_num].g_rm);
			}
			
			
			float lp = Mathf.Round(sh_y/d_sh)*d_sh;
			while(lp < 0f)
				lp += d_sh;
			while(lp > mxsh_y)
				lp -= d_sh;
			
			lp -= sh_y;
			
			if (Mathf.Abs(lp) > 0.001f) {
				sh_y += 10f*dt*lp;
			}
		}
		
		// Commits the tap after 0.3 s: the fader is made transparent in front and the back button
		// is removed.
		if (is_tched) {
			tched_tm -= dt;
			if (tched_tm < 0) {
				
				print("room " + tched_rm + " to ghost");
				
				galaxy_can gc = galaxys[tched_rm];
				gc.make_levelghost();
				out_tm = galaxy_can.tm_r2l0;
				
				world.w.m_fader.localPosition = new Vector3(0f, 0f, 68f);
				world.w.m_fader.renderer.material.color = new Color(0f, 0f, 0f, 0f);
				
				is_tched = false;
				
				if (gb_back)
					gbutton.remove_button(gb_back);
			}
		}
		
		int lvlsin = info_room.stars2open(r_num);
	}
	
	public void explore_out() {
		float dt = Time.deltaTime;
		
		// Fader alpha rises from 0 to 1 as out_tm counts down from tm_r2l0; at 0 the camera is
		// reset and the room is opened.
		float k = out_tm/galaxy_can.tm_r2l0;
		world.w.m_fader.renderer.material.color = new Color(0f, 0f, 0f, 1f-k);
		
		out_tm -= dt;
		if (out_tm <= 0f) {
			control.w.mcam.localPosition = new Vector3(0f, 0f, -100f);
			menus.button_call(menu_funcs.mf_playroom, 0);
		}
	}
}
