/*
 * Runs a hazard bar that may slide back and forth along m_vc with hold phases, and that spins when
 * elc_vel is non-zero. It repeats an on phase of t_on seconds followed by an off phase of t_off.
 * While on, it breaks any jtakle whose point chain crosses the bar and calls make_death on
 * trintakle.w if its position lies in the bar's rotated rectangle. While off with elc_once set,
 * touching the bar disables it through make_off. The looping sound is counted up and down together
 * with is_on.
 */
using UnityEngine;

public class elcity : entity {
    public bool is_ready;
    public float ltm;

    public int kind;
    public elcity_graph gkind;

    public Vector2 m_vc;
    public float m_t_mov;
    public float m_t_stp;
    public float m_t;

    public float elc_sh, elc_vel, t_on, t_off;  
    public bool elc_once;
    public float rt_on, rt_off;

    public float cutpar_tm;
                
    public bool is_on;

    public override entity init(Obj ac) {        
        is_danger = true;
        rot = 180 - ac.rot;
        float rt = ac.m_ang * Mathf.PI / 180; float len = ac.m_len;
        m_vc = new Vector2(Mathf.Cos(rt), Mathf.Sin(rt)) * len;
        m_t_mov = ac.m_t_mov;
        m_t_stp = ac.m_t_stop;
        elc_sh = ac.elc_sh;
        elc_vel = ac.elc_vel / world.game_timescale;
        t_on = ac.t_on;
        t_off = ac.t_off;
        elc_once = ac.elc_once == 1;
        // A spin speed above 0.2 selects kind 3, which sets the prefab, the loop sound, the death
        // code and the particle style.
        kind = Mathf.Abs(elc_vel) > 0.2?3:0;

        // Keeps the configured timings so that make_off(false) can restore them.
        rt_on = t_on; rt_off = t_off;
        ltm = 0;
        is_ready = true;

        GameObject go = null;
        switch (kind) {
        case 0: go = Resources.Load("objs/_entity/_elcity/elc_gr_elc") as GameObject; break;
        case 3: go = Resources.Load("objs/_entity/_elcity/elc_gr_clock") as GameObject; break;
        }
        GameObject kgo = Instantiate(go) as GameObject;
        kgo.transform.parent = transform;
        kgo.transform.localPosition = new Vector3(0, 0, 0);
        gkind = kgo.GetComponent<elcity_graph>();
        gkind.hnd = this; 
        gkind.init_graph();

        transform.position = new Vector3(ps.x, ps.y, 1);
        transform.eulerAngles = new Vector3(0, 0, rot);

        is_on = false;
        return this;
	}

	public void Update() {
        float dt = Time.deltaTime;
        Vector2 v0 = new Vector2(0, 0); Vector2 v1 = new Vector2(0, 0);

        float fq = 0;
        if (m_vc.x != 0 || m_vc.y != 0) {
            m_t += dt;
            // Phases: move out over m_t_mov, hold m_t_stp, return over m_t_mov, rest m_t_stp. fq
            // is 0–1 along m_vc.
            if (m_t < m_t_mov) { fq = m_t / m_t_mov; } else if (m_t < m_t_mov + m_t_stp) { fq = 1; }
            else if (m_t < m_t_mov * 2 + m_t_stp) { fq = 1 - (m_t - m_t_mov - m_t_stp) / m_t_mov; }
            else if (m_t < m_t_mov * 2 + m_t_stp * 2) { fq = 0; } else { m_t -= m_t_mov * 2 + m_t_stp * 2; } }

        Vector2 tpos = trintakle.w.transform.position;
		Vector2 pxy = new Vector2(ps.x, ps.y) + m_vc * fq;
        transform.position = new Vector3(pxy.x, pxy.y, transform.position.z);

        Vector2 toaxes = new Vector2(sz.x + 0.05f, 0.6f);
        // The rectangle is 2 × (sz.x + 0.05) wide and 1.2 tall. elc_sh shifts it so that it spans
        // from (1 − elc_sh) to (1 + elc_sh) half-widths either side of pxy, matching the bar ends
        // below.
        Rect rct = new Rect(pxy.x - (1 - elc_sh)*toaxes.x, pxy.y - toaxes.y, toaxes.x*2, toaxes.y*2);

        if (elc_vel != 0) {
             rot += elc_vel * dt * 10;
             transform.eulerAngles = new Vector3(0, 0, rot);
        }

        if (cutpar_tm > 0) { cutpar_tm -= dt; }

        ltm += dt;

        // ltm wraps with one subtraction per frame, so the cycle repeats every t_on + t_off.
        if (ltm > t_on + t_off) { ltm -= t_on + t_off; }
        if (ltm < t_on) {
            if (!is_on) { 
                if (kind == 0) { sounds.inc_loop(l_snd.ls_elcity_work); } 
                    else { sounds.inc_loop(l_snd.ls_elcity_clock); }                
                is_on = true; } 

            if (trintakle.w.is_available) { 
                Vector2 rsm = new Vector2(Mathf.Cos(rot * Mathf.PI / 180), Mathf.Sin(rot * Mathf.PI / 180)) * sz.x ;
                // Bar ends before the shift are sz.x either side. For example, with sz.x = 2 and
                // elc_sh = 0.5, the right end is 3 units out and the left end 1 unit.
                Vector2 pr = pxy + rsm * (1 + elc_sh);
                Vector2 pl = pxy - rsm * (1 - elc_sh);

                for (int i = 0; i < world.w.n_takles; i++) {
                    jtakle jk = trintakle.w.takles[i];
                    // Only chains with more than two points are tested. The scan stops at the
                    // first crossing segment, so v0 and v1 hold that segment for the spark
                    // position.
                    if (jk.cnp.Length > 2) {
                        bool fnd = false;
                        for (int j = 0; j<jk.cnp.Length - 1 && !fnd; j++) {
                            v0 = jk.cnp[j]; v1 = jk.cnp[j + 1];
                            fnd = logic.intersect(pr, pl, v0, v1);
                        }
                        if (fnd) { jk.tj_break();

                        // cutpar_tm limits the spark effects and sound to one every 0.2 s, while
                        // breaking happens every frame.
                        if (cutpar_tm <= 0) {
                            Vector3 ppt = (Vector3)logic.intersect_pos(pr, pl, v0, v1) + new Vector3(0, 0, -2);
                            if (kind == 3) { 
                                particler.create(ppt, 0, (int)(2 + Random.value * 3), 5f);
                                cutpar_tm = 0.2f; 
                                zoomshine zsh = zoomshine.create(2); zsh.SetScale(0.8f); zsh.SetLifetime(0.15f); }
                            else {
                                particler pk = particler.create(ppt, 0, (int)(2 + Random.value * 3), 5f);
                                pk.prs.startColor = new Color(0, 0, 0, 1);
                                particler.create(ppt, 3, (int)(4 + Random.value * 6), 5f);
                                cutpar_tm = 0.2f;
                                sounds.play(snd.selcity_get);
                               }
						}
                        }
					}
				}
                if (is_ready && logic.is_dot_inarect(tpos, rct, pxy, rot * Mathf.PI / 180)) { 
                    trintakle.w.make_death(kind == 3 ? 3 : 2);
        }   }   }
        else { if (is_on) { 
                if (kind == 0) { sounds.dec_loop(l_snd.ls_elcity_work); } 
                else { sounds.dec_loop(l_snd.ls_elcity_clock); }
                is_on = false;
            } 
            // A disabled bar has is_ready false, so it can't be turned off twice.
            if (elc_once && is_ready && logic.is_dot_inarect(tpos, rct, pxy, rot * Mathf.PI / 180)) { make_off(true); }
    }   }

    /// <summary>
    /// Turning the bar off sets t_on to 0 and t_off to 10. ltm never falls below 0, so the on phase
    /// never comes back, and is_ready false also stops the death check. Passing false restores the
    /// saved timings.
    /// </summary>
    public void make_off(bool is_off) {
        if (is_off) { 
            t_on = 0; t_off = 10.0f; sounds.play(snd.selcity_fade); } 
        else { t_on = rt_on; t_off = rt_off; }
        is_ready = !is_off;
    }
}
