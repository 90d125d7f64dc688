/*
 * Loads level data into the world. The current room and level become a resource path, LevelData is
 * loaded, and apply_leveldata() resets the world and camera, spawns every object and builds the
 * coin GUI. Shared static flags decide whether a helper variant (path suffix "h") is tried first.
 * lst_lv and lst_rm detect a repeat load of the same level, so that after a helper run the normal
 * level loads next. level_clean() tears a level down, and getFeed() is an alternative download
 * path that ends in the same apply step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class files : MonoBehaviour {
    public static bool is_use_ftp=false;
	public static files s;
    public static string level_path;
	
	public static string lstr;
	public static string lhstr;
	


    /// <summary>
    /// Last loaded level data, shared by both apply methods.
    /// </summary>
    static LevelData ldata;

    public static bool is_tryhelper;
    public static bool is_tryhelper_loaded;
    public static bool is_helper_exist;
    /// <summary>
    /// Room and level of the last load, 1-based, starting at -1.
    /// </summary>
    public  static int lst_lv=-1, lst_rm=-1;

    void Awake()
    {
        s = this;
    }

    public static string GetDocumentsPath() {
		string path = Application.persistentDataPath;
	
		// Makes sure the path ends in '/' so file names can be appended directly.
		if (path[path.Length-1]!='/') {
			path+="/";
		}
		return path;
	}


	public static void load_level() {
		int rr=world.w.room;
		int ll=world.w.level;
		
		// Room -1 means a position in the freemium order, which world.freemium_rl maps to a room
		// in x and a level in y.
		if (rr==-1) {
			Vector2 rl_pr=world.freemium_rl(ll);
			rr=(int)rl_pr.x;
			ll=(int)rl_pr.y;
		}
		
		rr=rr+1;
		ll=ll+1;
		
		// On a repeat of the same level, the helper is tried only if one was found before and the
		// last load was not already the helper. A new level always tries the helper first.
		if ((lst_lv==ll)&&(lst_rm==rr)) {
			is_tryhelper=is_helper_exist&&(!is_tryhelper_loaded);
			is_tryhelper_loaded=false;
		}else{
			is_helper_exist=false;
			is_tryhelper=true;
		}
		lst_lv=ll;
		lst_rm=rr;
		
		if (!is_use_ftp) {    
			// Operators run left to right on a string, so the two digits are appended as text. For
			// example, room 2, level 5 gives "Levels/room_2/Level_205", or "Level_205h" when the
			// helper is tried.
			level_path="Levels/room_"+rr+"/Level_"+rr+ll/10+ll%10;
			if (is_tryhelper) {
				level_path+="h";
			}
			
		    ldata = LevelData.LoadLevelInfo(level_path);
		    if (ldata != null)
		    {
		        apply_leveldata();
		      
		    }else{
				// If the helper is missing, loading starts again. lst_lv and lst_rm now match and
				// is_helper_exist is false, so the second pass loads the normal level.
				if (is_tryhelper) {
					print ("no helper");
					load_level();
					return;
				}
			}
		}
		print (level_path+" loading..."+(is_tryhelper ? "  helper" : ""));		
	}
	
	public static void apply_reloaddata() {
		
		entity.restart_clean();
		
		// Reserves one slot per listed object plus each object's wcr_pcnt.
		int prc_num=ldata.levelXmlData.obj.Length;
		int pec_num=prc_num;
		for (int q=0;q<prc_num;q++) {
			pec_num+=(int)ldata.levelXmlData.obj[q].wcr_pcnt;
		}
		entity.obj_cnt=0;
		entity.objs=new entity[pec_num];
		
		for (int q = 0; q < prc_num; q++)
		{
			create_by_ac(ldata.levelXmlData.obj[q]);
		}
		
		Resources.UnloadUnusedAssets ();
	}
	
	
    public static void apply_leveldata()
    {
    	// After a helper load, applying goes back through load_level, which sees the same room and
    	// level and clears this flag before choosing a path.
    	if (is_tryhelper_loaded) {
			load_level();
			return;
		}
		
    	entity.clean();
        world.w.clean();
        world.w.cond = world_cond.statik;
        // Help mode follows whether this load is the helper variant.
        world.w.is_helpmode=is_tryhelper;

        
        if (ldata != null)
        {
            print("level data:" + ldata);

            if (ldata.levelXmlData.info != null)
            {
            	Info ifo = ldata.levelXmlData.info;

                world.w.lvl_dx = (int)ifo.wld_x;
                world.w.lvl_dy = (int)ifo.wld_y;
                
                world.w.br_l=ifo.br_l;
                world.w.br_r=ifo.br_r;
                world.w.br_b=ifo.br_b;
                world.w.br_t=ifo.br_t;
                
                camcontrol.ar_l=ifo.ar_l;
                camcontrol.ar_r=ifo.ar_r;
                camcontrol.ar_b=ifo.ar_b;
                camcontrol.ar_t=ifo.ar_t;

                // A zero ar1_b means the second camera area reuses the main area's bottom and top.
                if (ifo.ar1_b != 0)
                {
                    camcontrol.ar1 = new Vector4(0, ifo.ar1_b, 20, ifo.ar1_t);
                }
                else
                {
                    camcontrol.ar1 = new Vector4(0, camcontrol.ar_b, 20, camcontrol.ar_t);
                }

                camcontrol.brs1 = new Vector2(10,  15);

                camcontrol.is_ret_x=ifo.ret_x==1;
                camcontrol.is_ret_y = ifo.ret_y == 1;
            }

			// Camera bounds must be assigned before prepare() and putatstart() run.
			camcontrol.prepare();
			camcontrol.putatstart ();
			
            int prc_num = ldata.levelXmlData.obj.Length;
            int pec_num=prc_num;
            for (int q=0;q<prc_num;q++) {
				pec_num+=(int)ldata.levelXmlData.obj[q].wcr_pcnt;
			}
			entity.obj_cnt=0;
			entity.objs=new entity[pec_num];
            for (int q = 0; q < prc_num; q++)
            {
                create_by_ac(ldata.levelXmlData.obj[q]);
            }
            
            // Objects are sorted only after all of them are created, and apply_prestart runs last.
            entity.sort_objs();
			world.w.apply_prestart ();
			
			
			// A helper level shows help symbols and no coin row; a normal level gets a row of 3
			// coins.
			if (is_tryhelper) {
				is_helper_exist=true;
				coin_place.delete();
				help_sym.Appear();
			}
			
			
			if (!is_tryhelper) {
				coin_place.create(3);
			}

			// Records whether this load was the helper, which the next load reads.
			is_tryhelper_loaded=is_tryhelper;
			
			menus.make_mainmenu();

			Resources.UnloadUnusedAssets ();
        }
        else
        {
            Debug.Log("no level data");
        }


    }
    
    
    public static void create_by_ac(Obj ac) {
    	
    	
    	  string tp = ac.type;

          Vector2 pos1 = new Vector2(ac.px,ac.py);
          Vector2 scl1 = new Vector2(ac.sx,ac.sy);
 
          // Position and scale come from the object's px/py and sx/sy; the object itself is passed
          // on for the rest of its settings.
          entity tcln = entity.create(tp, pos1, scl1, ac);

    }
    
	public static void level_clean() {
        world.w.clean();
        world.w.cond = world_cond.statik;
		coin_place.delete ();
        entity.clean();
        batut.batut_cnt = 0;
        sounds.stop_all();

    }
	
	private IEnumerator getFeed(string URL)
	{
		WWW stringWWW = new WWW(URL);
		
		yield return stringWWW;
		
		if (stringWWW.error == null)
		{
			lstr=stringWWW.text;
				// Text shorter than 3 characters, or whose third character is not 'x', is treated
				// as a failed download.
				if (lstr.Length<3 || lstr[2]!='x') {
					lstr=null;
				}

		}
		else
		{
			lstr=null;
		}
		if (lstr!=null) {
			apply_leveldata();
		}else{
			if (is_tryhelper) {
				print ("no helper");
				load_level();
			}
		}
		// Menus are turned back on whatever the result, and the request is disposed.
		menus.all_off=false;
		stringWWW.Dispose();
	}
	
}
