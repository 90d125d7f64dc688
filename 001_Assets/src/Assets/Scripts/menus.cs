/*
 * Routes every menu button press through one static dispatcher that switches on a menu_funcs
 * value. From there it builds, shows, hides or tears down the pause overlay, the room selection,
 * the level grid and the option screens. All state is static: Awake sets the instance s, and
 * is_show, pause_gb, restart_gb and mgb0..mgb3 are shared by make_mainmenu, show_mainmenu,
 * show_menuplace and hide_menuplace. Each screen builder calls clear_menu first, which drops every
 * button and restores the time scale. show_mainmenu therefore relies on the buttons that
 * make_mainmenu created. Pausing works by holding Time.timeScale at zero while is_show is true.
 */
using UnityEngine;


public class menus: MonoBehaviour
{
  /// <summary>
  /// Set in Awake, so it holds whichever instance woke last.
  /// </summary>
  public static menus s;
  
  public static Vector2 fload_scrollpos = Vector2.zero;
  
  /// <summary>
  /// True while the pause overlay, room selection or level grid is up; show_mainmenu derives
  /// Time.timeScale from it.
  /// </summary>
  public static bool is_show;
  /// <summary>
  /// While true, button_call ignores every press.
  /// </summary>
  public static bool all_off = false;
  
  /// <summary>
  /// Set true only when show_mainmenu opens the overlay; the room and level screens set it false.
  /// </summary>
  public static bool is_breakable;
  
  public static int cmenu;
  public static Rect wnd_rc;
  
  public static string filesave_name;
  public static bool is_loadfromserverbutton = false;
  
  public static int sbc_menu;
  public static string str_wld_x, str_wld_y;
  
  /// <summary>
  /// During play this is the corner pause button; on the level grid the same field holds the back
  /// button.
  /// </summary>
  public static gbutton pause_gb;
  public static gbutton restart_gb;
  
  /// <summary>
  /// The four overlay buttons, made hidden by make_mainmenu; mgb2 is not created in freemium mode,
  /// which is why callers test it before use.
  /// </summary>
  public static gbutton mgb0;
  public static gbutton mgb1;
  public static gbutton mgb2;
  public static gbutton mgb3;
  
  public static gbutton gb_serv;
  
  private static BaseFunctions.ButtonListenerInDialog bn;
  
  void Awake()
  {
    s = this;
    is_show = false;
  }

  /// <summary>
  /// Only the mf_level and mf_dlgbtn cases read tg; every other case ignores it.
  /// </summary>
  public static void button_call(menu_funcs mf,int tg)
  {
    if(all_off) return;
    switch(mf)
    {
      case menu_funcs.mf_main_menu:
        cmf_main_menu();
        break;
      case menu_funcs.mf_restart:
        cmf_restart();
        break;
      case menu_funcs.mf_selectroom:
        make_roomselect();
        break;
      case menu_funcs.mf_selroom_back:
        room_select.clear();
        nfc_startmenu.create();
        break;
      case menu_funcs.mf_skip:
        cmf_skip();
        break;
      case menu_funcs.mf_playroom:
        make_levelselect();
        break;
      case menu_funcs.mf_options:
        if(nfc_startmenu.w != null) nfc_startmenu.clear();
        nfc_options.create();
        break;
      case menu_funcs.mf_exit:
        ButtonEvents.InitExit();
        break;
      case menu_funcs.mf_level:
        cmf_level(tg);
        break;
      case menu_funcs.mf_afterlevel_immed:
        afterlevel.w.is_immediatef = true;
        break;
      case menu_funcs.mf_credits:
        nfc_options.clear();
        nfc_credits.create();
        break;
      case menu_funcs.mf_credits_back:
        nfc_credits.clear();
        nfc_options.create();
        break;
      case menu_funcs.mf_aboutUS:
        ButtonEvents.initAboutUS();
        break;
      case menu_funcs.mf_opt_back:
        nfc_options.clear();
        nfc_startmenu.create();
        break;
      case menu_funcs.mf_opt_loadfromserver:
        cmf_opt_loadfromserver();
        break;
      case menu_funcs.mf_opt_snd_swp:
        cmf_opt_snd_swp();
        break;
      case menu_funcs.mf_opt_mus_swp:
        cmf_opt_mus_swp();
        break;
      case menu_funcs.mf_opt_windowed:
        Screen.fullScreen = !Screen.fullScreen;
        break;
      case menu_funcs.mf_opt_reset:
        cmf_opt_reset();
        break;
      case menu_funcs.mf_hiper_replay:
        cmf_hiper_replay();
        break;
      case menu_funcs.mf_dlgbtn:
        cmf_dlgbtn(tg);
        break;

      // Three outcomes. In freemium, if the last free level of room -1 is completed, it opens the
      // room 0 grid. Otherwise, on a freemium first start, it stores a PlayerPrefs flag so this
      // runs once and loads level 0 of room -1 directly. In every other case it opens room
      // selection.
      case menu_funcs.mf_playgame_shift:
        nfc_startmenu.clear();
        if(world.is_freemium && (info_room.lv_info(-1,world.max_freelevel-1).is_completed))
        {
          world.w.room = 0;
          world.w.room_cselected = 0;
          make_levelselect();
        }
        else if(world.is_freemium && (PlayerPrefs.GetInt("is_freefirststart",0)==0))
        {
          print("play free start");
          PlayerPrefs.SetInt("is_freefirststart",1);
          world.w.room = -1;
          cmf_level(0);
        }
        else
        {
          room_select.create();
        }
        break;

      case menu_funcs.mf_unlock:
        ButtonEvents.InitPurchase();
        break;
        
      case menu_funcs.mf_fbconn:
        nfc_startmenu.w.fbconn();
        break;
      case menu_funcs.mf_fbpostresult:
        print("fb post commented");
        break;
      case menu_funcs.mf_link_g5:
        print("call wwww publisher");
        Application.OpenURL("http://www.publisher.example");
        break;
        
      case menu_funcs.mf_link_dortador:
        print("call wwww studio");
        Application.OpenURL("http://studio.example");
        break;
    }
  }
  
  /// <summary>
  /// Toggles the pause overlay on each press.
  /// </summary>
  static void cmf_main_menu()
  {
    show_mainmenu(!is_show);
  }
  /// <summary>
  /// Help mode ends the helper; otherwise, if a helper file exists, the level is reloaded;
  /// otherwise the overlay closes and a restart is scheduled 0.01 seconds later.
  /// </summary>
  static void cmf_restart()
  {
    if(world.w.is_helpmode)
    {
      help_sym.finish();
    }
    else if(files.is_helper_exist)
    {
      print("load helper");
      files.load_level();
    }
    else
    {
      show_mainmenu(false);
      world.w.make_restart_after(0.01f);
    }
    
  }
  /// <summary>
  /// While the intro clip is playing, a skip only ends the clip. Otherwise the level's results are
  /// overwritten with zero coins, time 999 and zero pts_04 and saved, and the level data is cleaned
  /// before moving on.
  /// </summary>
  static void cmf_skip()
  {
    if(clip_start.w)
    {
      clip_start.is_finimmed = true;
      return;
    }
    
    world.w.coinsn = 0;
    world.w.g_time = 999;
    world.w.pts_04 = 0;
    info_room.save_info();
    files.level_clean();
    
    show_mainmenu(false);
    
    // In freemium, skipping level r1_freelevel of room 0 jumps to the room -1 grid and opens the
    // purchase flow instead of advancing.
    if(world.is_freemium && world.w.room == 0 && world.w.level == world.r1_freelevel)
    {
      print("go try upsell");
      
      clear_menu();
      world.w.room_cselected = -1;
      world.w.room = -1;
      make_levelselect();
      
      ButtonEvents.InitPurchSent();
      return;
    }

    // Advances while the level is below max_level-1, except on the last free level of room -1. For
    // example, with max_freelevel 5, room -1 at level 4 goes to room selection instead.
    if(world.w.level < world.max_level-1 && (world.w.room!=-1 || world.w.level!=(world.max_freelevel-1)))
    {
      world.w.level ++;
      files.load_level();
    }
    else 
    {
      make_roomselect();
      room_select.make_autoshift();
    }
    
  }
  
  
  /// <summary>
  /// The freemium gate sends room 0 levels above r1_freelevel, and any room above 0, back to the
  /// start menu with the purchase flow. Nothing is loaded in that case.
  /// </summary>
  static void cmf_level(int tg)
  {
    if(world.is_freemium && ((world.w.room==0 && tg>world.r1_freelevel) || world.w.room>0))
    {
      print("go upsell");
      
      level_select.hide();
      clear_menu();
      world.w.room_cselected = -1;
      world.w.room = -1;
      nfc_startmenu.create();
      
      ButtonEvents.InitPurchSent();
      return;
    }
    
    if(level_select.is_show && level_select.sh_x<1 && tg==16)
    {
      level_select.sh_gx = 1;
    }
    level_select.hide();
    
    world.w.level = tg;
    // Level 0 of room 0 or below plays the intro clip until clip_start.is_played is set; every
    // other level loads straight away.
    if(tg==0 && world.w.room<1 && !clip_start.is_played)
    {
      print("start staert clipp");
      clip_start.create();
    }
    else files.load_level();
  }
  
  /// <summary>
  /// The server flag is flipped in memory only, not written to PlayerPrefs, and the gb_serv label
  /// is rewritten to match.
  /// </summary>
  static void cmf_opt_loadfromserver()
  {
    files.is_use_ftp = !files.is_use_ftp;
    gb_serv.make_label("Use server: "+((files.is_use_ftp)?"on":"off"));
  }
  
  /// <summary>
  /// Every press also fires the achievement. The new state is persisted as 1 or 0, and the label is
  /// refreshed only while the options checkbox exists.
  /// </summary>
  static void cmf_opt_snd_swp()
  {
    acheivement.acheive(ach_n.ache_Master_Jelly_drifter);
    sounds.snd_on = !sounds.snd_on;    
    PlayerPrefs.SetInt("snd_on",sounds.snd_on?1:0);
    if(nfc_options.opt_snd_check)
    {
      nfc_options.opt_snd_check.make_label(world.string4key("bt_sound")+world.string4key(sounds.snd_on?"bt_on":"bt_off"));      
    }
  }
  static void cmf_opt_mus_swp()
  {
    sounds.mus_on = !sounds.mus_on;
    PlayerPrefs.SetInt("mus_on",sounds.mus_on?1:0);
    // Casts the flag to the snd_bg value 1 or 0 to pick the background track.
    sounds.play_bg((snd_bg)((sounds.mus_on)?1:0),1.0f);
    if(nfc_options.opt_mus_check)
    {
      nfc_options.opt_mus_check.make_label(world.string4key("bt_music")+world.string4key(sounds.mus_on?"bt_on":"bt_off"));    
    }
  }
  /// <summary>
  /// The callback clears room progress only for the first button, but resets room_select.sh_y
  /// whichever button was chosen.
  /// </summary>
  static void cmf_opt_reset()
  {
    BaseFunctions.ShowDialog("Green Jelly", world.string4key("dlg_reset_text"), world.string4key("bt_ok"), world.string4key("bt_cancel"),
      delegate(BaseFunctions.DialogResult result) { 
      if(result== BaseFunctions.DialogResult.firstButton)
      {
        print("game reset");
        info_room.clear_rooms();
      }
      room_select.sh_y = 0;
    });
    
  }
  /// <summary>
  /// Integer-result variant: only a result of 1 clears the rooms and refreshes the galaxy labels.
  /// </summary>
  public static void delegate_reset(int result)
  {
    print("reset game result: "+result);
    if(result== 1)
    {
      print("start reset...");
      info_room.clear_rooms();
      room_select.update_galaxylabels();
      print("reset game ok");
    }
  }
  static void cmf_hiper_replay()
  {
    files.apply_leveldata();
  }
  static void cmf_dlgbtn(int tg)
  {
    dialog.w.make_choice(tg);
  }
  
  /// <summary>
  /// Removes every gbutton, recentres the camera at (0,0,-100), hides the overlay and fader, drops
  /// the after-level screen and room selection, and resets the time scale. As a result, any screen
  /// built on top of it starts unpaused.
  /// </summary>
  public static void clear_menu()
  {
    gbutton.clear_buttons();
    control.w.mcam.position = new Vector3(0,0,-100);
    
    hide_menuplace();
    
    afterlevel.delete();
    
    room_select.clear();

    Time.timeScale = world.game_timescale;    
  }
  /// <summary>
  /// In help mode it builds only one play button at the top left, which restarts. Otherwise it
  /// builds the pause and restart corner buttons plus the four overlay buttons, all hidden until
  /// show_menuplace.
  /// </summary>
  public static void make_mainmenu()
  {
    clear_menu();
    
    float wscl = world.g_wscl();
    Vector2  vs = new Vector2(0,0);
    
    float fgy = 2.2f;
     
    
    if(world.w.is_helpmode)
    {
      pause_gb = gbutton.make_button(bcn_type.play,
                                     menu_funcs.mf_restart,
                                     new Vector2(0,0),control.w.gui_place,true);
      Vector2 size = pause_gb.atl.asize;
      pause_gb.transform.position = new Vector3(-9.6f*world.y2xk+size.x*0.5f,-(15/world.xscl-size.y*0.5f-14*wscl),-30);
      pause_gb.make_uplabel(world.string4key("lb_play"));
      pause_gb.lb_uplabel.transform.localPosition = new Vector3(1,2.2f,-0.1f);
    }
    else
    {
      pause_gb = gbutton.make_button(bcn_type.pause_min,
                                     menu_funcs.mf_main_menu,
                                     new Vector2(0,0),control.w.gui_place,true);
      Vector2 size = pause_gb.atl.asize;
      // The corner offset scales with world.y2xk, world.xscl and wscl, so the button keeps to the
      // top left at any aspect ratio.
      Vector3 pos = new Vector3(-10*world.y2xk+size.x*0.5f+20*wscl,15/world.xscl-size.y*0.5f-16*wscl,-30);
      pause_gb.transform.position = pos;
      
      restart_gb = gbutton.make_button(bcn_type.replay,
                                     menu_funcs.mf_restart,
                                     new Vector2(0,0),control.w.gui_place,true);
      // The restart button sits 1.3 button widths right of pause, at 75% scale, with its glow
      // child destroyed.
      restart_gb.transform.position = pos+new Vector3(size.x*1.3f,0,0);
      restart_gb.atl.MulScale(0.75f);
      
      Destroy(restart_gb.al_glow.gameObject);
      
      mgb0 = gbutton.make_button(bcn_type.play,
                                     menu_funcs.mf_main_menu,
                                     new Vector2(0,0),control.w.gui_place,true);
      mgb0.transform.position = new Vector3(vs.x-fgy*3,-15/world.xscl+4,-30);
      mgb0.make_uplabel(world.string4key("lb_play"));
      mgb0.make_hide();
      
      mgb1 = gbutton.make_button(bcn_type.replay,
                                     menu_funcs.mf_restart,
                                     new Vector2(0,0),control.w.gui_place,true);
      // With fgy 2.2, a paid game places the four buttons at x -6.6, -2.2, 2.2 and 6.6. Freemium
      // has no mgb2, so it uses -6.6, 0 and 6.6.
      mgb1.transform.position = new Vector3(vs.x-(world.is_freemium?0:1)*fgy,-15/world.xscl+4,-30);
      mgb1.make_uplabel(world.string4key("lb_restart"));
      mgb1.make_hide();
      
      if(!world.is_freemium)
      {
        mgb2 = gbutton.make_button(bcn_type.next,
                                       menu_funcs.mf_skip,
                                       new Vector2(0,0),control.w.gui_place,true);
        mgb2.transform.position = new Vector3(vs.x+fgy*1,-15/world.xscl+4,-30);
        mgb2.make_uplabel(world.string4key("lb_skip"));
        mgb2.make_hide();
      }
      
      mgb3 = gbutton.make_button(bcn_type.stats,
                                     menu_funcs.mf_playroom,
                                     new Vector2(0,0),control.w.gui_place,true);
      mgb3.transform.position = new Vector3(vs.x+fgy*3,-15/world.xscl+4,-30);
      mgb3.make_uplabel(world.string4key("lb_levels"));
      mgb3.make_hide();

    }
    
    // Starting hidden means the next mf_main_menu press opens the overlay.
    is_show = false;
    
    sounds.play_bg(snd_bg.smusic_0);
  }
  
  /// <summary>
  /// Resets the current level to 0 and opens room selection as a non-breakable full menu.
  /// </summary>
  public static void make_roomselect()
  {
    files.level_clean();
    clear_menu();
    level_select.hide();

    
    world.w.level = 0;


    

    
    room_select.create();
    
    
    is_show = true;
    is_breakable = false;
  }
  
  public static void make_levelselect()
  {
    files.level_clean();
    clear_menu();
    level_select.show();
    
    // Clears the last-loaded level and room markers and the helper-tried flag, so the next load
    // starts fresh.
    files.lst_lv = -1;
    files.lst_rm = -1;
    files.is_tryhelper_loaded = false;
    
    Texture2D ttx = Resources.Load("Font/font_10_"+world.w.room) as Texture2D;
    
    atlas at; 
    atlas atl_star = null;
    atlas atl_empty = null;
    atlas atl_lock = null;
    atlas atl_extra = null;
    atlas atl_star_particle = null;
    
    int llm = world.max_level;
    int lronm = 0;
    
    // Room -1 shows only max_freelevel levels; room 0 with is_freem_st hides the first four by
    // starting at index 4.
    if(world.w.room==-1) llm = world.max_freelevel;
    if(world.w.room==0 && world.is_freem_st) lronm = 4;
    
    
    for(int i =lronm; i<llm; i++)
    {
      info_level linf = info_room.lv_info(world.w.room,i);
     
      bool is_locked = false;
      // The first shown level is always unlocked; the others need is_opened.
      is_locked = (i==lronm || linf.is_opened)?false:true;
      
      float mapbord = 0.15f;    
      
      // Four columns: x = 0.15 + 0.7*(i%4)*0.5 and y = 0.88 - 0.14*(i/4). For example, i=5 is
      // column 1, row 1, giving x 0.5 and y 0.74.
      Vector2 pos = new Vector2(mapbord+(1-mapbord*2)*(i%4)*.3333333f *1.5f,  0.88f-0.14f*(i/4));
      
      // Locked buttons use style offset 4; unlocked ones take a random offset, added to bcn_type
      // 6.
      int lck_i = (is_locked?4:(int)(UnityEngine.Random.value*4));
      gbutton gb = gbutton.make_button((bcn_type)6+lck_i,
                                       menu_funcs.mf_level,
                                       pos,control.w.gui_place,true);

      gb.gameObject.name = "button_lvl_"+i;
      
      level_select.make_lvl_gbutton(gb,world.w.room,i);
      
      // The cheat flag keeps all buttons active. A paid game disables locked levels. Freemium
      // disables them only in room -1, or in room 0 up to r1_freelevel. Locked buttons elsewhere
      // stay clickable, so cmf_level routes them to the purchase flow.
      if(is_locked && !world.is_cheat_levelopen)
      {
        if(!world.is_freemium || ((world.w.room!=0 || i<=world.r1_freelevel) && world.w.room<=0))
          gb.make_active(false);
      }

      
      
      if(!is_locked)
      {      
        int stc = linf.star_cnt;
        
        // Three slots: filled ones for each earned star, empty ones after. The first of each kind
        // is built from textures, and later ones copy it, so heavy atlas setup happens once per
        // screen.
        for(int i0=0; i0<3; i0++)
        {
          if(i0<stc)
          {
            if(!atl_star)
            {
              atl_star = atlas.create_single(gb.transform,texpack.tu_byname("candy_62x62"),new Vector2(3,1),new Vector2(.5f,.5f));            
              atl_extra = atl_star;
              
              atl_star_particle = atlas.create(gb.transform,new Vector3(0,0,0),Resources.Load("tex/objects/candy_particle") as Texture2D,1);
              atl_star_particle.SetShader(Shader.Find("Added/Additive"));
              atl_star_particle.make_fullatlas();
              atl_star_particle.SetScale(0.24f);
              at = atl_star_particle;
            }
            else
            {
              atl_extra = atlas.copy_from(atl_star);
              at = atlas.copy_from(atl_star_particle);
              
            }
            // Picks frame i0 of the three-frame star sheet, so each slot shows its own candy.
            atl_extra.SetCadr(i0);
            
            at.transform.parent = atl_extra.transform;
            at.transform.localPosition = new Vector3(0,0,0.1f);
            at.gameObject.layer = 0;
            rotator tst = at.gameObject.AddComponent<rotator>();
            tst.rvel = 21;
            tst.svel = 13;
            tst.shei = .22f;
            
          }
          else if(!atl_empty)
          {
            atl_empty = atlas.create_single(gb.transform,texpack.tu_byname("candy_training_60x60"),new Vector2(1,1),new Vector2(.5f,.5f));                        
            atl_extra = atl_empty;
          }
          else
          {
            atl_extra = atlas.copy_from(atl_empty);
          }
          
          atl_extra.transform.parent = gb.transform;
          // Slot x is 1-i0, giving 1, 0 and -1; z decreases with i0, so later slots draw in front.
          atl_extra.transform.localPosition = new Vector3(-1*(i0-1),-0.77f,-0.3f-0.1f*i0);
          atl_extra.gameObject.layer = 0;
        }
        
        
        // Shown numbers are 1-based; with the four hidden room 0 levels, i=4 is labelled 1.
        int slnum = i+1;
        if(world.w.room==0 && world.is_freem_st)  slnum -= 4;
        
        
        mlabel ttx0 = mlabel.create_label(new Vector2(0,0),""+(slnum),0.5f);
        ttx0.SetColor(new Color(0.32549019607843137254901960784314f,0.18431372549019607843137254901961f,0,1));
        ttx0.transform.parent = gb.transform;
        ttx0.transform.localPosition = new Vector3(0,0.50f,-.50f);
        ttx0.transform.localEulerAngles = new Vector3(0,0,0);
        ttx0.gameObject.layer = 0;
        
      }
      else
      {
        // The lock sprite is built once, then copied for each later locked button.
        if(!atl_lock) 
        {
          atl_lock = atlas.create(gb.transform, new Vector3(0,0,0));
          atl_lock.make_unitset(0,texpack.tu_byname("lock"),new Vector2(1,1),new Vector2(0.5f, 0.7743056f));  
          atl_extra = atl_lock;
        }
        else atl_extra = atlas.copy_from(atl_lock);
        
        atl_extra.transform.parent = gb.transform;
        atl_extra.transform.localPosition = new Vector3(0,1.2f,-0.2f);
        
        world.t2accurate(atl_extra.transform);

        atl_extra.gameObject.layer = 0;
      }
      

      // Stores the level index on the button for the mf_level case.
      gb.b_tag = i;
      gb.make_layer(0);
    }

    
    // Back button to room selection, which can be swiped.
    pause_gb = gbutton.make_button(bcn_type.prev,
                                       menu_funcs.mf_selectroom,
                                       new Vector2(0.21f,0.1f),control.w.gui_place,true);
    pause_gb.transform.position = new Vector3(-6.1f*world.y2xk,-15/world.xscl+3,-20);
    pause_gb.make_uplabel(world.string4key("lb_back"));
    pause_gb.is_swipable = true;
    
    is_show = true;
    is_breakable = false;
  }
  public static void make_final_menu()
  {
    afterlevel.create();
  }
  
  
  /// <summary>
  /// Freezing is counted per button. Only the first freeze saves the position and moves the button
  /// off-screen to (-555,-555); unfreeze_buttons restores it when the count returns to 0. Calls
  /// must therefore come in pairs.
  /// </summary>
  public static void freeze_buttons()
  {
    for(int i=0; i<gbutton.oj_cnt; i++)
    {
      gbutton gb = gbutton.buttons[i];
      if(gb)
      {
        if(gb.b_freeze_lvl==0)
        {
          gb.b_frz_pos = gb.transform.position;
          gb.transform.position = new Vector3(-555,-555,0);
        }
        gb.b_freeze_lvl ++;
      }
    }
  }
  
  public static void unfreeze_buttons()
  {
    for(int i=0; i<gbutton.oj_cnt; i++)
    {
      gbutton gb = gbutton.buttons[i];
      if(gb)
      {
        gb.b_freeze_lvl--;
        if(gb.b_freeze_lvl==0)
        {
          gb.transform.position = gb.b_frz_pos;
        }
      }
    }
  }
  
  /// <summary>
  /// Sounds are paused or resumed on every call, even when the visibility does not change.
  /// </summary>
  public static void show_mainmenu(bool vis)
  {
    sounds.pause_snds(vis);
    
    if(vis!=is_show)
    {
      if(vis)  
      {
        is_show = true;
        is_breakable = true;
        

        pause_gb.make_visible(false);
        
        if(restart_gb) restart_gb.make_visible(false);
        
        show_menuplace(1);
      }
      else
      {
        cmenu = 0;
        is_show = false;
        
        
        if(pause_gb)    pause_gb.make_visible(true);   
        if(restart_gb)  restart_gb.make_visible(true);

        hide_menuplace();
      }
    
    }
    // A time scale of zero stops scaled time and physics while any menu is shown.
    Time.timeScale = is_show?0:world.game_timescale;
  }
  
  /// <summary>
  /// Only case 1 shows anything: the four overlay buttons and the fader moved to z 75 behind them.
  /// </summary>
  public static void show_menuplace(int mpn)
  {
    hide_menuplace();
    switch(mpn)
    {
    case 0:
      break;
    case 1:
      mgb0.make_showout();
      mgb1.make_showout();
      if(mgb2) mgb2.make_showout();
      mgb3.make_showout();
      
      world.w.m_fader.localPosition = new Vector3(0,0,0.75f*100f);
      break;
    }
  }
  /// <summary>
  /// Parks the fader far off-screen and resets its colour to half-transparent black.
  /// </summary>
  public static void hide_menuplace()
  {
    if(mgb0) mgb0.make_visible(false);
    if(mgb1) mgb1.make_visible(false);
    if(mgb2) mgb2.make_visible(false);
    if(mgb3) mgb3.make_visible(false);
    
    world.w.m_fader.localPosition = new Vector3(-5555,-5555,-5555);
    world.w.m_fader.renderer.material.color = new Color(0,0,0,.5f);
  }
  /// <summary>
  /// Spawns particles at depth -13.5 and moves them to layer 12.
  /// </summary>
  public static void spark_at(Vector2 _sp)
  {
    particler tst = particler.create(new Vector3(_sp.x,_sp.y,-13.5f),6,28,2.0f);
    tst.prs.gameObject.layer = 12;
  }
}
