/*
 * Keeps every on-screen button in one static, growable array and turns touches into button calls.
 * make_button builds each button: it creates a sprite object, adds this component, fills the
 * fields and then calls init_data, which picks the artwork and hit size through make_button_cond.
 * touch_behaviour follows one touch at a time in the shared static state (c_tch, tch_mmnt, tch_mp,
 * selected). It uses mp_button_test to choose the button under the finger, and on release it sends
 * the selected button's function and tag to menus.button_call. Update animates each button's fade,
 * press scale, show-out burst and drifting bubbles from these fields.
 */
using UnityEngine;


public class gbutton : MonoBehaviour {
	
	/// <summary>
	/// oj_mx is the array's capacity and oj_cnt is how many leading slots hold live buttons. Only
	/// indices 0 to oj_cnt-1 are meaningful.
	/// </summary>
	public static int oj_mx;
	public static int oj_cnt;
	public static gbutton[] buttons; 
	
	public static gbutton selected;
	/// <summary>
	/// Number of the touch that is being followed. -1 means no touch is held.
	/// </summary>
	public static int c_tch = -1;
	
	/// <summary>
	/// Counts the calls to touch_behaviour that have processed the held touch since it was caught.
	/// It starts at 0 when the touch is caught.
	/// </summary>
	public static int tch_mmnt;
	/// <summary>
	/// Touch position at the moment of capture, used for the swipe distance test.
	/// </summary>
	public static Vector2 tch_mp;
	/// <summary>
	/// Copied from the selected button at capture, so the swipe rule stays fixed for the rest of
	/// that touch.
	/// </summary>
	public static bool is_tch_swipable;

	// --- button level data: 
	public bcn_type bcn_tp;
	public menu_funcs bcn_func;
	
	public Vector2 b_pos; // proportional position; [ -1; 1 ]
	public Vector2 bsz;
	public bool b_visible;
	/// <summary>
	/// Fade factor in [0, 1]. Update moves it toward b_visible at 6.3 per second, so a full fade
	/// takes about 0.16 s.
	/// </summary>
	public float b_vis_k;
	public bool b_active;
	
	public int b_freeze_lvl; // 0 - nothing, 1 - frozen, 2 - darkened
	public Vector3 b_frz_pos; // frozen position
	
	public int b_clr;
	public int b_tag;
	public mlabel ml;
	public mlabel ml2;
	
	public atlas al_glow;
	public rotator al_glow_rt;

	public mlabel lb_uplabel;

	// exteneded button
	public bool is_t_ext;
	
	// special slide button
	public bool is_swipable;
	
	// button anims:
	public float anm_push_tm; 
	/// <summary>
	/// anm_push_tm ramps between 0 and this value while the button is selected and back down after.
	/// Dividing by it gives a press progress from 0 to 1.
	/// </summary>
	public static float anm_push_tm0 = 0.11f;
	
	public float anm_sin_tm;
	
	public float anm_showout; 
	/// <summary>
	/// anm_showout counts down from this value to 0 during the show-out burst.
	/// </summary>
	public static float anm_showout0 = 0.5f;
	
	public float e_delay;
	

	//--- technical
	private Vector3 scl0;
	
	public atlas atl; // main button atlas
	
	public int cr_on;
	public int cr_off;
	
	/// <summary>
	/// Frames shown when the button is not selected (cr_tap0) and when it is (cr_tap1). -1 means no
	/// frame swap, and the button gets the scale-push animation instead.
	/// </summary>
	public int cr_tap0;
	public int cr_tap1;

	/// <summary>
	/// When true, the button gets both the frame swap and the scale-push animation.
	/// </summary>
	public bool is_crnbulb;
	
	/// <summary>
	/// Bubble sprites and their velocities. Both arrays hold bll_cnt entries, and bll_cnt 0 means
	/// no bubbles.
	/// </summary>
	public atlas[] al_bll;
	public Vector2[] vl_bll;
	public int bll_cnt;



	
	// ----------------------- BUTTONS MANAGER FUNCTIONS -----------------------

	
	public static void initialize(){
		// Must run before make_button, which writes into this array. clear_buttons keeps the array
		// and only resets the count.
		oj_mx = 50;
		buttons = new gbutton[oj_mx];
		oj_cnt = 0;
	}
	
	public static gbutton make_button(bcn_type btype, menu_funcs bfunc, Vector2 bpos, Transform par, bool bvisible, bool bactive = true){

		Debug.Log ("BUTTON CREATED:"+StackTraceUtility.ExtractStackTrace());

		// extend buttons array if necessary
		if(oj_cnt == oj_mx){
			oj_mx = oj_mx+10;
			gbutton[] new_buttons = new gbutton[oj_mx];
			for(int i=0;i<oj_cnt;i++) new_buttons[i] = buttons[i];
			buttons = new_buttons;
		} 
		
		// create unity object and four root component
		atlas new_atl = atlas.create(entity.ambience.transform, new Vector3(0,0,0), null, 1);
		GameObject new_go = new_atl.gameObject;
		
		
		new_go.name = "button";
		new_go.layer = 12; // UI Camera
		// The object is created under entity.ambience and then moved under the requested parent.
		new_go.transform.parent = par;
		new_go.transform.localScale = new Vector3(1f, 1f, 1f);
		
		
		// The fields below are set before init_data because init_data reads bcn_tp and b_pos.
		// make_button_cond may also replace the default size of 1.56.
		gbutton new_b = new_go.AddComponent<gbutton>();
		
		// init root component atlas part
		new_b.atl = new_atl;
		new_b.cr_on = -1;
		new_b.cr_off = -1;
		new_b.cr_tap0 = -1;
		new_b.cr_tap1 = -1;
		new_b.is_crnbulb = false;
		
		// init root component level settings part
		new_b.bcn_tp = btype;
		new_b.bcn_func = bfunc;
		new_b.b_pos = bpos;
		new_b.bsz = new Vector2(1.56f, 1.56f);
		
		new_b.b_visible = bvisible;
		new_b.b_active = bactive;
		new_b.b_clr = 0;
		new_b.b_tag = 0;
		
		new_b.e_delay = 0.0f;

		// Starting the fade factor at its target means Update does not fade the button in during
		// its first frames.
		if(bvisible) new_b.b_vis_k = 1;
		else new_b.b_vis_k = 0;

		new_b.is_t_ext = false;
		new_b.is_swipable = false;

		new_b.init_data();
		
		// add new button
		buttons[oj_cnt] = new_b;
		oj_cnt++;
		
		return new_b;
		
	}
	
	/// <summary>
	/// Destroys the first matching entry and shifts every later entry one slot left. For example,
	/// removing index 0 of 3 moves 1 to 0 and 2 to 1, then the count drops to 2. If the button is
	/// not found, nothing is destroyed and the count stays the same.
	/// </summary>
	public static void remove_button(gbutton dj){
		
		
		Debug.Log ("REMOVING BUTTON:"+dj.name);
		
		bool finded = false;
		for(int i=0;i<oj_cnt;i++){
			if(!finded && buttons[i]==dj){
				finded = true;
				Destroy(buttons[i].gameObject);
			} 
			if(buttons[i].gameObject!=null)
				Debug.Log ("DELETED BUTTON POSITION:"+buttons[i].gameObject.transform.position);
			if(finded && i<oj_cnt-1) buttons[i] = buttons[i+1];
		}
		
		if(finded) oj_cnt--;
		
	}
	

	// test if touch calls a button
	public static bool touch_behaviour(){
		// Returns true while a button holds the touch, including the call that captures it.
		// Returns false when no button is hit or a swipe releases the touch.
		bool btn_found = false;
		
		Vector2 pos=new Vector2(0,0);
		bool tch_test=false;
		
		int tch_num = 0;
		
		// With no held touch, takes the first touch in condition 1 and converts it to world space
		// by adding the UI camera's local position.
		if(c_tch<0){
			// looking for touch
			int tccnt = control.tcount();
			for(int i=0;i<tccnt && !tch_test;i++){ // find touch
				tch_num = control.ttouch(i);
				if(control.tcond(tch_num)==1)  { // make touch for current
					tch_test = true;
					pos = control.tpos(tch_num,1) + (Vector2)control.w.mcam.localPosition;
				}
			}
			// if found
			if(tch_test){ // check if point caught button
				// A hit also makes the hit button the selected one, so selected is not null inside
				// this branch.
				if(gbutton.mp_button_test(pos)){
					btn_found = true;
					c_tch = tch_num;
					tch_mmnt = 0;
					tch_mp = pos;
					is_tch_swipable = selected.is_swipable;
				} else {
                    btn_found = false;
                }
			}
		} else {
			// process current touch:
			btn_found = true;
			
			int cond = control.tcond(c_tch);
			// In condition 2, a normal button repeats the hit test so the selection follows the
			// finger, and dragging off every button clears it. A swipable button instead drops the
			// touch once the finger moves more than 0.7 units from where it started.
			if(cond==2){ 
				pos = control.tpos(c_tch,1) + (Vector2)control.w.mcam.localPosition; // test if far moved - refine choice
				if(!is_tch_swipable){
					mp_button_test(pos);
				} else {
					if((pos-tch_mp).magnitude>0.7f){
						// discard selected object
						if(selected) selected.make_selected(false);
						
						btn_found = false;
						c_tch = -1; // discard touch
					}
				}
			}
			
			// The press fires on condition 3, or on condition 0 after at least one processed call.
			// A condition 0 seen on the very first processing call does not fire.
			bool touch_apply = false;
			if(cond==3) touch_apply=true;
			if(cond==0 && tch_mmnt!=0) touch_apply=true;
			
			if(touch_apply){ // apply choice
				if(selected){
					particl_mstars.create(control.tpos(c_tch,1) + (Vector2)control.w.mcam.localPosition);

					menus.button_call(selected.bcn_func, selected.b_tag);

					sounds.play(snd.sbutton);

				}
				
				// discard selected object
				if(selected) selected.make_selected(false);
				
				// The held touch ends here even if no button was selected, so the next call looks
				// for a new touch.
				c_tch = -1;
			}
			
			tch_mmnt++;
		}
		
		return btn_found;

		
	}
	
	/// <summary>
	/// Checks the buttons in array order and stops at the first hit, so earlier buttons win where
	/// buttons overlap. Only visible, active, unfrozen buttons can be hit.
	/// </summary>
	public static bool mp_button_test(Vector2 mp){
		bool btn_found = false;
		
		gbutton btn_test = null;
		
		float rom_shx = 0;
		// While the level selector is shown, its horizontal shift is added to the point for every
		// button except the pause button.
		if(level_select.is_show) rom_shx = level_select.sh_x;
		
		for(int i=0;i<oj_cnt && !btn_found;i++){
			
			gbutton btn = buttons[i];
			if(btn!=null){
				if(btn.b_visible && btn.b_active && btn.b_freeze_lvl==0){ // test if active and visible and not frozen
					
					Vector2 lpos = btn.transform.position;
					// The world position of a button on layer 0 is scaled by 15/16 before the
					// comparison.
					if(btn.gameObject.layer==0) lpos = lpos*15/16;
					lpos = mp - lpos; 
					if(btn!=menus.pause_gb) lpos.x+=rom_shx;
					
					Vector2 sz = btn.bsz;
					Vector2 btscl = btn.transform.localScale;
					
					// Both axes use the x scale. bsz is a half-extent, so the default size of 1.56
					// at scale 1 gives a box 3.12 units wide.
					sz = new Vector2(sz.x*btscl.x, sz.y*btscl.x);
					
					float sh = 1.0f;
					if(lpos.x<sh*sz.x && lpos.x>-sh*sz.x && lpos.y<sh*sz.y && lpos.y>-sh*sz.y){
						
						
						
						btn_test = btn;
						btn_found = true;
						
					}
				}
				
			}
		}
		
		// A miss sets btn_test to null, which clears any current selection.
		if(selected!=btn_test){
			
			//make previous unactive
			if(selected) selected.make_selected(false);
			
			//make new button active
			if(btn_test) btn_test.make_selected(true);

		}
		
		return btn_found;
		
	}
	
	/// <summary>
	/// Destroys every live button and resets the count, the selection and the held touch. The array
	/// slots keep their old references, but the count of 0 hides them.
	/// </summary>
	public static void clear_buttons(){

		for(int i=0;i<oj_cnt;i++)
		{
			gbutton dj = buttons[i];
			if(dj)
			{
				Destroy(dj.gameObject);
			}
		}		


		
		oj_cnt = 0;
		selected = null;
		c_tch = -1;

		
		
	}
	


	// ----------------------- INIT BUTTON DATA -----------------------



	public void init_data(){
		
		// Sets the sprite and hit size first. scl0 is captured afterwards from the current scale.
		make_button_cond(bcn_tp);
		
		Vector2 lpos = logic.ppos(b_pos);
		// A fixed z of -30 is used for every button.
		float zdepth = -30;
		this.transform.localPosition = new Vector3(lpos.x, lpos.y, zdepth);

		scl0 = transform.localScale;
		
		bll_cnt = 0;

	}
	
	public void make_label(string _text)
	{

		// Defaults to character size 0.26 with no vertical offset.
		make_label(_text, 0.26f, 0);
	}

	public void make_label(string _text, float _ssz, float _ydw)
	{

		// The label is created on the first call only. Later calls change only the text of ml and
		// ml2 and ignore the size and offset.
		if(ml==null){
			ml = mlabel.create_label(new Vector2(0,0), _text, 0.3f);
			ml.lb_mesh.characterSize = _ssz;
			
			ml.SetColor(new Color(0.9882353f,1,1,1));
			
			ml.transform.parent = this.transform;
			ml.transform.localPosition = new Vector3(0,_ydw,-0.1f);
		} else {
			ml.SetText(_text);
			if(ml2!=null) ml2.SetText(_text);
		}
		
	}

	/// <summary>
	/// ml must already exist, because its text and size are copied. The colour takes 0–255
	/// components, so (255, 255, 255) gives white.
	/// </summary>
	public void make_labelshade(Vector3 _tcv) {
				
		ml2 = mlabel.create_label(new Vector2(0,0), ml.stext, 0.3f);
		ml2.lb_mesh.characterSize = ml.lb_mesh.characterSize;
		
		ml2.SetColor(new Color(_tcv.x/255f, _tcv.y/255f, _tcv.z/255f, 1));
		
		ml2.transform.parent = this.transform;
		// Placed 0.08 below the main label and 0.05 further along z.
		ml2.transform.localPosition = ml.transform.localPosition + new Vector3(0.0f, -0.08f, 0.05f);
		
	}


	public void make_label_bold(){

		if(ml!=null)
		{

			ml.SetFontBold();
		}
		if(ml2!=null)
		{	
			ml2.SetFontBold();
		}
	}
	
	
	/// <summary>
	/// Each bubble gets a random scale between 0.2 and 0.7 and a random spot within ±bsz. Its
	/// velocity is random in [-1, 1] on each axis.
	/// </summary>
	public void make_bll(int _bcnt){
		bll_cnt = _bcnt;
		
		al_bll = new atlas[bll_cnt];
		vl_bll = new Vector2[bll_cnt];
		
		for(int i=0;i<bll_cnt;i++){
			float sc = 0.2f + Random.value*0.5f;
			
			if(i==0) {
				// Only the first bubble loads the texture. The others are copied from it.
				al_bll[i] = atlas.create(this.transform, new Vector3(0,0,0), Resources.Load("tex/gui/bubble_part") as Texture2D, 1);
				al_bll[i].make_fullatlas();
				al_bll[i].SetShader(Shader.Find("Added/Additive"));
			} else {
				al_bll[i] = atlas.copy_from(al_bll[0]);
			}
			
			al_bll[i].transform.localPosition = new Vector3((0.5f-Random.value)*2*bsz.x, (0.5f-Random.value)*2*bsz.y, -0.05f);
			al_bll[i].transform.localScale = new Vector3(sc,sc,1f);
			
			vl_bll[i] = new Vector2((0.5f-Random.value)*2f, (0.5f-Random.value)*2f);
			
		}
		
	}
	
	public void make_uplabel(string _lstr){
		lb_uplabel = mlabel.create_label(new Vector2(0,0), _lstr, 0.3f);
		
		lb_uplabel.lb_mesh.characterSize = 0.23f;
		
		// Starts fully transparent. Update sets its alpha to the press progress, so it shows only
		// while the button is pressed.
		lb_uplabel.SetColor(new Color(1,1,1,0));
		
		lb_uplabel.transform.parent = this.transform;
		lb_uplabel.transform.localPosition = new Vector3(0, 2.2f,-0.1f);
	}

	/// <summary>
	/// With scale 0 and a fade factor of 0, a visible button grows back through Update's fade. That
	/// fade writes only the x scale from b_vis_k.
	/// </summary>
	public void make_showfromzero(){
		
		b_vis_k = 0;
		this.transform.localScale = new Vector3(0,0,1);

	}

	public void make_layer(int lr)	{
		this.gameObject.layer = lr;
		
	  	// Changes only the button and the main label, not ml2 or the up label.
	  	if(ml!=null) ml.gameObject.layer = lr;
	}

	// ----------------------- RUNTIME -----------------------



	public void make_active(bool mk){
		
		b_active = mk;
	}
	
	public void make_visible(bool mk){
		
		b_visible = mk;
		
		// Stops any running show-out burst.
		anm_showout = 0;
		
	}
	
	public void make_selected(bool mk){
		if(mk){
			selected = this;
		} else {
			// Clears the shared selection only if this button holds it.
			if(selected==this) selected = null;
		}
	}
	
	
	/// <summary>
	/// Changes only the type and the function. The sprite stays as it was until make_button_cond
	/// runs again.
	/// </summary>
	public void make_swapcond(bcn_type nc_v, menu_funcs nc_f){
		
		bcn_tp = nc_v;
		bcn_func = nc_f;
		
	}
	
	/// <summary>
	/// Needs al_glow and al_glow_rt, which make_button_cond creates only for the "small buttons"
	/// group. The glow and sprite start at scale 0, and Update grows them back.
	/// </summary>
	public void make_showout(){
		
		b_active = true;
		b_vis_k = 1;
		
		b_visible = true;
		anm_showout = anm_showout0;
		
		//init start showout state
		al_glow.transform.localScale = new Vector3(0,0,0);
		al_glow_rt.svel = 0;
		atl.transform.localScale = new Vector3(0,0,0);
		
	}
	
	/// <summary>
	/// Same needs as make_showout. It shrinks the glow and sprite to 0 and stops the glow's svel,
	/// but keeps b_visible.
	/// </summary>
	public void make_hide(){
		
		b_active = false;
		
		al_glow.transform.localScale = new Vector3(0,0,0);
		al_glow_rt.svel = 0;
		atl.transform.localScale = new Vector3(0,0,0);
	}

	public void SetScale(float _scl)
	{
		this.transform.localScale = new Vector3(_scl,_scl,1f);
	}

	
	void Update () {
		
		float dt = Time.deltaTime;
		// When the frame time is 0, a fraction of world.stat_dt is used instead, so the animations
		// still advance.
		if(dt==0) dt = world.stat_dt*0.23f;
		
		bool is_anim = false;
		float thk = 1;
		float thk2 = 1;
		
		// The fade drives only the x scale. thk2, used for y, is changed by the press animation
		// alone.
		if(b_vis_k>0 && !b_visible){
			
			b_vis_k -= dt*6.3f;
			if(b_vis_k <= 0.0f) b_vis_k = 0.0f;
			thk = b_vis_k;
			is_anim = true;
			
		} else if (b_vis_k<1 && b_visible){
			
			b_vis_k += dt*6.3f;
			if(b_vis_k >= 1.0f) b_vis_k = 1.0f;
			thk = b_vis_k;
			is_anim = true;
			
		}
		
		
		if(this == selected){
			
			// tap button
			if(cr_tap0>-1&&atl.cadr_i != cr_tap1) atl.SetCadr(cr_tap1);
			
			// While selected, is_anim is set on every frame, so the scale is written each frame
			// even after the press ramp reaches its limit.
			if(cr_tap0==-1 || is_crnbulb){
				if(anm_push_tm<anm_push_tm0) { anm_push_tm+=dt; if(anm_push_tm > anm_push_tm0) anm_push_tm=anm_push_tm0; }
				is_anim = true;
			}
			
		} else {
			
			// tap button
			if(cr_tap0>-1&&atl.cadr_i != cr_tap0) atl.SetCadr(cr_tap0);
			
			if(cr_tap0==-1 || is_crnbulb){
				if(anm_push_tm>0) { anm_push_tm-=dt; if(anm_push_tm < 0) anm_push_tm=0; is_anim = true; }
			}
			
		}
		
		if(is_anim){
			
			// Press progress from 0 to 1. At full press a normal button shrinks to 0.88, and an
			// extended one grows to 1.24.
			float anm_norm = anm_push_tm/anm_push_tm0;
			
			if(lb_uplabel!=null) lb_uplabel.SetColor(new Color(1,1,1,anm_norm));
			
			if(this.bll_cnt==0){
				
				if(!is_t_ext) anm_norm = 1.0f - 0.12f*anm_norm;
				else anm_norm = 1.0f + 0.24f*anm_norm;
				
				thk *= anm_norm;
				thk2 *= anm_norm;
				
			} else {
				
				// Buttons with bubbles wobble instead. The phase advances at 21 per second, x
				// scale varies by ±1.5% and y scale by ∓4.1%, both weighted by press progress.
				this.anm_sin_tm += dt*21f;
				
				thk *= 1.0f + anm_norm* Mathf.Cos(anm_sin_tm) *0.015f;
				thk2 *= 1.0f - anm_norm* Mathf.Cos(anm_sin_tm) *0.041f;
				
			}
			
			this.transform.localScale = new Vector3(scl0.x*thk, scl0.y*thk2 ,1f );
		}	
		
		if(anm_showout>0){
			
			anm_showout = anm_showout-dt;
			if(anm_showout<=0) anm_showout = 0;
			
			// Progress runs from 0 to 1 over 0.5 s. In the first quarter (0.125 s) only the glow
			// grows, from 0 to full size.
			float anm_norm = 1 - anm_showout/anm_showout0;
			
			float ashowout_p0 = 0.25f;
			if(anm_norm<ashowout_p0){
				
				anm_norm /= ashowout_p0;
				
				al_glow.transform.localScale = new Vector3(anm_norm,anm_norm,1);
				
			} else {
				
				al_glow_rt.svel = 9;
				al_glow_rt.osz = new Vector3(1,1,1);
				
				// The rest is remapped to the range 0 to 1.6. The sprite grows to 1.2, falls back
				// to 0.9 by 1.5, then rises to 1.0 at 1.6, so it ends at full size when the timer
				// hits 0.
				anm_norm = (anm_norm-ashowout_p0)/(1-ashowout_p0)*1.6f;
				
				if(anm_norm<1.2f){} else if (anm_norm<1.5f){
					anm_norm = 1.2f+(1.2f-anm_norm);
				} else {
					anm_norm = 1 + (anm_norm-1.6f);
				}
				atl.transform.localScale = new Vector3(anm_norm,anm_norm,1);
				
			}
		}
		
		if(this.bll_cnt!=0){
			for(int i=0;i<bll_cnt;i++){
				
				Vector2 llpos = al_bll[i].transform.localPosition;
				// The step is 0.004 times the velocity per frame and does not depend on dt. The
				// velocity does a random walk scaled by dt and is clamped to [-1, 1].
				llpos += vl_bll[i]*0.004f;
				
				vl_bll[i] += new Vector2((0.5f-Random.value)*2f, (0.5f-Random.value)*2f) * 3.9f * dt;
				if(vl_bll[i].x<-1) vl_bll[i].x=-1;
				if(vl_bll[i].x>1) vl_bll[i].x=1;
				if(vl_bll[i].y<-1) vl_bll[i].y=-1;
				if(vl_bll[i].y>1) vl_bll[i].y=1;
				
				// A bubble that passes ±bsz is pinned to the edge, and its velocity on that axis
				// is turned back inward.
				if(llpos.x<-bsz.x) {
					llpos.x=-bsz.x;
					vl_bll[i].x=Mathf.Abs(vl_bll[i].x);
				}
				if(llpos.x>bsz.x) {
					llpos.x=bsz.x;
					vl_bll[i].x=-Mathf.Abs(vl_bll[i].x);
				}
				
				if(llpos.y<-bsz.y) {
					llpos.y=-bsz.y;
					vl_bll[i].y=Mathf.Abs(vl_bll[i].y);
				}
				if(llpos.y>bsz.y) {
					llpos.y=bsz.y;
					vl_bll[i].y=-Mathf.Abs(vl_bll[i].y);
				}
				
				al_bll[i].transform.localPosition = new Vector3(llpos.x, llpos.y, -0.05f);
				
			}
		}
		
	}
	
	public void make_button_cond(bcn_type bcnd)
	{
		
		this.bcn_tp = bcnd;
		
		// The first switch maps the button type to a texture group tx and, for the "small buttons"
		// group, a frame cr. The second switch loads that group's sheet and sets the hit size bsz
		// and the tap frames.
		atl.resize_atlas(1);

		int tx = 0;
		
		float cr = 0.5f;
		
		switch(bcnd){

			//menus
			case(bcn_type.replay): 
				tx = 0;
				cr = 0;
				is_t_ext = true;
				break;

			case(bcn_type.play):   
				tx = 0;
				cr = 1;
				is_t_ext = true;
				break;
			
			case(bcn_type.stats):  
				tx = 0;
				cr = 2;
				is_t_ext = true;
				break;

			case(bcn_type.ups):    
				tx = 0;
				cr = 3;	
				is_t_ext = true;
				break;


			case(bcn_type.next): 
				tx = 0;
				cr = 4;
				is_t_ext = true;
				break;
			
			case(bcn_type.prev): 
				tx = 0;
				cr = 5;
				is_t_ext = true;
				break;

			
			//main menu social:
			case(bcn_type.mm_fbconn):  
				tx = 1;
				break;
			

			//pause menu
			case(bcn_type.pause_min):
				tx = 2;
				is_t_ext = true;
				break;

			case(bcn_type.mm_text):  
				tx = 4;
				break;
			

			//stats menu cause
			case(bcn_type.mm_now):  
				tx = 10;
				break;

			case(bcn_type.mm_unlock):  
				tx = 11;
				break;

			case(bcn_type.mm_msc):  
				tx = 12;
				break;

			case(bcn_type.level0):
			case(bcn_type.level1):
			case(bcn_type.level2):
			case(bcn_type.level3):
				tx = 5;
				is_swipable = true;
				break;

			case(bcn_type.llock): 
				tx = 6;
				break;
						
			case(bcn_type.mm_linktype):
				tx = -1;
				is_t_ext = true;
			// tx -1 loads a sheet but sets alpha 0, so the button is an undrawn 10 × 1.8 hit area.
			break;

			case(bcn_type.b_revw):
				tx = 7;
			break;
		}	
		

		switch(tx){
			case(-1):
				atl.make_unitset(0, texpack.tu_byname("pause"), new Vector2(1,1), new Vector2(0.5f, 0.5f));
				atl.SetColorizedShader();
				atl.SetAlpha(0.0f);
				
				bsz = new Vector2(5f, 0.9f);
				
				break;
			
			case(0):
				atl.make_unitset(0, texpack.tu_byname("small buttons"), new Vector2(3,2), new Vector2(0.5f, 0.5f));
				// Picks frame cr from the 3×2 sheet (frames 0 to 5). cr is then reset to 0.5,
				// which later sizes the glow to 0.65.
				atl.SetCadr(cr);									
				
				cr = 0.5f;
				break;
			
			case(1): 
				atl.make_unitset(0, texpack.tu_byname("share_btn"), new Vector2(1,2), new Vector2(0.5f, 0.5f));
				bsz = new Vector2(2.7f, 1f);
				
				cr_tap0 = 0;
				cr_tap1 = 1;
				break;
			
			case(2): 
				atl.make_unitset(0, texpack.tu_byname("pause"), new Vector2(1,1), new Vector2(0.5f, 0.5f));
				
				break;
			
			case(4):
				
				atl.make_unitset(0, texpack.tu_byname("buttons"), new Vector2(1,2), new Vector2(0.5f, 0.5f));
				// Half-extents of 5.332 × 0.86.
				bsz = new Vector2(12.4f, 2.0f) * 0.43f;
				break;
			
			case(5):
				atl.make_unitset(0, texpack.tu_byname("background_lvl"), new Vector2(1,1), new Vector2(0.5f, 0.5f));
				bsz = new Vector2(1f, 1f)*2.1f;
				break;
			
			case(6):
				atl.make_unitset(0, texpack.tu_byname("background_lock"), new Vector2(1,1), new Vector2(0.5f, 0.5f));
				break;
			
			case(7): 
				atl.make_unitset(0, texpack.tu_byname("review_btn"), new Vector2(1,3), new Vector2(0.5f, 0.5f));
				bsz = new Vector2(12.4f, 2.0f) * 0.43f;
				break;
			
			case(10):
				atl.make_unitset(0, texpack.tu_byname("smenu_btn_now"), new Vector2(1,2), new Vector2(0.5f, 0.5f));
				
				cr_tap0 = 0;
				cr_tap1 = 1;
				
				is_crnbulb = true;
				
				bsz = new Vector2(13.2f,2.4f)*0.45f;
				break;
			
			case(11):
				atl.make_unitset(0, texpack.tu_byname("smenu_btn_unlock"), new Vector2(1,2), new Vector2(0.5f, 0.5f));
				
				cr_tap0 = 0;
				cr_tap1 = 1;
				
				is_crnbulb = true;
				
				bsz = new Vector2(13.2f,2.4f)*0.45f;
				break;
			
			case(12):
				atl.make_unitset(0, texpack.tu_byname("smenu_btn_msc"), new Vector2(1,2), new Vector2(0.5f, 0.5f));
				
				cr_tap0 = 0;
				cr_tap1 = 1;
				
				is_crnbulb = true;
				
				bsz = new Vector2(11.6f,2f)*0.37f;
				
				break;
		}
		
		
		
		
		// make additional glow - "small buttons"
		if(tx==0){
			
			// Only "small buttons" get the rotating glow, placed just behind the sprite at z 0.10.
			// make_showout and make_hide rely on it.
			this.al_glow = atlas.create(atl.transform, new Vector3(0, 0, 0.10f), Resources.Load("tex/gui/btn_particle") as Texture2D, 1);
			
			al_glow.SetShader(Shader.Find("Added/Additive"));
			
			al_glow.make_fullatlas();
			
			al_glow.SetScale(cr*1.3f);
			
			this.al_glow_rt = al_glow.gameObject.AddComponent<rotator>();
			
			al_glow_rt.rvel = 19;
			al_glow_rt.svel = 9;
			
			al_glow_rt.shei = 0.12f;
			
		}
		
	}
	
}
