using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : Game
{
	static void WriteLevels(params string[] names)
	{
		foreach (string name in names) WriteLevel(name, 3, "0;1,0,1;0;0.5,0.5,0.5;null");
	}

	static string Panel(string name) { return "panel_" + name + "/TexturePanel(Clone)"; }

	static float PageY(int page) { return Find("Panels/Page" + page).transform.localPosition.y; }

	[Fact]
	public void ListsEveryLevelSixToAPage()
	{
		WriteLevels("g", "a", "b", "c", "d", "e", "f");
		Start(false);
		Assert.Equal("Select Level", TextOf("Canvas/TextTitle"));
		Assert.Equal(new[] { "panel_a", "panel_b", "panel_c", "panel_d", "panel_e", "panel_f" },
			Find("Panels/Page0").transform.Cast<Transform>().Select(t => t.name));
		Assert.NotNull(Find("Panels/Page1/panel_g"));
		Assert.Equal("1/2", TextOf("Canvas/TextPageIndex"));
		Assert.True(Get<Button>("Canvas/ButtonNext").interactable);

		Start(true);
		Assert.Equal("Edit Level", TextOf("Canvas/TextTitle"));
		Assert.NotNull(Find("Panels/Page1/panel_addlevel"));
	}

	[Fact]
	public void ListsOnlyTheLevelFiles()
	{
		WriteLevels("a", "b");
		File.WriteAllText(Path.Combine("Levels", "notes.txt"), "abc");
		Start(true);
		Assert.Equal(new[] { "panel_a", "panel_b", "panel_addlevel" }, Find("Panels/Page0").transform.Cast<Transform>().Select(t => t.name));
	}

	[Fact]
	public void NextAndPreviousTurnThePages()
	{
		WriteLevels("a", "b", "c", "d", "e", "f", "g");
		Start(false);
		Run("click Canvas/ButtonNext");
		Assert.Equal((1000f, 0f, "2/2"), (PageY(0), PageY(1), TextOf("Canvas/TextPageIndex")));
		Assert.False(Get<Button>("Canvas/ButtonNext").interactable);
		Assert.True(Get<Button>("Canvas/ButtonPrev").interactable);
		Run("click Canvas/ButtonPrev");
		Assert.Equal((0f, 1000f, "1/2"), (PageY(0), PageY(1), TextOf("Canvas/TextPageIndex")));
		Assert.False(Get<Button>("Canvas/ButtonPrev").interactable);
	}

	[Fact]
	public void HoveringAThumbnailNamesItAndShowsItsDeleteButton()
	{
		WriteLevels("a");
		Start(false);
		Run("point " + Panel("a"));
		Assert.Equal("Play level: a", TextOf("Canvas/TextTooltip"));
		Assert.NotNull(Find(Panel("a") + "/ButtonDelete"));
		Run("point Canvas/TextTitle");
		Assert.Equal("", TextOf("Canvas/TextTooltip"));
		Assert.Null(Find(Panel("a") + "/ButtonDelete"));

		Start(true);
		Run("point " + Panel("a"));
		Assert.Equal("Edit level: a", TextOf("Canvas/TextTooltip"));
		Run("point " + Panel("addlevel"));
		Assert.Equal("Create a new level", TextOf("Canvas/TextTooltip"));
		Assert.Null(Find(Panel("addlevel") + "/ButtonDelete"));
	}

	[Fact]
	public void ClickingOpensThePickedLevelEachTime()
	{
		WriteLevels("a", "b");
		Start(false);
		Run("click " + Panel("a"), "frames 1");
		Assert.Equal("a", TextOf("Canvas/TextTitle"));
		Run("key escape", "click Canvas/EscMenu/ButtonLevelSelect", "frames 1", "click " + Panel("b"), "frames 1");
		Assert.Equal("b", TextOf("Canvas/TextTitle"));

		Start(true);
		Run("click " + Panel("b"), "frames 1");
		Assert.Equal(("b", 1), (TextOf("Canvas/LevelName"), Get<LevelMatrix>("LevelMatrix").tileDataList.Count));
		Start(true);
		Run("click " + Panel("addlevel"), "frames 1");
		Assert.Equal((null, 0), (Get<LevelMatrix>("LevelMatrix").levelName, Get<LevelMatrix>("LevelMatrix").tileDataList.Count));
	}

	[Fact]
	public void DeleteAsksFirstAndRemovesTheFileOnYes()
	{
		WriteLevels("a", "b");
		Start(false);
		Run("point " + Panel("a"), "click " + Panel("a") + "/ButtonDelete");
		Assert.Equal(new Vector2(440, 460), ((RectTransform)Find("Canvas/PopupDeleteConfirm").transform).anchoredPosition);
		Run("point " + Panel("b"));
		Assert.Equal("", TextOf("Canvas/TextTooltip"));
		Run("click " + Panel("b"), "frames 1");
		Assert.Equal("Select Level", TextOf("Canvas/TextTitle"));

		Run("click Canvas/PopupDeleteConfirm/ButtonNo");
		Assert.Equal(-720, ((RectTransform)Find("Canvas/PopupDeleteConfirm").transform).anchoredPosition.y);
		Assert.True(File.Exists(LevelFile("a")));
		Run("point " + Panel("a"), "click " + Panel("a") + "/ButtonDelete", "click Canvas/PopupDeleteConfirm/ButtonYes", "frames 1");
		Assert.False(File.Exists(LevelFile("a")));
		Assert.Equal(new[] { "b" }, SelectorUI.levelList.Select(l => l.levelName));
		Assert.Null(Find("panel_a"));
	}
}
