/*
 * Builds a soft, squashable character body and animates it every time explore() is called. Two
 * 13×13 vertex grids (bottom and top layers) share one atlas texture, and atlas sprites for eyes,
 * eyeballs, brows and mouth hang under atl_eyegray. The current cmpr_anim state in c_anm picks a
 * target composite fcom_n, an optional second composite fcom_s and a blend factor fsi_k.
 * explore_form blends them into fcom_c and rebuilds both meshes from it through pnt_by_pcm, and
 * explore_face eases the face sprites toward fcom_c. init (run by create) must finish before any
 * other call, because it builds the meshes, sprites and the jbcoms table that every later step
 * indexes.
 */
using UnityEngine;

/// <summary>
/// sg_xc and sg_yc are static, so every instance shares one grid size. Both meshes and explore_form
/// index vertex (xi,yi) as xi+sg_xc*yi, so the values must not change after init_forms has sized
/// vls_b and vls_t.
/// </summary>
public class jujube_body : MonoBehaviour
{
	/// <summary>
	/// The static int sg_xc.
	/// </summary>
	public static int sg_xc = 13;
	/// <summary>
	/// The static int sg_yc.
	/// </summary>
	public static int sg_yc = 13;
	//--------
	/// <summary>
	/// The trin.
	/// </summary>
	public trintakle trin;
	/// <summary>
	/// The prigid.
	/// </summary>
	public Rigidbody prigid;
	/// <summary>
	/// The tf_bot.
	/// </summary>
	public Transform tf_bot;
	/// <summary>
	/// The tf_top.
	/// </summary>
	public Transform tf_top;
	/// <summary>
	/// The mesh_b.
	/// </summary>
	public Mesh mesh_b;
	/// <summary>
	/// The mesh_t.
	/// </summary>
	public Mesh mesh_t;
	/// <summary>
	/// The vls_b.
	/// </summary>
	public Vector3[] vls_b;
	/// <summary>
	/// The vls_t.
	/// </summary>
	public Vector3[] vls_t;
	/// <summary>
	/// The atl_eyegray.
	/// </summary>
	public atlas atl_eyegray;
	/// <summary>
	/// The atl_leye.
	/// </summary>
	public atlas atl_leye;
	/// <summary>
	/// The atl_reye.
	/// </summary>
	public atlas atl_reye;
	/// <summary>
	/// The atl_leyb.
	/// </summary>
	public atlas atl_leyb;
	/// <summary>
	/// The atl_reyb.
	/// </summary>
	public atlas atl_reyb;
	/// <summary>
	/// The atl_lbrow.
	/// </summary>
	public atlas atl_lbrow;
	/// <summary>
	/// The atl_rbrow.
	/// </summary>
	public atlas atl_rbrow;
	/// <summary>
	/// The atl_mounth.
	/// </summary>
	public atlas atl_mounth;
	/// <summary>
	/// The tex_mounth.
	/// </summary>
	public Texture2D[] tex_mounth;
	/// <summary>
	/// The rb_leyb.
	/// </summary>
	public Rigidbody rb_leyb;
	/// <summary>
	/// The rb_reyb.
	/// </summary>
	public Rigidbody rb_reyb;
	/// <summary>
	/// The rby_k.
	/// </summary>
	public float rby_k=0;
	/// <summary>
	/// The atl_ded_body.
	/// </summary>
	public atlas atl_ded_body;
	/// <summary>
	/// The atl_ded_elcity.
	/// </summary>
	public atlas atl_ded_elcity;
	/// <summary>
	/// The trtrace.
	/// </summary>
	public TrailRenderer trtrace;

	/// <summary>
	/// The abot_sz.
	/// </summary>
	public Vector2 abot_sz;
	/// <summary>
	/// The atop_sz.
	/// </summary>
	public Vector2 atop_sz;
	/// <summary>
	/// The acrn_sz.
	/// </summary>
	public Vector2 acrn_sz;
	/// <summary>
	/// The r_top.
	/// </summary>
	public Rigidbody r_top;
	/// <summary>
	/// The pcr_pot.
	/// </summary>
	public particler pcr_pot;
	/// <summary>
	/// The pcr_trc.
	/// </summary>
	public particler pcr_trc;
	/// <summary>
	/// The pot_tm.
	/// </summary>
	public float pot_tm;
	/// <summary>
	/// The g_scl.
	/// </summary>
	public float g_scl;
	/// <summary>
	/// The scl_r.
	/// </summary>
	public Vector2 scl_r;
	/// <summary>
	/// The scl_h.
	/// </summary>
	public Vector4 scl_h;
	/// <summary>
	/// The is_visible.
	/// </summary>
	public bool is_visible;
	/// <summary>
	/// The fscl.
	/// </summary>
	public float fscl;
	/// <summary>
	/// The bot_sz.
	/// </summary>
	public Vector2 bot_sz;
	/// <summary>
	/// The top_sz.
	/// </summary>
	public Vector2 top_sz;
	//--------
	/// <summary>
	/// The jbcoms.
	/// </summary>
	public jb_composit[] jbcoms;
	/// <summary>
	/// The jbcom1.
	/// </summary>
	public int[] jbcom1;
	/// <summary>
	/// The jbcom_cnt.
	/// </summary>
	public int[] jbcom_cnt;
	/// <summary>
	/// The c_pose.
	/// </summary>
	public j_pose c_pose;
	/// <summary>
	/// The pvel.
	/// </summary>
	public Vector2 pvel;
	/// <summary>
	/// The rta.
	/// </summary>
	public float rta;
	/// <summary>
	/// The pdir.
	/// </summary>
	public float pdir;
	/// <summary>
	/// The c_anm.
	/// </summary>
	public cmpr_anim c_anm;
	/// <summary>
	/// The atm.
	/// </summary>
	public float atm;
	/// <summary>
	/// The tm_wait.
	/// </summary>
	public float tm_wait;
	/// <summary>
	/// The flightform.
	/// </summary>
	public int flightform;
	/// <summary>
	/// The fcom_c.
	/// </summary>
	public jb_composit fcom_c;
	/// <summary>
	/// The fcom_n.
	/// </summary>
	public jb_composit fcom_n;
	/// <summary>
	/// The fcom_s.
	/// </summary>
	public jb_composit fcom_s;
	/// <summary>
	/// The fsi_k.
	/// </summary>
	public float fsi_k=0;
	/// <summary>
	/// The is_mdf_ldv.
	/// </summary>
	public Vector2 is_mdf_ldv;
	/// <summary>
	/// The is_mdf_rdv.
	/// </summary>
	public Vector2 is_mdf_rdv;
	/// <summary>
	/// The blink_tm.
	/// </summary>
	public float blink_tm;
	/// <summary>
	/// The is_brow_arr.
	/// </summary>
	public bool is_brow_arr;
	/// <summary>
	/// The is_brow_arr1.
	/// </summary>
	public bool is_brow_arr1;
	/// <summary>
	/// The bub_bx_hv.
	/// </summary>
	public float bub_bx_hv;
	/// <summary>
	/// The an_bbl_pw.
	/// </summary>
	public float an_bbl_pw;
	/// <summary>
	/// The an_bbl_fq.
	/// </summary>
	public float an_bbl_fq;
	/// <summary>
	/// The atm_bbl0.
	/// </summary>
	public float atm_bbl0;
	/// <summary>
	/// The atm_bbl.
	/// </summary>
	public float atm_bbl;
	/// <summary>
	/// The t2bbl_o.
	/// </summary>
	public Vector2 t2bbl_o;
	/// <summary>
	/// The breathe_t0.
	/// </summary>
	public float breathe_t0;
	/// <summary>
	/// The brth_t.
	/// </summary>
	public float brth_t;
	/// <summary>
	/// The brth_h.
	/// </summary>
	public float brth_h;
	/// <summary>
	/// The wch_tm.
	/// </summary>
	public float wch_tm=0;
	/// <summary>
	/// The wch_aim.
	/// </summary>
	public entity wch_aim;
	/// <summary>
	/// The wch_cnd.
	/// </summary>
	public int wch_cnd;
	//--------
	/// <summary>
	/// The is_dbg_lockform.
	/// </summary>
	public bool is_dbg_lockform;
	/// <summary>
	/// The dbg_fcm_v.
	/// </summary>
	public Vector2[] dbg_fcm_v;
	/// <summary>
	/// The dbg_fcm_h.
	/// </summary>
	public Vector2[] dbg_fcm_h;
	/// <summary>
	/// The is_dbg_setform.
	/// </summary>
	bool is_dbg_setform;
	/// <summary>
	/// The dbg_setform.
	/// </summary>
	int dbg_setform;
	/// <summary>
	/// The is_stoneeye.
	/// </summary>
	public bool is_stoneeye = false;
	//--------
	/// <summary>
	/// Create the specified _trin.
	/// </summary>
	/// <param name="_trin">Trin.</param>
	public static jujube_body create(trintakle _trin)
	{
		// The new object is parented to _trin only when _trin passes Unity's implicit bool check.
		// Without an owner it stays at the scene root, and init then starts a_free instead of
		// a_show.
		GameObject obj1=new GameObject();
		obj1.name="jujube body";
		if(_trin){obj1.transform.parent=_trin.transform;}
		obj1.transform.localPosition=new Vector3(0,0,0);
		
		// trin must be assigned before init runs, because init reads it to choose the first
		// animation.
		jujube_body jbb=obj1.AddComponent<jujube_body>();
		jbb.trin=_trin;
		jbb.init();
		
		return jbb;
	}
	//--------
	//--------
	//--------
	/// <summary>
	/// Fmf the specified f0, f1 and dl.
	/// </summary>
	/// <param name="f0">F0.</param>
	/// <param name="f1">F1.</param>
	/// <param name="dl">Dl.</param>
	public static float fmf(float f0,float f1,float dl)
	{
		// Steps f0 toward f1 by at most dl and clamps so it never overshoots. For example
		// fmf(0.2,1,0.5) gives 0.7, fmf(0.9,1,0.5) gives 1, and equal inputs come back unchanged.
		if(f0<f1)
		{
			f0+=dl;
			if(f0>f1){f0=f1;}
		}else
		if(f0>f1)
		{
			f0-=dl;
			if(f0<f1){f0=f1;}
		}
		
		return f0;
	}
	//--------
	//--------
	/// <summary>
	/// Ama the specified a0, a1 and dl.
	/// </summary>
	/// <param name="a0">A0.</param>
	/// <param name="a1">A1.</param>
	/// <param name="dl">Dl.</param>
	public static float ama(float a0,float a1,float dl)
	{
		// Wraps the target into [-180,180] and shifts the current angle by whole turns to within
		// 180 degrees of it, so the step goes the short way round. Example: a0=170, a1=-170, dl=5
		// shifts a0 to -190, then steps it to -185, which is the same heading as 175.
		while(a1<-180.0f){a1+=360;}
		while(a1>180.0f){a1-=360;}
		while(a0<(a1-180)){a0+=360;}
		while(a0>(a1+180)){a0-=360;}
		if(a0<a1)
		{
			a0+=dl;
			if(a0>a1){a0=a1;}
		}else
		if(a0>a1)
		{
			a0-=dl;
			if(a0<a1){a0=a1;}
		}
		return a0;
	}
	//--------
	//--------
	/// <summary>
	/// Vmv the specified v0, v1 and dl.
	/// </summary>
	/// <param name="v0">V0.</param>
	/// <param name="v1">V1.</param>
	/// <param name="dl">Dl.</param>
	public static Vector2 vmv(Vector2 v0,Vector2 v1,float dl)
	{
		// Each axis steps on its own by up to dl, so a diagonal move can cover dl*sqrt(2) per call
		// and the two axes can arrive at different times.
		if(v0.x<v1.x)
		{
			v0.x+=dl;
			if(v0.x>v1.x){v0.x=v1.x;}
		}else
		if(v0.x>v1.x)
		{
			v0.x-=dl;
			if(v0.x<v1.x){v0.x=v1.x;}
		}
		
		if(v0.y<v1.y)
		{
			v0.y+=dl;
			if(v0.y>v1.y){v0.y=v1.y;}
		}else
		if(v0.y>v1.y)
		{
			v0.y-=dl;
			if(v0.y<v1.y){v0.y=v1.y;}
		}
		return v0;
	}
	//--------
	//--------
	/// <summary>
	/// Vmmv the specified v0, v1 and dk.
	/// </summary>
	/// <param name="v0">V0.</param>
	/// <param name="v1">V1.</param>
	/// <param name="dk">Dk.</param>
	public static Vector2 vmmv(Vector2 v0,Vector2 v1,float dk)
	{
		// Linear blend: dk=0 keeps v0 and dk=1 gives v1. Called once per frame with a fixed dk, it
		// closes a constant share of the remaining gap per call, so the speed depends on frame
		// rate.
		v0=v0*(1-dk)+v1*dk;
		return v0;
	}
	//--------
	/// <summary>
	/// Fsh the specified fl and fk.
	/// </summary>
	/// <param name="fl">Fl.</param>
	/// <param name="fk">Fk.</param>
	public static float fsh(float fl,float fk)
	{
		// Piecewise-linear remap of [0,1] that sends fk to 0.5: [0,fk] maps to [0,0.5] and [fk,1]
		// maps to [0.5,1]. With fk=0.42, fl=0.21 gives 0.25 and fl=0.71 gives 0.75.
		if(fl<fk)
		{
			fl=fl/fk*0.5f;
		}else
		{
			fl=0.5f+(fl-fk)/(1-fk)*0.5f;
		}
		return fl;
	}
	//--------
	/// <summary>
	/// Pnts the by pcm.
	/// </summary>
	/// <returns>The by pcm.</returns>
	/// <param name="xk">Xk.</param>
	/// <param name="yk">Yk.</param>
	public Vector2 pnt_by_pcm(float xk,float yk)
	{
		// Maps a unit grid coordinate (xk,yk) to a local offset from fcom_c. The base shape comes
		// from bilinear interpolation of the four corner vectors cmp_v, and sine bulges along each
		// axis are added using the edge values in cmp_h.
		float xk1=1-xk;
		float yk1=1-yk;
		// fcom_c is created in init_compress with four-element arrays, so this method is only
		// valid after init_compress has run.
		Vector2[] cmp_v=fcom_c.cmp_v;
		Vector2[] cmp_h=fcom_c.cmp_h;
		// px0 is the sideways bulge amplitude, taken from cmp_h[0].x at the left edge (xk=0) and
		// cmp_h[2].x at the right edge (xk=1). scl_h.x is added on the left and scl_h.z is
		// subtracted on the right. py0 does the same vertically with cmp_h[3] at yk=0 and cmp_h[1]
		// at yk=1.
		float px0=(cmp_h[0].x+scl_h.x)*xk1+(cmp_h[2].x-scl_h.z)*xk;
		float py0=(cmp_h[3].x+scl_h.y)*yk1+(cmp_h[1].x-scl_h.w)*yk;
		// xs and ys set where each bulge peaks. fsh maps that position to 0.5, so the sine reaches
		// 1 there and is 0 at both ends.
		float xs=cmp_h[0].y*xk1+cmp_h[2].y*xk;
		float ys=cmp_h[3].y*yk1+cmp_h[1].y*yk;
		// The x-offset py1 varies along yk. At yk=0 or yk=1 fsh returns 0 or 1 and the sine is 0,
		// so the corner rows get no bulge, while at yk=xs the full px0 is added.
		float py1=Mathf.Sin(fsh(yk,xs)*Mathf.PI)*(px0);
		float px1=Mathf.Sin(fsh(xk,ys)*Mathf.PI)*(py0);
		// The corners are cmp_v[0] at (0,0), cmp_v[3] at (1,0), cmp_v[1] at (0,1) and cmp_v[2] at
		// (1,1). va2 runs along the bottom edge and vb2 along the top edge.
		Vector2 va2=cmp_v[0]*xk1+cmp_v[3]*xk;
		Vector2 vb2=cmp_v[1]*xk1+cmp_v[2]*xk;
		// The bilinear corner position is halved before the bulge offsets are added.
		Vector2 v3=(va2*yk1+vb2*yk)*0.5f+new Vector2(py1,px1);
		// scl_r stretches the result per axis. It is reset to (1,1) in explore and changed by
		// show, fear, bubble and breathing; for example a_show sets it to (dk,dk), which is zero
		// while the show has not started.
		return new Vector2(v3.x*scl_r.x,v3.y*scl_r.y);
	}
	//--------
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void init()
	{
		is_visible=true;
		g_scl=1;
		atm=0;
		// Sets a random first blink delay of 1.5 to 3.5 seconds, so separate bodies do not start
		// blinking together.
		blink_tm=1.5f+Random.value*2.0f;
		// Pixel sizes of the bottom and top atlas regions. init_forms uses them for UVs and vertex
		// extents, and explore_form uses them to scale every rebuilt vertex, so they must be set
		// before init_forms.
		bot_sz=new Vector2(197,211);
		top_sz=new Vector2(168,179);
		// Pixel-to-unit factor: (1/32)*(0.25*entity.gscl). With gscl=1 it is 1/128, so the
		// 197-pixel bottom width becomes about 1.54 units.
		fscl=(1.0f/32)*(0.25f*entity.gscl);
		
		// Breathing runs with a 1.9 s period and a 0.034 relative amplitude in explore_anim.
		// Setting brth_h to 0 or below switches it off.
		breathe_t0=1.9f;
		brth_h=0.034f;
		brth_t=0;
		
		c_pose=j_pose.p_static;
		fsi_k=0;
		
		// Four entries each, matching the cmp_v and cmp_h arrays that explore_form copies to and
		// from.
		dbg_fcm_v=new Vector2[4];
		dbg_fcm_h=new Vector2[4];
		// init_forms runs first because make_animation below needs jbcom1, jbcoms, fcom_c and the
		// face sprites from both methods.
		init_forms();
		init_compress();
		
		// Both composites start as the first entry of a_static, which init_compress places at
		// jbcom1[0].
		fcom_n=jbcoms[jbcom1[0]];
		fcom_s=jbcoms[jbcom1[0]];
		// a_show calls make_immediateform, which snaps the face and meshes to the first show
		// composite at once.
		if(trin)
		{
			make_animation(cmpr_anim.a_show);
		}else
		{
			make_animation(cmpr_anim.a_free);
		}
		
		// The particle emitters and the trail exist only outside help mode. SetLayer and
		// explore_anim_free check is_helpmode before touching them.
		if(!world.w.is_helpmode)
		{
			pcr_pot=particler.create(new Vector3(0,0,0),10,0,1000);
			pcr_pot.transform.parent=transform;
			pcr_pot.transform.localPosition=new Vector3(0,0,-3);
			pcr_trc=particler.create(new Vector3(0,0,0),11,0,1000);
			pcr_trc.transform.parent=transform;
			pcr_trc.transform.localPosition=new Vector3(0,0,1);
			
			//----
			GameObject obj2=GameObject.Instantiate(Resources.Load("objs/_takles/trtrail")) as GameObject;
			obj2.name="rail trace";
			obj2.transform.parent=transform;
			obj2.transform.localPosition=new Vector3(0,0,0.4f);
			trtrace=obj2.GetComponent<TrailRenderer>();
		}
	}
	/// <summary>
	/// Inits the forms.
	/// </summary>
	public void init_forms()
	{
		int xi,yi;
		int pi;
		float fx,fy;
		// Each region's pixel origin in a 512-pixel-square atlas (sz_ti). The UV v value is
		// (512-at.y+sz.y*fy)/512, so the bottom region (at.y=211) runs from v=301/512 at fy=0 to
		// v=1 at fy=1.
		Vector2 bot_at=new Vector2(0,211);
		Vector2 top_at=new Vector2(344,179);
		// xc1 is the number of cells per row, one fewer than the vertices per row.
		int xc1=sg_xc-1;
		float sz_ti=512;
		
		//--------
		//--------
		GameObject obj1=new GameObject();
		obj1.name="bottom form";
		tf_bot=obj1.transform;
		tf_bot.parent=transform;
		tf_bot.localPosition=new Vector3(0,0,-0.1f);
		
		// Help mode loads a different atlas texture and, below, a different shader name.
		string atlnm=world.w.is_helpmode?"char_atl_training":"char_atl";
		
		Texture2D tx0=texpack.tex4name(atlnm);
		Texture2D tx1=null;
		Shader shdr=null;
		// When texpack.is_pvr is set, alpha comes from a second texture bound as _Mask; otherwise
		// a single-texture shader is used.
		if(!texpack.is_pvr)
		{
			shdr=Shader.Find("Added/SimpleAlpha"+(world.w.is_helpmode?"":"0"));
		}else
		{
			tx1=texpack.a_tex4name(atlnm);
			shdr=Shader.Find("Castom/AlfaMask"+(world.w.is_helpmode?"_col":""));
		}
		
		MeshRenderer mrdr=obj1.AddComponent<MeshRenderer>();
		
		mrdr.castShadows=false;
		mrdr.receiveShadows=false;
		
		// Reading .material gives this renderer its own material instance, so texture and color
		// changes here do not affect other objects.
		mrdr.material=new Material(shdr);
		mrdr.material.SetTexture("_MainTex",tx0);
		if(tx1){mrdr.material.SetTexture("_Mask",tx1);}
		
		mesh_b=new Mesh();
		obj1.AddComponent<MeshFilter>().mesh=mesh_b;
		
		// Half-size of the bottom region in units after trimming 34 pixels: (197-34)*0.5=81.5
		// pixels wide, then multiplied by fscl.
		abot_sz=new Vector2(bot_sz.x-34,bot_sz.y-34)*0.5f*fscl;
		
		// 13×13=169 vertices and 12×12 cells × 6 = 864 triangle indices.
		vls_b=new Vector3[sg_xc*sg_yc];
		Vector2[] uvs_b=new Vector2[sg_xc*sg_yc];
		int[] trs_b=new int[(sg_xc-1)*(sg_yc-1)*6];
		for(xi=0;xi<sg_xc;xi++)
		for(yi=0;yi<sg_yc;yi++)
		{
			pi=xi+sg_xc*yi;
			// fx and fy step from 0 to 1 in 12 equal steps across the grid.
			fx=(0+xi)/(0.0f+sg_xc-1);
			fy=(0+yi)/(0.0f+sg_yc-1);
			// Vertices are centred on the object. xi=0 sits at -98.5 pixels and xi=12 at +98.5
			// pixels before fscl is applied.
			vls_b[pi]=new Vector2(bot_sz.x*(fx-0.5f),bot_sz.y*(fy-0.5f))*fscl;
			uvs_b[pi]=new Vector2((bot_at.x+bot_sz.x*fx)/sz_ti,(sz_ti-bot_at.y+bot_sz.y*fy)/sz_ti);
		}
		
		for(xi=0;xi<xc1;xi++)
		for(yi=0;yi<(sg_yc-1);yi++)
		{
			// Each cell owns six consecutive indices: two triangles (pi, pi+row, pi+row+1) and
			// (pi, pi+row+1, pi+1), where row is sg_xc.
			int f=(xi+yi*xc1)*6;
			pi=xi+yi*sg_xc;
			trs_b[f+0]=pi;
			trs_b[f+1]=pi+sg_xc;
			trs_b[f+2]=pi+sg_xc+1;
			trs_b[f+3]=pi;
			trs_b[f+4]=pi+sg_xc+1;
			trs_b[f+5]=pi+1;
		}
		
		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh_b.vertices=vls_b;
		mesh_b.uv=uvs_b;
		mesh_b.triangles=trs_b;
		//--------
		//--------
		GameObject obj2=new GameObject();
		obj2.name="top form";
		tf_top=obj2.transform;
		tf_top.parent=transform;
		// The top layer sits at z -0.3 and the bottom at -0.1. SetVisible restores exactly these
		// values.
		tf_top.localPosition=new Vector3(0,0,-0.3f);
		
		MeshRenderer mrdrt=obj2.AddComponent<MeshRenderer>();
		
		mrdrt.castShadows=false;
		mrdrt.receiveShadows=false;
		
		mrdrt.material=new Material(shdr);
		mrdrt.material.SetTexture("_MainTex",tx0);
		if(tx1){mrdrt.material.SetTexture("_Mask",tx1);}
		
		mesh_t=new Mesh();
		obj2.AddComponent<MeshFilter>().mesh=mesh_t;
		
		// The top region is trimmed by 36 pixels horizontally and 32 vertically, unlike the bottom
		// region's 34 on both axes.
		atop_sz=new Vector2(top_sz.x-36,top_sz.y-32)*0.5f*fscl;
		
		vls_t=new Vector3[sg_xc*sg_yc];
		Vector2[] uvs_t=new Vector2[sg_xc*sg_yc];
		int[] trs_t=new int[(sg_xc-1)*(sg_yc-1)*6];
		for(xi=0;xi<sg_xc;xi++)
		for(yi=0;yi<sg_yc;yi++)
		{
			pi=xi+sg_xc*yi;
			fx=(0+xi)/(0.0f+sg_xc-1);
			fy=(0+yi)/(0.0f+sg_yc-1);
			vls_t[pi]=new Vector2(top_sz.x*(fx-0.5f),top_sz.y*(fy-0.5f))*fscl;
			uvs_t[pi]=new Vector2((top_at.x+top_sz.x*fx)/sz_ti,(sz_ti-top_at.y+top_sz.y*fy)/sz_ti);
		}
		
		for(xi=0;xi<xc1;xi++)
		for(yi=0;yi<(sg_yc-1);yi++)
		{
			int f=(xi+yi*xc1)*6;
			pi=xi+yi*sg_xc;
			trs_t[f+0]=pi;
			trs_t[f+1]=pi+sg_xc;
			trs_t[f+2]=pi+sg_xc+1;
			trs_t[f+3]=pi;
			trs_t[f+4]=pi+sg_xc+1;
			trs_t[f+5]=pi+1;
			
		}
		
		mesh_t.vertices=vls_t;
		mesh_t.uv=uvs_t;
		mesh_t.triangles=trs_t;
		
		// Gravity is off on the top layer's rigidbody. FixedUpdate sets its velocity every physics
		// step to pull it back toward the bottom layer.
		r_top=obj2.AddComponent<Rigidbody>();
		r_top.useGravity=false;
		//--------
		//--------
		atl_eyegray=atlas.create(obj2.transform,new Vector3(0,0,0),null,1);
		atl_eyegray.make_atlasset(0,new Vector2(197,112),new Vector2(1,1),new Vector2(1,1),new Vector2(0,0));
		atl_eyegray.SetScale(0.25f*entity.gscl);
		atl_eyegray.transform.localPosition=new Vector3(0,0.1f,-0.1f);
		//--------
		atl_leye=atlas.create(atl_eyegray.transform,new Vector3(0,0,0),tx0,2);
		atl_leye.Set2tex_alpha(tx1);
		if(world.w.is_helpmode){atl_leye.SetColorizedShader();}
		
		atl_leye.make_atlasset(0,new Vector2(243,220),new Vector2(74,100),new Vector2(1,1),new Vector2(37,50));
		atl_leye.make_atlasset(1,new Vector2(438,279),new Vector2(74,100),new Vector2(1,1),new Vector2(37,50));
		atl_leye.SetScale(0.25f*entity.gscl);
		// The right eye is a copy of the left, mirrored by the -1 x scale below.
		atl_reye=atlas.copy_from(atl_leye);
		
		atl_leye.transform.localPosition=new Vector3(-0.35f,-0.07f,-0.1f);
		atl_reye.transform.localPosition=new Vector3(0.35f,-0.07f,-0.1f);
		atl_reye.transform.localScale=new Vector3(-1,1,1);
		//--------
		atl_leyb=atlas.create(atl_eyegray.transform,new Vector3(0,0,0),tx0,1);
		atl_leyb.Set2tex_alpha(tx1);
		if(world.w.is_helpmode){atl_leyb.SetColorizedShader();}
		
		atl_leyb.make_atlasset(0,new Vector2(197,166),new Vector2(46,46),new Vector2(1,1),new Vector2(23,23));
		atl_leyb.SetScale(0.25f*entity.gscl);
		atl_reyb=atlas.copy_from(atl_leyb);
		
		atl_leyb.transform.localPosition=new Vector3(-0.35f,-0.15f,-0.2f);
		// The eyeballs get rigidbodies so explore_anim_eyes can drive them through velocity.
		// make_dead switches them to kinematic.
		rb_leyb=atl_leyb.gameObject.AddComponent<Rigidbody>();
		atl_reyb.transform.localPosition=new Vector3(0.35f,-0.15f,-0.2f);
		rb_reyb=atl_reyb.gameObject.AddComponent<Rigidbody>();
		
		//--------
		atl_lbrow=atlas.create(atl_eyegray.transform,new Vector3(0,0,0),tx0,1);
		atl_lbrow.Set2tex_alpha(tx1);
		if(world.w.is_helpmode){atl_lbrow.SetColorizedShader();}
		
		atl_lbrow.make_atlasset(0,new Vector2(344,206),new Vector2(60,27),new Vector2(1,1),new Vector2(30,13));
		atl_lbrow.SetScale(0.25f*entity.gscl);
		atl_rbrow=atlas.copy_from(atl_lbrow);
		
		atl_lbrow.transform.localPosition=new Vector3(-0.4f,0.8f,-0.2f);
		atl_rbrow.transform.localPosition=new Vector3(0.4f,0.8f,-0.2f);
		atl_rbrow.transform.localScale=new Vector3(-1,1,1);
		//--------
		tex_mounth=new Texture2D[2];
		tex_mounth[0]=texpack.tex4name("mouth_anim_atl");
		tex_mounth[1]=texpack.tex4name("Mouth_anim_food_atl");
		atl_mounth=atlas.create(atl_eyegray.transform,new Vector3(0,0,0),tex_mounth[0],5);
		atl_mounth.make_atlasset(0,new Vector2(0,0),new Vector2(1,1),new Vector2(1,1),new Vector2(1,1));
		atl_mounth.make_atlasset(1,new Vector2(0,114),new Vector2(97,114),new Vector2(10,3),new Vector2(44,55));//mouth_1
		atl_mounth.make_atlasset(2,new Vector2(0,452),new Vector2(127,90),new Vector2(8,2),new Vector2(62,46));//mouth_2
		atl_mounth.make_atlasset(3,new Vector2(0,647),new Vector2(77,82),new Vector2(5,1),new Vector2(38,38));//mouth_3
		atl_mounth.make_atlasset(4,new Vector2(0,238),new Vector2(320,226),new Vector2(3,3),new Vector2(177,193));//mouth_4
		atl_mounth.SetScale(0.25f*entity.gscl);
		atl_mounth.transform.localPosition=new Vector3(0,-0.7f,-0.1f);
	}
	/// <summary>
	/// Inits the compress.
	/// </summary>
	public void init_compress()
	{
		//--------
		int a_cnt=20;
		
		// Lays all composites out in one flat array. jbcom_cnt[i] is how many entries state i owns
		// and jbcom1[i] is where they start. If the first three states had counts 1, 2 and 4,
		// their offsets would be 0, 1 and 3.
		jbcom1=new int[a_cnt];
		jbcom_cnt=new int[a_cnt];
		int jbcn=0;
		for(int i=0;i<a_cnt;i++)
		{
			switch((cmpr_anim)i)
			{
				case cmpr_anim.a_static:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_free:jbcom_cnt[i]=2;break;
				case cmpr_anim.a_tensed1:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_tensed2:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_tensed3:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_aim1:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_flight:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_show:jbcom_cnt[i]=4;break;
				case cmpr_anim.a_batut:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_teleport_in:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_teleport_out:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_elcity_death:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_spike_death:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_candy:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_smile:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_fear:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_hungry:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_spyeyes:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_pulls1:jbcom_cnt[i]=1;break;
				case cmpr_anim.a_pulls2:jbcom_cnt[i]=1;break;
			}
			// Offsets are running sums, so the array length jbcn ends up as the total of all
			// counts: 24 for the 20 listed states. An enum value with no case keeps a count of 0.
			jbcom1[i]=jbcn;
			jbcn+=jbcom_cnt[i];
		}
		jbcoms=new jb_composit[jbcn];
		
		// Each state's first slot is filled with the a_static composite before the switch runs.
		// States with no case below (a_flight and both deaths) keep it.
		jb_composit jb0=jb_composit.jb4anim(cmpr_anim.a_static,0);
		int cnt=0;
		for(int i=0;i<a_cnt;i++)
		{
			cnt=jbcom1[i];
			jbcoms[cnt]=jb0;
			cmpr_anim anmm=(cmpr_anim)i;
			switch(anmm)
			{
				case cmpr_anim.a_static:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_tensed1:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_tensed2:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_tensed3:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_aim1:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_free:
					jbcoms[cnt  ]=jb_composit.jb4anim(anmm,0);
					jbcoms[cnt+1]=jb_composit.jb4anim(anmm,1);
				break;
				case cmpr_anim.a_show:
					jbcoms[cnt+0]=jb_composit.jb4anim(anmm,0);
					jbcoms[cnt+1]=jb_composit.jb4anim(anmm,1);
					jbcoms[cnt+2]=jb_composit.jb4anim(anmm,2);
					jbcoms[cnt+3]=jb_composit.jb4anim(anmm,3);
				break;
				case cmpr_anim.a_batut:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_candy:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_smile:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_fear:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_hungry:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_spyeyes:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_pulls1:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_pulls2:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_teleport_in:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				case cmpr_anim.a_teleport_out:jbcoms[cnt]=jb_composit.jb4anim(anmm,0);break;
				
			}
		}
		//--------
		Vector2 v20=new Vector2(0,0);
		Vector2 v21=new Vector2(1,1);
		
		// fcom_c is the working composite that make_immediateform and explore_form write into; the
		// jbcoms entries act only as targets. Its arrays have four elements, as pnt_by_pcm
		// requires.
		fcom_c=new jb_composit(new Vector2[4],new Vector2[4],0,v20,v21,v20,v21,v20,0,v20,0,v20,0,v20,0);
	}
	//--------
	/// <summary>
	/// Sets the visible.
	/// </summary>
	/// <param name="_is">If set to <c>true</c> _is.</param>
	public void SetVisible(bool _is)
	{
		// Does nothing when the state is unchanged. Hiding pushes both meshes to z 999 rather than
		// disabling them, and the mouth sprite is not touched.
		if(is_visible!=_is)
		{
			is_visible=_is;
			tf_top.localPosition=new Vector3(0,0,is_visible?-0.3f:999.0f);
			tf_bot.localPosition=new Vector3(0,0,is_visible?-0.1f:999.0f);
			atl_eyegray.SetVisible(is_visible);
			atl_leye.SetVisible(is_visible);
			atl_reye.SetVisible(is_visible);
			// Eyeballs are only shown again when no blink is in progress (blink_tm>0), matching
			// explore_anim, which hides them during a blink.
			if(blink_tm>0){atl_leyb.SetVisible(is_visible);atl_reyb.SetVisible(is_visible);}
			atl_lbrow.SetVisible(is_visible);
			atl_rbrow.SetVisible(is_visible);
		}
	}
	//--------
	/// <summary>
	/// Sets the scale.
	/// </summary>
	/// <param name="_gscl">Gscl.</param>
	public void SetScale(float _gscl)
	{
		// Scales x and y only and leaves z at 1. The trail width follows at 2 and 1.2 times the
		// scale.
		g_scl=_gscl;
		transform.localScale=new Vector3(g_scl,g_scl,1);
		trtrace.startWidth=g_scl*2;
		trtrace.endWidth=g_scl*1.2f;
	}
	/// <summary>
	/// Sets the texture.
	/// </summary>
	/// <param name="_tx">Tx.</param>
	public void SetTexture(Texture2D _tx)
	{
		// atl_mounth is left out because it uses its own mouth textures.
		tf_bot.renderer.material.mainTexture=_tx;
		tf_top.renderer.material.mainTexture=_tx;
		atl_eyegray.SetTexture(_tx);
		atl_leye.SetTexture(_tx);
		atl_reye.SetTexture(_tx);
		atl_leyb.SetTexture(_tx);
		atl_reyb.SetTexture(_tx);
		atl_lbrow.SetTexture(_tx);
		atl_rbrow.SetTexture(_tx);
	}
	/// <summary>
	/// Sets the layer.
	/// </summary>
	/// <param name="_lr">Lr.</param>
	public void SetLayer(int _lr)
	{
		tf_bot.gameObject.layer=_lr;
		tf_top.gameObject.layer=_lr;
		atl_eyegray.gameObject.layer=_lr;
		atl_leye.gameObject.layer=_lr;
		atl_reye.gameObject.layer=_lr;
		atl_leyb.gameObject.layer=_lr;
		atl_reyb.gameObject.layer=_lr;
		atl_lbrow.gameObject.layer=_lr;
		atl_rbrow.gameObject.layer=_lr;
		atl_mounth.gameObject.layer=_lr;
		// These three objects exist only outside help mode.
		if(!world.w.is_helpmode)
		{
			trtrace.gameObject.layer=_lr;
			pcr_pot.prs.gameObject.layer=_lr;
			pcr_trc.prs.gameObject.layer=_lr;
		}
	}
	//--------
	//--------
	/// <summary>
	/// Makes the animation.
	/// </summary>
	/// <returns><c>true</c>, if animation was made, <c>false</c> otherwise.</returns>
	/// <param name="_nan">Nan.</param>
	public bool make_animation(cmpr_anim _nan)
	{
		// Returns false when the requested state cannot start. In that case c_anm, atm, tm_wait
		// and the mouth atlas are left as they were, although some cases still change the mouth
		// texture or position first.
		bool can_rcd=true;
		// Atlas set for atl_mounth once the state is accepted. States that do not set it get 0,
		// the 1×1 region.
		int tex=0;
		switch(_nan)
		{
			
			// Snaps fcom_c and the face to the first show composite instead of easing toward it.
			case cmpr_anim.a_show:	make_immediateform(jbcom1[(int)cmpr_anim.a_show]);break;
			case cmpr_anim.a_batut:	make_immediateform(jbcom1[(int)cmpr_anim.a_batut]);break;
			// Candy switches to the food mouth texture and set 4, which explore_anim plays for
			// seven frames.
			case cmpr_anim.a_candy:atl_mounth.SetTexture(tex_mounth[1]);tex=4;break;
			case cmpr_anim.a_smile:
				// Smile is refused when any takle's jt_conne has type wall_circle_h; the loop
				// stops at the first match. This case reads trin without a null check.
				jtakle[] arr_jt=trin.takles;
				int arn=arr_jt.Length;
				for(int aji=0;(aji<arn && can_rcd);aji++)
				{
					jtakle jt0=arr_jt[aji];
					// For example, if the second takle is attached to a wall_circle_h, can_rcd
					// becomes false there and the loop ends.
					can_rcd=!(jt0 && jt0.jt_conne && jt0.jt_conne.tp==w_type.wall_circle_h);
				}
				if(can_rcd)
				{
					atl_mounth.SetTexture(tex_mounth[0]);
					atl_mounth.transform.localScale=new Vector3(1,1,1);
					atl_mounth.transform.localPosition=new Vector3(0.44f,-0.78f,-0.1f);
					tex=2;
				}
				break;
			// Needs a dangerous entity from find_neardanger. It is kept in wch_aim, which a_fear
			// reads each frame to aim the eyeballs.
			case cmpr_anim.a_fear:
				can_rcd=false;
				Vector2 vpos0=transform.position;
				entity enear=entity.find_neardanger(vpos0);
				if(enear)
				{
					wch_aim=enear;
					can_rcd=true;
					atl_mounth.SetTexture(tex_mounth[0]);
					atl_mounth.transform.localScale=new Vector3(1,1,1);
					atl_mounth.transform.localPosition=new Vector3(0,-1.09f,-0.1f);
					tex=3;
				}
				break;
			// Keeps the nearest candy in wch_aim for the eye tracking in explore_anim.
			case cmpr_anim.a_hungry:
				can_rcd=false;
				Vector2 vpos=transform.position;
				entity enear1=entity.find_candy(vpos);
				if(enear1)
				{
					wch_aim=enear1;
					can_rcd=true;
					Vector2 dv0=wch_aim.transform.position-transform.position;
					float da0=Mathf.Atan2(dv0.y,dv0.x);
					while(da0<-Mathf.PI){da0+=2*Mathf.PI;}
					while(da0>Mathf.PI){da0-=2*Mathf.PI;}
					// The world-space angle to the candy is wrapped into [-pi,pi]. Within 45
					// degrees of +x, df1=-1 mirrors the mouth and moves it to x=-0.5; otherwise it
					// sits at +0.5. A candy straight to the right gives da0=0 and so df1=-1.
					float df1=(Mathf.Abs(da0)<(Mathf.PI*0.25f))?-1:1;
					atl_mounth.SetTexture(tex_mounth[0]);
					atl_mounth.transform.localScale=new Vector3(df1,1,1);
					atl_mounth.transform.localPosition=new Vector3(df1*0.5f,-0.85f,-0.1f);
					tex=1;
				}
				break;
			// spyeyes is always refused, so the idle roll in explore_anim_free never starts it.
			case cmpr_anim.a_spyeyes:can_rcd=false;break;
			// Accepted only with exactly one connection, the same condition explore_anim checks
			// every frame to keep it running.
			case cmpr_anim.a_pulls1:can_rcd=(trin.jt_conn_cnt==1);break;
			// Collects the jt_connb positions of the first two connected takles, orders them by x,
			// and stores the unit perpendicular (y,-x) of the left-to-right vector in t2bbl_o.
			// Pins at (0,0) and (2,0) give (1,0), so t2bbl_o is (0,-1).
			case cmpr_anim.a_pulls2:
				can_rcd=(trin.jt_conn_cnt==2);
				if(can_rcd)
				{
					int tjlpi=0;
					Vector2 vpin0=new Vector2(0,0);
					Vector2 vpin1=new Vector2(0,0);
					for(int  i=0;i<trin.n_takles && tjlpi<2;i++)
					{
						jtakle tj1=trin.takles[i];
						if(tj1.jt_connb)
						{
							if(tjlpi==0)
							{
								vpin0=tj1.jt_connb.position;
							}
							if(tjlpi==1)
							{
								vpin1=tj1.jt_connb.position;
							}
							tjlpi++;
						}
					}
					// Sorting by x makes the perpendicular independent of takle order.
					if(vpin1.x<vpin0.x)
					{
						Vector2 vt=vpin0;
						vpin0=vpin1;
						vpin1=vt;
					}
					Vector2 lb=vpin1-vpin0;
					t2bbl_o=lb.normalized;
					t2bbl_o=new Vector2(t2bbl_o.y,-t2bbl_o.x);
					
				}
			break;
			// Resets the rotation, hides the body, and builds two sprites from electro_anim_atl
			// that explore_anim then flips through. The spark sprite sits 0.1 behind the body
			// sprite.
			case cmpr_anim.a_elcity_death:
				transform.eulerAngles=new Vector3(0,0,0);
				SetVisible(false);
				atl_ded_body=atlas.create(transform,new Vector3(0,0,0),texpack.tex4name("electro_anim_atl"),1);
				atl_ded_body.make_atlasset(0,new Vector2(349,732),new Vector2(197,233),new Vector2(2,1),new Vector2(98,130));
				atl_ded_body.SetScale(0.25f*entity.gscl);
				atl_ded_body.transform.localPosition=new Vector3(0,0,0);
				atl_ded_elcity=atlas.create(transform,new Vector3(0,0,0),texpack.tex4name("electro_anim_atl"),1);
				atl_ded_elcity.make_atlasset(0,new Vector2(0,366),new Vector2(338,366),new Vector2(3,2),new Vector2(169,183));
				atl_ded_elcity.SetScale(0.25f*entity.gscl);
				atl_ded_elcity.transform.localPosition=new Vector3(0,0,0.1f);
			break;
			// The spike death keeps the current rotation on the body but zeroes the death sprite's
			// local angle.
			case cmpr_anim.a_spike_death:
				SetVisible(false);
				atl_ded_body=atlas.create(transform,new Vector3(0,0,0),texpack.tex4name("electro_anim_atl"),1);
				atl_ded_body.make_atlasset(0,new Vector2(0,1003),new Vector2(198,244),new Vector2(4,1),new Vector2(99,122));
				atl_ded_body.SetScale(0.25f*entity.gscl);
				atl_ded_body.transform.localPosition=new Vector3(0,0,0);
				atl_ded_body.transform.localEulerAngles=new Vector3(0,0,0);
			break;
			case cmpr_anim.a_teleport_out:	make_immediateform(jbcom1[(int)cmpr_anim.a_teleport_out]);break;
			
		}
		
		// Starting a state resets atm, which every timed state measures from. tm_wait=-3 delays
		// the next idle roll by 3 s.
		if(can_rcd)
		{
			c_anm=_nan;
			atm=0;
			tm_wait=-3.0f;
			atl_mounth.SetAtlas(tex);
		}
		return can_rcd;
	}
	/// <summary>
	/// Makes the immediateform.
	/// </summary>
	/// <param name="_frm">Frm.</param>
	public void make_immediateform(int _frm)
	{
		// Copies composite _frm into fcom_c and places every face sprite at its values directly,
		// skipping explore_face's easing. fcom_s and fsi_k are left unchanged.
		fcom_c.setfrom(jbcoms[_frm]);
		fcom_n=jbcoms[_frm];
		atl_eyegray.transform.localPosition=new Vector3(0,fcom_c.eys_h,-0.1f);
		atl_leye.transform.localPosition=new Vector3(fcom_c.eyel_p.x,fcom_c.eyel_p.y,-0.1f);
		atl_leye.transform.localScale=new Vector3(fcom_c.eyel_s.x,fcom_c.eyel_s.y,1);
		atl_reye.transform.localPosition=new Vector3(fcom_c.eyer_p.x,fcom_c.eyer_p.y,-0.1f);
		atl_reye.transform.localScale=new Vector3(fcom_c.eyer_s.x,fcom_c.eyer_s.y,1);
		// With is_stoneeye set, the eyeball positions are left alone and only their scale follows
		// the composite.
		if(!is_stoneeye){atl_leyb.transform.localPosition=new Vector3(fcom_c.eybl_p.x,fcom_c.eybl_p.y,-0.2f);}
		atl_leyb.transform.localScale=new Vector3(fcom_c.eybl_s,fcom_c.eybl_s,1);
		if(!is_stoneeye){atl_reyb.transform.localPosition=new Vector3(fcom_c.eybr_p.x,fcom_c.eybr_p.y,-0.2f);}
		atl_reyb.transform.localScale=new Vector3(fcom_c.eybr_s,fcom_c.eybr_s,1);
		atl_lbrow.transform.localPosition=new Vector3(fcom_c.brwl_p.x,fcom_c.brwl_p.y,-0.2f);
		atl_lbrow.transform.localEulerAngles=new Vector3(0,0,fcom_c.brwl_r);
		atl_rbrow.transform.localPosition=new Vector3(fcom_c.brwr_p.x,fcom_c.brwr_p.y,-0.2f);
		atl_rbrow.transform.localEulerAngles=new Vector3(0,0,fcom_c.brwr_r);
		
		// Rebuilds both meshes at once, so the body shape jumps together with the face.
		explore_form();
	}
	/// <summary>
	/// Makes the bubble.
	/// </summary>
	/// <param name="_bpw">Bpw.</param>
	/// <param name="_bfq">Bfq.</param>
	/// <param name="_blt">Blt.</param>
	public void make_bubble(float _bpw,float _bfq,float _blt)
	{
		// Stores strength, frequency and duration, and restarts the countdown. explore_anim turns
		// these into a fading squash: a_show uses 0.23 strength, 18 rad/s and 1.5 s.
		an_bbl_pw=_bpw;an_bbl_fq=_bfq;atm_bbl0=_blt;atm_bbl=_blt;
	}
	/// <summary>
	/// Makes the dropparts.
	/// </summary>
	/// <param name="_cnt">Cnt.</param>
	/// <param name="_txn">Txn.</param>
	public void make_dropparts(int _cnt,int _txn)
	{
		// Scatters _cnt random sprites from the current world position, each with a random
		// velocity and spin.
		Texture2D tex=null;
		atlas at0=null;
		atlas at1;
		Vector2 vpos=transform.position;
		//-----
		switch(_txn)
		{
			// 0 uses the black parts texture; 1 and 2 share the other one. Any other value leaves
			// tex null.
			case 0:tex=texpack.tex4name("parts_black");break;
			case 1:
			case 2:tex=texpack.tex4name("parts");break;
		}
		//-----
		for(int i=0;i<_cnt;i++)
		{
			if(i==0)
			{
				// The first piece is built under entity.amb_onlevel, so it does not move with this
				// body. The others are copies of it.
				at0=atlas.create(entity.amb_onlevel.transform,new Vector3(0,0,0),tex,1);
				at0.make_atlasset(0,new Vector2(0,85),new Vector2(85,85),new Vector2(3,3),new Vector2(42,42));
				at0.SetScale(0.6f-Random.value*0.2f);
				at1=at0;
			}else
			{
				at1=atlas.copy_from(at0);
			}
			
			//--------
			at1.transform.position=vpos;
			// Picks one of nine frames from the 3×3 grid. With _txn 2, frames 5 and 8 are replaced
			// by 4 and 7.
			int cadr=(int)(Random.value*9);
			if(_txn==2)
			{
				if((cadr==5) || (cadr==8)){cadr-=1;}
			}
			at1.SetCadr(cadr);
			fall_szero ffs=fall_szero.create_at(at1.gameObject,0.3f+Random.value*0.2f,0.3f+Random.value*0.5f);
			float fa=Random.value*Mathf.PI*2;
			// Random direction with speed between 3 and 10, and spin between -15 and 15.
			Vector2 fv=new Vector2(Mathf.Cos(fa),Mathf.Sin(fa))*(3.0f+Random.value*7.0f);
			Rigidbody crdd=at1.gameObject.AddComponent<Rigidbody>();
			crdd.velocity=fv;
			crdd.angularVelocity=new Vector3(0,0,Random.value*30.0f-15.0f);
		}
	}
	/// <summary>
	/// Makes the dead.
	/// </summary>
	public void make_dead()
	{
		// The trail is checked for null because help mode does not create it.
		if(trtrace!=null){trtrace.enabled=false;}
		rb_leyb.isKinematic=true;
		rb_reyb.isKinematic=true;
	}
	//--------
	/// <summary>
	/// Finds the watchable.
	/// </summary>
	/// <returns>The watchable.</returns>
	/// <param name="_from">From.</param>
	private entity find_watchable(entity _from)
	{
		// Walks entity.objs looking only at coin, spike and elcity entities and returns the one
		// after _from, wrapping to the first match. With types [A,B,C] and _from=B it returns C;
		// with _from=C or _from null it returns A. It returns null when no match exists.
		entity ret=null;
		entity fst=null;
		bool fim=(_from==null);
		foreach(entity en1 in entity.objs)
		{
			if(en1)
			{
				w_type wt1=en1.tp;
				if((wt1==w_type.coin) ||(wt1==w_type.spike) ||(wt1==w_type.elcity))
				{
					
					if(fst==null){fst=en1;}
					if(fim){ret=en1;}
					// fim is set after the check on ret, so _from itself is never returned unless
					// it is the only candidate and the wrap picks it.
					if(en1==_from){fim=true;}
					if(ret!=null){break;}
				}
			}
		}
		// When _from is last, missing or null, the first matching entity is returned.
		if(ret==null){ret=fst;}
		return ret;
	}
	//--------
	//--------
	/// <summary>
	/// Explore this instance.
	/// </summary>
	public void explore()
	{
		// scl_r and scl_h are reset every call before the animation steps scale and skew them. The
		// order matters: pose, then state, then mesh rebuild, then face easing.
		scl_r=new Vector2(1,1);
		scl_h=new Vector4(0,0,0,0);
		if(trin)
		{
			// Without an owner there are no connections or velocity to read, so the pose stays as
			// set.
			explore_pose_animator();
		}
		explore_anim();
		explore_form();
		explore_face();
	}
	/// <summary>
	/// Explores the pose animator.
	/// </summary>
	public void explore_pose_animator()
	{
		// A dead owner leaves pose and rotations frozen.
		if(!trin.is_alive){return;}
		float dl=Time.deltaTime;
		fsi_k=0;
		int cnt=trin.jt_conn_cnt;
		jtakle[] jtls=trin.takles;
		int jt_n=jtls.Length;
		jtakle jt0=null;
		jtakle jt1=null;
		// pvel starts as the owner's world velocity. With one or two connections it is
		// re-expressed relative to the pin direction below.
		pvel=trin.rigidbody.velocity;
		// The default heading is straight up (pi/2), which maps to a body angle of 0.
		rta=Mathf.PI*0.5f;
		switch(cnt)
		{
			// No connections and a moving (non-kinematic) body means free flight. Each entry into
			// p_free toggles flightform, so successive flights alternate between the two a_free
			// composites.
			case 0:
				
				if(!trin.rigidbody.isKinematic && trin.is_alive)
				{
					if(c_pose!=j_pose.p_free){flightform=(flightform+1)%2;}
					c_pose=j_pose.p_free;
					rta=Mathf.Atan2(pvel.y,pvel.x);
				}else
				{
					c_pose=j_pose.p_static;
				}
			break;
			// The first takle with a jt_connb is assumed to exist, since jt_conn_cnt is 1. The
			// heading points from the body to that pin.
			case 1:
				c_pose=j_pose.p_tensed1;
				for(int i=0;(i<jt_n && jt0==null);i++)
				{
					if(jtls[i].jt_connb!=null)
					{
						jt0=jtls[i];
					}
				}
				Vector2 dv0=jt0.pin_pos()-(Vector2)trin.transform.position;
				rta=Mathf.Atan2(dv0.y,dv0.x);
				float rr1=Mathf.Atan2(pvel.y,pvel.x)-rta;
				// rr1 is the velocity angle relative to the pin heading, and pvel becomes (-sin,
				// -cos) of it times speed. Moving straight toward the pin (rr1=0) gives
				// (0,-speed).
				pvel=new Vector2(-Mathf.Sin(rr1),-Mathf.Cos(rr1))*pvel.magnitude;
				break;
			// With two pins the heading is perpendicular to the line between them (+90 degrees).
			case 2:
				c_pose=j_pose.p_tensed2;
				for(int i=0;(i<jt_n && (jt0==null || jt1==null));i++)
				{
					if(jt0==null)
					{
						if(jtls[i].jt_connb!=null)
						{
							jt0=jtls[i];
						}
					}else
					{
						if(jtls[i].jt_connb!=null)
						{
							jt1=jtls[i];
						}
					}
				}
				dv0=jt0.pin_pos()-jt1.pin_pos();
				rta=Mathf.Atan2(dv0.y,dv0.x)+Mathf.PI*0.5f;
				rr1=Mathf.Atan2(pvel.y,pvel.x)-rta;
				pvel=new Vector2(-Mathf.Sin(rr1),-Mathf.Cos(rr1))*pvel.magnitude;
				break;
			case 3:
				c_pose=j_pose.p_tensed3;
				break;
		}
		// Body rotation is capped at 540 degrees per second.
		float rri=540f;
		// The body's up axis is aligned with rta, so the angle is rta in degrees minus 90. Moving
		// right (rta=0) gives -90 and moving up gives 0. Results below -180 are wrapped once by
		// +360.
		float rar=((rta*180.0f/Mathf.PI)-90.0f);
		while(rar<-180){rar+=360;}
		while(rta>180){rta-=360;}
		
		// Unity returns z in [0,360), so it is shifted by whole turns to within 180 of the target
		// before stepping, the same way ama does.
		float ab_z=transform.eulerAngles.z;
		while(ab_z<rar-180){ab_z+=360;}
		while(ab_z>rar+180){ab_z-=360;}
		if(ab_z<rar)
		{
			ab_z+=dl*rri;
			if(ab_z>rar){ab_z=rar;}
		}else
		if(ab_z>rar)
		{
			ab_z-=dl*rri;
			if(ab_z<rar){ab_z=rar;}
		}
		transform.eulerAngles=new Vector3(0,0,ab_z);
		
		// The face plate turns at up to 370 degrees per second. While in flight or while a takle
		// is being pulled it matches the body's world angle (no local tilt); otherwise it returns
		// to world angle 0 and stays upright as the body swings.
		rri=370f;
		float erot0=0;
		if((c_pose==j_pose.p_free) || (jtakle.tpulling!=null))
		{
			erot0=ab_z;
		}
		float ea_z=atl_eyegray.transform.eulerAngles.z;
		
		while(ea_z<erot0-180){ea_z+=360;}
		while(ea_z>erot0+180){ea_z-=360;}
		if(ea_z<erot0)
		{
			ea_z+=dl*rri;
			if(ea_z>erot0){ea_z=erot0;}
		}else
		if(ea_z>erot0)
		{
			ea_z-=dl*rri;
			if(ea_z<erot0){ea_z=erot0;}
		}
		atl_eyegray.transform.eulerAngles=new Vector3(0,0,ea_z);
	}
	/// <summary>
	/// Explores the anim.
	/// </summary>
	public void explore_anim()
	{
		// Advances the current state, then applies brows, blink, bubble, breathing and eyeballs.
		// States end by calling make_animation(a_free), which resets atm.
		float dl=Time.deltaTime;
		float dk=0;
		atm+=dl;
		// States that want the alternate brow anchor set this again every frame; otherwise the
		// check near the end switches the anchor back.
		is_brow_arr=false;
		//--------
		switch(c_anm)
		{
			case cmpr_anim.a_static:break;
			case cmpr_anim.a_tensed1:break;
			case cmpr_anim.a_tensed2:break;
			case cmpr_anim.a_tensed3:break;
			case cmpr_anim.a_flight:break;
			case cmpr_anim.a_aim1:break;
			case cmpr_anim.a_free:explore_anim_free();break;
			
			// The show only advances while the owner is available and started, and it reads trin
			// without a null check. Until then atm is held at 0, so dk=0 and both the mesh and the
			// face plate are scaled to zero.
			case cmpr_anim.a_show:
			if(trin.is_available && trin.is_started)
			{
					float tt=0.62f;
					// Lasts 0.62 s. For example atm=0.4 gives dk=0.645, so frame int(0.645*4)=2 of
					// the four show composites is used.
					dk=atm/tt;
					if(dk>1)
					{
						dk=1.0f;
						make_animation(cmpr_anim.a_free);
						Vector2 vpp0=transform.position;
						particler pr1=particler.create(new Vector3(vpp0.x,vpp0.y,+0.5f),6,28,2);
						if(!world.w.is_helpmode)
						{
							particler pr2=particler.create(new Vector3(vpp0.x,vpp0.y,-4.2f),10,(int)(16+Random.value*3),1.5f);
							pr2.prs.startSpeed*=1.2f;
							pr2.prs.startLifetime=1.9f;
						}
						
						make_bubble(0.23f,18.0f,1.5f);
					}else
					{
						// dk stays below 1 here, so fim is 0 to 3 and stays inside the four slots
						// a_show owns.
						int fim=(int)(dk*4);
						fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_show]+fim];
					}
					// Starts 1.3 units up and drops linearly to 0 at the halfway point: dk=0.25
					// gives a height of 0.65.
					float k1=(dk<0.5f)?(1.0f-dk*2):0;
					transform.localPosition=new Vector3(0,1.3f*k1,0);
				}else
				{
					// Holding atm at 0 makes the 0.62 s timer start only once the owner is ready.
					atm=0;
				}
				scl_r=new Vector2(dk,dk);
				atl_eyegray.transform.localScale=new Vector3(dk,dk,1);
				
			break;
			
			// Faces along pdir (radians converted to degrees) for 0.1 s, then returns to a_free.
			case cmpr_anim.a_batut:
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_batut]];
				transform.eulerAngles=new Vector3(0,0,pdir*180.0f/Mathf.PI);
				
				if(atm>0.1f)
				{
					make_animation(cmpr_anim.a_free);
				}
			break;
			// fcom_n is the free shape and fcom_s the teleport shape. fsi_k ramps from 0 to 1 over
			// the first 15% of 1.2 s, holds, then falls over the last 30%.
			case cmpr_anim.a_teleport_in:
				is_brow_arr=true;
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_free]];
				fcom_s=jbcoms[jbcom1[(int)cmpr_anim.a_teleport_in]];
				float tmi=1.2f;
				// Examples: atm=0.12 gives dk=0.1 and fsi_k 0.667; atm=1.0 gives dk 0.833 and
				// fsi_k 0.556.
				dk=atm/tmi;
				if(dk<1)
				{
					if(dk<0.15f)
					{
						fsi_k=dk/0.15f;
					}else
					if(dk>0.7f)
					{
						fsi_k=(1.0f-dk)/0.3f;
					}else
					{
						fsi_k=1.0f;
					}
					
				}else
				{
					make_animation(cmpr_anim.a_free);
				}
				// The trail narrows from 2 to 0.9 times g_scl at full blend. p_free restores it to
				// 2.
				if(trtrace){trtrace.startWidth=g_scl*(2.0f-fsi_k*1.1f);}
			
				// Any wall contact or connection ends the teleport-in early.
				if(jtakle.twalling || (trin.jt_conn_cnt>0)){make_animation(cmpr_anim.a_free);}
			
			break;
			// fsi_k rises linearly from 0 to 1 over 0.7 s while the trail widens from 1 to 2 times
			// g_scl.
			case cmpr_anim.a_teleport_out:
				
				is_brow_arr=true;
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_teleport_out]];
				fcom_s=jbcoms[jbcom1[(int)cmpr_anim.a_free]];
				tmi=0.7f;
				if(atm<tmi)
				{
					dk=atm/tmi;
					// The right eyeball target circles with radius 0.69, two full turns (4*pi)
					// over 0.7 s.
					float fa1=dk*Mathf.PI*4;
					Vector2 vxx=new Vector2(Mathf.Cos(fa1),Mathf.Sin(fa1))*0.69f;
					fcom_n.eybr_p=fcom_n.eybr_p+vxx;
					
					fsi_k=dk;
				}else
				{
					fsi_k=1;
					make_animation(cmpr_anim.a_free);
				}
				if(trtrace){trtrace.startWidth=g_scl*(1.0f+fsi_k*1.0f);}
			break;
			// Every 0.08 s the body sprite alternates between 2 frames and the spark sprite cycles
			// through 4. At 0.6 s everything is hidden and 5 to 8 black parts are dropped.
			case cmpr_anim.a_elcity_death:
				if(atm>=0)
				{
					if(atm<0.6f)
					{
						// atm=0.3 gives irj=3, so body frame 1 and spark frame 3.
						int irj=(int)(atm/0.08f);
						atl_ded_body.SetCadr(irj%2);
						atl_ded_elcity.SetCadr(irj%4);
					}else
					{
						// atm=-100 keeps the atm>=0 branch idle for the next 100 seconds of
						// updates.
						atm=-100;
						SetVisible(false);
						atl_ded_body.SetVisible(false);
						atl_ded_elcity.SetVisible(false);
						make_dropparts((int)(5+Random.value*4),0);
					}
				}
			break;
			// Four body frames of 0.1 s each, then the body is hidden and 6 to 9 pieces of the
			// second parts set are thrown.
			case cmpr_anim.a_spike_death:
				if(atm>=0)
				{
					if(atm<0.4f)
					{
						int irj=(int)(atm/0.1f);
						atl_ded_body.SetCadr(irj);
					}else
					{
						atm=-100;
						SetVisible(false);
						atl_ded_body.SetVisible(false);
						make_dropparts((int)(6+Random.value*4),1);
					}
				}
			break;
			// Seven mouth frames of 0.1 s each; atm=0.35 shows frame 3.
			case cmpr_anim.a_candy:
				float fi=atm/0.1f;
				int fj2=(int)(fi);
				if(fj2<7)
				{
					atl_mounth.SetCadr(fj2);
				}else
				{
					make_animation(cmpr_anim.a_free);
				}
			break;
			// Frames of 0.06 s count up to 13 and then mirror back, so zj1=20 shows frame 6; the
			// whole smile lasts 27 frames, 1.62 s. fsi_k=fi1/4 capped at 1 blends in the smile
			// composite over the first 0.24 s and out over the last.
			case cmpr_anim.a_smile:
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_tensed1]];
				fcom_s=jbcoms[jbcom1[(int)cmpr_anim.a_smile]];
				float fi1=atm/0.06f;
				int zj1=(int)fi1;
				if(zj1<27)
				{
					if(zj1>13)
					{
						// Mirroring both the integer and float counters keeps the brow and wink
						// values symmetric on the way out.
						zj1=26-zj1;
						fi1=26.0f-fi1;
					}
					fsi_k=(0+fi1)/4.0f;
					if(fsi_k>1){fsi_k=1;}
					
					// From frame 8 on the mouth holds frame 8. Past fi1=8 the right eye shows set
					// 1 with its eyeball hidden, and the brows move with fi2 in [0,3]. fi1=10
					// gives fi2=2: left brow at (-0.58,0.68) turned 30 degrees, right brow at -5
					// degrees.
					if(zj1>=8)
					{
						zj1=8;
						bool lrp=fi1>8;
						atl_reye.SetAtlas(lrp?1:0);
						atl_reyb.SetVisible(!lrp);
						fi1-=8;
						if(fi1<0){fi1=0;}
						if(fi1>3){fi1=3;}
						float fi2=fi1*1.0f;
						fcom_s.brwl_p=new Vector2(-0.5f-0.04f*fi2,0.62f+0.03f*fi2);
						fcom_s.brwl_r=20.0f+fi2*5;
						
						atl_lbrow.transform.localPosition=new Vector3(fcom_s.brwl_p.x,fcom_s.brwl_p.y,-0.2f);
						atl_lbrow.transform.localEulerAngles=new Vector3(0,0,fcom_s.brwl_r);
						
						fcom_s.brwr_p=new Vector2(0.45f,0.61f-0.05f*fi2);
						fcom_s.brwr_r=-25.0f+fi2*10.0f;
						atl_rbrow.transform.localPosition=new Vector3(fcom_s.brwr_p.x,fcom_s.brwr_p.y,-0.2f);
						atl_rbrow.transform.localEulerAngles=new Vector3(0,0,fcom_s.brwr_r);
					}
					atl_mounth.SetCadr(zj1);
				}else
				{
					make_animation(cmpr_anim.a_free);
				}
			break;
			// 25 mouth frames of 0.1 s, 2.5 s in total, while the eyes look toward the candy and
			// the whole shape leans 0.07 toward it.
			case cmpr_anim.a_hungry:
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_hungry]];
				int fq1=(int)(atm/0.1f);
				if(fq1<25)
				{
					atl_mounth.SetCadr(fq1);
					// Looks straight down when no candy is stored.
					Vector2 fvp=new Vector2(0,-1);
					if(wch_aim){
						fvp=wch_aim.transform.position-transform.position;
						fvp.Normalize();
						}
					// Splits the 2.5 s into 12 segments: segment 0 ramps 0 to 0.7, segments 1 to 6
					// swing between 0.7 and 1 three times, 7 to 10 hold 0.7, and 11 falls to 0.
					// Because fq1<25 keeps atm under 2.5, fk3 stays 0 to 11.
					float fk2=atm/2.5f;
					int fk3=(int)(Mathf.Floor(fk2*12));
					float ffk2=fk2*12-fk3;
					float fqk0=0.7f;
					float fqk0_1=1.0f-fqk0;
					// Example: atm=0.3 gives fk2*12=1.44, so segment 1 with ffk2=0.44, and
					// 0.44*0.3+0.7=0.832.
					switch(fk3)
					{
						case 0:fk2=ffk2*fqk0;break;
						case 1:fk2=ffk2*fqk0_1+fqk0;break;
						case 2:fk2=1.0f-ffk2*fqk0_1;break;
						case 3:fk2=ffk2*fqk0_1+fqk0;break;
						case 4:fk2=1.0f-ffk2*fqk0_1;break;
						case 5:fk2=ffk2*fqk0_1+fqk0;break;
						case 6:fk2=1.0f-ffk2*fqk0_1;break;
						case 7:fk2=fqk0;break;
						case 8:fk2=fqk0;break;
						case 9:fk2=fqk0;break;
						case 10:fk2=fqk0;break;
						case 11:fk2=fqk0*(1.0f-ffk2);break;
					}
					// Moves the left and bottom bulge edges along the look direction and the right
					// and top edges the opposite way, so the mesh leans toward the candy.
					scl_h=new Vector4(fvp.x*0.07f,fvp.y*0.07f,-fvp.x*0.07f,-fvp.y*0.07f);
					fvp=fvp*fk2;
					fcom_n.eyel_p=new Vector2(-0.35f+fvp.x*0.72f,-0.07f+fvp.y*0.36f);
					fcom_n.eyer_p=new Vector2(0.35f+fvp.x*0.72f,-0.07f+fvp.y*0.36f);
					atl_leye.transform.localPosition=new Vector3(fcom_n.eyel_p.x,fcom_n.eyel_p.y,-0.1f);
					atl_reye.transform.localPosition=new Vector3(fcom_n.eyer_p.x,fcom_n.eyer_p.y,-0.1f);

					fcom_n.eybl_p=new Vector2(-0.35f+fvp.x*0.98f,-0.07f+fvp.y*0.72f);
					fcom_n.eybr_p=new Vector2(0.35f+fvp.x*0.98f,-0.07f+fvp.y*0.72f);
					fcom_n.brwl_p=new Vector2(-0.51f-0.28f*fk2,0.7f+0.34f*fk2);
					fcom_n.brwr_p=new Vector2(0.51f+0.28f*fk2,0.7f+0.34f*fk2);
				}else
				{
					make_animation(cmpr_anim.a_free);
				}
			break;
			// Lasts 1.6 s. fk2 (normalised by 0.56) rises to 1 at 0.56 s, dips to 0.571 at 0.8 s,
			// returns to 1 at 1.04 s and falls to 0 at 1.6 s. It drives the mouth frame (0 to 5),
			// an up-to-18% vertical stretch and the brow lift.
			case cmpr_anim.a_fear:
				Vector2 vfr=new Vector2(0,-1);
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_fear]];
				float wtm=1.6f;
				if(atm<wtm)
				{
					// atm=0.8 stays 0.8 after the first mirror; the second mirror gives
					// 1.12-0.8=0.32, and 0.32/0.56=0.571.
					float fk2=atm;
					if(fk2>wtm*0.5f)
					{
						fk2=wtm-fk2;
					}
					if(fk2>wtm*0.5f*0.7f)
					{
						fk2=wtm*0.5f*1.4f-fk2;
					}
					fk2/=wtm*0.5f*0.7f;
					//-----
					scl_r.y*=1+fk2*0.18f;
					//-----
					int ifc1=(int)(fk2*5);
					atl_mounth.SetCadr(ifc1);
					if(wch_aim){
						vfr=wch_aim.transform.position-transform.position;
						vfr.Normalize();
						}
					Vector2 vfr1=new Vector2(vfr.x*0.16f,vfr.y*0.33f);
					fcom_n.eybl_p=new Vector2(-0.37f+vfr1.x,-0.07f+vfr1.y);
					fcom_n.eybr_p=new Vector2(0.37f+vfr1.x,-0.07f+vfr1.y);
					fcom_n.brwl_p=new Vector2(-0.51f-0.16f*fk2,0.7f+0.28f*fk2);
					fcom_n.brwr_p=new Vector2(0.51f+0.16f*fk2,0.7f+0.28f*fk2);
				}else
				{
					make_animation(cmpr_anim.a_free);
				}
			break;
			case cmpr_anim.a_spyeyes:break;
			// fq1 counts tenths of a second. Alternating up and down forces push prigid in short
			// windows until 2.3 s, and the state ends early if a takle starts pulling or the
			// connection count is no longer 1.
			case cmpr_anim.a_pulls1:
				fq1=(int)(atm*10);
				if((fq1>23) || (jtakle.tpulling!=null) || trin.jt_conn_cnt!=1)
				{
					make_animation(cmpr_anim.a_free);
				}else
				if((fq1>0)  &&(fq1<3)){prigid.AddForce(new Vector3(0,+9,0));}else
				if((fq1>5)  &&(fq1<7)){prigid.AddForce(new Vector3(0,-9,0));}else
				if((fq1>8) &&(fq1<12)){prigid.AddForce(new Vector3(0,+10,0));}else
				if((fq1>13)&&(fq1<16)){prigid.AddForce(new Vector3(0,-9,0));}else
				if((fq1>17)&&(fq1<20)){prigid.AddForce(new Vector3(0,+4,0));}else
				if((fq1>20)&&(fq1<23)){prigid.AddForce(new Vector3(0,-4,0));}
			break;
			// Pushes prigid back and forth along t2bbl_o with magnitude 22 for 2 s, scaled by 0.6
			// to 1.5 per window. It ends early under the same pulling and connection checks, here
			// requiring two connections.
			case cmpr_anim.a_pulls2:
				fq1=(int)(atm*10);
				if((fq1>=20)  || (jtakle.tpulling!=null) || trin.jt_conn_cnt!=2)
				{
					make_animation(cmpr_anim.a_free);
				}else
				{
					Vector2 tlps2=t2bbl_o*22;
					if((fq1>0)  &&(fq1<3)){prigid.AddForce(new Vector3(tlps2.x,tlps2.y,0)*0.6f);}else
					if((fq1>4)  &&(fq1<7)){prigid.AddForce(new Vector3(-tlps2.x,-tlps2.y,0));}else
					if((fq1>8) &&(fq1<11)){prigid.AddForce(new Vector3(tlps2.x,tlps2.y,0)*1.5f);}else
					if((fq1>12)&&(fq1<15)){prigid.AddForce(new Vector3(-tlps2.x,-tlps2.y,0)*1.5f);}else
					if((fq1>16)&&(fq1<19)){prigid.AddForce(new Vector3(tlps2.x,tlps2.y,0)*0.9f);}
				}
			break;
		}
		
		// A dead owner skips brows, blinking, bubble, breathing and eyeballs, so the face freezes.
		if(trin && !trin.is_alive)
		{
			return;
		}
		
		// is_brow_arr1 remembers the applied anchor, so SetAnchor runs only when the request
		// changes. While the alternate anchor is active the right brow is not mirrored.
		if(is_brow_arr)
		{
			if(!is_brow_arr1)
			{
				is_brow_arr1=true;
				Vector2 avb=new Vector2(0.8f,0.5555556f);
				atl_lbrow.SetAnchor(avb);
				atl_rbrow.SetAnchor(avb);
				atl_rbrow.transform.localScale=new Vector3(1,1,1);
			}
		}else
		if(is_brow_arr1)
		{
			is_brow_arr1=false;
			Vector2 avb=new Vector2(0.5f,0.4814815f);
			atl_lbrow.SetAnchor(avb);
			atl_rbrow.SetAnchor(avb);
			atl_rbrow.transform.localScale=new Vector3(-1,1,1);
		}
		
		
		// Negative blink_tm means the eyes are shut. It counts up from -0.14, and when it passes 0
		// the eyes reopen and a new 1.5 to 3.5 s open time is drawn.
		if(blink_tm<0)
		{
			blink_tm+=dl;
			if(blink_tm>0)
			{
				blink_tm=1.5f+Random.value*2.0f;
				atl_leye.SetAtlas(0);
				atl_reye.SetAtlas(0);
				atl_leyb.SetVisible(true);
				atl_reyb.SetVisible(true);
			}
		}else
		if(blink_tm>0)
		{
			// Positive blink_tm counts down the open time. When it crosses 0 the closed eye set is
			// shown and the eyeballs are hidden for 0.14 s.
			blink_tm-=dl;
			if(blink_tm<0){
				blink_tm=-0.14f;
				atl_leye.SetAtlas(1);
				atl_reye.SetAtlas(1);
				atl_leyb.SetVisible(false);
				atl_reyb.SetVisible(false);
				}
		}
		
		// The bubble squash fades linearly over atm_bbl0: x grows by btp while y shrinks by it.
		if(atm_bbl>0){
			atm_bbl-=dl;
			if(atm_bbl<=0)
			{
				atm_bbl=0;
			}else
			{
				// With the show bubble (0.23, 18, 1.5) at 0.1 s: dk=0.933 and sin(1.8)=0.974, so
				// btp is about 0.209.
				dk=atm_bbl/atm_bbl0;
				float atp=atm_bbl0-atm_bbl;
				float btp=Mathf.Sin(atp*an_bbl_fq)*an_bbl_pw*dk;
				scl_r=new Vector2(scl_r.x+btp,scl_r.y-btp);
			}
			}
		
		// brth_t wraps modulo the 1.9 s period. fsh with 0.42 puts the peak of the cosine 42% of
		// the way through the cycle.
		if(brth_h>0){
			brth_t+=dl;
			while(brth_t>breathe_t0)
			{
				brth_t-=breathe_t0;
			}
			dk=brth_t/breathe_t0;
			// At dk=0, bwh=-0.034, so the width scales by 0.966 and the height by 1.034. At
			// dk=0.42 the signs swap.
			float bwh=-Mathf.Cos(fsh(dk,0.42f)*Mathf.PI*2)*brth_h;
			scl_r=new Vector2(scl_r.x*(1+bwh),scl_r.y*(1-bwh));
		}
		
		// Runs after scl_r is final, but eyeballs are positioned relative to the eye sprites, not
		// the mesh.
		explore_anim_eyes();
	}
	/// <summary>
	/// Explores the anim eyes.
	/// </summary>
	public void explore_anim_eyes()
	{
		//-----
		Vector2 v00=new Vector2(0.18f,0.36f);
		// Keeps each eyeball rigidbody inside an ellipse around its eye sprite. The semi-axes are
		// 0.18 and 0.36 times the eye's composite scale.
		Vector2 lev=rb_leyb.velocity;
		Vector2 rev=rb_reyb.velocity;
		Vector2 lpos0=rb_leyb.transform.localPosition;
		Vector2 rpos0=rb_reyb.transform.localPosition;
		Vector2 eom0=atl_leye.transform.localPosition;
		Vector2 erm0=atl_reye.transform.localPosition;
		
		// The eye's composite scale is taken from fcom_c, not from the eased sprite scale.
		Vector2 lxxscl=new Vector2(v00.x*fcom_c.eyel_s.x,v00.y*fcom_c.eyel_s.y);
		Vector2 rxxscl=new Vector2(v00.x*fcom_c.eyer_s.x,v00.y*fcom_c.eyer_s.y);
		
		Vector3 wrlp=rb_leyb.transform.position;
		Vector3 wrrp=rb_reyb.transform.position;
		
		// Debug.DrawLine only shows in the editor's Scene view.
		Debug.DrawLine(wrlp,atl_leye.transform.position,Color.red);
		Debug.DrawLine(wrrp,atl_reye.transform.position,Color.red);
		
		// v1 is the offset in ellipse units; a magnitude above 1 means the eyeball is outside the
		// ellipse.
		Vector2 v0=lpos0-eom0;
		Vector2 v1=new Vector2(v0.x/lxxscl.x,v0.y/lxxscl.y);
		float vl0=v1.magnitude;
		// Outside the ellipse the eyeball is pulled back onto its edge, and a correction velocity
		// is stored: the eyeball-to-eye world vector times (1-vl0)/0.05. For example vl0=1.2 gives
		// -4 times that vector.
		if(vl0>1){
			v1=v1/vl0;
			v1=new Vector2(v1.x*lxxscl.x,v1.y*lxxscl.y);
			lpos0=eom0+v1;
			
			Vector2 dvc1=atl_leye.transform.position-wrlp;
			is_mdf_ldv=dvc1*(1-vl0)/(0.05f);
		}
		v0=rpos0-erm0;
		v1=new Vector2(v0.x/rxxscl.x,v0.y/rxxscl.y);
		vl0=v1.magnitude;
		if(vl0>1){
			v1=v1/vl0;
			v1=new Vector2(v1.x*rxxscl.x,v1.y*rxxscl.y);
			rpos0=erm0+v1;
			
			Vector2 dvc1=atl_reye.transform.position-wrrp;
			is_mdf_rdv=dvc1*(1-vl0)/(0.05f);
		}
		// Eyeball z is reset to -0.2 each frame, so the physics step cannot drift it in depth.
		rb_leyb.transform.localPosition=new Vector3(lpos0.x,lpos0.y,-0.2f);
		rb_reyb.transform.localPosition=new Vector3(rpos0.x,rpos0.y,-0.2f);
		
		Vector2 tvel=new Vector2(0,0);
		if(prigid && !prigid.isKinematic)
		{
			tvel=prigid.velocity;
		}
		
		float eyb_k=0.4f;
		float eyb_k1=1-eyb_k;
		
		// An x value of -999 marks "no pending correction". A stored correction is blended in at
		// 60% and then cleared.
		if(is_mdf_ldv.x>-900)
		{
			lev=lev*eyb_k+is_mdf_ldv*eyb_k1;
			is_mdf_ldv.x=-999;
		}
		if(is_mdf_rdv.x>-900)
		{
			rev=rev*eyb_k+is_mdf_rdv*eyb_k1;
			is_mdf_rdv.x=-999;
		}
		
		// Velocity is multiplied by 0.4 on every call, so the eyeballs settle quickly once the eye
		// stops moving.
		rb_leyb.velocity=lev*eyb_k;
		rb_reyb.velocity=rev*eyb_k;
	}
	/// <summary>
	/// Explores the anim_free.
	/// </summary>
	public void explore_anim_free()
	{
		// Chooses the target composite from the pose. is_wait marks poses where a random idle
		// state may be rolled.
		bool is_aim=false;
		bool is_wait=false;
		float dl=Time.deltaTime;
		switch(c_pose)
		{
		// A kinematic or resting body holds the static shape.
		case j_pose.p_static:
			fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_static]];
		break;
		case j_pose.p_free:
			//--
			if(flightform==0)
			{
				// flightform 0 uses the second a_free composite. flightform 1 uses the first and
				// flaps the brows by ±24 degrees around 27 and 20 degrees.
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_free]+1];
			}else
			{
				fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_free]];
				
				is_brow_arr=true;
				float fcw=Mathf.Sin(atm*22)*24;
				fcom_n.brwl_r=(27)+fcw;
				fcom_n.brwr_r=(20)+fcw;
				atl_lbrow.transform.localEulerAngles=new Vector3(0,0,fcom_n.brwl_r);
				atl_rbrow.transform.localEulerAngles=new Vector3(0,0,fcom_n.brwr_r);
			}
			
			if(!world.w.is_helpmode)
			{
				// Adds 10 per second to pot_tm and emits one trail particle each time it passes 1,
				// then resets it to between -0.2 and 0. That gives one particle about every 0.1 to
				// 0.12 s.
				pot_tm+=dl*10;
				if(pot_tm>1)
				{
					pot_tm=-Random.value*0.2f;
					pcr_trc.gen(1);
				}
			}
			// Restores the trail width that the teleport states change.
			if(trtrace && trtrace.startWidth!=(g_scl*2)){trtrace.startWidth=g_scl*2;}
			
		break;
		case j_pose.p_tensed1:
			fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_tensed1]];
			
			// While a takle is being pulled, a stretch above 0.35 blends from the tensed shape
			// toward the aim shape. fsi_k=1-(k-0.35)/0.65, so k=0.675 gives 0.5 and k=1 gives 0.
			if(jtakle.tpulling!=null)
			{
				// In help mode the stretch is measured from help_sym.mp instead of control.mp.
				float dst_k=jtakle.stretch_k_from(world.w.is_helpmode ? help_sym.mp : control.mp);
				float dst_k1=0.35f;
				is_aim=dst_k>dst_k1;
				if(is_aim)
				{
					fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_aim1]];
					fcom_s=jbcoms[jbcom1[(int)cmpr_anim.a_tensed1]];
					fsi_k=1.0f-(dst_k-dst_k1)/(1-dst_k1);
				}
			}else
			{
				// Hanging still, so idle states may be rolled. A landing bubble is made when
				// upward speed drops.
				is_wait=true;
				// bub_bx_hv stores an upward speed above 1.4. When pvel.y falls below it, a bubble
				// is made from the stored value minus 1.4 (capped at 10), and the value is set to
				// -1 until the next rise. A stored 5 gives 3.6, so bubble(0.184, 21.92, 0.788).
				if(pvel.y<bub_bx_hv)
				{
					if(bub_bx_hv>0)
					{
						bub_bx_hv=bub_bx_hv-1.4f;
						if(bub_bx_hv>10){bub_bx_hv=10;}
						make_bubble(0.04f+bub_bx_hv*0.04f,23-bub_bx_hv*0.3f,0.5f+bub_bx_hv*0.08f);
						bub_bx_hv=-1;
					}
				}else
				if(pvel.y>1.4f)
				{
					bub_bx_hv=pvel.y;
				}
				
			}
			// The sideways speed skews the shape: pvel.x/50 clamped to ±0.17, so pvel.x=5 gives
			// 0.1.
			float sch_x=pvel.x/50.0f;
			float sch_x1=0.17f;
			if(sch_x<-sch_x1){sch_x=-sch_x1;}
			if(sch_x>sch_x1){sch_x=sch_x1;}
			// Adds on the left edge and subtracts on the right, so both bulges shift the same way.
			scl_h=new Vector4(sch_x,0,-sch_x,0);
			
		break;
		case j_pose.p_tensed2:
			fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_tensed2]];
			
			is_wait=true;
		break;
		case j_pose.p_tensed3:
			
			fcom_n=jbcoms[jbcom1[(int)cmpr_anim.a_tensed3]];
			// The eyeballs circle with radius 0.19 at different rates, and the brows wobble with
			// cosines of unrelated periods, so the face looks restless.
			float stf3=atm*2.7f;float stf3y=1.9f-atm*2.9f;
			fcom_n.eybl_p=fcom_n.eybl_p+new Vector2(Mathf.Cos(stf3),Mathf.Sin(stf3))*0.19f;
			
			fcom_n.eybr_p=fcom_n.eybr_p+new Vector2(Mathf.Cos(stf3y),Mathf.Sin(stf3y))*0.19f;
			float wi10=atm*1.9f;
			float wi11=atm*2.1f;
			float wi12=atm*1.3f;
			
			float wi20=atm*2.8f;
			float wi21=atm*2.5f;
			float wi22=atm*1.2f;
			fcom_n.brwl_r=fcom_n.brwl_r+Mathf.Cos(wi10)*(6);
			fcom_n.brwl_p=fcom_n.brwl_p+new Vector2(Mathf.Cos(wi12)*0.03f,Mathf.Cos(wi11)*0.12f);
			
			fcom_n.brwr_r=fcom_n.brwr_r+Mathf.Cos(wi20)*(9);
			fcom_n.brwr_p=fcom_n.brwr_p+new Vector2(Mathf.Cos(wi22)*0.07f,Mathf.Cos(wi21)*0.08f);
			
			if(!world.w.is_helpmode)
			{
				// Emits a potion particle each time pot_tm passes 1, adding 6.3 per second.
				pot_tm+=dl*6.3f;
				if(pot_tm>1)
				{
					pot_tm=-Random.value*0.2f;
					pcr_pot.gen(1);
				}
			}
		break;
		}
		// tm_wait counts up from a negative delay. Once it reaches 0, an idle state is attempted
		// every frame until make_animation accepts one and resets tm_wait to -3.
		if(is_wait)
		{
			tm_wait+=dl;
			if(tm_wait>=0)
			{
				if(c_pose==j_pose.p_tensed2)
				{
					make_animation(cmpr_anim.a_pulls2);
				}else
				{
					// Rolls 0 to 6: 0 does nothing this frame, and refused states such as spyeyes
					// also leave tm_wait at 0 for another roll next frame.
					int rz=(int)(Random.value*7);
					bool mch=false;
					switch(rz)
					{
						case 0:
						break;
						case 1:mch=make_animation(cmpr_anim.a_smile);
						break;
						case 2:mch=make_animation(cmpr_anim.a_fear);
						break;
						case 3:mch=make_animation(cmpr_anim.a_hungry);
						break;
						case 4:mch=make_animation(cmpr_anim.a_spyeyes);
						break;
						case 5:mch=make_animation(cmpr_anim.a_pulls1);
						break;
						case 6:mch=make_animation(cmpr_anim.a_pulls2);
						break;
					}
				}
			}
		}else
		{
			// Any pose that does not wait resets the idle delay to between 3 and 6 seconds.
			tm_wait=-3.0f-Random.value*3.0f;
		}
	}
	/// <summary>
	/// Explores the form.
	/// </summary>
	public void explore_form()
	{
		// Blends the target composites into fcom_c and rebuilds every vertex of both meshes.
		bool nz=false;
		if(!is_dbg_lockform)
		{
			// A debug override chooses jbcoms[dbg_setform] as the target in place of the state's
			// choice.
			if(is_dbg_setform)
			{
				fcom_n=jbcoms[dbg_setform];
			}
			// fcom_n and fcom_s are combined by fsi_k into fcom_c, and the result is copied to the
			// debug arrays.
			fcom_c.lerp_vh(fcom_n,true,fcom_s,fsi_k);
			for(int i=0;i<4;i++)
			{
				dbg_fcm_v[i]=fcom_c.cmp_v[i];
				dbg_fcm_h[i]=fcom_c.cmp_h[i];
			}
		}else
		{
			// While is_dbg_lockform is set, values in dbg_fcm_v and dbg_fcm_h become the shape,
			// and explore_face stops easing.
			for(int i=0;i<4;i++)
			{
				fcom_c.cmp_v[i]=dbg_fcm_v[i];
				fcom_c.cmp_h[i]=dbg_fcm_h[i];
			}
		}
		
		// nz is always true, so both meshes are rebuilt on every call.
		nz=true;
		if(nz)
		{
		// Both meshes use the same normalised point scaled by their own pixel size, so the top and
		// bottom layers deform identically.
		for(int xi=0;xi<sg_xc;xi++)
		for(int yi=0;yi<sg_yc;yi++)
		{
			int pi=xi+sg_xc*yi;
			float fx=(0+xi)/(0.0f+sg_xc-1);
			float fy=(0+yi)/(0.0f+sg_yc-1);
			// The point from pnt_by_pcm is a fraction of the region size. An x of 0.5 puts the
			// vertex at 98.5 pixels, times fscl, on the bottom layer.
			Vector2 v0=pnt_by_pcm(fx,fy);
			vls_b[pi]=new Vector2(bot_sz.x*v0.x,bot_sz.y*v0.y)*fscl;
			vls_t[pi]=new Vector2(top_sz.x*v0.x,top_sz.y*v0.y)*fscl;
		}
		// Reassigning vertices pushes the new positions to the mesh.
		mesh_b.vertices=vls_b;mesh_t.vertices=vls_t;}
	}
	/// <summary>
	/// Explores the face.
	/// </summary>
	public void explore_face()
	{
		float dl=Time.deltaTime;
		// Step size is 1.6 per second. With dt=0.02, dlk is 0.032, so brow angles move up to 4.48
		// degrees that frame.
		float dlk=1.6f*dl;
		Vector2 vgph=atl_eyegray.transform.localPosition;	Vector2 vleh=atl_leye.transform.localPosition;	Vector2 vlls=atl_leye.transform.localScale;		Vector2 vreh=atl_reye.transform.localPosition;	Vector2 vrls=atl_reye.transform.localScale;
		Vector2 vlbh=atl_leyb.transform.localPosition;	float vlbs=atl_leyb.transform.localScale.y;		Vector2 vrbh=atl_reyb.transform.localPosition;	float vrbs=atl_reyb.transform.localScale.y;
		Vector2 vlwh=atl_lbrow.transform.localPosition;	float vlwr=atl_lbrow.transform.localEulerAngles.z;	Vector2 vrwh=atl_rbrow.transform.localPosition;	float vrwr=atl_rbrow.transform.localEulerAngles.z;
		
		// While locked, every value is read and written back unchanged.
		if(!is_dbg_lockform)
		{
			// The face plate height moves at up to 16 units per second, eye positions at 0.64, eye
			// scales at 1.6.
			vgph=vmv(vgph,new Vector2(0,fcom_c.eys_h),dlk*10);
			
			vleh=vmv(vleh,fcom_c.eyel_p,dlk*0.4f);		vlls=vmv(vlls,fcom_c.eyel_s,dlk);
			vreh=vmv(vreh,fcom_c.eyer_p,dlk*0.4f);		vrls=vmv(vrls,fcom_c.eyer_s,dlk);
			
			// Eyeball targets close 28% of the gap per call, unlike the fixed-speed steps used
			// elsewhere.
			vlbh=vmmv(vlbh,fcom_c.eybl_p,0.28f);
			vlbs=fmf(vlbs,fcom_c.eybl_s,dlk);		
			vrbh=vmmv(vrbh,fcom_c.eybr_p,0.28f);
			vrbs=fmf(vrbs,fcom_c.eybr_s,dlk);
			
			// Brows move at 1.6 units per second and turn at 224 degrees per second the short way
			// round. Unity reports localEulerAngles.z in [0,360), which ama handles.
			vlwh=vmv(vlwh,fcom_c.brwl_p,dlk);			vlwr=ama(vlwr,fcom_c.brwl_r,dlk*140);
			vrwh=vmv(vrwh,fcom_c.brwr_p,dlk);			vrwr=ama(vrwr,fcom_c.brwr_r,dlk*140);
		}
		
			// Writing the eased values back is what makes them persist, since the next call reads
			// its start values from these transforms.
			atl_eyegray.transform.localPosition=new Vector3(vgph.x,vgph.y,-0.1f);
			atl_leye.transform.localPosition=new Vector3(vleh.x,vleh.y,-0.1f);		atl_leye.transform.localScale=new Vector3(vlls.x,vlls.y,1);
			atl_reye.transform.localPosition=new Vector3(vreh.x,vreh.y,-0.1f);		atl_reye.transform.localScale=new Vector3(vrls.x,vrls.y,1);
			if(!is_stoneeye){atl_leyb.transform.localPosition=new Vector3(vlbh.x,vlbh.y,-0.2f);}
			
			atl_leyb.transform.localScale=new Vector3(vlbs,vlbs,1);
			if(!is_stoneeye){atl_reyb.transform.localPosition=new Vector3(vrbh.x,vrbh.y,-0.2f);}
			
			atl_reyb.transform.localScale=new Vector3(vrbs,vrbs,1);
			atl_lbrow.transform.localPosition=new Vector3(vlwh.x,vlwh.y,-0.2f);		atl_lbrow.transform.localEulerAngles=new Vector3(0,0,vlwr);
			atl_rbrow.transform.localPosition=new Vector3(vrwh.x,vrwh.y,-0.2f);		atl_rbrow.transform.localEulerAngles=new Vector3(0,0,vrwr);
	}
	//--------
	/// <summary>
	/// Fixeds the update.
	/// </summary>
	public void FixedUpdate()
	{
		// Pulls the top layer back toward the bottom layer. The offset divided by the step time is
		// the velocity that would close the gap in one physics step; inside FixedUpdate,
		// Time.deltaTime returns the fixed step.
		Vector2 v0=tf_top.position-tf_bot.position;
		float dl=Time.deltaTime;
		Vector2 vv=r_top.velocity;
		// Keeps 70% of the old velocity and adds 30% of that correction. An offset of 0.1 at a
		// 0.02 s step contributes -1.5 units per second.
		vv=vv*0.7f-v0/dl*0.3f;
		r_top.velocity=vv;
	}
	//--------
	public void make_a(float aa)
	{
		// Applies alpha aa, with white RGB, to both meshes and the eye and brow sprites. The mouth
		// sprite is left out.
		Color c1=new Color(1,1,1,aa);
		tf_bot.renderer.material.color=c1;
		tf_top.renderer.material.color=c1;
		atl_eyegray.arenderer.material.color=c1;
		atl_leye.arenderer.material.color=c1;
		atl_reye.arenderer.material.color=c1;
		atl_leyb.arenderer.material.color=c1;
		atl_reyb.arenderer.material.color=c1;
		atl_lbrow.arenderer.material.color=c1;
		atl_rbrow.arenderer.material.color=c1;
	}
}
