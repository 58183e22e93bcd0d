// The host's part of the Unity engine, and the game's start: loads the Title scene, then reads
// commands from standard input, one a line, to run frames, feed input and show the screen as text.
// `dotnet run --project example` starts the controller version, `-- --multitouch` the multitouch one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		Host host = new Host(args.Contains("--multitouch"));
		string line;
		while ((line = Console.ReadLine()) != null) {
			host.Execute(line, Console.Out);
		}
	}
}

public class Host {
	readonly List<Touch> touches = new List<Touch>();

	public Host(bool multitouch) {
		Engine.Reset();
		Input.multiTouchEnabled = multitouch;
		Engine.SceneBuilder = new Scenes(multitouch).Build;
		Engine.Load("Title");
	}

	// frames N | key NAME | click | axis NAME VALUE | touch ID PHASE X Y | show
	public void Execute(string line, TextWriter output) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int count, id;
		float x, y;
		TouchPhase phase;
		switch (words.FirstOrDefault()) {
			case "frames" when words.Length == 2 && int.TryParse(words[1], out count):
				for (int i = 0; i < count; i++) {
					Engine.RunFrame(1f / 60);
				}
				touches.Clear();
				Input.SetTouches(touches.ToArray());
				return;
			case "key" when words.Length > 1:
				Input.PressKey(string.Join(" ", words.Skip(1)));
				return;
			case "click" when words.Length == 1:
				Input.Click();
				return;
			case "axis" when words.Length == 3 && Number(words[2], out x):
				Input.SetAxis(words[1], x);
				return;
			case "touch" when words.Length == 5 && int.TryParse(words[1], out id) && Enum.TryParse(words[2], out phase)
				&& Number(words[3], out x) && Number(words[4], out y):
				touches.RemoveAll(touch => touch.fingerId == id);
				touches.Add(new Touch { fingerId = id, phase = phase, position = new Vector2(x, y) });
				Input.SetTouches(touches.ToArray());
				return;
			case "show" when words.Length == 1:
				Show(output);
				return;
		}
		Console.Error.WriteLine("cannot read: " + line);
	}

	// The level, the music, then each active object that draws: its name, x, y, and text or alpha.
	static void Show(TextWriter output) {
		output.WriteLine("level " + Application.loadedLevelName);
		output.WriteLine("music " + (Camera.main.audio.mute ? "muted" : "on"));
		foreach (Transform item in GameObject.FindObjectsOfType(typeof(Transform))) {
			TextMesh text = item.GetComponent<TextMesh>();
			Renderer renderer = item.GetComponent<Renderer>();
			if (text != null || renderer != null) {
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.00} {2:0.00} {3}", item.gameObject.name,
					item.position.x, item.position.y, text != null ? "\"" + text.text + "\"" : "alpha " + renderer.sharedMaterial.color.a.ToString("0.00", CultureInfo.InvariantCulture)));
			}
		}
	}

	static bool Number(string word, out float value) {
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
