/*
 * Plays the game as a text console: the scene builders are registered before any load, each input
 * line becomes a touch, a wait or a focus change for Engine, and Print lists every live object
 * with its position and any text, music or ads state it carries.
 */
using System;
using System.Globalization;
using UnityEngine;

// The start: loads the menu, then reads one command a line and prints the screen after each. A
// touch lasts one frame; the screen shows the frame after it.
Scenes.Register();
Engine.Load("menu");
// The first frame starts the loaded scene's scripts; the second starts any copies they made, which
// are woken when made but started only a frame later.
Engine.Frame();
Engine.Frame();
Print();
string line;
// Stops at the end of input, or once a script has called Application.Quit.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	string command = words.Length > 0 ? words[0] : "";
	if (words.Length == 3 && (command == "down" || command == "move" || command == "up"))
	{
		Engine.Touch(command == "down" ? TouchPhase.Began : command == "move" ? TouchPhase.Moved : TouchPhase.Ended, Number(words[1]), Number(words[2]));
		Engine.Frame();
		Engine.Frame();
	}
	else if (words.Length == 2 && command == "wait")
		Engine.Run(Number(words[1]));
	else if (words.Length == 2 && command == "focus" && (words[1] == "on" || words[1] == "off"))
		Engine.Focus(words[1] == "on");
	else
	{
		Console.WriteLine("commands: down X Y, move X Y, up X Y (screen pixels, 480 x 800), wait S, focus off, focus on");
		continue;
	}
	Print();
}

// Invariant culture, so "0.5" parses in any locale; a malformed number throws and ends the
// program.
static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

static void Print()
{
	Console.WriteLine("== " + Engine.scene + (Engine.quit ? " (quit)" : ""));
	foreach (GameObject go in Engine.objects)
	{
		Vector3 p = go.transform.position;
		string shown = FormattableString.Invariant($"{go.name} ({p.x:0.00}, {p.y:0.00})");
		if (go.GetComponent<TextMesh>())
			shown += " \"" + go.GetComponent<TextMesh>().text + "\"";
		if (go.GetComponent<GUIText>())
			shown += " \"" + go.GetComponent<GUIText>().text + "\"";
		if (go.GetComponent<AudioSource>())
			shown += go.GetComponent<AudioSource>().isPlaying ? " music playing" : " music paused";
		if (go.GetComponent<AdvertisementManager>())
			shown += go.GetComponent<AdvertisementManager>().adsShown ? " ads shown" : " ads hidden";
		Console.WriteLine("  " + shown);
	}
}
