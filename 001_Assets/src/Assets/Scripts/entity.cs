/*
 * Keeps every level object (walls, spikes, coins, the finish, teleports and more) in one static
 * array, filled by a factory that instantiates prefabs from Resources and then calls the
 * subclass's own init. Other game code queries that array: connection tests for the creature's
 * takles, nearest danger or coin searches, a directional danger search, global alpha changes and
 * teardown. The scene and creatures parents and the objs array must be set up before create is
 * called. finish, spike and teleport each poll the creature trintakle.w every frame and react when
 * it comes close or crosses them.
 */
using UnityEngine;
using System;

//--------------------------------------
public class entity : MonoBehaviour {
	
	static public GameObject ambience;
	static public GameObject amb_onlevel;
	static public GameObject scene;
	static public GameObject creatures;

	/// <summary>
	/// create stores each new entity at index obj_cnt, so the array must already be allocated with
	/// room for every object in the level.
	/// </summary>
	static public entity[] objs;
	static public int obj_cnt;

	/// <summary>
	/// Global scale multiplier, used here to size the teleport flash animation.
	/// </summary>
	static public float gscl = 1.5f;

	public w_type tp;
	public Vector2 ps;
	public Vector2 sz;
	public float rot;
	public bool is_wall;
	public bool is_danger;
	public bool is_helpmode;

	/// <summary>
	/// An unknown tn leaves comp null, so nothing is parented or registered and null is returned.
	/// Characters go under creatures; everything else goes under scene.
	/// </summary>
	static public entity create(string tn, Vector2 pos, Vector2 siz, Obj ac) {
		GameObject obj = null;
		entity comp = null;

		Transform level_pt = scene.transform;

		switch (tn) {
		case "character" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_takles/trintakle")); 
			level_pt = creatures.transform;
			comp = obj.GetComponent<trintakle>(); 
			break;
		case "wall" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/wall"));
			comp = obj.GetComponent<wall>(); 
			break;
		case "wall_circle" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/wall_circle"));
			comp = obj.GetComponent<wall_circle>(); 
			break;
		case "spike" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/spike")); 
			comp = obj.GetComponent<spike>(); 
			break;
		case "coin" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/coin")); 
			comp = obj.GetComponent<coin>(); 
			break;
		case "finish" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/finish")); 
			comp = obj.GetComponent<finish>(); 
			break;
		case "elcity" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/elcity")); 
			comp = obj.GetComponent<elcity>(); 
			break;
		case "teleport" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/teleport")); 
			comp = obj.GetComponent<teleport>(); 
			break;
		case "batut" : 
			obj = (GameObject)GameObject.Instantiate(Resources.Load("objs/_entity/batut")); 
			comp = obj.GetComponent<batut>(); 
			break;
		}

		if (comp) {
			obj.transform.parent = level_pt;
			obj.name = "e_" + tn;

			comp.ps = new Vector2(pos.x, pos.y);
			// sz holds half extents, so a 4x2 siz becomes (2,1); the make_pos_by_* helpers use
			// these as localScale.
			comp.sz = new Vector2(siz.x * 0.5f, siz.y * 0.5f);	
			comp.is_danger = false;
			// Subclass init reads is_helpmode to choose training textures instead of the normal
			// ones.
			comp.is_helpmode = files.is_tryhelper;

			// init runs after ps and sz are set but before this entity is registered, so a search
			// of objs inside init sees earlier entities but never this one.
			comp.init(ac);

			entity.objs[entity.obj_cnt] = comp;
			entity.obj_cnt += 1;
		}

		return comp;
	}

	//------
	static public void sort_objs() {
		// Exchange sort, ascending by tp, over the first obj_cnt slots; every one of those slots
		// must hold an entity, because a null slot fails on the tp access.
		int sz = obj_cnt;
		for (int n = 0; n < sz - 1; n += 1) {
			for (int ln = n + 1; ln < sz; ln += 1) {
				if (objs[n].tp > objs[ln].tp) {
					entity tmp = objs[ln];
					objs[ln]   = objs[n];
					objs[n]    = tmp;
				}
			}
		}
	}

	/// <summary>
	/// Shaped as a Comparison: negative when obj1 has the lower tp, zero when equal, positive
	/// otherwise.
	/// </summary>
	static public int en_sort(entity obj1, entity obj2) {
		return (int)obj1.tp - (int)obj2.tp;
	}

	//------
	static public void restart_clean() {
		// destroy takles
		if (trintakle.w) {
			for (int i = 0; i < trintakle.w.n_takles; i += 1) {
				jtakle jt = trintakle.w.takles[i];
				GameObject.Destroy(jt.gameObject);
			} 
		}

		// Walks the whole array length, not just obj_cnt, and nulls each destroyed slot.
		int n_ent = objs.Length;
		for (int n = 0; n < n_ent; n += 1) {
			entity e = objs[n];
			if (e) {
				GameObject.Destroy(e.gameObject);
				objs[n] = null;
			}
		}

		// destroy wtrace
		for (int n = 0; n < wtrace.trc_cnt; n += 1) {
			wtrace wt = wtrace.trcs[n];
			if (wt != null) {
				Destroy(wt.gameObject);
				wtrace.trcs[n] = null;
			}
		}

		// batut's
		batut.batut_cnt = 0;
	}

	//--------------------
	// to clean all
	//  for tutorials
	static public void clean() {
		
		// destroy takles
		if (trintakle.w) {
			for (int i = 0; i < trintakle.w.n_takles; i += 1) {
				jtakle jt = trintakle.w.takles[i];
				GameObject.Destroy(jt.gameObject);
			} 
		}

		// Unlike restart_clean, this tolerates an unallocated objs and also resets the coin
		// counter and the ambience objects.
		if (objs != null) {
			for (int n = 0; n < objs.Length; n += 1) {
				entity e = objs[n];
				if (e) {
					GameObject.Destroy(e.gameObject);
					objs[n] = null;
				}
			}
		}

		coin.c_clr = 0;
		batut.batut_cnt = 0;

		// destroy wtrace
		for (int n = 0; n < wtrace.trc_cnt; n += 1) {
			wtrace wt = wtrace.trcs[n];
			if (wt != null) {
				Destroy(wt.gameObject);
				wtrace.trcs[n] = null;
			}
		}

		// Destroy is deferred to the end of the frame, so childCount does not shrink during the
		// loop and every child is reached.
		for (int n = 0; n < amb_onlevel.transform.childCount; n += 1) {
			Transform trs = amb_onlevel.transform.GetChild(n);
			GameObject.Destroy(trs.gameObject);
		}
	}

	//--------------------
	static public Vector2 t2c_anch;

	/// <summary>
	/// Returns the first wall whose test_enter accepts vp. Any block hit stops the scan and
	/// discards the wall found so far, so the result is null. t2c_anch is reset to zero on every
	/// call.
	/// </summary>
	static public entity test_2connect(Vector2 vp, jtakle jt) {
		bool b = true;
		entity re = null;
		t2c_anch = (new Vector2(0.0f, 0.0f));

		for (int g = 0; g < entity.objs.Length && b; g += 1) {
			entity e = objs[g];
			
			if (e && e.test_enter(vp, jt)) {
				if (e.tp == w_type.block) { b = false; }
				else if (e.is_wall && !re) {
					re = e;
				}
			}
		}
		if (!b) re = null;

		return re;
	}

	//------
	static public entity find_neardanger(Vector2 _p0) {
		// Distances of 999 or more never count, so null comes back when no danger lies closer.
		// Distance uses transform.position, not ps.
		float   near = 999;

		entity ndng = null;
		foreach (entity e in objs) {
			if (e && e.is_danger) {
				Vector2 dp = (Vector2)e.transform.position;

				float d = (_p0 - dp).magnitude;
				if (d < near) {
					near = d;
					ndng = e;
				}
			}
		}
		
		return ndng;
	}

	//------
	static public entity find_candy(Vector2 _p0) {
		// Same nearest search as find_neardanger, but over coins.
		float   near = 999;

		entity candy = null;
		foreach (entity e in objs) {
			if (e && e.tp == w_type.coin) {
				Vector2 cp = (Vector2)e.transform.position;
				
				float d = (_p0 - cp).magnitude;
				if (d < near) {
					near = d;
					candy = e;
				}
			}
		}
		
		return candy;
	}

	//------
	static public entity find_danger4al(float _an, float _dan, float _ln, Vector2 _tp) {
		entity n_ent = null;
		float near = _ln;
		_dan = _dan / Mathf.PI;

		foreach (entity e in objs) {
			if (e && e.is_danger) {
				Vector2 ep = (Vector2)e.transform.position;

				Vector2 pp = ep - _tp;
				float mg = pp.magnitude;
				if (mg < near) {
					float aan = (Mathf.Atan2(pp.y, pp.x) - _an) / Mathf.PI;
					while(aan < -1) aan += 2;
					while(aan >  1) aan -= 2;

					if (Mathf.Abs(aan) < _dan) {

						near = mg;
						n_ent = e;
					}
				}
			}
		}

		return n_ent;
	}

	//------
	static public entity find_danger4al(entity _prv, float _ln, Vector2 _tp) {
		entity n_ent  = null;

		int i_ent = -1;
		int ln    = objs.Length;
		for (int n = 0; n < ln && i_ent < 0; n += 1) {
			entity e = objs[n];
			if (_prv == e) {
				i_ent = n;
			}
		}
		if (i_ent < 0) return null;

		for (int n = 1; n < ln && !n_ent; n += 1) {
			entity e = objs[(i_ent + n) % ln];
			if (e && e.is_danger) {
				Vector2 ep = (Vector2)e.transform.position;
				
				Vector2 pp = ep - _tp;
				float mg = pp.magnitude;
				if (mg < _ln) {
					n_ent = e;
				}
			}
		}
		
		return n_ent;
	}

	//------
	static public void make_global_a(float aa) {
		// Forwards the alpha to every entity; the base make_a does nothing.
		foreach(entity e in objs) {
			if (e) {
				e.make_a(aa);
			}
		}
	}

	//------
	// abstract part
	virtual public entity init(Obj ac) {
		print ("entity init");
		// Default placement: ps is the centre, z is 0 and depth scale is 0.2.
		make_pos_by_center(0.0f, 0.2f);
		
		return this;
	}

	//------
	public void make_pos_by_corner(float nz, float dz) { 
		// Here ps is the lower-left corner: ps (0,0) with sz (2,1) puts the centre at (2,1).
		this.transform.position   = new Vector3(ps.x + sz.x, ps.y + sz.y, nz);
		this.transform.localScale = new Vector3(sz.x, sz.y, dz);
	}
	public void make_pos_by_center(float nz, float dz) { 
		this.transform.position   = new Vector3(ps.x, ps.y, nz);
		this.transform.localScale = new Vector3(sz.x, sz.y, dz);
	}

	//---------
	virtual public void touch_this() {}
	
	//------
	virtual public bool test_enter(Vector2 mp, jtakle jt) { 
		return false; 
	}

	//------
	virtual public void make_connect(jtakle jc, Vector2 dp) {}
	virtual public void make_unconnect() {}

	//------
	virtual public void make_a(float aa) {}

	//------
	// do nothing as default
	virtual public Vector2 conn_pos(jtakle jtk) { 
		return new Vector2(0.0f, 0.0f);
	}

	//------
	virtual public void self_delete() {
		// self delete
		bool fnd = false;
		// Removes this entity and shifts every later entry down one slot. For [A,B,C], deleting B
		// gives [A,C,null]. obj_cnt is left as is.
		int sz = entity.objs.Length;
		for (int i = 0; i < sz; i += 1) {
			entity ent = entity.objs[i];

			if (ent == this) {
				entity.objs[i] = null;
				fnd = true;
			}
			if (fnd) {
				entity.objs[i] = (i < sz - 1)? entity.objs[i + 1] : null;
			}
		}
		Destroy(this.gameObject);
	}
}
//--------------------------------------
//--------------------------------------




public class finish : entity {

	/// <summary>
	/// Holds the most recently initialised finish.
	/// </summary>
	public static finish w;

	public bool is_ready;
	public bool is_topct;
	public bool is_shft;
	public float d_sin;

	public atlas atl;

	public Vector2 sp_top_dir;

	public float fading_tm;

	public float t_flyoff;

	
	//-------
	public override entity init(Obj ac) { 
		transform.position = world.v3accurate(new Vector3(ps.x, ps.y, 1.0f));

			// Normal mode uses a two-frame house texture with three blessk decorations; help mode
			// uses a colorized training texture.
			if (!is_helpmode) {
				atl = atlas.create_single(this.transform, texpack.tu_byname("house"), 
			                      new Vector2(1, 2), new Vector2(0.545f, 0.385f));
				
				blessk.create(atl.transform, new Vector3(-2.15f, 1.23f, -0.1f));
				blessk.create(atl.transform, new Vector3(-0.89f, 2.72f, -0.1f));
				blessk.create(atl.transform, new Vector3(1.59f, 1.4f, -0.1f));
			} else {
				atl = atlas.create_single(this.transform, texpack.tu_byname("house_training"), 
			                      new Vector2(2, 1), new Vector2(0.5f, 0.5f));
				atl.SetColorizedShader();
			}
		fading_tm = 0.0f;

		// is_ready lets take fire only once per level.
		is_ready  = true;
		is_topct  = true;
		d_sin = 0;

		w = this;
		return this; 
	}

	void Update() {
		float dt = Time.deltaTime;

		if (fading_tm > 0) {
			fading_tm -= dt;
			// Passes twice the remaining time, so the 0.5 s fade sends values from 1 down to 0.
			trintakle.w.make_fading(fading_tm * 2.0f);
		}

		if (is_ready && trintakle.w.is_available) {
			Vector2 tp = trintakle.w.transform.position;
			Vector2 fp = transform.position;

			// The creature is caught once its centre comes within 2.2 units of the house centre.
			if (((tp - fp).magnitude <= 2.2f)) {
				take();
			}
		}
	}
	
	//---------
	public void take() {
		print ("finish take");
		trintakle.w.make_take(this);

		if (!world.w.is_helpmode) {
			// The fade length matches the delay given to make_final_after.
			fading_tm = 0.5f;
			world.w.make_final_after(fading_tm);
		} else {
			help_sym.finish();
		}

		is_ready = false;
		// Switches the house to its second frame after it is reached.
		atl.SetCadr(1);
		
		sounds.play(snd.sfinal);
	}

	//--------
	public override void make_a(float aa) {
		// Only the alpha changes; the tint stays white.
		atl.renderer.material.color = new Color(1, 1, 1, aa);
	}
}
//--------------------------------------
public class spike : entity {

	private atlas atl;

	public bool is_ready;

	public float cutpar_tm;

	//-------
	public override entity init(Obj ac) { 
		transform.position = world.v3accurate(new Vector3(ps.x, ps.y, 1.0f));

		// Marks the spike so that find_neardanger and find_danger4al include it.
		is_danger = true;
		atl = atlas.create_single(this.transform, texpack.tu_byname("barrier"));

		cutpar_tm = 0.0f;

		is_ready = true;
		// Every spike adds to the rotation sound loop when it is created.
		sounds.inc_loop(l_snd.ls_spike_rotation);

		return this; 
	}

	//-------
	void Update() {

		float rad = 0.3f;

		var dt = Time.deltaTime;
		var pos = transform.position; 

		// rotation effects
		var atx = atl.transform;
		var arot = atx.eulerAngles.z;

		// Spins at 368 to 408 degrees per second, with random jitter each frame.
		arot += (368 + UnityEngine.Random.value * 40) * dt;
		atx.eulerAngles = new Vector3(0, 0, arot);

		// else collision
		if (cutpar_tm > 0.0f) {
			cutpar_tm -= dt;
		}

		// Any takle with more than two chain points passing within 0.3 of the spike centre is
		// broken every frame it touches. The particle burst and shine are throttled to once per
		// 0.2 s by cutpar_tm.
		for (int n = 0; n < world.w.n_takles; n += 1) {
			var jt = trintakle.w.takles[n]; 
			if (jt.cnp.Length > 2 && logic.is_dot_inlines(pos, jt.cnp, rad)) {
				jt.tj_break();

				if (cutpar_tm <= 0.0f) {
					particler.create(pos, 0, (int)(2.0f + UnityEngine.Random.value * 3.0f), 5.0f);
					cutpar_tm = 0.2f;

					var sh = zoomshine.create(1);
					sh.SetScale(0.8f);
					sh.SetLifetime(0.15f);
				}
			}
		}

		if (is_ready && trintakle.w.is_available) {
			Vector2 tp = trintakle.w.transform.position;
			Vector2 fp = pos;
			Vector2 ln = tp - fp;
			// The creature dies once within 1.5 units; clearing is_ready keeps make_death from
			// repeating.
			if (ln.magnitude <= 1.5f) {
				take();
			}
		}
	}
	
	//---------
	public void take() {
		trintakle.w.make_death(1);
		is_ready = false;
	}
}

//--------------------------------------
public class teleport : entity { 

	public atlas atl;
	public atlas atl_flash;
	public float blink_tm;
	public int blink_cr;

	public Transform pcr_perm;

	public teleport mirr;
	public int mirr_id;

	public Vector2 tl_pos;
	public float   tl_rot;
	public Vector2 tl_vel;
	public float   tl_tm;

	public float vel;
	public float srot;
	public float mdan;

	public float j_tm;
	public static float st_j_tm = 0.7f;

	//------
	public override entity init(Obj ac) {
		// The editor rotation and swing range are negated. Speed is divided by the game timescale,
		// and srot keeps the start angle as one swing bound.
		rot = -ac.rot;
		srot = rot;
		mirr_id = (int)ac.mirr_id;
		vel = ac.vel / world.game_timescale;
		mdan = -ac.dan;
		
		// mirr_id modulo 4 picks one of the four frames in the 2x2 teleport texture.
		int blink = mirr_id % 4;
		int lbd = blink % 2;
		int lbh = blink / 2;

		if (!is_helpmode) {

			atl = atlas.create_single(this.transform, texpack.tu_byname("teleport"), 
		                          new Vector2(2, 2), new Vector2(0.5f, 0.72f)); 
			atl.SetCadr(blink);
		
			atl_flash = atlas.create(this.transform, new Vector3(0, 0, 0), 
			                         Resources.Load("tex/objects/tp_anim_particle") as Texture2D, 1);
			atl_flash.make_atlasset(0, new Vector2(0, 170), 
			                        new Vector2(256, 170), new Vector2(2, 3), new Vector2(135, 37));
			atl_flash.SetScale(0.25f * gscl);
			atl_flash.SetShader(Shader.Find("Added/Additive"));

			atl_flash.transform.position = new Vector3(0, 0, -0.1f);

			pcr_perm = (GameObject.Instantiate(Resources.Load("objs/_particles/par_drops_a_tel")) as GameObject).transform;
			pcr_perm.parent   = transform;
			pcr_perm.localPosition = new Vector3(0, 0, 0.5f);

		} else {
			atl = atlas.create_single(this.transform, texpack.tu_byname("teleport_training"), 
			                          new Vector2(1, 1), new Vector2(0.5f, 0.69f)); 

			atl.SetColorizedShader();
		}

		transform.position = world.v3accurate(new Vector3(ps.x, ps.y, 1.0f));
		transform.eulerAngles = new Vector3(0, 0, rot);

		entity fen;
		bool fnd = false;
		// Pairs with an earlier teleport carrying the same mirr_id and links both ways. The first
		// of a pair has mirr null until its partner is created.
		for (int i = 0; i < entity.objs.Length && !fnd; i += 1) {
			fen = entity.objs[i];
			if (fen && fen.tp == w_type.teleport && (fen as teleport).mirr_id == mirr_id) {
				mirr = (fen as teleport);
				(fen as teleport).mirr = this;
				fnd = true;
			}
		}

		j_tm = 0.0f;

		return this;
	}

	//--------
	void Update() {
		float dt = Time.deltaTime;
		trintakle tk = trintakle.w;

		// rotation
		if (vel != 0) {
			// The angle oscillates between srot and srot+mdan. Past a bound, twice the step is
			// undone and vel flips. With srot=0, mdan=30 and vel=5, rot climbs at 50 per second to
			// just past 30 and then heads back down.
			rot += vel * dt * 10;

			bool ag = false;
			if (mdan > 0) ag = (rot > (srot + mdan)) || (rot < srot);
			if (mdan < 0) ag = (rot < (srot + mdan)) || (rot > srot);
			if (ag) { 
				rot -= vel * dt * 10 * 2;
				vel = -vel;
			}
			transform.eulerAngles = new Vector3(0, 0, rot);
		}
		
		// collision with tk::j_link_1
		if (j_tm > 0) {
			j_tm -= dt;
		} else if (trintakle.w.jt_conn_cnt == 0 && trintakle.w.is_available) {

			Vector2 wp = tk.transform.position;	
			Vector2 vl = tk.rigidbody.velocity;
			Vector2 l1 = tk.ppos1;
			
			Vector2 tt = transform.position;
			float arot = transform.eulerAngles.z * (float)Math.PI / 180.0f;
			// The gate is a 3.4-unit segment along the portal's rotated axis.
			Vector2 axy = new Vector2(Mathf.Cos(arot), Mathf.Sin(arot)) * 1.7f;
			Debug.DrawLine(tt - axy, tt + axy, Color.green);

			// The segment from the creature to ppos1 must cross the gate, and only from the side
			// where that line is within 90 degrees of the gate normal.
			if ((logic.intersect(tt - axy, tt + axy, wp, l1))) {
				// rotate with arot
				Vector2 line = l1 - wp;
				float  anglr = logic.a_norm(Mathf.Atan2(line.y, line.x) - (float)Math.PI / 2 - arot);

				if (Mathf.Abs(anglr) < (float)Math.PI / 2) {
					Vector2 dlt = (Vector2)(mirr.transform.position - transform.position);
					
					// The creature's offset from this gate is rotated and moved to the partner
					// gate's position.
					Vector2 po = tt + dlt + logic.vrot(wp - tt, anglr);
					
					// anglr is reused as the relative turn between the two portals plus PI; it
					// rotates the exit velocity.
					anglr = (mirr.transform.eulerAngles.z - transform.eulerAngles.z) * (float)Math.PI / 180.0f + (float)Math.PI;
					
					tl_vel = logic.vrot(vl, anglr);
					tl_pos = po;
					tl_rot = anglr;
					// The move is delayed 0.5 s while the creature is hidden.
					tl_tm = 0.5f;

					trintakle.w.make_hide(true);

					sounds.play(snd.steleport_ation);
					make_chpok();
				}
				
			} else if ((tk.jbody.c_anm == cmpr_anim.a_free && logic.intersect(tt - axy, tt + axy, wp, wp + vl * 0.7f))) {
				Vector2 line = l1 - wp;
				float  angle = logic.a_norm(Mathf.Atan2(line.y, line.x) - (float)Math.PI / 2 - arot);
				
				if (Mathf.Abs(angle) < (float)Math.PI / 2 && !jtakle.twalling && trintakle.w.jt_conn_cnt == 0) {
					tk.jbody.make_animation(cmpr_anim.a_teleport_in);


					acheivement.acheive(ach_n.ache_Teleportation_Fan);
					acheivement.acheive(ach_n.ache_Teleportation_Master);
				}
			}
		}

		// teleport actualy
		if (tl_tm > 0) {
			tl_tm -= dt;

			if(tl_tm <= 0) {
				tl_tm = 0;

				tk.make_hide(false);
				tk.make_teleportation(tl_pos, tl_rot);
				tk.come_thru_tlprt(mirr_id);
				tk.rigidbody.velocity = tl_vel;
				// Faces jbody along the exit velocity: (0,1) gives 0 degrees and (1,0) gives -90.
				tk.jbody.transform.eulerAngles = 
					new Vector3(0, 0, -Mathf.Atan2(tl_vel.x, tl_vel.y) * 180.0f / Mathf.PI);
				tk.jbody.make_animation(cmpr_anim.a_teleport_out);

				mirr.j_tm = teleport.st_j_tm;

				mirr.make_chpok();

				sounds.play(snd.steleport_ation1);
			}
		}

		// particle animation
		if (!is_helpmode && blink_tm >= 0) {
			// Advances one flash frame per 0.1 s, at 90 to 100 percent speed. Seven frames (0 to
			// 6) run before the cycle wraps to 0. atl_flash exists only outside help mode.
			blink_tm += dt * (0.9f + UnityEngine.Random.value * 0.1f);
			int bc = (int)(blink_tm / 0.1f);
			if (bc < 0 || bc > 6) {
				bc = 0;
				blink_tm = 0;
			}
			if (blink_cr != bc) {
				blink_cr = bc;
				atl_flash.SetCadr(blink_cr);
			}
		} 
	}

	//-------
	public void make_chpok() {
		Vector2 gp = transform.position;
		if (!is_helpmode) {
			// The burst sits in front of the portal at z -1.8 and is turned to the portal's angle.
			particler pr = particler.create(new Vector3(gp.x, gp.y, -1.8f), 8, 20, 1.3f);
			pr.transform.eulerAngles = new Vector3(0, 0, rot);
		}
	}

	//--------
	public override void make_a(float aa) {
		atl.renderer.material.color = new Color(1, 1, 1, aa);
	}
}
