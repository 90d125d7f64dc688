/*
 * Describes one drawable region: its name, its rectangle inside a texture, and the resource path
 * of that texture. The texpack class builds these records either from an atlas sprite entry, with
 * the atlas path, or from a loose texture in an _na folder. The texture and a_texture methods load
 * from the stored path when needed.
 */
using UnityEngine;
using System.Xml.Serialization;



public enum texv_type
    {
        tv_transparent,
        tv_rotated,
        tv_trim
    }

public class texunit
{
    public string name;
    public int indx;
 
    /// <summary>
    /// Atlas number from the probing loop, or -1 for a loose texture; indx follows the same rule.
    /// </summary>
    public int atli; //индекс атласа

    public string atls; //имя атласа.

    //положение фрагмента, внутри атласа.
    public Vector4 rct;

    public string txpath;
    
    public texv_type tvtype; //тип вывода текстуры

    public Vector2 cdrs;
    public Vector2 anc;


    public texunit() { }

    //ИНИЦИАЛИЗАЦИЯ ПО УМОЛЧАНИЮ ИЗ ПЛОСКОГО АТЛАСА
    public static  texunit create_from(Sprite ac,
                string _tp, 
                int _ti,
                int _ai)
    {
        texunit tul = new texunit();

        // Keeps the sprite name up to its first dot, so "hero.png" becomes "hero" and "a.b.png"
        // becomes "a".
        string n1 = ac.n;

        string res_name= string.Empty;

        for( int i=0; i<n1.Length; i++)
        {       	
		  if(n1[i]=='.') break;
		
		  res_name+=n1[i];
		
        }

        tul.name = res_name;
        tul.indx= _ti;
        tul.atli = _ai;
        tul.rct = new Vector4(ac.x,ac.y,ac.w,ac.h);
        tul.tvtype = texv_type.tv_transparent;
        tul.cdrs = new Vector2(1, 1);
        tul.anc = new Vector2(.5f, .5f);
        
        tul.txpath = texpack.tx_path;
        if(_tp!=string.Empty)
        tul.txpath += "/"+ _tp ;
        // Points at the atlas texture texpack_N, not at the texpack_Nt info that was read.
        tul.txpath += "/" + "texpack_"+ _ai ;
        
        return tul;
    }


    public static  texunit create_from(string _txn,  string _tp)
    {
        texunit tul=null;
        
               string res_path = texpack.tx_path;
            if(_tp!=string.Empty)
            res_path +="/"+_tp;
            			res_path += "/" + "_na/" + _txn;
            
            
            // Returns null when no texture exists at the path; texpack uses that null to try its
            // next fallback.
            Texture2D res=	(Resources.Load(res_path) as Texture2D);
            	
            
            if (res)
            {
                float dw = res.width;
                float dh = res.height;

                tul = new texunit();

                tul.name = _txn;
                tul.indx = -1;
                tul.atli = -1;
                // Covers the full texture, so a 64x32 texture gives (0, 0, 64, 32).
                tul.rct = new Vector4(0, 0, dw, dh); ;
                tul.tvtype = texv_type.tv_transparent;
                tul.cdrs = new Vector2(1, 1);
                tul.anc = new Vector2(.5f, .5f);

                tul.txpath = res_path;
            }
       
        return tul;
    }


    public Texture2D texture()
    {
        return (Resources.Load(txpath) as Texture2D);
    }
    public Texture2D a_texture()
    {
        return (Resources.Load(txpath+"_a0") as Texture2D);
    }
}
