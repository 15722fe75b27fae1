// The start: does the engine's part (prefabs, scenes, frame loop) and takes a player's typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Runs the game without the editor and drives it from typed commands: Boot prepares the engine
	/// and the game's statics, Run executes one line, and the helpers inspect or press only what is
	/// shown.
	/// </summary>
	public static class GameHost
	{
		/// <summary>
		/// Set once the save server is running, so a later Boot in the same process does not start
		/// it a second time.
		/// </summary>
		static bool s_serverStarted;

		// Starts the game as the engine would: fresh objects, prefabs registered, first scene loaded.
		public static void Boot()
		{
			// The engine is cleared first, then the game's static fields are put back, so a second
			// Boot starts like the first one did.
			Engine.Reset();
			ResetGameStatics();
			if (!s_serverStarted)
			{
				// A host map set from outside is kept. Only when it is unset or empty is one
				// written that sends the save host to this machine, on SAVE_SERVER_PORT or 8765 by
				// default.
				if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_HOST_MAP")))
				{
					string port = Environment.GetEnvironmentVariable("SAVE_SERVER_PORT") ?? "8765";
					Environment.SetEnvironmentVariable("WWW_HOST_MAP", "savegames.example=127.0.0.1:" + port);
				}
				SaveServer.Start();
				s_serverStarted = true;
			}
			// Scenes are built on demand through Scenes.Build, and the prefabs are registered
			// before the first level loads, so any Resources.Load made while that level starts
			// finds them.
			Engine.SceneNames = new List<string>(Scenes.Names);
			Engine.SceneBuilder = Scenes.Build;
			Prefabs.Register();
			Application.LoadLevel(Scenes.Names[0]);
			// One frame runs right away, so the first scene's objects have started before any
			// command arrives.
			Engine.Frame();
		}

		// The game keeps singletons in static fields; a new boot in the same process puts back the values they started with.
		static List<KeyValuePair<FieldInfo, object>> s_staticStart;

		/// <summary>
		/// The first call only records the starting values and writes nothing. Every later call
		/// writes those values back.
		/// </summary>
		static void ResetGameStatics()
		{
			if (s_staticStart == null)
			{
				s_staticStart = new List<KeyValuePair<FieldInfo, object>>();
				// Every type in the assembly that holds Game is scanned.
				foreach (Type type in typeof(Game).Assembly.GetTypes())
				{
					// An open generic type has no static fields of its own to read, because they
					// exist only for each closed type.
					if (type.IsGenericTypeDefinition)
						continue;
					// Running the static constructor first makes the recorded values the
					// initialised ones, not the defaults of a type nothing has touched yet.
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					// DeclaredOnly records each field once, under the type that declares it.
					// Constants and readonly fields are left out.
					foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!field.IsLiteral && !field.IsInitOnly)
							s_staticStart.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
				}
				return;
			}
			// Each restore hands out a new copy, so changes made during one run never reach the
			// snapshot. For example, a static list that held {1} at the start gets a new list
			// holding {1} on each boot.
			foreach (KeyValuePair<FieldInfo, object> start in s_staticStart)
				start.Key.SetValue(null, Copy(start.Value));
		}

		/// <summary>
		/// The copy is shallow. Arrays are cloned, and generic collections are rebuilt through
		/// their constructor that takes a collection. Any other value, including a reference to an
		/// object, is returned as it is and stays shared.
		/// </summary>
		static object Copy(object value)
		{
			Array array = value as Array;
			if (array != null)
				return array.Clone();
			if (value is System.Collections.ICollection && value.GetType().IsGenericType)
				return Activator.CreateInstance(value.GetType(), value);
			return value;
		}

		public static readonly string Help =
			"commands:\n" +
			"  help                 this list\n" +
			"  frames N             run N frames (30 a second)\n" +
			"  screen               the top screen, every shown text, button and star\n" +
			"  tap NAME             tap a shown button (its object name or its caption)\n" +
			"  hold INPUT SECONDS   hold left, right, jump, inertia, tilt (tilt SECONDS X: X > 0 right), or a finger\n" +
			"                       on a shown button (Left, Right, Jump, Inertia); several at once: right+jump\n" +
			"  touch X Y [SECONDS]  touch the screen at a point\n" +
			"  back                 the device's back key\n" +
			"  where                level, player and camera position, scrap, deaths, time\n" +
			"  prefs                saved progress\n" +
			"  quit                 end the program";

		// Runs one command line; returns what it printed (it also goes to Engine.Out).
		public static string Run(string line)
		{
			// Output goes both to the current writer and to a capture. The old writer is put back
			// in finally, even when the command throws.
			StringWriter captured = new StringWriter();
			TextWriter previous = Engine.Out;
			Engine.Out = new Tee(previous, captured);
			try
			{
				Execute(line.Trim());
			}
			finally
			{
				Engine.Out = previous;
			}
			return captured.ToString();
		}

		static void Execute(string line)
		{
			// Blank lines and lines starting with '#' do nothing, so a script of commands can
			// carry comments.
			if (line.Length == 0 || line.StartsWith("#"))
				return;
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// The rest is the text after the first word, so a name may hold spaces: "tap Next
			// Level" gives "Next Level".
			string rest = line.Substring(words[0].Length).Trim();
			TextWriter o = Engine.Out;
			float number;
			// A command that can't be used breaks out of the switch and reaches the usage message
			// below. Every handled command returns before it.
			switch (words[0])
			{
			case "help":
				o.WriteLine(Help);
				return;
			case "frames":
				int n;
				// The command needs exactly one non-negative integer, so "frames 0" is accepted
				// and does nothing.
				if (words.Length == 2 && int.TryParse(words[1], out n) && n >= 0)
				{
					RunFrames(n);
					return;
				}
				break;
			case "screen":
				o.Write(Screen());
				return;
			case "tap":
				if (rest.Length > 0)
				{
					// A frame runs even when nothing matched. The tap is queued for the next
					// frame, so it takes effect only once a frame runs.
					if (!Tap(rest))
						o.WriteLine("no shown button '" + rest + "'");
					RunFrames(1);
					return;
				}
				break;
			case "hold":
				// The seconds are read culture-invariant. An optional fourth word is the tilt X,
				// and an unparsable one leaves X at 0, for example "hold tilt 1 0.5".
				if (words.Length >= 3 && float.TryParse(words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
				{
					float x = 0.0f;
					if (words.Length == 4)
						float.TryParse(words[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x);
					if (Hold(words[1], number, x))
						return;
				}
				break;
			case "touch":
				float tx, ty, ts = 0.2f;
				// The touch lasts 0.2 seconds unless a duration is given, and always at least one
				// frame. The release gets a frame of its own so the game sees it.
				if (words.Length >= 3 && float.TryParse(words[1], out tx) && float.TryParse(words[2], out ty) && (words.Length < 4 || float.TryParse(words[3], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out ts)))
				{
					Input.SetMouse(new Vector3(tx, ty, 0.0f), true);
					RunFrames(Math.Max(1, (int)(ts / Engine.FixedStep)));
					Input.SetMouse(new Vector3(tx, ty, 0.0f), false);
					RunFrames(1);
					return;
				}
				break;
			case "back":
				// Escape goes down for one frame and up for the next, so the press and the release
				// each fall in their own frame.
				Input.SetKey(KeyCode.Escape, true);
				RunFrames(1);
				Input.SetKey(KeyCode.Escape, false);
				RunFrames(1);
				return;
			case "where":
				o.Write(Where());
				return;
			case "prefs":
				o.Write(Prefs());
				return;
			case "quit":
				// RunFrames stops stepping as soon as this flag is set.
				Engine.QuitRequested = true;
				return;
			}
			o.WriteLine("unknown or malformed command: " + line);
			o.WriteLine(Help);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Engine.QuitRequested; ++i)
				Engine.Frame();
		}

		// Holds one input or several at once ("right+jump"): a key, the tilt, or a shown button's name, which a finger
		// holds down (the button is pressed, as EZ GUI shows it under a finger, and the touch is on the screen at it).
		static bool Hold(string inputs, float seconds, float tilt)
		{
			// The time is rounded to frames, at least one. With a step of 1/30 s, holding for 1 s
			// gives 30 held frames, followed by one release frame.
			int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FixedStep));
			List<Action<bool>> sets = new List<Action<bool>>();
			List<Vector2> fingers = new List<Vector2>();
			// Every input is resolved before any is pressed. One unknown name returns false with
			// nothing pressed, and the command falls through to the usage message.
			foreach (string input in inputs.Split('+'))
			{
				Action<bool> set = HoldInput(input, tilt, fingers);
				if (set == null)
					return false;
				sets.Add(set);
			}
			foreach (Action<bool> set in sets)
				set(true);
			Touches(fingers, TouchPhase.Began);
			RunFrames(1);
			Touches(fingers, TouchPhase.Stationary);
			// When only one frame is held, this runs zero frames.
			RunFrames(frames - 1);
			foreach (Action<bool> set in sets)
				set(false);
			Touches(fingers, TouchPhase.Ended);
			RunFrames(1);
			// Called with no touches after the release frame, so no finger lingers into the next
			// command.
			Input.SetTouches();
			return true;
		}

		static Action<bool> HoldInput(string input, float tilt, List<Vector2> fingers)
		{
			switch (input)
			{
			// Left and right share the Horizontal axis. With left+right, the later one wins while
			// held, and both put it back to 0.
			case "left": return on => Input.SetAxis("Horizontal", on ? -1.0f : 0.0f);
			case "right": return on => Input.SetAxis("Horizontal", on ? 1.0f : 0.0f);
			case "jump": return on => Input.SetButton("Jump", on);
			case "inertia": return on => Input.SetButton("Inertia", on);
			// the phone held up in landscape (gravity along its -x), turned like a wheel: X > 0 to the right, < 0 to the left
			case "tilt": return on => Input.SetAcceleration(new Vector3(-1.0f, on ? -tilt : 0.0f, 0.0f));
			}
			// A button is found here by its object name only, not by its caption as tap allows.
			// The first match is used.
			UIButton button = Live<UIButton>().FirstOrDefault(b => b.name == input && Shown(b) && !b.IsHidden() && b.controlIsEnabled);
			if (button == null)
				return null;
			// The finger sits where the GUI camera draws the button's centre.
			Vector3 at = Game.Instance().GetUIScreenManager().GetGUICamera().WorldToScreenPoint(button.transform.position);
			fingers.Add(new Vector2(at.x, at.y));
			// Only the pressed look changes, ACTIVE while held and NORMAL after. The button's
			// method is not invoked from here.
			return on => button.SetControlState(on ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
		}

		static void Touches(List<Vector2> fingers, TouchPhase phase)
		{
			// Fingers get ids 0, 1, and so on, in the order they were named. When no button is
			// held, the touches are left untouched.
			if (fingers.Count > 0)
				Input.SetTouches(fingers.Select((p, i) => new Touch(i, p, phase)).ToArray());
		}

		static bool Shown(MonoBehaviour b)
		{
			return b != null && b.gameObject.active && b.enabled;
		}

		static IEnumerable<T> Live<T>() where T : Component
		{
			// Only components on active scene objects are returned, in the order the engine lists
			// those objects.
			return Engine.SceneObjects().Where(g => g.active).SelectMany(g => g.GetComponents<T>());
		}

		// A tap reaches the top screen's buttons; beneath a pop-up nothing else, otherwise anything shown.
		public static bool Tap(string name)
		{
			UIScreen top = Game.Instance().GetUIScreenManager().GetTopScreen();
			if (top != null && TapIn(name, top.transform))
				return true;
			// Under a pop-up, only its own buttons can be tapped. Otherwise any shown button can
			// be, for example one that does not belong to the top screen.
			return (top == null || !top.IsPopUp()) && TapIn(name, null);
		}

		static bool TapIn(string name, Transform under)
		{
			// Buttons match by object name or caption and are tried before toggles. Toggles match
			// by name only and are not checked for controlIsEnabled. The first match wins.
			foreach (UIButton b in Live<UIButton>())
			{
				if (Shown(b) && !b.IsHidden() && b.controlIsEnabled && Under(b.transform, under) && (b.name == name || (b.spriteText != null && b.spriteText.Text == name)))
				{
					// Each match gets its own local, so the queued closure holds this button
					// rather than the loop variable.
					UIButton tapped = b;
					Engine.InputThisFrame = () => tapped.Tap();
					return true;
				}
			}
			foreach (UIStateToggleBtn t in Live<UIStateToggleBtn>())
			{
				if (Shown(t) && !t.IsHidden() && Under(t.transform, under) && t.name == name)
				{
					UIStateToggleBtn toggled = t;
					Engine.InputThisFrame = () => toggled.Tap();
					return true;
				}
			}
			return false;
		}

		static bool Under(Transform t, Transform root)
		{
			// The walk goes up from t through its parents. A null root means anywhere.
			for (; root != null && t != null; t = t.parent)
				if (t == root)
					return true;
			return root == null;
		}

		public static string Screen()
		{
			StringBuilder s = new StringBuilder();
			UIScreen top = Game.Instance().GetUIScreenManager().GetTopScreen();
			s.AppendLine("screen: " + (top != null ? top.GetType().Name : "(none)") + "  [" + Application.loadedLevelName + "]");
			// Captions are left out here because they are printed with their buttons: that is any
			// text on a button or on the direct child of one. Line breaks are shown as " / ".
			foreach (SpriteText t in Live<SpriteText>())
				if (Shown(t) && !t.IsHidden() && t.color.a > 0.0f && !string.IsNullOrEmpty(t.Text) && t.GetComponent<UIButton>() == null && (t.transform.parent == null || t.transform.parent.GetComponent<UIButton>() == null))
					s.AppendLine("  text   " + t.name + ": " + t.Text.Replace("\n", " / "));
			foreach (UIButton b in Live<UIButton>())
				if (Shown(b) && !b.IsHidden())
					s.AppendLine("  button " + b.name + (b.spriteText != null && !string.IsNullOrEmpty(b.spriteText.Text) ? " \"" + b.spriteText.Text + "\"" : "") + (b.controlIsEnabled ? "" : " (disabled)"));
			foreach (UIStateToggleBtn t in Live<UIStateToggleBtn>())
				if (Shown(t) && !t.IsHidden())
					s.AppendLine("  toggle " + t.name + " state " + t.StateNum);
			// the stars of the level select and the results screens ("... Star Filled" / "... Star Empty"), no other sprites
			foreach (SimpleSprite star in Live<SimpleSprite>())
				if (Shown(star) && !star.IsHidden() && star.color.a > 0.0f && star.width > 0.0f && (star.name.EndsWith("Star Filled") || star.name.EndsWith("Star Empty")))
					s.AppendLine("  star " + star.name.Substring(0, star.name.LastIndexOf(' ')) + (star.name.EndsWith("Filled") ? " filled" : " empty") + (star.color.a < 1.0f ? " faded" : ""));
			return s.ToString();
		}

		public static string Where()
		{
			StringBuilder s = new StringBuilder();
			s.AppendLine("level: " + Application.loadedLevelName);
			Game game = Game.Instance();
			GameObject player = game.GetPlayerObject();
			if (player != null)
			{
				Vector3 p = player.transform.position;
				s.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "player: {0:0.00} {1:0.00} {2:0.00}", p.x, p.y, p.z));
			}
			else
			{
				s.AppendLine("player: none");
			}
			Camera camera = Camera.main;
			if (camera != null)
			{
				Vector3 c = camera.transform.position;
				s.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "camera: {0:0.00} {1:0.00} {2:0.00}", c.x, c.y, c.z));
			}
			CollectablesManager scrap = game.GetCollectablesManager();
			// Scrap is shown as value then count, each as received of total.
			s.AppendLine("scrap: " + scrap.GetValueOfRecievedCollectables() + " of " + scrap.GetValueOfCollectables() + " (" + scrap.GetNumRecievedCollectables() + " of " + scrap.GetNumCollectables() + " pieces)");
			s.AppendLine("deaths: " + game.GetNumPlayerDeaths());
			s.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "time: {0:0.00}", game.GetTimeInLevel()));
			return s.ToString();
		}

		public static string Prefs()
		{
			StringBuilder s = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in PlayerPrefs.All())
				s.AppendLine("  " + pair.Key + " = " + pair.Value);
			// An empty store prints one placeholder line instead of nothing.
			return s.Length == 0 ? "  (nothing saved)\n" : s.ToString();
		}

		/// <summary>
		/// Each write is forwarded to both writers. The other TextWriter overloads reach these
		/// through the base class.
		/// </summary>
		class Tee : TextWriter
		{
			readonly TextWriter m_a, m_b;
			public Tee(TextWriter a, TextWriter b) { m_a = a; m_b = b; }
			public override Encoding Encoding { get { return Encoding.UTF8; } }
			public override void Write(char value) { m_a.Write(value); m_b.Write(value); }
			public override void Write(string value) { m_a.Write(value); m_b.Write(value); }
			public override void WriteLine(string value) { m_a.WriteLine(value); m_b.WriteLine(value); }
		}
	}
}
