// The start of Green Jelly on the engine stand-in: the device (platform, screen, data folder), the scenes, then
// the player's input from standard input, one command a line; the game's log is printed as it comes.
//   dotnet run --project run -- [--platform Android|IPhonePlayer|OSXPlayer|WP8Player|WindowsEditor]
//                               [--screen 960x640] [--data DIR] [--language English|Russian|...]
//   input: wait N | click X Y | drag X1 Y1 X2 Y2 | key Escape|Space | screen | answer N | quit
using System;
using System.IO;
using UnityEngine;

namespace GreenJellyRun
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int width = 960, height = 640;
			for (int i = 0; i < args.Length; i++)
			{
				string v = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--platform":
						RuntimePlatform rp;
						if (v == null || !Enum.TryParse(v, true, out rp)) return Usage("unknown platform: " + v);
						Player.platform = rp;
						i++;
						break;
					case "--screen":
						string[] wh = (v ?? "").ToLowerInvariant().Split('x');
						if (wh.Length != 2 || !int.TryParse(wh[0], out width) || !int.TryParse(wh[1], out height) || width <= 0 || height <= 0)
							return Usage("bad screen size: " + v);
						i++;
						break;
					case "--data":
						if (v == null) return Usage("--data needs a folder");
						Directory.CreateDirectory(v);
						Player.persistentDataPath = Path.GetFullPath(v);
						i++;
						break;
					case "--language":
						SystemLanguage sl;
						if (v == null || !Enum.TryParse(v, true, out sl)) return Usage("unknown language: " + v);
						Player.language = sl;
						i++;
						break;
					default:
						return Usage("unknown option: " + args[i]);
				}
			}
			Player.SetScreen(width, height);
			Player.log = Console.Out;

			Scenes.Register();
			Scenes.Start();

			string line;
			while ((line = Console.In.ReadLine()) != null)
				if (!Host.Execute(line)) break;
			Console.Out.Flush();
			return 0;
		}

		static int Usage(string why)
		{
			Console.Error.WriteLine(why);
			Console.Error.WriteLine("usage: run [--platform Android|IPhonePlayer|OSXPlayer|WP8Player|WindowsEditor] [--screen WxH] [--data DIR] [--language English|...]");
			return 2;
		}
	}
}
