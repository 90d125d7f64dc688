/*
 * Keeps every initialised instance in a static registry and treats each one as a short line
 * segment centred on its position, turned by its z rotation and 1.7 × gscla units long on each
 * side. test_intersect lets other code check a path against every registered segment and get back
 * the hit point, a mirrored heading and the power value. Update swings the segment back and forth
 * inside its angle range and tests it against the motion of trintakle.w. On a hit from the
 * accepted side, Update redirects that body's velocity, then drives the bounce frames and a timed
 * gloss overlay.
 */
using UnityEngine;

public class batut : entity {
    public static batut[] batuts = new batut[16];
    public static int batut_cnt = 0;
    public static int batut_mx = 16;

    public static float btt_wid = 1.7f;

    /// <summary>
    /// Returns (-5555, -5555, 0, 0) when nothing is hit. Otherwise it returns the crossing point in
    /// x,y, the outgoing heading in radians in z and the hit instance's pw in w. The loop stops at
    /// the first accepted hit, so the earliest registered instance wins.
    /// </summary>
    static public Vector4 test_intersect(Vector2 p1, Vector2 p0) {
        Vector4 rv = new Vector4(-5555, -5555, 0, 0);
        bool fnd = false;
        Vector2 dl = p1 - p0;
        for (int i = 0; i < batut_cnt && !fnd; i++) {
            batut btt = batuts[i];
            if (btt) { 
                Vector2 ct = btt.transform.position;
                float rt = btt.transform.eulerAngles.z * Mathf.PI/180;
                // Half of the segment as a vector along the rotation. With gscla 1.2 it is 1.7 ×
                // 1.2 = 2.04 units long, giving a segment 4.08 units long.
                Vector2 tti = new Vector2(Mathf.Cos(rt), Mathf.Sin(rt)) * btt_wid * btt.gscla;
                if (logic.intersect(ct - tti, ct + tti, p0, p1)) {
                    float antgl = Mathf.Atan2(dl.y, dl.x);
                    // Offset between the path heading and the segment's normal (rt + π/2), after
                    // logic.a_norm. Only offsets under π/2 count, so paths crossing from the other
                    // side are ignored.
                    float anlc = logic.a_norm(antgl - Mathf.PI / 2 - rt);

                    if (Mathf.Abs(anlc) < Mathf.PI / 2) {
                        rv = logic.intersect_pos(ct - tti, ct + tti, p0, p1);
                        // Mirrors the heading about the normal. For example, with rt = 0 and a
                        // heading of π/3, the offset is -π/6 and the result is 2π/3.
                        rv.z = antgl - anlc*2;
                        rv.w = btt.pw;
                        fnd = true;

                        Vector2 rp = rv;
                        Vector2 np2 = rp + new Vector2((Mathf.Cos(rv.z)), (Mathf.Sin(rv.z)));
                            Debug.DrawLine(ct - tti, ct + tti, Color.gray);
                            Debug.DrawLine(rp, np2, Color.black);
                }   }   }
        }
        return rv;
    }

    public float gscla;

    public atlas atl_top;
    public atlas atl_bot;

    public atlas atl_blink;
    public float blink_tm;
    public float blink_cr;

    public float vel;
    public float srot;
    public float mdan;
    public float pw;

    public float anim_tm;
    public int rel_tm;

    public override entity init(Obj ac) {
        gscla = 1.2f;

        rot = -ac.rot;
        srot = rot;
        // Dividing by world.game_timescale keeps the swing speed per second the same whatever the
        // game time scale is.
        vel = ac.vel/world.game_timescale;
        // The range is negated together with the rotation, so srot + mdan stays on the same side
        // as the mirrored angle.
        mdan = -ac.dan;
        pw = ac.pw;

        float sdy = 52;

        if (!is_helpmode) {  
            atl_top = atlas.create_single(transform, texpack.tu_byname("trampoline_anim"), new Vector2(2, 3), new Vector2(0.4987593f, (49 + sdy) / 169));
            atl_top.SetCadr(2f);
            atl_bot = atlas.create_single(transform, texpack.tu_byname("trampoline"), new Vector2(1, 1), new Vector2(0.49896908f, (153 + sdy) / 231));

            atl_blink = atlas.create(transform, new Vector3(0, 0, -0.3f), Resources.Load("tex/objects/tramp_over_gloss") as Texture2D, 1);
            atl_blink.make_atlasset(0, new Vector2(0, 128), new Vector2(256, 128), new Vector2(3, 3), new Vector2(128, 37 + sdy / 1.3f));
            atl_blink.SetScale(new Vector2(1.56f, 1.3f) * 0.3f * gscla);
        } else {
            atl_bot = atlas.create_single(transform, texpack.tu_byname("trampoline_training"), new Vector2(1, 1), new Vector2(0.5f, 0.45f));
            atl_bot.SetColorizedShader();
        }

        transform.position = world.v3accurate(new Vector3(ps.x, ps.y, 1));
        transform.eulerAngles = new Vector3(0, 0, rot);

        anim_tm = -1;
        rel_tm = 0;

        // Registers this instance for test_intersect. The slot index is the running count.
        batuts[batut_cnt] = this;
        batut_cnt++;
        return this;
    }

    void Update() {
        float dt = Time.deltaTime;
        float fv;

        // The swing runs from srot to srot + mdan in whichever direction mdan points. Overshooting
        // a limit undoes twice the step and reverses vel, so the segment bounces between the two
        // limits.
        if (vel != 0) {
            rot += vel * dt * 10;
            bool tr = false;
            if (mdan > 0) { tr = rot > srot + mdan || rot < srot; }
            else if (mdan < 0) { tr = rot < srot + mdan || rot > srot; }
            if (tr) {
                rot -= vel * dt * 10 * 2;
                vel = -vel;
            }
            transform.eulerAngles = new Vector3(0, 0, rot);
        }

        // rel_tm is a cooldown. A hit sets it to 3 and each frame takes one off, so the next three
        // frames skip the check and one bounce can't fire twice.
        if (rel_tm == 0) {
            Vector2 p1 = trintakle.w.transform.position, p0 = trintakle.w.ppos1;
            Vector2 ct = transform.position;
            float rt = transform.eulerAngles.z * Mathf.PI / 180;
            Vector2 tti = new Vector2(Mathf.Cos(rt), Mathf.Sin(rt)) * btt_wid * gscla;
            Debug.DrawLine(ct - tti, ct + tti, UnityEngine.Color.green);
            Debug.DrawLine(p1, p0, UnityEngine.Color.red);
            if (logic.intersect(ct - tti, ct + tti, p1, p0)) {
                // Unlike test_intersect, v runs from the body's current position toward ppos1, so
                // the side test and the mirrored angle are measured against that reversed
                // direction.
                Vector2 v = p0 - p1;
                float antgl = Mathf.Atan2(v.y, v.x);
                float anlc = logic.a_norm(antgl - Mathf.PI / 2 - rt);

                if (Mathf.Abs(anlc) < Mathf.PI / 2) {
                    Vector2 jvel = trintakle.w.rigidbody.velocity;
                    // Rotates the velocity by π − 2·anlc and scales it by pw. With anlc = 0 the
                    // velocity is simply reversed.
                    trintakle.w.rigidbody.velocity = logic.vrot(jvel, Mathf.PI - anlc*2) * pw * 1.0f;
                    trintakle.w.jbody.make_animation(cmpr_anim.a_batut);
                    trintakle.w.jbody.pdir = rt;
                    trintakle.w.come_thru_tlprt( -1);
                    print("batut j vel:" + jvel);                    

                    rel_tm = 3;
                    jvel = logic.intersect_pos(ct - tti, ct + tti, p1, p0);
                    if (!is_helpmode) { 
                        particler p = particler.create(new Vector3(ps.x, ps.y, -1.8f), 9, 20, 1.3f);
                        p.transform.eulerAngles = new Vector3(0, 0, rot);
                        anim_tm = 0; sounds.play(snd.sbatut_jump);
                    }
                    acheivement.acheive(ach_n.ache_Trampoline_Fan);
                    acheivement.acheive(ach_n.ache_Trampoline_Master);
                }
            }
        } else { rel_tm--; }

        if (!is_helpmode) { 
            if (anim_tm >= 0) {
                anim_tm += dt;
                // The frame index steps every 0.05 s through the 10 entries of fca, so the bounce
                // animation lasts 0.5 s and then anim_tm goes back to -1.
                fv = anim_tm / 0.05f;
                float[] fca = new float[] { 4,  1,  3,  5,  3,  1,  4,  2,  0,  2 };
                if (fv < 0 || fv >= fca.Length) { anim_tm = -1; fv = 0; }
	            else { atl_top.SetCadr(fca[(int)fv]); }
                // Holding blink_tm at 2.5 while the bounce plays makes the gloss start its reset
                // about 0.5 s after the animation ends.
                blink_tm = 2.5f;
            }

            blink_tm += dt;
            // After 3 s the timer restarts at a random value between -2 and 0, which puts a random
            // pause of up to 2 s between glosses.
            if (blink_tm > 3) { blink_tm = 0 - Random.value * 2; }
            // fv is kept as a float. Past 9, or while negative, it is clamped to 9, which hides
            // the overlay.
            fv = blink_tm / 0.05f;
            if (fv < 0 || fv > 9) { fv = 9; }
            if (blink_cr != fv) {
                blink_cr = fv;
                if (blink_cr == 9) { atl_blink.SetVisible(false); }
                else { atl_blink.SetVisible(true); atl_blink.SetCadr(blink_cr); }
}
        }
    }
    public override void make_a(float aa) {
        // Changes only the bottom sprite's alpha.
        atl_bot.renderer.material.color = new Color(1, 1, 1, aa);
    }
}
