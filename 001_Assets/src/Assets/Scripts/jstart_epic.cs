/*
 * Spawns a short burst of randomly placed sprite particles around a jujube body; they fade in,
 * spin and spiral inward toward it, then fade out and the object removes itself. create builds the
 * host object and calls init, which fills the per-particle arrays. Update then advances a shared
 * timer tm and moves every particle from those arrays, destroying the object once tm passes tm0.
 */
using UnityEngine;

//jujube: epic visuals on start. spinning particles that gather around the body.
public class jstart_epic:MonoBehaviour
{
	public 	jujube_body 	jbody;
	public	atlas[]			parts;
	public	float[]			pdist;//dist from body 
	public	float[]			pang; //angle 
	public	float[]			pangv;//spin speed
	public	float[]			pdist1;//targ dist
	public	float[]			pspin;
	public	int				pcnt;
	public	float			tm;

	static	public	float	tm0=1.7f;
	static	public	float	tm0a=1.5f;


	/// <summary>
	/// jbody must be set before init runs, since init reads its position.
	/// </summary>
	static	public	jstart_epic		create(jujube_body _jb)
	{
		GameObject	ob=new GameObject();
		ob.name="jujube epic start";
		ob.transform.parent=entity.amb_onlevel.transform;
		
		jstart_epic	e=ob.AddComponent<jstart_epic>();
		e.jbody=_jb;
		e.init ();
		return e;
	}


	public	void	init()
	{
		Vector2	bp2=jbody.transform.position;
		transform.position=new Vector3(bp2.x, bp2.y, -5f);

		 
		int		i;
		// Gives 15 plus up to 7 particles, and every per-particle array is sized to pcnt.
		pcnt=15+(int)((float)7*Random.value);
		parts=new atlas[pcnt];
		pdist=new float[pcnt];
		pang =new float[pcnt];
		pangv=new float[pcnt];
		pdist1=new float[pcnt];
		pspin=new float[pcnt];
		

		for (i=0;i<pcnt;i++)
		{
			if (i==0)
			{
				parts[0]=atlas.create(transform, new Vector3(0,0,0), texpack.tex4name("parts"),1);
				parts[0].make_atlasset(0,new Vector2(0, 85),  new Vector2(85, 85),  new Vector2(3, 3), new Vector2(42, 42));
			} else
			{
				// Only the first particle loads the texture and frame set; the others copy it.
				parts[i]=atlas.copy_from(parts[0]);
			}

			// Each particle starts 6 to 16 units out and stops 0.2 to 1 unit from the centre.
			pdist[i]=6+Random.value*10;
			pang[i] =Random.value*Mathf.PI*2;
			pangv[i]=(1-Random.value*2)*10;
			pdist1[i]=0.200f+Random.value*0.800f;
			pspin[i]=(1-Random.value*2)*700;
			parts[i].transform.localPosition=new Vector3(Mathf.Cos (pang[i])*pdist[i], Mathf.Sin (pang[i])*pdist[i], -0.1f);
			parts[i].transform.eulerAngles=new Vector3(0, 0, Random.value*360);

			parts[i].SetCadr(Random.value*9);
			parts[i].SetScale(0.3f+Random.value*0.4f);
			parts[i].SetAlpha(0);

		}
	}
	
	void		Update()
	{
		// tm does not advance until the world is available and started, so the whole effect waits.
		if (!trintakle.w.is_available || !trintakle.w.is_started)
			return;

		float		deltaTime=Time.deltaTime;
		tm+=deltaTime;
		
		int			i;
		for (i=0;i<pcnt;i++)
		{
			atlas		pa=parts[i];

			float		alp=pa.arenderer.material.color.a;
			// Alpha rises until tm0a (1.5), then falls, with a random rate each frame.
			if (tm<tm0a && alp<1)
			{
				alp+=deltaTime*(0.6f+Random.value*0.4f);
				if (alp>1)
					alp=1;
				pa.SetAlpha(alp);
			}else
			if (tm>tm0a && alp>0)
			{
				alp-=deltaTime*(0.5f+Random.value*1);
				if (alp<0)
					alp=0;
				pa.SetAlpha(alp);
			}

			if (pdist[i]>pdist1[i])
			{
				// The inward speed grows with tm, and the clamp below stops each particle at its
				// pdist1.
				pdist[i]-=(3.1f+tm*10.1f+Random.value*0.7f)*deltaTime;
				if (pdist[i]<pdist1[i])
					pdist[i]=pdist1[i];
			}

            // The orbit step eases in as a square up to 82% of tm0, then falls linearly to zero at
            // tm0. For example, tm=0.85 gives f=0.5, then 0.61, then 0.372, and times 0.05 that is
            // 0.0186.
            float f=tm/tm0;
            float f1 = 0.82f;
            if (f < f1)
            {
                f /= f1;
                f *= f;
            }else
            {
                f = (1 - f) / (1 - f1);
            }
            f*= 0.05f;

			pang[i]+=pangv[i]*f;

			pa.transform.localPosition=new Vector3(Mathf.Cos (pang[i])*pdist[i], Mathf.Sin (pang[i])*pdist[i], -0.1f);
			float	ang=pa.transform.eulerAngles.z+pspin[i]*deltaTime;
			pa.transform.eulerAngles=new Vector3(0, 0, ang);
		} 

		if (tm>tm0)
			Destroy(gameObject);

	}

}
