/*
 * Defines XML-serializable types for a texture atlas: a TextureAtlas root with imagePath, width
 * and height attributes and a list of sprites, each carrying n, x, y, w and h attributes.
 * XDocumentParser keeps static settings that all instances share, and its Awake records the
 * attached camera in orthoCamera.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

[Serializable]
[XmlRootAttribute("TextureAtlas")]
public class AtlasInfo
{
	
	/// <summary>
	/// With XmlElement on an array, each sprite is read as a repeated sprite element directly under
	/// the root, with no wrapping list element.
	/// </summary>
	[XmlElementAttribute("sprite")]
	public Sprite [] sprite;
	
    [XmlAttributeAttribute("imagePath")]
	public string imagePath;
    
	[XmlAttributeAttribute("width")]
	public float width = 0;
    
	[XmlAttributeAttribute("height")]
	public float height = 0;
	
}

[Serializable]
public class Sprite
{
	
	[XmlAttributeAttribute("n")]
	public string n;
    
	[XmlAttributeAttribute("x")]
	public float x = 0;
    
	[XmlAttributeAttribute("y")]
	public float y = 0;
    
	[XmlAttributeAttribute("w")]
	public float w = 0;
    
	[XmlAttributeAttribute("h")]
	public float h = 0;
	
}

public class XDocumentParser : MonoBehaviour
{
	public static Camera			orthoCamera;
	public static Font				defaultFont;
	
	public static float				baseScreenHeight		= 1080.0f;
	public static float				baseAspectRatio			= 1.94117f;
	
	public static float				texturePixelCrop		= 2;
	
	public static List<AtlasData>	loadedAtlasData 		= new List<AtlasData>();
	public static bool				isNormalizeDataReady	= false;
	
	private static float		screenWidth		= 0.0f;
	private static float		screenHeight	= 0.0f;
	
	void Awake()
	{
		// When this object has no Camera, orthoCamera keeps its previous value. With several
		// instances, the last one to wake with a camera wins.
		if (gameObject.camera != null)
		{
			XDocumentParser.orthoCamera	= gameObject.camera;
		}
	}

	// Use this for initialization
	void Start ()
	{
				
	}
	
	// Update is called once per frame
	void Update ()
	{
			
	}
	
}
