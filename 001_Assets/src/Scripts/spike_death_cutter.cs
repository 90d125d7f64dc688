/*
 * Spawned piece that, after create, moves each frame along half an ellipse around a point below
 * the camera while spinning, and destroys itself once its lifetime ltm0 has passed.
 */
using UnityEngine;

/// <summary>
/// Обломок, который при гибели от спайка летит по дуге возле камеры, вращаясь,
///  и удаляется по истечении времени жизни
/// </summary>
public class spike_death_cutter : MonoBehaviour
{
	public float ltm, ltm0;
    public int hps; //HalfPiceSide // 0 -левая, 1-правая
	public atlas atl;
	
	// создание
	public static spike_death_cutter create(int hp, float lt0)
	{
		GameObject aggo = new GameObject();
        aggo.name = "spike_death_cutter";
		aggo.transform.parent = entity.amb_onlevel.transform;
		// Off-screen start; the first Update moves it onto its path.
		aggo.transform.position = new Vector3(-555,-555,0);
		
		spike_death_cutter ate = (spike_death_cutter)aggo.AddComponent("spike_death_cutter");
		ate.atl = atlas.create_single(aggo.transform, texpack.tu_byname ("barrier"));
        ate.hps = hp;
		ate.ltm = 0;
		ate.ltm0 = lt0;
		
		return ate;
	}

	// Обновление
	void Update ()
	{
		Vector2 pDel = camcontrol.gcam.transform.position;
		float r_cscl = camcontrol.r_cscl;
		
		// q grows from 0 to 1 over the lifetime, so a1 sweeps 0 to π: the offset is (12, -14) at q
		// = 0, (0, -8) at q = 0.5 and (-12, -14) at q = 1, each scaled by r_cscl around the
		// camera.
		float q = ltm/ltm0;
		float YY0 = -14f;
        float r0 = 12f;
        float ELLY = 0.5f;
		float a1 = q* Mathf.PI;
		Vector2 _vv = new Vector2(Mathf.Cos(a1)*r0, YY0 + Mathf.Sin(a1)*ELLY*r0);
        // Any hps other than 0 reflects the offset through the camera centre, so the two halves
        // fly on opposite sides.
        if (hps != 0)
            _vv = new Vector2(-_vv.x, -_vv.y);
		transform.position = new Vector3(pDel.x + _vv.x * r_cscl, pDel.y + _vv.y * r_cscl, -4.2f);
		// Spins 310 degrees per second of lifetime.
		transform.transform.eulerAngles = new Vector3(0, 0, ltm *310);
		
		ltm+= Time.deltaTime;
		
		if(ltm >= ltm0)
			Destroy(gameObject);
    }
}
