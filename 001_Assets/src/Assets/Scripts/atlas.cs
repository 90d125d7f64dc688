/*
 * Draws one textured quad whose UVs select a cell from a grid inside a texture, used for animation
 * frames or single images. Each atlas entry holds a pixel start, a cell size, a grid size and an
 * anchor. SetAtlas turns the chosen entry into UV data. SetScale and UpdateTexscale place the four
 * vertices around the anchor, and SetCadr writes the UVs for one frame. Awake must run first,
 * because it creates the renderer, material and mesh that the other methods use. create relies on
 * AddComponent running Awake at once.
 */
using UnityEngine;

public class atlas : MonoBehaviour
{
	
	/// <summary>
	/// Per-entry pixel start: x is the left edge, and y is the rectangle's top offset plus one cell
	/// height. SetAtlas therefore gets the top UV edge as 1 - (y - cell height) / texture height.
	/// </summary>
	public Vector2[] atl_st = null;			
	public Vector2[] atl_csz = null;			
	/// <summary>
	/// Per-entry grid as columns and rows; their product is the frame count.
	/// </summary>
	public Vector2[] atl_ssz = null;
	/// <summary>
	/// Per-entry anchor in pixels inside a cell; SetAtlas divides it by the cell size to get the
	/// fraction kept in anch.
	/// </summary>
	public Vector2[] atl_anc = null;
	public Vector2   scl = new Vector2(1,1);
	public Vector2   tile = new Vector2(1,1);
	

	public Mesh amesh = null;
	public MeshRenderer arenderer = null;
	
	public string	texture_name ;
	public string	texture_unit ;
	public Texture	texture = null;

	/// <summary>
	/// Pixel size that every atlas entry is divided by to get UVs; SetTexture sets it to 1x1 for a
	/// null texture.
	/// </summary>
	public Vector2	tex_sz;
	/// <summary>
	/// Quarter turns applied by UpdateTexscale: 1 is 90° counter-clockwise, 2 is 180°, 3 is 90°
	/// clockwise, and other values leave the vertices as they are.
	/// </summary>
	public int tx_rot = 0;
	public bool visible = true;
	public bool is_awake = false;
	public bool is_2tex_alpha = false;
	
	public int  atl_i = 0;			// atlas index
	public int	cadr_i = -1;		// cadr index

	public Vector2 asize;

	Vector2 c_atl_st;			
	Vector2 c_atl_csz;			
	Vector2 c_atl_ssz;			
	public  Vector2 anch;
	public	int	c_cnt;

	
	/// <summary>
	/// AddComponent runs Awake immediately, so the renderer exists before SetTexture. resize_atlas
	/// then leaves al_cnt zeroed entries, which a make_ method must fill before SetAtlas selects
	/// them.
	/// </summary>
	public static atlas create( Transform par, Vector3 lpos, Texture2D tex = null, int al_cnt = 1 ) {
		GameObject atl_go = new GameObject();
		
		atl_go.name = "atlas";
		atl_go.transform.parent = par;
		atl_go.layer = par.gameObject.layer;
		atl_go.transform.localPosition = lpos;
		atl_go.transform.localScale = new Vector3(1,1,1);
		
		atlas	atl = atl_go.AddComponent<atlas>();
		atl.SetTexture( tex );
		atl.resize_atlas(al_cnt);

		return atl;
	}
	
	
	public static atlas create_single( Transform par, texunit _tu ) {
		atlas atl = create(par, new Vector3(0,0,0), null, 1);
		atl.make_unitset(0, _tu, new Vector2(1,1), new Vector2(0.5F,0.5F));
		return atl;
	}
	
	public static atlas create_single( Transform par, texunit _tu, Vector2 _crs, Vector2 _anc ) {
		atlas atl = create(par, new Vector3(0,0,0), null, 1);
		atl.make_unitset(0, _tu, _crs, _anc);
		return atl;
	}
	
	
	
	/// <summary>
	/// The four entry arrays are shared by reference, so element edits made through either object
	/// affect both. SetAtlas resets the frame, so the source frame is applied after it. tx_rot and
	/// visibility are not copied.
	/// </summary>
	public static atlas copy_from( atlas pa ) {
		GameObject atl_go = new GameObject();
		atl_go.layer = pa.gameObject.layer;

		atlas	atl = atl_go.AddComponent<atlas>();
		atl.transform.parent = pa.transform.parent;		
		atl.transform.position = pa.transform.position;		
		atl.transform.localRotation = pa.transform.localRotation;

		atl.atl_st = pa.atl_st;
		atl.atl_csz= pa.atl_csz;
		atl.atl_ssz= pa.atl_ssz;
		atl.atl_anc= pa.atl_anc;
		atl.scl = pa.scl;
		atl.tile= pa.tile;
		
		atl.SetShader( pa.arenderer.material.shader );
		atl.SetTexture((Texture2D)pa.texture); 
		if( pa.is_2tex_alpha ){
			atl.is_2tex_alpha = true;
			atl.arenderer.material.SetTexture( "_MainTex", pa.arenderer.material.GetTexture( "_MainTex" ) );
			atl.arenderer.material.SetTexture( "_Mask", pa.arenderer.material.GetTexture( "_Mask" ) );
		}

		atl.SetAtlas(pa.atl_i);
		atl.SetCadr(pa.cadr_i);
		
		return atl;
	}
	
	
	/// <summary>
	/// The guard stops a repeated call from adding a second MeshRenderer and MeshFilter.
	/// </summary>
	public void Awake () {
		if(is_awake) return;
		is_awake = true;
		arenderer = gameObject.AddComponent<MeshRenderer>();
		arenderer.castShadows = false;
		arenderer.receiveShadows = false;
		arenderer.material = new Material(Shader.Find("Added/SimpleAlpha0"));
		if(texture) {
			SetTexture((Texture2D) texture);
		} else {
			if(texture_name != null) {
				SetTexture(Resources.Load("tex/"+texture_name) as Texture2D);
			}
		}
		
		// Placeholder quad with vertices ordered bottom-left, top-left, top-right, bottom-right;
		// SetCadr writes its UVs in the same order.
		amesh = new Mesh();
		MeshFilter	mf = gameObject.AddComponent<MeshFilter>();
		mf.mesh = amesh;
		amesh.vertices = new Vector3[]{
			new Vector3 (-1, -1, 0),
			new Vector3 (-1, +1, 0),
			new Vector3 (+1, +1, 0),
			new Vector3 (+1, -1, 0)
			};
		
		
		amesh.normals = new Vector3[]{
			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1),
			new Vector3(0, 0, 1)
			};
		
		amesh.triangles = new int[]{0, 1, 2, 0, 2, 3};
		visible = true;
		
		// Rebuilds entry 0 from a unit named in the inspector. The stored pixel anchor is divided
		// back into a fraction, because make_unitset multiplies it by the cell size.
		if( texture_unit != null && texture_unit.Length > 0 ){
			
			make_unitset(0, texpack.tu_byname( texture_unit ), atl_ssz[0], new Vector2(atl_anc[0].x/atl_csz[0].x, atl_anc[0].y/atl_csz[0].y) );
		}
		
		SetAtlas(0);
	}
	
	public void resize_atlas( int nsz ){
		atl_st = new Vector2[nsz];
		atl_csz = new Vector2[nsz];
		atl_ssz = new Vector2[nsz];
		atl_anc = new Vector2[nsz];
	}
	
	public void make_atlasset( int anm, Vector2 ast, Vector2 acsz, Vector2 assz, Vector2 aanc ){
		atl_st[anm] = ast;
		atl_csz[anm] = acsz;
		atl_ssz[anm]= assz;
		atl_anc[anm]= aanc;
		if( atl_i==anm ) {
			SetAtlas(atl_i);
		}
	}
	
	public void make_unitset( int anm, texunit _tu ){
		make_unitset( anm, _tu, _tu.cdrs, _tu.anc );
	}
	
	/// <summary>
	/// _crs is the grid and _anc the anchor as a fraction of a cell. Example: unit rect (0, 0, 256,
	/// 128) with _crs (4, 2) gives cell 64x64 and start (0, 64), and _anc (0.5, 0.5) becomes a
	/// 32x32 pixel anchor.
	/// </summary>
	public void make_unitset( int anm, texunit _tu, Vector2 _crs, Vector2 _anc ){
		Texture2D	unit_txr = _tu.texture();
		Texture2D	unit_atxr = _tu.a_texture();
		if( anm == 0 ) {
			SetTexture(unit_txr);
		}
		if( unit_atxr ) {
			is_2tex_alpha = true;
			arenderer.material = new Material(Shader.Find("Castom/AlfaMask"));
			arenderer.material.SetTexture( "_MainTex", unit_txr );
			arenderer.material.SetTexture( "_Mask", unit_atxr );
		}
		
		texture_unit = _tu.name;
		gameObject.name = "atlas_"+texture_unit;
		
		Vector2 _csz = new Vector2( _tu.rct.z/_crs.x, _tu.rct.w/_crs.y );
		Vector2 _st = new Vector2( _tu.rct.x, _tu.rct.y + _csz.y );
		atl_st[anm] = _st;
		atl_csz[anm] = _csz;
		atl_ssz[anm]= _crs;
		atl_anc[anm]= new Vector2(Mathf.Round(_anc.x*_csz.x), Mathf.Round(_anc.y*_csz.y)); 
		
		// The scale always comes from texpack.scl_k, overwriting any earlier SetScale.
		float scl_k = texpack.scl_k;
		SetScale(scl_k);
		
		if( atl_i==anm ) {
			SetAtlas(atl_i);
		}
	}
	
	public void make_fullatlas() {
		atl_st[0] = new Vector2(0, tex_sz.y);
		atl_csz[0]= new Vector2(tex_sz.x, tex_sz.y);
		atl_ssz[0]= new Vector2(1,1);
		atl_anc[0]= new Vector2(tex_sz.x*0.5f, tex_sz.y*0.5f );
		SetAtlas(0);
	}
	
	
	/// <summary>
	/// Example: tile (2, 3) on a 64x64 texture gives a 128x192 cell with UVs 0..2 and 0..3. The
	/// image repeats 2 by 3 times when its wrap mode repeats, and the quad at scale 1 is 4x6 units.
	/// </summary>
	public void make_fullatlastile(float _tlx, float _tly) {
		atl_st[0] = new Vector2(0, tex_sz.y);
		atl_csz[0]= new Vector2(tex_sz.x*_tlx, tex_sz.y*_tly);
		atl_ssz[0]= new Vector2(_tlx, _tly);
		atl_anc[0]= new Vector2(tex_sz.x*0.5f*_tlx, tex_sz.y*0.5f*_tly);
		SetAtlas(0);
	}
	
	
	
	/// <summary>
	/// Trims entry 0 in pixels: x trims the left edge and z the right, y raises the bottom UV edge
	/// and w lowers the top one. The pixel anchor is kept, so SetAtlas recomputes anch against the
	/// smaller cell.
	/// </summary>
	public void crop_atlesset( Vector4 _cr ){
		int	i=0; 
		atl_st[i] = new Vector2(atl_st[i].x+_cr.x,atl_st[i].y-_cr.y);
		atl_csz[i]= new Vector2(atl_csz[i].x-_cr.x-_cr.z,atl_csz[i].y-_cr.y-_cr.w);
		SetScale(scl);
		if( atl_i==i ) {
			SetAtlas(atl_i);
		}
	}
	
	
	
	public void SetTexture( Texture2D txr ) {
		if( texture != txr ){
			texture = txr;
			arenderer.material.mainTexture = texture;
			if( texture ) {
				tex_sz = new Vector2( texture.width, texture.height );
			}
			else {
				tex_sz = new Vector2( 1, 1 );
			}
		}
	}
	
	
	
	/// <summary>
	/// The chosen entry needs a non-zero cell size, or anch becomes infinite or NaN. Example: start
	/// (0, 64) and cell 64x64 on a 256x128 texture give UV start (0, 1) and UV cell (0.25, 0.5).
	/// </summary>
	public void SetAtlas( int atl) {
		atl_i= atl;
		if( atl_st==null || atl_st.Length == 0 ) return;
		c_atl_st = new Vector2( atl_st[atl_i].x/tex_sz.x, 1-(atl_st[atl_i].y-atl_csz[atl_i].y)/tex_sz.y );
		c_atl_csz= new Vector2( atl_csz[atl_i].x/tex_sz.x, atl_csz[atl_i].y/tex_sz.y );
		c_atl_ssz= atl_ssz[atl_i];
		c_cnt = (int)(c_atl_ssz.x*c_atl_ssz.y);
		anch = new Vector2( atl_anc[atl_i].x/atl_csz[atl_i].x, atl_anc[atl_i].y/atl_csz[atl_i].y );
		SetScale(scl);
		SetCadr(0);
	}
	

	public void SetTexRotation( int _ntr ) {
		if( tx_rot != _ntr ) {
			tx_rot = _ntr;
			UpdateTexscale();
		}
	}
	
	/// <summary>
	/// World size is cell pixels / 32 × scale × tile, so a 64-pixel cell at scale 1 is 2 units
	/// wide.
	/// </summary>
	public void SetScale( Vector2 nscl ) {
		scl = nscl;
		float	unk = 1.0f/32; // 1/2^5
		asize = new Vector2( atl_csz[ atl_i ].x*unk*scl.x*tile.x, atl_csz[ atl_i ].y*unk*scl.y*tile.y );
		UpdateTexscale();
	}

	public void SetScale( float nsclf ) {
		SetScale( new Vector2(nsclf,nsclf) );
	}
	
	public void MulScale( float sclk ) {
		SetScale( scl*sclk );
	}
	
	/// <summary>
	/// Scales the world position about (10, 15) and then shifts it by _sh; for example, x = 12 with
	/// _psx = 2 becomes 14 + _sh.x.
	/// </summary>
	public void SetPosPush( float _psx, float _psy, Vector2 _sh ) {
		Vector3 pos = transform.position - new Vector3( 10, 15, 0 );
		pos.x *= _psx;
		pos.y *= _psy;
		
		transform.position = pos + new Vector3( 10+_sh.x, 15+_sh.y, 0 );
	}
	
	
	public void SetTile( Vector2 _tl ){
		tile = _tl;

		arenderer.material.mainTextureScale = _tl;

		SetScale(scl);
	}
	
	
	public void Set2tex_alpha_col( string tx_nm ) {
		Set2tex_alpha( tx_nm );
		SetColorizedShader();
	}
	
	/// <summary>
	/// Writes texture directly instead of through SetTexture and does not call SetAtlas, so the
	/// current UVs stay as they are. tex_sz keeps its old value when the load returns nothing.
	/// </summary>
	public void Set2tex_alpha( string tx_nm ) {
		is_2tex_alpha = true;
		texture = Resources.Load("tex/"+tx_nm) as Texture2D;
		if( texture ) {
			tex_sz = new Vector2( texture.width, texture.height );
		}
		
		arenderer.material = new Material(Shader.Find("Castom/AlfaMask"));
		
		arenderer.material.SetTexture( "_MainTex", texture );
		arenderer.material.SetTexture( "_Mask", Resources.Load("tex/_alpha/"+tx_nm) as Texture2D );
		
	}
	
	public void Set2tex_alpha( Texture2D mask_tex )
	{
		if( mask_tex ) {
			is_2tex_alpha = true;
			Texture2D tx = (Texture2D) arenderer.material.mainTexture;
			arenderer.material = new Material(Shader.Find("Castom/AlfaMask"));
			
			arenderer.material.SetTexture( "_MainTex", tx );
			arenderer.material.SetTexture( "_Mask", mask_tex );
		}
	}
	
		
	public void SetShader( Shader shd ) {
		arenderer.material.shader = shd;
	}
	
	public void SetOpaqueShader() {
		SetShader( Shader.Find( "Added/TextureOnly" ) );
	}
	
	public void SetColorizedShader()
	{
		SetShader( colorizedShader( is_2tex_alpha) );
	}
	
	public static Shader colorizedShader( bool is_2tex )
	{
		Shader	col_shd = null;
		if(!is_2tex) {
			col_shd = Shader.Find("Added/SimpleAlpha");
		} else {
			col_shd = Shader.Find("Castom/AlfaMask_col");
		}
		return col_shd;
	}
	
	
	public void SetColor( Color col ) {
		arenderer.material.color = col;
	}
	
	public void SetAlpha( float _alp ) {
		Color c = arenderer.material.color;
		c.a = _alp;
		arenderer.material.color = c;
	}
	
	public void SetAnchor( Vector2 nanc ) {
		anch = nanc;
		UpdateTexscale();
	}
	
	/// <summary>
	/// Hides the quad by emptying its triangles instead of disabling the renderer; showing it again
	/// restores the two triangles set in Awake.
	/// </summary>
	public void SetVisible(bool vs) {
		if(visible != vs) {
			visible = vs;
			if(visible) {
				amesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			}
			else {
				amesh.triangles = new int[0];
			}
		}
	}
	
	/// <summary>
	/// rb and ra are the left and right edges relative to the anchor, as fractions of the quad
	/// size, and ub and ua are the bottom and top. Example: a 64x64 cell at scale 1 with anch (0.5,
	/// 0) spans x -1..1 and y 0..2, so the bottom centre sits at the origin.
	/// </summary>
	public void UpdateTexscale() {
		float unk = 1.0f / 32;  // 1/2^5
		float	sc_x = atl_csz[atl_i].x*scl.x*tile.x*unk;
		float	sc_y = atl_csz[atl_i].y*scl.y*tile.y*unk;

		float ra = 1.0f-anch.x;
		float rb = ra-1;
		float ua = 1.0f-anch.y;
		float ub = ua-1;
		
		switch(tx_rot) {
		case 0:
				amesh.vertices = new Vector3[]{
					new Vector3 (sc_x*rb, sc_y*ub, 0),
					new Vector3 (sc_x*rb, sc_y*ua, 0),
					new Vector3 (sc_x*ra, sc_y*ua, 0),
					new Vector3 (sc_x*ra, sc_y*ub, 0)
				};
			break;
		// Case 1 maps each case-0 vertex (x, y) to (-y, x); cases 2 and 3 use (-x, -y) and (y,
		// -x).
		case 1:
				amesh.vertices = new Vector3[]{
					new Vector3 (-sc_y*ub, +sc_x*rb, 0),
					new Vector3 (-sc_y*ua, +sc_x*rb, 0),
					new Vector3 (-sc_y*ua, +sc_x*ra, 0),
					new Vector3 (-sc_y*ub, +sc_x*ra, 0)
				};
			break;
		case 2:
				amesh.vertices = new Vector3[]{
					new Vector3 (-sc_x*rb, -sc_y*ub, 0),
					new Vector3 (-sc_x*rb, -sc_y*ua, 0),
					new Vector3 (-sc_x*ra, -sc_y*ua, 0),
					new Vector3 (-sc_x*ra, -sc_y*ub, 0)
				};
			break;
		case 3:
				amesh.vertices = new Vector3[]{
					new Vector3 (+sc_y*ub, -sc_x*rb, 0),
					new Vector3 (+sc_y*ua, -sc_x*rb, 0),
					new Vector3 (+sc_y*ua, -sc_x*ra, 0),
					new Vector3 (+sc_y*ub, -sc_x*ra, 0)
				};
			break;
		}
		
		amesh.RecalculateBounds();
	}
	
	
	/// <summary>
	/// The mesh and material were created at runtime, so they are destroyed here explicitly.
	/// </summary>
	void OnDestroy() {
		Destroy(amesh);
		Destroy(arenderer.material);
	}
	
	/// <summary>
	/// Frames run row by row from the top-left, and rows past the last one clamp to it. Example: on
	/// a 4x2 grid, frame 5 is column 1, row 1, and frame 9 lands on the same cell while cadr_i
	/// keeps 9. SetAtlas must run first, because a zero column count divides by zero.
	/// </summary>
	public void SetCadr(float cdr) {

		cadr_i = (int)cdr;
		int	cx = cadr_i%(int)c_atl_ssz.x;
		int	cy = cadr_i/(int)c_atl_ssz.x;
		if( cy > c_atl_ssz.y-1 ) cy = (int)c_atl_ssz.y-1;

		float	ty0 = c_atl_st.x + cx*c_atl_csz.x;
		float	ty1 = c_atl_st.y - cy*c_atl_csz.y;
		float	ty2 = ty0+c_atl_csz.x;
		float	ty3 = ty1-c_atl_csz.y;
		
		amesh.uv = new Vector2[] {
			new Vector2(ty0, ty3),
			new Vector2(ty0, ty1),
			new Vector2(ty2, ty1),
			new Vector2(ty2, ty3)
			};
		
	}
	
}
