using UnityEngine;

public class elcity_death_light : MonoBehaviour {

	public float ltm;
	public float pre_tm;

	public atlas atl;

	public Vector2 apos;

	public static elcity_death_light create(int tpe, float stime, float ang0) {
		int al=0;
		Vector2 p0=new Vector2(0f,0f),pp0=new Vector2(0f,0f), pdr0=new Vector2(0f,0f);
		switch (tpe) {
		case 0:
			al=1;
			p0=new Vector2(0.0f,342.0f);
			pp0=new Vector2(415.0f,342.0f);
			pdr0=new Vector2(398.0f,64.0f);
			break;
		case 1:
			al=1;
			p0=new Vector2(0+415.0f,0+276.0f);
			pp0=new Vector2(480.0f,276.0f);
			pdr0=new Vector2(461.0f,126.0f);
			break;
		case 2:
			al=2;
			p0=new Vector2(0f,341f);
			pp0=new Vector2(425f,341f);
			pdr0=new Vector2(411f,98f);
			break;
		case 3:
			al=2;
			p0=new Vector2(0+425f,0+341f);
			pp0=new Vector2(368f,341f);
			pdr0=new Vector2(356f,243f);
			break;
		}
		Texture2D atex=texpack.tex4name("death_el_atlas_0"+al);
		atlas aaa=atlas.create(entity.amb_onlevel.transform,new Vector3(0f,0f,0f),atex,1);
		aaa.make_atlasset(0,p0,pp0, new Vector2(1f,3f), pdr0);
		aaa.SetScale(0.5f);
		aaa.SetVisible(stime==0f);
		elcity_death_light edl=aaa.gameObject.AddComponent<elcity_death_light>();
		edl.atl=aaa;
		edl.ltm=0f;
		edl.pre_tm=stime;
		Vector2 p2;
		float ug2;
		if (ang0<1f) {
			ug2=ang0;
			p2=new Vector2(20.0f*ug2,30.0f);
		} else if (ang0<2f) {
			ug2=2f-ang0;
			p2=new Vector2(20.0f,30.0f*ug2);
		} else if (ang0<3f) {
			ug2=3f-ang0;
			p2=new Vector2(20.0f*ug2,0.0f);
		} else {
			ug2=ang0-3f;
			p2=new Vector2(0.0f,30f*ug2);
		}
		Vector2 vv3;
		vv3=p2-new Vector2(10f,15f);
		float angg=Mathf.Atan2(vv3.y,vv3.x);
		edl.apos=vv3;
		edl.transform.eulerAngles=new Vector3(0f,0f,angg*180f/Mathf.PI);

		return edl;
	}

	void Update() {

		float dt=Time.deltaTime;
		if (pre_tm>0f) {
			pre_tm-=dt;
			if (pre_tm<=0f)
				atl.SetVisible(true);
		} else {
			ltm+=dt;
			float bbt=0.09f, btf=0.32f;
			if (ltm<bbt*3f) {
				float cadr=ltm/bbt;
				atl.SetCadr(cadr);
			} else {
				float f1=1f-(ltm-bbt*3f)/btf;
				if (f1>0f) {
					atl.arenderer.material.color=new Color(1f,1f,1f,f1);
				} else {
					Destroy(gameObject);
				}
			}
		}

		Vector2 pp0;
		pp0=camcontrol.gcam.transform.position;
		float ugg=camcontrol.r_cscl;
		Vector2 pp1=pp0+apos*ugg;
		transform.position=new Vector3(pp1.x,pp1.y,-5f);
		transform.localScale=new Vector3(ugg,ugg,1f);
	}
}
