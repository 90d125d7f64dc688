/*
 * Steps the UVs of an existing mesh through a grid of frames. Awake takes the frame origin from
 * uv[2] and the frame size from uv[1] minus uv[2], so the mesh must already show frame 0 when
 * Awake runs.
 */
using UnityEngine;

public class cadring : MonoBehaviour
{
	Vector2	tex_sz;
	
	public int cadr = 0;
	public Vector2 cadrs = new Vector2(1,1);

	public Mesh cmesh = null;
	private Vector2 c_st = new Vector2(0,0);
	private Vector2 c_sz = new Vector2(0,0);

	void Awake() {
		cmesh = gameObject.GetComponent<MeshFilter>().mesh;
		Vector2[]	uv = cmesh.uv;
		
		texture_changer tx_ch = gameObject.GetComponent<texture_changer>();
		if( tx_ch ){
			tx_ch.Start();
		}
		
		Texture2D tx= (Texture2D) renderer.material.mainTexture;
		tex_sz = new Vector2(tx.width,tx.height);

		c_st = uv[2];
		c_sz = uv[1]-uv[2];
	} 
	
	public Vector2 GetSize() {
		Bounds	bnds = cmesh.bounds;
		return new Vector2(bnds.size.x, bnds.size.y);
	}
	
	public void SetTexture( Texture2D tx ) {
		renderer.material.mainTexture =	tx;
		tex_sz = new Vector2(tx.width,tx.height);
	}
	
	/// <summary>
	/// Frame numbers wrap at columns times rows; for example, frame 9 on a 4x2 grid becomes 1,
	/// which is column 1, row 0.
	/// </summary>
	public void SetCadr( int cn ) {
		int cw = (int)cadrs.x;
		int ch = (int)cadrs.y;
		cn %= cw*ch;
		Vector2 pos = new Vector2( c_st.x+c_sz.x*(cn%cw), c_st.y+c_sz.y*(cn/cw) );
		cmesh.uv = new Vector2[] {
			new Vector2(pos.x,pos.y+c_sz.y),
			new Vector2(pos.x+c_sz.x,pos.y+c_sz.y),
			new Vector2(pos.x,pos.y),
			new Vector2(pos.x+c_sz.x,pos.y)
			};	
		cadr = cn;
	}
}
