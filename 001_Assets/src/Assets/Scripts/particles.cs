/*
 * A one-shot burst of 20 to 26 additive star sprites that fly outward from a point, shrink and
 * slow as their own lifetimes run down, and hide when spent. The object destroys itself once lt_mx
 * seconds have passed. The first sprite is built from a texture and every other one is copied from
 * it, then given a random size, direction, speed, start offset and rotation.
 */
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
        GameObject go = new GameObject();
        go.name = "particle menu stars";
        go.transform.parent = entity.amb_onlevel.transform;
        go.transform.localPosition = new Vector3(_ps.x, _ps.y, -32f);
        go.layer = 12;
        particl_mstars pm = go.AddComponent<particl_mstars>();
        pm.init();
        return pm;
    }


    private void init()
    {
        lt = lt_mx;
        scnt = (int)(20f + Random.value * 6f);
        al_stars = new atlas[scnt];
        als_lt = new float[scnt];
        als_vel = new Vector2[scnt];
        for (int i = 0; i < scnt; i++)
        {
            if (i == 0)
            {
                al_stars[0] = atlas.create(transform, new Vector3(0f, 0f, -0.1f),
                                           Resources.Load("tex/objects/binger") as Texture2D,
                                           1);
                al_stars[0].make_fullatlas();
                al_stars[0].SetShader(Shader.Find("Added/Additive"));
            }
            else
            {
                al_stars[i] = atlas.copy_from(al_stars[0]);
            }

            al_stars[i].SetScale(0.19f + 0.08f * Random.value);
            float ang = 6.28318548f * Random.value;
            float spd = 1.3f + 3.5f * Random.value;
            als_vel[i] = new Vector2(Mathf.Cos(ang),
                                     Mathf.Sin(ang)) *
                         spd;
            // Each star lives 81% to 100% of lt_mx, so it expires no later than the object does.
            // Its starting sc therefore lies between 0.81 and 1.
            als_lt[i] = lt_mx * (0.81f + 0.19f * Random.value);
            float sc = als_lt[i] / lt_mx;
            al_stars[i].transform.localPosition =
                als_vel[i] * (0.12f + 0.26f * Random.value);
            al_stars[i].transform.eulerAngles = new Vector3(0f,
                                                            0f,
                                                            360f * Random.value);
            al_stars[i].transform.localScale = new Vector3(sc, sc, 1f);
        }
    }


    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // When time is paused, it falls back to 0.3 × world.stat_dt so the burst still finishes.
        if (deltaTime == 0f)
        {
            deltaTime = world.stat_dt * 0.3f;
        }

        lt -= deltaTime;
        if (lt > 0f)
        {
            for (int i = 0; i < scnt; i++)
            {
                if (als_lt[i] > 0f)
                {
                    als_lt[i] -= deltaTime;
                    if (als_lt[i] > 0f)
                    {
                        float sc = als_lt[i] / lt_mx;
                        Vector3 pos = al_stars[i].transform.localPosition;
                        // Speed scales with remaining life; for example, spd 3 at sc 0.5 moves 1.5
                        // units per second.
                        al_stars[i].transform.localPosition =
                            pos + (Vector3)als_vel[i] * sc * deltaTime;
                        al_stars[i].transform.localScale = new Vector3(sc, sc, 1f);
                    }
                    else
                    {
                        al_stars[i].SetVisible(false);
                    }
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
