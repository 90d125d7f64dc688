/*
 * Shows a short one-off flash sprite cut from one of four regions of a death-effect texture.
 * create picks the region and texture from tpe, hides the sprite until the start delay has run
 * out, and aims it from the centre of a 20×30 frame toward a point on that frame's border chosen
 * by ang0. Update then plays three frames, fades the sprite out and destroys its object. Every
 * frame it is placed at the camera position plus the stored offset, both scaled by the camera
 * scale.
 */
using UnityEngine;

public class elcity_death_light : MonoBehaviour {

	public float ltm;
	public float pre_tm;

	public atlas atl;

	public Vector2 apos;

	public static elcity_death_light create(int tpe, float stime, float ang0) {
		// al chooses texture "death_el_atlas_01" (tpe 0 and 1) or "_02" (tpe 2 and 3); any other
		// tpe leaves al 0 and all regions zero.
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
		atlas datl=atlas.create(entity.amb_onlevel.transform,new Vector3(0f,0f,0f),atex,1);
		datl.make_atlasset(0,p0,pp0, new Vector2(1f,3f), pdr0);
		datl.SetScale(0.5f);
		// Only a zero delay shows the sprite at once; a positive delay lets Update turn it on when
		// pre_tm reaches zero.
		datl.SetVisible(stime==0f);
		elcity_death_light edl=datl.gameObject.AddComponent<elcity_death_light>();
		edl.atl=datl;
		edl.ltm=0f;
		edl.pre_tm=stime;
		Vector2 p2;
		float k;
		// ang0 in [0,4) walks the border of a 20×30 frame: top edge, right edge downward, bottom
		// edge backward, left edge upward. For example, ang0=0.5 gives p2=(10,30), so dv=(0,15)
		// and the rotation is 90°.
		if (ang0<1f) {
			k=ang0;
			p2=new Vector2(20.0f*k,30.0f);
		} else if (ang0<2f) {
			k=2f-ang0;
			p2=new Vector2(20.0f,30.0f*k);
		} else if (ang0<3f) {
			k=3f-ang0;
			p2=new Vector2(20.0f*k,0.0f);
		} else {
			k=ang0-3f;
			p2=new Vector2(0.0f,30f*k);
		}
		Vector2 dv;
		dv=p2-new Vector2(10f,15f);
		float angg=Mathf.Atan2(dv.y,dv.x);
		edl.apos=dv;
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
			// Three frames last 0.09 s each, so cadr runs from 0 to 3 over the first 0.27 s. The
			// sprite then fades over 0.32 s; at ltm=0.43 the alpha is 0.5.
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
		float csc=camcontrol.r_cscl;
		// Both the offset and the scale follow camcontrol.r_cscl, so the flash keeps the same spot
		// on screen as the camera zooms.
		Vector2 pp1=pp0+apos*csc;
		transform.position=new Vector3(pp1.x,pp1.y,-5f);
		transform.localScale=new Vector3(csc,csc,1f);
	}
}
