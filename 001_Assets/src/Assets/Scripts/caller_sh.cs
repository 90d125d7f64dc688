/*
 * Small scene helpers that each create or instantiate a GameObject under a shared parent
 * (entity.amb_onlevel or control.w.gui_place) through a static create method and then drive it
 * from Update. particler loads a particle prefab chosen by a type index, emits a burst, pins the
 * first batch of particles to a point and destroys itself when its lifetime runs out. rotator
 * spins and pulses a transform, and show_glogo attaches one to its glow sprite. show_glogo,
 * show_landingpage and show_screenjelly keep their instance in a static w so other code can query
 * or remove it. show_warning animates an arrow and skull from a prefab until lifetime0 passes, and
 * slide_trace rebuilds a tapering ribbon mesh every frame from a ring buffer of recent points.
 */
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Wraps one particle prefab instance under a holder object whose lifetime and first-frame particle
/// placement it controls.
/// </summary>
public class particler : MonoBehaviour
{
    public ParticleSystem prs;
    /// <summary>
    /// Read-back buffer for GetParticles; it holds 100 entries, so only the first 100 live
    /// particles are ever repositioned.
    /// </summary>
    public ParticleSystem.Particle[] pcls;
    public Vector3 ppos;
    public int p_tp;
    public int p_cnt;
    public float lf_tm;
    /// <summary>
    /// Emit count waiting for the next Update; Update emits it once and sets it back to 0.
    /// </summary>
    public int instr;
    /// <summary>
    /// Becomes true after the first Update that finds live particles and moves them to ppos; after
    /// that, later particles are left where the system puts them.
    /// </summary>
    public bool is_checked;

    /// <summary>
    /// ppos is stored before init_par because init_par calls Update straight away, and that call
    /// writes ppos into the particles.
    /// </summary>
    public static particler create(Vector3 pos, int typ, int cnt, float lt)
    {
        GameObject go = new GameObject();
        go.transform.parent = entity.amb_onlevel.transform;
        go.transform.localPosition = new Vector3(-555f, -555f, 0f);
        particler p = go.AddComponent<particler>();
        p.ppos = pos;
        p.init_par(typ, cnt, lt);
        return p;
    }

    public void init_par(int typ, int cnt, float lt)
    {
        string str = string.Empty;
        // Maps typ 0 to 11 onto a prefab name under objs/_particles; any other typ leaves str
        // empty.
        switch (typ)
        {
            case 0:
                str = "par_gumparts";
                break;
            case 1:
                str = "par_fog";
                break;
            case 2:
                str = "par_gumcoal0_parts";
                break;
            case 3:
                str = "par_gumcoal1_smoke";
                break;
            case 4:
                str = "par_dust";
                break;
            case 5:
                str = "par_gumparts_full";
                break;
            case 6:
                str = "par_coinpar";
                break;
            case 7:
                str = "par_magic_meat";
                break;
            case 8:
                str = "par_drops_a";
                break;
            case 9:
                str = "par_drops_b";
                break;
            case 10:
                str = "par_drops_a_stat";
                break;
            case 11:
                str = "par_drops_a_stat1";
                break;
        }

        GameObject go = Object.Instantiate(Resources.Load("objs/_particles/" + str)) as
                            GameObject;
        if (!go)
        {
            print("!no particle " + str);
        }

        // The particle object becomes a child of the holder, so destroying the holder when lf_tm
        // runs out removes it as well.
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0f,
                                                 0f,
                                                 0f);
        prs = go.GetComponent<ParticleSystem>();
        instr = cnt;
        p_tp = typ;
        pcls = new ParticleSystem.Particle[100];
        lf_tm = lt;
        // The direct Update call emits cnt particles in this frame rather than the next one.
        // is_checked is reset after it, so the next Update runs the reposition pass again even if
        // this call already did.
        Update();
        is_checked = false;
    }

    /// <summary>
    /// Emits more particles and runs Update at once. If the first reposition pass has already
    /// happened, these new particles keep the positions the system gives them.
    /// </summary>
    public void gen(int _cnt)
    {
        prs.Emit(_cnt);
        Update();
    }

    public void make_layer(int _lr)
    {
        gameObject.layer = 12;
        prs.gameObject.layer = 12;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (instr > 0)
        {
            prs.Emit(instr);
            instr = 0;
        }

        // Until particles exist, every frame reads them back. The first frame that finds any moves
        // each to ppos and zeroes its z velocity, which keeps the motion in the XY plane. Then the
        // pass stops.
        if (!is_checked)
        {
            p_cnt = prs.GetParticles(pcls);
            if (p_cnt > 0)
            {
                for (int i = 0; i < p_cnt; i++)
                {
                    pcls[i].position = ppos;
                    Vector3 vel = pcls[i].velocity;
                    pcls[i].velocity = new Vector3(vel.x, vel.y, 0f);
                }

                prs.SetParticles(pcls, p_cnt);
                is_checked = true;
            }
        }

        // A lifetime of 999 or more never counts down. Otherwise, for example, lt 1.5 at 60 fps
        // removes the object after about 90 frames.
        if (lf_tm < 999f)
        {
            lf_tm -= deltaTime;
            if (lf_tm <= 0f)
            {
                Object.Destroy(gameObject);
            }
        }
    }

}

/// <summary>
/// Spins a transform around Z by rvel degrees per second. When svel is nonzero, it also scales the
/// transform around the scale captured in Start, by 1 + sin(sz_tm) × shei.
/// </summary>
public class rotator : MonoBehaviour
{
    public float svel;
    public float shei;
    public Vector3 osz;
    public float sz_tm;
    public float rvel = 1f;

    private void Start()
    {
        osz = transform.localScale;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // When time is paused and deltaTime is 0, it falls back to 0.3 × world.stat_dt so the
        // animation keeps moving.
        if (deltaTime == 0f)
        {
            deltaTime = world.stat_dt * 0.3f;
        }

        if (rvel != 0f)
        {
            float ang = transform.eulerAngles.z;
            ang += deltaTime * rvel;
            transform.eulerAngles = new Vector3(0f, 0f, ang);
        }

        if (svel != 0f)
        {
            sz_tm += deltaTime * svel;
            // Example: shei 0.22 swings the scale between 0.78 and 1.22 of osz.
            float sc = 1f + Mathf.Sin(sz_tm) * shei;
            transform.localScale = osz * sc;
        }
    }
}

/// <summary>
/// Builds a logo from two halves, a candy coin with a spinning additive glow and a flipbook gloss,
/// and animates the gloss blink and the coin wobble.
/// </summary>
public class show_glogo : MonoBehaviour
{
    public static show_glogo w;
    public atlas al_wr0;
    public atlas al_wr1;
    public atlas al_wr2;
    public Transform bg_go;
    public atlas al_coin;
    public atlas atl_blink;
    public float d_sin;
    public float blink_tm;
    public int blink_cr;


    /// <summary>
    /// create stores the new instance in w without removing an earlier one; only clear destroys it.
    /// </summary>
    public static void create()
    {
        GameObject go = new GameObject();
        go.name = "show_glogo";
        go.transform.parent = entity.amb_onlevel.transform;
        go.transform.localPosition = new Vector3(0f, 0f, 0f);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        w = go.AddComponent<show_glogo>();
        w.init();
    }


    public static void clear()
    {
        // Does nothing when no logo exists; otherwise destroys it and clears w so a later create
        // starts fresh.
        if (w)
        {
            Destroy(w.gameObject);
            w = null;
        }
    }


    private void init()
    {
        Vector3 wr_pos = new Vector3(4.7f, 7.8f, -0.1f);
        Vector3 coin_pos = new Vector3(2f, 13.4f, 1f);
        // The platform checks run in order, so is_iPh5 takes priority over is_iPhone or
        // is_android, then world.is_mac; the defaults apply when none match.
        if (texpack.is_iPh5)
        {
            wr_pos = new Vector3(5.44f, 9.8f, -0.1f);
            coin_pos = new Vector3(2.74f, 15.4f, 1f);
        }
        else if (texpack.is_iPhone || texpack.is_android)
        {
            wr_pos = new Vector3(5.47f, 7.8f, -0.1f);
            coin_pos = new Vector3(2.77f, 13.4f, 1f);
        }
        else if (world.is_mac)
        {
            wr_pos = new Vector3(5.9f, 8.9f, -0.1f);
            coin_pos = new Vector3(3.05f, 14.9f, 1f);
        }

        texunit u = texpack.tu_byname("logo_p0");
        al_wr0 = atlas.create_single(transform,
                                     u,
                                     new Vector2(1f, 1f),
                                     new Vector2(1f, 0f));
        al_wr0.crop_atlesset(new Vector4(0f, 0f, -1f, 0f));
        al_wr0.transform.localPosition = wr_pos;
        texunit u2 = texpack.tu_byname("logo_p1");
        al_wr1 = atlas.create_single(transform, u2,
                                     new Vector2(1f, 1f),
                                     new Vector2(0f, 0f));
        al_wr1.crop_atlesset(new Vector4(1f, 0f, 0f, 0f));
        al_wr1.transform.localPosition = wr_pos + new Vector3(-0.03f, 0f, 0f);
        bg_go = new GameObject().transform;
        bg_go.gameObject.name = "coin";
        bg_go.parent = transform;
        // coin_pos is applied as a world position, while wr_pos is applied as a local position.
        bg_go.position = coin_pos;
        bg_go.localScale = new Vector3(1f, 1f, 1f);
        texunit u3 = texpack.tu_byname("candy_80x80");
        al_coin = atlas.create_single(bg_go, u3,
                                      new Vector2(3f, 1f),
                                      new Vector2(0.5f, 0.5f));
        atlas atl_glow = atlas.create(bg_go, new Vector3(0f, 0f, 0.1f),
                                   Resources.Load("tex/objects/candy_particle") as
                                       Texture2D,
                                   1);
        atl_glow.MulScale(0.39600003f);
        atl_glow.make_fullatlas();
        atl_glow.SetShader(Shader.Find("Added/Additive"));
        // The glow turns at 21 degrees per second and pulses by up to 22% in size through rotator.
        rotator rt = atl_glow.gameObject.AddComponent<rotator>();
        rt.rvel = 21f;
        rt.svel = 13f;
        rt.shei = 0.22f;
        atl_blink = atlas.create(bg_go, new Vector3(0f, 0f, -0.1f),
                                 Resources.Load("tex/objects/candy_over_gloss") as
                                     Texture2D,
                                 1);
        atl_blink.MulScale(0.262f);
        atl_blink.make_atlasset(
            0,
            new Vector2(0f, 170f),
            new Vector2(170f, 170f),
            new Vector2(3f, 3f),
            new Vector2(88f, 82f));
        atl_blink.SetShader(Shader.Find("Added/Additive"));
    }


    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // Both the blink and the coin wobble run only while atl_blink exists.
        if (atl_blink)
        {
            blink_tm += deltaTime;
            // After 3 seconds the timer jumps to a random value between -2 and 0, which gives a
            // hidden pause of up to 2 seconds before the next blink.
            if (blink_tm > 3f)
            {
                blink_tm = -Random.value * 2f;
            }

            // Each frame index covers 0.1 s, so frames 0 to 8 play over 0.9 s. A negative pause
            // time or anything past 0.9 s maps to 9, which hides the gloss. Example: blink_tm 0.35
            // shows frame 3.
            int bf = (int)(blink_tm / 0.1f);
            if (bf < 0 || bf > 9)
            {
                bf = 9;
            }

            // Visibility and the frame are touched only when the frame index changes.
            if (blink_cr != bf)
            {
                blink_cr = bf;
                if (blink_cr == 9)
                {
                    atl_blink.SetVisible(false);
                }
                else
                {
                    atl_blink.SetVisible(true);
                    atl_blink.SetCadr(blink_cr);
                }
            }

            // The coin rocks by up to ±11.2 degrees. The speed factor is redrawn between 0.9 and
            // 1.1 every frame, so the period is irregular.
            d_sin += deltaTime * (0.9f + 0.2f * Random.value);
            al_coin.transform.eulerAngles = new Vector3(
                                                        0f,
                                                        0f,
                                                        Mathf.Sin(d_sin * 7.6f) * 11.2f);
        }
    }


}

public class show_landingpage : MonoBehaviour
{
    public static show_landingpage w;
    public int landingpage_ui;
    public int ccr;
    public float cr_tm;


    public static void create()
    {
        // Nothing is built in the Windows editor, or before world.is_xpromo_inited is set.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
            !world.is_xpromo_inited)
        {
            return;
        }

        int lp_id = 0;
        print("show landingpage_ui = " + lp_id + " from darkness");
        if (lp_id != 0)
        {
            GameObject go = new GameObject();
            go.name = "show_landingpage";
            go.transform.parent = control.w.gui_place;
            go.transform.localPosition = new Vector3(0f, 0f, 0f);
            w = go.AddComponent<show_landingpage>();
            w.landingpage_ui = lp_id;
            w.ccr = 0;
            w.cr_tm = 0f;
        }
    }


    public static bool touch_behaviour()
    {
        if (!w)
        {
            return false;
        }

        return true;
    }


    public static void rebuild_view()
    {
    }


    /// <summary>
    /// Unlike touch_behaviour, this also requires a nonzero landingpage_ui, not only a live w.
    /// </summary>
    public static bool is_exist()
    {
        bool result = false;
        if (w)
        {
            result = (w.landingpage_ui != 0);
        }

        return result;
    }


    public static bool is_shown()
    {
        return false;
    }


    private void OnGUI()
    {
    }


}

public class show_screenjelly : MonoBehaviour
{
    public static show_screenjelly w;
    public atlas[] al_top;
    public atlas al_bottom;
    public int c_cr;
    public float tm;
    public int c_phase;
    public static int id_from;
    public static int id_to;
    public static float tm_updown = 0.4f;


    public static void create()
    {
        GameObject go = new GameObject();
        go.name = "show_screenjelly";
        go.transform.parent = control.w.gui_place;
        go.transform.localPosition = new Vector3(0f, 0f, 0f);
        w = go.AddComponent<show_screenjelly>();
        w.init();
    }


    /// <summary>
    /// w is cleared even when the object is already gone, so later checks on w fail.
    /// </summary>
    public static void delete()
    {
        if (w)
        {
            Destroy(w.gameObject);
        }

        w = null;
    }


    /// <summary>
    /// init also resets the shared static id_from and id_to, so callers have to set them after
    /// create.
    /// </summary>
    private void init()
    {
        c_cr = 0;
        tm = 0f;
        c_phase = 0;
        id_from = 0;
        id_to = 0;
        int cnt = 4;
        al_top = new atlas[cnt];
        // Builds four top sprites from edge_final_1 to edge_final_4 and one bottom sprite from
        // green_final, all with anchor (0.5, 0).
        for (int i = 0; i < cnt; i++)
        {
            string str = "tex/ambient/edge_final_" + (1 + i);
            al_top[i] = atlas.create(transform, new Vector3(0f, 0f, 0f),
                                     Resources.Load(str) as Texture2D,
                                     1);
            al_top[i].make_fullatlas();
            al_top[i].SetAnchor(new Vector2(0.5f, 0f));
        }

        al_bottom = atlas.create(transform, new Vector3(0f, 0f, 0f),
                                 Resources.Load("tex/ambient/green_final") as Texture2D,
                                 1);
        al_bottom.make_fullatlas();
        al_bottom.SetAnchor(new Vector2(0.5f, 0f));
    }


    private void Update()
    {
        // Example: deltaTime 0.01 with game_timescale 0.5 adds 0.02 to tm.
        float deltaTime = Time.deltaTime / world.game_timescale;
        tm += deltaTime;
        // Once tm passes 2 × tm_updown (0.8 s by default), Update returns early; c_phase switches
        // to 1 once tm passes tm_updown (0.4 s).
        if (tm > tm_updown * 2f)
        {
            return;
        }

        if (tm > tm_updown && c_phase == 0)
        {
            c_phase = 1;
        }
    }


    /// <summary>
    /// Only id_to 1 forwards _op, to afterlevel.operate; every other id_from and id_to case does
    /// nothing.
    /// </summary>
    public void send_operation(int _op)
    {
        switch (id_from)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                break;
        }

        switch (id_to)
        {
            case 0:
                break;
            case 1:
                afterlevel.operate(_op);
                break;
            case 2:
                break;
        }
    }


}

public class show_warning : MonoBehaviour
{
    public static float lifetime0 = 5f;
    public static float fadetime0 = 0.7f;
    public Transform al_scull;
    public Transform al_arrow;
    public float tm;
    public float rot;

    /// <summary>
    /// The prefab has to carry a show_warning with al_scull and al_arrow assigned. trt is a
    /// direction in degrees: it is stored as radians for placing the arrow and rotated by -90 for
    /// the arrow sprite. The direct Update call lays out the first frame at once.
    /// </summary>
    public static show_warning create(Vector2 tpn, float trt)
    {
        GameObject go = Object.Instantiate(Resources.Load("objs/show_warning")) as
                            GameObject;
        go.transform.parent = entity.amb_onlevel.transform;
        go.transform.position = tpn;
        show_warning sw = go.GetComponent<show_warning>();
        sw.rot = trt * Mathf.PI / 180f;
        sw.al_arrow.eulerAngles = new Vector3(0f, 0f, trt - 90f);
        sw.Update();
        return sw;
    }

    private void Update()
    {
        tm += Time.deltaTime;
        // The skull pulses by ±7% at 7.5 rad/s.
        float sc = 1f + Mathf.Sin(tm * 7.5f) * 0.07f;
        al_scull.localScale = new Vector3(sc, sc, 1f);
        // The arrow bobs between 1.8 and 2.2 units out along rot. Example: trt 0 puts it on +X
        // with a z rotation of -90.
        float dst = 1.8f + Mathf.Abs(Mathf.Sin(tm * 4.2f)) * 0.4f;
        Vector2 apos = new Vector2(Mathf.Cos(rot),
                                   Mathf.Sin(rot)) *
                       dst;
        al_arrow.localPosition = apos;
        if (tm > lifetime0)
        {
            Object.Destroy(gameObject);
        }
    }


}

/// <summary>
/// Draws a fading ribbon behind a moving point. Dots live in a ring buffer, with c_dt as the newest
/// slot and d_cnt as the count of live dots behind it.
/// </summary>
public class slide_trace : MonoBehaviour
{
    /// <summary>
    /// Each dot lives 0.2 s after it is inserted.
    /// </summary>
    public static float dot_life0 = 0.2f;
    public int dotcnt0;
    public Mesh tmesh;
    public Vector2[] dots;
    public float[] dlfs;
    public int d_cnt;
    public int c_dt;


    /// <summary>
    /// dcnt sets the ring size and the most dots the trail can hold.
    /// </summary>
    public static slide_trace create(int dcnt)
    {
        GameObject go = new GameObject();
        go.transform.parent = entity.amb_onlevel.transform;
        go.transform.position = new Vector3(0f, 0f, 0f);
        go.name = "slide_trace";
        go.layer = 12;
        slide_trace st = go.AddComponent<slide_trace>();
        st.dotcnt0 = dcnt;
        st.init();
        return st;
    }


    private void init()
    {
        dots = new Vector2[dotcnt0];
        dlfs = new float[dotcnt0];
        d_cnt = 0;
        c_dt = 0;
        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        meshRenderer.material = new Material(Shader.Find("Added/VertOnly"));
        tmesh = new Mesh();
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = tmesh;
    }


    /// <summary>
    /// Only d_cnt is reset; c_dt and the stored dots stay, so the next ins_dot still measures its
    /// distance against dots[c_dt].
    /// </summary>
    public void clear()
    {
        d_cnt = 0;
    }


    /// <summary>
    /// A point is kept only if it lies more than 0.4 units (0.16 squared) from the newest dot.
    /// Example: newest at (0,0), (0.3,0.3) gives 0.18 and is kept, while (0.2,0.2) gives 0.08 and
    /// is dropped. A kept point advances c_dt around the ring, overwriting the oldest slot once the
    /// ring is full.
    /// </summary>
    public void ins_dot(Vector2 dot)
    {
        Vector2 dv = dots[c_dt] - dot;
        if (dv.x * dv.x + dv.y * dv.y > 0.16000001f)
        {
            c_dt = (c_dt + 1) % dotcnt0;
            dots[c_dt] = dot;
            dlfs[c_dt] = dot_life0;
            if (d_cnt < dotcnt0)
            {
                d_cnt++;
            }
        }
    }


    private void Update()
    {
        float deltaTime = Time.deltaTime;
        Vector3[] newVertices = new Vector3[0];
        Vector2[] newUV = new Vector2[0];
        Color[] colors = new Color[0];
        int[] newTriangles = new int[0];
        // A strip needs at least two dots; otherwise the empty arrays below clear the mesh.
        if (d_cnt > 1)
        {
            newVertices = new Vector3[d_cnt * 2];
            newUV = new Vector2[d_cnt * 2];
            colors = new Color[d_cnt * 2];
            newTriangles = new int[(d_cnt - 1) * 6];
            float[] angs = new float[d_cnt];
            float[] nangs = new float[d_cnt];
            // Walks from the newest dot (i = 0) back to older ones; adding dotcnt0 before the
            // modulo keeps the index nonnegative. angs[i] is the direction from dot i to the next
            // older dot.
            for (int i = 0; i < d_cnt - 1; i++)
            {
                int d0 = (c_dt - i + dotcnt0) % dotcnt0;
                int d1 = (c_dt - i - 1 + dotcnt0) % dotcnt0;
                Vector2 dv = dots[d1] - dots[d0];
                angs[i] = Mathf.Atan2(dv.y, dv.x);
            }

            angs[d_cnt - 1] = angs[d_cnt - 2];
            // Each normal averages two neighbouring segment directions through logic.a_ler at 0.5
            // and adds π/2 to point across the trail.
            for (int i = 1; i < d_cnt; i++)
            {
                nangs[i] = logic.a_ler(angs[i - 1], angs[i], 0.5f) +
                           1.57079637f;
            }

            nangs[0] = nangs[1];
            float fcnt = 0f + d_cnt;
            float fmx = 0f + dotcnt0;
            float fill = fcnt / fmx;
            for (int i = 0; i < d_cnt; i++)
            {
                int di = (c_dt - i + dotcnt0) % dotcnt0;
                float wd = 0f;
                // The half-width is 0 at the newest dot. From i = 1 it falls from full to 0 at the
                // oldest dot along 1 − sin, and full width grows from 0.13 to 0.31 as the ring
                // fills. Example: d_cnt 5, dotcnt0 10, i = 3 gives (1 − sin(π/4)) × 0.22 ≈ 0.064.
                if (i != 0)
                {
                    wd = (1f - Mathf.Sin((-1f + i) /
                                         (-1f + d_cnt) *
                                         Mathf.PI *
                                         0.5f)) *
                         (0.13f + 0.18f * fill);
                }

                int vi = i * 2;
                Vector3 dp = dots[di];
                float an = nangs[i];
                Vector3 nv = new Vector3(Mathf.Cos(an),
                                         Mathf.Sin(an),
                                         0f) *
                             wd;
                Debug.DrawLine(dp, dp - nv * 2f, Color.red);
                newVertices[vi] = dp - nv;
                newVertices[vi + 1] = dp + nv;
                // The UVs reuse the same XY positions as the vertices.
                newUV[vi] = dp - nv;
                newUV[vi + 1] = dp + nv;
                colors[vi] = new Color(1f, 1f, 1f, 0.8f);
                colors[vi + 1] = new Color(1f, 1f, 1f, 0.8f);
            }

            // Two triangles join vertex pair i to pair i + 1 for each segment.
            for (int i = 0; i < d_cnt - 1; i++)
            {
                int vi = i * 2;
                int ti = i * 6;
                newTriangles[ti] = vi;
                newTriangles[ti + 1] = vi + 1;
                newTriangles[ti + 2] = vi + 3;
                newTriangles[ti + 3] = vi;
                newTriangles[ti + 4] = vi + 3;
                newTriangles[ti + 5] = vi + 2;
            }
        }

        tmesh.Clear();
        tmesh.vertices = newVertices;
        tmesh.uv = newUV;
        tmesh.colors = colors;
        tmesh.triangles = newTriangles;
        // Ages every live dot by deltaTime. Each dot at or below zero lowers d_cnt, which cuts the
        // oldest end of the trail, because the strip is always counted back from c_dt.
        for (int i = d_cnt - 1; i > -1; i--)
        {
            int di = (c_dt - i + dotcnt0) % dotcnt0;
            dlfs[di] -= deltaTime;
            if (dlfs[di] <= 0f)
            {
                d_cnt--;
            }
        }
    }

}
