using UnityEngine;

/// <summary>
/// Builds a quad with its own mesh and material in Awake and shows one frame of a texture laid out
/// as a grid of cadr_xs by cadr_ys frames. SetTexture assigns the texture, optionally rescales the
/// object to one frame's pixel size and selects frame 0; SetCadr turns a frame index into a UV
/// rectangle that SetTexCoord stores and UpdateTextureCoords writes to the mesh. Awake reads
/// use_shader and tex as they are at that moment, while cadr_xs, cadr_ys, c_num and use_real_size
/// matter when SetTexture or SetCadr runs.
/// </summary>
public class sprite : MonoBehaviour
{
	public MeshFilter thisMeshFilter;
	public MeshRenderer thisMeshRenderer;
	public Texture2D tex = null;
	/// <summary>
	/// Holds (left, bottom, right, top) in UV space.
	/// </summary>
	private Vector4 textCoord;
	
	/// <summary>
	/// Starts at -1 so the first SetCadr(0) passes the changed-frame test.
	/// </summary>
	public int cadrint = -1;// текущий кадр
	
	public float cadr_xs = 1;
	public float cadr_ys = 1;
	public int c_num = 1;
	
	public bool use_real_size = true;
	
	public Shader use_shader = null;
	
	void Awake()
	{
		// настроим все компоненты тут.
		
		textCoord = new Vector4(0,1,1,0);
        
        thisMeshFilter = gameObject.AddComponent<MeshFilter>();
        thisMeshRenderer = gameObject.AddComponent<MeshRenderer>();

        thisMeshRenderer.castShadows = false;
        thisMeshRenderer.receiveShadows = false;

        if (!use_shader)
            thisMeshRenderer.material = new Material (Shader.Find("Added/SimpleAlpha"));
        else
            thisMeshRenderer.material = new Material (use_shader);
        
        Mesh tempMesh = new Mesh();
         
        // Quad spans -1..1, so a local scale of 1 is a 2×2 square; vertex order bottom-left,
        // top-left, top-right, bottom-right matches the UV order in UpdateTextureCoords.
        tempMesh.vertices = new Vector3[] { 
                                        new Vector3(-1, -1, +0),
                                        new Vector3(-1,  1, +0),
                                        new Vector3( 1,  1, +0),
                                        new Vector3( 1, -1, +0) };
 
        tempMesh.normals = new Vector3[] { 
                                        new Vector3( 0,  0, +1),
                                        new Vector3( 0,  0, +1),
                                        new Vector3( 0,  0, +1),
                                        new Vector3( 0,  0, +1) };
     
        tempMesh.triangles = new int[]  { 
                                        0, 1, 2, 
                                        0, 2, 3 };
 
        tempMesh.RecalculateBounds();

        thisMeshFilter.mesh = tempMesh;
		
		
		UpdateTextureCoords();
        SetTexture(tex);
    }
    
    public void SetTexture(Texture2D tex)
    {
        if (tex && thisMeshRenderer.material)
        {
            thisMeshRenderer.material.mainTexture = tex;
			
			
			int tui0x = tex.width, tui0y = tex.height;
			float scl_k_ = world.g_xscl();
			
			if (use_real_size)
			{
				// увеличили до реального размера кадра текстуры
				Vector2 curscl = transform.localScale;
				float c960 = 960f;
				// Example: with scl_k_ = 1, a 960×480 texture of 2×1 frames and scale 1 gives x =
				// 960/2 × 15/960 = 7.5 and y = 480 × 15/960 = 7.5.
				float xss = 15.0f/c960*scl_k_;
				// Multiplies the current localScale, so calling SetTexture again scales on top of
				// the previous result.
				transform.localScale = new Vector3(tui0x/cadr_xs*curscl.x*xss, tui0y/cadr_ys*curscl.y*xss, 1);
			}


            SetCadr(0);
        }
    }
    
    public void SetCadr(int cd)
    {
        // The same frame is skipped; indices past c_num - 1 are clamped to the last frame.
        if(cadrint != cd)
        {
            if (cd >= c_num)
                cd = c_num -1;

            cadrint = cd;

            // Frames run left to right from the top row: in a 4×2 grid, frame 5 gives xc = 1 and
            // yc = 2 - 1 - 1 = 0, so UVs 0.25..0.5 across and 0..0.5 up.
            int c_nx = (int)cadr_xs;
            float xc = cd % c_nx;
            float yc = cadr_ys - cd / c_nx - 1;
            float xks = 1f/cadr_xs, yks = 1f/cadr_ys;
            SetTexCoord(xc * xks, yc * yks, (xc+1) * xks, (yc+1) *yks);
        }
    }
    
    public void SetTexCoord(float left, float bottom, float right, float top)
    {
        textCoord = new Vector4(left, bottom, right, top);
        UpdateTextureCoords();
    }
	
    private void UpdateTextureCoords()
    {
		float leftX = 0.0f;
		float rightX = 1.0f;
		float topY = 1.0f;
		float buttomY = 0.0f;
		
		leftX = textCoord.x;
		buttomY = textCoord.y;
		rightX = textCoord.z;
		topY = textCoord.w;
		
        thisMeshFilter.mesh.uv = new Vector2[] {
                                                 new Vector2(leftX, buttomY),
                                                 new Vector2(leftX, topY),
                                                 new Vector2(rightX, topY),
                                                 new Vector2(rightX, buttomY)};	
    }
}
