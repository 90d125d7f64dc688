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

			// sounds: an AudioSource for each of its AudioSource fields
			GameObject sndGo = Make("sounds");
			sounds snd = sndGo.AddComponent<sounds>();
			foreach (FieldInfo f in typeof(sounds).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.FieldType == typeof(AudioSource))
					f.SetValue(snd, Make(f.Name, sndGo.transform).AddComponent<AudioSource>());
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

			foreach (string p in new[] { "par_gumparts", "par_fog", "par_gumcoal0_parts", "par_gumcoal1_smoke", "par_dust",
				"par_gumparts_full", "par_coinpar", "par_magic_meat", "par_drops_a", "par_drops_b", "par_drops_a_stat",
				"par_drops_a_stat1", "par_drops_a_tel" })
				Player.RegisterPrefab("objs/_particles/" + p, go => go.AddComponent<ParticleSystem>());
		}

		static mlabel Label(string name, Transform parent)
		{
			return Make(name, parent, GuiLayer).AddComponent<mlabel>();
		}
	}
}
