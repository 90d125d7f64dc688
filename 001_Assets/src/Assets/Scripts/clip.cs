/*
 * Plays a five-part intro cutscene built from sprite atlases, then tears itself down and hands
 * control to level loading. create builds a single instance under the GUI root, and init blacks
 * out the screen, clears menus and entities, adds a skip button and starts music. The first Update
 * then loads the clip's textures and builds the sprites of every part off-screen. After that, each
 * frame runs a fade-in from black, during which clip time is held, and then advances tm and
 * dispatches to the current part's step function. Each part walks a table of step durations, runs
 * the actions of every step it has reached, and on its last step destroys its sprites and moves
 * prt on; after part 4, clear destroys the object, stops sound, unloads the extra textures and
 * calls files.load_level.
 */
using UnityEngine;

/// <summary>
/// Singleton component whose static fields hold the clip's global state. The per-part atlas fields
/// are filled by the loaders, not by the scene, so they are null until the first Update has run.
/// </summary>
public class clip_start : MonoBehaviour {
	/// <summary>
	/// The single live instance. create only builds a new one while this is null or a destroyed
	/// object, and clear sets it back to null.
	/// </summary>
	public static clip_start w;
	public static bool is_played;
	/// <summary>
	/// Checked at the end of every Update, and when true the clip is torn down through clear.
	/// Update sets it once prt runs past the last part; because it is public and static, any other
	/// code that sets it true ends the clip on the next frame.
	/// </summary>
	public static bool is_finimmed;	
	/// <summary>
	/// Set by init and consumed by the first Update. Its being non-null is what tells Update that
	/// the one-time texture loading and sprite building has not yet happened.
	/// </summary>
	public static mlabel al_loading;
	/// <summary>
	/// Seconds of fade-in still left. While this is above zero, Update spends the frame's time here
	/// instead of on the clip timeline.
	/// </summary>
	public static float fadeout_tm;
	public static int c_tch;
	/// <summary>
	/// When true, the loaders give a colorized shader to exactly those sprites whose alpha the
	/// steps later change, such as the fading jelly trail, the refrigerator frames and the first
	/// two logos.
	/// </summary>
	public static bool is_shader2tex=true;
	/// <summary>
	/// Full length of the fade-in. The fader alpha is fadeout_tm divided by this value, so it runs
	/// from 1 down to 0 over two seconds of scaled time.
	/// </summary>
	public static float fadeout_tm0=2.0f;
	
	
	#region  animation
	/// <summary>
	/// Set in each part's setup branch: 0.2 for parts 0 to 2 and 0.3 for parts 3 and 4.
	/// </summary>
	public float cr_fq;
	
	/// <summary>
	/// Index of the part now playing, 0 to 4. Any higher value makes Update finish the clip.
	/// </summary>
	public int prt;
	/// <summary>
	/// The part whose one-time setup has run. When this differs from prt, the next step call resets
	/// the timer and brings that part's root on screen instead of playing a step. Update starts it
	/// at -1 so that part 0 is set up on its first call.
	/// </summary>
	public int prt_loaded;
	
	/// <summary>
	/// Seconds elapsed in the current part, after the fade. Each part's setup branch resets it to
	/// zero.
	/// </summary>
	public float tm;
	/// <summary>
	/// Fraction of the current step that has elapsed, from 0 up to 1. It is recomputed on every
	/// step call from tm and the duration table.
	/// </summary>
	public float crf;
	/// <summary>
	/// The last step whose actions have run in the current part. It starts at -1 so that step 0
	/// runs once, and then it advances one step at a time up to the step that tm has reached.
	/// </summary>
	public int cr;
	

	/// <summary>
	/// Skip button made in init. It is parented to control.w.gui_place, not to the clip object, so
	/// destroying the clip object does not take it along.
	/// </summary>
	public gbutton gb_skip;
	#region multiplication animation
	public bool ___animation__variables___start___;
	#region multiplication 0
	/// <summary>
	/// Root of part 0's sprites. It is parked at -5555 after loading, moved to the origin when the
	/// part starts, and destroyed together with all its children when the part ends.
	/// </summary>
	public Transform prt0_go;
	public atlas p0_anim_eyes;		
	public atlas p0_anim_mouth;		
	public atlas p0_anim_eyebrow;		
	public atlas p0_anim_hand;		
	public atlas p0_anim_candy_1;
	public atlas p0_anim_candy_2;
	public atlas p0_anim_candy_3;
	public atlas p0_anim_candy_4;
	public atlas p0_anim_candy_5;
	public atlas p0_jelly_1;	
	public atlas p0_jelly_2;
	public atlas p0_jelly_3;
	public atlas p0_jelly_4;
	public atlas p0_jelly_5;
	public atlas p0_jelly_6;
	public atlas p0_jelly_7;
	public atlas p0_jelly_8;
	public atlas p0_jelly_9;
	public atlas p0_jelly_10;
	public atlas p0_jelly_11;
	public atlas p0_anim_shadow;
	public atlas p0_anim_shadow_1;
	public atlas p0_anim_shadow_2;
	public atlas p0_anim_shadow_3;
	public atlas p0_anim_shadow_4;
	public atlas p0_anim_shadow_5;
	public atlas p0_anim_shadow_6;
	public atlas p0_anim_shadow_7;
	public atlas p0_anim_shadow_8;
	public atlas p0_anim_shadow_9;
	public atlas p0_anim_refrigerator_closed;
	#endregion
	
	#region multiplication 1
	/// <summary>
	/// Root of part 1's sprites. It follows the same park, show and destroy cycle as prt0_go.
	/// </summary>
	public Transform prt1_go;
	public atlas p1_ainm_1;		
	public atlas p1_ainm_3;		
	public atlas p1_ainm_5;		
	public atlas p1_ainm_7;		
	public atlas p1_ainm_9;
	public atlas p1_ainm_11;
	public atlas p1_ainm_13;
	public atlas p1_ainm_15;
	public atlas p1_ainm_19;
	public atlas p1_mouth_2_ainm;
	#endregion
	
	#region multiplication 2
	/// <summary>
	/// Root of part 2's sprites. When part 2 ends, only its two sprites are destroyed, not this
	/// root.
	/// </summary>
	public Transform prt2_go;
	public atlas p2_back;		
	public atlas p2_eyes;		
	#endregion
	
	#region multiplication 3
	/// <summary>
	/// Root of part 3's sprites. It follows the same park, show and destroy cycle as prt0_go.
	/// </summary>
	public Transform prt3_go;
	public atlas p3_anim_jelly_1;		
	public atlas p3_anim_jelly_2;		
	public atlas p3_anim_jelly_3;		
	public atlas p3_anim_jelly_4;
	public atlas p3_anim_jelly_5;
	public atlas p3_anim_jelly_6;
	public atlas p3_anim_jelly_7;
	public atlas p3_anim_shadow_1;
	public atlas p3_anim_shadow_2;
	public atlas p3_anim_shadow_3;
	public atlas p3_anim_shadow_4;
	public atlas p3_anim_shadow_5;
	public atlas p3_ainm_door_1;
	public atlas p3_ainm_door_2;
	public atlas p3_ainm_door_3;
	public atlas p3_ainm_door_4;
	public atlas p3_ainm_door_5;
	public atlas p3_ainm_idea_1;
	public atlas p3_ainm_idea_2;
	public atlas p3_ainm_idea_3;
	public atlas p3_ainm_idea_4;
	public atlas p3_ainm_idea_5;
	public atlas p3_ainm_refrigerator_light;
	public atlas p3_ainm_refrigerator_open_2;
	public atlas p3_ainm_refrigerator_open;
	public atlas p3_ainm_refrigerator_closed;
	public atlas p3_nearp_0;
	public atlas p3_nearp_1;
	public atlas p3_nearp_2;
	public atlas p3_nearp_3;
	#endregion
	
	#region multiplication 4
	/// <summary>
	/// Root of part 4's sprites. It follows the same park, show and destroy cycle as prt0_go.
	/// </summary>
	public Transform prt4_go;
	public atlas back_green;
	public atlas candy;
	public atlas drop;
	public atlas white;
	public atlas edge_1;
	public atlas edge_2;
	public atlas edge_3;
	public atlas edge_4;
	public atlas edge_5;
	public atlas edge_6;
	public atlas edge_7;
	public atlas edge_8;
	public atlas edge_9;
	public atlas edge_10;
	public atlas edge_11;
	public atlas edge_12;
	public atlas edge_13;
	public atlas edge_14;
	public atlas edge_15;
	public atlas edge_16;
	public atlas logo_1;
        public atlas logo_2;
        public atlas logo_3;
        public atlas logo_4;
        public atlas logo_5;
        public atlas logo_6;
        public atlas logo_7;
        public atlas logo_8;
        public atlas logo_9;
	
	public bool ___animation__variables___end___;
	#endregion
	#endregion
	#endregion //animation
	
	
	/// <summary>
	/// Returns the existing instance or builds one: a new GameObject at the local origin under
	/// control.w.gui_place, with this component added and init run at once. Repeated calls while a
	/// clip is running therefore return the same clip instead of starting a second one.
	/// </summary>
	public static clip_start create() {
		if (!w) {
			GameObject go=new GameObject();
			go.name="clip_start";
			go.transform.parent=control.w.gui_place;
			go.transform.localPosition=new Vector3(0,0,0);
			w=go.AddComponent<clip_start>();
			w.init();

			print("start clip_start");
		}
		return w;
	}

	/// <summary>
	/// Ends the clip. Destroying the object also destroys every part root still under it. Sound is
	/// then stopped, the textures loaded for the clip are released through
	/// texpack.unload_additional and Resources.UnloadUnusedAssets, and files.load_level continues
	/// the game. The if (w) guard makes a second call in the same frame do nothing. This matters
	/// because the last part ends inside a nested Update that calls clear, and then the outer
	/// Update calls it again.
	/// </summary>
	public static void clear() {
		if (w) {
			Destroy(w.gameObject);
			w=null;
			sounds.stop_all();
			texpack.unload_additional();
			Resources.UnloadUnusedAssets();
			files.load_level();
			print("finish clip_start");
		}
	}
	
	/// <summary>
	/// Prepares the screen before any clip sprite exists. Texture loading is deferred to the first
	/// Update, which detects it through al_loading.
	/// </summary>
	void init() {
	    transform.position=new Vector3(0,0.0f,0);

		entity.clean();
	    menus.clear_menu();
	    
	    // is_finimmed is reset and fadeout_tm is rearmed, so every new clip starts with a full
	    // two-second fade and is not ended by a flag left over from an earlier run.
	    is_played=true;
	    is_finimmed=false;
		fadeout_tm=fadeout_tm0;

	    // The fader starts as opaque black at local z 60. Update lowers its alpha and, once the
	    // fade ends, moves it to -5555 in x and y.
	    world.w.m_fader.GetComponent<Renderer>().material.color=new Color(0.0f,0,0,1);
		world.w.m_fader.localPosition=new Vector3(0,0,60.0f);

	    // The label lives only until the first Update, which destroys it. Until then it sits on
	    // layer 12 at x -5555, scaled three times and drawn in white.
	    al_loading=mlabel.create_label(new Vector2(0,0), "loading...",1.0f);
	    al_loading.gameObject.layer=12;
	    al_loading.transform.localPosition=new Vector3(-5555,0,-45);
	    al_loading.transform.localScale=new Vector3(3,3,1);
	    al_loading.SetColor(new Color(1,1,1,1));

	    // The skip button's position is derived from world.y2xk and world.xscl rather than fixed
	    // units. With xscl 1, its y is -15 + 3 = -12, and it sits at z -20. Its glow child is
	    // destroyed, and a localized label from the key lb_skip is placed above it at a fixed
	    // local offset.
	    gb_skip=gbutton.make_button(bcn_type.next,menu_funcs.mf_skip,new Vector2(0,0),control.w.gui_place,true,true);
	    gb_skip.transform.position=new Vector3(7.0f*world.y2xk,-15.0f/world.xscl+3.0f,-20);
        gb_skip.make_uplabel(world.string4key("lb_skip"));
        gb_skip.lb_uplabel.transform.localPosition=new Vector3(-1.11f,2.2f,-0.1f);
        Destroy(gb_skip.al_glow.gameObject);

		// Background music starts here, before the heavy first Update. clear calls sounds.stop_all
		// when the clip ends.
		sounds.play_bg(snd_bg.smusic_0a,0.3f);
	}

	/// <summary>
	/// Both branches return false, so callers always get false, whether or not a clip instance
	/// exists.
	/// </summary>
	public static bool touch_behaviour() {
		if (w==null) return false;
	    return false;
	}

	/// <summary>
	/// Per-frame driver. The order matters: one-time loading first, then the fade, then the clip
	/// timeline, then teardown. Frame time is divided by world.game_timescale; for example, with
	/// game_timescale 2 and a 0.032 s frame, delt is 0.016 s.
	/// </summary>
	void Update () {
		float delt=Time.deltaTime/world.game_timescale;
		
		// This runs on the first frame only, because al_loading is non-null just after init. The
		// label is destroyed and nulled so that this block never runs again. Unused assets are
		// released, and the clip's extra textures are loaded before any part builds sprites from
		// them.
		if (al_loading) {

			Destroy(al_loading.gameObject);
			al_loading=null;
			Resources.UnloadUnusedAssets();
			
			// Loaded under the name clip_start. clear undoes this with texpack.unload_additional.
			texpack.load_additional("clip_start");
			texpack.preload_addit_tex();
			
			// prt_loaded is -1, which differs from prt 0, so the first step call runs part 0's
			// setup branch instead of a step.
			prt=0;
			prt_loaded=-1;
			
			// All five parts are built now, each under its own root, and each root is parked at
			// -5555 right after it is built. Building before parking matters: the loaders for
			// parts 1 and 2 place children by world position, which equals local position only
			// while the root and the clip object are still at the origin.
			clip_prt0_load();
			prt0_go.localPosition=new Vector3(-5555,-5555,0);
			
			clip_prt1_load();
			prt1_go.localPosition=new Vector3(-5555,-5555,0);
			
			clip_prt2_load();
			prt2_go.localPosition=new Vector3(-5555,-5555,0);
			
			clip_prt3_load();
			prt3_go.localPosition=new Vector3(-5555,-5555,0);

			clip_prt4_load();
			prt4_go.localPosition=new Vector3(-5555,-5555,0);

		}
		
		// During the fade, delt is zeroed after it is spent, so tm stays put and the clip does not
		// start until the screen is uncovered. For example, with a 2 s fade and a delt of 0.5,
		// fadeout_tm drops to 1.5 and the alpha becomes 0.75. The loading frame's delt can be
		// large, so a slow load can use up much or all of the fade in a single step.
		if (fadeout_tm>0) {
		    fadeout_tm-=delt;
			delt=0;
		    // Clamped to zero so the final alpha is exactly 0 and this block is skipped from the
		    // next frame on. The fader is also moved out of view.
		    if (fadeout_tm<=0) {
		        fadeout_tm=0;
				world.w.m_fader.localPosition=new Vector3(-5555,-5555,60.0f);
		    }
		    world.w.m_fader.GetComponent<Renderer>().material.color=new Color(0.0f,0,0,fadeout_tm/fadeout_tm0);
		}
		
		// tm only grows here. Each part's setup branch resets it to zero.
		tm+=delt;
		// Dispatch on prt. Each part function ends by incrementing prt and calling Update again,
		// so the next part's setup runs in the same frame. prt 5 falls through to default, which
		// ends the clip.
		switch (prt) {
		case 0: clip_prt0(); break;
		case 1: clip_prt1(); break;
		case 2: clip_prt2(); break;
		case 3: clip_prt3(); break;
		case 4: clip_prt4(); break;
		default: is_finimmed=true; break;
		}
		// When the last part finishes, the nested Update has already called clear. This outer call
		// then finds w null and does nothing.
		if (is_finimmed) clear();
	}
	
	
	
	#region multiplication animation
	#region multiplication 0
	/// <summary>
	/// Plays part 0. On the first call after prt changes, the else branch only does setup. Every
	/// later call maps tm onto the duration table and runs the steps that have been reached.
	/// </summary>
	void clip_prt0() {
		if (prt_loaded==prt) {

		int i=0;		
		// Seconds each step lasts, indexed by step number. The end step 18 is reached once tm
		// passes 5.9 s, the sum of steps 0 to 17. Its 7 s entry only bounds the index: i stays
		// inside the array as long as tm does not pass the end step by more than 7 s in a single
		// call.
		float[] f_crfq={
				0.5f, //0 боба
				0.2f, //1 появились глазки 
				0.5f, //2 закрыли глаза
				0.3f, //3 открыли глаза, вверх, конфетка, рот
			0.3f, //4 понял            
			0.5f, //5 переход
			0.3f, //6 превращается
			0.3f, //7 шаг
			0.3f, //8 шаг
			0.3f, //9 шаг
			0.3f, //10 шаг
			0.3f, //11 шаг
			0.3f, //12 шаг
			0.3f, //13 шаг
			0.3f, //14 шаг
			0.3f, //15 шаг
			0.3f, //16 шаг
			0.3f, //17 шаг
			7 //18 конец
	};
		float tm0=tm;
		// Worked example: tm 1.3 subtracts 0.5, 0.2 and 0.5 to leave 0.1, which is under step 3's
		// 0.3. So i is 3 and crf is 0.1/0.3, about 0.33. Because the test is >, a remainder
		// exactly equal to a duration stays on that step.
		while(tm0>f_crfq[i]) {tm0-=f_crfq[i];i++;}
		// When the remainder equals the duration exactly, crf keeps its previous value.
		if (tm0<f_crfq[i]) crf=tm0/f_crfq[i];
		bool is_fin=false;
		// cr advances one step at a time up to i, so a long frame that jumps several steps still
		// runs every skipped step's actions in order. The hide and show pairs below rely on this,
		// because each step hides what the previous step showed.
		while(i>cr) {
			cr++;
		    switch (cr) {
		    // Step 0 has no actions. It only holds the scene as built for the first half second.
		    case 0: 
				break;
		    case 1: // 1 появились глазки
		        //файл anim_eyes пошел
		        p0_anim_eyes.SetVisible(true);
		        // The eyes use a 2×1 grid, and the steps switch only between frames 1 and 0.
		        p0_anim_eyes.SetCadr(1);
				sounds.play(snd.sc_blink);					
		        
		        break;
		    case 2: // 2 закрыли глаза
		        //файл anim_eyes закончился
		        p0_anim_eyes.SetVisible(false);
		        break;
		    case 3: // 3 открыли глаза, вверх, конфетка, рот
		        //файл anim_eyes пошел
		        p0_anim_eyes.SetCadr(0);
		        p0_anim_eyes.SetVisible(true);
		        // The mouth uses a 2×2 grid and starts on frame 1 in the loader. The steps switch
		        // it to frame 3 and then to frame 0.
		        p0_anim_mouth.SetCadr(3);
		        //файл anim_eyebrow пошел
		        p0_anim_eyebrow.SetCadr(1);

				sounds.play(snd.sc_look_up);					
				
		        break;
		    case 4: // 4 понял
				//рот закрывается
		        p0_anim_mouth.SetCadr(0);
				//справа появляется конфетка
		        p0_anim_candy_1.SetVisible(true);
				sounds.play(snd.sc_thought);					
		        break;
		    case 5: // 5 переход
				//боба исчезает, глаза бровь и рот исчезают
		        p0_jelly_1.SetVisible(false);
		        p0_anim_eyes.SetVisible(false);
		        p0_anim_mouth.SetVisible(false);
		        p0_anim_eyebrow.SetVisible(false);

				//появляется медленно большая боба
		        p0_jelly_2.SetVisible(true);
		        break;
		    case 6: // 6 превращается
				//обычная боба
		        p0_jelly_2.SetVisible(false);
		        p0_jelly_3.SetVisible(true);
		        break;
		    case 7: // 7 шаг
		        // From step 7 onward, the whole clip object is moved left, from -0.24 out to
		        // -44.85 by step 16. The next part's setup puts it back at the origin.
		        transform.position=new Vector3(-0.24f,0,0);
				//обычная боба
		        p0_jelly_3.SetAlpha(0.6f);
		        p0_anim_shadow.SetVisible(false);

		        p0_anim_candy_1.SetVisible(false);
		        //обычная боба с шагом 1
		        p0_jelly_4.SetVisible(true);
		        p0_anim_shadow_1.SetVisible(true);

		        p0_anim_candy_2.SetVisible(true);
				sounds.play(snd.sc_jump_down);
		        
		        break;
		    case 8: // 8 шаг
				//2 шага - обычная боба
		        transform.position=new Vector3(-1.44f,0,0);
		        p0_jelly_3.SetAlpha(0.3f);
		        p0_jelly_4.SetAlpha(0.6f);
		        p0_anim_shadow_1.SetVisible(false);

		        p0_anim_candy_2.SetVisible(false);
		        //обычная боба с шагом 2
		        p0_jelly_5.SetVisible(true);
		        p0_anim_shadow_2.SetVisible(true);
		        
		        p0_anim_candy_3.SetVisible(true);
				sounds.play(snd.sc_lick);
				sounds.play(snd.sc_step);
		        
		        break;
		    case 9: // 9 шаг
				//3 шага - обычная боба
		        transform.position=new Vector3(-7.84f,0,0);
		        p0_jelly_3.SetVisible(false);
		        p0_jelly_4.SetAlpha(0.3f);
		        p0_jelly_5.SetAlpha(0.6f);
		        p0_anim_shadow_2.SetVisible(false);

		        p0_anim_candy_3.SetVisible(false);
		        //обычная боба с шагом 3
		        p0_jelly_6.SetVisible(true);
		        p0_anim_shadow_3.SetVisible(true);

		        p0_anim_candy_4.SetVisible(true);
				sounds.play(snd.sc_step);
		        
		        break;
		    case 10: // 10 шаг
				//4 шага - обычная боба
		        transform.position=new Vector3(-14.37f,0,0);
		        p0_jelly_4.SetVisible(false);
		        p0_jelly_5.SetAlpha(0.3f);
		        p0_jelly_6.SetAlpha(0.6f);
		        p0_anim_shadow_3.SetVisible(false);

		        p0_anim_candy_4.SetVisible(false);

		        //обычная боба с шагом 4
		        p0_jelly_7.SetVisible(true);
		        p0_anim_shadow_4.SetVisible(true);

		        p0_anim_candy_5.SetVisible(true);
				sounds.play(snd.sc_step);
		        
		        break;
		    case 11: // 11 шаг
				//5 шагов - обычная боба
		        transform.position=new Vector3(-20.81f,0,0);
		        p0_jelly_5.SetVisible(false);
		        p0_jelly_6.SetAlpha(0.3f);
		        p0_jelly_7.SetAlpha(0.6f);
		        p0_anim_shadow_4.SetVisible(false);

		        p0_anim_candy_5.SetVisible(false);
				
		        //обычная боба с шагом 5
		        p0_jelly_8.SetVisible(true);
		        p0_anim_shadow_5.SetVisible(true);
		        
		        break;
		    case 12: // 12 шаг
				//6 шагов - обычная боба
		        transform.position=new Vector3(-29.4f,0,0);
		        p0_jelly_6.SetVisible(false);
		        p0_jelly_7.SetAlpha(0.3f);
		        p0_jelly_8.SetAlpha(0.6f);
		        p0_anim_shadow_5.SetVisible(false);
				
		        //обычная боба с шагом 6
		        p0_jelly_9.SetVisible(true);
		        p0_anim_shadow_6.SetVisible(true);
				sounds.play(snd.sc_step);
		        
		        break;
		    case 13: // 13 шаг
				//7 шагов - обычная боба
		        transform.position=new Vector3(-35.6f,0,0);
		        p0_jelly_7.SetVisible(false);
		        p0_jelly_8.SetAlpha(0.3f);
		        p0_jelly_9.SetAlpha(0.6f);
		        p0_anim_shadow_6.SetVisible(false);
				
		        //обычная боба с шагом 7
		        p0_jelly_10.SetVisible(true);
		        p0_anim_shadow_7.SetVisible(true);

		        break;
		    case 14: // 14 шаг
				//8 шагов - обычная боба
		        transform.position=new Vector3(-42.1f,0,0);
		        p0_jelly_8.SetVisible(false);
		        p0_jelly_9.SetAlpha(0.3f);
		        p0_jelly_10.SetAlpha(0.6f);
		        p0_anim_shadow_7.SetVisible(false);

		        //обычная боба с шагом 8
		        p0_jelly_11.SetVisible(true);
		        p0_anim_shadow_8.SetVisible(true);

				sounds.play(snd.sc_step);
		        
		        break;
		    case 15: // 15 шаг
				//9 шагов и т.д. боба уменьшается и исчезает
		        transform.position=new Vector3(-44.3f,0,0);
		        p0_jelly_9.SetVisible(false);
		        p0_jelly_10.SetAlpha(0.3f);
                
		        break;
		    case 16: // 16 шаг
				//9 шагов и т.д. боба уменьшается и исчезает
		        transform.position=new Vector3(-44.85f,0,0);
		        p0_jelly_10.SetVisible(false);
                
		        break;
		    case 17: // 17 рука, конфетка
				//появляется рука и конфетка
		        p0_anim_hand.SetVisible(true);
		        p0_anim_shadow_9.SetVisible(true);
		        break;
		    case 18: // 18 конец
		        // The end is recorded in a flag so that the while loop finishes first. The part
		        // root and all its sprites are destroyed after the loop.
		        is_fin=true;
		        break;
		    }
			
		}
		// prt moves on and Update is called again in the same frame, so the next part's setup
		// branch runs now rather than a frame later.
		if (is_fin) {Destroy(prt0_go.gameObject);prt++;Update();}

		} else {
            
            // Setup branch. It undoes any scroll of the clip object left by an earlier part,
            // restarts the timer and the step counter, and brings this part's root from -5555 to
            // the origin. No step runs on this call; step 0 runs on the next one.
            transform.position=new Vector3(0,0,0);
 			cr_fq=0.2f;
			
			tm=0;
			crf=0;
			
			cr=-1;
			
            prt0_go.localPosition=new Vector3(0,0,0);
            prt_loaded=prt;
			print("loaded multiplication part "+prt);
		}
	}
	/// <summary>
	/// Builds part 0's sprites under a new root at the origin. Most sprites start hidden and are
	/// shown by the steps. The two backgrounds, p0_jelly_1, the first shadow, the mouth, the
	/// eyebrow and the closed refrigerator start visible.
	/// </summary>
	void clip_prt0_load () {
		
        prt0_go=new GameObject().transform;
		prt0_go.parent = transform;
		prt0_go.localPosition=new Vector3(0,0,0);
		
		atlas back;
		//back
		back=p0_jelly_1=atlas.create_single(prt0_go,texpack.tu_byname("background_1"),new Vector2(1,1),new Vector2(0.333f,0.5f));				
		back.crop_atlesset(new Vector4(0,0,1,0));
		back.MulScale(2f);
		back.transform.localPosition=new Vector3(0,0,0.5f);

		// The second background is placed at x equal to the first background's asize.x and at z
		// 0.6, just behind the first one at 0.5.
		back=p0_jelly_2=atlas.create_single(prt0_go,texpack.tu_byname("background_2"),new Vector2(1,1),new Vector2(0.333f,0.5f));				
		back.crop_atlesset(new Vector4(1,0,1,0));
		back.MulScale(2f);
		back.transform.localPosition=new Vector3(p0_jelly_1.asize.x,0,0.6f);
		
		// The field now takes the jelly sprite. Jellies at z -0.1 sit in front of the backgrounds
		// at 0.5 and 0.6.
		p0_jelly_1=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_1"));				
		p0_jelly_1.transform.localPosition=new Vector3(-3.8f,-2.8f,-0.1f);

		p0_jelly_2=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_2"));				
		p0_jelly_2.transform.localPosition=new Vector3(-3.75f,-2.78f,-0.1f);
		p0_jelly_2.SetVisible(false);

		p0_jelly_3=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_3"));				
		p0_jelly_3.transform.localPosition=new Vector3(-3.8f,-2.7f,-0.1f);
		// Only p0_jelly_3 to p0_jelly_10 get the colorized shader. These are the poses whose alpha
		// the steps lower, while jelly_1, jelly_2 and jelly_11 are only shown or hidden.
		if (is_shader2tex)
			p0_jelly_3.SetColorizedShader();
		p0_jelly_3.SetVisible(false);

		p0_jelly_4=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_4"));				
		// The poses are spread from x -3.8 to 45.64. The steps scroll the clip object left by up
		// to 44.85 as later poses appear.
		p0_jelly_4.transform.localPosition=new Vector3(-0.12f,-2.97f,-0.1f);
		if (is_shader2tex)
			p0_jelly_4.SetColorizedShader();
		p0_jelly_4.SetVisible(false);

		p0_jelly_5=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_5"));				
		p0_jelly_5.transform.localPosition=new Vector3(4.85f,-3.96f,-0.1f);
		if (is_shader2tex)
			p0_jelly_5.SetColorizedShader();
		p0_jelly_5.SetVisible(false);

		p0_jelly_6=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_6"));				
		p0_jelly_6.transform.localPosition=new Vector3(10.57f,-4.44f,-0.1f);
		if (is_shader2tex)
			p0_jelly_6.SetColorizedShader();
		p0_jelly_6.SetVisible(false);

		p0_jelly_7=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_7"));				
		p0_jelly_7.transform.localPosition=new Vector3(17.0f,-4.67f,-0.1f);
		if (is_shader2tex)
			p0_jelly_7.SetColorizedShader();
		p0_jelly_7.SetVisible(false);

		p0_jelly_8=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_8"));				
		p0_jelly_8.transform.localPosition=new Vector3(23.97f,-4.52f,-0.1f);
		if (is_shader2tex)
			p0_jelly_8.SetColorizedShader();
		p0_jelly_8.SetVisible(false);

		p0_jelly_9=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_9"));				
		p0_jelly_9.transform.localPosition=new Vector3(31.83f,-5.21f,-0.1f);
		if (is_shader2tex)
			p0_jelly_9.SetColorizedShader();
		p0_jelly_9.SetVisible(false);

		p0_jelly_10=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_10"));				
		p0_jelly_10.transform.localPosition=new Vector3(39.25f,-5.35f,-0.1f);
		if (is_shader2tex)
			p0_jelly_10.SetColorizedShader();
		p0_jelly_10.SetVisible(false);

		p0_jelly_11=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_jelly_11"));				
		p0_jelly_11.transform.localPosition=new Vector3(45.64f,-5.36f,-0.1f);
		p0_jelly_11.SetVisible(false);

		// Shadows sit at z 0, behind the jellies at -0.1, and are all doubled in scale.
		p0_anim_shadow=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow"));				
		p0_anim_shadow.transform.localPosition=new Vector3(-3.8f,-2.7f,0);
		p0_anim_shadow.MulScale(2.0f);

		p0_anim_shadow_1=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_1"));				
		p0_anim_shadow_1.transform.localPosition=new Vector3(-0.91f,-7.49f,0);
		p0_anim_shadow_1.MulScale(2.0f);
		p0_anim_shadow_1.SetVisible(false);

		p0_anim_shadow_2=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_2"));				
		p0_anim_shadow_2.transform.localPosition=new Vector3(3.93f,-8.84f,0);
		p0_anim_shadow_2.MulScale(2.0f);
		p0_anim_shadow_2.SetVisible(false);

		p0_anim_shadow_3=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_3"));				
		p0_anim_shadow_3.transform.localPosition=new Vector3(9.77f,-11.11f,0);
		p0_anim_shadow_3.MulScale(2.0f);
		p0_anim_shadow_3.SetVisible(false);

		p0_anim_shadow_4=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_4"));				
		p0_anim_shadow_4.transform.localPosition=new Vector3(15.74f,-10.65f,0);
		p0_anim_shadow_4.MulScale(2.0f);
		p0_anim_shadow_4.SetVisible(false);

		p0_anim_shadow_5=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_5"));				
		p0_anim_shadow_5.transform.localPosition=new Vector3(23.53f,-12.1f,0);
		p0_anim_shadow_5.MulScale(2.0f);
		p0_anim_shadow_5.SetVisible(false);

		p0_anim_shadow_6=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_6"));				
		p0_anim_shadow_6.transform.localPosition=new Vector3(33.23f,-10.97f,0);
		p0_anim_shadow_6.MulScale(2.0f);
		p0_anim_shadow_6.SetVisible(false);

		p0_anim_shadow_7=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_7"));				
		p0_anim_shadow_7.transform.localPosition=new Vector3(40.52f,-10.25f,0);
		p0_anim_shadow_7.MulScale(2.0f);
		p0_anim_shadow_7.SetVisible(false);

		p0_anim_shadow_8=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_8"));				
		p0_anim_shadow_8.transform.localPosition=new Vector3(47.88f,-8.87f,0);
		p0_anim_shadow_8.MulScale(2.0f);
		p0_anim_shadow_8.SetVisible(false);

		p0_anim_shadow_9=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_shadow_9"));				
		// Rotation is set on this shadow, the mouth, the eyebrow (value 1) and the later candies
		// (value 3) before they are positioned and scaled.
		p0_anim_shadow_9.SetTexRotation(1);
		p0_anim_shadow_9.transform.localPosition=new Vector3(49.9f,-4.57f,0);
		p0_anim_shadow_9.MulScale(2.0f);
		p0_anim_shadow_9.SetVisible(false);

		// Multi-frame sprites pass a grid size: 2×1 for the eyes, 2×2 for the mouth and 1×2 for
		// the eyebrow. The frame indices used by the steps stay below the column count times the
		// row count.
		p0_anim_eyes= atlas.create_single(prt0_go, texpack.tu_byname("1_anim_eyes"),new Vector2(2,1),new Vector2(0.5f,0.5f));
		p0_anim_eyes.transform.localPosition=new Vector3(-3.8f,-2.0f,-0.20f);
		p0_anim_eyes.SetVisible(false);
		p0_anim_mouth= atlas.create_single(prt0_go, texpack.tu_byname("1_anim_mouth"),new Vector2(2,2),new Vector2(0.5f,0.5f));
		p0_anim_mouth.SetTexRotation(1);
		p0_anim_mouth.transform.localPosition=new Vector3(-3.27f, -3.64f,-0.50f);
		p0_anim_mouth.SetCadr(1);
		p0_anim_eyebrow= atlas.create_single(prt0_go, texpack.tu_byname("1_anim_eyebrow"),new Vector2(1,2),new Vector2(0.5f,0.5f));
		p0_anim_eyebrow.SetTexRotation(1);
		// The eyebrow at z -0.6 and the mouth at -0.5 sit in front of the eyes at -0.2.
		p0_anim_eyebrow.transform.localPosition=new Vector3(-3.81f, 0.13f,-0.60f);
		
		p0_anim_hand =atlas.create_single(prt0_go,texpack.tu_byname("1_anim_hand"));				
		p0_anim_hand.transform.localPosition=new Vector3(49.41f,-2.82f,-0.05f);
		p0_anim_hand.SetVisible(false);
		p0_anim_candy_1 =atlas.create_single(prt0_go,texpack.tu_byname("1_anim_candy_1"));				
		p0_anim_candy_1.transform.localPosition=new Vector3(-3.2f,3.1f,0);
		p0_anim_candy_1.SetVisible(false);
		
		p0_anim_candy_2=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_candy_2"));				
		p0_anim_candy_2.transform.localPosition=new Vector3(-2.55f,3.0f,0);
		p0_anim_candy_2.MulScale(2.0f);
		p0_anim_candy_2.SetVisible(false);
		p0_anim_candy_3=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_candy_3"));				
		p0_anim_candy_3.transform.localPosition=new Vector3(-0.16f,2.62f,0);
		p0_anim_candy_3.SetTexRotation(3);
		p0_anim_candy_3.MulScale(2.0f);
		p0_anim_candy_3.SetVisible(false);
		p0_anim_candy_4=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_candy_4"));				
		p0_anim_candy_4.transform.localPosition=new Vector3(3.5f,2.6f,0);
		p0_anim_candy_4.SetTexRotation(3);
		p0_anim_candy_4.MulScale(2.0f);
		p0_anim_candy_4.SetVisible(false);
		p0_anim_candy_5=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_candy_5"));				
		p0_anim_candy_5.transform.localPosition=new Vector3(10.4f,3.14f,0);
		p0_anim_candy_5.SetTexRotation(3);
		p0_anim_candy_5.MulScale(2.0f);
		p0_anim_candy_5.SetVisible(false);
		
		// The closed refrigerator is visible from the start at x 50.49, at the far end of the
		// walk. Part 3 loads the same texture name for its own copy.
		p0_anim_refrigerator_closed=atlas.create_single(prt0_go,texpack.tu_byname("1_anim_refrigerator_closed"));				
		p0_anim_refrigerator_closed.transform.localPosition=new Vector3(50.49f,-1.27f,0);
		p0_anim_refrigerator_closed.MulScale(2.0f);
	}
	#endregion

	#region multiplication 1
	/// <summary>
	/// Part 1 uses the same setup-then-steps pattern as part 0.
	/// </summary>
	void clip_prt1() {
		if (prt_loaded==prt) {

		int i=0;
		// The end step 19 is reached once tm passes 2.4 s, the sum of steps 0 to 18.
		float[] f_crfq={
				0.1f, //0 холодильник 
				0.05f, //1
				0.1f, //2 
				0.05f, //3
				0.1f, //4 
				0.05f, //5 
				0.1f, //6 
				0.05f, //7
				0.1f, //8
				0.05f, //9
				0.1f, //10
				0.05f, //11
				0.1f, //12
				0.1f, //13 
				0.5f, //14
				0.1f, //15 
				0.1f, //16 
				0.1f, //17 
				0.5f, //18
			7 //19 конец
		};
		float tm0=tm;
		while(tm0>f_crfq[i]) {tm0-=f_crfq[i];i++;}
		if (tm0<f_crfq[i]) crf=tm0/f_crfq[i];
		bool is_fin=false;
		while(i>cr) {
			cr++;
		    switch (cr) {
		    case 0: 
				break;
		    // Two-step crossfade: each odd step shows the next refrigerator frame at half alpha
		    // over the current one, and the following even step hides the old frame and makes the
		    // new one opaque. Later frames sit at a more negative z, so each one lands in front of
		    // the last.
		    case 1: // холодильник 1% меньше открылся
		        //файл ainm_3 пошел
		        p1_ainm_3.SetVisible(true);
				p1_ainm_3.SetAlpha(0.5f);
				sounds.play(snd.sc_refreg_open);
				break;
		    case 2: // холодильник открывается
		        p1_ainm_1.SetVisible(false);
				p1_ainm_3.SetAlpha(1f);
		        break;
		    case 3: // холодильник 1% больше открылся
		        //файл ainm_5 пошел
		        p1_ainm_5.SetVisible(true);
				p1_ainm_5.SetAlpha(0.5f);
		        break;
		    case 4: // холодильник открывается
		        p1_ainm_3.SetVisible(false);
				p1_ainm_5.SetAlpha(1f);
		        break;
		    case 5: // холодильник 1% больше открылся
		        //файл ainm_7 пошел
		        p1_ainm_7.SetVisible(true);
				p1_ainm_7.SetAlpha(0.5f);
		        break;
		    case 6: // холодильник открывается
		        p1_ainm_5.SetVisible(false);
				p1_ainm_7.SetAlpha(1f);
		        break;
		    case 7: // холодильник 1% больше открылся
		        //файл ainm_9 пошел
		        p1_ainm_9.SetVisible(true);
				p1_ainm_9.SetAlpha(0.5f);
		        break;
		    case 8: // холодильник открывается
		        p1_ainm_7.SetVisible(false);
				p1_ainm_9.SetAlpha(1f);
                
		        break;
		    case 9: // холодильник 1% больше открылся
		        p1_ainm_11.SetVisible(true);
				p1_ainm_11.SetAlpha(0.5f);
                
		        break;
		    case 10: // холодильник открывается
		        p1_ainm_9.SetVisible(false);
				p1_ainm_11.SetAlpha(1f);
                
		        break;
		    case 11: // холодильник 1% больше открылся
		        p1_ainm_13.SetVisible(true);
				p1_ainm_13.SetAlpha(0.5f);
                
		        break;
		    case 12: // холодильник открывается
		        p1_ainm_11.SetVisible(false);
				p1_ainm_13.SetAlpha(1f);
                
		        break;
		    // The mouth overlay appears here on its initial frame. Steps 15 to 18 move it through
		    // frames 1 to 4 of its 3×2 grid while p1_ainm_19 fades in at 0.3, 0.6 and 1.0.
		    case 13: // холодильник открылся, конфетка начала удивляться
				//остался последний файл анимации
		        p1_ainm_15.SetVisible(true);
				p1_ainm_15.SetAlpha(0.5f);
                p1_mouth_2_ainm.SetVisible(true);
		        break;
		    case 14: // пс
		        p1_ainm_13.SetVisible(false);
				p1_ainm_15.SetAlpha(1.0f);
		        break;
		    case 15: // пст. пас
				p1_mouth_2_ainm.SetCadr(1);
		        break;
		    case 16: // [ холодильник ]
				//рот растягивается за границы холодильника
		        p1_ainm_19.SetVisible(true);
				p1_ainm_19.SetAlpha(0.3f);
		        p1_mouth_2_ainm.SetCadr(2);
		        break;
		    case 17: // [ холодильник ]
		        p1_ainm_19.SetAlpha(0.6f);
		        p1_mouth_2_ainm.SetCadr(3);
				sounds.play(snd.sc_surprised);					
		        break;
			case 18:
		        p1_ainm_19.SetAlpha(1.0f);
		        p1_mouth_2_ainm.SetCadr(4);
		        break;
		    case 19: // 19 конец
		        is_fin=true;
		        break;
		    }
			
		}
		// The whole part root is destroyed, including every refrigerator frame and the mouth.
		if (is_fin) {Destroy(prt1_go.gameObject);prt++;Update();}

		} else {
            
            transform.position=new Vector3(0,0,0);
 			cr_fq=0.2f;
			
			tm=0;
			crf=0;
			
			cr=-1;
			
            prt1_go.localPosition=new Vector3(0,0,0);
            prt_loaded=prt;
			print("loaded multiplication part "+prt);
		}
	}
	/// <summary>
	/// Builds part 1. Children are placed with transform.position, which is a world position. These
	/// values equal local ones only because prt1_go and the clip object are still at the origin
	/// when this runs; Update parks the root afterwards.
	/// </summary>
	void clip_prt1_load () {
		
        prt1_go=new GameObject().transform;
		prt1_go.parent = transform;
		prt1_go.localPosition=new Vector3(0,0,0);

        p1_ainm_1=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_1"));				
		p1_ainm_1.MulScale(2.0f);
        // p1_ainm_1 is the only frame that starts visible and the only one without the colorized
        // shader, because the steps only hide it.
        p1_ainm_1.transform.position=new Vector3(0,0,-0.1f);

        p1_ainm_3=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_3"));				
		p1_ainm_3.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_3.SetColorizedShader();
        // z moves in steps of -0.1, from -0.1 to -0.9, stacking each frame in front of the one
        // before. The mouth at -1.5 is in front of them all.
        p1_ainm_3.transform.position=new Vector3(0,0,-0.2f);
		p1_ainm_3.SetVisible(false);

        p1_ainm_5=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_5"));				
		p1_ainm_5.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_5.SetColorizedShader();
        p1_ainm_5.transform.position=new Vector3(0,0,-0.3f);
		p1_ainm_5.SetVisible(false);

        p1_ainm_7=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_7"));				
		p1_ainm_7.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_7.SetColorizedShader();
        p1_ainm_7.transform.position=new Vector3(0,0,-0.4f);
		p1_ainm_7.SetVisible(false);

        p1_ainm_9=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_9"));				
		p1_ainm_9.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_9.SetColorizedShader();
        p1_ainm_9.transform.position=new Vector3(0,0,-0.5f);
		p1_ainm_9.SetVisible(false);

        p1_ainm_11=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_11"));				
		p1_ainm_11.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_11.SetColorizedShader();
        p1_ainm_11.transform.position=new Vector3(0,0,-0.6f);
		p1_ainm_11.SetVisible(false);

        p1_ainm_13=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_13"));				
		p1_ainm_13.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_13.SetColorizedShader();
        p1_ainm_13.transform.position=new Vector3(0,0,-0.7f);
		p1_ainm_13.SetVisible(false);

        p1_ainm_15=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_15"));				
		p1_ainm_15.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_15.SetColorizedShader();
        p1_ainm_15.transform.position=new Vector3(0,0,-0.8f);
		p1_ainm_15.SetVisible(false);

        p1_ainm_19=atlas.create_single(prt1_go,texpack.tu_byname("2_ainm_19"));				
		p1_ainm_19.MulScale(2.0f);
		if (is_shader2tex)
			p1_ainm_19.SetColorizedShader();
        p1_ainm_19.transform.position=new Vector3(0,0,-0.9f);
		p1_ainm_19.SetVisible(false);

        p1_mouth_2_ainm=atlas.create_single(prt1_go,texpack.tu_byname("mouth_2_ainm"),new Vector2(3,2),new Vector2(0.5f,0.5f));				
		p1_mouth_2_ainm.MulScale(2.0f);
        p1_mouth_2_ainm.transform.position=new Vector3(-1.73f,-1.65f,-1.5f);
		p1_mouth_2_ainm.SetVisible(false);
	}
	#endregion

	#region multiplication 2
	/// <summary>
	/// Part 2 has no per-step switch: every step sets the eyes frame from cr alone. The end step 26
	/// is reached once tm passes 2.9 s.
	/// </summary>
	void clip_prt2() {
		if (prt_loaded==prt) {

		int i=0;
		float[] f_crfq={
				0.1f,  //0
				0.1f,  //1
				0.1f,  //2 sc_mouse_sorrw
				0.1f,  //3 
				0.1f,  //4 
				0.1f,  //5 
				0.1f,  //6 
				0.1f,  //7 
				0.1f,  //8 
				0.1f,  //9 
				0.1f,  //10 
				0.3f,  //11 
				0.1f,  //12 
				0.1f,  //13 
				0.1f,  //14 
				0.2f,  //15 
				0.1f,  //16
				0.1f,  //17 
				0.1f,  //18 
				0.1f,  //19 
				0.1f,  //20 
				0.1f,  //21 
				0.1f,  //22 
				0.1f,  //23 
				0.1f,  //24 
				0.1f,  //25 
				7 //26 конец
		};
		float tm0=tm;
		while(tm0>f_crfq[i]) {tm0-=f_crfq[i];i++;}
		if (tm0<f_crfq[i]) crf=tm0/f_crfq[i];
		bool is_fin=false;
		while(i>cr) {
			cr++;
	        // Step 15 shows frame 0, and any other step picks a frame by parity: even steps show
	        // frame 1 and odd steps frame 2. For example, step 4 gives 1 and step 5 gives 2. The
	        // 1×3 grid gives exactly these three frames.
	        p2_eyes.SetCadr(cr==15? 0:(cr%2+1));
			// The sound plays once, when cr passes 2. Later calls never revisit that value.
			if (cr==2) {
				sounds.play(snd.sc_mouse_sorrw);
			}
			if (cr==26) is_fin=true;
		}

		// Only the two sprites are destroyed here. The empty prt2_go stays under the clip object
		// until clear destroys the whole object.
		if (is_fin) {
			Destroy(p2_back.gameObject);
			Destroy(p2_eyes.gameObject);
			prt++;
			Update();
		}

		} else {
            
            transform.position=new Vector3(0,0,0);
 			cr_fq=0.2f;
			
			tm=0;
			crf=0;
			
			cr=-1;
			
            prt2_go.localPosition=new Vector3(0,0,0);
            prt_loaded=prt;
			print("loaded multiplication part "+prt);
		}
	}
	void clip_prt2_load () {
		
        prt2_go=new GameObject().transform;
		prt2_go.parent = transform;
		prt2_go.localPosition=new Vector3(0,0,0);

        p2_back=atlas.create_single(prt2_go,texpack.tu_byname("3_anim_background"));				
		p2_back.MulScale(2.0f);

        // Like part 1, the eyes are placed by world position while their parents are still at the
        // origin. Its z of -0.1 puts them in front of the background.
        p2_eyes=atlas.create_single(prt2_go,texpack.tu_byname("3_anim_eyes"),new Vector2(1,3),new Vector2(0.5f,0.5f));				
        p2_eyes.transform.position=new Vector3(2.81f,0.29f,-0.1f);
	}
	#endregion

	#region multiplication 3
	/// <summary>
	/// Part 3 uses the same setup-then-steps pattern. The end step 12 is reached once tm passes 2.3
	/// s.
	/// </summary>
	void clip_prt3() {
		if (prt_loaded==prt) {

		int i=0;
		float[] f_crfq={
				0.5f,  //0 board
				0.5f,  //1
				0.1f,  //2
				0.1f,  //3
				0.1f,  //4
				0.1f,  //5
				0.15f,  //6
				0.15f,  //7
				0.15f,  //8
				0.15f,  //9
				0.15f,  //10
				0.15f,  //11
				7  //12 конец
		};
		float tm0=tm;
		while(tm0>f_crfq[i]) {tm0-=f_crfq[i];i++;}
		if (tm0<f_crfq[i]) crf=tm0/f_crfq[i];
		bool is_fin=false;
		while(i>cr) {
			cr++;
		    switch (cr) {
		    case 0: 
				break;
		    case 1: // 1 появилась доска
		        // The first idea frame appears at step 1 and is replaced one frame per step until
		        // step 7 hides idea_5.
		        p3_ainm_idea_1.SetVisible(true);
				sounds.play(snd.sc_idea);
				break;
		    case 2: // 2
				// бобе все плохо
		        p3_anim_jelly_1.SetVisible(false);
		        p3_anim_shadow_1.SetVisible(false);
		        p3_ainm_door_1.SetVisible(false);
                
		        p3_anim_jelly_2.SetVisible(true);
		        p3_anim_shadow_2.SetVisible(true);
		        p3_ainm_door_2.SetVisible(true);
		        break;
		    case 3: // 3
				// бобе получше
		        p3_ainm_idea_1.SetVisible(false);
		        p3_anim_jelly_2.SetVisible(false);
		        p3_anim_shadow_2.SetVisible(false);
		        p3_ainm_door_2.SetVisible(false);
                
		        p3_anim_jelly_3.SetVisible(true);
		        p3_anim_shadow_3.SetVisible(true);
		        p3_ainm_door_3.SetVisible(true);
		        p3_ainm_idea_2.SetVisible(true);
		        break;
		    case 4: // 4
				// бобе еще лучше
		        p3_ainm_idea_2.SetVisible(false);
		        p3_anim_jelly_3.SetVisible(false);
		        p3_anim_shadow_3.SetVisible(false);
		        p3_ainm_door_3.SetVisible(false);
                
		        p3_anim_jelly_4.SetVisible(true);
		        p3_anim_shadow_4.SetVisible(true);
		        p3_ainm_door_4.SetVisible(true);
		        p3_ainm_idea_3.SetVisible(true);
		        break;
		    case 5: // 5
				// бобе еще лучше
		        p3_ainm_idea_3.SetVisible(false);
		        p3_anim_jelly_4.SetVisible(false);
		        p3_anim_shadow_4.SetVisible(false);
		        p3_ainm_door_4.SetVisible(false);
                
		        p3_anim_jelly_5.SetVisible(true);
		        p3_anim_shadow_5.SetVisible(true);
		        p3_ainm_door_5.SetVisible(true);
		        p3_ainm_idea_4.SetVisible(true);
		        // The light goes at step 5. Step 6 hides both open refrigerator sprites and shows
		        // the closed one in their place.
		        p3_ainm_refrigerator_light.SetVisible(false);
				sounds.play(snd.sc_step);
		        break;
		    case 6: // 6
				// бобе еще лучше - рука отошла
		        p3_anim_jelly_5.SetVisible(false);
		        p3_anim_shadow_5.SetVisible(false);
		        p3_ainm_door_5.SetVisible(false);
		        p3_ainm_idea_4.SetVisible(false);
                
		        p3_anim_jelly_6.SetVisible(true);
		        p3_ainm_idea_5.SetVisible(true);
		        p3_ainm_refrigerator_open_2.SetVisible(false);
		        p3_ainm_refrigerator_open.SetVisible(false);
                
		        p3_ainm_refrigerator_closed.SetVisible(true);
				sounds.play(snd.sc_step);
				sounds.play(snd.sc_refreg_close);					
		        break;
		    case 7: // 7 - 
				// бобе еще лучше - побежала
		        p3_anim_jelly_6.SetVisible(false);
		        p3_ainm_idea_5.SetVisible(false);
                
		        p3_anim_jelly_7.SetVisible(true);
				sounds.play(snd.sc_step);
		        break;
		    case 8: // 8 - 
				// бобе окончательно исчезла
		        p3_anim_jelly_7.SetVisible(false);
                
		        // Steps 8 to 11 show one near frame at a time. Each is doubled and placed at the
		        // origin at z -0.1, and each step hides the one before.
		        p3_nearp_0.SetVisible(true);
		        break;
		    case 9: // 9 - появилась картинка холодильника
				// далее уменьшение размера холодильника
		        p3_nearp_0.SetVisible(false);
                
		        p3_nearp_1.SetVisible(true);
		        break;
		    case 10: // 10 - ещё холодильник
		        p3_nearp_1.SetVisible(false);
                
		        p3_nearp_2.SetVisible(true);
		        break;
		    case 11: // 11 - и ещё холодильник
		        p3_nearp_2.SetVisible(false);
                
		        p3_nearp_3.SetVisible(true);

		        break;
		    case 12: // 12 конец
		        is_fin=true;
		        break;
		    }
			
		}
		// The whole part root is destroyed, including the background held only through back.
		if (is_fin) {Destroy(prt3_go.gameObject);prt++;Update();}

		} else {
            
            transform.position=new Vector3(0,0,0);
 			cr_fq=0.3f;
						
			tm=0;
			crf=0;
			
			cr=-1;
			
            prt3_go.localPosition=new Vector3(0,0,0);
            prt_loaded=prt;
			print("loaded multiplication part "+prt);
		}
	}
	/// <summary>
	/// Builds part 3's sprites under a new root at the origin, with most of them hidden until their
	/// step.
	/// </summary>
	void clip_prt3_load () {
		
        prt3_go=new GameObject().transform;
		prt3_go.parent = transform;
		prt3_go.localPosition=new Vector3(0,0,0);
		
		float start_x=-5.6f;
		atlas back;
		// As in part 0, the background briefly occupies p3_anim_jelly_1 and stays alive as a child
		// of prt3_go after the field is overwritten. It sits at start_x -5.6 and z 0.9, behind
		// everything else.
		back=p3_anim_jelly_1=atlas.create_single(prt3_go,texpack.tu_byname("background_2"));				
		back.transform.localPosition=new Vector3(start_x,0,0.9f);							
		back.MulScale(2f);

		p3_anim_jelly_1=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_1"));				
		p3_anim_jelly_1.transform.localPosition=new Vector3(-0.75f,-5.44f,0);

		p3_anim_jelly_2=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_2"));				
		p3_anim_jelly_2.transform.localPosition=new Vector3(-0.29f,-5.54f,0);
		p3_anim_jelly_2.SetVisible(false);

		p3_anim_jelly_3=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_3"));				
		p3_anim_jelly_3.transform.localPosition=new Vector3(0.22f,-5.82f,0);
		p3_anim_jelly_3.SetVisible(false);

		p3_anim_jelly_4=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_4"));				
		p3_anim_jelly_4.transform.localPosition=new Vector3(0.09f,-5.88f,0);
		p3_anim_jelly_4.SetVisible(false);

		p3_anim_jelly_5=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_5"));				
		p3_anim_jelly_5.transform.localPosition=new Vector3(-0.47f,-5.24f,0);
		p3_anim_jelly_5.SetVisible(false);

		p3_anim_jelly_6=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_6"));				
		p3_anim_jelly_6.transform.localPosition=new Vector3(-2.74f,-6.41f,0);
		p3_anim_jelly_6.MulScale(2.0f);
		p3_anim_jelly_6.SetVisible(false);

		p3_anim_jelly_7=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_jelly_7"));				
		p3_anim_jelly_7.transform.localPosition=new Vector3(0,-2.91f,0);
		p3_anim_jelly_7.MulScale(2.0f);
		p3_anim_jelly_7.SetVisible(false);

		p3_anim_shadow_1=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_shadow_1"));				
		// The layers run from front to back: idea frames at -0.1, jellies at 0, shadows at 0.1,
		// doors at 0.2, and the refrigerator parts from 0.4 to 0.7.
		p3_anim_shadow_1.transform.localPosition=new Vector3(-3.74f,-11.72f,0.1f);
		p3_anim_shadow_1.MulScale(2.0f);

		p3_anim_shadow_2=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_shadow_2"));				
		p3_anim_shadow_2.transform.localPosition=new Vector3(-4.09f,-11.53f,0.1f);
		p3_anim_shadow_2.MulScale(2.0f);
		p3_anim_shadow_2.SetVisible(false);

		p3_anim_shadow_3=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_shadow_3"));				
		p3_anim_shadow_3.transform.localPosition=new Vector3(-4.28f,-11.59f,0.1f);
		p3_anim_shadow_3.MulScale(2.0f);
		p3_anim_shadow_3.SetVisible(false);

		p3_anim_shadow_4=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_shadow_4"));				
		p3_anim_shadow_4.transform.localPosition=new Vector3(-4.69f,-12.03f,0.1f);
		p3_anim_shadow_4.MulScale(2.0f);
		p3_anim_shadow_4.SetVisible(false);

		p3_anim_shadow_5=atlas.create_single(prt3_go,texpack.tu_byname("4_anim_shadow_5"));				
		p3_anim_shadow_5.transform.localPosition=new Vector3(-4.88f,-12.63f,0.1f);
		p3_anim_shadow_5.MulScale(2.0f);
		p3_anim_shadow_5.SetVisible(false);

		p3_ainm_door_1=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_door_1"));				
		p3_ainm_door_1.SetTexRotation(1);
		p3_ainm_door_1.transform.localPosition=new Vector3(-2.31f,-3.6f,0.2f);
		p3_ainm_door_1.MulScale(2.0f);

		p3_ainm_door_2=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_door_2"));	
		p3_ainm_door_2.SetTexRotation(1);
		p3_ainm_door_2.transform.localPosition=new Vector3(-0.96f,-3.57f,0.2f);
		p3_ainm_door_2.MulScale(2.0f);
		p3_ainm_door_2.SetVisible(false);

		p3_ainm_door_3=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_door_3"));	
		p3_ainm_door_3.SetTexRotation(1);
		p3_ainm_door_3.transform.localPosition=new Vector3(-0.43f,-3.67f,0.2f);
		p3_ainm_door_3.MulScale(2.0f);
		p3_ainm_door_3.SetVisible(false);

		p3_ainm_door_4=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_door_4"));	
		p3_ainm_door_4.SetTexRotation(1);
		p3_ainm_door_4.transform.localPosition=new Vector3(1.81f,-3.50f,0.2f);
		p3_ainm_door_4.MulScale(2.0f);
		p3_ainm_door_4.SetVisible(false);

		p3_ainm_door_5=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_door_5"));	
		p3_ainm_door_5.SetTexRotation(1);
		p3_ainm_door_5.transform.localPosition=new Vector3(3.47f,-3.37f,0.2f);
		p3_ainm_door_5.MulScale(2.0f);
		p3_ainm_door_5.SetVisible(false);

		p3_ainm_idea_1=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_idea_1"));	
		p3_ainm_idea_1.transform.localPosition=new Vector3(1.04f,1.23f,-0.1f);
		p3_ainm_idea_1.SetVisible(false);

		p3_ainm_idea_2=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_idea_2"));	
		p3_ainm_idea_2.transform.localPosition=new Vector3(0.94f,1.10f,-0.1f);
		p3_ainm_idea_2.MulScale(2.0f);
		p3_ainm_idea_2.SetVisible(false);

		p3_ainm_idea_3=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_idea_3"));	
		p3_ainm_idea_3.transform.localPosition=new Vector3(1.01f,1.49f,-0.1f);
		p3_ainm_idea_3.MulScale(2.0f);
		p3_ainm_idea_3.SetVisible(false);

		p3_ainm_idea_4=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_idea_4"));	
		p3_ainm_idea_4.transform.localPosition=new Vector3(0.91f,1.36f,-0.1f);
		p3_ainm_idea_4.MulScale(2.0f);
		p3_ainm_idea_4.SetVisible(false);

		p3_ainm_idea_5=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_idea_5"));	
		p3_ainm_idea_5.transform.localPosition=new Vector3(3.45f,4.59f,-0.1f);
		p3_ainm_idea_5.MulScale(2.0f);
		p3_ainm_idea_5.SetVisible(false);

		p3_ainm_refrigerator_light=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_refrigerator_light"));	
		p3_ainm_refrigerator_light.transform.localPosition=new Vector3(4.4f,-2.43f,0.6f);
		p3_ainm_refrigerator_light.MulScale(2.0f);

		p3_ainm_refrigerator_open_2=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_refrigerator_open_2"));	
		p3_ainm_refrigerator_open_2.transform.localPosition=new Vector3(4.48f,-3.19f,0.4f);
		p3_ainm_refrigerator_open_2.MulScale(2.0f);

		p3_ainm_refrigerator_open=atlas.create_single(prt3_go,texpack.tu_byname("4_ainm_refrigerator_open"));	
		p3_ainm_refrigerator_open.transform.localPosition=new Vector3(5.64f,-1.14f,0.7f);
		p3_ainm_refrigerator_open.MulScale(2.0f);

		// This reuses the texture name from part 0's closed refrigerator. It starts hidden and is
		// shown at step 6.
		p3_ainm_refrigerator_closed=atlas.create_single(prt3_go,texpack.tu_byname("1_anim_refrigerator_closed"));	
		p3_ainm_refrigerator_closed.transform.localPosition=new Vector3(5.58f,-1.29f,0.7f);
		p3_ainm_refrigerator_closed.MulScale(2.0f);
		p3_ainm_refrigerator_closed.SetVisible(false);

		// The near frames load the textures 2_anim_jelly_8 to 2_anim_jelly_11.
		p3_nearp_0=atlas.create_single(prt3_go,texpack.tu_byname("2_anim_jelly_8"));	
		p3_nearp_0.MulScale(2.0f);
		p3_nearp_0.transform.localPosition=new Vector3(0,0,-0.1f);
		p3_nearp_0.SetVisible(false);

		p3_nearp_1=atlas.create_single(prt3_go,texpack.tu_byname("2_anim_jelly_9"));	
		p3_nearp_1.MulScale(2.0f);
		p3_nearp_1.transform.localPosition=new Vector3(0,0,-0.1f);
		p3_nearp_1.SetVisible(false);

		p3_nearp_2=atlas.create_single(prt3_go,texpack.tu_byname("2_anim_jelly_10"));	
		p3_nearp_2.MulScale(2.0f);
		p3_nearp_2.transform.localPosition=new Vector3(0,0,-0.1f);
		p3_nearp_2.SetVisible(false);

		p3_nearp_3=atlas.create_single(prt3_go,texpack.tu_byname("2_anim_jelly_11"));	
		p3_nearp_3.MulScale(2.0f);
		p3_nearp_3.transform.localPosition=new Vector3(0,0,-0.1f);
		p3_nearp_3.SetVisible(false);

	}
	#endregion

	#region multiplication 4
	/// <summary>
	/// Part 4 uses the same setup-then-steps pattern. Eighteen steps of 0.12 s put the end step 18
	/// at 2.16 s.
	/// </summary>
	void clip_prt4() {
		if (prt_loaded==prt) {

		int i=0;
		float[] f_crfq={
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				0.12f,
				7 //18 конец
		};
		float tm0=tm;
		while(tm0>f_crfq[i]) {tm0-=f_crfq[i];i++;}
		if (tm0<f_crfq[i]) crf=tm0/f_crfq[i];
		bool is_fin=false;
		while(i>cr) {
			cr++;
		    switch (cr) {
		    case 0: 
				break;
		    case 1: 
			//появляется заднее зеленое
				back_green.transform.localPosition=new Vector3(0,15.0f/world.xscl-edge_1.asize.y-back_green.asize.x*0.5f+0.1f,0);
			//появляется левый забой
		        edge_1.SetVisible(true);
                
		        candy.SetVisible(true);
				sounds.play(snd.sc_jelly_out);
		        break;
		    case 2: 
		        // From step 2, the anchor's first component is 1 - 15/asize.x; for example, an
		        // asize.x of 30 gives 0.5. back_green then steps down by fixed y values, from
		        // -3.75 to -32.0 at step 16.
		        back_green.SetAnchor(new Vector2(1-15.0f/back_green.asize.x,0.5f));
				//2 ход
		        back_green.transform.localPosition=new Vector3(0,-3.75f,0);
		        edge_1.SetVisible(false);
		        // Each step hides one edge frame and shows the next, while the candy advances by
		        // one frame.
		        edge_2.SetVisible(true);
				candy.SetCadr(1);
		        break;
		    case 3: //3 ход
		        back_green.transform.localPosition=new Vector3(0,-6.3f,0);
		        edge_2.SetVisible(false);
		        edge_3.SetVisible(true);
				candy.SetCadr(2);
		        break;
		    case 4: //4 ход
		        back_green.transform.localPosition=new Vector3(0,-7.55f,0);
		        edge_3.SetVisible(false);
		        edge_4.SetVisible(true);
				candy.SetCadr(3);
		        break;
		    case 5: //5 ход
		        back_green.transform.localPosition=new Vector3(0,-10.3f,0);
		        edge_4.SetVisible(false);
		        edge_5.SetVisible(true);
				candy.SetCadr(4);
		        break;
		    case 6: // 6 ход отменить 1 всасывание
				//появляется отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-12.3f,0);
		        edge_5.SetVisible(false);
		        edge_6.SetVisible(true);
		        // logo_1 fades from 0.4 to 0.6 and logo_2 from 0.8 to 1. These two carry the
		        // colorized shader; logo_3 onward are swapped at full alpha.
		        logo_1.SetVisible(true);
				logo_1.SetAlpha(0.4f);
				candy.SetCadr(5);
		        break;
		    case 7: // 7 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-14.2f,0);
		        edge_6.SetVisible(false);
		        edge_7.SetVisible(true);
				logo_1.SetAlpha(0.6f);
				candy.SetCadr(6);
		        break;
		    case 8: // 8 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-16.3f,0);
		        logo_1.SetVisible(false);
		        edge_7.SetVisible(false);
		        edge_8.SetVisible(true);
		        logo_2.SetVisible(true);
				logo_2.SetAlpha(0.8f);
				candy.SetCadr(7);
		        break;
		    case 9: // 9 ход отменить 1 всасывание
				
		        back_green.transform.localPosition=new Vector3(0,-18.4f,0);
		        edge_8.SetVisible(false);
		        edge_9.SetVisible(true);
				logo_2.SetAlpha(1);
				candy.SetCadr(8);
		        break;
		    case 10: //10 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-21.96f,0);
		        edge_9.SetVisible(false);
		        logo_2.SetVisible(false);
		        edge_10.SetVisible(true);
		        logo_3.SetVisible(true);
				candy.SetCadr(9);
		        break;
		    case 11: // 11 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-23.1f,0);
		        edge_10.SetVisible(false);
		        logo_3.SetVisible(false);
		        edge_11.SetVisible(true);
		        logo_4.SetVisible(true);
				candy.SetCadr(10);
		        break;
		    case 12: // 12 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-25.2f,0);
		        edge_11.SetVisible(false);
		        logo_4.SetVisible(false);
		        edge_12.SetVisible(true);
		        logo_5.SetVisible(true);
		        // The drop appears at step 12, uses frames 1 to 4 of its 5×1 grid on steps 13 to
		        // 16, and is hidden at step 17.
		        drop.SetVisible(true);
				candy.SetCadr(11);
		        break;
		    case 13: // 13 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-27.9f,0);
		        edge_12.SetVisible(false);
		        logo_5.SetVisible(false);
		        edge_13.SetVisible(true);
		        logo_6.SetVisible(true);
				drop.SetCadr(1);
				candy.SetCadr(12);
		        break;
		    case 14: // 14 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-28.5f,0);
		        edge_13.SetVisible(false);
		        logo_6.SetVisible(false);
		        edge_14.SetVisible(true);
		        logo_7.SetVisible(true);
				drop.SetCadr(2);
				// The candy frames run back from 11 to 9 over steps 14 to 16. Step 17 then jumps
				// to frame 13, the last index of the 7×2 grid.
				candy.SetCadr(11);
		        break;
		    case 15: // 15 ход отменить 1 всасывание
		        back_green.transform.localPosition=new Vector3(0,-30.0f,0);
		        edge_14.SetVisible(false);
		        logo_7.SetVisible(false);
		        edge_15.SetVisible(true);
		        logo_8.SetVisible(true);
				drop.SetCadr(3);
				candy.SetCadr(10);
		        break;
		    case 16: // 16 ход отменить 1 всасывание - конфетка повяла
		        back_green.transform.localPosition=new Vector3(0,-32.0f,0);
		        // Step 16 moves edge_15 down to -15.7 instead of swapping frames. It stays visible
		        // until step 17.
		        edge_15.transform.localPosition=new Vector3(0,-15.7f,0.1f);
		        logo_8.SetVisible(false);
		        logo_9.SetVisible(true);
				drop.SetCadr(4);
				candy.SetCadr(9);
		        break;
		    case 17: // конфетка уехала
				// After step 17, the candy and logo_9 remain until step 18 destroys the part root.
				back_green.SetVisible(false);
				edge_15.SetVisible(false);
		        drop.SetVisible(false);
				candy.SetCadr(13);

		        break;
		    case 18:
		        is_fin=true;
		        break;
		    }
			
		}
		if (is_fin) {Destroy(prt4_go.gameObject);prt++;Update();}

		} else {
            
            transform.position=new Vector3(0,0,0);
 			cr_fq=0.3f;
			
			tm=0;
			crf=0;
			
			cr=-1;
			
            prt4_go.localPosition=new Vector3(0,0,0);
            prt_loaded=prt;
			print("loaded multiplication part "+prt);
		}
	}
	/// <summary>
	/// Builds part 4's sprites under a new root at the origin. Every edge, logo, the candy and the
	/// drop start hidden.
	/// </summary>
	void clip_prt4_load () {
		
        prt4_go=new GameObject().transform;
		prt4_go.parent = transform;
		prt4_go.localPosition=new Vector3(0,0,0);
		
		back_green=atlas.create_single(prt4_go,texpack.tu_byname("back_green"));	
		back_green.MulScale(2.0f);
		back_green.SetTexRotation(1);
		// back_green starts visible at z 0.2. Step 1 moves it to its computed height.
		back_green.transform.localPosition=new Vector3(0,0,0.2f);		
		//candy - конфетка
		candy=atlas.create_single(prt4_go,texpack.tu_byname("candy"),new Vector2(7,2),new Vector2(0.5f,0.5f));	
		candy.transform.localPosition=new Vector3(2,1.7f,-0.2f);		
		candy.SetVisible(false);
		//мелкая капелька
		drop=atlas.create_single(prt4_go,texpack.tu_byname("drop"),new Vector2(5,1),new Vector2(0.5f,0.5f));	
		drop.transform.localPosition=new Vector3(4.22f,-5.3f,-0.1f);		
		drop.MulScale(2.0f);
		drop.SetVisible(false);
		// white is loaded with Resources.Load instead of texpack. It is made a full atlas scaled
		// by 16 at z 1, behind everything else in the part. Apart from back_green, it is the only
		// sprite here that starts visible, and no step changes it.
		white=atlas.create(prt4_go, new Vector3(0,0,1),Resources.Load("tex/gui/gui_white") as Texture2D,1);
		white.make_fullatlas();
		white.SetScale(16);		
		edge_1=atlas.create_single(prt4_go,texpack.tu_byname("edge_1"));	
		// edge_1's y uses the same 15/xscl base as back_green's step-1 position. The other edges
		// use fixed y values, from 12.2 down to -14.2.
		edge_1.transform.localPosition=new Vector3(0,15.0f/world.xscl-edge_1.asize.y,0.1f);
		edge_1.MulScale(2.0f);
		edge_1.SetVisible(false);
		
		edge_2=atlas.create_single(prt4_go,texpack.tu_byname("edge_2"));	
		edge_2.transform.localPosition=new Vector3(0,12.2f,0.1f);
		edge_2.MulScale(2.0f);
		edge_2.SetVisible(false);

		edge_3=atlas.create_single(prt4_go,texpack.tu_byname("edge_3"));	
		edge_3.transform.localPosition=new Vector3(0,9.56f,0.1f);
		edge_3.MulScale(2.0f);
		edge_3.SetVisible(false);

		edge_4=atlas.create_single(prt4_go,texpack.tu_byname("edge_4"));	
		edge_4.transform.localPosition=new Vector3(0,8.09f,0.1f);
		edge_4.MulScale(2.0f);
		edge_4.SetVisible(false);

		edge_5=atlas.create_single(prt4_go,texpack.tu_byname("edge_5"));	
		edge_5.transform.localPosition=new Vector3(0,5.66f,0.1f);
		edge_5.MulScale(2.0f);
		edge_5.SetVisible(false);

		edge_6=atlas.create_single(prt4_go,texpack.tu_byname("edge_6"));	
		edge_6.transform.localPosition=new Vector3(0,4.03f,0.1f);
		edge_6.MulScale(2.0f);
		edge_6.SetVisible(false);

		edge_7=atlas.create_single(prt4_go,texpack.tu_byname("edge_7"));	
		edge_7.transform.localPosition=new Vector3(0,2.62f,0.1f);
		edge_7.MulScale(2.0f);
		edge_7.SetVisible(false);

		edge_8=atlas.create_single(prt4_go,texpack.tu_byname("edge_8"));	
		edge_8.transform.localPosition=new Vector3(0,1.08f,0.1f);
		edge_8.MulScale(2.0f);
		edge_8.SetVisible(false);

		edge_9=atlas.create_single(prt4_go,texpack.tu_byname("edge_9"));	
		edge_9.transform.localPosition=new Vector3(0,-0.26f,0.1f);
		edge_9.MulScale(2.0f);
		edge_9.SetVisible(false);

		edge_10=atlas.create_single(prt4_go,texpack.tu_byname("edge_10"));	
		edge_10.transform.localPosition=new Vector3(0,-2.38f,0.1f);
		edge_10.MulScale(2.0f);
		edge_10.SetVisible(false);

		edge_11=atlas.create_single(prt4_go,texpack.tu_byname("edge_11"));	
		edge_11.transform.localPosition=new Vector3(0,-6.1f,0.1f);
		edge_11.MulScale(2.0f);
		edge_11.SetVisible(false);

		edge_12=atlas.create_single(prt4_go,texpack.tu_byname("edge_12"));	
		edge_12.transform.localPosition=new Vector3(0,-7.88f,0.1f);
		edge_12.MulScale(2.0f);
		edge_12.SetVisible(false);

		edge_13=atlas.create_single(prt4_go,texpack.tu_byname("edge_13"));	
		edge_13.transform.localPosition=new Vector3(0,-9.8f,0.1f);
		edge_13.MulScale(2.0f);
		edge_13.SetVisible(false);

		edge_14=atlas.create_single(prt4_go,texpack.tu_byname("edge_14"));	
		edge_14.transform.localPosition=new Vector3(0,-11.9f,0.1f);
		edge_14.MulScale(2.0f);
		edge_14.SetVisible(false);

		edge_15=atlas.create_single(prt4_go,texpack.tu_byname("edge_15"));	
		edge_15.transform.localPosition=new Vector3(0,-13.7f,0.1f);
		edge_15.MulScale(2.0f);
		edge_15.SetVisible(false);

		edge_16=atlas.create_single(prt4_go,texpack.tu_byname("edge_16"));	
		edge_16.transform.localPosition=new Vector3(0,-14.2f,0.1f);
		edge_16.MulScale(2.0f);
		edge_16.SetVisible(false);

		// Only logo_1 and logo_2 get the colorized shader. They are the two logos whose alpha
		// changes, on steps 6 to 9.
		logo_1=atlas.create_single(prt4_go,texpack.tu_byname("elogo_1"));	
		if (is_shader2tex)
			logo_1.SetColorizedShader();
		logo_1.transform.localPosition=new Vector3(0,-0.58f,-0.1f);
		logo_1.MulScale(2.0f);
		logo_1.SetVisible(false);

		logo_2=atlas.create_single(prt4_go,texpack.tu_byname("elogo_2"));	
		if (is_shader2tex)
			logo_2.SetColorizedShader();
		logo_2.transform.localPosition=new Vector3(0,-0.58f,-0.1f);
		logo_2.MulScale(2.0f);
		logo_2.SetVisible(false);

		logo_3=atlas.create_single(prt4_go,texpack.tu_byname("elogo_3"));	
		logo_3.transform.localPosition=new Vector3(0,-0.69f,-0.1f);
		logo_3.MulScale(2.0f);
		logo_3.SetVisible(false);

		logo_4=atlas.create_single(prt4_go,texpack.tu_byname("elogo_4"));	
		logo_4.transform.localPosition=new Vector3(0,-1.40f,-0.1f);
		logo_4.MulScale(2.0f);
		logo_4.SetVisible(false);

		logo_5=atlas.create_single(prt4_go,texpack.tu_byname("elogo_5"));	
		logo_5.transform.localPosition=new Vector3(0,-1.32f,-0.1f);
		logo_5.MulScale(2.0f);
		logo_5.SetVisible(false);

		logo_6=atlas.create_single(prt4_go,texpack.tu_byname("elogo_6"));	
		logo_6.transform.localPosition=new Vector3(0,-1.20f,-0.1f);
		logo_6.MulScale(2.0f);
		logo_6.SetVisible(false);

		// logo_7 to logo_9 are left at their loaded scale, with no MulScale.
		logo_7=atlas.create_single(prt4_go,texpack.tu_byname("elogo_7"));	
		logo_7.transform.localPosition=new Vector3(0,-0.88f,-0.1f);
		logo_7.SetVisible(false);

		logo_8=atlas.create_single(prt4_go,texpack.tu_byname("elogo_8"));	
		logo_8.transform.localPosition=new Vector3(0,-0.76f,-0.1f);
		logo_8.SetVisible(false);
		
		logo_9=atlas.create_single(prt4_go,texpack.tu_byname("elogo_9"));	
		logo_9.transform.localPosition=new Vector3(0,-0.59f,-0.1f);
		logo_9.SetVisible(false);

	}
	#endregion
	#endregion
}
