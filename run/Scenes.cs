// The host's part of Green Jelly: the two scenes and the prefabs as the Unity project holds them, built in
// code for the engine stand-in (UnityEngine.Player). Only objects, components and the references that the
// game reads and never sets itself; every rule stays in the game's classes.
using System;
using System.Reflection;
using UnityEngine;

namespace GreenJellyRun
{
	public static class Scenes
	{
		public const string First = "loader";
		public const string Game = "gamescene";

		public const int GuiLayer = 12;
		public const int RoomLayer = 8;

		public static void Register()
		{
			Player.RegisterScene(First, BuildFirst);
			Player.RegisterScene(Game, BuildGame);
			RegisterPrefabs();
		}

		// Loads the first scene; the game goes on by itself from there (Application.LoadLevel("gamescene")).
		public static void Start()
		{
			Player.LoadScene(First);
		}

		static GameObject Make(string name, Transform parent = null, int layer = 0)
		{
			GameObject go = new GameObject();
			go.name = name;
			go.layer = layer;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = new Vector3(0, 0, 0);
			go.transform.localScale = new Vector3(1, 1, 1);
			return go;
		}

		// The first scene: a camera and the logo screen.
		static void BuildFirst()
		{
			GameObject cam = Make("Main Camera");
			cam.transform.position = new Vector3(0, 0, -100);
			cam.AddComponent<Camera>().orthographicSize = 15f / world.g_xscl();

			Make("splash_screens").AddComponent<splash_screens_1st>();
		}

		// gamescene: the scene-placed components of the game and what they are given in the scene.
		static void BuildGame()
		{
			Make("DortaDorPluginSystem").AddComponent<BaseComponentClass>();
			Make("PluginMessageReciever").AddComponent<PluginMessageReciever>();

			// the menu camera (layer 12) with the fader in front of it
			GameObject guiCam = Make("gui_camera", null, GuiLayer);
			guiCam.transform.position = new Vector3(0, 0, -100);
			guiCam.AddComponent<Camera>();
			GameObject fader = Make("fader", guiCam.transform, GuiLayer);
			fader.transform.localPosition = new Vector3(-5555, -5555, -5555);
			fader.transform.localScale = new Vector3(80, 80, 1);
			fader.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Added/SimpleAlpha"));
			fader.AddComponent<MeshFilter>();

			// the level camera (layer 0)
			GameObject levelCam = Make("level_camera");
			levelCam.transform.position = new Vector3(0, 0, -50);
			levelCam.AddComponent<Camera>();
			levelCam.AddComponent<camcontrol>();

			// the menus' place: its origin is the bottom left corner of the 20x30 frame
			GameObject guiPlace = Make("gui_place", null, GuiLayer);
			guiPlace.transform.position = new Vector3(-10, -15, 0);

			GameObject wallHelper = Make("wall_helper");
			wallHelper.transform.position = new Vector3(-5555, -5555, 0);
			wallHelper.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Added/SimpleAlpha"));

			control ctrl = Make("control").AddComponent<control>();
			ctrl.mcam = guiCam.transform;
			ctrl.gui_place = guiPlace.transform;

			world wld = Make("world").AddComponent<world>();
			wld.m_fader = fader.transform;
			wld.m_wall_helper = wallHelper;

			Make("menus").AddComponent<menus>();
			Make("files").AddComponent<files>();
			Make("dbgr").AddComponent<dbgr>();

			// sounds: an AudioSource for each of its AudioSource fields, with a blank clip of one second by its name
			GameObject sndGo = Make("sounds");
			sounds snd = sndGo.AddComponent<sounds>();
			foreach (FieldInfo f in typeof(sounds).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.FieldType == typeof(AudioSource))
				{
					AudioSource src = Make(f.Name, sndGo.transform).AddComponent<AudioSource>();
					src.clip = AudioClip.Create(f.Name, 44100, 1, 44100, false, false);
					f.SetValue(snd, src);
				}
				else if (f.FieldType == typeof(GameObject))
					f.SetValue(snd, Make(f.Name, sndGo.transform));
			}
		}

		// The prefabs of the start and the menus (objs/...), each with the components the code looks up and the
		// references it reads.
		static void RegisterPrefabs()
		{
			Player.RegisterPrefab("objs/roomsel_place", go =>
			{
				go.layer = RoomLayer;
				room_select rs = go.AddComponent<room_select>();
				GameObject cam = Make("galcam", go.transform, RoomLayer);
				cam.transform.localPosition = new Vector3(0, 0, -100);
				cam.AddComponent<Camera>();
				rs.galcam = cam.transform;
			});

			Player.RegisterPrefab("objs/afterlevel_place", go =>
			{
				go.layer = GuiLayer;
				afterlevel al = go.AddComponent<afterlevel>();
				al.atl_place = Make("atl_place", go.transform, GuiLayer).AddComponent<atlas>();
				al.atl_greats = Label("atl_greats", go.transform);
				al.by_level_num = Label("by_level_num", go.transform);
				al.by_level_lb = Label("by_level_lb", go.transform);
				al.by_crystals_num = Label("by_crystals_num", go.transform);
				al.by_crystals_lb = Label("by_crystals_lb", go.transform);
				al.by_time_num = Label("by_time_num", go.transform);
				al.by_time_lb = Label("by_time_lb", go.transform);
				al.total_num = Label("total_num", go.transform);
				al.total_lb = Label("total_lb", go.transform);
			});

			Player.RegisterPrefab("objs/help_sym", go => go.AddComponent<help_sym>());

			Player.RegisterPrefab("objs/zoomshine_round", go =>
			{
				go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Added/Additive"));
				go.AddComponent<MeshFilter>();
				go.AddComponent<zoomshine>();
			});

			Player.RegisterPrefab("objs/show_warning", go =>
			{
				show_warning sw = go.AddComponent<show_warning>();
				sw.al_scull = Make("al_scull", go.transform).transform;
				sw.al_arrow = Make("al_arrow", go.transform).transform;
			});

			RegisterLevelPrefabs();

			foreach (string p in new[] { "par_gumparts", "par_fog", "par_gumcoal0_parts", "par_gumcoal1_smoke", "par_dust",
				"par_gumparts_full", "par_coinpar", "par_magic_meat", "par_drops_a", "par_drops_b", "par_drops_a_stat",
				"par_drops_a_stat1", "par_drops_a_tel" })
				Player.RegisterPrefab("objs/_particles/" + p, go => go.AddComponent<ParticleSystem>());
		}

		// The level's prefabs (entity.create, trintakle, jtakle_chain, jujube_body, elcity): each entity's
		// component with its kind (entity.tp, which the prefab sets), the rigidbodies the tentacles move, and the
		// parts and atlases their code reads.
		static void RegisterLevelPrefabs()
		{
			Player.RegisterPrefab("objs/_takles/trintakle", go =>
			{
				go.AddComponent<Rigidbody>().isKinematic = true;	// the jelly hangs where it starts until a tentacle holds
				go.AddComponent<trintakle>().tp = w_type.character;
			});
			Player.RegisterPrefab("objs/_takles/jtakle", go =>
			{
				jtakle jt = go.AddComponent<jtakle>();
				jt.cnp = new Vector2[0];	// a prefab's serialized array is empty, not null, until make_cnpcalc fills it
				GameObject bass = Make("jt_bass", go.transform);
				bass.AddComponent<Rigidbody>().useGravity = false;
				jt.jt_bass = bass.transform;
				jt.al_takl = PrefabAtlas("al_takl", go.transform, "_png/char_atl", new Vector2(6, 385), new Vector2(419, 125), new Vector2(1, 1));
			});
			Player.RegisterPrefab("objs/_takles/jtakle_chain_b", go =>
			{
				jtakle_chain jc = go.AddComponent<jtakle_chain>();
				jc.trigid = go.AddComponent<Rigidbody>();
				jc.trigid.useGravity = false;
			});
			Player.RegisterPrefab("objs/_takles/trtrail", go => go.AddComponent<TrailRenderer>());

			Player.RegisterPrefab("objs/_entity/wall", go => go.AddComponent<wall>().tp = w_type.wall);
			Player.RegisterPrefab("objs/_entity/wall_circle", go =>
			{
				wall_circle wc = go.AddComponent<wall_circle>();
				wc.tp = w_type.wall_circle;
				wc.tr_rotator = Make("rotator", go.transform).transform;
				wc.ts_circle = Make("circle", go.transform);
			});
			Player.RegisterPrefab("objs/_entity/spike", go => go.AddComponent<spike>().tp = w_type.spike);
			Player.RegisterPrefab("objs/_entity/coin", go =>
			{
				coin c = go.AddComponent<coin>();
				c.tp = w_type.coin;
				c.tplace = Make("tplace", go.transform);
			});
			Player.RegisterPrefab("objs/_entity/finish", go => go.AddComponent<finish>().tp = w_type.finish);
			Player.RegisterPrefab("objs/_entity/elcity", go => go.AddComponent<elcity>().tp = w_type.elcity);
			Player.RegisterPrefab("objs/_entity/teleport", go => go.AddComponent<teleport>().tp = w_type.teleport);
			Player.RegisterPrefab("objs/_entity/batut", go => go.AddComponent<batut>().tp = w_type.batut);

			// the electric line between two holders, and the clock hand
			Player.RegisterPrefab("objs/_entity/_elcity/elc_gr_elc", go =>
			{
				elcity_gr_elc ge = go.AddComponent<elcity_gr_elc>();
				ge.tr_hold_0 = Make("hold_0", go.transform).transform;
				ge.tr_hold_0gr = PrefabAtlas("hold_0gr", ge.tr_hold_0, "_png/parts", new Vector2(0, 256), new Vector2(64, 64), new Vector2(1, 1));
				ge.tr_glow_00 = Glow("glow_00", ge.tr_hold_0);
				ge.tr_glow_01 = Glow("glow_01", ge.tr_hold_0);
				ge.tr_hold_1 = Make("hold_1", go.transform).transform;
				ge.tr_hold_1gr = PrefabAtlas("hold_1gr", ge.tr_hold_1, "_png/parts", new Vector2(0, 256), new Vector2(64, 64), new Vector2(1, 1));
				ge.tr_glow_10 = Glow("glow_10", ge.tr_hold_1);
				ge.tr_glow_11 = Glow("glow_11", ge.tr_hold_1);
				ge.tr_elc_0atl = PrefabAtlas("elc_0", go.transform, "_png/electro_anim_atl", new Vector2(0, 1024), new Vector2(512, 100), new Vector2(2, 5));
				ge.tr_elc_1atl = PrefabAtlas("elc_1", go.transform, "_png/electro_anim_atl", new Vector2(0, 1024), new Vector2(512, 100), new Vector2(2, 5));
				ge.tr_elc_0 = ge.tr_elc_0atl.transform;
				ge.tr_elc_1 = ge.tr_elc_1atl.transform;
			});
			Player.RegisterPrefab("objs/_entity/_elcity/elc_gr_clock", go =>
			{
				elcity_gr_clock gc = go.AddComponent<elcity_gr_clock>();
				gc.cl_hold = Make("cl_hold", go.transform).transform;
				gc.cl_base = Make("cl_base", gc.cl_hold).transform;
				gc.cl_el = Make("cl_el", gc.cl_hold).transform;
				gc.cl_circle = Make("cl_circle", go.transform);
			});
		}

		// An atlas as a prefab holds it: its texture (under tex/) and one frame set: where it starts, the cell size,
		// the cells across and down, the anchor in the middle. Its Awake makes it from these.
		static atlas PrefabAtlas(string name, Transform parent, string tex, Vector2 st, Vector2 csz, Vector2 ssz)
		{
			atlas at = Make(name, parent, parent.gameObject.layer).AddComponent<atlas>();
			at.texture_name = tex;
			at.resize_atlas(1);
			at.atl_st[0] = st;
			at.atl_csz[0] = csz;
			at.atl_ssz[0] = ssz;
			at.atl_anc[0] = csz * 0.5f;
			return at;
		}

		static Transform Glow(string name, Transform parent)
		{
			GameObject go = Make(name, parent);
			go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Added/Additive"));
			return go.transform;
		}

		static mlabel Label(string name, Transform parent)
		{
			return Make(name, parent, GuiLayer).AddComponent<mlabel>();
		}
	}
}
