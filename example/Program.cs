// The start: plays the Unity player's part. It registers the three scenes, loads the level select
// and reads input commands from standard input, one a line (see Commands.cs and the README).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Start(bool editMode)
	{
		Scenes.Register();
		SelectorUI.editMode = editMode;
		SceneManager.LoadScene("LevelSelect");
		Player.Frames(2);
	}

	public static int Main(string[] args)
	{
		if (args.Length != 1 || (args[0] != "play" && args[0] != "edit"))
		{
			Console.Error.WriteLine("usage: example play|edit < commands");
			return 2;
		}
		Start(args[0] == "edit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try { Commands.Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + line + ": " + e.Message); }
		}
		return 0;
	}
}
