/*
 * A card in the room selection carousel for one group of levels. init builds a face sprite and,
 * unless g_rm is -9 or lower, a hanging sign with two ropes, a title, an "opened" or coin-progress
 * line and a lock. When is_newroom is set it instead builds an animated character out of layered
 * sprites. g_rm, g_i and is_newroom must be set before init. move_position sets the scroll value
 * that Update uses to place the card. make_levelghost switches the card to a transition mode, in
 * which Update shrinks it toward a corner, fades the sign, then swaps to a small face texture and
 * destroys the sign.
 */
using UnityEngine;

public class galaxy_can : MonoBehaviour {

	public static float anim_tm0=0.12f;

	public static float an_jmp0a=0.4f;
	public static float an_jmp0b=0.3f;

	public static bool is_jmp_animation_prep=false;
	public static float tm_r2l0=0.6f;

	/// <summary>
	/// Horizontal local offset of the face and of the sign base inside the card.
	/// </summary>
	public static float p_dx=-4.20f;

	/// <summary>
	/// g_i is the card's slot in the carousel; g_rm is the room index, where -1 is the first room.
	/// </summary>
	public int g_i;
	public int g_rm=0;

	public bool is_newroom=false;

	public static galaxy_can selected=null;

	public static Vector2 sel_ps;
	public Transform s_can;
	public atlas al_face;

	public Transform al_base;

	public atlas al_place;

	public atlas al_wr0;
	public atlas al_wr1;

	public float p_sin;
	public float w_hh,p_hh;

	public atlas al_coin;
	public float d_sin;

	public atlas atl_blink;
	public float blink_tm;
	public int blink_cr;

	public mlabel lb_name,lb_name1;
	public mlabel lb_coins;
	public int opn_cnt=0;

	public Vector3 s_can_fp;

	public void init () {
		float sclc=world.g_xscl();

		// gal_tanb, apl_k and apl_f are fields declared further down, set here before building.
		gal_tanb=2.23f;
		apl_k=0f;
		apl_f=0f;

		// The character parts are parented to body_new_lvl_anim, so they move with it. The steam
		// puffs hang off the face and use the colorized shader so their alpha can be changed.
		if (is_newroom) {
			al_face=atlas.create_single(transform,texpack.tu_byname("new_lvl_p_4"));
			al_face.MulScale(4f);
			s_can=al_face.transform;

			s_can.transform.localPosition=new Vector3(p_dx,-10f,0f);

			body_new_lvl_anim=atlas.create_single(al_face.transform,texpack.tu_byname("body_new_lvl_anim"));
			body_new_lvl_anim.MulScale(4f);
			body_new_lvl_anim.transform.localPosition=new Vector3(26.4f,-17.6f,-0.1f);

			eye_new_lvl_anim=atlas.create_single(body_new_lvl_anim.transform,texpack.tu_byname("eye_new_lvl_anim"));
			eye_new_lvl_anim.MulScale(4f);
			eye_new_lvl_anim.transform.localPosition=new Vector3(-2.03f,0.31f,-0.1f);

			language_new_lvl_anim=atlas.create_single(body_new_lvl_anim.transform,texpack.tu_byname("language_new_lvl_anim"),
				new Vector2(4f,2f),new Vector2(0.5f,0.5f));
			language_new_lvl_anim.MulScale(4f);
			language_new_lvl_anim.transform.localPosition=new Vector3(0.75f,-3.08f,-0.1f);
			language_new_lvl_anim.SetVisible(false);

			mouth_new_lvl_anim=atlas.create_single(body_new_lvl_anim.transform,texpack.tu_byname("mouth_new_lvl_anim"),
				new Vector2(3f,1f),new Vector2(0.5f,0.5f));
			mouth_new_lvl_anim.MulScale(4f);
			mouth_new_lvl_anim.transform.localPosition=new Vector3(0.82f,-2.86f,-0.1f);
			

			nose_new_lvl_anim=atlas.create_single(body_new_lvl_anim.transform,texpack.tu_byname("nose_new_lvl_anim"),
				new Vector2(1f,2f),new Vector2(0.5f,0.5f));
			nose_new_lvl_anim.MulScale(4f);
			nose_new_lvl_anim.transform.localPosition=new Vector3(-2.9f,-1.82f,-0.2f);

			steam_1_new_lvl_anim=atlas.create_single(al_face.transform,texpack.tu_byname("steam_1_new_lvl_anim"));
			steam_1_new_lvl_anim.SetColorizedShader();
			steam_1_new_lvl_anim.MulScale(8f);
			steam_1_new_lvl_anim.transform.localPosition=new Vector3(16.46f,-3.96f,-0.5f);

			steam_2_new_lvl_anim=atlas.create_single(al_face.transform,texpack.tu_byname("steam_2_new_lvl_anim"));
			steam_2_new_lvl_anim.SetColorizedShader();
			steam_2_new_lvl_anim.MulScale(8f);
			steam_2_new_lvl_anim.transform.localPosition=new Vector3(13.36f,-2.75f,-0.5f);

			steam_3_new_lvl_anim=atlas.create_single(al_face.transform,texpack.tu_byname("steam_3_new_lvl_anim"));
			steam_3_new_lvl_anim.SetColorizedShader();
			steam_3_new_lvl_anim.MulScale(8f);
			steam_3_new_lvl_anim.transform.localPosition=new Vector3(14.57f,1.6f,-0.5f);

			tail_new_lvl_anim=atlas.create_single(body_new_lvl_anim.transform,texpack.tu_byname("tail_new_lvl_anim"),
				new Vector2(4f,3f),new Vector2(0.5f,0.5f));
			tail_new_lvl_anim.MulScale(8f);
			tail_new_lvl_anim.transform.localPosition=new Vector3(0.66f,10.2f,0.1f);


		}

		if (g_rm>-9) {
			if (!is_newroom) {
				al_face=atlas.create_single(transform,texpack.tu_byname("lvl_p_"+(g_rm+1)));
				
				al_face.MulScale(4f);
				s_can=al_face.transform;
				
				s_can.transform.localPosition=new Vector3(p_dx,-10f,0f);
			}

			// w_d is half the gap between the rope anchors and w_hh is the rope drop. With a
			// hypotenuse of about 18.87, ang40 is about 32°, so the ropes are turned to about 58°
			// and 122°.
			float w_d=10.0f; w_hh=16.0f;
			// p_hh puts the sign base 60/sclc up, less half the rope drop.
			p_hh=60f/sclc-w_hh*0.5f;
			float w_hyp=Mathf.Sqrt(w_d*w_d+w_hh*w_hh);

			float ang40=Mathf.Asin(w_d/w_hyp)*180f/Mathf.PI;

			al_base=new GameObject().transform;
			al_base.gameObject.name="al_base";
			al_base.gameObject.layer=8;
			al_base.parent=transform;
			al_base.localPosition=new Vector3(p_dx,p_hh,-0.2f);
			al_place=atlas.create_single(al_base,texpack.tu_byname("background_lvl_2"),
				new Vector2(1f,1f),new Vector2(0.5f,1f));
			al_place.MulScale(4f);

			al_wr0=atlas.create_single(al_base,texpack.tu_byname("rope"),
				new Vector2(1f,1f),new Vector2(0.09f,0.5f));
			al_wr0.MulScale(4f);
			al_wr0.transform.localPosition=new Vector3(-w_d,0.0f,0.1f);
			al_wr0.transform.localEulerAngles=new Vector3(0f,0f,90.0f-ang40);

			al_wr1=atlas.create_single(al_base,texpack.tu_byname("rope"),
				new Vector2(1f,1f),new Vector2(0.09f,0.5f));
			al_wr1.MulScale(4f);
			al_wr1.transform.localPosition=new Vector3(w_d,0.0f,0.1f);
			al_wr1.transform.localEulerAngles=new Vector3(0f,0f,90.0f+ang40);
	
			opn_cnt=0;
			string lbl=null;
			string lbl1=string.Empty;
			// Room 1 needs 54 collected and room 2 needs 108. Any g_rm outside -1..2 gets no title
			// text.
			switch (g_rm) {
				case -1: lbl=world.string4key("lb_kasha"); break;
				case 0: lbl=world.string4key("lb_cakes"); break;
				case 1: lbl=world.string4key("lb_chocolate"); opn_cnt=54; break;
				case 2: lbl=world.string4key("lb_wafles"); opn_cnt=108; break;
			}
			// A threshold already reached is cleared, so the card reads as opened. With snum=60,
			// room 1 drops to 0 and shows "lb_opened", while room 2 keeps 108 and shows "60 /
			// 108".
			if (opn_cnt<=room_select.snum) opn_cnt=0;
			if (opn_cnt==0) lbl1=world.string4key("lb_opened");
			if (is_newroom) {
				lbl=world.string4key("lb_newlevels");
				lbl1=world.string4key("lb_newlevels1");
			}

			// In freemium mode, rooms after the first never show the second line.
			if (g_rm>-1 && world.is_freemium) lbl1=string.Empty;

			lb_name=mlabel.create_label(new Vector2(0f,0f),lbl,2.0f);
			lb_name.SetColor(new Color(83f/255f,47f/255f,0f/255f,1f));
			lb_name.transform.parent=al_place.transform;
			lb_name.transform.localPosition=new Vector3(0f,-6.70f,-0.1f);
			lb_name.transform.localScale=new Vector3(3.9f,3.9f,1f);
			lb_name.gameObject.layer=8;

			if (lbl1!=string.Empty) {
				lb_name1=mlabel.create_label(new Vector2(0f,0f),lbl1,2.0f);
				lb_name1.SetColor(new Color(83f/255f,47f/255f,0f/255f,1f));
				lb_name1.transform.parent=al_place.transform;
				lb_name1.transform.localPosition=new Vector3(0f,-18.0f,-0.1f);
				lb_name1.transform.localScale=new Vector3(2.8f,2.8f,1f);
				lb_name1.gameObject.layer=8;
			}

			if (is_newroom) {
				lb_name.transform.localScale=new Vector3(2.8f,2.8f,1f);
			} else if (opn_cnt>0 && !world.is_freemium) {
				lb_coins=mlabel.create_label(new Vector2(0f,0f),""+room_select.snum+" / "+opn_cnt,1.0f);
				lb_coins.SetFont("euro_num");
				lb_coins.SetSize(0.21f);
				lb_coins.SetColor(new Color(83f/255f,47f/255f,0f/255f,1f));
				lb_coins.transform.parent=al_place.transform;
				lb_coins.transform.localPosition=new Vector3(4.6f,-18.0f,-0.1f);
				lb_coins.transform.localScale=new Vector3(3.75f,3.75f,1f);
				lb_coins.gameObject.layer=8;

				// The candy icon moves further left as the count gains digits: -10.7 below 10,
				// -12.3 below 100, -14.1 otherwise.
				float shfx;
				if (room_select.snum<10) shfx=-10.7f;
				else if (room_select.snum<100) shfx=-12.3f;
				else shfx=-14.1f;

				al_coin=atlas.create_single(al_place.transform,texpack.tu_byname("candy_training_110x110"));
				al_coin.MulScale(4f);
				al_coin.transform.localPosition=new Vector3(shfx,-18.2f,-0.1f);
			}
	

			if (!is_opened()) {
				atlas al_lk=atlas.create_single(al_place.transform,texpack.tu_byname("lock"));
				al_lk.MulScale(4f);
				al_lk.transform.localPosition=new Vector3(16.4f,-24.8f,-0.1f);
			}
		}

		// Keeps the face's starting local position for later use.
		if (s_can) {
			s_can_fp=s_can.localPosition;
		}

		transform.localScale=new Vector3(0.25f,0.25f,1f);
	}

	/// <summary>
	/// A new-levels card is never opened. In freemium, room -1 is open, and rooms above -1 open
	/// once room -1's level max_freelevel-1 is completed; lower values stay closed. Otherwise the
	/// card opens when snum reaches opn_cnt or the level-open cheat is on.
	/// </summary>
	public bool is_opened() {
		bool res=false;
		if (!is_newroom) {
			if (world.is_freemium) {
				res=g_rm==-1;
				if (g_rm>-1)
					res=info_room.lv_info(-1,world.max_freelevel-1).is_completed;
			} else {
				res=room_select.snum>=opn_cnt || world.is_cheat_levelopen;
			}
		}
		return res;
	}

	public float gal_tanm0,gal_tanm,gal_tanb;

	public float apl_k,apl_f;

	public float sh_y;
	
	/// <summary>
	/// Update compares sh_y with g_i*room_select.d_sh to place the card.
	/// </summary>
	public void move_position(float px, float shk) {
		sh_y=px+room_select.d_sh;
	}

	public void make_focused() {
	}

	public void make_touched() {
	}


	public float tm_r2l;

	public Vector2 st_pos;
	public Vector3 st_scl;

	public Vector2 fn_pos0;

	/// <summary>
	/// Setting the Transform.parent keeps world placement by changing local values. Writing back
	/// st_scl and st_pos restores the old local values under the new parents. The sign base moves
	/// to the level layer so it can be destroyed on its own.
	/// </summary>
	public void make_levelghost() {
		lvl_ghost=this;

		st_pos=(Vector2)transform.localPosition;
		st_scl=transform.localScale;

		fn_pos0=new Vector2(10f*world.y2xk-4.3f,-15f/world.xscl+6.4f);

		transform.parent=entity.ambience.transform;
		al_base.parent=entity.amb_onlevel.transform;
		s_can.gameObject.layer=12;

		transform.localScale=st_scl;
		transform.localPosition=st_pos;

		tm_r2l=tm_r2l0;
	}

	/// <summary>
	/// Applies alpha fk to the sign parts that exist and to the face material.
	/// </summary>
	public void make_fade(float fk) {
		Color cc=new Color(1f,1f,1f,fk);

		if (al_place) al_place.SetColor(cc);
		if (al_wr0) al_wr0.SetColor(cc);
		if (al_wr1) al_wr1.SetColor(cc);
		if (al_coin) al_coin.SetColor(cc);
		s_can.renderer.material.color=cc;
	}

	public static galaxy_can lvl_ghost;

	public float atm;

	public float steam_1_vistm;
	public float steam_1_vistm0;
	public float steam_2_vistm;
	public float steam_2_vistm0;
	public float steam_3_vistm;
	public float steam_3_vistm0;

	public void update_label() {
		if (lb_coins) lb_coins.SetText(string.Empty+room_select.snum+" / "+opn_cnt);
	}

	public void Update () {
		float dt=Time.deltaTime;

		if (eye_new_lvl_anim) {
			update_lastdish_animation();
		}

		// Only the static lvl_ghost card runs the transition; every other card runs the carousel
		// layout below.
		if (this==lvl_ghost) {
			Vector2 fn_pos=fn_pos0;
			if (tm_r2l>0f) {
				tm_r2l-=dt;
				// fu goes from 0 to 1 over tm_r2l0 (0.6 s). Scale and position lerp toward 60%
				// scale and fn_pos0. The sign alpha is 1-2fu, so at fu=0.25 it is 0.5 and it is
				// gone by halfway.
				float fu=1f-tm_r2l/tm_r2l0;
				Vector3 fn_scl=st_scl*0.6f;
				transform.localScale=Vector3.Lerp(st_scl,fn_scl,fu);
				fn_pos=Vector2.Lerp(st_pos,fn_pos,fu);
				if (fu<0.5f) {
					fu=1f-fu*2f;
					Color cc=new Color(1f,1f,1f,fu);
					if (al_place) al_place.SetColor(cc);
					if (al_wr0) al_wr0.SetColor(cc);
					if (al_wr1) al_wr1.SetColor(cc);
					if (al_coin) al_coin.SetColor(cc);
				}
				if (tm_r2l<=0f) {
				    transform.localScale=fn_scl;
					// The inverse scale cancels the card's 60% scale on the face, and the "_small"
					// texture replaces the large one.
					al_face.transform.localScale=new Vector3(1f/fn_scl.x,1f/fn_scl.y,1f);
					al_face.make_unitset(0,texpack.tu_byname("lvl_p_"+(g_rm+1)+"_small"));
					world.t2accurate(al_face.transform);
					Destroy(al_base.gameObject);
				}
			}

			// x follows the camera's local x, so the shrunken card stays in the same screen
			// corner.
			transform.localPosition=new Vector3(fn_pos.x+control.w.mcam.localPosition.x,fn_pos.y,-35f);

		} else {

		float f_shift=room_select.d_1sh;
		float d_shift=room_select.d_sh;

		if (al_face) {
			float asclx=al_face.transform.localScale.x;
			float asclx2=1.04f;
			bool is_grow=false;
			bool is_swing=false;
			// While selected with sel_ps.y below 5, the face grows at 0.8/s up to 1.04. Otherwise
			// the selected card ramps apl_k to 1 at 2.3/s, which makes the sign pulse.
			if (selected==this) {
				if (sel_ps.y<5f) {
					if (asclx<asclx2) {
						asclx+=dt*0.8f;
						if (asclx>asclx2) asclx=asclx2;
						al_face.transform.localScale=new Vector3(asclx,asclx,1f);
					}
					is_grow=true;
				} else {
					if (apl_k<1f) {
						apl_k+=dt*2.3f;
						if (apl_k>1f) {apl_k=1f;}
					}
					is_swing=true;
				}
			}

			// Any card not growing shrinks back to scale 1 at 0.36/s.
			if (!is_grow && asclx>1f) {
				asclx-=dt*0.36f;
				if (asclx<1f) asclx=1f;
				al_face.transform.localScale=new Vector3(asclx,asclx,1f);
			}

			if (apl_k>0f) {
				if (!is_swing) {
					apl_k-=dt*2.3f;
					if (apl_k<0f) apl_k=0f;
				}
				// The pulse phase speeds up with apl_k, and the sign scale swings by up to ±1.2%
				// times apl_k.
				apl_f+=(0.7f+0.3f*apl_k)*dt*13.8f;
				float al_a=1f+Mathf.Sin(apl_f)*apl_k*0.012f;
				al_place.transform.localScale=new Vector3(al_a,al_a,1f);
			}
		}

		float ddd=0f+g_i*d_shift-sh_y;
		// k_yy is 1 at the centre slot, 0.5 one slot away and 0 from two slots on. Used as
		// negative z, it puts the centre card in front.
		float k_yy=1f-Mathf.Abs(ddd)/d_shift*0.5f;
		if (k_yy<0f) k_yy=0f;
		float k_sc=0.7f;

		float k_scx=(k_yy-k_sc)/(1.0f-k_sc);
		if (k_scx<0f) k_scx=0f;

		transform.localPosition=new Vector3(0.70f*ddd,0f,-k_yy);

		if (atl_blink) {
			blink_tm+=dt;
			if (blink_tm>3f) {
				// After 3 s the timer restarts at up to -2 s. Negative indices and indices of 9 or
				// more hide the blink, so frames 0–8 play over 0.9 s after it crosses zero. The
				// sprite is only touched when the frame changes.
				blink_tm=-Random.value*2f;
			}
			int ccrx=(int)(blink_tm/0.10f);
			if (ccrx<0 || ccrx>9) ccrx=9;
			if (blink_cr!=ccrx) {
				blink_cr=ccrx;
				if (blink_cr==9) {
					atl_blink.SetVisible(false);
				} else {
					atl_blink.SetVisible(true);
					atl_blink.SetCadr(blink_cr);
				}
			}
			d_sin+=dt*(0.9f+0.2f*Random.value);
			al_coin.transform.eulerAngles=new Vector3(0f,0f,Mathf.Sin(d_sin*7.6f)*11.2f);
		}


		if (al_base) {
			p_sin+=dt;
			// Pendulum of up to 0.1 rad. The base moves along an arc of radius w_hh around the
			// rope top, and its rotation matches the swing angle in degrees.
			float asin=Mathf.Sin(p_sin*0.9f)*0.1f;
			al_base.transform.localPosition=new Vector3(Mathf.Sin(asin)*w_hh,p_hh+(1f-Mathf.Cos(asin))*w_hh,-0.2f);
			al_base.transform.localEulerAngles=new Vector3(0f,0f,asin*180f/Mathf.PI);
		}
		}

	}




	public atlas body_new_lvl_anim;
	public atlas  eye_new_lvl_anim;
	public atlas  language_new_lvl_anim;
	public atlas  mouth_new_lvl_anim;
	public atlas  nose_new_lvl_anim;
	public atlas  steam_1_new_lvl_anim;
	public atlas  steam_2_new_lvl_anim;
	public atlas  steam_3_new_lvl_anim;
	public atlas  tail_new_lvl_anim;

	public void update_lastdish_animation() {

		// The animation time is Time.deltaTime divided by world.game_timescale, and it advances
		// one tick every 0.12 s of that time.
		float dt=Time.deltaTime/world.game_timescale;

		atm+=dt;
		int iitt=(int)(atm/0.12f);

		// A 40-tick cycle: nose frames 0/1 for ticks 0–6, tongue frames 0–7 for ticks 7–14, then
		// the mouth for ticks 15–30. Ticks 31–39 change nothing.
		int t1=iitt%40;
		if (t1<7) {
			nose_new_lvl_anim.SetCadr(t1%2);
		} else if (t1<15) {
			language_new_lvl_anim.SetVisible(true);
			language_new_lvl_anim.SetCadr(t1-7);
		} else if (t1<31) {
			language_new_lvl_anim.SetVisible(false);
			// Each mouth frame holds for two ticks in the order 0,1,2,1, with 3 mapped to 1. For
			// example, tick 21 gives 3%4=3, which becomes 1.
			t1=(t1-7-8)/2%4;
			if (t1==3) t1=1;
			mouth_new_lvl_anim.SetCadr(t1);
		}

		// The eye shows for ticks 31–32 of its own 33-tick cycle.
		eye_new_lvl_anim.SetVisible(iitt%33>30);
		// Changes every two ticks and ping-pongs 11 down to 0, then 1 up to 10.
		tail_new_lvl_anim.SetCadr(Mathf.Abs(iitt/2%22-11));



		// A negative timer is a hidden wait. From 0 to vistm0 the alpha rises and falls as a sine.
		// Past vistm0, the puff gets a new wait of 0.5–1.7 s and a new length of 1.0–1.6 s.
		// Because vistm0 starts at 0, the first frame already draws new values.
		steam_1_vistm+=dt;
		if (steam_1_vistm>steam_1_vistm0) {
			steam_1_vistm=-0.5f-Random.value*1.2f;
			steam_1_vistm0=1.0f+Random.value*0.6f;
			steam_1_new_lvl_anim.SetVisible(false);
		} else if (steam_1_vistm>0f) {
			steam_1_new_lvl_anim.SetVisible(true);
			steam_1_new_lvl_anim.SetAlpha(Mathf.Sin(steam_1_vistm/steam_1_vistm0*Mathf.PI));
		}

		steam_2_vistm+=dt;
		if (steam_2_vistm>steam_2_vistm0) {
			steam_2_vistm=-0.5f-Random.value*1.2f;
			steam_2_vistm0=1.0f+Random.value*0.6f;
			steam_2_new_lvl_anim.SetVisible(false);
		} else if (steam_2_vistm>0f) {
			steam_2_new_lvl_anim.SetVisible(true);
			steam_2_new_lvl_anim.SetAlpha(Mathf.Sin(steam_2_vistm/steam_2_vistm0*Mathf.PI));
		}

		steam_3_vistm+=dt;
		if (steam_3_vistm>steam_3_vistm0) {
			steam_3_vistm=-0.5f-Random.value*1.2f;
			steam_3_vistm0=1.0f+Random.value*0.6f;
			steam_3_new_lvl_anim.SetVisible(false);
		} else if (steam_3_vistm>0f) {
			steam_3_new_lvl_anim.SetVisible(true);
			steam_3_new_lvl_anim.SetAlpha(Mathf.Sin(steam_3_vistm/steam_3_vistm0*Mathf.PI));
		}

	}



}
