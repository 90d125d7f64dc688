/*
 * Controls the player's jelly body. It spawns n_takles tentacle objects (jtakle) and publishes
 * itself as the static w. Each FixedUpdate lets every takle explore and compute its pin first. The
 * body's explore then averages its velocity with those of connected or active takles, weighted by
 * distance, damps and caps the result, and writes it back to the rigidbody and to every takle
 * base. make_attach and make_detach keep jt_conn_cnt matched to the takle connections, and
 * make_death, make_hide and make_teleportation detach takles or move the body with its ppos
 * history.
 */
using UnityEngine;

public class trintakle : entity
{
	public static trintakle w;

	public jujube_body jbody;
	public Transform tr_rotor;
	public int alb_cr = 0;

	public int n_takles;
	public jtakle[] takles;
	public int c_takle; // index of connected takle
	public int jt_conn_cnt;

	public float jts_len; // takles lingth by stretching
	public float lgscl;
	public float g_hln;

	public Transform final_gra; // connect point if exists
	public Vector2 final_gra_anc;
	public bool is_final;

	public int atl_texi;
	public float[] atl_eyesh;
	public float eye_an;

	public float t_wait;
	public float t_wait0;

	public float t_anim;

	public bool is_wallcircle = false;
	
	public Transform anm_spike;
	public Vector2 anm_spike_sz;
	public particler anm_par0, anm_par1;
	
	public int pr_cr=0;

	public bool is_available, is_hidden;
	public bool is_alive, is_started;
	public bool is_jumpfly, is_touchable;
	public bool is_jumpable, is_cutable;
	public Vector2 ppos, ppos1;
	public float jump_tm;
	public Vector2 jump_vel;
	public bool jump_break;
	public float jump_flytm;
	public Vector2 hid_pos;
	public int tlprt_id, tlprt_cnt;
	/// <summary>
	/// Target point, refreshed in explore. It holds the hidden position while hidden, the pointer
	/// while a takle is pulling, and otherwise the body position.
	/// </summary>
	public static Vector2 ctrl_pos;

	public bool is_visible;

	public override entity init(Obj ac) 
	{
		// The most recently initialized trintakle becomes the global instance that other code,
		// such as wall.conn_pos, writes to.
		w = this;
		
		lgscl = 1.3f;
		
		transform.position=new Vector3(ps.x, ps.y, -3.0f);
		ctrl_pos = ps;
		ppos = ps;
		ppos1 = ps;

		jt_conn_cnt = 0;
		n_takles = world.w.n_takles;
		takles = new jtakle[n_takles];
		for (int i=0;  i<n_takles;  i++)
		{
			// Each takle is loaded from resources, parented under creatures and given its index
			// before init_trin links it back to this body.
			GameObject goj = Instantiate(Resources.Load("objs/_takles/jtakle")) as GameObject;
			goj.transform.parent = creatures.transform;
			goj.name = "takle_"+i;
			takles[i] = goj.GetComponent<jtakle>();
			takles[i].thisj_idx = i;
			takles[i].init_trin(this.gameObject);
		}
		jtakle.tpulling = null;
		c_takle = 0;
		t_wait = 0;
		// The idle wait limit is random between 1 and 2 s.
		t_wait0 = 1 + 1 * Random.value;

		t_anim = 0;
		atl_texi = -1;
		
		is_available = false;
		is_hidden = false;
		is_final = false;
		is_alive = true;
		is_started = false;
		is_touchable = true;
		// Jumping is off only in room 0 of level 0, and cutting is off in room 0 of levels 0 and
		// 1.
		is_jumpable = (!(world.w.room<1 && world.w.level==0));
		is_cutable = (!(world.w.room<1 && world.w.level<2));
		
		jbody = jujube_body.create(this);
		jbody.prigid = rigidbody;
		
		make_othercolor(new Color(0,0,0,0), 0);
		// is_visible is set true first so that make_visible(false) sees a change and actually
		// hides the body.
		is_visible = true;
		make_visible(false);
		
		if (is_helpmode)
		{
			is_available = true;
			// Help mode makes the body active at once.
			g_start_activate(1, true);
		}
		
		return this;
	}
	
	
	
	
	public void touch_this()
	{
		if (!is_touchable)
			return;
		
		// Input comes from the help simulator in help mode and from control otherwise. An ml value
		// of 1 is treated as a press.
		int mlook = is_helpmode ? help_sym.ml : control.ml;
		Vector2 mpos = is_helpmode ? help_sym.mp : control.mp;
		
		if (mlook == 1)
		{
			// A pull starts only when a takle holds the body, a takle is latching onto a wall, or
			// the body is kinematic. The press must also fall within 2 units of the body centre.
			if (jt_conn_cnt>0  || jtakle.twalling ||  rigidbody.isKinematic)
			{
				Vector2 gp = transform.position;
				float det = (gp-mpos).magnitude;
				
				if (det<2)
				{
					break_wait();
					
					make_pulling(mpos);
					if (!is_helpmode)
						control.ml_use = 1;
					else
						help_sym.ml_use = 1;
					
					is_jumpfly = false;
					
					jbody.make_bubble(0.22f, 23, 0.8f);
					sounds.play(snd.scan_hang0);
					if (!is_helpmode)
						particler.create(gp, 10, 5+(int)(Random.value*4), 1.5f);
				}
			}
		}
	}
	
	public jtakle make_ghostpulling()
	{
		jtakle t = null;
		
		// Returns null when no takle is free. The ghost flag then keeps the chosen takle out of
		// later free_takle searches.
		int nt = free_takle();
		if (nt>=0)
		{
			t = takles[nt];
			t.is_as_ghost = true;
			t.ghost_p = new Vector2(0,0);
		}
		print("tk:"+t+";   nt:"+nt);
		
		return t;
	}
	
	public void make_pulling(Vector2 pp)
	{
		if (!is_available&&!final_gra)
			return;


		// Pulling needs the body to be available or a finish anchor to exist. With no free takle,
		// the one after c_takle is reused, wrapping around, so with 3 takles and c_takle 2 it
		// picks takle 0.
		int ntcr = free_takle();
		// if can't I override some
		if (ntcr<0)
			ntcr = (c_takle+1)%n_takles;
		
		is_jumpfly = false;
		takles[ntcr].make_tpulling();
	}

	public int free_takle()
	{
		int ntcr=-1;
		// The loop stops at the first match. A takle counts as free when it is not the walling or
		// pulling takle, not released, not a ghost, and has no jt or no jt_connb.
		for (int i=0; i<n_takles && ntcr<0; i++)
		if (takles[i]!=jtakle.twalling && takles[i]!=jtakle.tpulling &&
			!takles[i].is_released && !takles[i].is_as_ghost)
		{
			if (!takles[i].jt)
				ntcr = i;
			else if (!takles[i].jt_connb)
				ntcr = i;
		}
		return ntcr;
	}
	
	public void g_start_activate(float sz, bool is_fin)
	{
		if (is_fin)
		{
			// Only a call with is_fin true starts the body, shows it and makes it available.
			is_started = true;
			make_visible(true);
			is_available = true;
		}
	}
	
	public void make_final_gra(Transform gra)
	{
		final_gra = gra;
		final_gra_anc = new Vector2(0,0);
		is_final = true;
		
		// Passing -1 resets the teleport loop counter.
		come_thru_tlprt(-1);
		
		for (int i=0;  i<n_takles;  i++)
		{
			takles[i].tj_detach();
		}
		// The static slots are cleared so that no detached takle stays registered as pulling or
		// walling.
		jtakle.tpulling = null;
		jtakle.twalling = null;
	}
	
	public void make_fading(float f_tm)
	{
		if (jbody.g_scl>0)
		{
			// Scale shrinks by 3.4 per second down to 0. The anchor offset moves from (0,0) at
			// f_tm 1 to (0.6,-0.3) at f_tm 0.
			float mkscl = jbody.g_scl - Time.deltaTime*3.4f;
			if (mkscl<=0)
				mkscl = 0;
			jbody.SetScale(mkscl);
		}
		
		final_gra_anc = new Vector2((1-f_tm)*0.6f, -(1-f_tm)*0.3f);
	}
	
	public void make_jump(Vector2 jvel, bool jbrk)
	{
		
		break_wait();
		jump_vel = jvel;
		jump_break = jbrk;

		jump_flytm = 0;

		for (int i=0; i<takles.Length; i++)
		{
			if (takles[i].jt_connb!=null)
			{
				// Records each connected takle's current length. explore compares later lengths
				// against it to end the jump.
				takles[i].break_len = (takles[i].pin_pos()-(Vector2)takles[i].jt_bass.position).magnitude;
			}
		}



		acheivement.acheive(ach_n.ache_Good_Jelly_drifter);
		acheivement.acheive(ach_n.ache_Excellent_Jelly_drifter);
		acheivement.acheive(ach_n.ache_Master_Jelly_drifter);
	}
	
	public void make_teleportation(Vector2 nps, float dan)
	{
		transform.position = new Vector3(nps.x, nps.y, transform.position.z);
		ppos = nps;
		ppos1 = nps;
		
		for (int i=0; i<world.w.n_takles; i++)
		{
			// Every takle is broken so that none stays attached across the move.
			takles[i].tj_break();
		}
		
		if (!is_helpmode)
		{
			jbody.trtrace.time=0;
		}
	}
	

	/// <summary>
	/// Counts consecutive passes through the same teleport id. A negative or different id restarts
	/// the count at 1, and ids 5,5,5,5 reach 4 and trigger death case 4.
	/// </summary>
	public void come_thru_tlprt(int t_id)
	{
		if (t_id<0 || t_id!=tlprt_id)
		{
			tlprt_id = t_id;
			tlprt_cnt = 1;
		}
		else
		{
			tlprt_cnt++;
			if (tlprt_cnt==4)
			{
				make_death(4);
			}
		}
	}
	
	public void make_take(entity e)
	{
		// A coin only plays the candy animation outside help mode. The finish anchors the body to
		// it.
		if (e.tp==w_type.coin)
		{
			if (!is_helpmode)
				jbody.make_animation(cmpr_anim.a_candy);
		}
		else if (e.tp==w_type.finish)
		{			
			make_final_gra(e.transform);
			is_jumpfly = false;
		}
	}
	
	public void make_attach(int ctk)
	{
		c_takle = ctk;
		
		// jt_conn_cnt counts attached takles. make_detach lowers it and restarts the flight sound
		// when the last one lets go, unless a breaking jump is running or the body is dead.
		jt_conn_cnt++;
		rigidbody.isKinematic = false;
		
		sounds.stop(snd.sflight_simple);

		come_thru_tlprt(-1);
		break_wait();
	}

	public void make_detach()
	{
		jt_conn_cnt--;
		break_wait();
		
		if (jt_conn_cnt==0 && !jump_break && is_alive)
			sounds.play(snd.sflight_simple);
	}
	
	public void make_othercolor(Color clr, float ck)
	{
		Color col = new Color(245.0f/255, 78.0f/255, 111.0f/255, 1);
		if (is_helpmode)
			col = new Color(192f/255, 141f/255, 78f/255, 1);
		
		// Linear blend toward clr by ck. A ck of 0 keeps the base colour, and 1 gives clr.
		col = new Color(	col.r*(1-ck)+clr.r*ck,
    						col.g*(1-ck)+clr.g*ck,
    						col.b*(1-ck)+clr.b*ck,
    						col.a*(1-ck)+clr.a*ck );
		
		Color col0 = col;
		col0.a*=0.5f;
	}
	
	public void break_wait()
	{
		t_wait = 0;
		int it;

		float rt = 3.4f + Random.value*5.5f;
		float tt = 3.4f + Random.value*5.5f;
		if (rigidbody.isKinematic)
		{
			it = 10;
		}
		else
		{
			switch (jt_conn_cnt)
			{
			case 0: it =  0;
				break;
			case 1: it = 20;
				break;
			case 2: it = 30;
				break;
			case 3: it = 40;
				break;
			}
		}
	}
	
	public void make_visible(bool _vis)
	{
		if (is_visible!=_vis)
		{
			is_visible=_vis;
			jbody.SetVisible(is_visible);
		}
	}

	public void make_hide(bool _hid)
	{
		if (!_hid && is_hidden)
		{
			// Unhiding restores the saved position. Hiding parks the body at (-555,-555),
			// kinematic and unavailable, and repeated calls with the same state do nothing.
			is_hidden=false;
			is_available=true;
			rigidbody.isKinematic=false;
			transform.position = new Vector3(hid_pos.x, hid_pos.y, transform.position.z);
			ppos = hid_pos;
			ppos1 = hid_pos;
		}
		else if (_hid && !is_hidden)
		{
			is_hidden=true;
			is_available=false;
			rigidbody.isKinematic=true;
			hid_pos = transform.position;
			transform.position = new Vector3(-555, -555, transform.position.z);
			ppos = new Vector2(-555, -555);
			ppos1 = new Vector2(-555, -555);
			if (!is_helpmode)
			{
				jbody.trtrace.time = 0;
			}
		}
	}
	public void make_death(int cse)
	{
		if (!is_available)
			return;

		// The guard above ensures death runs at most once while the body stays unavailable.
		is_available = false;
		is_alive = false;

		for (int i=0; i<n_takles; i++)
		{
			takles[i].tj_detach();
		}
		jtakle.tpulling = null;
		jtakle.twalling = null;
			
		// Case 0 (out of bounds) restarts after 0.5 s and case 4 (teleport loop) after 2.4 s.
		// Cases 1 and 3 differ only in sound, and case 2 is the electric death.
		if (cse == 0 || cse == 4) // fly out
		{
			is_jumpfly = false;
			world.w.make_restart_after(cse==0 ? 0.5f : 2.4f);
			sounds.play(snd.sflyout);
			
			acheivement.acheive(ach_n.ache_Looser);
			acheivement.acheive(ach_n.ache_Inveterate_Looser);
		}
		else if (cse == 1 || cse == 3) // ai spike
		{
			jbody.make_animation(cmpr_anim.a_spike_death);
			rigidbody.isKinematic = true;
			is_jumpfly = false;
			
			world.w.make_restart_after(2.2f);
			
			spike_death_cutter scd;
			scd = spike_death_cutter.create(0, 2.0f);
			scd = spike_death_cutter.create(1, 2.0f);
			
			
			camcontrol.make_focus_anm(1, 1);
			camcontrol.cam_focus_tm0b = 0.9f;
			
			if (cse == 1)
				sounds.play(snd.sdead_by_spin);
			else
				sounds.play(snd.sdead_by_clock);
		}
		else if (cse == 2) // ai elcity
		{
			jbody.make_animation(cmpr_anim.a_elcity_death);
			rigidbody.isKinematic = true;
			camcontrol.make_focus_anm(1, 2);
			sounds.play(snd.selcity_get);
			sounds.play(snd.sdead_by_elcity);
			
			world.w.make_restart_after(2.2f);
			
			acheivement.acheive(ach_n.ache_Electroshock_Fan);
			acheivement.acheive(ach_n.ache_Electroshock_Addict);
		}
		jbody.make_dead();
		sounds.stop(snd.sflight_simple);
		sounds.stop(snd.sflight_airline);
	}
	
	public void FixedUpdate() 
	{
		// Takles explore and compute their pins before the body's explore, so the body reads pin
		// positions from the current step.
		jtakle.is_jumpready = false;
		for (int i=0; i<n_takles; i++)
		{
			takles[i].explore();
			takles[i].make_cnpcalc();
		}
		explore();
	}
	
	public void explore()
	{
		float dltm = Time.deltaTime;

		jtakle jtp;
		
		float impk = 0;
		float tank_imp;
		Vector2 pp = (Vector2)transform.position;
		float pz = transform.position.z;
		Vector3 gvel = rigidbody.velocity;
		Vector3 gaa = new Vector3(0, 0, 0);
		float gaa_cnt = 0;

		if (is_hidden)
			ctrl_pos = hid_pos;
		else if (jtakle.tpulling)
			ctrl_pos = is_helpmode ? help_sym.mp : control.mp;
		else
			ctrl_pos = pp;

		if (is_available)
		{
            // While the jump timer runs, velocity is replaced with jump_vel. The jump ends early
            // once every connected takle has stretched past 115% of break_len. break_len follows
            // the shortest length reached, so 2.0 recorded and then 1.8 measured sets the limit to
            // 2.07.
            if (jump_tm!=0)
			{
				jump_tm -= dltm;
				gvel = jump_vel;
				if (jump_tm <= 0)
				{
					jump_tm = 0;
					if (jump_break)
						for (int i=0; i<takles.Length; i++)
						{
							takles[i].tj_detach();
						}
				}
				else
				{
					bool is_sjstop = true;
					for (int i=0; i<takles.Length; i++)
					if (takles[i].jt_connb!=null)
					{
						float cln = (takles[i].pin_pos()-(Vector2)takles[i].jt_bass.position).magnitude;
						if (cln < takles[i].break_len*1.15f)
						{
							is_sjstop = false;
							if (cln < takles[i].break_len)
								takles[i].break_len = cln;
						}
						else if (jump_break)
						{
							takles[i].tj_detach();
						}
					}
					
					if (is_sjstop)
					{
						jump_tm = 0;
					}
				}
			}
			
			if (final_gra)
			{
				// Each step the body moves 30% of the way toward the finish point plus the fading
				// offset, and velocity keeps 60%.
				Vector2 g_fin = final_gra.position+ (Vector3)final_gra_anc;
				g_fin = g_fin*0.3f + pp*0.7f;
				transform.position = new Vector3(g_fin.x, g_fin.y, pz);
				gvel *= 0.6f;
			}

			tank_imp = 0;
			jts_len = 0;
			// jts_len is the average length of connected takles, capped at 40% of the maximum
			// chain length. Past the cap, zk = (cap/len)² weakens the pull, so twice the cap gives
			// zk 0.25.
			for (int i=0; i<takles.Length; i++)
			{
				jtp = takles[i];
				if (jtp.jt_connb!=null)
				{
					tank_imp++;
					jts_len += jtp.jt_len;
				}
			}
			if (tank_imp!=0)
				jts_len /= tank_imp;
			
			tank_imp = jtakle.chain_len * jtakle.chains_max_cnt * 0.4f;
			float zk=1;
			if (jts_len > tank_imp)
			{
				zk = tank_imp/jts_len;
				zk *= zk;
				jts_len = tank_imp;
			}
			
			tank_imp = 1;
			// tank_imp starts at 1 so the body's own velocity has weight 1. tank_imp0 is squared
			// because it is compared with squared distances.
			float tank_imp0 = jtakle.chain_len * jtakle.chains_min_cnt * 0.7f;
			tank_imp0 *= tank_imp0;
			float sdt = 0.31f;
			
			Vector2 jcd = new Vector2(0,0);
			for (int i=0; i<takles.Length; i++)
			{
				jtp = takles[i];
				if (jtp.jt_connb || (jt_conn_cnt>0&&jtakle.tpulling==jtp || jtakle.twalling==jtp))
				{
					impk = 1;
					Vector2 tjp = jtp.pin_pos();
					Vector2 jvd = tjp-pp;
					// Below 0.31 of the squared reference distance a takle has no pull. Up to 1.0
					// the weight ramps linearly, so dpk 0.655 gives 0.5, and beyond 1.0 the weight
					// stays 1.
					float dpk = jvd.sqrMagnitude/(tank_imp0);
					if (dpk<1)
					{
						if (dpk<sdt)
						{
							impk = 0;
						}
						else
						{
							impk = (dpk-sdt)/(1-sdt);
						}
					}
					
					if (jtakle.twalling == jtp)
					{
						// A latching takle's weight falls with the square of its remaining
						// latch-time fraction. The pulling takle's weight is scaled by zk·1.7.
						impk *= jtakle.tw_time/jtakle.tw_time_start;
						impk *= impk;
					}
					
					if (jtakle.tpulling == jtp)
					{
						impk *= zk*1.7f;
					}
					gvel = gvel + jtp.jt_bass.rigidbody.velocity*impk;
					
					tank_imp += impk;

					jcd += tjp;
				}
				
				if (jtp.chains_cnt>1)
				{
					gaa = gaa + jtp.jt_bass.rigidbody.angularVelocity*impk;
					gaa_cnt ++;
				}
			}
			gaa = gaa/gaa_cnt;

			if (tank_imp==0)
				tank_imp=1;
			// The result is a weighted mean: (own velocity + Σ weight·takle velocity) / (1 + Σ
			// weights).
			gvel = gvel/tank_imp;
			
			
			// clamping by circle
			if (jtakle.tpulling && jt_conn_cnt==1 && !jtakle.twalling)
			{
				// With one anchored takle plus the pulling one, a stretch above 0.21 pulls the
				// body toward a point between the two pins, weighted toward the nearer pin. From
				// stretch 0.8 to 1.0 that point slides to the midpoint, and the body moves uk/2 of
				// the way there, so uk 0.5 moves it 25%.
				float uk = jtakle.stretch_k_from(is_helpmode ? help_sym.mp : control.mp);
				if (uk>0.21f)
				{
					jtakle otk=null;
					for (int i=0; i<takles.Length; i++)
					{
						jtp = takles[i];
						if (jtp.jt_connb)
							otk = jtp;
					}
					
					Vector2 pout_1 = jtakle.tpulling.pin_pos();
					float dist_out1 = (pout_1-pp).magnitude;
					Vector2 pout_2 = otk.pin_pos();
					float dist_out2 = (pout_2-pp).magnitude;
					
					float priorty_in1 = 0.7f;
					if (dist_out1>0 && dist_out2>0)
					{
						priorty_in1 = dist_out2/(dist_out1+dist_out2);
					}
					
					if (uk>0.8f)
					{
						float scn = (uk-0.8f)/0.2f;
						priorty_in1 = 0.5f*scn + priorty_in1*(1-scn);
					}
					
					Vector2 pout_res = pout_2 + (pout_1-pout_2)*priorty_in1;

					uk *= 0.5f;
					pout_res = pout_res*uk + pp*(1-uk);
					transform.position = new Vector3(pout_res.x, pout_res.y, pz);
					gvel *= 0.86f;
				}
			}
			
			
			
			if (!is_helpmode)
			if (is_available)
			if (jbody.trtrace.enabled)
			{
				float tr_log_vel, trtr_ang = jbody.trtrace.time;
				float trlog_dir=0;
				
				// The trail target is 0 while attached and rises with free-flight speed, reaching
				// 1.3 at about 7.6. Trail time then moves toward it at +1/s or -2/s, with a 0.01
				// dead band.
				tr_log_vel = (jt_conn_cnt>0 ? 0 : gvel.magnitude);
				tr_log_vel = (tr_log_vel-4)*0.36f;
				if (tr_log_vel<0)
					tr_log_vel = 0;
				else if (tr_log_vel>1.3f)
					tr_log_vel = 1.3f;
				
				if (trtr_ang < tr_log_vel-0.01f)
					trlog_dir = 1;
				else if (trtr_ang > tr_log_vel+0.01f)
					trlog_dir = -2;
				
				jbody.trtrace.time = trtr_ang + trlog_dir*dltm;
			}
			
			
			// Damping per step is dt·3.2 when the single takle is pulling, dt·0.9 for a single
			// anchor and dt·1.8 for two or more, capped at 0.9. At dt 0.02 while pulling, speed
			// drops 6.4%.
			float calk = dltm;
			if (jt_conn_cnt>0)
			{
				if (jt_conn_cnt==1)
				{
					if (jtakle.tpulling)
						calk *= 3.2f;
					else
						calk *= 0.9f;
				}
				else
					calk *= 1.8f;
				
				if (calk > 0.9f)
					calk = 0.9f;
				gvel *= 1 - calk;
			}

			
			// Soft cap: speed above 23 keeps half of the excess, so 33 becomes 28.
			float vimm = gvel.magnitude;
			float ven_max = 23;
			if (vimm>ven_max)
				gvel *= (ven_max + (vimm-ven_max)*0.5f)/vimm;

			if (!rigidbody.isKinematic)
			{
				rigidbody.velocity = gvel;
				rigidbody.angularVelocity = new Vector3(0, 0, 0);
			}
				
			for (int i=0; i<takles.Length; i++)
			{
				jtp = takles[i];
				// Every takle base follows the body's position and velocity, connected or not.
				jtp.jt_bass.rigidbody.velocity = gvel;
				jtp.jt_bass.position = new Vector3(pp.x, pp.y, 0);
			}
			
			// When some takle is unconnected and no latch is in progress, the first free takle
			// tests nearby entities and latches onto one if its position allows.
			if (jt_conn_cnt < takles.Length)
			if (!jtakle.twalling)
			{
				int ntkfree = free_takle();
				if (ntkfree>-1)
				{
					entity gwall = entity.test_2connect(pp, takles[ntkfree]);
					if (gwall)
					{
						jtp = takles[ntkfree];
						if (jtp.is_free_position())
						{
							jtp.make_twalling(gwall, entity.t2c_anch);
							is_jumpfly = false;
						}
					}
				}
			}
		}
		
		// destroy if lost his way
		
		if (pp.x<world.w.br_l || pp.x>world.w.br_r || pp.y<world.w.br_b)
		{
			// Leaving the left, right or bottom bounds kills the body with case 0. There is no top
			// bound.
			make_death(0);
		}
		
		g_hln = 0;
		for (int i=0;i<takles.Length;i++)
		{
			jtp = takles[i];
			g_hln += jtp.stretch_k;
		}
		// g_hln is 0.6 plus 0.4 times the average stretch_k, so an average of 0.5 gives 0.8.
		g_hln = 0.6f + 0.4f*g_hln/(0+takles.Length);
	}

	void Update()
	{
		// ppos1 holds the previous frame's position and ppos the current one.
		ppos1 = ppos;
		ppos = transform.position;

		jbody.explore();
	}

	public override void make_a(float aa)
	{
		jbody.make_a(aa);
		for (int i=0; i<n_takles; i++)
		{
			// Alpha is applied to the body and to every takle sprite.
			takles[i].al_takl.renderer.material.color = new Color(1, 1, 1, aa);
		}
	}
}
