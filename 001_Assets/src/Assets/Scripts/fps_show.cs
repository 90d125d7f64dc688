/*
 * Singleton on-screen frame-rate counter. create returns the existing instance if there is one;
 * otherwise it builds the object and a label under control.w. Update keeps the label at the fixed
 * offset fpsp from the main camera. It counts frames and, once more than a second of real time has
 * passed, writes the rounded rate and starts a new count.
 */
using UnityEngine;

public class fps_show : MonoBehaviour {

	private double lastInterval;
	private float frames=0f;
	private float updateInterval=1.0f;

	public static fps_show w;
	public mlabel ml;

	public static Vector3 fpsp=new Vector3(-5f,14f,-60f);

	public static fps_show create () {
		if (w)
			return w;
		GameObject go=new GameObject();
		go.name="fps_show";
		go.transform.parent=control.w.transform;
		go.transform.position=fpsp;
		fps_show fp=go.AddComponent<fps_show>();
		fp.init();
		return fp;
	}

	/// <summary>
	/// Clearing w lets a later create build a fresh counter.
	/// </summary>
	public static void delete() {
		if (w) {
			Destroy(w.gameObject);
			w=null;
		}
	}

	private void init() {
		w=this;
		ml=mlabel.create_label(new Vector2(0f,0f),"0",0.5f);
		ml.SetColor(new Color(205f/255f,215f/255f,1f,1f));
		ml.SetSize(0.3f);
		ml.transform.parent=transform;
		ml.transform.localPosition=new Vector3(0f,0f,0f);
		lastInterval=Time.realtimeSinceStartup;
	}

	void Update() {
		Vector2 pp0=control.w.mcam.position;
		transform.position=(Vector3)pp0+fpsp;
		frames++;
		float now=Time.realtimeSinceStartup;
		// Uses realtimeSinceStartup, so game time scaling does not change the rate shown.
		if (now>lastInterval+updateInterval) {
			float fps=(frames+0)/(now-(float)lastInterval);
			ml.SetText(""+Mathf.Round(fps)+" fps");
			frames=0;
			lastInterval=now;
		}
	}
}
