/*
 * Picks a device texture folder and scale factor from the platform and the screen's longer side,
 * then indexes every sprite from that folder's packed atlases into one static array of texunit
 * records. initialize must run first, because tx_path, tx_ext and is_pvr feed every later path. A
 * second, optional pack from a subfolder can be loaded, preloaded as atlas objects, and unloaded;
 * only one can be held at a time. tu_byname resolves a name by searching the main atlases, then
 * loose textures, then the additional pack.
 */
using UnityEngine;


public class texpack : MonoBehaviour {
	
	
	public static texpack w;
	
	
	// platform-dependent data
	
	public static bool is_editor  =false;
    public static bool is_web     =false;
    public static bool is_macOs   =false;
    public static bool is_android =false;
    public static bool is_iPhone  =false;
    public static bool is_iPad    =false;
    public static bool is_2x      =false;
    public static bool is_iPh5    =false;


    /// <summary>
    /// Chooses between the tex/_pvr/ and tex/_png/ folders in tex4name and a_tex4name; only the
    /// iPhone branch sets it true.
    /// </summary>
    public static bool is_pvr     =false;
	
    public static string bmf_ex=string.Empty;
 
    /// <summary>
    /// Per-device scale factor: 2 when the longer side is 480, 1 for 1136 and high-res Android,
    /// 0.9375 for 1024 and 0.46875 for 2048.
    /// </summary>
    public static float scl_k=1.0f;
     
	// клиентская статика
	
	public static texunit[] tun;
	public static int tu_cnt;
    public static string tx_path;
    public static string dv_path;
    /// <summary>
    /// Set to "P5" only for an 1136 longer side; it is appended to the additional pack folder and
    /// tried first on loose texture names.
    /// </summary>
    public static string tx_ext;
    public static string atl_path;
    public static int atl_cnt;
	
	public static string addt_path;
	public static texunit[] addt_tun;
	/// <summary>
	/// Holds one atlas object per additional atlas; it stays null until preload_addit_tex runs.
	/// </summary>
	public static atlas[] addt_preatlas;
    public static int addt_tu_cnt;
    public static int addt_atl_cnt;
	

//==================================================================================================================================//
//==================================================================================================================================//
//==================================================================================================================================// 

    public static void initialize()
    {
    	AtlasData atl;
    	
        tx_path = "tex/_tpack/";
        dv_path = string.Empty;
        tx_ext = string.Empty;
        
        RuntimePlatform rp = Application.platform;
        string dn=  SystemInfo.graphicsDeviceName;
        
        Debug.Log("running platform: " + rp + ";  on device:"+dn);

		float scr_w = Screen.width;
		float scr_h = Screen.height;
		
		// Swaps so that scr_h is always the longer side, making the size checks below independent
		// of orientation.
		if (scr_h<scr_w)
			{ float fp= scr_h; scr_h= scr_w; scr_w= fp;	}
		
		
        // The editor is treated as Android and the web player as iPhone for folder selection,
        // while is_editor and is_web keep the real case.
        if (rp == RuntimePlatform.OSXEditor || rp == RuntimePlatform.WindowsEditor)
        {
            is_editor = true;
            rp = RuntimePlatform.Android;
        }
        if (rp == RuntimePlatform.WindowsWebPlayer || rp == RuntimePlatform.OSXWebPlayer)
        {
            is_web = true;
            rp = RuntimePlatform.IPhonePlayer;
        }
        

        
        if (rp == RuntimePlatform.OSXPlayer)
        {
            is_macOs = true;
            is_pvr = false;
            dv_path = "macos";
        }
        else
            if (rp == RuntimePlatform.Android||rp == RuntimePlatform.WP8Player)
         {
            is_android = true;
            
	        // These two device names are forced into the low-res folder by overriding the measured
	        // height.
	        if( dn=="Motorola Droid" || dn=="Google Nexus One" )
	    	 {
	    	  scr_h=480;
	         }
	    		
			// For example, a 480x800 screen gives scr_h 800, so it picks andr_hi; a 320x480 screen
			// gives andr_lo with scl_k 2.
			if(scr_h<520)
	        { dv_path = "andr_lo"; scl_k = 2.0f; }
	        else
	        { dv_path = "andr_hi"; scl_k = 1.0f; is_2x = true; }
            is_pvr = false;
         }
        else
            if (rp == RuntimePlatform.IPhonePlayer)
        {
            // Only exact longer-side pixel counts match; any other size, such as 960, falls to the
            // default iPh2x with is_2x.
            switch ((int)scr_h)
            {
                case 1024:
                    dv_path = "iPd"; 
                    scl_k = 0.9375f; 
                    is_iPad = true;
                    break;
                case 2048:
                    dv_path = "iPd2x";  
                    scl_k = 0.46875f;
                    is_iPad = true; 
                    is_2x = true;        
                    break;
                case 480:
                    dv_path = "iPh";  
                    scl_k = 2.0f;
                    is_iPhone = true; 
                    break;
                // The 1136 size shares the iPh2x folder and scale, but it sets tx_ext and leaves
                // is_2x false.
                case 1136:
                    dv_path = "iPh2x";  
                    scl_k = 1.0f;
                    is_iPhone = true; is_iPh5 = true; tx_ext = "P5";
                    break;
                default:
                    dv_path = "iPh2x";
                    scl_k = 1.0f;
                    is_iPhone = true;
                    is_2x = true;
                    break;
            }
            is_pvr = true;
             
            
        }


        // Other platforms leave dv_path empty, so tx_path stays at the bare base folder.
        tx_path += dv_path;
        tu_cnt = 0;
        atl_cnt = 0;
        atl_path = tx_path + "/texpack_";

        // Probes texpack_0t, texpack_1t and so on until the first missing index, so a gap in
        // numbering hides every later atlas. For example, atlases holding 3 and 5 sprites give
        // atl_cnt 2 and tu_cnt 8.
        do
        {
            atl = AtlasData.LoadAtlasInfo(atl_path + atl_cnt + "t");
            if (atl != null)
            {
                atl_cnt++;
                tu_cnt += atl.atlasXmlData.sprite.Length;
            }
        } while (atl != null);

        tun = new texunit[tu_cnt];
        Debug.Log("create " + tu_cnt + " texture units in " + atl_cnt + " atlases from [" + tx_path + "]");

        int gi = 0;
        // Second pass reloads each atlas to fill tun in order; with the example above, units 0 to
        // 2 get atlas 0 and units 3 to 7 get atlas 1.
        for (int n = 0; n < atl_cnt; n++)
        {
            atl = AtlasData.LoadAtlasInfo(atl_path + n + "t");
            if (atl != null)
                for (int i = 0; i < atl.atlasXmlData.sprite.Length; i++)
                {
                    tun[gi] = texunit.create_from(atl.atlasXmlData.sprite[i], string.Empty, gi, n );
                    gi++;
                }
        }
        
        
        
  }

//==================================================================================================================================//
//==================================================================================================================================//
//==================================================================================================================================//

   public static void load_additional (string _path)
   {
   	// Returns early while a pack is loaded, so a different pack needs unload_additional first; a
   	// previous load that found no sprites does not block.
   	if(addt_tu_cnt!=0)
   		return;
   	
   	if(tx_ext!=string.Empty)
   		_path+=tx_ext;
   	addt_path=_path;
        
   	addt_tu_cnt = 0;
        addt_atl_cnt = 0;
        
        AtlasData atl;
        
        do
        {
            // Same probing as initialize, but inside tx_path/addt_path, so the subfolder must sit
            // under the device folder.
            atl = AtlasData.LoadAtlasInfo(tx_path+"/"+addt_path+"/texpack_" + addt_atl_cnt + "t");
            if (atl != null)
            {
                addt_atl_cnt++;
                addt_tu_cnt += atl.atlasXmlData.sprite.Length;
            }
        } while (atl != null);

        addt_tun = new texunit[addt_tu_cnt];
      
        Debug.Log("create " + addt_tu_cnt + " additional texture units in " + addt_atl_cnt + " atlases from [" + addt_path + "]");
        
        
        int gi = 0;
        for (int n = 0; n < addt_atl_cnt; n++)
        {
            atl = AtlasData.LoadAtlasInfo(tx_path+"/"+addt_path + "/texpack_" + n + "t");
            if (atl != null)
                for (int i = 0; i < atl.atlasXmlData.sprite.Length; i++)
                {
                    addt_tun[gi] = texunit.create_from(atl.atlasXmlData.sprite[i], addt_path, gi, n);
                    gi++;
                }
        }
        
        
   }

//==================================================================================================================================//
//==================================================================================================================================//
//==================================================================================================================================//


   public static void preload_addit_tex()
   {
   	
   	// Depends on load_additional having set addt_atl_cnt and addt_path; the texture is loaded as
   	// texpack_n, without the "t" suffix used for the atlas info.
   	addt_preatlas = new atlas[addt_atl_cnt];
     	
   	Debug.Log("preload_addit_tex :"+ addt_atl_cnt); 
   	
   		for(int n=0; n<addt_atl_cnt; n++)
   		{
    	  
   	    // Each atlas is parented to entity.amb_onlevel and placed at (-5555, -5555, 0).
   	    addt_preatlas[n] = atlas.create( entity.amb_onlevel.transform, 
	         new Vector3( -5555, -5555 , 0 ), 
	         Resources.Load(tx_path+"/"+addt_path+"/texpack_"+n) as Texture2D, 1 );
    	
    	addt_preatlas[n].make_fullatlas();
   		
   		}
   		
   		
   }
   
   
   
//==================================================================================================================================//
//==================================================================================================================================//
//==================================================================================================================================//   
   
   
   public static void unload_additional()
   {

   
    	addt_path=string.Empty;
    	
    	// Safe to call before any load: addt_tu_cnt is then 0 and addt_preatlas null, so nothing
    	// is touched.
    	for(int n=0; n<addt_tu_cnt; n++)
    	 addt_tun[n]=null;
    	                	
    	addt_tun=null;
    	
    	if(addt_preatlas!=null)
    	{
    	 for(int n=0; n<addt_atl_cnt; n++)
   		{
   			GameObject.Destroy(addt_preatlas[n].gameObject);
   			addt_preatlas[n]=null;
    	  }
    	}
    	addt_preatlas=null;
    	
    	// addt_atl_cnt is not reset here, but load_additional resets it before counting again.
    	addt_tu_cnt=0;

    }
    
//==================================================================================================================================//
//==================================================================================================================================//
//==================================================================================================================================//    
    
    
    
    

// _tu_name - имя текстурного юнита
    public static texunit tu_byname( string _tu_name )
    {
        texunit tun_res = null;
        // Exact, case-sensitive match on the name, with the extension already cut by
        // texunit.create_from.
        for (int n = 0; n < tu_cnt && tun_res == null; n++)
        {
            if (_tu_name == texpack.tun[n].name)
            {
                tun_res = texpack.tun[n];
            }
        }

        // A miss falls back to a loose texture under _na/, trying the tx_ext variant first; for
        // example, "btn" on an 1136 screen tries _na/btnP5 and then _na/btn. Each fallback makes a
        // new texunit and loads the texture again.
        if (tun_res == null && tx_ext!=string.Empty )
        {
            tun_res = texunit.create_from(_tu_name+tx_ext, string.Empty);
        }


        if (tun_res == null)
        {
            tun_res = texunit.create_from(_tu_name, string.Empty);
        }

	// The additional pack is searched only when the main atlases and main loose textures both
	// missed, so a main name shadows an additional one.
	if(addt_tu_cnt>0)
	{
        for (int n = 0; n < addt_tu_cnt && tun_res == null; n++)
        {
            if (_tu_name == texpack.addt_tun[n].name)
            {
                tun_res = texpack.addt_tun[n];
            }
        }

        if (tun_res == null && tx_ext!=string.Empty )
        {
            tun_res = texunit.create_from(_tu_name+tx_ext, addt_path);
        }


        if (tun_res == null)
        {
            tun_res = texunit.create_from(_tu_name, addt_path );
        }
     }
        
        // Returns the first main unit as a placeholder, which requires tun to hold at least one
        // unit.
        if (tun_res == null)
        {
            Debug.Log("!!! NULL TU from name " + _tu_name);
            // заглушка, плохой юнит
            tun_res = texpack.tun[0];
        }


        return tun_res;
    }

    public static Texture2D tex4name(string _tn)
    {
        // Loads by bare name from the pvr or png folder chosen in initialize, not from the packed
        // device folder.
        return (Resources.Load("tex/" + ((texpack.is_pvr) ? "_pvr/" : "_png/") + _tn) as Texture2D);
    }
    
    public static Texture2D a_tex4name(string _tn)
    {
        // Loads the same name with the "_a0" suffix from the same folder.
        return (Resources.Load("tex/" + ((texpack.is_pvr) ? "_pvr/" : "_png/") + _tn+"_a0") as Texture2D);
    }
    
    
}
