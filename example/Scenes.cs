// The scene builders: each makes the objects that the scene file would hold and wires the scripts' fields,
// the buttons and the change events, as the Unity editor would. Prefabs are blank objects under an inactive root.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds every object and reference the three scenes need, with helpers that give each kind of
/// object the components its scripts rely on.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These names must match the strings later passed to SceneManager.LoadScene, as in
	/// Program.Start and GameUI.BackToLevelSelect.
	/// </summary>
	public static void Register()
	{
		Player.RegisterScene("LevelSelect", LevelSelect);
		Player.RegisterScene("LevelEditor", LevelEditor);
		Player.RegisterScene("LevelPlayer", LevelPlayer);
	}

	/// <summary>
	/// SetParent with false keeps the new object's local values, so a child starts at its parent's
	/// origin rather than at the world origin.
	/// </summary>
	static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	/// <summary>
	/// Every UI element gets a RectTransform and a CanvasRenderer before T, which is why the cast
	/// below holds. x and y become its anchoredPosition, so a title Label made at 640, 680 sits at
	/// (640, 680).
	/// </summary>
	static T UI<T>(string name, Transform parent, float x, float y) where T : Component
	{
		T c = Obj(name, parent, typeof(RectTransform), typeof(CanvasRenderer)).AddComponent<T>();
		((RectTransform)c.transform).anchoredPosition = new Vector2(x, y);
		return c;
	}

	static Text Label(string name, Transform parent, float x, float y, string text = "")
	{
		Text t = UI<Text>(name, parent, x, y);
		t.text = text;
		return t;
	}

	/// <summary>
	/// The button gets an Image to show and its click action in one step.
	/// </summary>
	static Button Button(string name, Transform parent, float x, float y, UnityAction onClick)
	{
		Button b = UI<Button>(name, parent, x, y);
		b.gameObject.AddComponent<Image>();
		b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>
	/// A null listener is allowed: ButtonColorPicker is built with none because EditorUI.Awake adds
	/// its own.
	/// </summary>
	static ToggleButton Toggle(string name, Transform parent, float x, float y, UnityAction<bool> onToggle)
	{
		ToggleButton b = UI<ToggleButton>(name, parent, x, y);
		b.gameObject.AddComponent<Image>();
		if (onToggle != null) b.onToggle.AddListener(onToggle);
		return b;
	}

	static Camera MainCamera(Vector3 position, Vector3 lookAt)
	{
		Camera camera = Obj("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
		// The MainCamera tag is what Camera.main looks for, and Commands.Point and EditorUI use
		// Camera.main for screen positions.
		camera.tag = "MainCamera";
		camera.transform.position = position;
		camera.transform.LookAt(lookAt);
		return camera;
	}

	/// <summary>
	/// An EventSystem comes with each canvas, so pointer events and EventSystem.current exist for
	/// the UI, as EditorUI.IsMouseOverGui needs.
	/// </summary>
	static Transform Canvas()
	{
		Obj("EventSystem", null, typeof(EventSystem));
		return Obj("Canvas", null, typeof(RectTransform)).transform;
	}

	/// <summary>
	/// Objects under this inactive root are inactive in the hierarchy, so Dump skips them and they
	/// serve only as templates.
	/// </summary>
	static Transform Prefabs()
	{
		GameObject root = Obj("Prefabs", null);
		root.SetActive(false);
		return root.transform;
	}

	/// <summary>
	/// All color sliders sit at x 1180. The start value is set before the listener is added, so
	/// that first value never reaches onChange.
	/// </summary>
	static Slider ColorSlider(string name, Transform parent, float y, float value, UnityAction<float> onChange)
	{
		Slider s = UI<Slider>(name, parent, 1180, y);
		s.value = value;
		s.onValueChanged.AddListener(onChange);
		return s;
	}

	/// <summary>
	/// Builds a spinner whose Label child shows the value and whose Up and Down buttons, 40 units
	/// right and left, step it by 1 within min to max. onChange runs after each accepted step.
	/// </summary>
	static NumericUpDown Number(string name, Transform parent, float y, int value, int min, int max, UnityAction onChange)
	{
		NumericUpDown n = Obj(name, parent, typeof(RectTransform)).AddComponent<NumericUpDown>();
		((RectTransform)n.transform).anchoredPosition = new Vector2(1180, y);
		n.value = value;
		n.minValue = min;
		n.maxValue = max;
		n.label = Label("Label", n.transform, 0, 0);
		Button("ButtonUp", n.transform, 40, 0, () => n.Add(1));
		Button("ButtonDown", n.transform, -40, 0, () => n.Add(-1));
		n.onValueChanged.AddListener(onChange);
		return n;
	}

	/// <summary>
	/// The editor and the player share this builder; only the tile color differs, mid gray in the
	/// editor and white in play.
	/// </summary>
	static LevelMatrix Level(Color tileColor)
	{
		LevelMatrix level = Obj("LevelMatrix", null).AddComponent<LevelMatrix>();
		level.tileMaterial = new Material("Tile");
		level.typeBlockMaterial = new Material("TypeBlock");
		level.transparentMaterial = new Material("Transparent");
		level.portalMaterial = new Material("Portal");
		level.tileColor = tileColor;
		// 'Default' is the built-in layer 0.
		level.hitBoxLayer = LayerMask.NameToLayer("Default");
		return level;
	}

	static Labeler Labels(Transform canvas, Camera camera)
	{
		Labeler labeler = Obj("Labels", canvas, typeof(RectTransform)).AddComponent<Labeler>();
		labeler.parentUI = canvas.gameObject;
		labeler.mainCamera = camera;
		return labeler;
	}

	/// <summary>
	/// Level select: SelectorUI is added next to the ThumbSpawner, and its Start passes the loaded
	/// levels to this spawner, which relies on the fields set below.
	/// </summary>
	static void LevelSelect()
	{
		MainCamera(new Vector3(0, 0, -10), Vector3.zero);
		Transform canvas = Canvas();
		Transform prefabs = Prefabs();
		ThumbSpawner spawner = Obj("ThumbSpawner", null).AddComponent<ThumbSpawner>();
		spawner.gameObject.AddComponent<SelectorUI>().thumbSpawner = spawner;
		spawner.panelSpawnPoint = Obj("Panels", canvas, typeof(RectTransform));
		spawner.cameraSpawnPoint = Obj("ThumbCameras", null);
		spawner.cameraSpawnPoint.transform.position = new Vector3(0, -5000, 0);
		spawner.textTitle = Label("TextTitle", canvas, 640, 680);
		spawner.textHoverTooltip = Label("TextTooltip", canvas, 640, 40);
		spawner.textPageIndex = Label("TextPageIndex", canvas, 640, 80);
		spawner.buttonPrev = Button("ButtonPrev", canvas, 80, 360, () => spawner.NextPage(-1)).gameObject;
		spawner.buttonNext = Button("ButtonNext", canvas, 1200, 360, () => spawner.NextPage(1)).gameObject;
		spawner.buttonPrev.GetComponent<Button>().interactable = spawner.buttonNext.GetComponent<Button>().interactable = false;
		GameObject popup = Obj("PopupDeleteConfirm", canvas, typeof(RectTransform));
		((RectTransform)popup.transform).sizeDelta = new Vector2(400, 200);
		((RectTransform)popup.transform).anchoredPosition = new Vector2(0, -Screen.height);
		Label("Text", popup.transform, 0, 40, "Delete this level?");
		Button("ButtonYes", popup.transform, -80, -40, spawner.DeleteLevel);
		Button("ButtonNo", popup.transform, 80, -40, spawner.ClosePopup);
		spawner.popupDeleteConfirm = popup;
		// The thumbnail camera, panel, page and delete button templates are all made under the
		// inactive prefabs root.
		spawner.cameraPrefab = Obj("ThumbCamera", prefabs, typeof(Camera));
		HoverHighlight highlight = Obj("TexturePanel", prefabs, typeof(RectTransform), typeof(RawImage)).AddComponent<HoverHighlight>();
		highlight.normalColor = Color.white;
		highlight.hoverColor = Color.gray;
		highlight.pressedColor = Color.black;
		spawner.texturePanelPrefab = highlight.gameObject;
		spawner.pagePrefab = Obj("Page", prefabs, typeof(RectTransform));
		spawner.deleteButtonPrefab = Obj("DeleteButton", prefabs, typeof(Image), typeof(Button));
		spawner.tileMaterial = new Material("Tile");
		spawner.nameTextFont = new Font();
		spawner.addLevelTexture = new Texture();
		spawner.thumbBackground = Color.black;
		spawner.thumbFrameColor = spawner.namePanelColor = Color.gray;
		spawner.nameTextColor = Color.white;
		spawner.colorAddLevel = Color.green;
		spawner.textColorSelect = Color.white;
		spawner.textColorEdit = Color.yellow;
	}

	static void LevelEditor()
	{
		// Editor: the camera sits at (0, 12, -12) looking at the origin, and its controller gets
		// the level as its target.
		Camera camera = MainCamera(new Vector3(0, 12, -12), Vector3.zero);
		CameraController cameraController = camera.gameObject.AddComponent<CameraController>();
		Transform canvas = Canvas();
		Transform prefabs = Prefabs();
		EditorUI ui = Obj("EditorUI", null).AddComponent<EditorUI>();
		EditorController editor = Obj("EditorController", null).AddComponent<EditorController>();
		LevelMatrix level = Level(new Color(0.5f, 0.5f, 0.5f));
		Labeler labeler = Labels(canvas, camera);
		cameraController.targetObject = level.transform;
		cameraController.editorUI = ui;

		EditingGrid baseGrid = Obj("BaseGrid", null).AddComponent<EditingGrid>();
		EditingGrid grid = Obj("EditingGrid", null).AddComponent<EditingGrid>();
		// Both grids get the same 10 by 10 cells of size 1, their own materials and a Container
		// child; only the editing grid is then linked to the editor, UI and level.
		foreach (EditingGrid g in new[] { baseGrid, grid })
		{
			g.gridWidth = g.gridHeight = 10;
			g.cellSize = 1;
			g.planeNormalMaterial = new Material("PlaneNormal");
			g.planeHoverMaterial = new Material("PlaneHover");
			g.holoMaterial = new Material("Holo");
			g.lineMaterial = new Material("Line");
			g.container = Obj("Container", g.transform);
		}
		grid.impactPlanes = true;
		grid.editorObject = editor;
		grid.editorUI = ui;
		grid.levelMatrix = level;
		// 'LayerPlane' is not one of LayerMask's built-in names, so NameToLayer gives it the next
		// free layer, 8 if no other new name came first, making this mask 1 << 8 = 256.
		grid.mouseRaycastMask = LayerMask.GetMask("LayerPlane");
		grid.blockHitMask = LayerMask.GetMask("Default");
		grid.selectionHoloContainer = Obj("Container", grid.transform);
		// The selection box template stays inactive under prefabs, with its end set to (1, 1, 1).
		SelectionBox box = Obj("SelectionBox", prefabs, typeof(MeshRenderer)).AddComponent<SelectionBox>();
		box.lineMaterial = new Material("Line");
		box.endPosition = Vector3.one;
		grid.selectionBoxModel = box.gameObject;

		ItemSpawner items = Obj("ItemSpawner", null).AddComponent<ItemSpawner>();
		items.transform.position = new Vector3(-20, 0, 0);
		items.controller = editor;
		items.displayMaterial = new Material("Display");
		items.redColor = Robot.redColor;
		items.blueColor = Robot.blueColor;

		editor.editorUI = ui;
		editor.baseGrid = baseGrid;
		editor.editingGrid = grid;
		editor.worldCameraObject = cameraController;
		editor.itemSpawner = items;
		editor.levelMatrix = level;
		editor.tilePreviewBlock = Obj("TilePreview", null, typeof(TilePreview));
		editor.worldRenderTexture = new RenderTexture(1280, 720, 24);
		editor.levelNameLabel = Label("LevelName", canvas, 640, 690);
		// Each slider's lambda drops the new value and passes only its channel: 0 red, 1 green, 2
		// blue. All three start at 0.5.
		editor.redSlider = ColorSlider("SliderRed", canvas, 600, 0.5f, v => editor.OnColorSliderChange(0));
		editor.greenSlider = ColorSlider("SliderGreen", canvas, 570, 0.5f, v => editor.OnColorSliderChange(1));
		editor.blueSlider = ColorSlider("SliderBlue", canvas, 540, 0.5f, v => editor.OnColorSliderChange(2));
		// Ranges: tile count 0 to 99, edit height 0 to 10, map width and height 2 to 30 starting
		// at 10. Both size spinners call UpdateGridSize.
		editor.numberTileCount = Number("NumberTileCount", canvas, 480, 0, 0, 99, editor.OnTileCountChange);
		editor.numberEditHeight = Number("NumberEditHeight", canvas, 440, 0, 0, 10, editor.UpdateEditingGridHeight);
		editor.numberMapWidth = Number("NumberMapWidth", canvas, 400, 10, 2, 30, editor.UpdateGridSize);
		editor.numberMapHeight = Number("NumberMapHeight", canvas, 360, 10, 2, 30, editor.UpdateGridSize);

		// The level, editor and UI hold references to one another, so all three exist before any
		// of them is wired.
		level.editorController = editor;
		level.editLayer = grid;
		level.editorUI = ui;

		ui.editorController = editor;
		ui.editingGrid = grid;
		ui.levelMatrix = level;
		ui.itemSpawner = items;
		ui.labeler = labeler;
		ui.connectorParent = Obj("Connectors", canvas, typeof(RectTransform));
		// The level name field is the InputField that EditorUI.SaveLevel reads.
		ui.inputLevelName = UI<InputField>("InputLevelName", canvas, 640, 650);
		ui.textType = Label("TextType", canvas, 100, 560, "Red");
		ui.textPortalMode = Label("TextPortalMode", canvas, 100, 520, "Inlet");
		ui.buttonColorPicker = Toggle("ButtonColorPicker", canvas, 1180, 630, null);
		Button("ButtonSave", canvas, 760, 650, ui.SaveLevel);
		Button("ButtonCopyColor", canvas, 1180, 510, editor.CopyColor);
		// Tool ids follow this order, 0 to 7, and reach TileDatabase through SelectTile. The
		// buttons step down 40 from y 680, so the last sits at 400 and the eraser continues at
		// 360.
		string[] tools = { "Basic cube", "Fillet cube", "Edge cube", "Half slab", "Half edge slab", "Spawn point", "Exit", "Portal" };
		for (int i = 0; i < tools.Length; i++)
		{
			// A fresh copy each pass: capturing i itself would leave every lambda with its final
			// value, 8.
			int id = i;
			Tip(Button("ButtonTile" + i, canvas, 40, 680 - 40 * i, () => ui.SelectTile(id)), tools[i]);
		}
		Tip(Button("ButtonEraser", canvas, 40, 360, ui.SelectEraser), "Eraser");
		Tip(Button("ButtonType", canvas, 40, 320, ui.ToggleType), "Robot type");
		Tip(Button("ButtonArea", canvas, 40, 280, ui.ToggleAreaMode), "Fill an area");
		Tip(Button("ButtonPortalMode", canvas, 40, 240, ui.TogglePortalMode), "Inlet or outlet");
		Tip(Button("ButtonPortalEdit", canvas, 40, 200, ui.TogglePortalEditMode), "Connect portals");
	}

	static void Tip(Button button, string text)
	{
		Tooltip tip = button.gameObject.AddComponent<Tooltip>();
		tip.text = text;
		// All tooltips share a delay of 30.
		tip.delay = 30;
	}

	static void LevelPlayer()
	{
		// Player: the same camera pose as the editor, plus a WavingEffect on the camera.
		Camera camera = MainCamera(new Vector3(0, 12, -12), Vector3.zero);
		camera.gameObject.AddComponent<WavingEffect>();
		Transform canvas = Canvas();
		Transform prefabs = Prefabs();
		GameController game = Obj("GameController", null).AddComponent<GameController>();
		GameUI ui = Obj("GameUI", null).AddComponent<GameUI>();
		LevelMatrix level = Level(Color.white);
		GameObject voidBox = Obj("Void", null, typeof(BoxCollider));
		// A 1000 by 1 by 1000 box 30 below the origin, on the built-in Ignore Raycast layer, 2, so
		// tileLayerMask, which holds only Default, leaves it out.
		voidBox.layer = LayerMask.NameToLayer("Ignore Raycast");
		voidBox.transform.position = new Vector3(0, -30, 0);
		voidBox.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);

		game.levelMatrix = level;
		game.gameUI = ui;
		game.tileLayerMask = LayerMask.GetMask("Default");
		// The tile and robot templates are plain objects under the inactive prefabs root.
		game.tilePrefab = Obj("HoverTile", prefabs);
		game.robotPrefab = Obj("Robot", prefabs);
		game.robotSpawner = Obj("RobotSpawner", null);
		game.robotMaterial = new Material("Robot");
		game.labeler = Labels(canvas, camera);
		game.useRevindEffect = true;
		// The overlay starts as fully transparent white; FlashOverlay.FlashOnce makes it opaque
		// and its Update fades it.
		FlashOverlay flash = UI<FlashOverlay>("FlashOverlay", canvas, 0, 0);
		flash.image = flash.gameObject.AddComponent<Image>();
		flash.image.color = new Color(1, 1, 1, 0);
		game.flashOverlay = flash;

		ui.gameController = game;
		ui.textTitle = Label("TextTitle", canvas, 640, 680);
		ui.textTileCount = Label("TextTileCount", canvas, 1200, 680);
		ui.tileDisplayObject = Obj("PlacedTile", prefabs);
		ui.displayItemMaterial = new Material("Display");
		Button("ButtonReset", canvas, 40, 680, ui.ResetButton);
		Toggle("ButtonRewind", canvas, 40, 640, ui.OnRewindToggle);
		Toggle("ButtonFastForward", canvas, 40, 600, ui.OnFastForwardToggle);
		// GameUI.Start moves this popup off screen and hides the menu, so neither shows when play
		// begins.
		ui.popupLevelComplete = Obj("PopupLevelComplete", canvas, typeof(RectTransform));
		Label("Text", ui.popupLevelComplete.transform, 0, 40, "Level complete!");
		Button("ButtonNextLevel", ui.popupLevelComplete.transform, 0, -40, game.LoadNextLevel);
		ui.escMenu = Obj("EscMenu", canvas, typeof(RectTransform));
		Button("ButtonLevelSelect", ui.escMenu.transform, 0, 0, ui.BackToLevelSelect);
	}
}
