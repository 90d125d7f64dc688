// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: rendering, text, audio, particle and camera
// components and assets. Nothing is drawn or played; they keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }

		// Any name gives a shader of that name (the same object for the same name).
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; shaders[name] = s; }
			return s;
		}
	}

	public class Texture : Object
	{
		internal int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	// A blank placeholder of the image's size.
	public sealed class Texture2D : Texture
	{
		internal Texture2D(int width, int height) { w = width; h = height; }
	}

	public sealed class TextAsset : Object
	{
		internal byte[] data;
		internal string str;

		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public string text { get { return str; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; color = Color.white; mainTextureScale = new Vector2(1, 1); }

		public Material(Material source)
		{
			name = source.name; shader = source.shader; color = source.color; mainTextureScale = source.mainTextureScale;
			foreach (KeyValuePair<string, Texture> t in source.textures) textures[t.Key] = t.Value;
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Vector2 mainTextureScale { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public sealed class Font : Object
	{
		public Material material { get; set; }
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool own;	// mats[0] is this renderer's own copy (Unity copies a material set on it when it is first read)

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		// Created on first use when none was set; a material that was set (and may be shared, as a font's is) is
		// copied when first read, so that changing it changes this renderer only.
		public Material material
		{
			get
			{
				if (mats.Length == 0 || mats[0] == null)
				{
					if (mats.Length == 0) mats = new Material[1];
					mats[0] = new Material(Shader.Find("Diffuse"));
				}
				else if (!own) mats[0] = new Material(mats[0]);
				own = true;
				return mats[0];
			}
			set
			{
				if (mats.Length == 0) mats = new Material[1];
				mats[0] = value;
				own = false;
			}
		}

		public Material[] materials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); own = false; }
		}

		// World-space box around the mesh of the object's MeshFilter.
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf == null || mf.sharedMeshOrNull == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = mf.sharedMeshOrNull.bounds;
				Vector3 mn = b.center - b.extents, mx = b.center + b.extents;
				Vector3[] corners = new Vector3[8];
				for (int i = 0; i < 8; i++)
					corners[i] = transform.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
				return Bounds.Enclosing(corners);
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector4[] tans = new Vector4[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[] tris = new int[0];

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		// As in Unity, the arrays are copied in and out; setting the vertices recomputes the bounds.
		public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector4[] tangents { get { return Copy(tans); } set { tans = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
		public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }
		public int[] triangles { get { return Copy(tris); } set { tris = Copy(value); } }
		public int vertexCount { get { return verts.Length; } }
		public Bounds bounds { get; set; }

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; tans = new Vector4[0];
			uvs = new Vector2[0]; cols = new Color[0]; tris = new int[0];
			bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds() { bounds = Bounds.Enclosing(verts); }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m;

		internal Mesh sharedMeshOrNull { get { return m; } }

		// Created on first use when none was set.
		public Mesh mesh
		{
			get { if (m == null) m = new Mesh(); return m; }
			set { m = value; }
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
	}

	// A sound with no samples to play: its name and its length only.
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float started;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		// A looping source plays until it is stopped, another one for its clip's length.
		public bool isPlaying { get { return playing && clip && (loop || Time.realtimeSinceStartup - started < clip.length); } }

		public void Play() { playing = true; started = Time.realtimeSinceStartup; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public sealed class ParticleSystem : Component
	{
		readonly List<Particle> particles = new List<Particle>();

		public float startSpeed { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public Color startColor { get; set; } = Color.white;

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		// New particles start at the system's position and fly off in a random direction at startSpeed.
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				double a = Random.rng.NextDouble() * 2 * Math.PI;
				particles.Add(new Particle
				{
					position = transform.position,
					velocity = new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0) * startSpeed
				});
			}
		}

		public int GetParticles(Particle[] buffer)
		{
			int n = Math.Min(buffer.Length, particles.Count);
			particles.CopyTo(0, buffer, 0, n);
			return n;
		}

		public void SetParticles(Particle[] buffer, int size)
		{
			particles.Clear();
			for (int i = 0; i < size && i < buffer.Length; i++) particles.Add(buffer[i]);
		}
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
	}
}
