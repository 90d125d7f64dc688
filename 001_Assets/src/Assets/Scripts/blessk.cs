/*
 * Spawns a hidden sprite that pops up again and again. After a wait of 4 to 6 seconds, and 4 to 9
 * seconds on later rounds, it spends 0.65 seconds growing and shrinking along a half sine up to
 * 0.6 scale while spinning 1.9 turns, then returns to zero scale.
 */
using UnityEngine;

internal class blessk : MonoBehaviour
{
	
	private static float	anm_t0 = 0.65f;

	public static blessk create( Transform _par, Vector3	_lpos ) {
		atlas atl = atlas.create( _par, new Vector3(0,0,0), Resources.Load( "tex/objects/binger" ) as Texture2D, 1 );
		atl.make_fullatlas();
		atl.SetScale(0.5f);
		
		blessk	stk = atl.gameObject.AddComponent<blessk>();
		stk.an_tm = -4 - Random.value*2;
		
		stk.transform.localPosition = _lpos;
		stk.transform.localScale = new Vector3(0,0,0);
		
		return stk;
	}
	
	float	an_tm;
	
	void Update() {
		float	dt = Time.deltaTime;
		an_tm += dt;
		
		if( an_tm>0 ) {
			if( an_tm<anm_t0 ) {
				float	k = an_tm/anm_t0;
				float	sc = Mathf.Sin(k*Mathf.PI)*0.6f;
				transform.eulerAngles = new Vector3(0,0,k*360*1.9f);
				transform.localScale = new Vector3(sc,sc,sc);
				} else {
				an_tm = -4 - Random.value*5;
				transform.localScale = new Vector3(0,0,0);
				}
			}

		}
	
}
