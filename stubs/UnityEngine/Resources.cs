// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: Resources.Load from
// <dataPath>/Resources/<path>.<ext>, and the prefabs that the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] extensions = { ".xml", ".txt", ".bytes", ".png", ".fontsettings" };
		// The same file gives the same asset object, as in Unity.
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() { loaded.Clear(); }

		public static Object Load(string path) { return Load(path, null); }

		// A registered prefab (its template), a TextAsset (.xml/.txt/.bytes), a blank Texture2D (.png) or a Font
		// (.fontsettings); otherwise null. Null too when the asset is not of systemTypeInstance.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found = Engine.PrefabTemplate(path) ?? LoadFile(path);
			if (found == null || (systemTypeInstance != null && !systemTypeInstance.IsInstanceOfType(found))) return null;
			return found;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static Object LoadFile(string path)
		{
			string file = FindFile(Path.Combine(Application.dataPath, "Resources"), path);
			if (file == null) return null;
			Object asset;
			if (loaded.TryGetValue(file, out asset)) return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
					int w, h;
					ReadPngSize(file, out w, out h);
					asset = new Texture2D(w, h);
					break;
				case ".fontsettings":
					asset = new Font { material = new Material(Shader.Find("GUI/Text Shader")) };
					break;
				default:
					byte[] data = File.ReadAllBytes(file);
					string text;
					using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) text = r.ReadToEnd();
					asset = new TextAsset { data = data, str = text };
					break;
			}
			asset.name = name;
			loaded[file] = asset;
			return asset;
		}

		// The file for a resource path (folders by name, the file by name without its extension); the exact
		// spelling first, then ignoring case, as Unity's asset lookup does on Windows and macOS.
		static string FindFile(string root, string path)
		{
			string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
			string dir = root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = SubFolder(dir, parts[i]);
				if (dir == null) return null;
			}
			string last = parts[parts.Length - 1];
			foreach (string ext in extensions)
				if (File.Exists(Path.Combine(dir, last + ext))) return Path.Combine(dir, last + ext);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir);
			foreach (string ext in extensions)
				foreach (string f in files)
					if (string.Equals(Path.GetFileName(f), last + ext, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		static string SubFolder(string dir, string name)
		{
			string exact = Path.Combine(dir, name);
			if (Directory.Exists(exact)) return exact;
			if (!Directory.Exists(dir)) return null;
			foreach (string d in Directory.GetDirectories(dir))
				if (string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)) return d;
			return null;
		}

		// Width and height from the PNG's IHDR chunk (0 x 0 if the file is not a PNG).
		static void ReadPngSize(string file, out int w, out int h)
		{
			w = h = 0;
			byte[] head = new byte[24];
			using (FileStream fs = File.OpenRead(file))
				if (fs.Read(head, 0, 24) < 24) return;
			if (head[0] != 0x89 || head[1] != 'P' || head[2] != 'N' || head[3] != 'G') return;
			w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
			h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
		}
	}
}
