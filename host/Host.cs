// The host does the engine's part: it builds the scene, runs frames at 60 a second of game time while a
// command runs, and turns the commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Host {
	public const float Step = 1f / 60f;

	public readonly Scene Scene;

	public Host() {
		Engine.Clear();
		Scene = new Scene();
	}

	public void Frames(int count) {
		for (int i = 0; i < count; i++) { Engine.Frame(Step); }
	}

	public void Wait(float seconds) { Frames((int)Math.Round(seconds / Step)); }

	/// <summary>
	/// Runs one command: wait, key, click, press, hover, slide, button or show.
	/// </summary>
	public void Run(string line) {
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) { return; }
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
			case "wait": Wait(Number(arg)); return;
			case "key": Engine.Frame(Step, true); return;
			case "click": Engine.Frame(Step, false, true); return;
			case "button": GUI.Click(arg); Engine.Frame(Step); return;
			case "show": foreach (string s in Show()) { Engine.Output(s); } return;
			case "press": case "hover": case "slide": break;
			default: Engine.Output("unknown command: " + line); return;
		}
		string[] args = arg.Split(' ');
		GameObject go = GameObject.Find(args[0]);
		if (go == null) {
			Engine.Output("no active object named " + args[0]);
			return;
		}
		switch (words[0]) {
			case "press":
				go.SendMessage("OnPress", true);
				go.SendMessage("OnPress", false);
				return;
			case "hover": go.SendMessage("OnHover", args.Length > 1 && args[1] == "on"); return;
			case "slide":
				UISlider slider = go.GetComponent<UISlider>();
				if (slider == null) { Engine.Output("no slider on " + args[0]); }
				else { slider.sliderValue = Number(args[1]); }
				return;
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// The screen as text: each active label's text, each shown sprite's name, then each GUI text of
	/// the last frame.
	/// </summary>
	public List<string> Show() {
		var lines = new List<string>();
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget))) {
			if (!w.enabled) { continue; }
			if (w is UILabel) { lines.Add(((UILabel)w).text); }
			if (w is UISprite) { lines.Add(((UISprite)w).spriteName); }
		}
		lines.AddRange(GUI.LastFrameTexts);
		return lines;
	}
}
