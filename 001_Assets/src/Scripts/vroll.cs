using UnityEngine;

/// <summary>
/// Produces a wandering value val: step advances a timer, and each time it expires picks a random
/// duration between v_mnt and v_mxt and a random step v_k that pushes v_p back toward zero.
/// </summary>
class vroll
{
	public float v_dt, v_t, v_mnt, v_mxt, v_p, v_k, v_mdk;
	public float val;
	
	private vroll(float mnt, float mxt)
	{
		v_mnt = mnt;
		v_mxt = mxt;
		v_mdk = 0.2f;
		v_p = 1 - Random.value*2;
		v_k = 0;
		v_t = 0;
		v_dt = 0;
		
		step(0);
		v_dt = Random.value*v_t;
	}
	
	public void step(float dt)
	{
		v_dt+=dt;
		if (v_dt >= v_t)
		{
			v_dt = 0;
			v_p+= v_k;
			v_t = v_mnt + Random.value*(v_mxt - v_mnt);
			v_k = (v_mdk + Random.value*(1-v_mdk))*(v_p>0?-1:1);
		}
		
		val = 0.5f + (v_p + (Mathf.Sin((v_dt/v_t-0.5f)*Mathf.PI)*0.5f+0.5f)*v_k)*0.5f;
	}
}
