/*
 * Shows a level-selection screen made of a tiled background, a fade-in from black and a galaxy_can
 * level ghost, and handles dragging between two horizontal pages. show builds these once and hide
 * tears them down; both check is_show. touch_behaviour turns touch drags into the static scroll
 * offset sh_x and, once released, eases sh_x toward page 0 or page sh_0x. make_lvl_gbutton places
 * a level button from fixed layout tables scaled by the world's aspect values. Update fades the
 * black fader out.
 */
using UnityEngine;


public class level_select : MonoBehaviour {
  public static level_select w;
  public static bool is_show;

  public static atlas al_wall;

  public static int c_tch;
  public static Vector2 ct_pos;
  public static Vector2 ct_pos1, ct_pos2;
  /// <summary>
  /// sh_x is the scroll offset and sh_vel the release flick speed. sh_gx is the page chosen by a
  /// flick: -1 for the first page, 1 for the second, 0 for none. sh_0x is the second page's offset.
  /// </summary>
  public static float sh_x, sh_vel, sh_gx;
  public static float sh_0x = 18.0f;
  /// <summary>
  /// pgs is 1 when a second page exists and 0 when only page 0 does.
  /// </summary>
  public static float pgs;
  public static float in_tm;

  public static void show() {
    if (!is_show) {
      // Page width grows with world.y2xk. The start is the second page (offset 20) from level 10
      // on, or from level 12 for freemium room 0.
      sh_0x = 20.0f * world.y2xk - 2.0f;
      sh_x = (world.w.level < 10)? 0 : 20;
      if (world.w.room == 0 && world.is_freem_st) {
        sh_x = (world.w.level < 12) ? 0 : 20;
      }
      pgs = 1.0f;
      // Room -1 has a single page, so pgs 0 pins the view at 0 and pulls back any drag.
      if (world.w.room == -1) {
        sh_x = 0;
        pgs = 0.0f;
      }
      
      GameObject gmh = new GameObject();
      gmh.name = "level select";
      w = gmh.AddComponent<level_select>();
      gmh.transform.parent = control.w.gui_place;
      gmh.transform.localPosition = new Vector3(0, 0, 0);

      clip_start.is_played = false;
      
      Vector2 pix = new Vector2(8, 1);
      
      al_wall = atlas.create_single(entity.ambience.transform,
          texpack.tu_byname("lvl_sel_back"));
      al_wall.MulScale(1.0f/world.xscl);
      al_wall.SetTile(pix);

      // Starts the fade-in. The fader is placed in front at z 68 and made opaque black, and Update
      // lowers its alpha to 0 over tm_r2l0.
      in_tm = galaxy_can.tm_r2l0;
      world.w.m_fader.localPosition = new Vector3(0,0,68);
      world.w.m_fader.renderer.material.color = new Color(0,0,0,1);
      
      // Builds a level ghost for the selected room only if none exists yet.
      if (galaxy_can.lvl_ghost == null) {
        int rm = world.w.room_cselected;
        GameObject ggl = new GameObject();
        ggl.name = "galaxy_src_" + rm;
        ggl.layer = 8;
        galaxy_can lg = ggl.AddComponent<galaxy_can>();
        lg.g_rm = rm;
        lg.init();
        lg.make_levelghost();
        lg.tm_r2l = 0.01f;
      }

      is_show = true;
      
      sounds.play_bg(snd_bg.smusic_menu, 1.0f);
    }
  }
  
  public static void hide() {
    if (is_show) {
      Destroy(w.gameObject);
      Destroy(al_wall.gameObject);
      if (galaxy_can.lvl_ghost) {
        Destroy(galaxy_can.lvl_ghost.gameObject);
      }
      world.w.m_fader.transform.localPosition =
          new Vector3(-5555, -5555, -5555);
      is_show = false;
    }
  }
  
  /// <summary>
  /// Places a level button from design coordinates: x, y, and a z rotation in degrees. Freemium
  /// room 0 has its own layout for levels 4 to 19; otherwise rooms 0 to 2 share one table.
  /// </summary>
  public static void make_lvl_gbutton(gbutton gb, int rm, int lv) {
    // -555 marks a room and level pair that is not listed. The button is moved only if the scaled
    // x stays above -500.
    Vector3 sp = new Vector3(-555, 0, 0);
    
    float cx = 10;
    float cy = 15;
    float y2x = world.y2xk;
    
    switch (rm) {
     case -1:
      switch (lv) {
       case 0: sp = new Vector3(4.3f, 25.3f, 346); break;
       case 1: sp = new Vector3(9.6f, 21.2f, 9.0f); break;
       case 2: sp = new Vector3(15.2f, 24.3f, 353); break;
       case 3: sp = new Vector3(3.2f, 15.1f, 353); break;
       case 4: sp = new Vector3(10.5f, 12.9f, 7.0f); break;
       case 5: sp = new Vector3(16, 16.5f, 354); break;
      }
      break;
     case 0: case 1: case 2:
      if (rm == 0 && world.is_freem_st) {
        switch (lv) {
         case 4: sp = new Vector3(3.6f, 26.4f, 11.9f); break;
         case 5: sp = new Vector3(9.5f, 22.6f, 353.9f); break;
         case 6: sp = new Vector3(14.9f, 26.2f, 3.3f); break;
         case 7: sp = new Vector3(4.3f, 18.9f, 8.9f); break;
         case 8: sp = new Vector3(15, 18.9f, 353); break;
         case 9: sp = new Vector3(3.4f, 11.8f, 3.9f); break;
         case 10: sp = new Vector3(9.4f, 14.1f, 354); break;
         case 11: sp = new Vector3(16.3f, 12.9f, 9.1f); break;
         case 12: sp = new Vector3(21.2f, 24.8f, 348); break;
         case 13: sp = new Vector3(27.3f, 23.6f, 10); break;
         case 14: sp = new Vector3(35.1f, 25.3f, 354); break;
         case 15: sp = new Vector3(22.1f, 17.3f, 14); break;
         case 16: sp = new Vector3(33.1f, 19.6f, 2.2f); break;
         case 17: sp = new Vector3(23.1f, 9.9f, 354); break;
         case 18: sp = new Vector3(27.8f, 15.5f, 2.1f); break;
         case 19: sp = new Vector3(34f, 13.4f, 3.8f); break;
        }
      } else {
        switch (lv) {
         case 0: sp = new Vector3(3.54f, 26.4f, 12.4f); break;
         case 1: sp = new Vector3(8.9f, 23.27f, 349); break;
         case 2: sp = new Vector3(14.6f, 26.9f, 357); break;
         case 3: sp = new Vector3(3.3f, 19.6f, 352); break;
         case 4: sp = new Vector3(9.5f, 17.2f, 11.9f); break;
         case 5: sp = new Vector3(14.7f, 20.6f, 353.9f); break;
         case 6: sp = new Vector3(2.8f, 12.8f, 3.3f); break;
         case 7: sp = new Vector3(7.9f, 10.6f, 8.9f); break;
         case 8: sp = new Vector3(15.3f, 14.0f, 353); break;
         case 9: sp = new Vector3(19.1f, 23.7f, 3.9f); break;
         case 10: sp = new Vector3(24.3f, 23.5f, 354); break;
         case 11: sp = new Vector3(29.1f, 27, 9.1f); break;
         case 12: sp = new Vector3(35.0f, 25.1f, 348); break;
         case 13: sp = new Vector3(22.5f, 18.1f, 10); break;
         case 14: sp = new Vector3(28.7f, 20.4f, 354); break;
         case 15: sp = new Vector3(34.2f, 19, 14); break;
         case 16: sp = new Vector3(20.8f, 10.33f, 2.2f); break;
         case 17: sp = new Vector3(25.7f, 12.2f, 354); break;
         case 18: sp = new Vector3(30.4f, 14.0f, 2.1f); break;
         case 19: sp = new Vector3(35.3f, 11.6f, 3.8f); break;
        }
      }
    
      break;
    }
    
    // Stretches x about 10 by y2xk and y about 15 by 1/xscl. For example, x 3.54 with y2xk 1.2
    // gives (3.54-10)*1.2+10 = 2.248.
    sp.x = (sp.x - cx) * y2x + cx;
    sp.y = (sp.y - cy) / world.xscl + cy;
    
    if (sp.x > -500) {
      gb.transform.localPosition = new Vector3(sp.x, sp.y, -10);
      gb.transform.eulerAngles = new Vector3(0, 0, sp.z);
    }
  }
  
  /// <summary>
  /// Returns true while any touch is down. With no touch, it eases sh_x toward a page and returns
  /// false.
  /// </summary>
  public static bool touch_behaviour () {
    if (!is_show)
      return false;
    
    bool ret = false;
    
    // Touch positions are taken relative to the camera, so camera motion is not read as a drag.
    Vector2 pg_base = camcontrol.gcam.transform.position;
    if (control.tcount() != 0) {
      if (c_tch >= 0) {
        Vector2 cp = control.mp - pg_base;
        float cdx = ct_pos.x - cp.x;
        // Past either page the drag moves only 30% as far, and sh_x is clamped half a page beyond
        // each end. For example, sh_0x 22 with pgs 1 gives a range of -11 to 33.
        if (sh_x < 0 || sh_x > sh_0x * pgs)
          cdx *= 0.3f;
        sh_x += cdx;
        if (sh_x < -sh_0x * 0.5f)
          sh_x = -sh_0x * 0.5f;
        if (sh_x > sh_0x * (pgs + 0.5f))
          sh_x = sh_0x * (pgs + 0.5f);
        
        // Keeps three recent positions; the flick speed uses the two older ones.
        ct_pos2 = ct_pos1;
        ct_pos1 = ct_pos;
        ct_pos = cp;
        
        // A fast final step picks the page. Moving left by 1 unit gives sh_vel 0.8, which is above
        // 0.6 and picks page 1. A slower step leaves sh_gx unchanged.
        if (control.tcond(c_tch) == 3) {
          sh_vel = (ct_pos2.x - ct_pos1.x) * 0.8f;
          
          if (sh_vel < -0.6f)
            sh_gx = -1.0f;
          else if (sh_vel > 0.6f)
            sh_gx = 1.0f;
        }
        
      } else {
        // Tracking starts only when tcond is 1 or 2. All three history points are seeded so the
        // first move has no jump.
        int tch = control.ttouch(0);
        int tc = control.tcond(tch);
        if (tc == 1 || tc == 2) {
          Vector2 cp = control.tpos(tch, 0);
          c_tch = tch;
          ct_pos = cp - pg_base;
          ct_pos1 = ct_pos;
          ct_pos2 = ct_pos1;
        }
      }
      ret = true;
    } else {
      // Each call halves the distance to the chosen page. Toward sh_0x 22 from 14, sh_x goes 18,
      // 20, 21, 21.5, and sh_gx clears once it is within 1. The view moves toward 0 when pgs is 0,
      // sh_gx is -1, or it rests below half a page.
      c_tch = -1;
      
      if (pgs == 1 &&
          (sh_gx == 1 ||
            (sh_gx == 0 && sh_x >= sh_0x * 0.5f && sh_x != sh_0x))) {
        sh_x = sh_0x - (sh_0x - sh_x) * 0.5f;
        if (sh_x > sh_0x - 1)
          sh_gx = 0;
      } else if (pgs == 0 || sh_gx == -1 ||
          (sh_gx == 0 && sh_x != 0 && sh_x < sh_0x * 0.5f)) {
        sh_x *= 0.5f;
        if (sh_x < 1)
          sh_gx = 0;
      }
    }
    
    return ret;
  }
  
  void Update () {
    float dt = Time.deltaTime;
    
    // Fades the black fader from opaque to clear over tm_r2l0 seconds, then moves it out of view.
    if (in_tm > 0) {
      in_tm -= dt;
      if (in_tm <= 0) {
        in_tm = 0;
        world.w.m_fader.transform.localPosition =
            new Vector3(-5555, -5555, -5555);
      }
      float k = in_tm / galaxy_can.tm_r2l0;
      world.w.m_fader.renderer.material.color = new Color(0, 0, 0, k);
    }
  }
}
