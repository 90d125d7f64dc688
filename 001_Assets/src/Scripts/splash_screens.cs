/*
 * Shows one full-screen splash image. create() builds it under the GUI root only while w is null,
 * and sstart() then marks it started.
 */
using UnityEngine;

public class splash_screens : MonoBehaviour
{
	public static splash_screens w;

	public bool is_started = false;

	public int ccr = 0;
	public float cr_tm = 0f;
	public bool is_nmlogo = false;

	public atlas al_splash;

	public int landingpage_ui;
	
	public static void create()
	{
		print("jhuhoiuhoioiu");
		if (w == null) {
			GameObject o = new GameObject();
			o.transform.parent = control.w.gui_place;
			o.transform.localPosition = new Vector3(0f, 0f, 0f);
			o.AddComponent<splash_screens>().init();
			sstart();
		}
	}

	void init()
	{
		// In the Windows editor without is_logoineditor the object removes itself before setting
		// w, so sstart does nothing.
		if (Application.platform == RuntimePlatform.WindowsEditor && !world.is_logoineditor)
		{
			Destroy(this.gameObject);
			return;
		}

		w = this;
		
		ccr = 0;
		cr_tm = 0f;
		
		al_splash = atlas.create(transform, new Vector3(0f, 0f, 0f), Resources.Load("tex/gui/dortador_23") as Texture2D, 1);
		al_splash.make_fullatlas();
		al_splash.Awake();
		
		ccr = 3;
		is_started = false;
	}

	public static void sstart()
	{
		print("start splscr");
		if (w != null)
			w.is_started = true;
	}
	
	void Update()
	{

	}
}
