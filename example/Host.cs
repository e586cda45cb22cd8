// The host's part: launches the game as Unity does and reads the device's input as typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host {

	// A finger on the drag zone is this many pixels above the bottom of the screen
	const float dragZoneY = 30;

	public static void Main () {
		start ();
		string line;
		while (Application.isPlaying && (line = Console.ReadLine ()) != null) {
			command (line);
		}
	}

	public static void start () {
		Engine.reset ();
		Scenes.register ();
		Application.LoadLevel (0);
		Engine.frame ();
		Engine.frame ();
	}

	// Input commands take effect in the frame that follows them
	public static void command (string line) {
		string[] words = line.Trim ().Split (new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words [1] : "";
		float number;
		bool isNumber = float.TryParse (argument, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		switch (words [0]) {
		case "tap":
			Button button = Object.FindObjectsOfType<Button> ().FirstOrDefault (b => b.name == argument);
			if (button == null) {
				Console.WriteLine ("no button named " + argument);
				return;
			}
			button.onClick.Invoke ();
			break;
		case "touch" when isNumber:
			Input.touch (new Vector2 (number, dragZoneY));
			break;
		case "lift":
			Input.lift ();
			break;
		case "back":
			Input.pressKey (KeyCode.Escape);
			break;
		case "wait" when isNumber:
			Engine.run (number);
			return;
		case "show":
			show ();
			return;
		default:
			Console.WriteLine ("unknown command: " + line);
			return;
		}
		Engine.frame ();
	}

	static void show () {
		string[] open = Object.FindObjectsOfType<Transform> ().Select (t => t.name).Where (n => n.EndsWith ("Screen") || n.EndsWith ("Panel")).ToArray ();
		Console.WriteLine ("scene: " + Application.loadedLevelName + (open.Length > 0 ? ", open: " + string.Join (", ", open) : ""));
		foreach (Text t in Object.FindObjectsOfType<Text> ()) {
			Console.WriteLine (t.name + ": " + t.text);
		}
		foreach (Image i in Object.FindObjectsOfType<Image> ()) {
			Console.WriteLine (i.name + " button: " + (i.overrideSprite == null ? "no sprite" : i.overrideSprite.name));
		}
		AudioManager audio = Object.FindObjectOfType<AudioManager> ();
		Console.WriteLine ("music: " + (audio != null && audio.backgroundMusic.isPlaying ? "playing" : "off"));
	}
}
