/*
 * Text labels built on Unity's TextMesh, plus a level banner made from two of them.
 * level_num.create replaces any earlier banner, places it at a y derived from world.xscl and
 * starts it at zero scale. Its Update grows the banner, holds it, fades the text, then destroys it
 * and clears the static w. mlabel loads its font from Resources using world.font_str and
 * world.l_str, and its setters update the TextMesh and its renderer's material.
 */
using UnityEngine;

public class level_num : MonoBehaviour
{
    public static level_num w;
    public float dt0_scale1;
    public float dt1_stay;
    public float dt2_hide0;
    public mlabel lv_l;
    public mlabel lvt_l;
    public float lt;


    /// <summary>
    /// Destroying the previous banner first keeps only one alive. x follows the pause button's x
    /// plus 1.5 when menus.pause_gb exists, and is -13 otherwise.
    /// </summary>
    public static level_num create()
    {
        if (w)
        {
            UnityEngine.Object.Destroy(w.gameObject);
        }

        float px = -13f;
        if (menus.pause_gb)
        {
            px = menus.pause_gb.transform.position.x + 1.5f;
        }

        GameObject go = new GameObject();
        go.name = "level_num";
        go.transform.parent = entity.amb_onlevel.transform;
        go.transform.position = new Vector3(px,
                                            -15f / world.xscl + 1.9f,
                                            60f);
        go.layer = 12;
        w = go.AddComponent<level_num>();
        w.init_ln();
        // Scale is zeroed after init so that the first phase grows the banner from nothing.
        go.transform.localScale = new Vector3(0f, 0f, 1f);
        return w;
    }


    public void init_ln()
    {
        // Shows room and level as 1-based numbers. In room 0 with world.is_freem_st the level
        // drops by 4; for example, level index 5 displays as "1 - 2".
        int lv = 1 + world.w.level;
        if (world.w.room == 0 && world.is_freem_st)
        {
            lv -= 4;
        }

        lv_l = mlabel.create_label(new Vector2(0f, 0f),
                                   string.Empty + (1 + world.w.room) + " - " + lv,
                                   0.5f);
        lv_l.SetColor(new Color(1f, 1f, 1f, 1f));
        lv_l.transform.parent = transform;
        lv_l.transform.localPosition = new Vector3(0f, -0.6f, 0f);
        lv_l.gameObject.layer = gameObject.layer;
        lv_l.SetSize(0.35f);
        lvt_l = mlabel.create_label(new Vector2(0f, 0f),
                                    world.string4key("lb_level"),
                                    0.5f);
        lvt_l.SetColor(new Color(1f, 1f, 1f, 1f));
        lvt_l.transform.parent = transform;
        lvt_l.transform.localPosition = new Vector3(0f, 0.6f, 0f);
        lvt_l.gameObject.layer = gameObject.layer;
        lvt_l.SetSize(0.35f);
        dt0_scale1 = 0.7f;
        dt1_stay = 2.8f;
        dt2_hide0 = 0.9f;
        lt = 0f;
    }


    /// <summary>
    /// Phases: 0.7 s scaling from 0 to 1, 2.8 s held at full size, then 0.9 s fading alpha from 1
    /// to 0. Each phase subtracts its duration from t until one claims it. Example: lt 4.0 leaves
    /// 0.5 s into the fade, so alpha ≈ 0.44. After 4.4 s no phase is active and the banner removes
    /// itself.
    /// </summary>
    private void Update()
    {
        lt += Time.deltaTime;
        float t = lt;
        bool active = false;
        if (active || !(t < dt0_scale1))
        {
            t -= dt0_scale1;
        }
        else
        {
            float sc = t / dt0_scale1;
            transform.localScale = new Vector3(sc, sc, 1f);
            active = true;
        }

        if (active || !(t < dt1_stay))
        {
            t -= dt1_stay;
        }
        else
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            active = true;
        }

        if (active || !(t < dt2_hide0))
        {
            t -= dt2_hide0;
        }
        else
        {
            float fk = t / dt2_hide0;
            lv_l.SetColor(new Color(1f, 1f, 1f, 1f - fk));
            lvt_l.SetColor(new Color(1f, 1f, 1f, 1f - fk));
            active = true;
        }

        if (!active)
        {
            w = null;
            UnityEngine.Object.Destroy(gameObject);
        }
    }

}

public class mlabel : MonoBehaviour
{
    public Font sfont;
    public TextMesh lb_mesh;
    public MeshRenderer lb_rend;
    public string stext = string.Empty;
    public Color scolor = new Color(0f, 0f, 0f, 1f);
    public float scsize = 0.5f;


    public static mlabel create_label(Vector2 pt, string str, float sz)
    {
        GameObject go = new GameObject();
        go.layer = 12;
        if (control.w)
        {
            go.transform.parent = control.w.transform;
        }

        go.transform.position = new Vector3(pt.x, pt.y, -20f);
        mlabel ml = go.AddComponent<mlabel>();
        ml.sfont = Resources.Load("Font/" + world.font_str + "_" + world.l_str) as Font;
        ml.scsize = 0.5f;
        ml.SetText(str);
        return ml;
    }


    /// <summary>
    /// Awake runs inside AddComponent, before create_label assigns sfont and scsize. It therefore
    /// loads the font itself and uses the field defaults; create_label's SetText then pushes the
    /// real text.
    /// </summary>
    private void Awake()
    {
        if (sfont == null)
        {
            sfont = Resources.Load("Font/" + world.font_str + "_" + world.l_str) as Font;
        }

        lb_mesh = gameObject.AddComponent<TextMesh>();
        lb_mesh.font = sfont;
        lb_mesh.text = stext;
        lb_mesh.anchor = TextAnchor.MiddleCenter;
        // Character size is 0.64 × scscsize-scaled; for example, SetSize(0.35) gives 0.224.
        lb_mesh.characterSize = scsize * 0.64f;
        lb_rend = gameObject.GetComponent<MeshRenderer>();
        if (lb_rend == null)
        {
            lb_rend = gameObject.AddComponent<MeshRenderer>();
        }

        lb_rend.material = lb_mesh.font.material;
        lb_rend.material.color = scolor;
    }


    private void Update()
    {
    }


    public void MakeBMFont()
    {
        string text =
            "tex/_fpack/" + texpack.dv_path + "/bfont/arial_" + world.l_str + "_f";
        Font font = null;
    }


    public void SetFont(string _fnm)
    {
        sfont = Resources.Load("Font/" + _fnm) as Font;
        lb_mesh.font = sfont;
        lb_rend.material = lb_mesh.font.material;
    }


    /// <summary>
    /// Keeps the current font if the bold one fails to load. It reapplies the earlier colour
    /// because swapping in the font's material replaces it.
    /// </summary>
    public void SetFontBold()
    {
        Font font = Resources.Load("Font/" + world.font_bold_str + "_" + world.l_str) as Font;
        Color color = lb_mesh.renderer.material.color;
        if (font)
        {
            sfont = font;
        }

        lb_mesh.font = sfont;
        lb_rend.material = lb_mesh.font.material;
        lb_mesh.renderer.material.color = color;
    }


    public void SetSize(float _nsz)
    {
        scsize = _nsz;
        lb_mesh.characterSize = scsize * 0.64f;
    }


    /// <summary>
    /// stext is stored even before the TextMesh exists; Awake copies it in when it runs.
    /// </summary>
    public void SetText(string str)
    {
        stext = str;
        if (lb_mesh)
        {
            lb_mesh.text = stext;
        }
    }


    public void SetColor(Color clr)
    {
        lb_mesh.renderer.material.color = clr;
    }

}
