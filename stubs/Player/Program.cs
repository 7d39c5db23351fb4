// The start (stand-in for the Unity player): registers the scene builder, loads 0.SceneLogo (or the scene named), runs
// frames and reads commands from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
	const string Help = "commands: wait SECONDS | click PATH | press PATH [X Y] | drag PATH X Y | release PATH | key KEYCODE | show PATH | background | foreground | scene | quit";

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		PlayerPrefs.Load(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
		SceneBuilder.Register();
		// A scene name as the argument starts there, as the editor plays any scene; else 0.SceneLogo.
		Application.LoadLevel(args.Length > 0 ? args[0] : "0.SceneLogo");
		Engine.RunFrame();
		Console.WriteLine(Help);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try { Run(line.Trim()); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		PlayerPrefs.Save();
		return 0;
	}

	static void Run(string line)
	{
		if (line.Length == 0 || line.StartsWith("#")) return;
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (command)
		{
			case "wait":
				// Unlike the Unity player, time moves only on commands. wait runs seconds divided
				// by Engine.FrameTime frames, rounded and at least one, and a command that reaches
				// the end of the switch runs one more frame.
				int frames = Math.Max(1, (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.FrameTime));
				for (int i = 0; i < frames && !Engine.QuitRequested; i++)
				{
					Engine.RunFrame();
					// While a request to the game server is out, frames go at the real rate, as on a device.
					if (WWW.InFlight > 0) System.Threading.Thread.Sleep(16);
				}
				return;
			case "click":
				GameObject target = Engine.Find(rest);
				if (target != null) Report(UICamera.Click(target), rest);
				else if (GUI.Drawn.Contains(rest)) GUI.Click(rest);
				else Console.WriteLine("no active object at " + rest);
				break;
			case "press":
			case "drag":
				string path = rest;
				Vector2 xy = Vector2.zero;
				string[] words = rest.Split(' ');
				if (words.Length >= 3 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)
					&& float.TryParse(words[words.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
				{
					xy = new Vector2(x, y);
					path = string.Join(" ", words, 0, words.Length - 2);
				}
				GameObject go = Need(path);
				if (go == null) return;
				if (command == "press") { Input.SetTouch(0, xy, TouchPhase.Began); Report(UICamera.Press(go), path); }
				else { Input.SetTouch(0, xy, TouchPhase.Moved); Report(UICamera.Drag(go, xy), path); }
				break;
			case "release":
				GameObject released = Need(rest);
				Input.ReleaseTouch(0);
				if (released != null) Report(UICamera.Release(released), rest);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				break;
			case "show":
				GameObject shown = Need(rest);
				if (shown != null) Show(shown.transform, rest);
				return;
			case "background":
			case "foreground":
				Engine.SendApplicationPause(command == "background");
				break;
			case "scene":
				Console.WriteLine("scene: " + Application.loadedLevelName);
				return;
			case "quit":
				Engine.QuitRequested = true;
				return;
			default:
				Console.WriteLine(Help);
				return;
		}
		Engine.RunFrame();
	}

	static GameObject Need(string path)
	{
		GameObject go = Engine.Find(path);
		if (go == null) Console.WriteLine("no active object at " + path);
		return go;
	}

	static void Report(bool received, string path)
	{
		if (!received) Console.WriteLine("disabled: " + path);
	}

	/// <summary>Prints the labels and sprites of the active objects below the path.</summary>
	static void Show(Transform t, string path)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.gameObject.GetExistingComponent<UILabel>();
		if (label != null) Console.WriteLine(path + ": \"" + label.text + "\"");
		UISprite sprite = t.gameObject.GetExistingComponent<UISprite>();
		if (sprite != null) Console.WriteLine(path + ": [" + sprite.spriteName + "]");
		foreach (Transform child in t) Show(child, path + "/" + child.name);
	}
}
