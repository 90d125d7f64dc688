/*
 * Holds the game's shared settings and the state of the level being played, and drives the start
 * sequence and the level timers each frame. Awake fixes the screen scale and the language. Start
 * sorts out the platform, builds the root objects, reads the sound settings and decides between
 * the free and the full version. Update shows the splash, then, after splash_tm0 seconds of its
 * own clock, the landing page and the start menu. During a level it moves cond from pre_play to
 * play, counts gtime, and calls files.apply_leveldata or make_final when restart_tm or final_tm
 * runs out.
 */
using UnityEngine;


public class world : MonoBehaviour {
	public static world w;

	// screen: the 20x30 frame of the game fits the screen; xscl<1 when the screen is taller, y2xk>1 when wider
	public static float xscl=1;
	/// <summary>
	/// Worked from the same ratio as xscl. On 1920x1080, 1.5*1920/1080 is about 2.67, so xscl stays
	/// 1 and y2xk is 2.67. On 1080x1920 the ratio is 0.84375, xscl takes that value and y2xk comes
	/// out as exactly 1.
	/// </summary>
	public static float y2xk=1;
	public static float stat_dt=1.0f/30;
	/// <summary>
	/// Update divides Time.deltaTime by this for the splash clock and for gtime, while restart_tm
	/// and final_tm count down with the raw Time.deltaTime.
	/// </summary>
	public static float game_timescale=1.0f;

	// rooms and levels (room -1 is the free version's room)
	public static int max_room=3;
	public static int max_level=20;
	public static int max_freelevel=6;
	public static int r1_freelevel=3;
	public static bool is_freemium=true;
	public static bool is_freem_st=true;

	public static bool is_cheat_levelopen=false;
	public static mlabel is_cheat_levelopn_al;
	public static float is_cheat_levelopn_tm;

	// platform
	public static bool is_mac;
	public static bool is_android;
	public static bool is_andr_nook=false;
	public static bool is_andr_amzn;
	public static bool is_xpromo_inited=false;
	public static bool is_logoineditor=false;

	// language and fonts
	public static lang ln=lang.en;
	public static string l_str="en";
	public static bool is_ln_asian;
	public static string font_str="arial";
	public static string font_bold_str="arial_bold";

	// build
	public static string app_id="com.dortador.greenjelly";
	public static string app_full_id="com.dortador.greenjelly.full";
	public static string build_date="2013.10";
	public static int build_andr_num=1;

	public static GameObject wall_helper;

	static LocData loc_ln;
	static string loc_ln_str;
	static LocData loc_en;

	// scene
	public Transform m_fader;
	public GameObject m_wall_helper;

	// the level
	public int room;
	public int level;
	public int room_cselected;
	public bool is_helpmode;
	public world_cond cond;
	public int n_takles=3;
	public int coinsn;
	public float br_l, br_r, br_b, br_t;
	public int lvl_dx, lvl_dy;
	public float pts_01, pts_02, pts_03;
	public int pts_04;
	public float g_time;
	public float gtime;
	public bool is_bestscore;

	public static float pts_level=1000;
	public static float pts_candy=500;
	public static float pts_second=20;
	/// <summary>
	/// Example with these values: 2 candies in 45 s give 1000 + 1000 + floor(15 * 20) = 2300; at 60
	/// s or more the time bonus is 0.
	/// </summary>
	public static float tm_bonus0=60;

	/// <summary>
	/// Countdowns in seconds, where 0 means none is pending; this is why the two make_*_after
	/// methods never store 0.
	/// </summary>
	public float restart_tm;
	public float final_tm;

	public int st_phase;
	public static float splash_tm0=2.0f;
	float last_rt;

	void Awake () {
		w=this;
		wall_helper=m_wall_helper;

		xscl=g_xscl();
		y2xk=1.5f*Screen.width/Screen.height/xscl;

		ln=lang4system(Application.systemLanguage);
		if (Resources.Load("Localization/"+ln.ToString())==null) {
			ln=lang.en;
		}
		l_str=ln.ToString();
		is_ln_asian=(ln==lang.ja)||(ln==lang.zh)||(ln==lang.ko);

		room=-1;
		level=0;
		room_cselected=-1;
		is_helpmode=false;
		cond=world_cond.statik;
		st_phase=0;
		last_rt=Time.realtimeSinceStartup;
	}

	void Start () {
		RuntimePlatform rp=Application.platform;
		bool is_amzn=PluginParameters.pluginParameters.usedStoreName==PluginConstants.StoreNames.AmaznStore;
		is_mac=(rp==RuntimePlatform.OSXPlayer)||(rp==RuntimePlatform.OSXEditor);
		is_andr_amzn=(rp==RuntimePlatform.Android)&&is_amzn;
		is_android=(rp==RuntimePlatform.Android)&&!is_amzn&&!is_andr_nook;

		entity.ambience=make_root("ambience");
		entity.amb_onlevel=make_root("amb_onlevel");
		entity.scene=make_root("scene");
		entity.creatures=make_root("creatures");

		texpack.initialize();
		gbutton.initialize();
		info_room.init_rooms();

		sounds.snd_on=PlayerPrefs.GetInt("snd_on",1)==1;
		sounds.mus_on=PlayerPrefs.GetInt("mus_on",1)==1;

		string dev_md=PlayerPrefs.GetString("full_purchase_devId",string.Empty);
		// The full version needs both the saved flag at 1 and a saved device value equal to
		// logic.crypt_md5 of this device's id, so a flag saved with another device's id leaves
		// is_freemium true.
		is_freemium=!(PlayerPrefs.GetInt("full_purchased",0)==1 && dev_md==logic.crypt_md5(id_string()));
		print("world start: "+(is_freemium?"free version":"full version")+", language "+l_str);
	}

	static GameObject make_root(string nm) {
		GameObject go=new GameObject();
		go.name=nm;
		go.transform.position=new Vector3(0,0,0);
		return go;
	}

	void Update () {
		float rt=Time.realtimeSinceStartup;
		stat_dt=rt-last_rt;
		if (stat_dt>0.1f) {
			stat_dt=0.1f;
		}
		last_rt=rt;

		float dt=Time.deltaTime/game_timescale;

		// the splash, then the start menu
		if (st_phase==0) {
			splash_screens.create();
			st_phase=1;
		}else
		if (st_phase==1) {
			// The splash clock only runs once the splash reports is_started. With splash_tm0 at 2
			// and 30 frames a second, that is about 60 frames. A missing splash goes straight to
			// the menus.
			splash_screens sp=splash_screens.w;
			if (sp!=null && sp.is_started) {
				sp.cr_tm+=dt;
			}
			if (sp==null || sp.cr_tm>=splash_tm0) {
				if (sp!=null) {
					Destroy(sp.gameObject);
					splash_screens.w=null;
				}
				show_landingpage.create();
				nfc_startmenu.create();
				st_phase=2;
			}
		}

		// the level
		if (cond==world_cond.pre_play) {
			if (!is_helpmode) {
				level_num.create();
				trintakle.w.g_start_activate(1,true);
			}
			cond=world_cond.play;
		}
		if (cond==world_cond.play) {
			gtime+=dt;
		}
		if (restart_tm>0) {
			restart_tm-=Time.deltaTime;
			if (restart_tm<=0) {
				restart_tm=0;
				files.apply_leveldata();
			}
		}
		if (final_tm>0) {
			final_tm-=Time.deltaTime;
			if (final_tm<=0) {
				final_tm=0;
				make_final();
			}
		}
	}

	// ----------------------- LEVEL -----------------------

	public void clean() {
		restart_tm=0;
		final_tm=0;
		gtime=0;
		help_sym.Disappear();
	}

	public void apply_prestart() {
		coinsn=0;
		gtime=0;
		g_time=0;
		pts_01=0;
		pts_02=0;
		pts_03=0;
		pts_04=0;
		is_bestscore=false;
		restart_tm=0;
		final_tm=0;
		control.w.slidetrace=slide_trace.create(16);
		cond=world_cond.pre_play;
	}

	public void SetRoom(int rm) {
		room=rm;
		room_cselected=rm;
	}

	public void make_restart_after(float tm) {
		// Once a final is scheduled, a later restart request is ignored, so finishing a level wins
		// over a death that follows it.
		if (cond==world_cond.pre_final) {
			return;
		}
		cond=world_cond.pre_restart;
		// Max keeps the countdown positive, so a delay of 0 still fires on the next Update instead
		// of reading as no restart.
		restart_tm=Mathf.Max(tm,0.001f);
	}

	public void make_final_after(float tm) {
		cond=world_cond.pre_final;
		restart_tm=0;
		final_tm=Mathf.Max(tm,0.001f);
	}

	void make_final() {
		g_time=gtime;
		pts_01=pts_level;
		pts_02=coinsn*pts_candy;
		// The time bonus falls by pts_second for each second used out of tm_bonus0 and stops at 0;
		// Floor keeps it whole before the int cast of the total.
		pts_03=Mathf.Floor(Mathf.Max(0,tm_bonus0-g_time)*pts_second);
		pts_04=(int)(pts_01+pts_02+pts_03);

		info_level li=info_room.lv_info(room,level);
		// Compares against the stored info before save_info runs, and counts only when the level
		// already reads as completed and the new total beats l_score.
		is_bestscore=li.is_completed && pts_04>li.l_score;
		info_room.save_info();

		afterlevel.operate(1);
	}

	// the free version's levels: room 1's first levels, then the first level of each next room
	public static Vector2 freemium_rl(int lv) {
		// x is the room and y the level. With r1_freelevel 3, lv 2 gives (0,2), lv 3 gives (0,3),
		// lv 4 gives (1,0) and lv 5 gives (2,0).
		if (lv<=r1_freelevel) {
			return new Vector2(0,lv);
		}
		return new Vector2(lv-r1_freelevel,0);
	}

	// this device's id
	public static string id_string() {
		return SystemInfo.deviceUniqueIdentifier;
	}

	// ----------------------- SCREEN -----------------------

	public static float g_xscl() {
		float k=1.5f*Screen.width/Screen.height;
		return (k<1.0f)?k:1.0f;
	}

	// world units per screen pixel of the menu camera
	public static float g_wscl() {
		return 30.0f/(g_xscl()*Screen.height);
	}

	static float px_round(float v, float sh) {
		float ps=g_wscl();
		// Converts to pixels, shifts by sh, rounds and shifts back. With a pixel of 0.02 units,
		// 0.334 is 16.7 pixels and becomes 0.34 for sh 0. For sh 0.5 it is 16.2, rounded to 16,
		// plus 0.5, which gives 0.33.
		return (Mathf.Round(v/ps-sh)+sh)*ps;
	}

	// on the pixel grid
	public static Vector3 v3accurate(Vector3 v) {
		return new Vector3(px_round(v.x,0),px_round(v.y,0),v.z);
	}

	public static void t2accurate(Transform tr) {
		tr.position=v3accurate(tr.position);
	}

	// on pixel centres (centred texts)
	public static void t2accurate_half(Transform tr) {
		Vector3 p=tr.position;
		tr.position=new Vector3(px_round(p.x,0.5f),px_round(p.y,0.5f),p.z);
	}

	// ----------------------- LANGUAGE -----------------------

	public static lang lang4system(SystemLanguage sl) {
		switch (sl) {
		case SystemLanguage.Russian: return lang.ru;
		case SystemLanguage.German: return lang.de;
		case SystemLanguage.French: return lang.fr;
		case SystemLanguage.Italian: return lang.it;
		case SystemLanguage.Spanish: return lang.es;
		case SystemLanguage.Japanese: return lang.ja;
		case SystemLanguage.Chinese: return lang.zh;
		case SystemLanguage.Korean: return lang.ko;
		case SystemLanguage.Portuguese: return lang.pt_BR;
		}
		return lang.en;
	}

	static LocData load_loc(string lstr) {
		string path="Localization/"+lstr;
		if (Resources.Load(path)==null) {
			return null;
		}
		return LocData.LoadLocInfo(path);
	}

	static string loc_find(LocData ld, string key) {
		if (ld==null || ld.locXmlData==null || ld.locXmlData.str==null) {
			return null;
		}
		foreach (Str s in ld.locXmlData.str) {
			if (s.key==key) {
				return s.val;
			}
		}
		return null;
	}

	public static string string4key(string key) {
		// The table is reloaded only when l_str has changed since the last call. For a non-null
		// key the result is never null: a key missing from both tables comes back as the key
		// itself.
		if (loc_ln_str!=l_str) {
			loc_ln_str=l_str;
			loc_ln=load_loc(l_str);
		}
		string res=loc_find(loc_ln,key);
		if (res==null) {
			if (loc_en==null) {
				loc_en=load_loc("en");
			}
			res=loc_find(loc_en,key);
		}
		if (res==null) {
			res=key;
		}
		return res;
	}
}
