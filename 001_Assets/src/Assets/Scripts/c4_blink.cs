/*
 * Spawns a short-lived spinning sprite: create builds it and calls init, then Update counts lt
 * down from 0.9 s, pulsing scale and rotation until the object destroys itself.
 */
using UnityEngine;

public class c4_blink : MonoBehaviour {
	private atlas alb;
	
	private float lt;
	private static float lft0=0.9f;
	public static c4_blink create(Transform _par,Vector3 _lpos)
	{
			GameObject go=new GameObject();
			go.name="c4_blink";
			go.transform.parent=_par;
			go.transform.localPosition=_lpos;
			
			c4_blink bn=go.AddComponent<c4_blink>();
			bn.init();
			return bn;
	}
	void init()
	{
		lt=lft0;
		alb=atlas.create(transform,new Vector3(0,0,0),Resources.Load("tex/objects/binger") as Texture2D,1);
		alb.make_fullatlas();
		alb.transform.localScale=new Vector3(0,0,1);
		alb.transform.eulerAngles=new Vector3(0,0,lt*360);
	}
	void Update () {
		float dt=Time.deltaTime;
		
		lt-=dt;
		// lt/lft0 runs from 1 to 0, so scale rises from 0 to a peak of 0.24 at 0.45 s and falls
		// back to 0.
		float scl=Mathf.Sin(lt/lft0*Mathf.PI)*0.24f;
		alb.transform.localScale=new Vector3(scl,scl,1);
		alb.transform.eulerAngles=new Vector3(0,0,lt*360);
		
		if(lt<0)
		{
			Destroy(gameObject);
		}
	}
}
