using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEditorTests : Game
{
	static LevelMatrix Level { get { return Get<LevelMatrix>("LevelMatrix"); } }

	static void NewLevel()
	{
		Start(true);
		Run("click panel_addlevel/TexturePanel(Clone)");
	}

	static void Open(string name)
	{
		Start(true);
		Run("click Page0/panel_" + name + "/TexturePanel(Clone)", "frames 1");
	}

	static TileData Tile(float x, float y, float z) { return Level.GetTileAt(new Vector3(x, y, z)); }

	static int Cells() { return Find("EditingGrid/Container").transform.Cast<Transform>().Count(t => t.name.StartsWith("[")); }

	static Color Blend(string path) { return Get<MeshRenderer>(path).sharedMaterial.GetColor("_BlendColor"); }

	[Fact]
	public void OpensThePickedLevelOrAnEmptyOne()
	{
		WriteLevel("a", 8, 6, 3, "0;1,0,2;0;0.5,0.5,0.5;null", "7;3,0,3;0;0.5,0.5,0.5;i>1:-1");
		Open("a");
		Vector3 cell = Find("EditingGrid/Container/[1;2]").transform.position, block = Find("LevelMatrix/(1.0, 0.0, 2.0)").transform.position;
		Assert.Equal((cell.x, cell.z), (block.x, block.z));
		Assert.Equal((48, 8, 6), (Cells(), Get<EditingGrid>("BaseGrid").gridWidth, Get<EditingGrid>("BaseGrid").gridHeight));
		Assert.Equal(("a", "8", "6", "3"), (TextOf("Canvas/LevelName"), TextOf("Canvas/NumberMapWidth/Label"),
			TextOf("Canvas/NumberMapHeight/Label"), TextOf("Canvas/NumberTileCount/Label")));
		Assert.Equal(new Color(0.25f, 0.5f, 0.75f), Get<EditorController>("EditorController").gameTileColor);
		Run("set Canvas/SliderRed 0.9");
		Assert.Equal(new Color(0.9f, 0.5f, 0.75f), Level.tileColor);
		Assert.Single(Find("Canvas/Labels").transform.Cast<Transform>());
		Assert.Equal(8, Find("ItemSpawner").transform.childCount);

		WriteLevel("b", 12, 14, 3, "0;11,0,13;0;0.5,0.5,0.5;null", "0;0,0,0;0;0.5,0.5,0.5;PlacedBlock");
		Open("b");
		Assert.Equal((168, 2), (Cells(), Level.tileDataList.Count));
		Assert.Equal("PlacedBlock", Tile(0, 0, 0).blockData);

		NewLevel();
		Assert.Empty(Level.tileDataList);
		Assert.Equal((new Vector3(10, 50, 10), "0"), (Level.levelSize, TextOf("Canvas/NumberTileCount/Label")));
	}

	[Fact]
	public void PlacesTheChosenTileTurnedByRAndErasesIt()
	{
		NewLevel();
		Run("click Canvas/ButtonTile0", "point EditingGrid/Container/[2;3]", "frames 1");
		Assert.NotNull(Find("EditingGrid/Container/TileBasic(Clone)"));
		Run("click EditingGrid/Container/[2;3]", "key r", "key r", "click Canvas/ButtonTile2", "click EditingGrid/Container/[4;4]");
		Assert.Equal((0, 0), (Tile(2, 0, 3).blockId, Tile(2, 0, 3).rotation));
		Assert.Equal((2, 2), (Tile(4, 0, 4).blockId, Tile(4, 0, 4).rotation));
		Assert.Equal(Level.tileColor, Tile(2, 0, 3).color);
		Run("click Canvas/ButtonEraser", "click EditingGrid/Container/[2;3]");
		Assert.Null(Tile(2, 0, 3));
		Assert.NotNull(Tile(4, 0, 4));
	}

	[Fact]
	public void AreaModeFillsTheBoxBetweenTwoClicks()
	{
		NewLevel();
		Run("click Canvas/ButtonTile0", "click Canvas/ButtonArea", "point EditingGrid/Container/[1;1]", "frames 1");
		Assert.Equal(Color.green, Blend("EditingGrid/Container/SelectionBox(Clone)"));
		Run("click EditingGrid/Container/[1;1]", "click EditingGrid/Container/[3;2]");
		Assert.Equal(6, Level.tileDataList.Count);
		Assert.NotNull(Tile(3, 0, 2));
		GameObject box = Object.Instantiate(Get<EditingGrid>("EditingGrid").selectionBoxModel);
		box.transform.position = new Vector3(2, 0, 3);
		Run("frames 1");
		Assert.NotEmpty(box.transform.Cast<Transform>());
		Assert.All(box.transform.Cast<Transform>(), line => Assert.Equal(box.transform.position, line.position));
		Run("click Canvas/ButtonEraser", "click EditingGrid/Container/[1;1]", "click EditingGrid/Container/[2;2]");
		Assert.Equal(new[] { new Vector3(3, 0, 1), new Vector3(3, 0, 2) }, Level.tileDataList.Select(t => t.position).OrderBy(p => p.z));
	}

	[Fact]
	public void SlidersPickerAndCopySetTheColours()
	{
		NewLevel();
		Run("set Canvas/SliderRed 0.9", "click Canvas/ButtonTile0", "click EditingGrid/Container/[5;5]");
		Assert.Equal(new Color(0.9f, 0.5f, 0.5f), Tile(5, 0, 5).color);
		Run("keydown left shift", "set Canvas/SliderGreen 0.2", "keyup left shift");
		Assert.Equal(new Color(0.2f, 0.2f, 0.2f), Level.tileColor);
		Assert.Equal(0.2f, Get<Slider>("Canvas/SliderRed").value);

		Run("click Canvas/ButtonColorPicker", "click LevelMatrix/(5.0, 0.0, 5.0)");
		Assert.Equal(new Color(0.9f, 0.5f, 0.5f), Level.tileColor);
		Assert.False(Get<ToggleButton>("Canvas/ButtonColorPicker").toggled);
		Run("click Canvas/ButtonCopyColor");
		Assert.Equal(new Color(0.9f, 0.5f, 0.5f), Get<EditorController>("EditorController").gameTileColor);
	}

	[Fact]
	public void TypeButtonSwitchesTheRobotColour()
	{
		NewLevel();
		Assert.Equal(Robot.redColor, Blend("ItemSpawner/Arrow(Clone)"));
		Run("click Canvas/ButtonType");
		Assert.Equal(("Blue", Robot.blueColor), (TextOf("Canvas/TextType"), Blend("ItemSpawner/Arrow(Clone)")));
		Run("click Canvas/ButtonTile5", "click EditingGrid/Container/[1;1]", "click Canvas/ButtonTile6", "click EditingGrid/Container/[2;1]");
		Assert.Equal(("b", "b"), (Tile(1, 0, 1).blockData, Tile(2, 0, 1).blockData));
	}

	[Fact]
	public void NumbersSetTheEditHeightAndTheLevelSize()
	{
		NewLevel();
		float cameraY = Camera.main.transform.position.y;
		Run("click Canvas/NumberEditHeight/ButtonUp");
		Assert.Equal((1f, cameraY + 1), (Find("EditingGrid").transform.position.y, Camera.main.transform.position.y));
		Run("click Canvas/ButtonTile0", "click EditingGrid/Container/[9;1]");
		Assert.NotNull(Tile(9, 1, 1));
		Run("point Canvas/LevelName", "keydown left shift", "axis Mouse ScrollWheel 0.1", "frames 1", "axis Mouse ScrollWheel 0", "keyup left shift");
		Assert.Equal("2", TextOf("Canvas/NumberEditHeight/Label"));

		Run("click Canvas/NumberMapWidth/ButtonDown");
		Assert.Equal((9, 9), (Get<EditingGrid>("EditingGrid").gridWidth, Get<EditingGrid>("BaseGrid").gridWidth));
		Assert.Null(Find("EditingGrid/Container/[9;0]"));
		Assert.Empty(Level.tileDataList);
	}

	[Fact]
	public void RightDragOrbitsAndTheWheelZoomsOutsideTheUi()
	{
		NewLevel();
		Transform camera = Camera.main.transform;
		Vector3 start = camera.position;
		Run("point Canvas/LevelName", "down 1", "axis Mouse X 5", "frames 3", "up 1", "axis Mouse X 0", "frames 1");
		Assert.Equal(start, camera.position);
		Run("point EditingGrid/Container/[5;5]", "down 1", "axis Mouse X 5", "frames 3", "up 1", "axis Mouse X 0", "frames 1");
		Assert.NotEqual(start, camera.position);
		float distance = camera.position.magnitude;
		Run("axis Mouse ScrollWheel 0.1", "frames 1", "axis Mouse ScrollWheel 0");
		Assert.True(camera.position.magnitude < distance);
		Run("keydown left shift", "axis Mouse ScrollWheel -0.3", "frames 6", "keyup left shift", "axis Mouse ScrollWheel 0");
		distance = camera.position.magnitude;
		Run("axis Mouse ScrollWheel -0.3", "frames 1", "axis Mouse ScrollWheel 0");
		Assert.True(camera.position.magnitude > distance);

		Vector3 before = camera.position;
		Run("click Canvas/ButtonPortalEdit", "point EditingGrid/Container/[5;5]", "axis Mouse ScrollWheel 0.1", "frames 1", "axis Mouse ScrollWheel 0");
		Assert.Equal(before, camera.position);
	}

	[Fact]
	public void ConnectingAnInletToAnOutletIsSavedAndClearsItsWarning()
	{
		NewLevel();
		Run("click Canvas/ButtonTile7", "click EditingGrid/Container/[2;2]", "click Canvas/ButtonPortalMode", "click EditingGrid/Container/[6;6]",
			"click Canvas/ButtonPortalEdit", "click Canvas/ButtonPortalEdit");
		PortalBlock inlet = Tile(2, 0, 2).gameObject.GetComponent<PortalBlock>(), outlet = Tile(6, 0, 6).gameObject.GetComponent<PortalBlock>();
		Assert.Equal((PortalBlock.PortalMode.INLET, PortalBlock.PortalMode.OUTLET), (inlet.mode, outlet.mode));
		Assert.Single(Find("Canvas/Labels").transform.Cast<Transform>());

		Run("click Canvas/ButtonPortalEdit", "point Canvas/Connectors/Connector" + outlet.portalID, "down", "frames 1",
			"point Canvas/Connectors/Connector" + inlet.portalID, "up", "frames 1");
		Assert.Null(inlet.destinationBlock);
		Run("point Canvas/Connectors/Connector" + inlet.portalID, "down", "frames 1", "point Canvas/Connectors/Connector" + outlet.portalID, "up", "frames 1",
			"click Canvas/ButtonPortalEdit");
		Assert.Equal(outlet, inlet.destinationBlock);
		Assert.Empty(Find("Canvas/Labels").transform.Cast<Transform>());
		Run("set Canvas/InputLevelName p", "click Canvas/ButtonSave");
		Assert.Contains("i>" + inlet.portalID + ":" + outlet.portalID, File.ReadAllText(LevelFile("p")));
		Run("click Canvas/ButtonEraser", "click EditingGrid/Container/[2;2]", "click Canvas/ButtonTile7", "click EditingGrid/Container/[4;4]");
		Assert.NotEqual(outlet.portalID, Tile(4, 0, 4).gameObject.GetComponent<PortalBlock>().portalID);
	}

	[Fact]
	public void WarningLabelsFollowTheEditsAndTheCamera()
	{
		NewLevel();
		Run("click Canvas/ButtonTile7", "click EditingGrid/Container/[2;2]");
		Assert.Single(Find("Canvas/Labels").transform.Cast<Transform>());
		Run("point EditingGrid/Container/[5;5]", "down 1", "axis Mouse X 5", "frames 3", "up 1", "axis Mouse X 0", "frames 1");
		Vector2 screen = Camera.main.WorldToScreenPoint(Tile(2, 0, 2).gameObject.transform.position);
		Assert.Equal(screen, Find("Canvas/Labels").transform.Cast<Transform>().Single().GetComponent<RectTransform>().anchoredPosition);
		Run("click Canvas/ButtonEraser", "click EditingGrid/Container/[2;2]");
		Assert.Empty(Find("Canvas/Labels").transform.Cast<Transform>());
	}

	[Fact]
	public void AToolButtonShowsItsTooltipAfterItsDelay()
	{
		NewLevel();
		Run("point Canvas/ButtonEraser", "frames 29");
		Assert.Equal(0, Find("Canvas/ButtonEraser").transform.childCount);
		Run("frames 1");
		Assert.Equal("Eraser", Find("Canvas/ButtonEraser").transform.GetChild(0).GetComponent<Text>().text);
		Run("point Canvas/LevelName", "frames 1");
		Assert.Equal(0, Find("Canvas/ButtonEraser").transform.childCount);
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
		Assert.Equal(("first", new Vector3(10, 50, 10), 1), (read.levelName, read.levelSize, read.tileCount));
		Assert.Equal(new Color(0.25f, 0.5f, 0.5f), read.tileColor);
		TileData tile = read.tileDataList.Single();
		Assert.Equal((0, new Vector3(2, 0, 3)), (tile.blockId, tile.position));
		Assert.Equal(new Color(0.25f, 0.5f, 0.5f), tile.color);

		Run("click Page0/panel_first/TexturePanel(Clone)", "frames 1", "click Canvas/ButtonTile0", "click EditingGrid/Container/[4;4]", "click Canvas/ButtonSave");
		Start(true);
		Assert.Equal(2, SelectorUI.levelList.Single().tileDataList.Count);
	}
}
