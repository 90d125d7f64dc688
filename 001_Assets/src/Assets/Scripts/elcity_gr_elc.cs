/*
 * Drives the visuals of an electric elcity element. init_graph places two holders sz.x either side
 * of the shifted centre and sizes and tilts two bolt sprites to run from hole to hole. It then
 * calls Update once. Each frame, Update compares hnd.ltm with hnd.t_on to switch glows and bolts
 * on or off, flickers them while on, and fades the holder tint while hnd is not ready. is_on keeps
 * the last state, so renderers are toggled only when it changes.
 */
using UnityEngine;

public class elcity_gr_elc:elcity_graph 
{
	public Transform tr_hold_0;
	public atlas tr_hold_0gr;
	public Transform tr_glow_00; 
	public Transform tr_glow_01; 
	public Transform tr_hold_1;
	public atlas tr_hold_1gr;
	public Transform tr_glow_10; 
	public Transform tr_glow_11; 
	
	public Transform tr_elc_0; 
	public Transform tr_elc_1; 
	
	public atlas tr_elc_0atl;
	public atlas tr_elc_1atl;
	
	public Vector2 hole_a_sh;
	public Vector2 hole_b_sh;

	public float h0x;
	public float h1x;
	public float line_h;
	
	public static float fader_tm0=0.7f;
	public Vector4[] elp;
	public int elp_cnt;
	
	public Vector2[] m_vcn;
	public int[] m_trn;
	
	public Vector2[] f_vcn;
	public int[] f_trn;
	
	public Vector2 gl_scl;
	public override void init_graph()
	{
		float stt=hnd.elc_sh;
		Vector2 sz=hnd.sz;
		
		float sscl=entity.gscl;
		
		// e.g. stt=0.2 and sz.x=2 put the holders at -1.6 and 2.4, around the centre 0.4.
		h0x=stt*sz.x-sz.x;
		h1x=stt*sz.x+sz.x;
		tr_hold_0.localPosition=new Vector3(h0x,0,0.4f);
		tr_hold_1.localPosition=new Vector3(h1x,0,0.4f);
		
		tr_elc_0atl.transform.localPosition=new Vector3(stt*sz.x,0.09f,0.7f);
		tr_elc_1atl.transform.localPosition=new Vector3(stt*sz.x,0.09f,0.6f);
	
		
		Vector3 gl_sca=new Vector3(0.25f*sscl,0.25f*sscl,1);
		
		tr_hold_1gr.transform.eulerAngles=new Vector3(0,0,180);
		float glch=2;
		tr_glow_00.localScale=gl_sca*glch;
		tr_glow_01.localScale=gl_sca*glch;
		tr_glow_10.localScale=gl_sca*glch;
		tr_glow_11.localScale=gl_sca*glch;
		Vector2 tr_sz= tr_hold_1gr.gameObject.GetComponent<atlas>().asize;
		// The hole offset along y is a fixed fraction of the holder sprite's height.
		float shx=tr_sz.y*0.27586207f;
		hole_a_sh=new Vector2(0,shx);
		hole_b_sh=new Vector2(0,-shx);

		float sec_wi=tr_elc_0.gameObject.GetComponent<atlas>().asize.x*496f/512f;
		// Stretches a bolt across the diagonal between holes, 2*sqrt(sz.x²+shx²) over the sprite
		// width; e.g. sz.x=3 and shx=0.4 give about 6.05/sec_wi.
		float tr_scx=Mathf.Sqrt(sz.x*sz.x+shx*shx)*2/sec_wi;
		// The diagonal's angle in degrees; the two bolts take opposite signs so they cross.
		float tr_scan=Mathf.Atan2(shx,sz.x)*180/Mathf.PI;
		
		tr_elc_0.localScale=new Vector3(tr_scx,0.2f*sscl,1);
		tr_elc_1.localScale=new Vector3(tr_scx,0.2f*sscl,1);
		tr_elc_0.eulerAngles=new Vector3(0,0,tr_scan);
		tr_elc_1.eulerAngles=new Vector3(0,0,-tr_scan);

		elp_cnt=11;
		//create mesh space
		int m_cn=6+elp_cnt*2;
		m_vcn=new Vector2[m_cn];
		int m_tn=(6+(elp_cnt-1)*2)*3;
		m_trn=new int[m_tn];

		int f_cn=2+(4+(elp_cnt-4-2))*2;
		f_vcn=new Vector2[f_cn*2];
		int f_tn=(f_cn-2)*3;
		f_trn=new int[f_tn*2];
		
		// z=999 is the hidden value that Update alternates with -0.2.
		tr_glow_00.localPosition=new Vector3(hole_a_sh.x,hole_a_sh.y,999);
		tr_glow_01.localPosition=new Vector3(hole_b_sh.x,hole_b_sh.y,999);
		tr_glow_10.localPosition=new Vector3(hole_a_sh.x,hole_a_sh.y,999);
		tr_glow_11.localPosition=new Vector3(hole_b_sh.x,hole_b_sh.y,999);
		
		// The glows are destroyed in help mode, and every later use of them in Update is guarded
		// by is_helpmode.
		if(hnd.is_helpmode)
		{
			Destroy(tr_glow_00.gameObject);
			Destroy(tr_glow_01.gameObject);
			Destroy(tr_glow_10.gameObject);
			Destroy(tr_glow_11.gameObject);
		}
		
		gl_scl=tr_glow_00.localScale;
		fader_tm=fader_tm0;
		Update();
	}
	public float el_sin;
	public float el_tm;
	float fader_tm;
	float ssv_y_t;
	void Update () {
		
		float dt=Time.deltaTime;
		// A zero delta skips the whole frame, so there is no flicker, spin or fade.
		if(dt==0)return;

		// The element counts as on while hnd.ltm is below hnd.t_on.
		if(hnd.ltm<hnd.t_on){
			if(!is_on)
			{
				if(!hnd.is_helpmode){
				tr_glow_00.GetComponent<MeshRenderer>().enabled=true;
				tr_glow_01.GetComponent<MeshRenderer>().enabled=true;
				tr_glow_10.GetComponent<MeshRenderer>().enabled=true;
				tr_glow_11.GetComponent<MeshRenderer>().enabled=true;
				tr_elc_0atl.SetVisible(true);
				tr_elc_1atl.SetVisible(true);
				}
				is_on=true;
			}

			if(!hnd.is_helpmode){
		// Each glow independently has a 50% chance per frame of showing at z=-0.2, which gives the
		// flicker.
		tr_glow_00.localPosition=new Vector3(hole_a_sh.x,hole_a_sh.y,(Random.value<0.5f?-0.2f:999f));
		tr_glow_01.localPosition=new Vector3(hole_b_sh.x,hole_b_sh.y,(Random.value<0.5f?-0.2f:999f));
		tr_glow_10.localPosition=new Vector3(hole_a_sh.x,hole_a_sh.y,(Random.value<0.5f?-0.2f:999f));
		tr_glow_11.localPosition=new Vector3(hole_b_sh.x,hole_b_sh.y,(Random.value<0.5f?-0.2f:999f));
			}
			el_tm+=dt;
			// Bolt frames change at most every 0.05 s, and subtracting keeps the leftover time.
			if(el_tm>0.05f){el_tm-=0.05f;
				// Adds 0 to 9 frames to tr_elc_0atl's current frame, wrapped into 0..10.
				tr_elc_0atl.SetCadr((tr_elc_0atl.cadr_i+Random.value*9f)%10f);
				tr_elc_1atl.SetCadr((tr_elc_0atl.cadr_i+Random.value*9f)%10f);
			
			}
		}else {
			if(is_on)
			{
				if(!hnd.is_helpmode){
					tr_glow_00.GetComponent<MeshRenderer>().enabled=false;
					tr_glow_01.GetComponent<MeshRenderer>().enabled=false;
					tr_glow_10.GetComponent<MeshRenderer>().enabled=false;
					tr_glow_11.GetComponent<MeshRenderer>().enabled=false;
					tr_elc_0atl.SetVisible(false);
					tr_elc_1atl.SetVisible(false);
				}
				is_on=false;
			}
		}
		
		
		el_sin+=41.1f*dt;
		
	

		
		
		
		// While not ready, fader_tm counts down from 0.7 s and the tint falls from 1 to 0.2; e.g.
		// halfway fac=0.2+0.5*0.8=0.6. Once ready, the timer resets to full.
		if(!hnd.is_ready&&fader_tm>0){
			fader_tm-=dt;
			if(fader_tm<=0)fader_tm=0;
			float fac=0.2f+fader_tm/fader_tm0*0.8f;
			Color col=new Color(fac,fac,fac,1);
			tr_hold_0gr.SetColor(col);
			tr_hold_1gr.SetColor(col);
		}else if(hnd.is_ready&&fader_tm<fader_tm0){
			fader_tm=fader_tm0;
		}
	}
}
