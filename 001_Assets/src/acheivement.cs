/*
 * Unlocks platform achievements through Unity's Social API and keeps a local count for each one in
 * PlayerPrefs. acheive turns an ach_n value into a pref key, a required count and a service id. It
 * then adds one to the stored count and reports the achievement once that count reaches the
 * required number. When the local user is not signed in, the request is parked in static fields
 * and acheive is called again from auth_result after a successful sign-in. Instances are on-screen
 * views that fade in, hold while lt is positive, then fade out and destroy themselves. The static
 * event handlers only log service and report results.
 */
using UnityEngine;

public class acheivement : MonoBehaviour {
    /// <summary>
    /// Number of live achievement views; it sets the vertical stacking offset (26 - ach_cnt * 5)
    /// and is decremented in delete.
    /// </summary>
    public static int ach_cnt;
    /// <summary>
    /// Id of the touch currently tracked by touch_behaviour, or -1 when no touch is down.
    /// </summary>
    public static int c_tch;
    public ach_n anm;
    public string aname;
    public int aid;
    public string capt;
    public string desk;
    /// <summary>
    /// Current alpha of the view, kept within 0..1 by Update and applied to both atl and lb.
    /// </summary>
    public float al0;
    public atlas atl;
    public mlabel lb;
    /// <summary>
    /// Seconds left before the fade-out starts; Update subtracts the frame time from it every
    /// frame.
    /// </summary>
    public float lt;
    
    // for auto one login try
    public static bool is_tryacheivement;
    /// <summary>
    /// Only one pending request is kept, so a second call made before sign-in finishes overwrites
    /// the first name.
    /// </summary>
    public static ach_n tryacheivement_nm;
    public static bool is_tryleaderboard;
    public static int tryleaderboard_rm;
    public static int tryleaderboard_scr;
    
    public static acheivement[] achvs = null;
    
    /// <summary>
    /// Returns null on Android builds, when not signed in, and whenever no view is created; the
    /// counting side effects in PlayerPrefs are the real result.
    /// </summary>
    public static acheivement acheive(ach_n _nm) {
        // The check comes before any counting, so these platforms never touch the PlayerPrefs
        // keys.
        if(world.is_android || world.is_andr_nook) {
            return null;
        }
        acheivement ac = null;
        // This call is not counted yet; auth_result calls acheive again with the stored name, and
        // it is counted then.
        if(!Social.localUser.authenticated) {
            tryacheivement_nm = _nm;
            is_tryacheivement = true;
            Social.localUser.Authenticate(auth_result);
            return null;
        }
        bool is_will = false;
        //make achname
        string aname = string.Empty;
        string ach_realname = string.Empty;
        int points = 0;
        int worth = 0;
        // Each case sets the pref key (aname), the number of calls needed (worth) and the id sent
        // to the service (ach_realname).
        switch(_nm) {
        case ach_n.ache_Good_Jelly: aname = "ache_Good_Jelly"; worth = 1; points = 20; ach_realname = "grp.com.norralia.grnjl.mac.Good_Jelly"; break;
        case ach_n.ache_Excellent_Jelly: aname = "ache_Excellent_Jelly"; worth = 1; points = 25; ach_realname = "grp.com.norralia.grnjl.mac.Excellent_Jelly"; break;
        case ach_n.ache_Master_Jelly: aname = "ache_Master_Jelly"; worth = 1; points = 30; ach_realname = "grp.com.norralia.grnjl.mac.Master_Jelly"; break;
        case ach_n.ache_Good_Jelly_drifter: aname = "ache_Good_Jelly_drifter"; worth = 50; points = 20; ach_realname = "grp.com.norralia.grnjl.mac.Good_Jelly_drifter"; break;
        case ach_n.ache_Excellent_Jelly_drifter: aname = "ache_Excellent_Jelly_drifter"; worth = 100; points = 25; ach_realname = "grp.com.norralia.grnjl.mac.Excellent_Jelly_drifter"; break;
        case ach_n.ache_Master_Jelly_drifter: aname = "ache_Master_Jelly_drifter"; worth = 300; points = 30; ach_realname = "grp.com.norralia.grnjl.mac.Master_Jelly_drifter"; break;
        case ach_n.ache_Trampoline_Fan: aname = "ache_Trampoline_Fan"; worth = 50; points = 40; ach_realname = "grp.com.norralia.grnjl.mac.Trampoline_Fan"; break;
        case ach_n.ache_Trampoline_Master: aname = "ache_Trampoline_Master"; worth = 100; points = 45; ach_realname = "grp.com.norralia.grnjl.mac.Trampoline_Master"; break;
        case ach_n.ache_Teleportation_Fan: aname = "ache_Teleportation_Fan"; worth = 100; points = 50; ach_realname = "grp.com.norralia.grnjl.mac.Teleportation_Fan"; break;
        case ach_n.ache_Teleportation_Master: aname = "ache_Teleportation_Master"; worth = 300; points = 55; ach_realname = "grp.com.norralia.grnjl.mac.Teleportation_Master"; break;
        case ach_n.ache_Electroshock_Fan: aname = "ache_Electroshock_Fan"; worth = 50; points = 40; ach_realname = "grp.com.norralia.grnjl.mac.Electroshock_Fan"; break;
        case ach_n.ache_Electroshock_Addict: aname = "ache_Electroshock_Addict"; worth = 100; points = 45; ach_realname = "grp.com.norralia.grnjl.mac.Electroshock_Addict"; break;
        case ach_n.ache_Cakes_Levels: aname = "ache_Cakes_Levels"; worth = 1; points = 70; ach_realname = "grp.com.norralia.grnjl.mac.Cakes_Levels"; break;
        case ach_n.ache_Cakes_Candy_Hunt: aname = "ache_Cakes_Candy_Hunt"; worth = 1; points = 75; ach_realname = "grp.com.norralia.grnjl.mac.Cakes_Candy_Hunt"; break;
        case ach_n.ache_Chocolate_Levels: aname = "ache_Chocolate_Levels"; worth = 1; points = 70; ach_realname = "grp.com.norralia.grnjl.mac.Chocolate_Levels"; break;
        case ach_n.ache_Chocolate_Candy_Hunt: aname = "ache_Chocolate_Candy_Hunt"; worth = 1; points = 80; ach_realname = "grp.com.norralia.grnjl.mac.Chocolate_Candy_Hunt"; break;
        case ach_n.ache_Waffles_Levels: aname = "ache_Waffles_Levels"; worth = 1; points = 70; ach_realname = "grp.com.norralia.grnjl.mac.Waffles_Levels"; break;
        case ach_n.ache_Waffles_Candy_Hunt: aname = "ache_Waffles_Candy_Hunt"; worth = 1; points = 90; ach_realname = "grp.com.norralia.grnjl.mac.Waffles_Candy_Hunt"; break;
        case ach_n.ache_Looser: aname = "ache_Looser"; worth = 50; points = 50; ach_realname = "grp.com.norralia.grnjl.mac.Looser"; break;
        case ach_n.ache_Inveterate_Looser: aname = "ache_Inveterate_Looser"; worth = 100; points = 65; ach_realname = "grp.com.norralia.grnjl.mac.Inveterate_Looser"; break;
        }
        // A nonzero value under aname marks the achievement as already reported, and then the
        // count is left alone.
        int tk = PlayerPrefs.GetInt(aname, 0);
        if(tk == 0) {
            // The count lives under aname + "_cnt". Example: Trampoline_Fan has worth 50, so calls
            // 1 to 49 only log "counted to", and call 50 reports. Entries with worth 1 report on
            // their first call.
            int c = PlayerPrefs.GetInt(aname + "_cnt", 0);
            c++;
            PlayerPrefs.SetInt(aname + "_cnt", c);
            if(c >= worth) {
                is_will = true;
                print("achid: " + ach_realname);
                // Progress 100 marks the achievement as fully complete; ach_result only logs the
                // outcome.
                Social.ReportProgress(ach_realname, 100, ach_result);
                print(aname + " token at " + c);
                // This flag is set whatever the report returns, so a failed report is not sent
                // again from this method.
                PlayerPrefs.SetInt(aname, 1);
            } else {
                print(aname + " counted to " + c);
            }
        }
        if(is_will && !is_will) {
            GameObject o = new GameObject();
            o.name = "view_acheivement";
            o.transform.parent = control.w.gui_place;
            o.transform.localPosition = new Vector3(10, 26 - ach_cnt * 5);
            ac = o.AddComponent<acheivement>();
            ac.anm = _nm;
            ac.achid_by_name(_nm);
            ac.aname = aname;
            ac.init();
            ach_cnt++;
        }
        // Flushes the count and flag changes to disk on every call that gets past the sign-in
        // check.
        PlayerPrefs.Save();
        return ac;
    }

    public static void leaderboard_result(int _rm, int _scr) {
        if (world.is_android || world.is_andr_nook) {
            return;
        }
    }

    /// <summary>
    /// Callback passed to Authenticate. On success it replays the one parked achievement request,
    /// if any.
    /// </summary>
    public static void auth_result(bool success) {
        if(success) {
            Debug.Log("Authent successfully: " + Social.localUser.userName + " id: " + Social.localUser.id + " is_underage: " + Social.localUser.underage);
            // The flag is cleared before the replay, so the replay runs once and does not undo a
            // new request that acheive might park.
            if(is_tryacheivement) { is_tryacheivement = false; acheive(tryacheivement_nm); }
        } else {
            Debug.Log("GC Failed to authent");
        }
    }

    public static void ach_result(bool success) {
        Debug.Log(success ? "Reported acheivement successfully" : "Failed to report acheivement");
    }

    public static void lead_result(bool success) {
        Debug.Log(success ? "Reported score successfully" : "Failed to report score");
    }
    
    /// <summary>
    /// These platform event handlers forward to ach_result or lead_result, so every outcome ends in
    /// the same log lines.
    /// </summary>
    public static void updateAchievementFailedEvent(string param) {
        Debug.Log("updateAchievementFailedEvent: " + param);
        ach_result(false);
    }

    public static void updateAchievementSucceededEvent() {
        ach_result(true);
    }

    public static void submitScoreFailedEvent(string param) {
        Debug.Log("submitScoreFailedEvent: " + param);
        lead_result(false);
    }

    public static void submitScoreSucceededEvent() {
        lead_result(true);
    }

    public static void serviceReadyEvent() {
        Debug.Log("serviceReadyEvent");
    }

    public static void serviceNotReadyEvent(string param) {
        Debug.Log("serviceNotReadyEvent: " + param);
    }

    /// <summary>
    /// Keeps track of one touch. While touches are down and none is tracked, it takes the first
    /// touch if control.tcond reports 1 or 2 for it.
    /// </summary>
    public static bool touch_behaviour() {

        bool active_menu = false;
        Vector2 bound = camcontrol.gcam.transform.position;

        if(control.tcount() != 0) {
            // A touch is already tracked, so new touches are ignored until every finger is lifted.
            if(c_tch >= 0) {
            } else {
                int touch = control.ttouch(0);
                int tc = control.tcond(touch);
                if(tc == 1 || tc == 2) {
                    Vector2 pos = control.tpos(touch, 0);
                    c_tch = touch;
                }
            }
        } else {
            // No touches are down, so tracking resets and the next press can be picked up.
            c_tch = -1;
        }

        return active_menu;
    }

    /// <summary>
    /// Fills in the caption and description text for the view. aid is 0 for every entry.
    /// </summary>
    private void achid_by_name(ach_n _anm) {
        switch(_anm) {
        case ach_n.ache_Good_Jelly: aid = 0; capt = "Good Jelly"; desk = "Collect 50 candies";
            break;
        case ach_n.ache_Excellent_Jelly: aid = 0; capt = "Excellent Jelly"; desk = "Collect 100 candies";
            break;
        case ach_n.ache_Master_Jelly: aid = 0; capt = "Master Jelly"; desk = "Collect 180 candies";
            break;
        case ach_n.ache_Good_Jelly_drifter: aid = 0; capt = "Good Jelly drifter"; desk = "Make 50 hops";
            break;
        case ach_n.ache_Excellent_Jelly_drifter: aid = 0; capt = "Excellent Jelly drifter"; desk = "Make 100 hops";
            break;
        case ach_n.ache_Master_Jelly_drifter: aid = 0; capt = "Master Jelly drifter"; desk = "Make 300 hops";
            break;
        case ach_n.ache_Trampoline_Fan: aid = 0; capt = "Trampoline Fan"; desk = "Jump on the Jelly biscuits 50 times";
            break;
        case ach_n.ache_Trampoline_Master: aid = 0; capt = "Trampoline Master"; desk = "Jump on the Jelly biscuits 100 times";
            break;
        case ach_n.ache_Teleportation_Fan: aid = 0; capt = "Teleportation Fan"; desk = "Pass through 100 donut";
            break;
        case ach_n.ache_Teleportation_Master: aid = 0; capt = "Teleportation Master"; desk = "Pass through 300 donut";
            break;
        case ach_n.ache_Electroshock_Fan: aid = 0; capt = "Electroshock Fan"; desk = "Receive 50 electric shocks";
            break;
        case ach_n.ache_Electroshock_Addict: aid = 0; capt = "Electroshock Addict"; desk = "Receive 100 electric shocks";
            break;
        case ach_n.ache_Cakes_Levels: aid = 0; capt = "Cakes Levels"; desk = "Complete all Cakes levels";
            break;
        case ach_n.ache_Cakes_Candy_Hunt: aid = 0; capt = "Cakes Candy Hunt"; desk = "Collect all candies in all Cakes levels";
            break;
        case ach_n.ache_Chocolate_Levels: aid = 0; capt = "Chocolate Levels"; desk = "Complete all Chocolate levels";
            break;
        case ach_n.ache_Chocolate_Candy_Hunt: aid = 0; capt = "Chocolate Candy Hunt"; desk = "Collect all candies in all Chocolate levels";
            break;
        case ach_n.ache_Waffles_Levels: aid = 0; capt = "Waffles Levels"; desk = "Complete all Waffles levels";
            break;
        case ach_n.ache_Waffles_Candy_Hunt: aid = 0; capt = "Waffles Candy Hunt"; desk = "Collect all candies in all Waffles levels";
            break;
        case ach_n.ache_Looser: aid = 0; capt = "Looser"; desk = "Fall 50 times";
            break;
        case ach_n.ache_Inveterate_Looser: aid = 0; capt = "Inveterate Looser"; desk = "Fall 100 times";
            break;
        }
    }

    private void init() {
    }

    /// <summary>
    /// Decrements ach_cnt first so that later views stack from the freed slot.
    /// </summary>
    private void delete() {
        ach_cnt--;
        Destroy(gameObject);
    }

    /// <summary>
    /// Fades in at 1.8 per second while lt is positive, which takes about 0.56 s from 0 to 1. Once
    /// lt runs out it fades out at 2.4 per second, about 0.42 s from 1 to 0, then deletes the view.
    /// </summary>
    void Update() {
        float dt = Time.deltaTime;
        bool need_delete = false;
        lt -= dt;
        bool flag_new_al0 = false;
        if(lt > 0) {
            if(al0 < 1) {
                al0 += dt * 1.8f;
                if(al0 > 1) { al0 = 1; }
                flag_new_al0 = true;
            }
        } else {
            if(al0 > 0) {
                al0 -= dt * 2.4f;
                if(al0 < 0) {
                    al0 = 0;
                    // Deletion is triggered only on the frame the fade-out crosses zero.
                    need_delete = true;
                }
            }
            flag_new_al0 = true;
        }
        // During the fade-out the alpha is pushed every frame, but during the fade-in only while
        // it is still below 1. The label stays black and only its alpha changes.
        if(flag_new_al0) {
            atl.SetAlpha(al0);
            lb.SetColor(new Color(0, 0, 0, al0));
        }
        if(need_delete) {
            delete();
        }
    }
}
