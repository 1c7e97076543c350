// Test helpers: each test plays the example's scenes in a scratch folder, through the host's own commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	readonly string home = Directory.GetCurrentDirectory();

	protected Game()
	{
		Directory.CreateDirectory(Path.Combine(folder, "Levels"));
		Directory.SetCurrentDirectory(folder);
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(home);
		Directory.Delete(folder, true);
	}

	protected static void Start(bool edit) { Program.Start(edit); }

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines) Commands.Run(line);
	}

	protected static GameObject Find(string path) { return GameObject.Find(path); }

	protected static T Get<T>(string path) where T : class { return Find(path).GetComponent<T>(); }

	protected static string TextOf(string path) { return Get<Text>(path).text; }

	protected static string LevelFile(string name) { return Path.Combine("Levels", name + ".lvl"); }

	// Writes a level file in LevelMatrix.SaveLevel's format; a tile is "id;x,y,z;rotation;r,g,b;data".
	protected static void WriteLevel(string name, int maxTiles, params string[] tiles) { WriteLevel(name, 10, 10, maxTiles, tiles); }

	protected static void WriteLevel(string name, int width, int height, int maxTiles, params string[] tiles)
	{
		using (BinaryWriter w = new BinaryWriter(File.Create(LevelFile(name))))
		{
			w.Write(new byte[] { 186, 218, 34 });
			foreach (string line in new[] { "LEVEL_NAME=" + name, "LEVEL_SIZE_X=" + width, "LEVEL_SIZE_Z=" + height, "MAX_TILES=" + maxTiles,
				"TILE_COLOR=0.25,0.5,0.75", "LEVEL_DATA_START:" + tiles.Length }.Concat(tiles).Concat(new[] { "LEVEL_DATA_END" }))
				w.Write(line);
		}
	}
}
