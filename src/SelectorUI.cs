/*
 * On level select, loads every .lvl file in persistentDataPath/Levels, in ordinal name order, as a
 * LevelMatrix, then passes the list and the edit flag to the ThumbSpawner. The static fields
 * outlive a scene load, so the list, a level id and edit mode stay readable afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class SelectorUI : MonoBehaviour {

	public static int levelID = -1;
	public static List<LevelMatrix> levelList = new List<LevelMatrix> ();
	public static bool editMode;

	public ThumbSpawner thumbSpawner;

	void Start() {
		// A new list on each Start, so reloading the scene doesn't add the levels twice.
		levelList = new List<LevelMatrix> ();
		string folder = Path.Combine (Application.persistentDataPath, "Levels");
		// Creating the folder first keeps GetFiles from failing on a first run; it does nothing
		// when the folder already exists.
		Directory.CreateDirectory (folder);
		string[] files = Directory.GetFiles (folder, "*.lvl");
		Array.Sort (files, StringComparer.Ordinal);
		foreach (string file in files) {
			levelList.Add (ReadLevel (file));
		}
		thumbSpawner.LoadLevelList (levelList, editMode);
	}

	//Reads a level in the format that LevelMatrix.SaveLevel writes
	LevelMatrix ReadLevel(string file) {
		Dictionary<string, string> values = new Dictionary<string, string> ();
		List<TileData> tiles = new List<TileData> ();
		using (BinaryReader reader = new BinaryReader (File.OpenRead (file), System.Text.Encoding.ASCII)) {
			reader.ReadBytes (3);
			string line;
			// Header strings are KEY=value, split at the first '=', and a repeated key keeps its
			// last value. Without the marker, the reader runs off the end and throws.
			while (!(line = reader.ReadString ()).StartsWith ("LEVEL_DATA_START")) {
				values[line.Split ('=')[0]] = line.Substring (line.IndexOf ('=') + 1);
			}
			while ((line = reader.ReadString ()) != "LEVEL_DATA_END") {
				// A tile is id;x,y,z;rotation;r,g,b;data, split into at most five parts so the
				// data may itself hold ';'.
				string[] parts = line.Split (new char[]{ ';' }, 5);
				TileData data = new TileData ();
				data.blockId = int.Parse (parts[0]);
				data.position = parts[1].FromString<Vector3> (',');
				data.rotation = int.Parse (parts[2]);
				data.color = ParseColor (parts[3]);
				data.blockData = parts[4];
				data.prefabData = TileDatabase.GetInstance ().GetPrefabDataById (data.blockId);
				data.type = data.gameObject = data.prefabData.prefab;
				tiles.Add (data);
			}
		}
		LevelMatrix level = new GameObject ("Level_" + values["LEVEL_NAME"]).AddComponent<LevelMatrix> ();
		// Sizes are read as floats and truncated, so 10.0 gives 10.
		level.Initialize ((int)ParseFloat (values["LEVEL_SIZE_X"]), (int)ParseFloat (values["LEVEL_SIZE_Z"]));
		level.levelName = values["LEVEL_NAME"];
		level.fileName = file;
		level.tileCount = int.Parse (values["MAX_TILES"]);
		level.tileColor = ParseColor (values["TILE_COLOR"]);
		tiles.ForEach (level.AddBlock);
		return level;
	}

	static float ParseFloat(string text) {
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	static Color ParseColor(string text) {
		Vector3 rgb = text.FromString<Vector3> (',');
		return new Color (rgb.x, rgb.y, rgb.z);
	}
}
