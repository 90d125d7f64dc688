/*
 * Central sound player: Awake registers the single instance in w and sets up looped sources, then
 * static methods map the snd, l_snd and snd_bg enums to the AudioSource fields and play, stop or
 * pause them. Every snd request goes through sss_by_snd, which also writes the shared statics sss1
 * and sss1_dl, so callers read those right after it for a second, delayed source. Looped sounds
 * are reference-counted in lp_snds so several users can share one source, and background music
 * keeps its current track in snd_bg_cur. Awake must run before any static call, since they all
 * reach the sources through w.
 */
using UnityEngine;

/// <summary>
/// Звуки игры.
/// </summary>
public class sounds : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static method reaches the AudioSource fields through it, so with several
    /// instances the last one to wake is the one used.
    /// </summary>
    public static sounds w;

    /// <summary>
    /// Starts as smusic_off, which sss_by_sndbg maps to no source, so the first play_bg has nothing
    /// to stop.
    /// </summary>
    private static snd_bg snd_bg_cur = snd_bg.smusic_off;

    /// <summary>
    /// When false, play, stop, inc_loop, dec_loop, stop_all and pause_snds return at once, so the
    /// loop counters are not changed while sound is off.
    /// </summary>
    public static bool snd_on = true;
    public static bool mus_on = true;

    /* эти звуки могут игратьтся "на стыках" в нескольких местах с разной скоростью,
     * поэтому, для задержки, 2-й звук - будет играть с задержкой */
    public static AudioSource sss1 = null;
    /// <summary>
    /// sss_by_snd resets these to null and 0 and then sets them, so they describe only the sound
    /// looked up last.
    /// </summary>
    public static float sss1_dl = 0;

    /* пауза - звуки не играют */
    public static bool is_paused = false;

    // звуки, вызванные анимациями
    public AudioSource snewspaper;
    public AudioSource szomboyashik;

    public GameObject __________________gum__;
    public AudioSource sbubble_blow;
    public AudioSource sbubble_inflate;
    public AudioSource ssurprise;
    public AudioSource schaaw;
    public AudioSource schew;
    public AudioSource shrap;
    public AudioSource sdrop;
    public AudioSource sfinal;
    public AudioSource sflight_airline;
    public AudioSource sflight_simple;
    public AudioSource spull;
    public AudioSource spull1;
    public AudioSource spull2;

    public AudioSource sstart;

    public AudioSource stakle_cut;
    public AudioSource sflyout;

    public AudioSource sdead_by_spin;
    public AudioSource sdead_by_clock;
    public AudioSource sdead_by_elcity;

    public GameObject __________________gui__;
    public AudioSource swin;
    public AudioSource sroom_ch;
    public AudioSource sroom_sel;

    public AudioSource sbutton;
    public AudioSource scount;
    public AudioSource scount1;
    public AudioSource scount2;
    public AudioSource shiscore;

    public AudioSource smusic_0;
    public AudioSource smusic_menu;

    public GameObject __________________objects__;
    public AudioSource sbatut_jump;
    public AudioSource scan_hang;
    public AudioSource scan_hang1;
    public AudioSource scan_rotation;
    public AudioSource scancap_fall;
    public AudioSource scoin_get0;
    public AudioSource scoin_get1;
    public AudioSource scoin_get2;
    public AudioSource scoin_proyob;
    public AudioSource selcity_clock;
    public AudioSource selcity_fade;
    public AudioSource selcity_get;
    public AudioSource selcity_work;
    public AudioSource sgoodtrash_get;
    public AudioSource sspike_rotation;
    public AudioSource steleport_ation;
    public AudioSource steleport_ation1;
    public AudioSource stimer;

    public GameObject __________________start_clip__;
    public AudioSource sc_jelly_fill;
    public AudioSource sc_jelly_out;

    public AudioSource sc_refreg_close;
    public AudioSource sc_idea;
    public AudioSource sc_blink;
    public AudioSource sc_mouse_sorrw;
    public AudioSource sc_lick;
    public AudioSource sc_refreg_open;
    public AudioSource sc_thought;
    public AudioSource sc_look_up;
    public AudioSource sc_jump_down;
    public AudioSource sc_surprised;
    public AudioSource sc_step;

    /// <summary>
    /// One counter per l_snd value, indexed by the enum's int value; it counts current users of
    /// that looped source.
    /// </summary>
    public int[] lp_snds; // зацикленные звуки


    private void Awake()
    {
        w = this;

        // громкость
        float vol = 1f;
        // Only selcity_work gets a reduced volume here: 1 × 0.7 = 0.7; Awake leaves the other
        // sources at their inspector volume.
        selcity_work.volume = vol * 0.7f;

        // ЗАЦИКЛИВАНИЯ

            scan_rotation.loop = true;
            selcity_clock.loop = true;
            selcity_work.loop = true;
            sspike_rotation.loop = true;
            stimer.loop = true;

        // Five counters, one for each l_snd case in sss_by_lsn; stop_all and pause_snds use the
        // same count of 5.
        int ls_cnt = 5;
        lp_snds = new int[ls_cnt];
        for (int i = 0; i < ls_cnt; i++)
            lp_snds[i] = 0;

            // Both music tracks loop; play_bg starts them once and they keep playing until another
            // track is chosen.
            smusic_0.loop = true;
            smusic_menu.loop = true;
    }


    // звук на AudioSource
    public static AudioSource sss_by_snd(snd ss)
    {
        // A snd value with no case below leaves sss null.
        AudioSource sss = null;

        // Cleared first so a pair set by an earlier lookup is not carried over to the next sound.
        sss1 = null;
        sss1_dl = 0;

        switch (ss)
        {
            // звуки, вызванные анимациями

            case snd.sbubble_blow: sss = w.sbubble_blow; break;
            case snd.sbubble_inflate: sss = w.sbubble_inflate; break;
            case snd.ssurprise: sss = w.ssurprise; break;
            case snd.schaaw: sss = w.schaaw; break;
            case snd.schew: sss = w.schew; break;
            case snd.shrap: sss = w.shrap; break;
            case snd.sdrop: sss = w.sdrop; break;
            case snd.sfinal: sss = w.sfinal; break;
            case snd.sflight_airline: sss = w.sflight_airline; break;
            case snd.sflight_simple: sss = w.sflight_simple; break;
            case snd.spull: sss = w.spull; break;
            case snd.spull1: sss = w.spull1; break;
            case snd.spull2: sss = w.spull2; break;

            case snd.sstart: sss = w.sstart; break;

            case snd.stakle_cut: sss = w.stakle_cut; break;
            case snd.sflyout: sss = w.sflyout; break;

            case snd.sdead_by_spin: sss = w.sdead_by_spin; break;
            case snd.sdead_by_clock: sss = w.sdead_by_clock; break;
            case snd.sdead_by_elcity: sss = w.sdead_by_elcity; break;

            case snd.snewspaper: sss = w.snewspaper; break;
            case snd.szomboyashik: sss = w.szomboyashik; break;
            case snd.swin: sss = w.swin; break;
            case snd.sroom_ch: sss = w.sroom_ch; break;
            case snd.sroom_sel: sss = w.sroom_sel; break;

            case snd.sbutton: sss = w.sbutton; break;
            case snd.scount: sss = w.scount; break;
            case snd.scount1: sss = w.scount1; break;
            case snd.scount2: sss = w.scount2; break;
            case snd.shiscore: sss = w.shiscore; break;

            case snd.sbatut_jump: sss = w.sbatut_jump; break;
            // scan_hang0 plays only scan_hang, while scan_hang below also queues scan_hang1.
            case snd.scan_hang0: sss = w.scan_hang; break;
            case snd.scan_hang:
                sss = w.scan_hang;
                sss1 = w.scan_hang1;
                // play passes this to the ulong overload of AudioSource.Play, which Unity reads as
                // a delay in samples, so scan_hang1 starts after scan_hang begins.
                sss1_dl = 6174f;
                break;
            case snd.scan_rotation: sss = w.scan_rotation; break;
            case snd.scancap_fall: sss = w.scancap_fall; break;
            case snd.scoin_get0: sss = w.scoin_get0; break;
            case snd.scoin_get1: sss = w.scoin_get1; break;
            case snd.scoin_get2: sss = w.scoin_get2; break;
            case snd.scoin_proyob: sss = w.scoin_proyob; break;
            case snd.selcity_clock: sss = w.selcity_clock; break;
            case snd.selcity_fade: sss = w.selcity_fade; break;
            case snd.selcity_get: sss = w.selcity_get; break;
            case snd.selcity_work: sss = w.selcity_work; break;
            case snd.sgoodtrash_get: sss = w.sgoodtrash_get; break;
            case snd.sspike_rotation: sss = w.sspike_rotation; break;
            case snd.steleport_ation: sss = w.steleport_ation; break;
            case snd.steleport_ation1: sss = w.steleport_ation1; break;
            case snd.stimer: sss = w.stimer; break;

            case snd.sc_jelly_fill: sss = w.sc_jelly_fill; break;
            case snd.sc_jelly_out: sss = w.sc_jelly_out; break;

            case snd.sc_refreg_close: sss = w.sc_refreg_close; break;
            case snd.sc_idea: sss = w.sc_idea; break;
            case snd.sc_blink: sss = w.sc_blink; break;
            case snd.sc_mouse_sorrw: sss = w.sc_mouse_sorrw; break;
            case snd.sc_lick: sss = w.sc_lick; break;
            case snd.sc_refreg_open: sss = w.sc_refreg_open; break;
            case snd.sc_thought: sss = w.sc_thought; break;
            case snd.sc_look_up: sss = w.sc_look_up; break;
            case snd.sc_jump_down: sss = w.sc_jump_down; break;
            case snd.sc_surprised: sss = w.sc_surprised; break;
            case snd.sc_step: sss = w.sc_step; break;
        }

        return sss;
    }
    /// <summary>
    /// Maps the five looped ids to the same sources sss_by_snd returns for the matching snd names,
    /// so stop_all and pause_snds reach these sources both ways.
    /// </summary>
    public static AudioSource sss_by_lsn(l_snd lsn)
    {
        AudioSource sss = null;
        switch (lsn)
        {
            case l_snd.ls_can_rotation: sss = w.scan_rotation; break;
            case l_snd.ls_elcity_clock: sss = w.selcity_clock; break;
            case l_snd.ls_elcity_work: sss = w.selcity_work; break;
            case l_snd.ls_spike_rotation: sss = w.sspike_rotation; break;
            case l_snd.ls_timer: sss = w.stimer; break;
        }

        return sss;
    }

    public static void play(snd ss) // проигрывает звук (в зависимости от настроек)
    {
        if (!snd_on)
            return;

        // The lookup must come before the sss1 check, because sss_by_snd is what sets or clears
        // sss1 for this sound.
        AudioSource sss = sss_by_snd(ss);
        sss.Play();

        // For snd.scan_hang, scan_hang starts now and scan_hang1 after the 6174 delay; for every
        // other sound sss1 is null and only one source plays.
        if (sss1 != null)
            sss1.Play((ulong)sss1_dl);
    }

    public static void stop(snd ss) // останавливает звук (в зависимости от настроек)
    {
        if (!snd_on)
            return;

        AudioSource sss = sss_by_snd(ss);
        sss.Stop();

        // Unity's object-to-bool test: false for null or a destroyed source.
        if (sss1)
            sss1.Stop();
    }

    public static void inc_loop(l_snd lsn) // при первом включении запускает зацикленный звук (считая число включений)
    {
        if (!snd_on)
            return;

        // Only the first user starts the source; while paused the counter still rises and
        // pause_snds(false) starts it later. Example: two users raise the counter to 2 and Play
        // runs once.
        if (w.lp_snds[(int)lsn] == 0 && !is_paused)
            sss_by_lsn(lsn).Play();

        w.lp_snds[(int)lsn]++;


    }
    public static void dec_loop(l_snd lsn)
    {
        if (!snd_on)
            return;

        w.lp_snds[(int)lsn]--;

        // Stops only when the last user leaves: 2 → 1 keeps playing, 1 → 0 stops.
        if (w.lp_snds[(int)lsn] == 0) // при выключении
            sss_by_lsn(lsn).Stop();
    }



    /// <summary>
    /// Clears the paused flag, stops every snd value 0 to 59 with its paired source, then zeroes
    /// all five loop counters and stops the looped sources, so the next inc_loop starts each of
    /// them anew.
    /// </summary>
    public static void stop_all() // отключает все звуки, а также сбрасывает счётчики зацикленных звуков для новой игры
    {
        if (!snd_on)
            return;

        is_paused = false;

        // все остальные
        for (int i = 0; i< 60; i++)
        {
            // Casting the index walks the snd enum by its underlying values; each lookup refreshes
            // sss1, so the check below stops this sound's pair.
            snd nm3 = (snd)i;
            AudioSource sss = sss_by_snd(nm3);
            sss.Stop();

            if (sss1)
                sss1.Stop();
        }

        int ls_cnt = 5;
        for (int i= 0; i< ls_cnt; i++)
        {
            w.lp_snds[i] = 0;
            l_snd nm3 = (l_snd)i;
            sss_by_lsn(nm3).Stop();
        }
    }

    /// <summary>
    /// true pauses every snd and looped source; false stops the snd sources rather than resuming
    /// them, and plays only looped sources whose counter is nonzero, which also starts loops that
    /// inc_loop counted during the pause.
    /// </summary>
    public static void pause_snds(bool _pse)
    {
        if (!snd_on)
            return;

        is_paused = _pse;

        int ls_cnt = 5;

        if (is_paused)
        {
            // все остальные
            for (int i = 0; i < 60; i++)
            {
                snd nm3 = (snd)i;
                AudioSource sss = sss_by_snd(nm3);
                sss.Pause();

                if (sss1)
                    sss1.Pause();
            }
            for (int i = 0; i < ls_cnt; i++)
            {
                l_snd nm3 = (l_snd)i;
                AudioSource sss = sss_by_lsn(nm3);
                sss.Pause();
            }
        }
        else
        {
            // все остальные
            for (int i = 0; i < 60; i++)
            {
                snd nm3 = (snd)i;
                AudioSource sss = sss_by_snd(nm3);
                sss.Stop();

                if (sss1)
                    sss1.Stop();
            }
            for (int i = 0; i < ls_cnt; i++)
            {
                if (w.lp_snds[i] != 0)
                {
                    l_snd nm3 = (l_snd)i;
                    AudioSource sss = sss_by_lsn(nm3);
                    sss.Play();
                }
            }
        }
    }

    // BG начало
    public static AudioSource sss_by_sndbg(snd_bg ss)
    {
        // smusic_off has no case and returns null, which play_bg checks for.
        AudioSource sss = null;

        switch (ss)
        {
            case snd_bg.smusic_0: sss = sounds.w.smusic_0; break;
            // smusic_0a shares smusic_0's source.
            case snd_bg.smusic_0a: sss = sounds.w.smusic_0; break;
            case snd_bg.smusic_menu: sss = sounds.w.smusic_menu; break;
        }

        return sss;
    }

    public static void play_bg(snd_bg nbg, float _vl = 1.0f) // проигрывает фоновую музыку (в зависимости от настроек)
    {
        // With music off, only a request for smusic_off gets through, and that stops whatever
        // track is current.
        if (!mus_on && nbg!= snd_bg.smusic_off)
            return;

        // Asking for the current track again does nothing, not even a volume change; going from
        // smusic_0 to smusic_0a stops and replays the same source, restarting it at the new
        // volume.
        if (nbg !=snd_bg_cur)
        {
            AudioSource sss = sss_by_sndbg(snd_bg_cur);
            if (sss)
                sss.Stop();

            sss = sss_by_sndbg(nbg);
            if (sss)
            {
                sss.volume = _vl;
                sss.Play();
            }

            snd_bg_cur = nbg;
        }
    }
    public static void bg_volume(float _vl)
    {
        // Needed because smusic_off maps to no source; this does not check mus_on.
        if (snd_bg_cur != snd_bg.smusic_off)
        {
            AudioSource sss = sss_by_sndbg(snd_bg_cur);
            sss.volume = _vl;
        }
    }
    // BG конец
    //==========
}
