using UnityEngine;
#pragma warning disable 168

public class level_num : MonoBehaviour
{
    public static level_num w;
    public float dt0_scale1;
    public float dt1_stay;
    public float dt2_hide0;
    public mlabel lv_l;
    public mlabel lvt_l;
    public float lt;


    public static level_num create()
    {
        if ((bool)w)
        {
            UnityEngine.Object.Destroy(w.gameObject);
        }

        float num = (float)world.g_xscl();
        float num2 = -13f;
        if ((bool)menus.pause_gb)
        {
            num2 = menus.pause_gb.transform.position.x + 1.5f;
        }

        GameObject gameObject = new GameObject();
        gameObject.name = "level_num";
        gameObject.transform.parent = entity.amb_onlevel.transform;
        gameObject.transform.position = new Vector3(num2,
                                                    -15f / world.xscl + 1.9f,
                                                    60f);
        gameObject.layer = 12;
        w = gameObject.AddComponent<level_num>();
        w.init_ln();
        gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
        return w;
    }


    public void init_ln()
    {
        int num = 1 + world.w.level;
        if (world.w.room == 0 && world.is_freem_st)
        {
            num -= 4;
        }

        lv_l = mlabel.create_label(new Vector2(0f, 0f),
                                   string.Empty + (1 + world.w.room) + " - " + num,
                                   0.5f);
        lv_l.SetColor(new Color(1f, 1f, 1f, 1f));
        lv_l.transform.parent = base.transform;
        lv_l.transform.localPosition = new Vector3(0f, -0.6f, 0f);
        lv_l.gameObject.layer = base.gameObject.layer;
        lv_l.SetSize(0.35f);
        lvt_l = mlabel.create_label(new Vector2(0f, 0f),
                                    world.string4key("lb_level"),
                                    0.5f);
        lvt_l.SetColor(new Color(1f, 1f, 1f, 1f));
        lvt_l.transform.parent = base.transform;
        lvt_l.transform.localPosition = new Vector3(0f, 0.6f, 0f);
        lvt_l.gameObject.layer = base.gameObject.layer;
        lvt_l.SetSize(0.35f);
        dt0_scale1 = 0.7f;
        dt1_stay = 2.8f;
        dt2_hide0 = 0.9f;
        lt = 0f;
    }


    private void Update()
    {
        lt += Time.deltaTime;
        float num = lt;
        bool flag = false;
        if (flag || !(num < dt0_scale1))
        {
            num -= dt0_scale1;
        }
        else
        {
            float num2 = num / dt0_scale1;
            base.transform.localScale = new Vector3(num2, num2, 1f);
            flag = true;
        }

        if (flag || !(num < dt1_stay))
        {
            num -= dt1_stay;
        }
        else
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            flag = true;
        }

        if (flag || !(num < dt2_hide0))
        {
            num -= dt2_hide0;
        }
        else
        {
            float num3 = num / dt2_hide0;
            lv_l.SetColor(new Color(1f, 1f, 1f, 1f - num3));
            lvt_l.SetColor(new Color(1f, 1f, 1f, 1f - num3));
            flag = true;
        }

        if (!flag)
        {
            w = null;
            UnityEngine.Object.Destroy(base.gameObject);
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
        GameObject gameObject = new GameObject();
        gameObject.layer = 12;
        if ((bool)control.w)
        {
            gameObject.transform.parent = control.w.transform;
        }

        gameObject.transform.position = new Vector3(pt.x, pt.y, -20f);
        mlabel mlabel = gameObject.AddComponent<mlabel>();
        mlabel.sfont = Resources.Load("Font/" + world.font_str + "_" + world.l_str) as Font;
        mlabel.scsize = 0.5f;
        mlabel.SetText(str);
        return mlabel;
    }


    private void Awake()
    {
        if (sfont == null)
        {
            sfont = Resources.Load("Font/" + world.font_str + "_" + world.l_str) as Font;
        }

        lb_mesh = base.gameObject.AddComponent<TextMesh>();
        lb_mesh.font = sfont;
        lb_mesh.text = stext;
        lb_mesh.anchor = TextAnchor.MiddleCenter;
        lb_mesh.characterSize = scsize * 0.64f;
        lb_rend = base.gameObject.GetComponent<MeshRenderer>();
        if (lb_rend == null)
        {
            lb_rend = base.gameObject.AddComponent<MeshRenderer>();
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


    public void SetFontBold()
    {
        Font font = Resources.Load("Font/" + world.font_bold_str + "_" + world.l_str) as Font;
        Color color = lb_mesh.renderer.material.color;
        if ((bool)font)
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


    public void SetText(string str)
    {
        stext = str;
        if ((bool)lb_mesh)
        {
            lb_mesh.text = stext;
        }
    }


    public void SetColor(Color clr)
    {
        lb_mesh.renderer.material.color = clr;
    }

}
