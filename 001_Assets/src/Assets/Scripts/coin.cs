/*
 * Runs a collectible that may wobble around its anchor ps, either sliding out and back or circling
 * it. When trintakle.w is available and comes within 1.4 units, take() passes the object to
 * trintakle.w, bumps world.w.coinsn and starts a 0.6 s flight toward a slot from coin_place. When
 * that flight ends it adds the coin and deletes itself. A non-zero lifetime adds a countdown ring
 * mesh, and the object expires once the timer runs out after the player becomes available. The
 * static c_clr cycles the sprite frames across instances. The looping timer sound is counted up in
 * init and down in self_delete.
 */
using UnityEngine;

using System;

public class coin : entity {
    public static int c_clr = 0;

    public bool is_ready;
    public bool is_active;
    public float d_sin;

    public float ccdrf;
    public int ccdr;

    public GameObject tplace;
    MeshRenderer msh_renderer;
    public Texture start_texture;
    public Mesh msh_mesh;

    public float lifetime;
    public float lt_dt;

    public float w_rad;
    public float w_an;
    public float w_rot;
    public bool is_rot;
    public float w_mtm;
    public float w_stm;
    public float w_tm;

    public atlas c_atl;
    public Transform sglow;
    public Vector2 sglow_cs;
    public float gl_h;
    public float gl_r;

    public atlas atl_blink;
    public float blink_tm;
    public int blink_cr;

    public float fly_tm;
    public Vector2 fly_st;
    public int fly_fn;
    public static float fly_tm0 = 0.6f;

    public override entity init(Obj ac) {
        transform.position = world.v3accurate(new Vector3(ps.x, ps.y, -1.5f));

        // c_clr cycles 1, 2, 3, 0 and the frame is c_clr % 3, so successive coins show frames 1,
        // 2, 0, 0, 1, and so on.
        c_clr = (c_clr + 1) % 4; lt_dt = 0; lifetime = 0;
        int nclr = 0;

        if (ac != null) { 
            lifetime = ac.coin_tm;
            w_rad = ac.w_rad;
            w_an = ac.w_an * Mathf.PI / 180;
            w_rot = ac.w_rot * Mathf.PI / 180;
            is_rot = ac.is_rot == 1;
            w_mtm = ac.w_mtm;
            w_stm = ac.w_stm;
        }
        // Paired with the decrement in self_delete, which only checks lifetime != 0.
        if (lifetime > 0) { sounds.inc_loop(l_snd.ls_timer); }
   
        if (!is_helpmode) {  
            nclr = c_clr;        
        
            c_atl = atlas.create_single(transform, texpack.tu_byname("candy_110x110"), new Vector2(3, 1), new Vector2(0.5f, 0.5f));
            c_atl.SetCadr(nclr % 3);

            atlas glow = atlas.create(transform, new Vector3(0, 0, 0.1f), Resources.Load("tex/objects/candy_particle") as Texture2D, 1);
            glow.SetScale(0.33f * gscl); glow.make_fullatlas();
            glow.SetShader(Shader.Find("Added/Additive"));
            
            sglow = glow.transform;
            // Base glow scale, which the pulse in Update multiplies by a factor between 0.7 and
            // 0.9.
            sglow_cs = sglow.localScale * gscl;
            gl_h = UnityEngine.Random.value * 10;
            gl_r = UnityEngine.Random.value * 10;

            atl_blink = atlas.create(transform, new Vector3(0, 0, -0.1f), Resources.Load("tex/objects/candy_over_gloss") as Texture2D, 1);
            atl_blink.SetScale(0.221199999f * gscl);
            atl_blink.make_atlasset(0, new Vector2(0, 170), new Vector2(170, 170), new Vector2(3, 3), new Vector2(87, 83));
            atl_blink.SetShader(Shader.Find("Added/Additive"));
        } else {
            c_atl = atlas.create_single(transform, texpack.tu_byname("candy_training_110x110"), new Vector2(1, 1), new Vector2(0.5f, 0.5f));
            c_atl.SetColorizedShader();
        }

        tplace.transform.localScale = new Vector3(gscl, gscl, 1);

        // The ring mesh exists only for timed coins. draw_ctimer and take depend on msh_renderer
        // and msh_mesh being set here.
        if (lifetime != 0) {
            msh_renderer = tplace.AddComponent<MeshRenderer>();
                msh_renderer.castShadows = false; msh_renderer.receiveShadows = false;
                msh_renderer.material = new Material(Shader.Find("Added/SimpleAlpha"));
                msh_renderer.material.mainTexture = start_texture;
                msh_renderer.material.color = new Color(0.1f, 0.9f, 0.1f, 0.9f);
            msh_mesh = new Mesh();
            MeshFilter mshFilter = tplace.AddComponent<MeshFilter>();
            mshFilter.mesh = msh_mesh;
        }

        is_ready = true; d_sin = 0;
        return this;
	}

    void Update() {
        float dt = Time.deltaTime;

        // Motion is an offset from the anchor ps, never from the current position.
        if (w_rad > 0) {
            w_tm += dt; Vector2 sc;
            // Slide cycle along angle w_an: out to w_rad over w_mtm, hold for w_stm, back over
            // w_mtm, rest at the anchor for w_stm, then repeat.
            if (!is_rot) { 
            sc = new Vector2(Mathf.Cos(w_an), Mathf.Sin(w_an)) * w_rad;
                if (w_tm < w_mtm) {
                    float flk = w_tm / w_mtm;
                    sc *= flk;
                } else if (w_tm < w_mtm + w_stm) {
                } else if (w_tm < w_mtm * 2 + w_stm) { float flk = 1 - (w_tm - w_mtm - w_stm) / w_mtm; sc *= flk; }
                else { sc = new Vector2(0, 0); if (w_tm >= w_mtm * 2 + w_stm * 2) { w_tm -= w_mtm * 2 + w_stm * 2; } }
            } else {
                float fan = w_an;
                // With w_rot 0 the coin circles once every w_mtm. Otherwise it swings by w_rot
                // radians and back using the same hold phases, staying at w_an during the rest
                // phase.
                if (w_rot == 0) {
                    while (w_tm > w_mtm) { w_tm -= w_mtm; } fan += w_tm/w_mtm * Mathf.PI * 2;
                } else {
                    if (w_tm < w_mtm) {  fan += w_rot*w_tm / w_mtm;
                    } else if (w_tm < w_mtm + w_stm) { fan += w_rot;
                    } else if (w_tm < w_mtm * 2 + w_stm) { fan += w_rot * (1-(w_tm - w_mtm - w_stm) / w_mtm);
                    } else if (w_tm >= w_mtm * 2 + w_stm * 2) { w_tm -= w_mtm * 2 + w_stm * 2; }
                }
                sc = new Vector2(Mathf.Cos(fan), Mathf.Sin(fan)) * w_rad;
            }

            Vector2 rp = ps + sc;
            transform.position = new Vector3(rp.x, rp.y, -1.5f);

        }
        
        // After take(), is_ready is false and only the flight runs. flk goes from 0 to 1 as fly_tm
        // counts down from fly_tm0, blending from fly_st to 15/16 of the slot position.
        if (!is_ready) {
            Vector2 p4 = coin_place.place4(fly_fn) * (15)/16;
            float flk = 1-fly_tm / fly_tm0;
            Vector2 rv = fly_st*(1- flk) + p4*flk;
            transform.position = new Vector3(rv.x, rv.y, -11.5f);
            fly_tm -= dt;
            if (fly_tm <= 0) {
                if (!is_helpmode) {
                    // The slot index ac_cnt is read before coin_place.ad_coin is called.
                    Vector2 nc = coin_place.w.al_coins[coin_place.w.ac_cnt].transform.position;
                    particler.create(new Vector3(nc.x, nc.y, -3.5f), 6, 20, 2f).make_layer(12);
                }
                coin_place.ad_coin();
                self_delete();
            }
            return;
        }

        if (lifetime != 0) {
            // The countdown starts only once trintakle.w reports that it is available. Until then
            // the ring stays full.
            if (is_active) {
            lt_dt += dt;
                if (lt_dt > lifetime) { 
                    is_ready = false;
                    sounds.play(snd.scoin_proyob);
                    self_delete();
                    return;
            }   }
            else { is_active = trintakle.w.is_available; }

            draw_ctimer(1 - lt_dt / lifetime);
        }

        if (sglow) {
            gl_h += dt*9.6f; gl_r += dt*0.9f;
            float flk = 0.7f + 0.2f*(Mathf.Cos(gl_h)*0.5f + 0.5f);
            sglow.localEulerAngles = new Vector3(0, 0, gl_r * 180 / Mathf.PI);
            sglow.localScale = new Vector3(sglow_cs.x * flk, sglow_cs.y * flk, 1);
        }

        if (atl_blink) { 
            blink_tm += dt;
            if (blink_tm > 3) { blink_tm = 0 - UnityEngine.Random.value * 2; }
            // Gloss frames last 0.1 s each, so frames 0–8 play over 0.9 s. Frame 9, or a negative
            // time, hides the overlay.
            int bf = (int)(blink_tm/0.1f);
            if (bf < 0 || bf > 9) { bf = 9; }
            if (blink_cr != bf) {
                blink_cr = bf;
                if (blink_cr == 9) { atl_blink.SetVisible(false); }
                else { atl_blink.SetVisible(true); atl_blink.SetCadr(blink_cr); }
        }   }

        d_sin += dt*(0.9f + 0.2f*UnityEngine.Random.value);
        // The sprite wobbles by up to ±11.2 degrees, with a slightly random phase rate.
        c_atl.transform.eulerAngles = new Vector3(0, 0, Mathf.Sin(d_sin*7.6f) * 11.2f);

        if (is_ready) {
            if (trintakle.w.is_available) { 
                Vector2 p1 = trintakle.w.transform.position, p0 = transform.position;
                Vector2 dvv = p1 - p0;
                if (dvv.magnitude <= 1.4f) { take(); }
        }   }
    }

    /// <summary>
    /// Builds a ring strip between radius 0.62 and 0.78. It starts at the top (a quarter turn) and
    /// runs clockwise for the lk fraction of a full circle, using ceil(lk × 22) segments with two
    /// vertices and two triangles each. For example, lk = 0.5 gives 11 segments ending at -π/2, a
    /// half ring on the right. The vertex positions are reused as UVs.
    /// </summary>
    public void draw_ctimer(float lk) {
        int n = (int)Mathf.Ceil(lk*22);
        float f, uz;
        float r1 = 0.62f, r2 = 0.78f;
        uz = lk / (0 + n);
        Vector2[] fva = new Vector2[(n + 1) * 2]; 
        int[] fik = new int[(n + 1) * 3 * 2];
        for (int i = 0; i <= n; i++) {
            f = (0.25f - (0 + i) * uz) * Mathf.PI * 2;
            Vector2 dir = new Vector2(Mathf.Cos(f), Mathf.Sin(f));
            fva[i * 2] = dir * r1; fva[i * 2 + 1] = dir * r2;
        }

        for (int i = 0; i < n; i++) {
            int fk = i * 2, fi = i*6;
            fik[fi] = fk; fik[fi + 1] = fk + 1; fik[fi + 2] = fk + 3; fik[fi + 3] = fk; fik[fi + 4] = fk + 3; fik[fi + 5] = fk + 2;
        }

        Color cr;
        // Green above 0.4 and red at 0.25 or below, with a linear blend in between. For example,
        // lk = 0.325 gives r = 0.5 and the colour (0.5, 0.5, 0.1).
        if (lk > 0.4f) { cr = new Color(0.1f, 0.9f, 0.1f, 1); }
        else if (lk > 0.25) { float r = 1 - (lk - 0.25f) / 0.15f; cr = new Color(0.1f + 0.8f * r, 0.9f - 0.8f * r, 0.1f, 1); }
        else { cr = new Color(0.9f, 0.1f, 0.1f, 1); }
        msh_renderer.material.color = cr;

        msh_mesh.Clear();
        msh_mesh.vertices = logic.vc22vc3(fva);
        msh_mesh.uv = fva;
        msh_mesh.triangles = fik;
    }

    public void take() {
        Vector2 dv = transform.position;
        trintakle.w.make_take(this);
        // In help mode the object is deleted at once and coinsn isn't incremented. Otherwise it
        // records where the flight starts and which slot it goes to, hides the glow and the ring,
        // then counts the coin.
        if (is_helpmode) { self_delete(); } else { 
        fly_tm = fly_tm0;
        fly_st = dv;
        fly_fn = world.w.coinsn;
        if (sglow) { sglow.localScale = new Vector3(0, 0, 0);
        } if (msh_mesh) { msh_mesh.Clear(); }
        world.w.coinsn++;}
        if (!is_helpmode) {  
            particler.create(new Vector3(dv.x, dv.y, -3.5f), 6, 28, 2f);
        }
        // Picks the pickup sound from the updated count. Counts past 3 play none.
        switch (world.w.coinsn) {
        case 1: sounds.play(snd.scoin_get0); break; 
        case 2: sounds.play(snd.scoin_get1); break;
        case 3: sounds.play(snd.scoin_get2); break; }
        // Setting is_ready to false switches Update to the flight branch on the next frame.
        is_ready = false;
    }

    public override void self_delete() {
        if (lifetime != 0) { sounds.dec_loop(l_snd.ls_timer); }
        base.self_delete();
    }

    public override void make_a(float aa) {
        c_atl.renderer.material.color = new Color(1, 1, 1, aa);
    }
}
