/*
 * Builds and animates a set of 2D shape parameters: four cmp_v points with four matching cmp_h
 * entries, plus named position, size and angle values. jb4anim returns a fixed preset for a
 * cmpr_anim value, with _cdr choosing a variant for some values. lerp_vh is meant to run once per
 * frame: it moves the current arrays toward a target preset, optionally blended with a second
 * preset, at a speed scaled by Time.deltaTime. The scalar fields are not stepped; they jump
 * straight to the blended target. setfrom copies a preset in one go, with no stepping. Because the
 * arrays are reference types, every copy of a jb_composit that came from the same instance shares
 * the same cmp_v and cmp_h arrays.
 */
using UnityEngine;

/// <summary>
/// Value type, but its two arrays are held by reference, so copying the struct copies only the
/// array references. A call on a copy still changes the shared array contents, while changes to its
/// scalar fields stay in that copy.
/// </summary>
public struct jb_composit{
	/// <summary>
	/// Four points, indexed 0 to 3. In most presets, index 0 mirrors index 3 and index 1 mirrors
	/// index 2 across x = 0. For example, (-0.96,-1) pairs with (0.96,-1). lerp_vh and setfrom read
	/// and write exactly four entries, so the array must hold at least four.
	/// </summary>
	public Vector2 [] cmp_v;
	/// <summary>
	/// Matched to cmp_v by index and also needs at least four entries; lerp_vh steps these 1.8
	/// times faster than cmp_v.
	/// </summary>
	public Vector2 [] cmp_h;
	/// <summary>
	/// This field and all fields below it are moved only by the _md_eyes branch of lerp_vh and by
	/// setfrom, and they always jump to their target instead of stepping toward it.
	/// </summary>
	public float eys_h;
	public Vector2 eyel_p;
	public Vector2 eyel_s;
	public Vector2 eyer_p;
	public Vector2 eyer_s;
	public Vector2 eybl_p;
	public float eybl_s;
	public Vector2 eybr_p;
	public float eybr_s;
	public Vector2 brwl_p;
	public float brwl_r;
	public Vector2 brwr_p;
	public float brwr_r;
	
	/// <summary>
	/// Stores the given arrays as they are, without copying them. Any caller that keeps a reference
	/// to them shares them with this instance.
	/// </summary>
	public jb_composit(Vector2[] _cmp_v, Vector2[] _cmp_h, float _eys_h, 
		Vector2 _eyel_p, Vector2 _eyel_s, Vector2 _eyer_p, Vector2 _eyer_s, 
		Vector2 _eybl_p, float _eybl_s, Vector2 _eybr_p, float _eybr_s, 
		Vector2 _brwl_p, float _brwl_r, Vector2 _brwr_p, float _brwr_r){ 
		cmp_v = _cmp_v; cmp_h = _cmp_h; eys_h = _eys_h;
		eyel_p=_eyel_p; eyel_s=_eyel_s; eyer_p=_eyer_p; eyer_s=_eyer_s; 
		eybl_p=_eybl_p; eybl_s=_eybl_s; eybr_p=_eybr_p; eybr_s=_eybr_s;
		brwl_p=_brwl_p; brwl_r=_brwl_r; brwr_p=_brwr_p; brwr_r=_brwr_r;
	}
	
	/// <summary>
	/// Per-frame step toward jb_n, blended with jb_s by the weight sk. The target is jb_n*(1-sk) +
	/// jb_s*sk, so sk = 0 gives jb_n and sk = 1 gives jb_s. sk is not clamped: values above 1
	/// extrapolate, and values of zero or below skip the blend, so jb_n is used alone. jb_s is read
	/// only when sk &gt; 0, so its arrays may be unset otherwise.
	/// </summary>
	public void lerp_vh(jb_composit jb_n, bool _md_eyes, jb_composit jb_s, float sk){
		// Maximum change per component this frame. At a deltaTime of 0.02 this is 0.058, so an x
		// of -0.96 reaches -0.8 (a distance of 0.16) in three frames: 0.058, 0.116, then clamped
		// at 0.16.
		float delta = (Time.deltaTime*2.9f);
		float sk2 = 1f-sk;
		for(int i=0;i<4;i++){
			Vector2 v1 = jb_n.cmp_v[i];
			Vector2 h1 = jb_n.cmp_h[i];
			// Blend example: with sk = 0.25, jb_n x = -0.96 and jb_s x = -0.8, the target x is
			// -0.96*0.75 + -0.8*0.25 = -0.92.
			if(sk>0f){
				Vector2 v2 = jb_s.cmp_v[i];
				Vector2 h2 = jb_s.cmp_h[i];
				v1 = v1*sk2+v2*sk;
				h1 = h1*sk2+h2*sk;
			}
			// The blended target is worked out fresh every frame, so changing sk partway through
			// just redirects the stepping. Nothing stores the target between calls.
			cmp_v[i]=vmv(cmp_v[i],v1,delta);
			// The step is delta*1.8, which is 0.1044 at a deltaTime of 0.02, so cmp_h settles
			// before cmp_v for the same distance.
			cmp_h[i]=vmv(cmp_h[i],h1,delta*1.8f);
		}
		// When _md_eyes is false, every non-array field keeps its current value this frame. When
		// true, each field is first set to jb_n, then blended with jb_s in place.
		if(_md_eyes){
			eys_h=jb_n.eys_h;
			eyel_p=jb_n.eyel_p; eyel_s=jb_n.eyel_s; eyer_p=jb_n.eyer_p; eyer_s=jb_n.eyer_s;
			eybl_p=jb_n.eybl_p; eybl_s=jb_n.eybl_s; eybr_p=jb_n.eybr_p; eybr_s=jb_n.eybr_s;
			brwl_p=jb_n.brwl_p; brwl_r=jb_n.brwl_r; brwr_p=jb_n.brwr_p; brwr_r=jb_n.brwr_r;
			// At this point each field still holds jb_n's value, so eys_h*sk2 here equals
			// jb_n.eys_h*sk2. That gives the same blend formula as the arrays, but applied in a
			// single frame.
			if(sk>0f){			
				eys_h=eys_h*sk2+jb_s.eys_h*sk;
				eyel_p=eyel_p*sk2+jb_s.eyel_p*sk; eyel_s=eyel_s*sk2+jb_s.eyel_s*sk; eyer_p=eyer_p*sk2+jb_s.eyer_p*sk; eyer_s=eyer_s*sk2+jb_s.eyer_s*sk;
				eybl_p=eybl_p*sk2+jb_s.eybl_p*sk; eybl_s=eybl_s*sk2+jb_s.eybl_s*sk; eybr_p=eybr_p*sk2+jb_s.eybr_p*sk; eybr_s=eybr_s*sk2+jb_s.eybr_s*sk;
				brwl_p=brwl_p*sk2+jb_s.brwl_p*sk; brwl_r=brwl_r*sk2+jb_s.brwl_r*sk; brwr_p=brwr_p*sk2+jb_s.brwr_p*sk; brwr_r=brwr_r*sk2+jb_s.brwr_r*sk;
			}
		}
	}
	
	/// <summary>
	/// Copies array elements into this instance's existing arrays instead of taking jb_n's
	/// references. Later lerp_vh calls therefore do not write into the preset's arrays. Both sides
	/// need at least four entries in each array.
	/// </summary>
	public void setfrom(jb_composit jb_n){
		for(int i=0;i<4;i++){
			cmp_v[i]=jb_n.cmp_v[i];
			cmp_h[i]=jb_n.cmp_h[i];
		}
		eys_h=jb_n.eys_h;
		eyel_p=jb_n.eyel_p; eyel_s=jb_n.eyel_s; eyer_p=jb_n.eyer_p; eyer_s=jb_n.eyer_s;
		eybl_p=jb_n.eybl_p; eybl_s=jb_n.eybl_s; eybr_p=jb_n.eybr_p; eybr_s=jb_n.eybr_s;
		brwl_p=jb_n.brwl_p; brwl_r=jb_n.brwl_r; brwr_p=jb_n.brwr_p; brwr_r=jb_n.brwr_r;
	}
	
	/// <summary>
	/// Moves each component of v0 toward v1 by at most dl, then clamps so it never passes v1.
	/// Components that already match stay as they are. For example, v0 = (0, 0.5), v1 = (0.12, 0.5)
	/// and dl = 0.05 give (0.05, 0.5).
	/// </summary>
	public static Vector2 vmv(Vector2 v0, Vector2 v1, float dl){
		// The overshoot check follows each add or subtract, so a large dl lands exactly on the
		// target instead of oscillating around it.
		if(v0.x<v1.x){
			v0.x +=dl;
			if(v0.x>v1.x){	v0.x=v1.x; }
		}else if(v0.x>v1.x){
			v0.x -=dl;	
			if(v0.x<v1.x){	v0.x=v1.x; }
		}
		// y is handled on its own, with no link to x. Each axis moves at the same fixed rate, so
		// the axis with the shorter distance arrives first and the path is not a straight line.
		if(v0.y<v1.y){
			v0.y +=dl;	
			if(v0.y>v1.y){	v0.y=v1.y; }
		}else if(v0.y>v1.y){
			v0.y -=dl;
			if(v0.y<v1.y){	v0.y=v1.y; }
		}
		return v0;
	}
	
	
	
	/// <summary>
	/// Returns the preset for _ca. _cdr matters only for a_free (0 or 1) and a_show (0 to 3). Any
	/// other _cdr for those values, or a _ca with no case, returns the default pose built first.
	/// Every call allocates new arrays, so presets from separate calls never share arrays.
	/// </summary>
	public static jb_composit jb4anim(cmpr_anim _ca, int _cdr){
		Vector2[] v2dcmp_v = {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
		Vector2[] v2dcmp_h = {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
		// Default result; its numbers are the same as the a_tensed1 case below.
		jb_composit jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
					
		// Each case rebuilds both arrays and the whole struct, replacing the default completely.
		// No case changes only part of it.
		switch(_ca){
		
		case cmpr_anim.a_static:
			// Same as the default, except points 0 and 3 move inward to x = ±0.8 and down to y =
			// -1.24.
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.8f,-1.24f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.8f,-1.24f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
			break;
		// Every value here equals the default pose.
		case cmpr_anim.a_tensed1:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
			break;
		// Wider and shorter cmp_v (±1.12, ±0.9) with non-zero cmp_h x values.
		case cmpr_anim.a_tensed2:
			v2dcmp_v = new Vector2[] {
				new Vector2(-1.12f,-0.9f), new Vector2(-1.12f,0.9f),
				new Vector2(1.12f,0.9f), new Vector2(1.12f,-0.9f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.12f,0.5f),new Vector2(-0.09f,0.5f),
				new Vector2(0.12f,0.5f),new Vector2(0.15f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.16f,
					new Vector2(-0.35f,-0.07f), new Vector2(1.1f,1.1f),
					new Vector2(0.35f,-0.07f), new Vector2(1.1f,1.1f),
					new Vector2(-0.48f,-0.06f), 0.73f, new Vector2(0.49f,-0.12f), 0.73f,
					new Vector2(-0.76f,0.58f), 39f, new Vector2(0.74f,0.65f), -47f  );
			break;
		// Smallest cmp_v of the presets, a square at ±0.67.
		case cmpr_anim.a_tensed3:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.67f,-0.67f), new Vector2(-0.67f,0.67f),
				new Vector2(0.67f,0.67f), new Vector2(0.67f,-0.67f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.15f,0.5f),new Vector2(0.15f,0.5f),
				new Vector2(0.15f,0.5f),new Vector2(-0.15f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.12f,
					new Vector2(-0.35f,-0.07f), new Vector2(0.69f,0.69f),
					new Vector2(0.35f,-0.07f), new Vector2(0.69f,0.69f),
					new Vector2(-0.33f,-0.05f), 0.62f, new Vector2(0.34f,-0.05f), 0.63f,
					new Vector2(-0.62f,0.43f), 16f, new Vector2(0.6f,0.43f), -31f  );
			break;
		// Points 0 and 3 drop to y = -2.6 while staying close to x = 0, and the two size vectors
		// differ from each other: (1.55,1.37) against (0.51,0.4).
		case cmpr_anim.a_aim1:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.3f,-2.6f), new Vector2(-0.92f,1.2f),
				new Vector2(0.92f,1.2f), new Vector2(0.3f,-2.6f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0.12f,0.3f),new Vector2(0.1f,0.5f),
				new Vector2(-0.12f,0.3f),new Vector2(-0.07f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.38f,
					new Vector2(-0.21f,-0.08f), new Vector2(1.55f,1.37f),
					new Vector2(0.37f,-0.07f), new Vector2(0.51f,0.4f),
					new Vector2(-0.16f,-0.05f), 0.62f, new Vector2(0.39f,-0.15f), 0.26f,
					new Vector2(-0.42f,1.15f), 24f, new Vector2(0.52f,0.48f), -41f  );
			break;
		case cmpr_anim.a_free:
			// Only _cdr values 0 and 1 are handled here; any other value leaves the default in
			// place.
			if(_cdr==0){
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.44f,-1.4f), new Vector2(-0.98f,0.72f),
				new Vector2(0.98f,0.72f), new Vector2(0.44f,-1.4f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.06f,0.1f),new Vector2(0.11f,0.5f),
				new Vector2(0.06f,0.1f),new Vector2(0.04f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.42f,
					new Vector2(-0.44f,-0.37f), new Vector2(0.84f,0.62f),
					new Vector2(0.34f,-0.11f), new Vector2(1.4f,1.2f),
					new Vector2(-0.44f,-0.36f), 0.57f, new Vector2(0.35f,-0.09f), 0.83f,
					new Vector2(-0.93f,-0.07f), 27f, new Vector2(-0.09f,0.68f), 20f  );
			}else if(_cdr==1){
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.38f,-1.4f), new Vector2(-0.98f,0.72f),
				new Vector2(0.98f,0.72f), new Vector2(0.38f,-1.4f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.06f,0.1f),new Vector2(0.07f,0.5f),
				new Vector2(0.06f,0.1f),new Vector2(0.09f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.42f,
					new Vector2(-0.35f,-0.07f), new Vector2(0.91f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(0.91f,1f),
					new Vector2(-0.3f,0.14f), 0.91f, new Vector2(0.3f,0.14f), 0.91f,
					new Vector2(-0.26f,0.61f), -49f, new Vector2(0.24f,0.65f), 53f  );
			}
			break;
		case cmpr_anim.a_show:
			// Variants 0 to 3 share the same layout; a _cdr outside that range falls through and
			// keeps the default.
			switch(_cdr){
			case 0:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-2.6f), new Vector2(-0.5f,-1f),
				new Vector2(0.5f,-1f), new Vector2(0.96f,-2.6f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, -0.13f,
					new Vector2(-0.17f,-0.07f), new Vector2(0.5f,0.5f),
					new Vector2(0.17f,-0.07f), new Vector2(0.5f,0.5f),
					new Vector2(-0.14f,0.06f), 0.3f, new Vector2(0.14f,0.06f), 0.3f,
					new Vector2(-0.33f,0.5f), 16f, new Vector2(0.33f,0.5f), -16f  );
				break;
			case 1:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1.4f), new Vector2(-0.64f,0.5f),
				new Vector2(0.64f,0.5f), new Vector2(0.96f,-1.4f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, -0.1f,
					new Vector2(-0.28f,-0.07f), new Vector2(0.8f,0.8f),
					new Vector2(0.28f,-0.07f), new Vector2(0.8f,0.8f),
					new Vector2(-0.23f,0.16f), 0.7f, new Vector2(0.23f,0.16f), 0.7f,
					new Vector2(-0.4f,0.6f), 16f, new Vector2(0.47f,0.6f), -16f  );
				break;
			case 2:
			v2dcmp_v = new Vector2[] {
				new Vector2(-1.2f,-1f), new Vector2(-1.2f,0.7f),
				new Vector2(1.2f,0.7f), new Vector2(1.2f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.18f,0.6f),new Vector2(-0.12f,0.5f),
				new Vector2(0.18f,0.6f),new Vector2(0.05f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, -0.18f,
					new Vector2(-0.35f,-0.07f), new Vector2(1.1f,0.7f),
					new Vector2(0.35f,-0.07f), new Vector2(1.1f,0.7f),
					new Vector2(-0.27f,-0.26f), 0.58f, new Vector2(0.27f,-0.26f), 0.58f,
					new Vector2(-0.48f,0.47f), 20f, new Vector2(0.55f,0.44f), -38f  );
				break;
			case 3:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.85f,-1f), new Vector2(-0.85f,1f),
				new Vector2(0.85f,1f), new Vector2(0.85f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.01f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,0.8f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,0.8f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
				break;
			}
			break;
		// cmp_v top points sit at y = 0.3, lower than the usual 1, with a negative eys_h of -0.4.
		case cmpr_anim.a_batut:
			v2dcmp_v = new Vector2[] {
				new Vector2(-1.1f,-1f), new Vector2(-1.1f,0.3f),
				new Vector2(1.1f,0.3f), new Vector2(1.1f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.12f,0.5f),new Vector2(-0.12f,0.5f),
				new Vector2(0.12f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, -0.4f,
					new Vector2(-0.47f,-0.02f), new Vector2(1.32f,0.72f),
					new Vector2(0.52f,0.03f), new Vector2(1.34f,0.83f),
					new Vector2(-0.42f,0.01f), 0.91f, new Vector2(0.55f,0.04f), 0.91f,
					new Vector2(-0.47f,0.57f), -7f, new Vector2(0.47f,0.62f), 10f  );
			break;
		// a_candy, a_spyeyes, a_pulls1 and a_pulls2 all repeat the default values exactly.
		case cmpr_anim.a_candy:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
			break;
		case cmpr_anim.a_smile:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.9f,-0.7f), new Vector2(-0.96f,0.86f),
				new Vector2(0.96f,0.86f), new Vector2(0.89f,-0.7f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(-0.3f,0.6f),new Vector2(-0.08f,0.5f),
				new Vector2(0.3f,0.6f),new Vector2(-0.11f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.46f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,0.88f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.7f,
					new Vector2(-0.5f,0.62f), 20f, new Vector2(0.45f,0.61f), -25f  );
			break;
		// a_fear and a_hungry build identical values.
		case cmpr_anim.a_fear:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.41f,
					new Vector2(-0.37f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.37f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.37f,-0.07f), 0.76f, new Vector2(0.37f,-0.07f), 0.76f,
					new Vector2(-0.51f,0.7f), 16f, new Vector2(0.51f,0.7f), -16f  );
			break;
		case cmpr_anim.a_hungry:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.41f,
					new Vector2(-0.37f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.37f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.37f,-0.07f), 0.76f, new Vector2(0.37f,-0.07f), 0.76f,
					new Vector2(-0.51f,0.7f), 16f, new Vector2(0.51f,0.7f), -16f  );
			break;
		case cmpr_anim.a_spyeyes:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
			break;
		case cmpr_anim.a_pulls1:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
			break;
		case cmpr_anim.a_pulls2:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.96f,-1f), new Vector2(-0.96f,1f),
				new Vector2(0.96f,1f), new Vector2(0.96f,-1f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0f,0.5f),new Vector2(0f,0.5f),
				new Vector2(0f,0.5f),new Vector2(0f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.26f,
					new Vector2(-0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(0.35f,-0.07f), new Vector2(1f,1f),
					new Vector2(-0.22f,-0.14f), 0.73f, new Vector2(0.26f,-0.15f), 0.75f,
					new Vector2(-0.44f,0.78f), 20f, new Vector2(0.4f,0.77f), -38f  );
			break;
		
		// Points 0 and 3 reach down to y = -4.2, the lowest of any preset.
		case cmpr_anim.a_teleport_in:
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.24f,-4.2f), new Vector2(-0.74f,0.8f),
				new Vector2(0.74f,0.8f), new Vector2(0.24f,-4.2f) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0.12f,0.4f),new Vector2(0.29f,0.5f),
				new Vector2(-0.12f,0.4f),new Vector2(-0.11f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.42f,
					new Vector2(-0.05f,-1.18f), new Vector2(0.75f,0.65f),
					new Vector2(0.03f,-0.08f), new Vector2(1.5f,1.4f),
					new Vector2(-0.03f,-0.99f), 0.52f, new Vector2(0.05f,-0.29f), 0.9f,
					new Vector2(-0.52f,-1.88f), 85f, new Vector2(-0.68f,-0.78f), -97f  );
			break;
		case cmpr_anim.a_teleport_out:
			// jh raises the preset by adding 1.8 to every cmp_v y value and to eys_h. For example,
			// -3.2+jh gives -1.4 and 0.42+jh gives 2.22. The other position fields are not
			// shifted.
			float jh = 1.8f;
			v2dcmp_v = new Vector2[] {
				new Vector2(-0.08f,-3.2f+jh), new Vector2(-0.68f,0.8f+jh),
				new Vector2(0.68f,0.8f+jh), new Vector2(0.08f,-3.2f+jh) };
			v2dcmp_h = new Vector2[] {
				new Vector2(0.03f,0.5f),new Vector2(0.29f,0.5f),
				new Vector2(-0.03f,0.5f),new Vector2(-0.06f,0.5f) };
			 jb_imfree = new jb_composit (
					v2dcmp_v, v2dcmp_h, 0.42f+jh,
					new Vector2(0f,-1.18f), new Vector2(0.62f,0.65f),
					new Vector2(0f,-0.08f), new Vector2(1.1f,1.4f),
					new Vector2(0f,-1.18f), 0.52f, new Vector2(0f,-0.08f), 0.86f,
					new Vector2(-0.52f,-1.76f), 85f, new Vector2(-0.64f,-0.76f), -89f  );
			break;
		}
		// Returned by value; the caller gets the new arrays made in this call.
		return jb_imfree;
	}
}
