// The player's side of the run: input commands fed to the engine stand-in and a dump of what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace GreenJellyRun
{
	/// <summary>
	/// Commands advance the game only through Wait, one Player.Frame per frame, so each command
	/// costs a fixed number of frames: key 1, click 2, drag steps + 2.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// Writes are flushed at once, so output appears as each command finishes.
		/// </summary>
		public static TextWriter Out = Console.Out;

		// Runs one input line; false when the run is over (quit, or the game quit).
		public static bool Execute(string line)
		{
			string[] a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped and keep the run going.
			if (a.Length == 0 || a[0].StartsWith("#")) return true;
			// Only argument, format, overflow and index errors, such as a missing or non-numeric
			// number, become a bad command line, and the run goes on. Other exceptions pass to the
			// caller.
			try
			{
				switch (a[0])
				{
					case "wait":
						return Wait(Int(a, 1));
					case "click":
						{
							// A click is a press, one frame, a release and one more frame; it
							// stops early if the game quits during the first frame.
							Vector2 p = new Vector2(Num(a, 1), Num(a, 2));
							Player.SetPointer(p, true);
							if (!Wait(1)) return false;
							Player.SetPointer(p, false);
							return Wait(1);
						}
					case "drag":
						{
							Vector2 p1 = new Vector2(Num(a, 1), Num(a, 2));
							Vector2 p2 = new Vector2(Num(a, 3), Num(a, 4));
							// Press with one frame, then steps moves of one frame each, then
							// release with one frame. For example, drag 0 0 80 0 passes x 10, 20
							// and so on up to 80 and takes 10 frames in all.
							int steps = a.Length > 5 ? Int(a, 5) : 8;
							Player.SetPointer(p1, true);
							if (!Wait(1)) return false;
							for (int i = 1; i <= steps; i++)
							{
								Player.SetPointer(Vector2.Lerp(p1, p2, (float)i / steps), true);
								if (!Wait(1)) return false;
							}
							Player.SetPointer(p2, false);
							return Wait(1);
						}
					case "key":
						{
							KeyCode k;
							// The key name is matched without regard to case.
							if (a.Length < 2 || !Enum.TryParse(a[1], true, out k)) throw new ArgumentException("key Escape|Space");
							Player.PressKey(k);
							return Wait(1);
						}
					case "screen":
						Out.Write(Screen());
						Out.Flush();
						return true;
					case "answer":
						{
							int n = Int(a, 1);
							AndroidPlugins.NativeDialog d = AndroidPlugins.Device.dialog;
							// d is read before Answer, so the printed label belongs to the dialog
							// that was answered; it is looked up only when Answer returns true.
							bool ok = AndroidPlugins.Device.Answer(n);
							Out.WriteLine(ok ? "answered " + n + " (" + d.buttons[n] + ")" : "no dialog button " + n);
							Out.Flush();
							return true;
						}
					case "quit":
						return false;
					default:
						Out.WriteLine("unknown command: " + line.Trim() + "  (wait N | click X Y | drag X1 Y1 X2 Y2 [N] | key Escape|Space | screen | answer N | quit)");
						Out.Flush();
						return true;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
			{
				Out.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
				Out.Flush();
				return true;
			}
		}

		static int Int(string[] a, int i) { return int.Parse(a[i], CultureInfo.InvariantCulture); }
		static float Num(string[] a, int i) { return float.Parse(a[i], CultureInfo.InvariantCulture); }

		// n frames; false as soon as the game has quit.
		public static bool Wait(int n)
		{
			// Checked before every frame and again after the loop, so a quit during the last frame
			// is still reported and ends the run.
			for (int i = 0; i < n; i++)
			{
				if (Player.quitRequested) break;
				Player.Frame();
			}
			if (Player.quitRequested)
			{
				Out.WriteLine("the game quit");
				Out.Flush();
				return false;
			}
			return true;
		}

		// ---- the screen ----

		// The camera that shows a layer: 12 the menu camera, 8 the room select's camera, the rest the level camera.
		public static Camera CameraFor(int layer)
		{
			// Each layer falls back to the level camera and then to the menu camera when its own
			// camera is absent; with none, Player.mainCamera is cleared and its value returned.
			if (layer == Scenes.GuiLayer && control.cam) return control.cam;
			if (layer == Scenes.RoomLayer && room_select.w && room_select.w.galcam && room_select.w.galcam.camera) return room_select.w.galcam.camera;
			if (camcontrol.gcam) return camcontrol.gcam;
			if (control.cam) return control.cam;
			Player.mainCamera = null;
			return Player.mainCamera;
		}

		static Vector2 ToScreen(Vector3 pos, int layer)
		{
			// mainCamera is set only for this conversion and cleared again right after.
			Player.mainCamera = CameraFor(layer);
			Vector2 s = Player.WorldToScreen(pos);
			Player.mainCamera = null;
			return s;
		}

		static bool OnScreen(Vector2 s)
		{
			return s.x >= 0 && s.x <= UnityEngine.Screen.width && s.y >= 0 && s.y <= UnityEngine.Screen.height;
		}

		static Vector2 WorldScale(Transform t)
		{
			float x = 1, y = 1;
			// Multiplies local scales up the parent chain; rotation is ignored.
			for (; t != null; t = t.parent) { x *= t.localScale.x; y *= t.localScale.y; }
			return new Vector2(x, y);
		}

		static bool Shown(Component c)
		{
			Vector2 sc = WorldScale(c.transform);
			// An object scaled to nearly zero on either axis counts as hidden, even with its
			// renderer on.
			return Math.Abs(sc.x) > 1e-4f && Math.Abs(sc.y) > 1e-4f;
		}

		static string P(Vector2 s) { return "(" + Math.Round(s.x) + "," + Math.Round(s.y) + ")"; }

		// The screen buttons answer to: the hit rectangle of gbutton.mp_button_test, in screen pixels.
		public static Rect ButtonRect(gbutton b)
		{
			Camera cam = control.cam;
			Vector2 pos = b.transform.position;
			// Layer 0 buttons sit 15/16 of the way from the centre, and while the level select
			// shows, every button but the pause one is shifted by sh_x. pk is pixels per unit and
			// bsz is a half size: on 640x960 with orthographic size 16, pk is 30, so a bsz of
			// (2,1) at the centre gives the rect (260,450) to (380,510).
			if (b.gameObject.layer == 0) pos = pos * 15 / 16;
			if (level_select.is_show && b != menus.pause_gb) pos.x -= level_select.sh_x;
			pos -= (Vector2)control.w.mcam.localPosition;
			float pk = UnityEngine.Screen.height / 2.0f / cam.orthographicSize;
			Vector2 sz = new Vector2(b.bsz.x * b.transform.localScale.x, b.bsz.y * b.transform.localScale.x) * pk;
			Vector2 c = pos * pk + new Vector2(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f);
			return new Rect(c.x - sz.x, c.y - sz.y, sz.x * 2, sz.y * 2);
		}

		public static List<gbutton> VisibleButtons()
		{
			List<gbutton> found = new List<gbutton>();
			if (!control.w || !control.cam) return found;
			foreach (GameObject go in Player.LiveObjects())
			{
				gbutton b = go.GetComponent<gbutton>();
				if (!b || !b.b_visible) continue;
				Rect r = ButtonRect(b);
				// A button partly on screen is kept; only one wholly outside the screen is
				// dropped.
				if (r.x + r.width < 0 || r.x > UnityEngine.Screen.width || r.y + r.height < 0 || r.y > UnityEngine.Screen.height) continue;
				found.Add(b);
			}
			return found;
		}

		public static string ButtonText(gbutton b)
		{
			if (b.ml && b.ml.stext != "") return b.ml.stext;
			if (b.lb_uplabel && b.lb_uplabel.stext != "") return b.lb_uplabel.stext;
			return "";
		}

		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("screen " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + " " + Application.platform +
				", scene " + Player.loadedScene + ", frame " + Player.frameCount);
			// atlases and labels in creation order; a run of the same one is told once with its count and middle
			List<KeyValuePair<string, Vector2>> seen = new List<KeyValuePair<string, Vector2>>();
			foreach (GameObject go in Player.LiveObjects())
			{
				atlas at = go.GetComponent<atlas>();
				if (at && at.visible && at.is_awake && at.arenderer && at.arenderer.enabled && Shown(at))
				{
					// texture_unit names the atlas when set, otherwise the texture's name does;
					// with neither, the object is left out, as are nearly transparent ones.
					string nm = !string.IsNullOrEmpty(at.texture_unit) ? at.texture_unit : (at.texture ? at.texture.name : null);
					Vector2 s = ToScreen(go.transform.position, go.layer);
					if (nm != null && at.arenderer.material.color.a > 0.01f && OnScreen(s))
						seen.Add(new KeyValuePair<string, Vector2>("atlas  " + nm, s));
				}
				TextMesh tx = go.GetComponent<TextMesh>();	// an mlabel's text, or a line of the credits
				MeshRenderer tr = go.GetComponent<MeshRenderer>();
				if (tx && tx.text != "" && tr && tr.enabled && Shown(tx))
				{
					Vector2 s = ToScreen(go.transform.position, go.layer);
					if (tr.material.color.a > 0.01f && OnScreen(s))
						seen.Add(new KeyValuePair<string, Vector2>("label  \"" + tx.text + "\"", s));
				}
			}
			for (int i = 0; i < seen.Count; )
			{
				int j = i;
				Vector2 sum = new Vector2(0, 0);
				// Only neighbouring entries with the same text merge. Three copies of one atlas in
				// a row at x 100, 200 and 300 print once as x3 around x 200. The same name
				// separated by another entry prints twice.
				for (; j < seen.Count && seen[j].Key == seen[i].Key; j++) sum += seen[j].Value;
				int n = j - i;
				sb.AppendLine("  " + seen[i].Key + (n > 1 ? " x" + n + " around " : " at ") + P(sum / n));
				i = j;
			}
			foreach (gbutton b in VisibleButtons())
			{
				Rect r = ButtonRect(b);
				sb.AppendLine("  button " + b.bcn_tp + " -> " + b.bcn_func + " \"" + ButtonText(b) + "\" at " +
					P(new Vector2(r.x + r.width / 2, r.y + r.height / 2)) + " rect " + P(new Vector2(r.x, r.y)) + "-" +
					P(new Vector2(r.x + r.width, r.y + r.height)) + (b.b_active ? "" : " (inactive)") + (b.b_freeze_lvl > 0 ? " (frozen)" : ""));
			}
			List<string> sounds = new List<string>();
			foreach (GameObject go in Player.LiveObjects())
			{
				AudioSource src = go.GetComponent<AudioSource>();
				// Only sources playing right now are listed, by clip name.
				if (src && src.isPlaying) sounds.Add(src.clip.name);
			}
			sb.AppendLine("  sounds playing: " + (sounds.Count == 0 ? "none" : string.Join(", ", sounds)));
			AndroidPlugins.NativeDialog d = AndroidPlugins.Device.dialog;
			// Dialog buttons are listed with the index the answer command takes.
			if (d != null)
			{
				sb.AppendLine("  dialog \"" + d.message + "\"");
				for (int i = 0; i < d.buttons.Length; i++)
					sb.AppendLine("    [" + i + "] " + d.buttons[i]);
			}
			return sb.ToString();
		}
	}
}
