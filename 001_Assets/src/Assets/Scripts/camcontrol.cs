using UnityEngine;


public class camcontrol : MonoBehaviour {
	public static camcontrol w;
	public static Camera gcam;

	public static float cam_size0=16;	// orthographic size of the level camera at scale 1
	public static float r_cscl=1;		// current size to cam_size0

	// the level's camera area, the start area (l,b,r,t) and the half size of the frame kept inside them
	public static float ar_l, ar_r, ar_b, ar_t;
	public static Vector4 ar1;
	public static Vector2 brs1=new Vector2(10,15);
	public static bool is_ret_x, is_ret_y;	// may the camera go back along x / y
	public static Vector4 lim;			// where the camera centre may go

	public static float cam_vel=4.0f;

	// focus animation (on the jelly at its death)
	public static float cam_focus_tm0b_def=0.5f;
	public static float cam_focus_tm0b=0.5f;	// time to zoom in
	public static int focus_on;
	public static int focus_tp;
	public static float focus_tm;
	public static Vector2 focus_p0;

	void Awake () {
		w=this;
		gcam=camera;
		cam_size0=16/world.g_xscl();
		gcam.orthographicSize=cam_size0;
		r_cscl=1;
		focus_on=0;
	}

	public static void prepare() {
		cam_size0=16/world.g_xscl();
		gcam.orthographicSize=cam_size0;
		r_cscl=1;
		focus_on=0;

		lim=new Vector4(ar_l+brs1.x,ar_b+brs1.y,ar_r-brs1.x,ar_t-brs1.y);
		if (lim.x>lim.z) {
			lim.x=lim.z=(ar_l+ar_r)*0.5f;
		}
		if (lim.y>lim.w) {
			lim.y=lim.w=(ar_b+ar_t)*0.5f;
		}
	}

	public static void putatstart() {
		Vector2 p=new Vector2(ar1.x+brs1.x,ar1.y+brs1.y);
		if (p.x>ar1.z-brs1.x) {
			p.x=(ar1.x+ar1.z)*0.5f;
		}
		if (p.y>ar1.w-brs1.y) {
			p.y=(ar1.y+ar1.w)*0.5f;
		}
		p=clamp(p);
		gcam.transform.position=new Vector3(p.x,p.y,gcam.transform.position.z);
	}

	static Vector2 clamp(Vector2 p) {
		float x=Mathf.Max(p.x,lim.x);
		float y=Mathf.Max(p.y,lim.y);
		return new Vector2((x<lim.z)?x:lim.z,(y<lim.w)?y:lim.w);
	}

	// fo: 1 zooms in on the jelly, 0 back; tp: 1 spike, 2 electricity
	public static void make_focus_anm(int fo, int tp) {
		focus_on=fo;
		focus_tp=tp;
		focus_tm=0;
		focus_p0=gcam.transform.position;
		cam_focus_tm0b=cam_focus_tm0b_def;
	}

	static float focus_scl(int tp) {
		return (tp==2)?0.55f:0.7f;
	}

	public static Vector2 mpconvert(Vector2 mp_cl) {
		Vector3 cp=gcam.transform.position;
		float pkoef=Screen.height/2.0f/gcam.orthographicSize;
		return new Vector2((mp_cl.x-Screen.width*0.5f)/pkoef+cp.x,
		                   (mp_cl.y-Screen.height*0.5f)/pkoef+cp.y);
	}

	void Update () {
		float dt=Time.deltaTime;
		Vector3 cp=gcam.transform.position;

		if (world.w.cond==world_cond.statik) {
			// menus: the level camera stays on the menu place
			focus_on=0;
			gcam.orthographicSize=cam_size0;
			r_cscl=1;
			gcam.transform.position=new Vector3(0,0,cp.z);
			return;
		}
		if (!trintakle.w) {
			return;
		}

		Vector2 jp=trintakle.w.transform.position;
		Vector2 p=cp;

		if (focus_on==1) {
			focus_tm+=dt;
			float k=(focus_tm<cam_focus_tm0b)?focus_tm/cam_focus_tm0b:1;
			k=Mathf.Sin(k*Mathf.PI*0.5f);
			p=Vector2.Lerp(focus_p0,jp,k);
			r_cscl=1+(focus_scl(focus_tp)-1)*k;
		}else{
			Vector2 tp=clamp(jp);
			float fk=dt*cam_vel;
			Vector2 np=p+(tp-p)*((fk<1)?fk:1);
			if (!is_ret_x && np.x<p.x) {
				np.x=p.x;
			}
			if (!is_ret_y && np.y<p.y) {
				np.y=p.y;
			}
			p=np;
			if (r_cscl<1) {
				r_cscl+=dt*2;
				if (r_cscl>1) {
					r_cscl=1;
				}
			}
		}

		gcam.orthographicSize=cam_size0*r_cscl;
		gcam.transform.position=new Vector3(p.x,p.y,cp.z);
	}
}
