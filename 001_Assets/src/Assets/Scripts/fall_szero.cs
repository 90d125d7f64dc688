/*
 * create_at attaches this and captures the current scale. After waiting lt seconds, x and y shrink
 * linearly to zero over st seconds, then the object is destroyed.
 */
using UnityEngine;

public class fall_szero:MonoBehaviour
{
	public float lt;
	public float st;
	public float st0;
	public Vector2 ssz;
	public static fall_szero create_at(GameObject _go,float _lt,float _st)
	{
		fall_szero sz=_go.AddComponent<fall_szero>();
		sz.lt=_lt;sz.st=_st;sz.st0=_st;sz.ssz=_go.transform.localScale;
		return sz;
	}
	void Update () {
		float dt=Time.deltaTime;
			if(lt>0){lt-=dt;return;}
			st-=dt;
			if(st>0)
			{
				float ft=st/st0;
				transform.localScale=new Vector3(ssz.x*ft,ssz.y*ft,1);
			}else Destroy(gameObject);		
	}
}
