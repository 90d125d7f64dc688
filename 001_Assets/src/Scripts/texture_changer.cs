/*
 * On Start, loads up to three textures by name from Resources under tex/ into the renderer's first
 * three materials, skipping empty names, then removes this component.
 */
using UnityEngine;

public class texture_changer : MonoBehaviour
{
	public string ntex0_name;
	public string ntex1_name;
	public string ntex2_name;
	
	public void Start()
	{
		Material[] ma = gameObject.renderer.materials;
		
		if (ntex0_name!= string.Empty)
			ma[0].mainTexture = Resources.Load("tex/" + ntex0_name) as Texture2D;
		
		if (ntex1_name!= string.Empty)
			ma[1].mainTexture = Resources.Load("tex/" + ntex1_name) as Texture2D;
		
		if (ntex2_name!= string.Empty)
			ma[2].mainTexture = Resources.Load("tex/" + ntex2_name) as Texture2D;

		Destroy(this);
	}
}
