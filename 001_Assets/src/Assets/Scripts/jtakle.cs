/*
 * Simulates a rope of up to chains_max_cnt physics links that hangs from jt_bass and can be pinned
 * to a connected entity. init_trin builds the pool of links once, and make_add_chain and
 * make_sub_chain then switch links on and off at the tail. Each step explore measures the rope and
 * steers link velocities. It does this through behave_pulling when following the pointer, a wall
 * anchor or a ghost point, and otherwise by straightening or zigzagging the links. It also adds or
 * removes links, tugs the base when the rope is overstretched, and then calls explore_trace to
 * preview a jump arc. The static tpulling and twalling fields are shared by all instances and name
 * the one rope following the pointer and the one latching onto a wall. make_tpulling,
 * make_twalling, make_trelease, tj_attach and tj_detach move a rope between these states, while
 * Update only places and scales a stretch sprite.
 */
using UnityEngine;

public class jtakle : MonoBehaviour 
{ public int thisj_idx;
  /// <summary>
  /// Joint from the first link to the base rigidbody; created by make_add_chain when the rope is
  /// empty and set to null when the last link is removed.
  /// </summary>
  public Joint jt;
  public Transform trin;           // rigid body of a holder
  public Transform jt_bass;        // basse object which chain is connected to
  public Transform jt_connb;       // either null either transform of a connected object
  public entity jt_conne;          // either null either entity of a connected object
  /// <summary>
  /// Each explore multiplies this by 0.7 and zeroes it below 0.1, so the pinned tail slides onto
  /// the anchor; a length of 1 reaches zero after 7 steps.
  /// </summary>
  public Vector2 jt_anc;           // anchor of connected object that object has been attached to
  public Vector2 jtf_anc;          // temp fixed anchor of connected object that object has been attached to
  public float jt_len;
  public bool is_maxlen;
  public bool is_as_ghost;      // is tpulling yet not
  /// <summary>
  /// Offset from the base used as the pull target while is_as_ghost is set.
  /// </summary>
  public Vector2 ghost_p;
  public wtrace trc_p;
  /// <summary>
  /// Holds 24 points of the predicted jump arc; explore_trace overwrites them in place and then
  /// calls trc_p.update_mesh.
  /// </summary>
  public Vector2[] trcp_vs;
  /// <summary>
  /// Zero until llay passes 60% of the maximum length, then rises linearly to 1; with max 5.33 and
  /// min 3.198, llay 4.264 gives 0.5.
  /// </summary>
  public float stretch_jk;
  public Vector2 jump_dir;      // releasing into this direction to jump
  public bool is_fullstretch;   // tj is stretched to its potential full length
  public bool is_breakinrest;
  /// <summary>
  /// Countdown set to 1 + chains_cnt on release and decremented once per explore.
  /// </summary>
  public int is_just_released;
  public bool is_released;      // just released yet not
  public float break_len;
  public Vector2 mid_vel;
  /// <summary>
  /// One minus summed link length over maximum length, clamped to [0.02, 1].
  /// </summary>
  public float stretch_k;
  public float hold_tm0;
  /// <summary>
  /// While nonzero, counts down in explore; the elapsed fraction raises the minimum link count, and
  /// once it passes 1 the rope detaches and releases.
  /// </summary>
  public float hold_tm;
  public static int chains_min_cnt = 7;
  public static int chains_max_cnt = 13;
  /// <summary>
  /// Minimum number of links kept while the rope is not pinned; chains_min_cnt applies while
  /// pinned.
  /// </summary>
  public static int chains_free_min_cnt;
  public jtakle_chain[] chains;
  /// <summary>
  /// Links chains[0..chains_cnt-1] are active and chain_last is chains[chains_cnt-1], or null when
  /// the count is zero.
  /// </summary>
  public int chains_cnt;
  public Vector2[] cnp;         // help array, can be used at every moment instead of full coords computing in heavy tasks
  public float[] cn_lens;
  public jtakle_chain chain_last;
  public Vector2[] vcs;
  public atlas al_takl;        // takle atlas
  /// <summary>
  /// Spacing between links; the full rope of 13 links is 0.41 * 13 = 5.33 long.
  /// </summary>
  public static float chain_len = 0.41f;
  public float dmn_l;
  public int spull_ind;
  /// <summary>
  /// Seconds a wall latch waits in behave_pulling before tj_attach is called.
  /// </summary>
  public static float tw_time_start = 0.6f;
  public static float col_width = 0.2f;
  public static float col_lenk = 2f;
  /// <summary>
  /// Static: at most one rope at a time follows the pointer, and make_trelease clears it.
  /// </summary>
  public static jtakle tpulling;
  /// <summary>
  /// Static: the rope latching onto tw_wall; tw_walle, tw_anc and tw_time describe that latch.
  /// </summary>
  public static jtakle twalling;
  public static Transform tw_wall;
  public static entity tw_walle;
  public static Vector3 tw_anc;
  public static float tw_time; // waiting scanwall sticking
  /// <summary>
  /// Set when explore_trace has computed a jump arc.
  /// </summary>
  public static bool is_jumpready;
  public float j_velv;
  public bool is_show_vels;
  /// <summary>
  /// Multiplier on the clamped jump speed when the rope is at maximum length.
  /// </summary>
  public static float jmp_pow = 1.31f;
  /// <summary>
  /// Must run before explore or make_add_chain, since it allocates every link up front at the
  /// origin; jt_bass must already be set because its position is read here.
  /// </summary>
  public void init_trin(GameObject b_go)
    { trin = b_go.transform;
      Vector2 ppos, trpos;
      
      trpos = trin.position;
      ppos = jt_bass.position;
      chains_cnt = 0;
      chains = new jtakle_chain[chains_max_cnt];
      for (int i = 0; i < chains_max_cnt; i++)
      { chains[i] = jtakle_chain.create_jc(this, new Vector3(0, 0, 0));
        chains[i].gameObject.name = "jtakle_ch_" + i;
      }
      chain_last = null;
      trc_p = wtrace.create_trace(Color.white, "trn_potential_jt" + thisj_idx);
      trc_p.transform.position = new Vector3(0, 0, -1.8f);
      trcp_vs = new Vector2[24];
      trc_p.apply_vls(trcp_vs);

      Vector2 asz, shft;
      float x0_shft, x1_shft; // first length part is holder rounding, others are for changeble chain length, start stretching and final stretching
      asz = new Vector2(286, 90);
      x0_shft = 0;
      x1_shft = 45;
      shft = new Vector2(asz.x - x0_shft - x1_shft, 0);
      string asn;
      // Help mode uses a different atlas texture plus a colorized shader.
      if (!trintakle.w.is_helpmode) 
        { asn = "char_atl";
          al_takl.SetTexture(texpack.tex4name(asn));
          al_takl.Set2tex_alpha(texpack.a_tex4name(asn));
        }
      else
        { asn = "char_atl_training";
          al_takl.SetTexture(texpack.tex4name(asn));
          al_takl.Set2tex_alpha(texpack.a_tex4name(asn));
          al_takl.SetColorizedShader();
          
        }
      al_takl.make_atlasset(0, new Vector2(6, 385), new Vector2(419, 125),
                              new Vector2(1f, 1f), new Vector2 (0, 62));
      // Hidden until Update finds the pin far enough from trin.
      al_takl.SetVisible(false);

      hold_tm = 0; hold_tm0 = 0;
      is_fullstretch = false;
      is_breakinrest = false;
      is_just_released = 0;
      is_released = false;
      jt_connb = null;
      jt_conne = null;
    }
  /// <summary>
  /// Appends one link, stepping chain_len from the current tail (or the base) toward dv; it does
  /// nothing once all chains_max_cnt links are in use.
  /// </summary>
  public void make_add_chain(Vector2 dv)
    { if (chains_cnt == chains_max_cnt) return;

      bool is_lc = (chains_cnt > 0) ? true : false;
      Transform pp = is_lc ? chain_last.trigid.transform : jt_bass; 
      Vector2 ppos = pp.position;        
      Vector2 difv = dv - ppos;
      // If dv lies exactly on the predecessor, the direction falls back to base→dv, and then to
      // straight up.
      if (difv.magnitude == 0)
        { difv = dv - (Vector2)jt_bass.position;
          if (difv.magnitude == 0) difv = new Vector3(0, 1, 0); 
        }
      difv = difv / difv.magnitude * chain_len; 
      // The link is set one chain_len out while its joint is created, then moved back onto the
      // predecessor's position.
      chains[chains_cnt].trigid.transform.position = new Vector3(ppos.x + difv.x, ppos.y + difv.y, 0); 
      // A link after the first is joined to the previous tail through that tail's jtcom, while the
      // first link's joint to the base is kept in jt.
      if (is_lc) chain_last.jtcom = chains[chains_cnt].make_hjoint(chain_last.trigid);
      else       jt = chains[chains_cnt].make_tjoint(jt_bass.rigidbody);
      chains[chains_cnt].trigid.transform.position = new Vector3(ppos.x, ppos.y, 0); 

      // z of -4 makes the sprite visible; make_sub_chain parks it at -555 to hide it.
      if (chains[chains_cnt].tsprite)
        chains[chains_cnt].tsprite.localPosition = new Vector3(0, 0, -4);

      // When pinned, the new tail becomes the kinematic pinned end and the old tail is handed back
      // to physics.
      if (jt_connb)
        { if (is_lc) chain_last.trigid.isKinematic = false;
          chains[chains_cnt].trigid.isKinematic = true;
        }
      else chains[chains_cnt].trigid.isKinematic = false;
      chain_last = chains[chains_cnt];
      chains_cnt++;
    }
  /// <summary>
  /// Removes the tail link: destroys its joints, freezes it as kinematic and parks its sprite off
  /// screen; it does nothing with zero links.
  /// </summary>
  public void make_sub_chain()
    { if (chains_cnt == 0) return;
      if (chain_last.jt) Destroy(chain_last.jt);
      if (chain_last.jtcom) Destroy(chain_last.jtcom);
      chain_last.trigid.isKinematic = true;

      if (chain_last.tsprite)
        chain_last.tsprite.localPosition = new Vector3(-555, -555, -4);

      chains_cnt--;
      if (chains_cnt != 0)
        { chain_last = chains[chains_cnt-1];
          // While pinned, the new tail takes over the removed link's position and kinematic state,
          // so the pin does not jump.
          if (jt_connb)
             { chain_last.trigid.isKinematic = true;
               chain_last.trigid.transform.position = chains[chains_cnt].trigid.transform.position;
             }
        }
      else
        { jt = null;
          chain_last = null;
        }
    }
  /// <summary>
  /// Shows the stretch sprite only when there are more than 2 links and the pin is farther from
  /// trin than the threshold len.
  /// </summary>
  void Update()
    { bool is_vis = false;
      if (chains_cnt > 2)
        { Vector2 trinp, mp, difv;
          float len = 0.8f;

          trinp = trin.position;         
          mp = pin_pos();
          difv = mp - trinp;
          float llay;
          llay = difv.magnitude;

          // len = (0.7 + dmn_l) * 0.64; with dmn_l 0 it is 0.448.
          len = (0.7f + dmn_l) * len * len;

          if (llay > len)            
            { Vector2 df0, pp1;
              float ang;
              float angd;

              // The sprite starts len along the trin→pin direction and is rotated to that angle.
              df0 = difv / llay * len;
              ang = Mathf.Atan2(difv.y, difv.x);
              angd = ang * 180 / Mathf.PI;
              pp1 = trinp + df0;
 
              al_takl.SetVisible(true); is_vis = true;
              float spr_ang;
              // X scale grows with the distance beyond len.
              spr_ang = (llay-len) / (al_takl.asize.x * 390/419);
              al_takl.transform.position = new Vector3(pp1.x, pp1.y, -2.5f);
              al_takl.transform.eulerAngles = new Vector3(0f, 0f, angd);
              // Y scale thins as stretch_jk rises, from 0.65 to 0.31 times lgscl.
              al_takl.transform.localScale = new Vector3(spr_ang, (0.65f - stretch_jk * 0.34f) * trintakle.w.lgscl, 1);
            }
        }

      if (!is_vis) al_takl.SetVisible(false);
    }
  /// <summary>
  /// Per-step driver; input is read from help_sym in help mode and from control otherwise.
  /// </summary>
  public void explore()
    { float dt = Time.deltaTime; 
      int ml, ml_use;
      Vector2 c_mp, c_mp1;
      if (!world.w.is_helpmode) 
            { ml = control.ml; ml_use = control.ml_use;
              c_mp = control.mp; c_mp1 = control.mp1;
            } 
          else
            { ml = help_sym.ml; ml_use = help_sym.ml_use;
              c_mp = help_sym.mp; c_mp1 = help_sym.mp1;
            }

      // llay0 is the path length along the links including base→first link, and llay is the
      // straight base→tail distance, so llay0 >= llay shows slack.
      float llay = 0, llay0 = 0;
      if (chains_cnt != 0)
        { for (int i = 0; i < chains_cnt-1; i++)
            { llay0 += (chains[i+1].trigid.transform.position - chains[i].trigid.transform.position).magnitude;
            }
          llay0 += (chains[0].trigid.transform.position - jt_bass.position).magnitude;
          llay = (chain_last.trigid.transform.position - jt_bass.position).magnitude;
        }
      float llmax;
      llmax = chain_len * chains_max_cnt;
      float llcr;
      llcr = (chain_len * chains_cnt);
      jt_len = llay;
      // True at 97% of 12 link lengths or more: 0.41 * 12 * 0.97 = 4.772.
      is_maxlen = (jt_len >= chain_len * (chains_max_cnt-1) * 0.97f);

      stretch_k = 1f - (llay0 / llmax);
      if (stretch_k > 1f) stretch_k = 1f;
      else if (stretch_k < 0.02f) stretch_k = 0.02f;

      float llmin = llmax * 0.6f;
      if (llay > llmin)
        { stretch_jk = 1f;
          if (llay < llmax)
          stretch_jk = (llay- llmin) / (llmax - llmin);
      }
      else
        { stretch_jk = 0;
        }

      if (is_just_released != 0) is_just_released--;

      bool is_stmode;
      
      // Stretch mode covers three cases: the pointer held (ml 2) on an unpinned rope not just
      // released, a wall latch, or ghost pulling.
      is_stmode = ((tpulling == this && ml == 2 && jt_connb == null && is_released == false)
                  || twalling == this  || (is_as_ghost)
                  );

      if (is_stmode)
        { behave_pulling();
        }

      // The pointer state leaving 1..2 ends pulling.
      if (tpulling == this)
        { if (ml < 1 || ml > 2) make_trelease();
        }

      int min_ch_cnt;

      min_ch_cnt = (jt_connb == null) ? chains_free_min_cnt : chains_min_cnt;

      if (hold_tm != 0)
        { hold_tm -= dt;

          float ptk;
          // Example: hold_tm0 2 and hold_tm 1 give ptk 0.5, so min_ch_cnt = 7 + (int)(6 * 0.5 *
          // 2/3) = 9.
          ptk = 1f - hold_tm / hold_tm0;
          min_ch_cnt = chains_min_cnt + (int)((chains_max_cnt - chains_min_cnt) * ptk * 2 / 3);

          if (ptk > 1f)
            { tj_detach();
              make_trelease();
              return;
            }

          if (chains_cnt < min_ch_cnt)
              make_add_chain(pin_pos());
        }

      if (chains_cnt != 0)
        {
          if (jt_connb != null)
            { 
              // Each step the pinned tail is placed at the connected body plus the decaying jt_anc
              // plus the entity's own offset; dynamic velocities are zeroed so physics does not
              // carry it off.
              Vector2 jcnpos = (Vector2)jt_connb.position + jt_anc + jt_conne.conn_pos(this);
              chain_last.trigid.transform.position = jcnpos;
              if (chain_last.trigid.isKinematic == false)
                { chain_last.trigid.velocity = new Vector3(0, 0, 0);
                  chain_last.trigid.angularVelocity = new Vector3(0, 0, 0);
                }

              // Swiping the pointer across a pinned rope cuts it: pointer held, input not
              // consumed, and the segment from the previous to the current pointer position
              // crosses the rope.
              if (tpulling == null && trintakle.w.is_cutable && trintakle.w.is_touchable
                  && ml == 2 && ml_use == 0 && test_intersect(c_mp1, c_mp))                
                { tj_detach();
                  make_trelease();
                  return;
                }
              if (jt_anc.magnitude > 0)
                   { jt_anc *= 0.7f;
                     if (jt_anc.magnitude < 0.1f) jt_anc = new Vector2(0, 0);
                   }
            }


          // Passive shaping applies when neither the pointer, a wall nor a ghost drives the rope.
          if (is_stmode == false)
            { Vector2 ppos, pcpos, difv;

              ppos = jt_bass.position;
              pcpos = chain_last.trigid.transform.position;
              difv = pcpos - ppos;

              // Above the minimum count the links are straightened from link 1 along base→tail,
              // except for a lone connection with no pulling or walling.
              if (chains_cnt > min_ch_cnt)
                { if (trintakle.w.jt_conn_cnt != 1 || tpulling != null || twalling != null)
                    takle_stretch(1, ppos, difv / llay, 0.5f);
                }
              else
                { float adiv = 0.9f;
                  float li; // long i part
                  float ang; // angle to i part position

                  // Example: 7 links spanning 2.1 give li = 0.41 - 0.3 = 0.11.
                  li = chain_len - (difv.magnitude / (0f + chains_cnt));
                  if (li < 0) li = 0;
                  ang = Mathf.Atan2(difv.y, difv.x) + Mathf.PI / 2;
                  Vector2 iva = new Vector2(Mathf.Cos(ang), Mathf.Sin(ang)) * li;
                  float tv_len = 50; // target velocity data
  
                  // While a hold timer runs, links keep 99% of their own velocity instead of 10%.
                  if (hold_tm0 != 0) adiv = 0.01f;
                  // The first and tail links are skipped; the tail is pinned or driven elsewhere.
                  for (int i = 1; i < chains_cnt-1; i++)
                    { Vector2 tv; // target velocity
                      Vector3 fpos, vsub;
                      float tvg0;
 
                      tv = ppos + difv * ((1f+i) / (0f+chains_cnt)) + ((i % 2 != 0) ? iva : -iva);
                      fpos = chains[i].trigid.transform.position;
                      // Velocity needed to reach the target within one frame, capped at 50.
                      vsub = (new Vector3(tv.x - fpos.x, tv.y - fpos.y, 0)) / dt;
                      tvg0 = vsub.magnitude;
                      if (tvg0 > tv_len)
                        { vsub = vsub / tvg0 * tv_len;
                        }
                      chains[i].trigid.velocity = (chains[i].trigid.velocity) * (1 - adiv) + vsub * adiv;
                    }
                }
                // Link count and base pulling adjust only while no hold timer is set.
                if (hold_tm0 == 0)
                {
                  float fhdist;
                  fhdist = llay0 - llay;
                  if (fhdist < 0) fhdist = 0;
                  float clip_len;
                  clip_len = (jt_connb != null) ? 5f + fhdist * 10f : 32f;

                  // magic coefficient to reduce oscillation number, reduce chains_cnt first, then make shorter chains last ones
                  float mcff = 1.02f;  //           1 is worse
                  // conditions below can be overrided by condition above and cannot override each other
                  if (chains_cnt > min_ch_cnt
                      && (llay < (llcr - chain_len * 1) * mcff || jt_connb == null))
                      make_sub_chain();
                  else if (jt_connb != null && chains_cnt < chains_max_cnt && llay > (llcr + chain_len * 1) * mcff)
                      make_add_chain(pin_pos());
                  float kst = trintakle.w.jts_len;
                  // Beyond jts_len the base is pulled toward the pin with gain (llay/kst - 1) *
                  // 1.06, and speed is capped at 36; kst 4 and llay 5 give 0.265.
                  if (llay > kst && jt_connb != null)
                    { 
                      Vector3 v0;
                      Vector2 fp;
                      float fil;

                      v0 = (Vector2)jt_bass.rigidbody.velocity;
                      fp = pin_pos() - (Vector2)jt_bass.position;
                      fil = (llay / kst - 1f) * 1.06f;
                      v0 = v0 + new Vector3(fp.x * fil, fp.y * fil, 0);

                      if (((Vector2)v0).magnitude > 36f)
                        { v0 = v0 / ((Vector2)v0).magnitude * 36;
                        }
                      jt_bass.rigidbody.velocity = v0;
                    }

                  // Past 1.22 times the maximum (6.50) a pinned rope snaps off with a drop sound,
                  // except in room 2, level 18.
                  if ((llay > llmax * 1.22f))
                    { if (!(world.w.room == 2 && world.w.level == 18))
                        { tj_detach();
                          sounds.play(snd.sdrop);
                        }
                    }
                }
            }
        }
      explore_trace();
      // The released flag lasts until the rope has shrunk back to its minimum count.
      if (is_released == true && chains_cnt <= min_ch_cnt)
        { is_released = false;
        }
    }
  /// <summary>
  /// The pull target is the pointer for tpulling, base + ghost_p for a ghost, and otherwise the
  /// wall anchor from the wall entity.
  /// </summary>
  public void behave_pulling()
    { float dt = Time.deltaTime;
      Vector2 appos, ppos0, pdif;

      float llmax = chain_len * chains_max_cnt;

      if (tpulling == this) appos = world.w.is_helpmode ? help_sym.mp : control.mp;
      else if (is_as_ghost) appos = (Vector2)jt_bass.position + ghost_p;
      else 
        { tw_anc = tw_walle.conn_pos(this);
          appos = tw_wall.position + tw_anc;
        }
      ppos0 = jt_bass.position;
      pdif = appos - ppos0;
      float pdlen = pdif.magnitude;
      // Clamped so the later divisions by pdlen stay finite.
      if (pdlen < 0.001f) pdlen = 0.001f;

      if (tpulling == this)
        { if (pdlen > llmax * 1f)
            is_fullstretch = true;
          else
            is_fullstretch = false;

          // The pointer target is limited to the circle of full rope length around the base.
          if (pdlen > llmax)
            { appos = ppos0 + new Vector2(pdif.x / pdlen * llmax, pdif.y / pdlen * llmax);
              pdif = pdif / pdlen * llmax;
              pdlen = chain_len * chains_max_cnt;
            }
          takle_stretch(0, ppos0, pdif / pdlen, 1f);

          // if takle and connections count is big, then pulling all rope to chars position moves char to the takle
          int add_chf;
          add_chf = 2;
          // With other ropes attached, pulling also drags the base along pdif, scaled by pd
          // squared and the connection count; pdlen 3.0 gives pd = 0.409 and pd² = 0.167.
          if (trintakle.w.jt_conn_cnt > 0 && chains_cnt > add_chf && chains_cnt < chains_max_cnt)
            { float pd;
              pd = (pdlen - chain_len * add_chf) / (chain_len * chains_max_cnt);
              if (pd > 1) pd = 1;
              Vector3 vch, vr0;
              vch = pdif * dt * 70f * trintakle.w.jt_conn_cnt;
              vr0 = jt_bass.rigidbody.velocity + vch * pd * pd;
              jt_bass.rigidbody.velocity = vr0;
            }

          if (chains_cnt > 1)
            { 
              Vector2 q0;
              q0 = chains[chains_cnt-1].trigid.transform.position;
              if (trintakle.w.is_helpmode) q0 = help_sym.mp;
              // The tail (or the help pointer) is tested against connectable entities; a
              // successful attach ends pulling at once.
              entity e1 = entity.test_2connect(q0, this);
              if (e1 != null)
                { if (tj_attach(e1, entity.t2c_anch))
                    { tpulling = null;
                      return;
                    }
                }
            }
        }
      else if (twalling == this)
        { if (chains_cnt != 0)
          chain_last.trigid.transform.position = appos;

          takle_stretch(0, ppos0, pdif / pdlen, 0.7f);
          tw_time -= dt;
          if (tw_time <= 0)
            { tj_attach(tw_walle, tw_anc);
              twalling = null;
              return;
            }
        }
      else
        { takle_stretch(0, ppos0, pdif / pdlen, 0.03f);
        }

      // Adjusts one link per call: one is added when the target lies more than one link beyond the
      // current length, and one removed when it is nearer than the current length. The first link
      // plays the next of three pull sounds in turn.
      float lqmin;
      lqmin = chain_len * chains_cnt;
      if (pdlen > lqmin + chain_len)
        { if (chains_cnt < chains_max_cnt)
            { if(chains_cnt == 0)
                { switch (spull_ind)
                   { case 0: sounds.play(snd.spull); break;
                     case 1: sounds.play(snd.spull1); break;
                     case 2: sounds.play(snd.spull2); break;
                   }
                  spull_ind = (spull_ind+1) % 3;
                }
              make_add_chain(appos);
            }
        }
      else if (pdlen < lqmin)
        { if (chains_cnt != 0)
            make_sub_chain();
        }
    }
  /// <summary>
  /// In help mode, room 0 level 0 gets no trace update and the trace is left as it was.
  /// </summary>
  public void explore_trace()
    {
      if (world.w.is_helpmode)
        if (world.w.level == 0 && world.w.room == 0) return;

      Vector2 ppos = jt_bass.position;
      int jt_conn_cnt = trintakle.w.jt_conn_cnt;
      bool is_jp = false;
      // A preview is made only when a jump is possible: either nobody is pulling and 2 or more
      // ropes are attached, or this rope is pulling with at least one attached.
      if (trintakle.w.is_jumpable && trintakle.w.rigidbody.isKinematic == false)
        if ((tpulling == null && jt_conn_cnt > 1) || (tpulling == this && jt_conn_cnt > 0))
        { int pvs_n = trcp_vs.Length;
          Vector2 vl;
          vl = new Vector2(0f, 0f);
          // The jump points from the tail toward the base.
          if (jt_bass && chain_last) vl = jt_bass.position - chain_last.trigid.transform.position;
          
          jump_dir = vl;
          float dv = vl.magnitude;
          if (dv > 0.001f && is_maxlen)
            { float val = dv * 2;
              if (val < 4f) val = 4f; if (val > 13f) val = 13f;
              val *= jmp_pow;
              vl = vl / vl.magnitude * val;
              Vector2 apdif = new Vector2(0, 0);
              float dtm, dtmf;
              // Each of the 23 segments advances 0.2 s, with gravity scaled by 1.05.
              dtm = 0.2f;
              Vector2 s0 = ppos, s1;
              trcp_vs[0] = s0;

              bool is_wlup = false;
              for (int i = 1; i < pvs_n; i++)
                { Vector4 ip;
                  s1 = ppos + apdif + vl * dtm;
                  // A hit is reported by x > -555; the segment right after a bounce is not tested
                  // again.
                  ip = is_wlup ? new Vector4(-5555, 0, 0, 0) : batut.test_intersect(s0, s1);
                  if (ip.x > -555)
                    { Vector2 ds0, ds1;
                      ds0 = s0 - s1;
                      s1 = new Vector2(ip.x, ip.y);
                      ds1 = s0 - s1;
                      // Only the fraction of the step up to the hit point is integrated.
                      dtmf = dtm * (ds1.magnitude / ds0.magnitude);

                      apdif = apdif + vl * dtmf;
                      vl = vl + (Vector2)Physics.gravity * dtmf * 1.05f;
                      // After a bounce, the direction becomes angle ip.z and the speed is scaled
                      // by ip.w.
                      vl = new Vector2(Mathf.Cos(ip.z), Mathf.Sin(ip.z)) * vl.magnitude * ip.w;

                      is_wlup = true;
                    }
                  else
                    { apdif = apdif + vl * dtm;
                      vl = vl + (Vector2)Physics.gravity * dtm * 1.05f;
                      is_wlup = false;
                    }
                  Debug.DrawLine(s0, s1, Color.black);
                  Debug.DrawLine(s0, s0 + new Vector2(0.1f * i, 0), Color.green);
                  trcp_vs[i] = s1;
                  s0 = s1;
                }
              trc_p.update_mesh();
              is_jp = true;
              is_jumpready = true;
            }
        }
      // The trace is hidden whenever no arc was computed this step.
      if (!is_jp) trc_p.hide();
    }

 /// <summary>
 /// For each dynamic link from f_i onward, targets bp + bmk * chain_len * (i+1), so bmk should be a
 /// unit vector. The one-frame velocity to reach the target is capped at 50 and blended with the
 /// current velocity by st_k.
 /// </summary>
 public void takle_stretch(int f_i, Vector2 bp, Vector2 bmk, float st_k)
    { float dt = Time.deltaTime;

      for (int i = f_i; i < chains_cnt; i++)
        { if (chains[i].trigid.isKinematic == false)
            { Vector3 vchl, vr0;
              Vector2 tv;
              float tv_len = 50; // target velocity data
              float tvg0;
              tv = bp + (bmk) * (chain_len * (1 + i));

              vchl = chains[i].trigid.transform.position;
              vr0 = new Vector3(tv.x - vchl.x, tv.y - vchl.y, 0) / dt;

              tvg0 = vr0.magnitude;
              if (tvg0 > tv_len)
                { vr0 = vr0 / tvg0 * tv_len;
                }
              vr0 = (chains[i].trigid.velocity) * (1 - st_k) + vr0 * st_k;
              chains[i].trigid.velocity = vr0;
            }
        }
    }
  #region statics
  /// <summary>
  /// Gives 0 unless exactly one rope is attached. Otherwise it takes the pinned body's position and
  /// returns its distance to mp over 10.66, capped at 1, so a distance of 5.33 gives 0.5.
  /// </summary>
  public static float stretch_k_from(Vector2 mp)
    { float tlinksf = 0;
      if (trintakle.w.jt_conn_cnt == 1)
        { Vector2 pp = new Vector2(0, 0);
          for (int i = 0; i < trintakle.w.n_takles; i++)
            { jtakle j = trintakle.w.takles[i];
              if (j.jt_connb)        
                { pp = j.jt_connb.position; }
            }
          tlinksf = (pp - mp).magnitude / (chain_len * chains_max_cnt * 2);
          if (tlinksf > 1) tlinksf = 1;
        }
      return tlinksf;
    }
  #endregion


  /// <summary>
  /// Builds cnp as a smoothed polyline: trin (only if more than 0.02 from the base), the base, then
  /// each link, with the last point replaced by the wall anchor while latching.
  /// </summary>
  public void make_cnpcalc()
    { // make cn points
      int cncn;
      int si;

      cncn = chains_cnt + 1;

      if (cncn < 2)
        { cnp = new Vector2[1];
          cnp[0] = new Vector2(0, 0);
        }
      else
      { Vector2 trinp, ppp, bpp;
        bool is_bt;

        trinp = trin.position;
        bpp = jt_bass.position;
        // A second leading point is added only when trin and the base differ.
        is_bt = ((bpp - trinp).magnitude > 0.02f) ? true : false;

        si = 1; if (is_bt) { si = 2; cncn++; }

        cn_lens = new float[cncn];
        cnp = new Vector2[cncn];

        if (is_bt)
          { cnp[0] = trinp;
            cnp[1] = bpp;
          }
        else
            cnp[0] = bpp;
        for (int i = si; i < cncn; i++)
          { ppp = chains[i - si].trigid.position;
            cnp[i] = ppp;
          }
        if (twalling == this) cnp[cncn - 1] = tw_wall.position + tw_anc;

        {  Vector2 gp0;
           gp0 = cnp[0];
           // Interior points get 1-2-1 weights; gp0 keeps the unsmoothed previous point, so points
           // 0, 1, 4 make the middle (0 + 4 + 2)/4 = 1.5.
           for (int i = 1; i < cncn-1; i++)
             { Vector2 tgp;
               tgp = cnp[i];
               cnp[i] = (gp0 + cnp[i + 1] + cnp[i] * 2) / 4;
               gp0 = tgp;
             }
        }
      }
    }
  /// <summary>
  /// Tests segment p0–p1 against each link's segment to its joint's connected body (offset by
  /// jb_anc), then against base→tail; it needs at least one link.
  /// </summary>
  public bool test_intersect(Vector2 p0, Vector2 p1)
    { bool o = false;
      Vector2 s0, s1;

      for (int i = 0; i < chains_cnt && o == false; i++)
        { if (chains[i])
            { s0 = chains[i].trigid.transform.position;
              s1 = chains[i].jt.connectedBody.transform.position;
              s1.x += chains[i].jb_anc.x;
              s1.y += chains[i].jb_anc.y;

              if (logic.intersect(p0, p1, s0, s1))
                { o = true;
                }
            }
        }
      if (o == false)
        { s0 = jt_bass.position;
          s1 = chains[chains_cnt-1].trigid.transform.position;

          if (logic.intersect(p0, p1, s0, s1))
             o = true;          
        }

      return o;
    }
  /// <summary>
  /// Average link velocity over chains_cnt.
  /// </summary>
  public Vector2 mid_vel_get()
    { float div = (float)chains_cnt;
      Vector3 v3 = new Vector2(0,0);
      if (chains != null)
        for (int i = 0; i < chains_cnt; i++)
          { jtakle_chain c = chains[i];
            v3 = v3 + c.trigid.velocity;
          }
      return new Vector2(v3.x / div, v3.y / div);
    }
  /// <summary>
  /// Pinning is dropped first, so the rope then follows the pointer freely.
  /// </summary>
  public void make_tpulling()
    { tpulling = this;
      tj_detach();
      is_fullstretch = false;
      is_as_ghost = false;
    }
  /// <summary>
  /// Records the wall entity, its transform and the anchor offset, and starts the 0.6 s latch
  /// timer.
  /// </summary>
  public void make_twalling(entity wll, Vector2 anc)
    { twalling = this;
      tw_walle = wll;
      tw_wall = tw_walle.transform;
      tw_anc = anc;
      tw_time = tw_time_start;
      
       if (!world.w.is_helpmode)
       particler.create(tw_wall.position + new Vector3(0f, 0f, -2f), 10, 3 + (int)(Random.value * 3), 1.5f);
      
      is_fullstretch = false;
    }
  public void make_trelease()
    { 

      // A jump happens only when other ropes are attached, this one is unpinned and stretched, and
      // the body may jump.
      if (trintakle.w.jt_conn_cnt > 0 && jt_connb == null                                                             
          && stretch_jk != 0                                                                                
          && trintakle.w.is_jumpable)
        { trintakle.w.jump_tm = 0.22f * (float)trintakle.w.jt_conn_cnt * stretch_jk;

         Vector2 apdif = new Vector2(0, 0);

          if (jt_bass && chain_last)
             apdif = jt_bass.position - chain_last.trigid.transform.position;
          float vl = apdif.magnitude * 2f;
          if (vl < 4f) vl = 4f;
          if (vl > 13f) vl = 13f;
          // Below maximum length the speed is multiplied by 5.6·√stretch_jk; distance 4.5 gives 9,
          // and stretch_jk 0.25 gives 9 * 5.6 * 0.5 = 25.2. At maximum length the jump time is
          // halved and jmp_pow applies instead.
          if (is_maxlen == false)
            { float stkk = stretch_jk;
              vl *= 5.6f * Mathf.Sqrt(stkk);
            }
          else
            { trintakle.w.jump_tm /= 2;
              vl *= jmp_pow;
            }
          trintakle.w.make_jump(apdif / apdif.magnitude * vl, is_maxlen);
        }

      if (twalling == this) twalling = null;
      if (tpulling == this) tpulling = null;


      // Starts the is_just_released countdown that explore decrements.
      is_just_released = 1 + chains_cnt;
      is_released = true;
    }
  /// <summary>
  /// Attaches only an unpinned rope with links whose pin is not within 3 units, on both axes, of
  /// another rope's pin or wall anchor; it returns whether it attached.
  /// </summary>
  public bool tj_attach(entity ab, Vector2 f_anc)
    { bool is_att = false;
      if (jt_connb == null && chains_cnt != 0)
        { is_att = is_free_position();
          if (is_att == true)
            { Vector2 df0, df0_jtb; 

              df0 = pin_pos();
              df0_jtb = (Vector2)jt_bass.transform.position;

              // Short ropes are first padded to chains_min_cnt with links added toward the pin.
              if (chains_cnt < chains_min_cnt)
                { 
                  int cnt_df = chains_min_cnt - chains_cnt;

                  float df0_jtbang = Mathf.Atan2((df0 - df0_jtb).y, (df0 - df0_jtb).x);
                  float df0_jtblen = (df0 - df0_jtb).magnitude;
                  float jt_lenew = chain_len * chains_min_cnt;
                  
                  Vector2 v2_1 = new Vector2(Mathf.Cos(df0_jtbang), Mathf.Sin(df0_jtbang));
                  Vector2 dch = new Vector2(Mathf.Cos(df0_jtbang - Mathf.PI/2),
                                            Mathf.Sin(df0_jtbang - Mathf.PI/2))
                                                * ((jt_lenew - df0_jtblen) / (0f + cnt_df));

                  for (int i = chains_cnt; i < chains_min_cnt; i++)
                  { make_add_chain(df0);
                  }
                }
              chain_last.trigid.isKinematic = true;
            
              jt_conne = ab;
              jt_connb = ab.transform;

              {Vector2 pos0 = jt_connb.position;
               jtf_anc = f_anc;
               jt_conne.make_connect(this, pos0 + jtf_anc);
               // The offset from the anchor point to the current tail is what explore then decays,
               // so the tail eases onto the anchor.
               jt_anc = df0 - (pos0 + jtf_anc);

               trintakle.w.make_attach(thisj_idx);
               // A wall latch attaches without particles.
               if (twalling != this)
                if (!world.w.is_helpmode)
                { particler.create((Vector3)pos0 + new Vector3(0f, 0f, -2f), 10, 6 + (int)(Random.value * 4), 1.5f);
                }
              }

              sounds.play(snd.scan_hang);
            }
        }
      return is_att;
    }
  /// <summary>
  /// Acts only when pinned: clears the hold timer, frees the tail to physics, notifies trintakle.w
  /// and marks the rope released.
  /// </summary>
  public void tj_detach()
    { if (jt_connb)
        { jt_conne.make_unconnect();
          hold_tm = 0; hold_tm0 = 0;
          jt_connb = null;
          jt_conne = null;
          chain_last.trigid.isKinematic = false;
          trintakle.w.make_detach();
          is_released = true;
          sounds.play(snd.stakle_cut);
        }
    }
  /// <summary>
  /// Drops any pin and ends pulling or walling; if no ropes stay attached, whichever rope is being
  /// pulled is also released.
  /// </summary>
  public void tj_break()
    {
      if (jt_connb)
        { tj_detach();
        }
      if (this == tpulling || this == twalling)
        { make_trelease();
        }

      if (trintakle.w.jt_conn_cnt == 0 && tpulling)
        { tpulling.make_trelease();
        }      
    }
  /// <summary>
  /// -555 marks another rope with neither a pin nor a wall latch; it is skipped.
  /// </summary>
  public bool is_free_position()
    { bool o = true;
      float dnst = 3f;
      Vector2 d0 = pin_pos();
      for (int i = 0; i < trintakle.w.takles.Length && o; i++)
        if (trintakle.w.takles[i] != this)        
          { Vector2 di;
            di = new Vector2(-555, -555);
            if (trintakle.w.takles[i].jt_connb)
              { di = trintakle.w.takles[i].pin_pos();
              }          
            else if (twalling == trintakle.w.takles[i])
              { di = tw_wall.position + tw_anc;
              }
            if (di.x > -500)
              { Vector2 d1;
                d1 = di - d0;
                if (Mathf.Abs(d1.x) < dnst && Mathf.Abs(d1.y) < dnst)
                  { o = false; }
              }
          }
      return o;
    }
  /// <summary>
  /// The tail link's position, or the base when there are no links.
  /// </summary>
  public Vector2 pin_pos()
    { Vector2 o = new Vector2(0, 0);
      if (chains_cnt != 0)
        o = chains[chains_cnt - 1].trigid.transform.position;
      else
        o = jt_bass.transform.position;
      return o;
    }
  /// <summary>
  /// Velocity of the third link from the tail; zero with 2 links or fewer.
  /// </summary>
  public Vector2 pin_vel()
    { Vector2 o = new Vector2(0, 0);
      if (chains_cnt > 2)
        o = chains[chains_cnt - 3].trigid.velocity;
      return o;
    }
}
