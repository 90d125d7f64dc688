/*
 * Shows the results panel after a level and reveals its contents in a timed sequence. create()
 * instantiates the panel prefab under the GUI root, stores it in the static w and calls init().
 * init() builds the buttons, lays out and blanks the score labels and coin sprites, and makes the
 * full-screen fader opaque black. Update() then runs the staged blocks in order: fader fade-out,
 * panel fade-in, coins, three counting score lines, total, best-score badge. Each block clears
 * cntue, so only the first unfinished block advances per frame. A tap accepted by
 * touch_behaviour() sets is_immediatef, which hurries the remaining stages.
 */
using UnityEngine;

public class afterlevel : MonoBehaviour
{
/// <summary>
/// The one live panel: set by create(), cleared by delete(), and tested by the static methods
/// before they touch the panel.
/// </summary>
public static afterlevel w;
/// <summary>
/// Set true by init(); while it is false, Update() advances no stage.
/// </summary>
public static bool is_active;

public gbutton gb_replay;
public gbutton gb_stats;
public gbutton gb_play;
public gbutton gb_ups;

public mlabel by_level_num;
public mlabel by_level_lb;
public mlabel by_crystals_num;
public mlabel by_crystals_lb;
public mlabel by_time_num;
public mlabel by_time_lb;
public mlabel total_num;
public mlabel total_lb;

public Vector3 by_level_num_pos;
public Vector3 by_level_lb_pos;
public Vector3 by_crystals_num_pos;
public Vector3 by_crystals_lb_pos;
public Vector3 by_time_num_pos;
public Vector3 by_time_lb_pos;
public Vector3 total_num_pos;
public Vector3 total_lb_pos;

public atlas atl_place;
public atlas atl_bestscore;
public mlabel atl_greats;
public gbutton gb_fbpost;

public atlas al_backg;
public atlas al_piala;
fin_trin ju_obj;
public bool is_touch;
public bool is_immediatef;

/// <summary>
/// One sprite per coin slot plus a pop-in timer for each; a timer of -1 means that coin is not
/// animating.
/// </summary>
public atlas[] al_coins;
public float[] tm_coins;
public int ccnt;
public int coinsn;

public float ant;
public float rot;

/// <summary>
/// Stage durations in seconds. init() copies them into the instance countdowns, and Update()
/// measures progress as remaining over duration.
/// </summary>
public static float tm_fd0s = 0.5f;
public static float tm_st0s = 0.1f;
public static float tm_st1s = 0.01f;
public static float tm_grts0s = 0.3f;
public static float tm_cns0s = 0.2f;
public static float tm_trs0s = 0.4f;
public static float tm_tms0s = 0.8f;
public static float tm_tms1s = 0.5f;
public static float tm_bst0s = 0.7f;

/// <summary>
/// Stage countdowns: a stage is pending while its value is above zero.
/// </summary>
public float tm_fd0;
public float tm_st0;
public float tm_st1;
public float tm_grts0;
public float tm_trs0;
public float tm_cns0;
public float tm_tms0;
public float tm_tms1;
public float tm_bst0;
/// <summary>
/// Items left in the coin stage and the score stage, both counting down from 3; they also pick the
/// coin index and the score line.
/// </summary>
public int tm_cns_ct;
public int tm_tms_ct;

/// <summary>
/// False at the start of each stage step, so the first frame only sets the label text and later
/// frames animate; finishing steps reset it.
/// </summary>
public bool tm_in;

/// <summary>
/// Throttle for the counting tick: one sound every 0.11 s, cycling through three sounds.
/// </summary>
public float count_tm;
public int count_i;

/// <summary>
/// Op 1 builds the final menu unless the helper is loaded, cleans up the level and plays the win
/// sound; op 2 does nothing.
/// </summary>
public static void operate( int _op )
{
if ( _op == 1 )
{
if ( !files.is_tryhelper_loaded ) menus.make_final_menu();
files.level_clean();
sounds.play(snd.swin);
}
if ( _op == 2 )
{
}
}

public static void create()
{
GameObject T_go = Instantiate( Resources.Load("objs/afterlevel_place") ) as GameObject;
T_go.name = "afterlevel_place";

T_go.transform.parent = control.w.gui_place;
T_go.transform.localPosition = new Vector3( 0, 0, 0 );

// w must be set before init() and clip_final.create() run, since Update() and the static helpers
// reach the panel through w.
w = T_go.GetComponent<afterlevel>();
 w.init();
 clip_final.create();
}

public static void delete()
{
if ( w )
 {
 // The background atlas is destroyed on its own, before the panel object.
 if ( w.al_backg ) Destroy( w.al_backg.gameObject );

 Destroy( w.gameObject );
 clip_final.clear();
 }
w = null;
}

/// <summary>
/// Returns true when the current touch belongs to the panel. The code treats ml 1 as a touch start,
/// 2 as a hold and 3 as a release.
/// </summary>
public static bool touch_behaviour()
{
if ( !w ) return false;

bool R_bl = false;

//----------
Vector4 R_vec = new Vector4(-10f,-8f,10,15);

int mlc = control.ml;
 Vector2 mpc = control.mp;

// The rectangle packs min x, min y, max x, max y: x between -10 and 10, y between -8 and 15. No
// new touch starts once skipping is on.
if ( mlc == 1 && !w.is_touch && !w.is_immediatef && mpc.x > R_vec.x && mpc.x < R_vec.z && mpc.y > R_vec.y && mpc.y < R_vec.w )
 {
 w.is_touch = true;
 R_bl = true;
 }

if ( mlc == 2 && w.is_touch ) R_bl = true;

// Releasing inside the rectangle turns on skipping for the rest of the reveal.
if ( mlc == 3 && w.is_touch && mpc.x > R_vec.x && mpc.x < R_vec.z && mpc.y > R_vec.y && mpc.y < R_vec.w ) { w.is_immediatef = true; R_bl = true; }

return R_bl;
}

void init()
{
float scl = world.g_xscl();

 ant = 0;

 is_active = true; sounds.play_bg( snd_bg.smusic_off, 1 );

// Old buttons are cleared before this panel's buttons are made.
gbutton.clear_buttons();

int i;

  Vector2 bscl = new Vector2(0, 0);
  float bx_i_pos = bscl.x+3.4f;
  // Button row height falls as the x scale grows: scl 1 gives 2.8, scl 1.5 gives -10+15+2.8 = 7.8.
  float by_pos = ((-15f/scl + 15)+2.8f );
  // The slots sit at x 3.4, 7.8, 12.2 and 16.6.
  float bx_stp = 4.4f;

if ( !world.is_freemium )
 {
 gb_replay = gbutton.make_button( bcn_type.replay, menu_funcs.mf_restart, bscl, control.w.gui_place, true, true );
  gb_replay.transform.localPosition = new Vector3(bx_i_pos+bx_stp*0, by_pos, -30);
 gb_replay.make_uplabel( world.string4key( "lb_restart" ) );

 gb_stats = gbutton.make_button( bcn_type.stats, menu_funcs.mf_playroom, bscl, control.w.gui_place, true, true );
  gb_stats.transform.localPosition = new Vector3(bx_i_pos+bx_stp*1, by_pos, -30);
 gb_stats.make_uplabel( world.string4key( "lb_levels" ) );
 }

gb_play = gbutton.make_button( bcn_type.play, menu_funcs.mf_afterlevel_immed, bscl, control.w.gui_place, true, true );
gb_play.transform.localPosition = new Vector3(bx_i_pos+bx_stp*2, by_pos, -30);
gb_play.make_uplabel( world.string4key( "lb_next" ) );

if ( !world.is_freemium )
 {
 gb_ups = gbutton.make_button( bcn_type.ups, menu_funcs.mf_selectroom, bscl, control.w.gui_place, true, true );
 gb_ups.transform.localPosition = new Vector3(bx_i_pos+bx_stp*3, by_pos, -30);
 gb_ups.make_uplabel( world.string4key( "lb_rooms" ) );

 if ( world.ln == lang.es ) gb_ups.lb_uplabel.transform.localPosition = new Vector3(-1f, 2.2f, -0.1f);
 }
else
 {
 // In freemium only the play button exists, moved to x 10.
 gb_play.transform.localPosition = new Vector3(10, by_pos, -30);
 }

 //--------

Vector3 rb = new Vector3(0.42f, 3.8f/scl-0.0f, 0 ); float rot_R = 0;

  // Panel height is 3.8/scl. rot_R is 0, so the -rot_R terms below change nothing.
  transform.localPosition = rb;

  // Subtracting this offset keeps the label and coin positions relative to the panel art rather
  // than to its own local offset.
  Vector2 pos_corr = (Vector2)atl_place.transform.localPosition;

// The panel starts transparent; the second stage fades it in.
atl_place.SetColor( new Color(1f,1f,1f,0) );

if ( world.w.is_bestscore )
{
// Looks up the badge in the current language; an index of 0 means no texture was found, and the
// English one is used instead.
texunit R_tu = texpack.tu_byname( "best_score_" + world.l_str );
if ( R_tu.indx == 0 ) R_tu = texpack.tu_byname( "best_score_en" );
 atl_bestscore = atlas.create_single( transform, R_tu, new Vector2(1,1), new Vector2(0.5f,0.5f) ); atl_bestscore.SetColorizedShader();
 atl_bestscore.SetAlpha( 0.7f );
 atl_bestscore.gameObject.name = "atl_bestscore";
atl_bestscore.MulScale( 0.65f );
 atl_bestscore.transform.localPosition = new Vector3(13.7f, 14.8f, -22);
 atl_bestscore.transform.eulerAngles = new Vector3( 0, 0, -22 );
}
else atl_bestscore = null;

// Scales every row height. On Mac the panel shrinks to 15/16 and rows stretch by 1.0328, with side
// strips anchored at their inner edges.
float y_off = 0.953f;

  if ( world.is_mac )
  {
  atl_place.transform.localScale = new Vector3(1,1,1)*15f/16;
  y_off *=1.0328f;

  float x_off = 1.875f;

atlas R_atl = atlas.create_single( atl_place.transform, texpack.tu_byname("macbg_l") ); R_atl.SetAnchor( new Vector2(0,0.5f) );
  R_atl.transform.position = new Vector3( -x_off-400f/15, 0, -18 );

  R_atl = atlas.create_single( atl_place.transform, texpack.tu_byname("macbg_r") ); R_atl.SetAnchor( new Vector2(1,0.5f) );
  R_atl.transform.position = new Vector3( x_off+400f/15, 0, -18 );
  }

  // Per-language shifts for label and number columns; Japanese, Chinese and Korean labels are
  // drawn at 0.8 size.
  float by_x_lb_off =  (world.ln == lang.ja || world.ln == lang.pt_BR || world.ln == lang.pt_PT) ? 0.9f : 0f;
  if ( world.ln == lang.it ) by_x_lb_off = 1.2f;
  float by_x_off = (world.ln == lang.it) ? 0.4f : 0f;
  float by_x_scl = (world.ln == lang.ja || world.ln == lang.zh || world.ln == lang.ko) ? 0.8f : 1f;

atl_greats.transform.localPosition = new Vector3(7.75f, -12.5f-rot_R, -11);
float yam_off = 0.25f;

// Worked example for the level label: y = 20.9*0.953 - pos_corr.y + 0.25.
by_level_lb_pos = new Vector3( 11.8f -pos_corr.x +by_x_lb_off, 20.9f*y_off -pos_corr.y -rot_R +yam_off, -11);
by_level_num_pos = new Vector3( 14.3f -pos_corr.x +by_x_off, 20.9f*y_off -pos_corr.y -rot_R +yam_off, -11);

by_crystals_lb_pos = new Vector3( 11.8f -pos_corr.x +by_x_lb_off, 19.35f*y_off -pos_corr.y -rot_R +yam_off, -11);
by_crystals_num_pos = new Vector3( 14.3f -pos_corr.x +by_x_off, 19.35f*y_off -pos_corr.y -rot_R +yam_off, -11);

by_time_lb_pos = new Vector3( 11.8f -pos_corr.x +by_x_lb_off, 17.7f*y_off -pos_corr.y -rot_R +yam_off, -11);
by_time_num_pos = new Vector3( 14.3f -pos_corr.x +by_x_off, 17.7f*y_off -pos_corr.y -rot_R +yam_off, -11);

total_lb_pos = new Vector3( 10.0f -pos_corr.x, 15.5f*y_off -pos_corr.y -rot_R +yam_off, -11);
total_num_pos = new Vector3( 10.0f -pos_corr.x, 13.2f*y_off -pos_corr.y -rot_R, -11);

// Labels get their real text here and are blanked again below, before the reveal.
by_level_num.SetText( string.Empty+Mathf.Floor(world.w.pts_01) ); by_level_num.MakeBMFont(); by_level_num.transform.localPosition = by_level_num_pos; world.t2accurate_half(by_level_num.transform);
by_level_lb.MakeBMFont(); by_level_lb.transform.localPosition = by_level_lb_pos; world.t2accurate_half(by_level_lb.transform);

by_crystals_num.SetText( string.Empty+Mathf.Floor(world.w.pts_02) ); by_crystals_num.MakeBMFont(); by_crystals_num.transform.localPosition = by_crystals_num_pos; world.t2accurate_half(by_crystals_num.transform);
by_crystals_lb.MakeBMFont(); by_crystals_lb.transform.localPosition = by_crystals_lb_pos; world.t2accurate_half(by_crystals_lb.transform);

by_time_num.SetText( string.Empty+Mathf.Floor(world.w.pts_03) ); by_time_num.MakeBMFont(); by_time_num.transform.localPosition = by_time_num_pos; world.t2accurate_half(by_time_num.transform);
// The time label is re-placed at twice the crystals row minus the level row, so the three rows are
// evenly spaced. The shared offsets cancel, giving 17.8*y_off instead of 17.7*y_off.
by_time_lb.MakeBMFont(); by_time_lb_pos.y = by_crystals_lb_pos.y*2 - by_level_lb_pos.y; by_time_lb.transform.localPosition = by_time_lb_pos; world.t2accurate_half(by_time_lb.transform);

total_num.SetText( string.Empty+Mathf.Floor(world.w.pts_04) ); total_num.transform.localPosition = total_num_pos; world.t2accurate_half(total_num.transform);
total_lb.MakeBMFont(); total_lb.transform.localPosition = total_lb_pos; world.t2accurate_half(total_lb.transform);

Color R_col = new Color(0.3254902f,0.1843137f,0,1);
by_level_num.SetColor( R_col ); by_level_lb.SetColor( R_col );
by_crystals_num.SetColor( R_col ); by_crystals_lb.SetColor( R_col );
by_time_num.SetColor( R_col ); by_time_lb.SetColor( R_col );
total_num.SetColor( R_col ); total_lb.SetColor( R_col );

// Number size is 0.390625; label size is multiplied by the language factor.
float txt_size = 1f/2.56f;
by_level_num.SetSize( txt_size ); by_level_lb.SetSize( txt_size*by_x_scl );
by_crystals_num.SetSize( txt_size ); by_crystals_lb.SetSize( txt_size*by_x_scl );
by_time_num.SetSize( txt_size ); by_time_lb.SetSize( txt_size*by_x_scl );
total_num.SetSize( txt_size ); total_lb.SetSize( 0.42f );


//--------

ccnt = 3; coinsn = world.w.coinsn;
al_coins = new atlas[ccnt]; tm_coins = new float[ccnt];

for ( i = 0; i < ccnt; i ++ )
{
 // Slot i counts as earned when ccnt-i-1 < coinsn, so earned coins fill from the right. For
 // example, coinsn 1 earns slot 2 only, and coinsn 2 earns slots 1 and 2. Earned slots show frame
 // i of a three-frame sheet.
 if ( ccnt-i-1 < coinsn ) { al_coins[i] = atlas.create_single( atl_place.transform, texpack.tu_byname( "candy_154x154" ), new Vector2(3,1), new Vector2(0.5f,0.5f) );
  al_coins[i].SetCadr( i );
 } else al_coins[i] = atlas.create_single( atl_place.transform, texpack.tu_byname( "candy_training_150x150" ), new Vector2(1,1), new Vector2(0.5f,0.5f) );


 // x = 10 + 3.2*(i-1), giving 6.8, 10 and 13.2 before the panel offset. Each coin stays hidden
 // until its stage.
 al_coins[i].gameObject.name = "atl_coin_"+i; al_coins[i].transform.localPosition = new Vector3(10.0f -pos_corr.x +3.2f*(i-1), 24.2f*y_off -pos_corr.y -rot_R, -13); al_coins[i].SetVisible( false );
tm_coins[i] = -1f;
}

by_level_num.SetText( string.Empty ); by_level_lb.SetText( string.Empty );
by_crystals_num.SetText( string.Empty ); by_crystals_lb.SetText( string.Empty );
by_time_num.SetText( string.Empty ); by_time_lb.SetText( string.Empty );
total_num.SetText( string.Empty ); total_lb.SetText( string.Empty );

by_level_lb.lb_mesh.anchor = TextAnchor.MiddleRight; by_crystals_lb.lb_mesh.anchor = TextAnchor.MiddleRight; by_time_lb.lb_mesh.anchor = TextAnchor.MiddleRight;

if ( atl_bestscore ) atl_bestscore.SetVisible( false );

atl_greats.SetText( string.Empty );


 // The fader is moved in front and made opaque; the first stage fades it out.
 world.w.m_fader.localPosition = new Vector3(0,0,60);
 world.w.m_fader.renderer.material.color = new Color( 0f, 0f, 0f, 1f );

 //--------

 tm_fd0 = tm_fd0s;
 tm_st0 = tm_st0s;
 tm_st1 = tm_st1s;
 tm_grts0 = tm_grts0s;
 tm_cns0 = tm_cns0s; tm_cns_ct = 3;
 tm_trs0 = 0;
 tm_tms0 = tm_tms0s; tm_tms_ct = 3;
 tm_tms1 = tm_tms1s;
// With no badge, the last stage is skipped.
tm_bst0 = ( atl_bestscore ) ? tm_bst0s : 0;

count_tm = 0;
count_i = 0;

  // Rating prompt only when not yet rated and on the chosen room and level pairs; levels are
  // zero-based, so 6-1 is the sixth level.
  int rate_i = PlayerPrefs.GetInt( "is_rated", 0 );

  if ( rate_i == 0 )
  {
  bool is_tr = false;
  if ( world.w.room == -1 && world.w.level == 6-1 ) is_tr = true;
  if ( world.w.room == 0 && world.w.level == 20-1 ) is_tr = true;
  if ( world.w.room == 1 && world.w.level == 20-1 ) is_tr = true;

  if ( is_tr )
   {
   print( "show RateIt dialog" );
   ButtonEvents.InitRate();
  }
 }
}

/// <summary>
/// The second button opens rating. The first button, or the second one on Android, stores is_rated
/// so init() no longer prompts.
/// </summary>
public void delegate_review( BaseFunctions.DialogResult result )
{
world.w.gtime = 0;

 if ( result == BaseFunctions.DialogResult.secondButton ) BaseFunctions.rateIt();

 if ( result == BaseFunctions.DialogResult.firstButton || ( texpack.is_android && result == BaseFunctions.DialogResult.secondButton ) )
  {
  PlayerPrefs.SetInt( "is_rated", 1 );
  PlayerPrefs.Save();
  }
}

void Update()
{
       // Frame time in game-scaled seconds.
       float e_time = (Time.deltaTime)/world.game_timescale;
// Skipping feeds 100 s per frame, so each pending step finishes in one frame; the fader stage
// clamps this back to 0.06.
if ( is_immediatef ) e_time = 100;

int sound_t = 0;

bool cntue = is_active;

if ( cntue && tm_fd0 > 0 )
 {
// The fader never steps more than 60 ms, so its 0.5 s fade takes at least 9 frames.
if ( e_time > 0.060f ) e_time = 0.060f;

 tm_fd0 -= e_time;
 float scl = tm_fd0/tm_fd0s;
 world.w.m_fader.renderer.material.color = new Color( 0f, 0f, 0f, scl );

 if ( tm_fd0 <= 0 )
  {
  // Parks the fader off-screen once it is clear.
  world.w.m_fader.position = new Vector3(-555,-555,-557);
  world.w.m_fader.renderer.material.color = new Color( 0f, 0f, 0f, 0f );
  tm_in = false;
  }

 cntue = false;
 }

if ( cntue && tm_st0 > 0 )
 {
 tm_st0 -= e_time;

 // Alpha runs from 0 to 1 over 0.1 s.
 float scl = 1.0f - tm_st0/tm_st0s;

 atl_place.SetColor( new Color( 1f, 1f, 1f, scl ) );
  if ( gb_fbpost ) gb_fbpost.atl.SetColor( new Color( 1f, 1f, 1f, scl ) );

 if ( tm_st0 <= 0 )
  { atl_place.SetColor( new Color( 1f, 1f, 1f, 1f ) );
  tm_in = false; }

 cntue = false;
 }

// Every 0.2 s the next coin appears, index 2 first, then 1, then 0. After the third, the timer
// stays at or below zero and the stage ends.
if ( cntue && tm_cns0 > 0 )
 {
 tm_cns0 -= e_time;
 if ( tm_cns0 <= 0 )
 {
 tm_cns_ct --;
 if ( tm_cns_ct != 0 ) tm_cns0 = tm_cns0s;

 al_coins[tm_cns_ct].SetVisible( true ); tm_coins[tm_cns_ct] = 0;

 // The nth coin shown is earned when coinsn exceeds n; this matches the right-to-left fill in
 // init(). Earned coins spark and play a sound by order; others play the count sound.
 if ( coinsn > 2-tm_cns_ct )
  {
  menus.spark_at( (Vector2)al_coins[tm_cns_ct].transform.position );
  sound_t = 2-tm_cns_ct;
  switch ( sound_t )
   {
   case 0: sounds.play(snd.scoin_get0); break;
   case 1: sounds.play(snd.scoin_get1); break;
   case 2: sounds.play(snd.scoin_get2); break;
   }
  }
 else sounds.play(snd.scount);

  tm_in = false;
 }
 cntue = false;
 }

sound_t = 0;
// Pop-in runs every frame, whatever the stage. Over 0.23 s, scale climbs to 1.1 at 80% and settles
// to 1. For example, t 0.092 gives 0.55 and t 0.207 gives 1.05.
for ( int i = 0; i < ccnt; i ++ )
{
if ( tm_coins[i] >= 0 )
 {
 tm_coins[i] += e_time;

 float scl = tm_coins[i]/0.230f;
 float sld0 = 0.8f; float sld1 = 1.1f;
 if ( scl < sld0 ) scl = scl/sld0*sld1;
 else if ( scl < 1 ) scl = 1 + (sld1-1)*(1-scl)/(1-sld0);
 else if ( scl >= 1 ) { scl = 1; tm_coins[i] = -1; }

 al_coins[i].transform.localScale = new Vector3(scl,scl,scl);
 }
 }

 // Each of the three score lines takes 0.8 s: 3 is level, 2 is crystals, 1 is time. The number
 // counts up from zero to its floored value.
 if ( cntue && tm_tms0 > 0 )
 {
 tm_tms0 -= e_time;

 float scl = 1.0f - tm_tms0/tm_tms0s;
 int pts = 0;

 float scl_lb = 1;
 // The number pulses during the last 20%, peaking at 1.32 at 90%; 0.85 gives 1.16.
 if ( scl > 0.8f && scl < 0.9f ) scl_lb += (scl-0.8f)*3.2f;
 else if ( scl >= 0.9f ) scl_lb += (1-scl)*3.2f;

 switch ( tm_tms_ct )
  {
  case 3:
  if ( !tm_in ) { by_level_lb.SetText( world.string4key("lb_level_pts") ); tm_in = true; }
  else
  {
  pts = ( int )Mathf.Floor( scl*world.w.pts_01 );
  by_level_num.SetText( string.Empty+pts );
  by_level_num.transform.localScale = new Vector3(scl_lb,scl_lb,1);
  }
  break;

  case 2:
  if ( !tm_in ) { by_crystals_lb.SetText( world.string4key("lb_candy_pts") ); tm_in = true; }
  else
  {
  pts = ( int )Mathf.Floor( scl*world.w.pts_02 );
  by_crystals_num.SetText( string.Empty+pts );
  by_crystals_num.transform.localScale = new Vector3(scl_lb,scl_lb,1);
  }
  break;

  case 1:
  if ( !tm_in ) { by_time_lb.SetText( world.string4key("lb_time_pts") ); tm_in = true; }
  else
  {
  pts = ( int )Mathf.Floor( scl*world.w.pts_03 );
  by_time_num.SetText( string.Empty+pts );
  by_time_num.transform.localScale = new Vector3(scl_lb,scl_lb,1);
  }
  break;
  }

 cntue = false;
// Ticks sound only while the shown count is positive.
if ( pts > 0 )
{
 count_tm -= e_time;
 if ( count_tm < 0 )
  {
  count_tm = 0.11f;
  count_i = ( count_i +1 ) %3;
  switch ( count_i )
  {
  case 0: sounds.play(snd.scount); break;
  case 1: sounds.play(snd.scount1); break;
  case 2: sounds.play(snd.scount2); break;
  }
  }
}
 // Snaps to the exact value and unit scale, sparks at the number, and arms the next line.
 if ( tm_tms0 <= 0 )
  {
 Vector3 xpos = new Vector3(0,0,0);
  switch ( tm_tms_ct )
  {
  case 3: by_level_num.SetText( string.Empty+Mathf.Floor(world.w.pts_01) ); xpos = by_level_num.transform.position; by_level_num.transform.localScale = new Vector3(1,1,1); break;
  case 2: by_crystals_num.SetText( string.Empty+Mathf.Floor(world.w.pts_02) ); xpos = by_crystals_num.transform.position; by_crystals_num.transform.localScale = new Vector3(1,1,1); break;
  case 1: by_time_num.SetText( string.Empty+Mathf.Floor(world.w.pts_03) ); xpos = by_time_num.transform.position; by_time_num.transform.localScale = new Vector3(1,1,1); break;
  }

  menus.spark_at( (Vector2)xpos );
  tm_tms_ct --;
  if ( tm_tms_ct != 0 ) tm_tms0 = tm_tms0s;

  tm_in = false;
  }
 }


  if ( cntue && tm_tms1 > 0 )
 {
 tm_tms1 -= e_time;

 // Over 0.5 s the scale grows to 1.12 at 90%, then settles to 1; progress 0.45 gives 0.56 and 0.95
 // gives 1.06.
 float pos = 1.0f - tm_tms1/tm_tms1s;
 float pos0 = 0.9f; float pos1 = 0.12f;
 if ( pos < pos0 ) pos = pos/pos0*(1+pos1);
 else pos = 1 + (1-(pos-pos0)/(1-pos0))*pos1;

  if ( !tm_in )
   {
   total_lb.SetText( world.string4key("lb_total_pts") );
 total_num.SetText( string.Empty+Mathf.Floor( world.w.pts_04 ) );
    tm_in = true; }

// init() gives both totals the same x, so mf_x equals them and only the scale changes here.
float mf_x = (total_num_pos.x + total_lb_pos.x)/2;

total_lb.transform.localScale = new Vector3(pos, pos, 1 );
total_lb.transform.localPosition = new Vector3(mf_x+pos*(total_lb_pos.x - mf_x), total_lb_pos.y, total_lb_pos.z);
total_num.transform.localPosition = new Vector3(mf_x+pos*(total_num_pos.x - mf_x), total_num_pos.y, total_num_pos.z);
  total_num.transform.localScale = new Vector3(pos, pos, 1 );

 if ( tm_tms1 <= 0 )
  {
  total_lb.transform.localScale = new Vector3(1,1,1); total_lb.transform.localPosition = total_lb_pos; world.t2accurate_half(total_lb.transform);
  total_num.transform.localScale = new Vector3(1,1,1); total_num.transform.localPosition = total_num_pos;
  menus.spark_at( (Vector2)total_num.transform.position );
   tm_in = true;
   // From now on the play button calls mf_skip.
   gb_play.bcn_func = menu_funcs.mf_skip;
   sounds.play(snd.shiscore);
  }

 cntue = false;
 }

if ( cntue && tm_bst0 > 0 )
 {
 tm_bst0 -= e_time;
 // Badge appears 0.7 s after the total finishes.
 if ( tm_bst0 <= 0 ) { atl_bestscore.SetVisible( true ); sounds.play(snd.shiscore);  }

 cntue = false;
 }

}

}
