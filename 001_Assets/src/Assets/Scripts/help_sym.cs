/*
 * Plays a scripted demonstration in which an on-screen finger moves between level objects, presses
 * and releases, and then restarts the level. Appear builds the single instance w and loads a
 * command list from sym_by_level. Each Update moves the finger from the previous point toward the
 * current command's target over that command's time, then loads the next command. The static mp,
 * mp0, mp1 and ml publish the finger's position history and press state for other code to read.
 * When the list runs out, finish schedules a restart and starts a fade that Update applies over
 * tm_off seconds.
 */
using UnityEngine;


public class help_sym : MonoBehaviour {
  /// <summary>
  /// Current finger position, written on each active Update. mp0 holds the previous differing value
  /// and mp1 the one before that.
  /// </summary>
  public static Vector2 mp;
  public static Vector2 mp0, mp1;
  /// <summary>
  /// Finger press state stepped by Update: 0 and 3 on the release side, 1 and 2 on the press side.
  /// ml_use is reset to 0 whenever ml becomes 1.
  /// </summary>
  public static int ml, ml_use;

  public static bool is_exist;
  public static help_sym w;

  public sprite tl_spr;
  public mlabel tl_mlab;

  public Transform sp_finger;

  public bool is_active;
  /// <summary>
  /// Command script from sym_by_level. c_cmnd is the index being played and starts at -1, so the
  /// first Update loads index 0.
  /// </summary>
  symc[] cmnds;
  public int c_cmnd;
  /// <summary>
  /// c_tm is the current move's duration and c_dt the time spent in it so far.
  /// </summary>
  public float c_tm, c_dt;
  /// <summary>
  /// Start point of the current move. It is also the base for fp when the command's fo is -1.
  /// </summary>
  public Vector2 c_spos;
  public int c_fobj;
  public Vector2 c_fpos;
  public int ptn_ml;

  /// <summary>
  /// Remaining fade time. A value of 0 means no fade is running, and finish relies on this so it
  /// starts only once.
  /// </summary>
  public float tm0;

  public atlas ju_teach;
  /// <summary>
  /// Slide offset of the ju_teach sprite, counted up from -5 to 0.
  /// </summary>
  public float ju_comt;
  public float ju_animt;

  public static float tm_off = 0.7f;

  public static void Appear() {
    if (!is_exist) {
      GameObject gmh = Instantiate(Resources.Load("objs/help_sym")) as GameObject;
      gmh.transform.parent = entity.scene.transform;
      gmh.transform.position = new Vector3(-110, -110, 0);
      w = gmh.GetComponent<help_sym>();

      w.ptn_ml = 0;

      atlas ag = atlas.create_single(w.transform, texpack.tu_byname("pointer"));
      ag.SetColorizedShader();
      w.sp_finger = ag.transform;
      Vector3 sc = w.sp_finger.localScale;
      // Offsets the pointer sprite right by 0.7 and down by 0.62 of its own scale from the
      // helper's origin.
      w.sp_finger.localPosition = new Vector2(sc.x*0.7f, -sc.y*0.62f);

      w.is_active = true;
      // With c_cmnd at -1 and c_tm and c_dt both 0, the first Update skips interpolation and loads
      // command 0 at once.
      w.c_cmnd = -1;
      w.cmnds = sym_by_level();
      w.c_tm = 0;
      w.c_dt = 0;

      w.tm0 = 0.0f;

      mp = new Vector2(-110, -110);
      ml = 0;

      // ju_teach is a 1x4 frame atlas animated in Update. Its x is 17.7 minus ju_comt, so ju_comt
      // of -5 starts it at 22.7.
      w.ju_teach = atlas.create_single(entity.amb_onlevel.transform,
          texpack.tu_byname("tips_char_atl"), new Vector2(1, 4), new Vector2(0.5f, 0.5f));
      w.ju_teach.SetColorizedShader();
      w.ju_teach.transform.localPosition = new Vector3(0, 0, -0.3f);
      w.ju_comt = -5.0f;
      w.ju_animt = 0.0f;

      is_exist = true;
    }
  }
  public static void Disappear() {
    if (is_exist) {
      Destroy(w.gameObject);
      w = null;
      is_exist = false;
    }
  }
  
  void Update () {
    // Only the registered instance runs, so any other copy of this component does nothing.
    if (w != this) return;
    float qdt = Time.deltaTime;
    
    // The fade runs before the is_active check, so it continues after the script ends. Alpha goes
    // from 1 to 0 over tm_off; for example, 0.35 s left gives 0.5.
    if (tm0 > 0) {
      tm0 -= qdt;
      if (tm0 < 0)
        tm0 = 0;
      
      float aa = tm0 / tm_off;
      foreach (Material mc in world.wall_helper.renderer.materials) {
        mc.color = new Color(1, 1, 1, aa);
      }
      entity.make_global_a(aa);
      
      sp_finger.renderer.material.color = new Color(1, 1, 1, aa);
    }
    
    if (!is_active)
      return;
    
    // The target is fp added to entity.objs[fo]'s position, or to the move's start point when fo
    // is -1. A command with fo -1 and fp (0,0) is a pause in place.
    Vector2 cdpos = c_fpos;
    if (c_fobj > -1) {
      entity ee = entity.objs[c_fobj];
      cdpos += (Vector2)ee.transform.position;
    } else {
      cdpos += c_spos;
    }
    
    // Linear move from c_spos to the target. For example, c_tm 0.5 and c_dt 0.25 puts the finger
    // halfway. A zero c_tm goes straight to the else branch.
    if (c_dt < c_tm) {
      float mf =  c_dt / c_tm;
      Vector2 cmp = (c_spos * (1 - mf)) + (cdpos * mf);
      transform.position = new Vector3(cmp.x, cmp.y, -35);
      c_dt += qdt;
    } else {
      transform.position = new Vector3(cdpos.x, cdpos.y, -35);
      c_cmnd ++;
      // After the last command the script stops and finish is called, but the rest of this frame
      // still runs.
      if (c_cmnd == cmnds.Length) {
        is_active = false;
        finish();
      } else {
        c_dt = 0;
        // The next command starts where this one ended, so fo -1 offsets chain from point to
        // point.
        c_spos = cdpos;
        c_tm = cmnds[c_cmnd].tm;
        c_fobj = cmnds[c_cmnd].fo;
        c_fpos = cmnds[c_cmnd].fp;
        ptn_ml = cmnds[c_cmnd].ml;
      }
    }
    
    if (mp0 != mp) {
      mp1 = mp0;
      mp0 = mp;
    }
    mp = (Vector2)transform.position;
    
    float ang = 24;
    // Each change of ptn_ml takes two frames. Pressing goes to ml 1 (tilt 9.6°) and then 2 (24°);
    // releasing goes to 3 (14.4°) and then 0 (0°).
    if (ptn_ml == 1 && ml != 2) {
      if (ml != 1) {
        ml = 1;
        sp_finger.localEulerAngles = new Vector3(0, 0, ang * 0.4f);
        ml_use = 0;
      } else {
        ml = 2;
        sp_finger.localEulerAngles = new Vector3(0, 0, ang);
      }
    } else if (ptn_ml == 0 && ml != 0) {
      if (ml != 3) {
        ml = 3;
        sp_finger.localEulerAngles = new Vector3(0, 0, ang * 0.6f);
      } else {
        ml = 0;
        sp_finger.localEulerAngles = new Vector3(0, 0, 0);
      }
    }

    // Slides at 6.2 units per second, so -5 reaches 0 in about 0.8 s.
    if (ju_comt < 0) {
      ju_comt += qdt * 6.2f;
      if (ju_comt > 0)
        ju_comt = 0;
      ju_teach.transform.localPosition = new Vector3(17.7f - ju_comt, 1.8f, -0.3f);
    }
    ju_animt += qdt;
    if (ju_animt > 1.6f)
      ju_animt = 0;
    // Frames 0 to 3 play at 0.12 s each during the first 0.48 s of every 1.6 s cycle. The rest of
    // the cycle holds frame 0.
    int cadr = (int)(ju_animt / 0.12f);
    if (cadr > 3)
      cadr = 0;
    ju_teach.SetCadr(cadr);

    trintakle.w.touch_this();
  }

  /// <summary>
  /// Acts only while no fade is pending: it schedules the restart after tm_off and starts the fade
  /// that Update applies.
  /// </summary>
  public static void finish () {
    if (w.tm0 == 0) {
      print("finish helper");
      world.w.make_restart_after(tm_off);
      w.tm0 = tm_off;
    }
  }

  /// <summary>
  /// Turns the world's room and level into a command list. Room -1 is first mapped through
  /// world.freemium_rl, and a mapped pair still at room -1, level 2 is treated as room 2, level 8.
  /// </summary>
  static symc[] sym_by_level() {
    int lvl = world.w.level;
    int rm = world.w.room;
    if (rm == -1) {
      Vector2 vv = world.freemium_rl(lvl);
      rm = (int)vv.x;
      lvl = (int)vv.y;
    }
    if (rm == -1 && lvl == 2) {
      rm = 2;
      lvl = 8;
    }
    
    print("cs symhelp rm: " + rm + "     lvl: " + lvl);
    
    // Fallback for unmatched pairs: a single 10 s pause in place, after which finish runs.
    symc[] sc = {
        new symc(10, -1, new Vector2(0, 0), 0)
      };
    
    // Scripts exist for room 0 levels 0, 1 and 3, and room 2 levels 0 and 8. Each opens with a
    // zero-time jump to objs[0] offset by (-4,-2). Each ends with a 0.001 s jump 17 units right,
    // followed by a wait.
    switch (rm) {
     case 0:
      switch (lvl) {
       case 0 :
        sc = new symc[] {
            new symc(0, 0, new Vector2(-4, -2), 0),
            new symc(0.2f, -1, new Vector2(0, 0), 0),
            new symc(0.5f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.8f, 3, new Vector2(0, 0), 1),
              new symc(0.2f, 3, new Vector2(0, 0), 1),
            new symc(0.5f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.8f, 2, new Vector2(0, 0), 1),
              new symc(0.2f, 2, new Vector2(0, 0), 1),
            new symc(0.5f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.8f, 4, new Vector2(0, 0), 1),
              new symc(0.2f, 4, new Vector2(0, 0), 1),
            new symc(0.5f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.8f, 1, new Vector2(0, 0), 1),
              new symc(0.2f, 1, new Vector2(0, 0), 1),
            new symc(0.5f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
            
            new symc(1.2f, 5, new Vector2(0, 4), 1),
            
            new symc(0.001f, -1, new Vector2(17, -2), 0),
            new symc(0.6f, -1, new Vector2(0, 0), 0),
          };
        break;
      case 1 :
        sc = new symc[] {
            new symc(0, 0, new Vector2(-4, -2), 0),
            new symc(0.2f, -1, new Vector2(0, 0), 0),
            new symc(0.4f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.7f, 3, new Vector2(0, 0), 1),
            new symc(0.4f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.7f, 1, new Vector2(0, 0), 1),
            new symc(0.4f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),

            new symc(0.9f, -1, new Vector2(0, -8.3f), 1),

            new symc(0.6f, -1, new Vector2(0, 0), 1),
            new symc(0.3f, -1, new Vector2(0, 0), 0),
            new symc(1.2f, -1, new Vector2(1, 9), 0),

            new symc(1.2f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(1.2f, 2, new Vector2(0, -11), 1),
            
            new symc(0.6f, -1, new Vector2(0, 0), 1),
        
            new symc(0.001f, -1, new Vector2(17, -2), 0),
            new symc(0.7f, -1, new Vector2(0, 0), 0),
          };
        break;
       case 3:
        sc = new symc[] {
            new symc(0, 0, new Vector2(-4, -2), 0),
            new symc(0.2f, -1, new Vector2(0, 0), 0),
            new symc(0.4f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.8f, 1, new Vector2(0, 0), 1),
        
            new symc(1.3f, -1, new Vector2(-4,-1.2f), 0),

            new symc(0.6f, -1, new Vector2(0, 0), 0),
            new symc(0.2f, -1, new Vector2(0, 0), 1),
        
            new symc(0.8f, -1, new Vector2(7, 0), 1),
            new symc(0.2f, -1, new Vector2(0, 0), 0),
        
            new symc(0.001f, -1, new Vector2(17, 0), 0),
            new symc(2.9f, -1, new Vector2(0, 0), 0),
          };
        break;
      }
      break;
     case 2:
      switch (lvl) {
       case 0:
        sc = new symc[] {
            new symc(0, 0, new Vector2(-4, -2), 0),
            new symc(0.3f, -1, new Vector2(0, 0), 0),
            new symc(0.4f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.8f, 1, new Vector2(0, 0), 1),

            new symc(0.5f, -1, new Vector2(0.8f, -1.4f), 0),

            new symc(0.4f, 0, new Vector2(0, 0), 0),
              
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.9f, 1, new Vector2(1.8f, -10), 1),
              new symc(1.2f, -1, new Vector2(0, 0), 1),
        
            new symc(0.2f, -1, new Vector2(0, 0), 0),

            new symc(0.001f, -1, new Vector2(17, 0), 0),
            new symc(9, -1, new Vector2(0, 0), 0)
          };
          
        break;
       case 8:
        sc = new symc[] {
            new symc(0, 0, new Vector2(-4, -2), 0),
            new symc(0.3f, -1, new Vector2(0, 0), 0),
            new symc(0.4f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(1, 1, new Vector2(0, 0), 1),
            new symc(0.5f, -1, new Vector2(0.8f, -1.4f), 0),
              new symc(0.5f, 0, new Vector2(0, 0), 0),
              new symc(0.12f, 0, new Vector2(0, 0), 1),
              new symc(0.9f, 1, new Vector2(0.9f, -10), 1),
              new symc(0.5f, -1, new Vector2(0, 0), 1),
        
            new symc(0.2f, -1, new Vector2(0, 0), 0),

            new symc(0.001f, -1, new Vector2(17, 0), 0),
            new symc(6, -1, new Vector2(0, 0), 0)
          };
        break;
      }
      break;
    }
    
    return sc;
  }
  
  /// <summary>
  /// One script step. tm is the seconds to reach the target; fo is an index into entity.objs, or -1
  /// for an offset from the previous point. fp is the offset, and ml is 1 to hold the finger
  /// pressed or 0 to release it.
  /// </summary>
  public class symc {
    public float tm;
    public int fo;
    public Vector2 fp;
    public int ml;
    public symc (float tm0, int fo0, Vector2 fp0, int ml0) {
      tm = tm0;
      fo = fo0;
      fp = fp0;
      ml = ml0;
    }
  }
}
