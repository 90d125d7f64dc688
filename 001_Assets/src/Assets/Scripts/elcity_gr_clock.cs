/*
 * Builds the visuals for a clock-style elcity element, using the shift elc_sh and size sz from
 * hnd, so hnd must be set before init_graph runs. init_graph lays four atlas pieces end to end
 * under cl_el so together they span twice sz.x. It then fills a mesh on cl_circle with a ring of
 * small quads whose radius shrinks as elc_sh grows. Update holds cl_hold's world rotation at zero
 * every frame.
 */
using UnityEngine;


public class elcity_gr_clock:elcity_graph 
{
		public Transform cl_hold;
		public Transform cl_base;
	  public atlas atl_arrow_a;//left
	  public atlas atl_arrow_b;//center
	  public atlas atl_arrow_c;
	  public atlas atl_arrow_d;//right arrow
	  public GameObject cl_circle;
	  public Texture cl_crcl_texture;
	  public Mesh cl_mesh;
	  //vars
	  public Transform cl_el;
	  public cadring cadrer_el;
	  public float el_animt;
	  public float el_sin;
	
	public override void init_graph()
	{
		float stt=hnd.elc_sh;
		Vector2 sz=hnd.sz;
		float sscl=1;
		cl_base.localScale=new Vector3(sscl,sscl,1);

		atl_arrow_a=atlas.create_single(cl_el,texpack.tu_byname("mixer_barrier_2"),new Vector2(1,1),new Vector2(0.5f,0.4893617f));
		atl_arrow_a.crop_atlesset(new Vector4(0,0,1,0));
		atl_arrow_b=atlas.create_single(cl_el,texpack.tu_byname("mixer_barrier_4"),new Vector2(1,1),new Vector2(0,0.4848485f));
		atl_arrow_b.crop_atlesset(new Vector4(1,0,1,0));
		atl_arrow_c=atlas.create_single(cl_el,texpack.tu_byname("mixer_barrier_5"),new Vector2(1,1),new Vector2(0,0.4848485f));
		atl_arrow_c.crop_atlesset(new Vector4(1,0,1,0));
		atl_arrow_d=atlas.create_single(cl_el,texpack.tu_byname("mixer_barrier_3"),new Vector2(1,1),new Vector2(0,0.4893617f));
		atl_arrow_d.crop_atlesset(new Vector4(1,0,0,0));
	
		blessk.create(atl_arrow_d.transform,new Vector3(0.88f,-0.37f,-0.1f));

		float w_a=atl_arrow_a.asize.x*0.48f;
		float w_c=atl_arrow_c.asize.x;
		float w_d=atl_arrow_d.asize.x*182f/188f;
		// The centre piece takes whatever width is left, so all four sum to sz.x*2; e.g. sz.x=3
		// with a, c, d widths 0.5, 1, 1.5 leaves w_b=3.
		float w_b=sz.x*2f-(w_a+w_c+w_d);

		atl_arrow_b.transform.localScale=new Vector3(w_b/atl_arrow_b.asize.x,1,1);
	
		// Each piece starts where the previous one ends, and the differing z values set their
		// drawing order.
		atl_arrow_a.transform.localPosition=new Vector3(0,0,-0.3f);
		atl_arrow_b.transform.localPosition=new Vector3(w_a,0,-0.1f);
		atl_arrow_c.transform.localPosition=new Vector3(w_a+w_b,0,-0.2f);
		atl_arrow_d.transform.localPosition=new Vector3(w_a+w_b+w_c,0,-0.4f);

		MeshRenderer mesh_rend_c=cl_circle.AddComponent<MeshRenderer>();
		mesh_rend_c.castShadows=false;
		mesh_rend_c.receiveShadows=false;
		mesh_rend_c.material=new Material(Shader.Find("Added/SimpleAlpha"));
		mesh_rend_c.material.color=new Color(242f/255,190f/255,121f/255,0.7f);
		cl_mesh=new Mesh();
		MeshFilter mesh_c=cl_circle.AddComponent<MeshFilter>();
		mesh_c.mesh=cl_mesh;
		
		float rad=(1-stt)*sz.x;
		float wz=0.17f;
		// Quad count is about half the circumference over wz; e.g. rad=2 gives 2*PI/0.17*0.5 ≈
		// 18.5, rounded to 18.
		int vn=Mathf.RoundToInt(rad*Mathf.PI/wz*0.5f);
		
		Vector3[] vcn=new Vector3[vn*4];
		Vector2[] uvn=new Vector2[vn*4];
		int[] trn=new int[vn*6];



		
		// Quad size is recomputed from the rounded count.
		wz=rad/vn;
		for(int k=0;k<vn;k++){
			// PI/0.5 is 2*PI, so the quads spread evenly over a full turn.
			float ang=(0+k)/(0f+vn)*Mathf.PI/0.5f;
			Vector2 axis=new Vector2(Mathf.Cos(ang),Mathf.Sin(ang))*rad;
			Vector2 nrm=new Vector2(Mathf.Cos(ang),Mathf.Sin(ang))*wz*0.4f;
			Vector2 orb=new Vector2(Mathf.Cos(ang-Mathf.PI*0.5f),Mathf.Sin(ang-Mathf.PI*0.5f))*wz*1.5f;
			// Each quad is centred on the ring; nrm gives its radial thickness (0.8*wz) and orb
			// its tangential length (3*wz).
			vcn[k*4]=axis-nrm-orb;
			vcn[k*4+1]=axis-nrm+orb;
			vcn[k*4+2]=axis+nrm+orb;
			vcn[k*4+3]=axis+nrm-orb;
			// Two triangles per quad share corners 0 and 2.
			trn[k*6]=k*4;
			trn[k*6+1]=k*4+2;
			trn[k*6+2]=k*4+1;
			trn[k*6+3]=k*4;
			trn[k*6+4]=k*4+3;
			trn[k*6+5]=k*4+2;
			uvn[k*4]=new Vector2(0,0);
			uvn[k*4+1]=new Vector2(0,1);
			uvn[k*4+2]=new Vector2(1,1);
			uvn[k*4+3]=new Vector2(1,0);
		}
		cl_mesh.Clear();
		cl_mesh.vertices=vcn;
		cl_mesh.uv=uvn;
		cl_mesh.triangles=trn;
		cl_mesh.RecalculateBounds();

		cl_el.localEulerAngles=new Vector3(0,0,180);
	}

	void Update () {
			
		// Setting the world rotation every frame cancels any rotation inherited from parents.
		cl_hold.eulerAngles=new Vector3(0,0,0);
	}
}
