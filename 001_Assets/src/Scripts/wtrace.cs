using UnityEngine; // Vector*, Transform, Vector3, Resources, Object, 
using System.Collections.Generic;
using System.Collections; // IEnumerator

// для обьекта - следа - вылетевшей из пушки жвачки
public class wtrace : MonoBehaviour
{
	public Vector2[]vls;
	public float ulen, dlen;
	public bool is_shown;
	
	public MeshFilter msh_filter;
	public MeshRenderer msh_renderer;
	public Mesh msh_mesh;
	public Color msh_color;
	public Texture msh_texture;
	private texunit tu;
	
	
	/// <summary>
	/// Pool of 3. A fourth create_trace still returns a trace, but it is not stored in trcs.
	/// </summary>
	static public int trc_cnt = 3; // число обьектов. Каждый обьект - одна жвачка.
	static public wtrace[] trcs = new wtrace[trc_cnt];
	
	// создать обьект (вернуть его) с параметрами
    static public wtrace create_trace (Color col, string nm)
    {
        GameObject aggo = new GameObject();
        aggo.name = "trace_" + nm;
        aggo.transform.parent = entity.amb_onlevel.transform;
        wtrace trc = (wtrace)aggo.AddComponent("wtrace");
		
		trc.tu = texpack.tu_byname ("fly_path");
		trc.msh_texture = trc.tu.texture();
		trc.msh_color = col;
		trc.ulen = 38;
		trc.dlen = 1.3f;
		trc.is_shown = false;
        trc.msh_renderer = (MeshRenderer)aggo.AddComponent("MeshRenderer");
        trc.msh_renderer.castShadows = false;
        trc.msh_renderer.receiveShadows = false;
		
		Texture2D mask = trc.tu.a_texture();
		trc.msh_renderer.material = new Material(atlas.colorizedShader(mask!=null));//сборка шейдера для обумовленного случая
		trc.msh_renderer.material.SetTexture("_MainTex", trc.msh_texture);
		if(mask != null){
        	trc.msh_renderer.material.SetTexture("_Mask", mask);
		}
		trc.msh_renderer.material.color = col;

        trc.msh_mesh = new Mesh();
        trc.msh_filter = (MeshFilter)aggo.AddComponent("MeshFilter");
        trc.msh_filter.mesh = trc.msh_mesh;

        // запомним. Обьекты удаляться не будут. Будут создаваться первый раз по необходимости, скрываться, и переиспользоваться.
        for (int i=0; i<trc_cnt; i++)
        {
            if (trcs[i] == null)
            {
                trcs[i] = trc;
                i = trc_cnt; // break;
            }
        }

        return trc;
    }
	
	// применить новые координаты следа
	public void apply_vls(Vector2[] new_vls)
	{
		vls = new_vls;
		update_mesh();
	}
	
	// скрыть
	public void hide()
	{
		if (is_shown)
		{
			msh_mesh.Clear();
			is_shown = false;
		}
	}

    public void update_mesh()
    {
        msh_mesh.Clear();

        int vcnt = vls.Length;
        // With under 2 points the mesh stays empty, and is_shown keeps its old value.
        if (vcnt < 2)
        {
            return;
        }
        else
        {
            is_shown = true;
        }

        // посчитаем длину, чтобы ограничить её
        float vsm = 0;
        float[] vds = new float[vcnt - 1];
        for (int p = 0; p < vcnt - 1; p++)
        {
            Vector2 dv = vls[p + 1] - vls[p];
            vds[p] = dv.magnitude;
            vsm += vds[p];
        }
        if (vsm > ulen) vsm = ulen;
		// Length is capped at ulen. For example 38/1.3 gives at most 29 quads.
		int pcnt = (int) (vsm/dlen);
		
		// такие массивы будут переданы в тот же порядке в меш
        Vector2[] vvv = new Vector2[pcnt * 4];
        Color[] clr = new Color[pcnt * 4];
        Vector2[] uvs = new Vector2[pcnt * 4];
        int[] trins = new int[pcnt * 6];
		
		// "построим" след по линии vls, из отдельных прямоугольничков, 
		// с одинаковым расстоянием между очередным прямоугольничком и предыдущим.
		float dli = 0, di = 0; // dli - текущее "пройденное расстояние" при построении прямоугольничков,
							// di - для рассчёта альфы - пройденное расстояние в целом (где следа была размазана, чем дальше, тем прозрачнее)
		int fi = 0;
		
		float s16 = 0.125f*texpack.scl_k; // масштаб для чисел из rct
		// Half-sizes, since each corner is the centre ± tv ± tv1.
		float xw = tu.rct.z/8f*s16, yw = tu.rct.w/8f*s16; // размер одного прямоугольника
		
		// uv - для первого - для остальных перерасчитывать по массиву
		float ix1 = tu.rct.x/msh_texture.width, iy0 = 1- tu.rct.y/msh_texture.height;
		float ix0 = ix1 + tu.rct.z/msh_texture.width, iy1 = iy0 - tu.rct.w/msh_texture.height;
		
		for (int p=0; p<pcnt; p++)
		{
			Vector2 va = vls[fi], vb = vls[fi+1];
			
			Vector2 vdi = vb -va;
			float a0 = Mathf.Atan2(vdi.y, vdi.x);
			// dli is the distance already covered along segment fi, so ascl is 0..1 within it.
			float ascl = dli/vds[fi];
			// координаты центра - прямоугольника-следа
			Vector2 cvv = va*(1-ascl) + vb*ascl;
			
			// смещения - до углов - прямоугольника-следа
			Vector2 tv = new Vector2(Mathf.Cos(a0),Mathf.Sin(a0))*xw;
			Vector2 tv1 = new Vector2(Mathf.Cos(a0-Mathf.PI*0.5f),Mathf.Sin(a0-Mathf.PI*0.5f))*yw;
			
			// альфа от ближайшей к нам
			Color iclr = msh_color;
			// Full alpha over the first half of the length, then a linear fade. At di = 0.75*vsm
			// alpha is 0.5.
			if (di/vsm > 0.5f)
				iclr.a = 1 - (di/vsm-0.5f)/0.5f;
			
			vvv[p*4+0] = cvv - tv - tv1;
			vvv[p*4+1] = cvv - tv + tv1;
			vvv[p*4+2] = cvv + tv - tv1;
			vvv[p*4+3] = cvv + tv + tv1;
			
			// Both triangles use the same winding as the vertex layout above.
			trins[p*6+0] = p*4+0; // чтобы квадратики-следа строились в соответствии с vertices
			trins[p*6+1] = p*4+3;
			trins[p*6+2] = p*4+1;
			trins[p*6+3] = p*4+0;
			trins[p*6+4] = p*4+2;
			trins[p*6+5] = p*4+3;
		
			clr[p*4+0] = iclr;
			clr[p*4+1] = iclr;
			clr[p*4+2] = iclr;
			clr[p*4+3] = iclr;
			
			uvs[p*4+0] = new Vector2(ix0, iy1);
			uvs[p*4+1] = new Vector2(ix1, iy1);
			uvs[p*4+2] = new Vector2(ix0, iy0);
			uvs[p*4+3] = new Vector2(ix1, iy0);
			
			dli+=dlen;
			// Skips any segments shorter than the remaining step, so one step can cross several
			// points.
			while (dli > vds[fi])
			{
				dli-=vds[fi];
				fi++;
			}
			
			di +=dlen;
		}

        // записываем массивы точек в меш
        msh_mesh.vertices = logic.vc22vc3(vvv);
        msh_mesh.triangles = trins;
        msh_mesh.colors = clr;
        msh_mesh.uv = uvs;
        msh_mesh.RecalculateBounds();
    }
}
