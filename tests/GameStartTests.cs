using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using GreenJellyRun;
using UnityEngine;
using Xunit;

// Starts the game through run/'s scenes on a fresh device: a new install folder, the engine and the game's static
// state as a new process has them. Input goes in as the player gives it (GreenJellyRun.Host).
public class GameStart : IDisposable
{
	public readonly StringWriter log = new StringWriter();
	readonly string shippedData = Player.dataPath;
	readonly List<string> folders = new List<string>();

	public GameStart()
	{
		ResetStatics();
		Player.Reset();
		AndroidPlugins.Device.Reset();
		Player.log = log;
		Host.Out = log;
		Player.persistentDataPath = NewFolder();
		Player.SeedRandom(5);
	}

	public string NewFolder()
	{
		string f = Path.Combine(Path.GetTempPath(), "gj_start_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(f);
		folders.Add(f);
		return f;
	}

	// What a new process gives: every static field of the game's assemblies back to its initial value.
	public static void ResetStatics()
	{
		// Statics live in both the game's assembly and the plugin assembly. Both are reset, or one
		// test's state would reach the next.
		foreach (Assembly asm in new[] { typeof(world).Assembly, typeof(PluginMessageReciever).Assembly })
			foreach (Type t in asm.GetTypes())
			{
				// The static fields of an open generic type cannot be set through reflection, so
				// those types are skipped.
				if (t.IsGenericTypeDefinition || t.IsEnum || t.IsInterface) continue;
				// Constants have no storage, and current .NET refuses to set a static readonly
				// field through reflection. Those fields keep their values until the type
				// initializer below writes them again.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				// Fields first go to zero or null, then the initializer puts back those it
				// assigns. A field it never assigns ends at its default, as in a new process.
				if (t.TypeInitializer != null) RunAgain(t.TypeInitializer);
			}
	}

	// A static constructor's body once more (ConstructorInfo.Invoke runs it only the first time).
	static void RunAgain(ConstructorInfo cctor)
	{
		// skipVisibility is true so the method may call an initializer that is private to its
		// type.
		DynamicMethod call = new DynamicMethod("rerun_cctor", typeof(void), Type.EmptyTypes, typeof(GameStart).Module, true);
		ILGenerator il = call.GetILGenerator();
		// The initializer's entry point is called directly through calli, which skips the
		// runtime's once-only check. The address is loaded as 64 bits and converted to native int,
		// so the same IL serves either pointer size.
		il.Emit(OpCodes.Ldc_I8, cctor.MethodHandle.GetFunctionPointer().ToInt64());
		il.Emit(OpCodes.Conv_I);
		il.EmitCalli(OpCodes.Calli, CallingConventions.Standard, typeof(void), Type.EmptyTypes, null);
		il.Emit(OpCodes.Ret);
		((Action)call.CreateDelegate(typeof(Action)))();
	}

	// Platform, screen and language of the device, then the first scene.
	public void Start(RuntimePlatform platform = RuntimePlatform.Android, int width = 640, int height = 960,
		SystemLanguage language = SystemLanguage.English)
	{
		// These are set before the scenes start, because the first scene picks the logo, the
		// texture pack and the texts from them. G1 checks the logo and pack for each platform and
		// size.
		Player.platform = platform;
		Player.SetScreen(width, height);
		Player.language = language;
		Scenes.Register();
		Scenes.Start();
	}

	public void Input(string commands)
	{
		// Input stops at the first line Host.Execute refuses, and the lines after it never run.
		foreach (string line in commands.Split('\n'))
			if (!Host.Execute(line)) break;
	}

	public gbutton Button(string text)
	{
		// Buttons are matched on their shown text, which is in the current language. The result is
		// null when no visible button has that text.
		return Host.VisibleButtons().FirstOrDefault(b => Host.ButtonText(b) == text);
	}

	public void Click(gbutton b)
	{
		Rect r = Host.ButtonRect(b);
		// Clicks land on the rect's centre in whole pixels. For example, x 100 and width 50 give
		// 125.
		Input("click " + (int)(r.x + r.width / 2) + " " + (int)(r.y + r.height / 2));
	}

	public void Dispose()
	{
		Player.dataPath = shippedData;
		// The platform and language go back to the defaults Start assumes, so the next test class
		// does not inherit them.
		Player.platform = RuntimePlatform.Android;
		Player.language = SystemLanguage.English;
		Player.log = Console.Out;
		Host.Out = Console.Out;
		Player.Reset();
		// A folder that cannot be deleted yet is left behind rather than failing the test.
		foreach (string f in folders)
			try { Directory.Delete(f, true); } catch (IOException) { }
	}
}

public class GameStartTests : IDisposable
{
	readonly GameStart game = new GameStart();

	public void Dispose() { game.Dispose(); }

	/// <summary>
	/// Both lists are compared sorted, so the order of the buttons on screen does not matter.
	/// </summary>
	static readonly string[] startMenu = { "Play", "Help & Options", "Exit", "Other games", "Unlock full game" };

	// G1: the logo, then gamescene with the world started and the start menu with its music, on each texture pack.
	[Theory]
	[InlineData(RuntimePlatform.Android, 640, 960, "g5logo320", "andr_hi")]
	[InlineData(RuntimePlatform.Android, 320, 480, "g5logo320", "andr_lo")]
	[InlineData(RuntimePlatform.WP8Player, 640, 960, "g5logo960", "andr_hi")]
	[InlineData(RuntimePlatform.IPhonePlayer, 640, 960, "g5logo960", "iPh2x")]
	[InlineData(RuntimePlatform.IPhonePlayer, 320, 480, "g5logo480", "iPh")]
	[InlineData(RuntimePlatform.IPhonePlayer, 768, 1024, "g5logo1024", "iPd")]
	[InlineData(RuntimePlatform.IPhonePlayer, 1536, 2048, "g5logo2048", "iPd2x")]
	public void G1_LogoThenStartMenu(RuntimePlatform platform, int width, int height, string logo, string pack)
	{
		game.Start(platform, width, height);
		game.Input("wait 1");
		Assert.Equal(Scenes.First, Player.loadedScene);
		Assert.Contains("atlas  " + logo, Host.Screen());

		game.Input("wait 90");
		Assert.Equal(Scenes.Game, Player.loadedScene);
		Assert.Equal("tex/_tpack/" + pack, texpack.tx_path);
		Assert.True(texpack.tu_cnt > 0 && info_room.rooms != null && gbutton.buttons != null && BaseFunctions.instance);
		Assert.True(world.is_freemium);
		Assert.Equal(startMenu.OrderBy(s => s), Host.VisibleButtons().Select(Host.ButtonText).OrderBy(s => s));
		Assert.True(Host.VisibleButtons().All(b => b.b_active));
		Assert.Contains("atlas  smenu_back", Host.Screen());
		Assert.True(sounds.w.smusic_menu.isPlaying);
		Assert.DoesNotContain("Error", game.log.ToString());
	}

	// The purchase that nfc_startmenu keeps makes the full version on its own device only: prefs written by hand
	// with a made-up device id leave the game free.
	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void FullVersionOnlyWithThisDevicesPurchase(bool thisDevice, bool free)
	{
		// The saved hash is made from the id written here. Only the real device id matches the
		// device the game runs on.
		string id = thisDevice ? SystemInfo.deviceUniqueIdentifier : "made-up";
		PlayerPrefs.SetString("dev_uid", id);
		PlayerPrefs.SetInt("full_purchased", 1);
		PlayerPrefs.SetString("full_purchase_devId", logic.crypt_md5(id));
		PlayerPrefs.Save();
		game.Start();
		game.Input("wait 90");
		Assert.Equal(free, world.is_freemium);
		Assert.Equal(free, game.Button("Unlock full game") != null);
		Assert.NotNull(game.Button("Play"));
	}

	// G12: Escape on the start menu asks to exit; Cancel stays, OK quits. The Exit button asks the same.
	[Fact]
	public void G12_EscapeAsksToExit()
	{
		game.Start();
		game.Input("wait 90\nkey Escape\nwait 2");
		Assert.Equal(new[] { "OK", "Cancel" }, AndroidPlugins.Device.dialog.buttons);
		Assert.Contains("dialog \"Do you really want to quit Green Jelly?\"", Host.Screen());

		// Answers index the buttons asserted above: 1 is Cancel, 0 is OK.
		game.Input("answer 1\nwait 2");
		Assert.False(Player.quitRequested);
		Assert.Null(AndroidPlugins.Device.dialog);
		Assert.NotNull(game.Button("Play"));

		game.Click(game.Button("Exit"));
		Assert.NotNull(AndroidPlugins.Device.dialog);
		game.Input("answer 0\nwait 2");
		Assert.True(Player.quitRequested);
	}

	// G15: the texts in the device language, English for what it lacks, English when the game has no such language.
	[Fact]
	public void G15_TextsInTheDeviceLanguage()
	{
		string data = game.NewFolder();
		CopyFolder(Path.Combine(Player.dataPath, "Resources"), Path.Combine(data, "Resources"));
		// Only two keys are given, so the other buttons show their English text.
		File.WriteAllText(Path.Combine(data, "Resources", "Localization", "de.xml"),
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<level>\n\t<str key=\"bt_play_game\" val=\"Spielen\"/>\n\t<str key=\"bt_exit\" val=\"Beenden\"/>\n</level>\n");
		// The German font settings are copies of the English ones, so the game finds font files
		// under the German language code.
		foreach (string font in new[] { "arial", "arial_bold" })
			File.Copy(Path.Combine(data, "Resources", "Font", font + "_en.fontsettings"), Path.Combine(data, "Resources", "Font", font + "_de.fontsettings"));
		Player.dataPath = data;

		game.Start(language: SystemLanguage.German);
		game.Input("wait 90");
		Assert.Equal(lang.de, world.ln);
		Assert.NotNull(game.Button("Spielen"));
		Assert.NotNull(game.Button("Beenden"));
		Assert.NotNull(game.Button("Help & Options"));
		Assert.Null(game.Button("Play"));
	}

	[Theory]
	[InlineData(SystemLanguage.Swedish)]
	[InlineData(SystemLanguage.Korean)]
	public void G15_EnglishWhenTheGameLacksTheLanguage(SystemLanguage language)
	{
		game.Start(language: language);
		game.Input("wait 90");
		Assert.Equal(lang.en, world.ln);
		Assert.Equal("en", world.l_str);
		Assert.NotNull(game.Button("Play"));
	}

	static void CopyFolder(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (string d in Directory.GetDirectories(from)) CopyFolder(d, Path.Combine(to, Path.GetFileName(d)));
	}

	// ---- the rules they rest on ----

	// A key that no localisation has comes back as itself.
	[Fact]
	public void String4keyFallsBack()
	{
		world.l_str = "en";
		Assert.Equal("no_such_key", world.string4key("no_such_key"));
	}

	// The 20x30 frame fits the screen: whole along one side, the rest of the screen around it; g_wscl is a pixel.
	[Theory]
	[InlineData(640, 1136)]
	[InlineData(960, 640)]
	public void ScaleHelpers(int width, int height)
	{
		game.Start(RuntimePlatform.Android, width, height);
		game.Input("wait 5");
		// These are the half width and half height seen, in level units. At 960x640 (aspect 1.5),
		// halfH is 15 and halfW is 22.5. At 640x1136, halfW is 10 and halfH is 17.75, so g_wscl is
		// 35.5/1136, about 0.03125.
		float halfW = 10 * world.y2xk, halfH = 15 / world.xscl;
		Assert.Equal(world.g_xscl(), world.xscl);
		Assert.True(halfW >= 10 - 1e-4f && halfH >= 15 - 1e-4f);
		Assert.True(Math.Abs(halfW - 10) < 1e-4f || Math.Abs(halfH - 15) < 1e-4f);
		Assert.Equal((float)width / height, halfW / halfH, 4);
		Assert.Equal(2 * halfH / height, world.g_wscl(), 5);
		Assert.Equal(halfH, control.cam.orthographicSize, 4);
	}
}
