using UnityEngine;

public class particl_mstars : MonoBehaviour
{
    public atlas[] al_stars;
    public float[] als_lt;
    public Vector2[] als_vel;
    public int scnt;
    public static float lt_mx = 0.9f;
    public float lt;


    public static particl_mstars create(Vector2 _ps)
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "particle menu stars";
        gameObject.transform.parent = entity.amb_onlevel.transform;
        gameObject.transform.localPosition = new Vector3(_ps.x, _ps.y, -32f);
        gameObject.layer = 12;
        particl_mstars particl_mstars = gameObject.AddComponent<particl_mstars>();
        particl_mstars.init();
        return particl_mstars;
    }


    private void init()
    {
        lt = lt_mx;
        scnt = (int)(20f + Random.value * 6f);
        al_stars = new atlas[scnt];
        als_lt = new float[scnt];
        als_vel = new Vector2[scnt];
        for (int num = 0; num < scnt; num++)
        {
            if (num == 0)
            {
                al_stars[0] = atlas.create(base.transform, new Vector3(0f, 0f, -0.1f),
                                           Resources.Load("tex/objects/binger") as Texture2D,
                                           1);
                al_stars[0].make_fullatlas();
                al_stars[0].SetShader(Shader.Find("Added/Additive"));
            }
            else
            {
                al_stars[num] = atlas.copy_from(al_stars[0]);
            }

            al_stars[num].SetScale(0.19f + 0.08f * Random.value);
            float num2 = 6.28318548f * Random.value;
            float num3 = 1.3f + 3.5f * Random.value;
            als_vel[num] = new Vector2(Mathf.Cos(num2),
                                       Mathf.Sin(num2)) *
                           num3;
            als_lt[num] = lt_mx * (0.81f + 0.19f * Random.value);
            float num4 = als_lt[num] / lt_mx;
            al_stars[num].transform.localPosition =
                als_vel[num] * (0.12f + 0.26f * Random.value);
            al_stars[num].transform.eulerAngles = new Vector3(0f,
                                                              0f,
                                                              360f * Random.value);
            al_stars[num].transform.localScale = new Vector3(num4, num4, 1f);
        }
    }


    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (deltaTime == 0f)
        {
            deltaTime = world.stat_dt * 0.3f;
        }

        lt -= deltaTime;
        if (lt > 0f)
        {
            for (int num = 0; num < scnt; num++)
            {
                if (als_lt[num] > 0f)
                {
                    als_lt[num] -= deltaTime;
                    if (als_lt[num] > 0f)
                    {
                        float num2 = als_lt[num] / lt_mx;
                        Vector3 vector = al_stars[num].transform.localPosition;
                        al_stars[num].transform.localPosition =
                            vector + (Vector3)als_vel[num] * num2 * deltaTime;
                        al_stars[num].transform.localScale = new Vector3(num2, num2, 1f);
                    }
                    else
                    {
                        al_stars[num].SetVisible(false);
                    }
                }
            }
        }
        else
        {
            Destroy(base.gameObject);
        }
    }

}
