using UnityEngine;

/// <summary>
/// Effect object that follows the camera each Update, turning to a random angle every frame while
/// is_kolbasa is set and scaling with camcontrol.r_cscl. create instantiates the zoomshine_round
/// prefab, swaps its texture for type 1 or 2 and runs Update once; SetScale turns a phase in 0..1
/// into the base scale l_sm, and SetLifetime gives the object a timed size change and
/// self-destruction.
/// </summary>
public class zoomshine : MonoBehaviour
{
    public static zoomshine w;
    public int type; // 0- появление жвачки
    public float l_sm, l_dh;
    public float lt, lt0;
    public bool is_kolbasa;
    public static float mn_scl = 1.24f, mx_scl = 3.1f;
	
	// создать обьект (вернуть его) с параметрами
    static public zoomshine create(int tpe)
    {
        GameObject aggo = (GameObject) Object.Instantiate((GameObject)Resources.Load("objs/zoomshine_round"));
        aggo.transform.parent = entity.amb_onlevel.transform;
        zoomshine zom = aggo.GetComponent<zoomshine>();

        zom.l_dh = 0;
        zom.type = tpe;
        zom.SetScale(0);
        // Runs once so the object already has its camera position and scale before its first
        // rendered frame.
        zom.Update();

        if (tpe == 1)
            zom.renderer.material.mainTexture = Resources.Load("tex/ambient/gum_effect_zoom_cut") as Texture2D;
        else if (tpe == 2)
            zom.renderer.material.mainTexture = Resources.Load("tex/ambient/gum_effect_zoom_el") as Texture2D;

        zom.is_kolbasa = true;

        return zom;
    }

    public void SetScale(float sh)
    {
        if (sh > 1) sh = 1;
        if (sh < 0) sh = 0; // phase (1 - старт анимации, 0 - конец анимации || меньше 0 в том числе)

        // Phase 1 gives mn_scl (1.24), phase 0 gives mx_scl (3.1), and 0.5 gives 2.17.
        l_sm = mn_scl + (mx_scl - mn_scl) * (1 - sh);
    }

    public void SetRotation(float rt)
    {
        transform.eulerAngles = new Vector3(180, 0, rt);
    }

    public void SetColor(Color clr)
    {
        renderer.material.color = clr;
    }

    public void SetLifetime(float tm)
    {
        lt = 0;
        lt0 = tm;
    }

    void Update()
    {
        Vector2 pDel = camcontrol.gcam.transform.position;
        transform.position = new Vector3(pDel.x, pDel.y, -4f);

        // поворачивается непрерывно, случайно
        if (is_kolbasa)
        {
            SetRotation(Random.value * 360);
        }

        // в случае времени жизни, размер увеличивает к середине времени и уменьшает к концу
        float varl_sm = 0;
        if (lt0 > 0)
        {
            lt += Time.deltaTime;
            if (lt > lt0)
            {
                // Destroy takes effect after this frame, so the scale below is still applied once.
                Destroy(gameObject);
            }

            // Extra scale is largest at the start and end of the lifetime and zero at its middle:
            // with lt0 = 2, lt = 1 gives |2 - 2| / 2 = 0, while lt = 0 gives the full l_sm -
            // mn_scl.
            varl_sm = (l_sm - mn_scl) * (Mathf.Abs(lt0 - lt * 2) / lt0);
        }

        // меняет масштаб на расстоянии от камеры
        float ccl = (l_sm + varl_sm) * camcontrol.r_cscl;
        transform.localScale = new Vector3(ccl, ccl, 1);
    }
}
