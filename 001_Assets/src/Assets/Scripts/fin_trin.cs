/*
 * Animates a final body that drops, bounces once and settles. anm_cnd counts the landings at
 * y=-5.6. The first landing reverses the speed at 30%, sets afterlevel.is_active and makes a
 * bubble. The second landing stops the body and makes a smaller bubble. The trail time eases
 * toward a value taken from the speed, and the body turns toward 180° before the first landing and
 * 0° after.
 */
using UnityEngine;

public class fin_trin : MonoBehaviour 
{
	public jujube_body jbody;
	public float ju_ovel;
	public int anm_cnd;
	public static fin_trin create(Transform _par,Vector3 _spos)
	{
			GameObject go=new GameObject();
			go.name="trintakle_final";
			go.transform.parent=_par;
			go.transform.position=_spos;
		
			fin_trin fin= go.AddComponent<fin_trin>();
			fin.init();
			return fin;
	}
	public void init()
	{
		jbody=jujube_body.create(null);
		jbody.transform.parent=transform;
		jbody.transform.localPosition=new Vector3(0,0,0);
		jbody.SetLayer(12);
		anm_cnd=0;
	}
	void Update () {
		float dt=Time.deltaTime;
		
		if(anm_cnd==0||anm_cnd==1){
		
			Vector3 pos=jbody.transform.position;
			if(pos.y>-10){
			pos.y-=ju_ovel*dt;
			ju_ovel+=dt*11.2f;
				if(pos.y<=-5.6f){pos.y=-5.6f;
					if(anm_cnd==0){
						ju_ovel=-ju_ovel*0.3f;
						afterlevel.is_active=true;
						jbody.make_bubble(0.3f,18f,1.1f);
					}else {
						ju_ovel=0;
						jbody.make_bubble(0.07f,22f,0.7f);	
					}
					anm_cnd++;
				}
			jbody.transform.position=pos;
			}
		}
		
		if(anm_cnd<3)
		{
			float sc_spd=0;
			float j_tr=jbody.trtrace.time;
			float gl_v=ju_ovel;
			gl_v=(gl_v-4f)*0.36f;
			if(gl_v<0)gl_v=0;else if(gl_v>1.3f)gl_v=1.3f;
			if(j_tr<(gl_v-0.01f))sc_spd=1;
			else if(j_tr>(gl_v+0.01f))sc_spd=-2;
			
			jbody.trtrace.time=j_tr+sc_spd*dt;
		}
		
		float ang_spd=540;
		float tr_ang=(anm_cnd==0?180:0);
		float ang=jbody.transform.eulerAngles.z;
		// Wrapping ang into tr_ang±180 makes the turn take the shorter way.
		while(ang<tr_ang-180){ang+=360;}
		while(ang>tr_ang+180){ang-=360;}

		if(ang<tr_ang){
			ang+=dt*ang_spd;
			if(ang>tr_ang)ang=tr_ang;
		}else if(ang>tr_ang){
			ang-=dt*ang_spd;
			if(ang<tr_ang)ang=tr_ang;
		}
		jbody.transform.eulerAngles=new Vector3(0,0,ang);
		
		jbody.explore();
	}
}
