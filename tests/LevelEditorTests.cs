using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEditorTests : Game
{
	static LevelMatrix Level { get { return Get<LevelMatrix>("LevelMatrix"); } }

	static void NewLevel()
	{
		Start(true);
		Run("click panel_addlevel/TexturePanel(Clone)");
	}

	[Fact]
	public void SaveWritesTheLevelThatTheLevelSelectReadsBack()
	{
		NewLevel();
		Run("click Canvas/ButtonSave");
		Assert.Empty(Directory.GetFiles("Levels"));
		Run("set Canvas/SliderRed 0.25", "click Canvas/ButtonCopyColor", "click Canvas/ButtonTile0", "click EditingGrid/Container/[2;3]",
			"click Canvas/NumberTileCount/ButtonUp", "set Canvas/InputLevelName first", "click Canvas/ButtonSave");
		Assert.True(File.Exists(LevelFile("first")));

		Start(true);
		LevelMatrix read = SelectorUI.levelList.Single();
		Assert.Equal(("first", new Vector3(10, 50, 10), 6), (read.levelName, read.levelSize, read.tileCount));
		Assert.Equal(new Color(0.25f, 0.5f, 0.5f), read.tileColor);
		TileData tile = read.tileDataList.Single();
		Assert.Equal((0, new Vector3(2, 0, 3)), (tile.blockId, tile.position));
		Assert.Equal(new Color(0.25f, 0.5f, 0.5f), tile.color);
	}
}
