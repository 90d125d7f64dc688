/*
 * Reads input once per frame and sends it to the game or the menus. Update() turns the first touch
 * or the left mouse button into the shared code ml and a screen position mp_cl, and converts that
 * position to world space in mp. It then offers the press to the GUI and menu handlers in a fixed
 * order and handles Escape or Space by backing out of whichever screen is open. It also controls
 * screen sleep from idle time. The static helpers tcount, tcond and tpos give other code
 * per-finger access to the same input, in the same codes and coordinate spaces.
 */
using UnityEngine;
using System.Xml.Serialization;


public class control : MonoBehaviour {
	public static control w;
	/// <summary>
	/// mp_cl is the raw pixel position; mp is that position in world space; mp0 and mp1 hold
	/// earlier distinct values of mp.
	/// </summary>
	public static Vector2 mp_cl;
	public static Vector2 mp;
	public static Vector2 mp0;
	public static Vector2 mp1;
	/// <summary>
	/// Press state for this frame: 0 none, 1 pressed, 2 held, 3 released. It is cleared at the
	/// start of every Update.
	/// </summary>
	public static int ml;
	public static int ml_use;
	public static float ptch_timer;
	public static bool is_idle;

	public GameObject dbg_dot;
    public GameObject dbg_dot1;
    public GameObject dbg_dot2;

	public Transform mcam;
	public static Camera cam;
	public Transform gui_place;
	
	public float mpg_vel;
	public static Vector2 menu_placeg_pos;
	
	public static bool con_touch=false;
	public static float dbltouch_timer=0.35f;

	public slide_trace slidetrace;

	/// <summary>
	/// Set to 1 to ask for the exit dialog. Update shows the dialog and sets it back to 0.
	/// </summary>
	public static int esc_dialog;
	
	public float t_sleep;
	public bool is_screenfade;
	
	void Start () {
		w=this;
		
		con_touch= (Application.platform==RuntimePlatform.IPhonePlayer)||(Application.platform==RuntimePlatform.Android);

		float cam_size=15;
	    // The orthographic size shrinks as world.g_xscl() grows; the macOS player and editor
	    // override it with a fixed 15.
	    cam_size = 15 / world.g_xscl();

		if ((Application.platform==RuntimePlatform.OSXPlayer)||(Application.platform==RuntimePlatform.OSXEditor)) {
			cam_size=15;
		}
		cam=mcam.camera;
		cam.orthographicSize=cam_size;
		
		mp=new Vector2 (0,0);
		ml=0;
		ptch_timer=0;
		t_sleep=0;
		// Starting as true makes sure the first change, once there is input, sets the sleep
		// timeout.
		is_screenfade=true;
		Screen.sleepTimeout=SleepTimeout.SystemSetting;

	}
	
	void Update () {
		float dlt=Time.deltaTime;
		ml=0;
		ptch_timer+=dlt;
		// While idle, ml stays 0 and no input is read or dispatched.
		if (is_idle) {
			return;
		}

		if (con_touch) {
			if (Input.touchCount!=0) {
				// Only touch 0 drives ml. Moved and Stationary both count as held.
				if (Input.GetTouch(0).phase==TouchPhase.Began) {
					ml=1;
				}else
					if ((Input.GetTouch(0).phase==TouchPhase.Ended)||(Input.GetTouch(0).phase==TouchPhase.Canceled)) {
					ml=3;
				}else
					if ((Input.GetTouch(0).phase==TouchPhase.Moved)||(Input.GetTouch(0).phase==TouchPhase.Stationary)) {
					ml=2; 
				}
				mp_cl=Input.GetTouch(0).position;
			}
		}else{
			if (Input.GetMouseButtonDown(0)) {
				ml=1;
			}else
				if (Input.GetMouseButtonUp(0)) {
				ml=3;
			}else
				if (Input.GetMouseButton(0)) {
				ml=2;
			}
			mp_cl=Input.mousePosition;
		}

		if (ml > 0) {
			t_sleep = 0;
		}
		// Any press resets the idle timer. The frame time is divided by world.game_timescale
		// before it is added.
		t_sleep += dlt/world.game_timescale;
		// After 120 idle units the device may sleep again; while there is input, sleep is turned
		// off.
		bool f_scrfade = t_sleep > 120;
		if (is_screenfade != f_scrfade) {
			is_screenfade = f_scrfade;
			print ("screen fade: "+is_screenfade);
			Screen.sleepTimeout = (is_screenfade ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep);
		}


		// Keeps a short history of distinct positions: mp1 gets the older value and mp0 the newer
		// one. A new press collapses all three to the current position.
		if (mp0!=mp) {
			mp1=mp0;
			mp0=mp;
		}
		mp=camcontrol.mpconvert(mp_cl);
		if (ml==1) {
			mp0=mp;
			mp1=mp;
			ml_use=0;
		}


        // The landing page handler always runs. After it, each handler in the chain runs only if
        // the one before it returned false.
        if (show_landingpage.touch_behaviour()) { }
        if (gbutton.touch_behaviour()) { } else
		if ((menus.is_show==false)&&(world.w.cond==world_cond.play)) {
			// During play with no menu shown, the touch goes to trintakle and to the slide trace.
			// The trace is cleared on a new press and gets one dot per frame while ml_use is 0.
			if (trintakle.w && world.w.is_helpmode==false) {
				trintakle.w.touch_this();
			}		
			if (slidetrace!=null) {
				if (ml_use==0) {
					if (ml>0) {
						if (ml==1) {
							slidetrace.clear();
						}
							
						// The trace dots are in menu coordinates, measured from the centre of the
						// screen.
						slidetrace.ins_dot(curpos2mnupos(mp_cl));
					}
				}
			}	
        }
        else
        {
            if (nfc_startmenu.touch_behaviour()) { } else
            if (room_select.touch_behaviour()) { } else
            if (nfc_options.touch_behaviour()) { } else
            if (level_select.touch_behaviour()) { } else
            if (clip_start.touch_behaviour()) { } else
            if (afterlevel.touch_behaviour()) { }
        }

        // This check runs before the key handling below, so a dialog asked for by Escape appears
        // on the next frame.
        if (esc_dialog == 1)
        {
            BaseFunctions.ShowDialog(world.string4key("dlg_exit_capt"), world.string4key("dlg_exit_text"), world.string4key("bt_ok"), world.string4key("bt_cancel"), delegate_leave);

            esc_dialog = 0;

        }

        bool isKey0 = Input.GetKeyDown(KeyCode.Space);
        bool isKey1 = Input.GetKeyDown(KeyCode.Escape);
		// Escape and Space back out of the first screen found in this order: start menu, room
		// select, options, credits, level select, after-level, help mode, clip start. If none of
		// these is open, the main menu is toggled.
		if (isKey1 || isKey0) {
            if(nfc_startmenu.w)
            {
                // On the start menu, nothing happens while either of these UI states is non-zero.
                if (nfc_startmenu.m_UIMoreGames != 0) { }
                else
                    if (nfc_startmenu.m_UIButtonEvents != 0) {
                }
                else
                {
                    // In the Windows editor, Escape quits right away, and Space on the start menu
                    // does nothing.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        if (isKey1)
                        {
                            print("escape out");

                            Application.Quit();
                        }

                    }
                    else
                    {
                        // Setting esc_dialog only when it is 0 stops a second dialog from being
                        // asked for while one is pending.
                        if (esc_dialog == 0)
                        {
                            print("enter esc dialog");

                            esc_dialog = 1;
                        }
                    }
                }

            }
            else    
			if (room_select.w!=null) {
				if (room_select.w.out_tm==0) {
					menus.button_call(menu_funcs.mf_selroom_back,0);
				}
            }else
			if (nfc_options.w) {
				menus.button_call(menu_funcs.mf_opt_back,0);
			}else
			if (nfc_credits.w) {
				menus.button_call(menu_funcs.mf_credits_back,0);
			}else
			if (level_select.is_show) {
				menus.make_roomselect();
			}else
			if (afterlevel.w) {
				// While the rate-it dialog is open, the key picks choice 2; otherwise it goes back
				// to level select.
				if (dialog.current()==dlg.d_rateit) {
					dialog.w.make_choice(2);
				}else {
					menus.make_levelselect();
				}
			}else
			if (world.w.is_helpmode) {
				help_sym.finish();
			}else
			if (clip_start.w) {
				clip_start.is_finimmed=true;
			}else{
				menus.show_mainmenu(!menus.is_show);
			}
		}
    }
	
	public static void delegate_leave(BaseFunctions.DialogResult result)
    {
		// Only the first button, which is bt_ok, quits.
		if (result == BaseFunctions.DialogResult.firstButton )
		{
			Application.Quit();
		}
    }
	
	/// <summary>
	/// Number of active contacts. With a mouse, any frame that has a left-button down, held or up
	/// event counts as 1.
	/// </summary>
	public static int tcount() {
		int rsp=0;
		if (is_idle) {
			return 0;
		}

		if (con_touch) {
			rsp=Input.touchCount;
		}else{
			if ((Input.GetMouseButtonDown(0))||(Input.GetMouseButtonUp(0))||(Input.GetMouseButton(0))) {
				rsp=1;
			}
		}
		
		return rsp;
	}
	
	/// <summary>
	/// Finger id for touch index tn. It is 0 with a mouse or when tn is out of range.
	/// </summary>
	public static int ttouch(int tn) {
		int rsp=0;
		if (con_touch) {
			if (tn<Input.touchCount) {
				rsp=Input.GetTouch(tn).fingerId;
			}
		}
		return rsp;
	}
	
	/// <summary>
	/// Same codes as ml, but for the touch with finger id tch. If several touches match, the last
	/// one wins. Returns 0 when none matches. With a mouse, tch is ignored.
	/// </summary>
	public static int tcond(int tch) {
		int rsp=0;
		if (is_idle) {
			return 0;
		}

		if (con_touch) {
			int tn=-1;
			for (int q=0;q<Input.touchCount;q++){
				if (Input.GetTouch(q).fingerId==tch) {
					tn=q;
				}
			}
			if (tn>=0) {
				Touch tobj=Input.GetTouch(tn);
				
				if (tobj.phase==TouchPhase.Began) {
					rsp=1;
				}else
				if ((tobj.phase==TouchPhase.Ended)||(tobj.phase==TouchPhase.Canceled)) {
					rsp=3;
				}else
				if ((tobj.phase==TouchPhase.Moved)||(tobj.phase==TouchPhase.Stationary)) {
					rsp=2; 
				}
			}
		}else {
			if (Input.GetMouseButtonDown(0)) {
				rsp=1;
			}else
			if (Input.GetMouseButtonUp(0)) {
				rsp=3;
			}else
			if (Input.GetMouseButton(0)) {
				rsp=2;
			}
		}
		return rsp;
	}
	
	/// <summary>
	/// cmi 0 gives world space through the game camera, cmi 1 gives menu space, and any other value
	/// gives raw pixels. A finger that is not found starts from (0,0) before the conversion.
	/// </summary>
	public static Vector2 tpos(int tch, int cmi) {
		Vector2 rsp=new Vector2(0,0);
		if (con_touch) {
			int tn=-1;
			for (int q=0;q<Input.touchCount;q++){
				if (Input.GetTouch(q).fingerId==tch) {
					tn=q;
				}
			}
			if (tn>=0) {
				Touch tobj=Input.GetTouch(tn);
				rsp=tobj.position;
			}
		}else {
			rsp=Input.mousePosition;
		}
		
		switch (cmi) {
		case 0: rsp=curpos2scrpos(rsp); break;
		case 1: rsp=curpos2mnupos(rsp); break;
		}
		
		return rsp;
	}
	
	public static Vector2 curpos2scrpos (Vector2 mpcl) {
		Camera smcam=camcontrol.gcam;
		Vector3 camtrgp=smcam.transform.position;
		// Pixels per world unit. For example, a 1080-pixel screen height with orthographic size 15
		// gives 36.
		float pkoef=Screen.height/2.0f/smcam.orthographicSize;
		
		// With Screen.width 1920 and 36 px per unit, pixel x 1320 lies 360 px right of centre,
		// which is 10 units, so the result is camera x + 10.
		Vector2 rsp=new Vector2 ((mpcl.x-Screen.width*0.5f)/pkoef+camtrgp.x,
		                         (mpcl.y-Screen.height*0.5f)/pkoef+camtrgp.y);
		return rsp;
	}
	
	public static Vector2 curpos2mnupos (Vector2 mpcl) {
		// Same scale as curpos2scrpos but uses control's own camera and adds no camera offset, so
		// (0,0) is the centre of the screen.
		float pkoef=Screen.height/2.0f/cam.orthographicSize;
		
		Vector2 rsp=new Vector2 ((mpcl.x-Screen.width*0.5f)/pkoef,
		                         (mpcl.y-Screen.height*0.5f)/pkoef);
		return rsp;
	}
}
