using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class LevelPlayerTests : Game
{
	static List<Robot> Robots { get { return Get<GameController>("GameController").robotList; } }

	static string At(float x, float y, float z) { return new Vector3(x - 4.5f, y + 0.5f, z - 4.5f).ToString(); }

	static string Pos(int robot) { return Robots[robot].transform.position.ToString(); }

	static string Facing(int robot) { return Robots[robot].transform.forward.ToString(); }

	static string Popup { get { return ((RectTransform)Find("Canvas/PopupLevelComplete").transform).anchoredPosition.ToString(); } }

	static float Waving { get { return Camera.main.GetComponent<WavingEffect>().factor; } }

	static void Level(string name, int maxTiles, params string[] tiles)
	{
		WriteLevel(name, maxTiles, Enumerable.Range(0, 100).Select(i => "0;" + i / 10 + ",0," + i % 10 + ";0;1,1,1;null").Concat(tiles).ToArray());
	}

	// How far robot 0 walks along z in so many frames.
	static double Walked(int frames)
	{
		float z = Robots[0].transform.position.z;
		Run("frames " + frames);
		return System.Math.Round(Robots[0].transform.position.z - z, 2);
	}

	// Opens the level in play mode, then takes the mouse off the level.
	static void Play(string name)
	{
		Start(false);
		Run("click Page0/panel_" + name + "/TexturePanel(Clone)", "point Void");
	}

	[Fact]
	public void APickedLevelShowsItsNameTileCountAndARobotPerSpawnPoint()
	{
		Level("first", 4, "5;1,1,1;3;1,1,1;r", "5;8,1,2;1;1,1,1;b", "5;2,1,8;0;1,1,1;b", "5;7,1,7;2;1,1,1;r");
		Play("first");
		Assert.Equal(("first", "4"), (TextOf("Canvas/TextTitle"), TextOf("Canvas/TextTileCount")));
		Assert.Equal(new[] {
				(TileDatabase.BlockTypes.RED, At(1, 1, 1), Vector3.right.ToString()), (TileDatabase.BlockTypes.BLUE, At(8, 1, 2), Vector3.left.ToString()),
				(TileDatabase.BlockTypes.BLUE, At(2, 1, 8), Vector3.back.ToString()), (TileDatabase.BlockTypes.RED, At(7, 1, 7), Vector3.forward.ToString()) },
			Robots.Select((r, i) => (r.robotType, Pos(i), Facing(i))));
	}

	[Fact]
	public void RobotsWalkForwardAndTurnAtAWallRedToTheRightBlueToTheLeft()
	{
		Level("walls", 0, "5;1,1,3;3;1,1,1;r", "0;4,1,3;0;1,1,1;null", "5;1,1,6;3;1,1,1;b", "0;4,1,6;0;1,1,1;null");
		Play("walls");
		Run("frames 60");
		Assert.Equal((At(2.1f, 1, 3), At(2.1f, 1, 6)), (Pos(0), Pos(1)));
		Run("frames 120");
		Assert.Equal((At(3, 1, 3), At(3, 1, 6)), (Pos(0), Pos(1)));
		Run("frames 120");
		Assert.Equal((Vector3.back.ToString(), Vector3.forward.ToString()), (Facing(0), Facing(1)));
	}

	[Fact]
	public void RobotsFallOffAnEdgeOntoTheBlockBelowAndGoThroughAConnectedPortal()
	{
		Level("drops", 0, "0;0,1,2;0;1,1,1;null", "0;1,1,2;0;1,1,1;null", "0;2,1,2;0;1,1,1;null", "5;1,2,2;3;1,1,1;r",
			"6;5,1,2;0;1,1,1;r", "5;1,1,5;3;1,1,1;b", "7;3,1,5;0;1,1,1;i>1:2", "7;6,1,8;0;1,1,1;o>2:-1", "6;8,1,8;0;1,1,1;b", "5;9,1,0;0;1,1,1;r");
		Play("drops");
		Run("frames 400");
		Assert.Equal((At(5, 1, 2), At(8, 1, 8)), (Pos(0), Pos(1)));
	}

	[Fact]
	public void RobotsStopOnTheirOwnExitAndTheLevelCompletesWhenAllAreDone()
	{
		Level("exits", 0, "5;1,1,2;3;1,1,1;r", "6;3,1,2;0;1,1,1;b", "6;5,1,2;0;1,1,1;r", "5;1,1,7;3;1,1,1;b", "6;8,1,7;0;1,1,1;b");
		Play("exits");
		Run("frames 300");
		Assert.Equal((At(5, 1, 2), true, false, "(0.0, -720.0)"), (Pos(0), Robots[0].isDone, Robots[1].isDone, Popup));
		Run("frames 150");
		Assert.True(Robots.All(r => r.isDone && r.transform.position.y > 5));
		Assert.Equal("(0.0, 0.0)", Popup);
	}

	[Fact]
	public void PointingAtATileShowsTheHoverTileAndAClickPlacesABlockThatRobotsTurnAt()
	{
		Level("build", 3, "5;1,1,7;3;1,1,1;r");
		Play("build");
		Run("point LevelMatrix/(3.0, 0.0, 7.0)", "frames 1");
		Assert.Equal(At(3, 1, 7), Find("LevelMatrix/HoverTile(Clone)").transform.position.ToString());
		Run("click LevelMatrix/(3.0, 0.0, 7.0)");
		Assert.Equal((true, "2"), (Find("LevelMatrix/(3.0, 1.0, 7.0)/PlacedBlock") != null, TextOf("Canvas/TextTileCount")));
		Run("frames 200");
		Assert.Equal(Vector3.back.ToString(), Facing(0));
	}

	[Fact]
	public void ResetFlashesTheScreenAndPutsTheLevelBack()
	{
		Level("reset", 2, "5;1,1,3;3;1,1,1;r");
		Play("reset");
		Run("click LevelMatrix/(6.0, 0.0, 3.0)", "frames 120", "click Canvas/ButtonReset");
		Assert.Equal(0.9f, Get<Image>("Canvas/FlashOverlay").color.a, 3);
		Assert.Equal((false, true, "2"), (Find("LevelMatrix/(6.0, 1.0, 3.0)") != null, Find("LevelMatrix/(6.0, 0.0, 3.0)") != null, TextOf("Canvas/TextTileCount")));
		Assert.Single(Find("RobotSpawner").transform);
		Assert.Equal((At(1, 1, 3), Vector3.right.ToString()), (Pos(0), Facing(0)));
		Run("frames 10");
		Assert.Equal(0f, Get<Image>("Canvas/FlashOverlay").color.a);
	}

	[Fact]
	public void RewindTakesRobotsBackAlongTheirPathAndFastForwardTriplesTheirSpeed()
	{
		Level("time", 0, "5;1,1,1;2;1,1,1;r");
		Play("time");
		Run("click Canvas/ButtonFastForward");
		Assert.Equal((1f, 1.65), (Waving, Walked(30)));
		Run("click Canvas/ButtonFastForward");
		Assert.Equal((0f, 0.55), (Waving, Walked(30)));
		Run("click Canvas/ButtonRewind", "frames 60");
		Assert.Equal((1f, At(1, 1, 1)), (Waving, Pos(0)));
		Run("click Canvas/ButtonRewind");
		Assert.Equal((0f, 0.55), (Waving, Walked(30)));
	}

	[Fact]
	public void NextLevelLoadsTheFollowingLevelThenWrapsToTheFirst()
	{
		Level("a", 1, "5;7,1,3;3;1,1,1;r", "6;8,1,3;0;1,1,1;r");
		Level("b", 2, "5;2,1,6;1;1,1,1;b", "6;1,1,6;0;1,1,1;b");
		Play("a");
		Run("frames 120");
		Assert.Equal("(0.0, 0.0)", Popup);
		Run("click Canvas/PopupLevelComplete/ButtonNextLevel");
		Assert.Equal(("b", "2", "(0.0, -720.0)"), (TextOf("Canvas/TextTitle"), TextOf("Canvas/TextTileCount"), Popup));
		Assert.Equal((TileDatabase.BlockTypes.BLUE, At(2, 1, 6)), (Robots.Single().robotType, Pos(0)));
		Run("frames 120", "click Canvas/PopupLevelComplete/ButtonNextLevel");
		Assert.Equal(("a", TileDatabase.BlockTypes.RED), (TextOf("Canvas/TextTitle"), Robots.Single().robotType));
	}

	[Fact]
	public void EscapePausesTheGameAndSpaceFreezesTheRobots()
	{
		Level("pause", 1, "5;1,1,3;3;1,1,1;r");
		Play("pause");
		Run("frames 30", "key escape");
		string at = Pos(0);
		Run("frames 60", "click LevelMatrix/(6.0, 0.0, 6.0)");
		Assert.Equal((true, at, "1"), (Find("Canvas/EscMenu") != null, Pos(0), TextOf("Canvas/TextTileCount")));
		Run("key escape", "frames 30");
		Assert.Equal((false, false), (Find("Canvas/EscMenu") != null, Pos(0) == at));
		Run("key space");
		at = Pos(0);
		Run("frames 60");
		Assert.Equal(at, Pos(0));
		Run("key space", "frames 30");
		Assert.NotEqual(at, Pos(0));
		Run("key escape", "click Canvas/EscMenu/ButtonLevelSelect", "frames 1");
		Assert.Equal("Select Level", TextOf("Canvas/TextTitle"));
	}

	[Fact]
	public void ATurnThatOvershootsInALongFrameStillEnds()
	{
		Level("long", 0, "5;1,1,3;3;1,1,1;r", "0;4,1,3;0;1,1,1;null");
		Play("long");
		Time.deltaTime = 0.11f;
		try { Run("frames 45"); }
		finally { Time.deltaTime = 1f / 60f; }
		Assert.Equal(Vector3.back.ToString(), Facing(0));
	}

	[Fact]
	public void ARobotTurnsToTheOnlyFreeSide()
	{
		Level("sides", 0, "5;1,1,2;3;1,1,1;r", "0;4,1,2;0;1,1,1;null", "0;3,1,1;0;1,1,1;null", "5;1,1,7;3;1,1,1;b", "0;6,1,7;0;1,1,1;null", "0;5,1,8;0;1,1,1;null");
		Play("sides");
		Run("frames 360");
		Assert.Equal((Vector3.forward.ToString(), Vector3.back.ToString()), (Facing(0), Facing(1)));
	}

	[Fact]
	public void NoBlockIsPlacedWithoutTilesLeftOnSpecialBlocksOrWhereABlockOrRobotStands()
	{
		Level("refuse", 2, "5;1,1,1;3;1,1,1;r", "6;3,1,5;0;1,1,1;b", "7;4,1,5;0;1,1,1;i>1:-1", "3;5,1,5;0;1,1,1;null", "2;6,1,5;0;1,1,1;null", "4;7,1,5;0;1,1,1;null");
		Play("refuse");
		Run("frames 120", "click LevelMatrix/(3.0, 0.0, 1.0)", "click LevelMatrix/(8.0, 0.0, 8.0)", "click LevelMatrix/(8.0, 0.0, 8.0)");
		foreach (string tile in new[] { "(1.0, 1.0, 1.0)", "(3.0, 1.0, 5.0)", "(4.0, 1.0, 5.0)", "(5.0, 1.0, 5.0)", "(6.0, 1.0, 5.0)", "(7.0, 1.0, 5.0)" })
			Run("click LevelMatrix/" + tile);
		Assert.Equal((107, "1"), (Get<LevelMatrix>("LevelMatrix").tileDataList.Count, TextOf("Canvas/TextTileCount")));
		Run("click LevelMatrix/(8.0, 0.0, 6.0)", "point LevelMatrix/(8.0, 0.0, 4.0)", "frames 1");
		Assert.Null(Find("LevelMatrix/HoverTile(Clone)"));
		Run("click LevelMatrix/(8.0, 0.0, 4.0)");
		Assert.Equal((108, "0"), (Get<LevelMatrix>("LevelMatrix").tileDataList.Count, TextOf("Canvas/TextTileCount")));
	}
}
