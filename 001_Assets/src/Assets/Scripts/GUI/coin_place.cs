/*
 * Shows a row of collectible-coin icons in the GUI and lights them up as coins are collected.
 * create() destroys any earlier row, builds a new GameObject under control.w.gui_place and stores
 * the single instance in w, which every static call checks before doing anything. init() builds
 * the sprites, and ad_coin() and clear_coins() switch coins between a dim state and a lit, glowing
 * state. Update() plays a blink animation over each coin whose glow is showing.
 */
using UnityEngine;

public class coin_place : MonoBehaviour {
	public static coin_place w;
	public atlas al_place;
	public atlas[] al_coins;
    public atlas[] al_coin_glows;
    public atlas[] al_coin_blinks;
    /// <summary>
    /// Blink timer for each coin, in seconds; a negative value is a pause before the next blink.
    /// </summary>
    public float[] al_coin_blk_tm;
	
	public mlabel lb_ccnt;
    public Vector2 coin_sz;
    /// <summary>
    /// cs_cnt is the number of coin slots; ac_cnt is how many have been collected since the last
    /// clear.
    /// </summary>
    public int cs_cnt;
	public int ac_cnt;
    public float ctm;
    public atlas al_her;


    public mlabel lb_wth;

	
	public static void create(int cnm) {
		// Only one row exists at a time, so an earlier one is destroyed first.
		delete();
		GameObject go=new GameObject ();
        go.name = "coin_place";
        go.transform.parent = control.w.gui_place;
        go.transform.position = new Vector3(10, 15 / world.xscl, -10f);
        go.layer = 12;

        w = go.AddComponent<coin_place>();

        // cs_cnt must be set before init(), because init sizes every per-coin array from it.
        w.cs_cnt = cnm;
		w.init();
	}
	
	public static void delete() {
		if (w) {
			Destroy(w.gameObject);
        }
    }

    private void init()
    {
        int fsnum = 0;

        al_place = null;


        al_coins = new atlas[cs_cnt];
        al_coin_glows = new atlas[cs_cnt];
        al_coin_blinks = new atlas[cs_cnt];
        al_coin_blk_tm = new float[cs_cnt];
        float wscl = world.g_wscl();

        // Right-hand anchor of the row; it grows with world.y2xk above 1 and with the world scale.
        float cpl_x = -5 * wscl * 2.2f + (world.y2xk-1)*10;
        float cpl_y = -7 * wscl * 2.2f;

        for (int q = 0; q < cs_cnt; q++)  {
            // Only coin 0 is built from textures and given its shaders; later coins are copies of
            // coin 0 and its glow and blink sprites.
            if (q == 0)
            {
                al_coins[0] = atlas.create_single(transform, texpack.tu_byname("candy_80x80"), new Vector2(3, 1), new Vector2(0.5f, 0.5f));
                al_coins[0].SetColorizedShader();
                coin_sz = al_coins[0].asize;

                al_coin_glows[0] = atlas.create(transform, new Vector3(0, 0, 0.1f), Resources.Load("tex/objects/candy_particle") as Texture2D, 1);
                al_coin_glows[0].SetShader(Shader.Find("Added/Additive"));
                al_coin_glows[0].make_fullatlas();
                al_coin_glows[0].SetScale(1f / 4);

                al_coin_blinks[0] = atlas.create(transform, new Vector3(0, 0, -0.1f), Resources.Load("tex/objects/candy_over_gloss") as Texture2D, 1);
                al_coin_blinks[0].make_atlasset(0, new Vector2(0, 170), new Vector2(170, 170), new Vector2(3, 3), new Vector2(85, 85));
                al_coin_blinks[0].SetShader(Shader.Find("Added/Additive"));
                al_coin_blinks[0].SetScale(0.235f);
            }
            else
            {
                al_coins[q] = atlas.copy_from(al_coins[0]);
                al_coin_glows[q] = atlas.copy_from(al_coin_glows[0]);
                al_coin_blinks[q] = atlas.copy_from(al_coin_blinks[0]);
            }
            // Coin q shows frame q of the 3x1 candy sheet.
            al_coins[q].SetCadr(q);

         
            // Coins run right to left from the anchor. With coin_sz.x = 2 and fsnum = 0, coin 0 is
            // centred at cpl_x - 1 and coin 2 at cpl_x - 5.
            al_coins[q].transform.localPosition = new Vector3(cpl_x - coin_sz.x * (0.5f + fsnum + q), cpl_y - coin_sz.y * 0.5f, -0.1f);
            // Alpha 0.3 marks a coin that has not been collected yet.
            al_coins[q].SetColor(new Color(1, 1, 1, 0.3f));

            al_coin_glows[q].transform.parent = al_coins[q].transform;
            al_coin_glows[q].transform.localPosition = new Vector3(0, 0, 0.1f);
            al_coin_glows[q].SetVisible(false);
            rotator rr = al_coin_glows[q].gameObject.AddComponent<rotator>();
            rr.rvel = 21;
            rr.svel = 13;
            rr.shei = 0.22f; ;


            al_coin_blinks[q].transform.parent = al_coins[q].transform;
            al_coin_blinks[q].transform.localPosition = new Vector3(0, 0, -0.1f);
            al_coin_blinks[q].SetVisible(false);
        }

        lb_wth = null;

	}
	
	
	/// <summary>
	/// Returns where coin ci sits in world space, computed from the game camera position with the
	/// same layout terms as init(); returns (0,0) when there is no row.
	/// </summary>
	public static Vector2 place4(int ci) {
		Vector2 p=new Vector2 (0,0);
		if (!w) { return p; }

        float wscl = world.g_wscl();
        Vector2 scam_pos = (Vector2)camcontrol.gcam.transform.position + new Vector2(10, 15 / world.xscl);
        p = scam_pos + new Vector2(-w.coin_sz.x * (0.5f + 1.0f * ci) - 5 * wscl + (world.y2xk-1) * 10 * world.y2xk, -w.coin_sz.y * 0.5f - 7 * wscl);


        return p;
	}
	
	
	/// <summary>
	/// Lights every coin whose index is below the new ac_cnt. For example, the second call lights
	/// coins 0 and 1. Calls past cs_cnt light nothing new.
	/// </summary>
	public static void ad_coin() {
		if (w) {
			w.ac_cnt++;
			for (int q=0;q<w.cs_cnt;q++) {
				if (q<w.ac_cnt) {
					w.al_coins[q].SetColor(new Color(1,1,1,1));
                    w.al_coin_glows[q].SetVisible(true);
                }
			}
		}
	}

    /// <summary>
    /// Puts every coin back to the dim state and hides its glow and blink sprites.
    /// </summary>
    public static void clear_coins()
    {
        if(w){
            w.ac_cnt = 0;
            for (int q = 0; q < w.cs_cnt; q++)
            { 
                w.al_coins[q].SetColor(new Color(1, 1, 1, 0.3f));
                w.al_coin_glows[q].SetVisible(false);
                w.al_coin_blinks[q].SetVisible(false);
            }
        }
    }

    public static void ad_trash()
    {
        // Changes the label only when one has been assigned.
        if (w && w.lb_wth != null)
        {
            w.lb_wth.SetText(string.Empty);
        }
    }

    // Update is called once per frame
    void Update() {
        float dlt = Time.deltaTime;


        for (int q = 0; q < cs_cnt; q++)
        {
            if (al_coin_glows[q].visible)
            {
                // Each coin gets its own random speed factor between 0.8 and 1.1, so the coins do
                // not blink in step.
                al_coin_blk_tm[q] += dlt * (0.8f + Random.value * 0.3f);
                if (al_coin_blk_tm[q] > 3)
                {
                    // Past 3 seconds the timer restarts somewhere between -2 and 0, which adds a
                    // random pause.
                    al_coin_blk_tm[q] = -Random.value * 2;
                }

                // One blink frame every 0.1 s. For example, a timer of 0.45 gives frame 4.
                int bpl_cd = (int)(al_coin_blk_tm[q] / 0.1f);


                // Frame 9 stands for "no blink": it covers negative timers and timers of 1.0 s or
                // more, and it hides the blink sprite. Only the first 0.9 s of each cycle shows
                // frames 0 to 8 of the 3x3 set.
                if (bpl_cd < 0 || bpl_cd > 9) { bpl_cd = 9; }
                if (al_coin_blinks[q].cadr_i != bpl_cd)
                {
                    al_coin_blinks[q].SetCadr(bpl_cd);
                    al_coin_blinks[q].SetVisible(bpl_cd != 9);

                }
            }
        }
    }
}
