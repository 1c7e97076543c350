/*
 * Editor-scene controls: the scene's buttons and toggles call the public methods here to pick a
 * tile or the eraser, switch robot type, area fill, color picker and portal modes, and save. Each
 * Update refreshes the level's warning icons and tracks a left-button drag between portal
 * connectors, which exist only while portal edit mode is on. Dropping from an inlet onto an outlet
 * links the two and marks the level unsaved. The grid, level, item spawner and labeler are reached
 * through fields the scene sets.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EditorUI : MonoBehaviour, IUserInterface {

	public EditorController editorController;
	public EditingGrid editingGrid;
	public LevelMatrix levelMatrix;
	public ItemSpawner itemSpawner;
	public Labeler labeler;
	public ToggleButton buttonColorPicker;
	public InputField inputLevelName;
	public Text textType;
	public Text textPortalMode;
	public GameObject connectorParent;

	[System.NonSerialized]
	public bool portalEditMode;
	[System.NonSerialized]
	public bool mouseDownOnUI;
	[System.NonSerialized]
	public TileDatabase.BlockTypes currentType = TileDatabase.BlockTypes.RED;

	private List<int> labelIDs = new List<int> ();
	private List<GameObject> connectors = new List<GameObject> ();
	private PortalBlock pressedPortal;
	private PortalBlock hoveredPortal;

	/// <summary>
	/// Both steps read fields set by the scene: editorController with its worldCameraObject, and
	/// buttonColorPicker.
	/// </summary>
	void Awake() {
		editorController.worldCameraObject.userInterface = this;
		buttonColorPicker.onToggle.AddListener (OnColorPickerToggle);
	}

	void Update() {
		levelMatrix.UpdateWarningIcons ();
		if (Input.GetMouseButtonDown (0)) {
			// Whether the press began over the UI is kept until the release clears it.
			mouseDownOnUI = IsMouseOverGui ();
		}
		if (Input.GetMouseButtonUp (0)) {
			// A link needs both ends and runs only from inlet to outlet; a drop anywhere else just
			// ends the drag.
			if (pressedPortal != null && hoveredPortal != null
				&& pressedPortal.mode == PortalBlock.PortalMode.INLET && hoveredPortal.mode == PortalBlock.PortalMode.OUTLET) {
				pressedPortal.destinationBlock = hoveredPortal;
				levelMatrix.unsavedModifications = true;
			}
			pressedPortal = null;
			mouseDownOnUI = false;
		}
	}

	public bool IsMouseOverGui() {
		return EventSystem.current.IsPointerOverGameObject ();
	}

	public void SetColorBars(Color c) {
		editorController.redSlider.value = c.r;
		editorController.greenSlider.value = c.g;
		editorController.blueSlider.value = c.b;
	}

	public Color GetTypeColor() {
		return currentType == TileDatabase.BlockTypes.RED ? Robot.redColor : Robot.blueColor;
	}

	public void AddLabel(GameObject portal) {
		int id = labeler.CreateLabel ();
		labeler.UpdateLabel (id, "!", portal.transform.position);
		labelIDs.Add (id);
	}

	public void RemoveLabels() {
		labelIDs.Sort ();
		for (int i = labelIDs.Count - 1; i >= 0; --i) {
			labeler.RemoveLabel (labelIDs[i]);
		}
		labelIDs.Clear ();
	}

	public void OnPortalConnectorMouseDown(PortalBlock p) {
		pressedPortal = p;
	}

	public void OnPortalConnectorMouseEnter(PortalBlock p) {
		hoveredPortal = p;
	}

	/// <summary>
	/// Only the connector still hovered can clear the hover, so a late exit from the previous one
	/// can't wipe a newer enter.
	/// </summary>
	public void OnPortalConnectorMouseExit(PortalBlock p) {
		if (hoveredPortal == p) {
			hoveredPortal = null;
		}
	}

	/// <summary>
	/// Picking a tile leaves eraser mode and picking the eraser clears the tile, so only one of the
	/// two is active at a time.
	/// </summary>
	public void SelectTile(int id) {
		editingGrid.selectedTilePrefab = TileDatabase.GetInstance ().GetPrefabDataById (id);
		editingGrid.clearBlockMode = false;
	}

	public void SelectEraser() {
		editingGrid.selectedTilePrefab = null;
		editingGrid.clearBlockMode = true;
	}

	public void ToggleType() {
		currentType = currentType == TileDatabase.BlockTypes.RED ? TileDatabase.BlockTypes.BLUE : TileDatabase.BlockTypes.RED;
		itemSpawner.UpdateTypeColor (currentType);
		textType.text = currentType == TileDatabase.BlockTypes.RED ? "Red" : "Blue";
	}

	public void ToggleAreaMode() {
		// A selectionStage of -1 means area mode is off; toggling it on starts at stage 0.
		editingGrid.selectionStage = editingGrid.selectionStage == -1 ? 0 : -1;
	}

	public void OnColorPickerToggle(bool state) {
		editingGrid.colorPickerMode = state;
	}

	public void TogglePortalMode() {
		levelMatrix.portalMode = levelMatrix.portalMode == PortalBlock.PortalMode.INLET ? PortalBlock.PortalMode.OUTLET : PortalBlock.PortalMode.INLET;
		textPortalMode.text = levelMatrix.portalMode == PortalBlock.PortalMode.INLET ? "Inlet" : "Outlet";
	}

	public void TogglePortalEditMode() {
		portalEditMode = !portalEditMode;
		// Entering portal edit mode swaps the warning labels for one 30 by 30 connector per portal
		// tile. Leaving destroys the connectors, ends any drag and brings the warnings back.
		if (portalEditMode) {
			RemoveLabels ();
			foreach (TileData tile in levelMatrix.tileDataList) {
				if (tile.blockId == TileDatabase.portalBlock.tileId) {
					PortalBlock portal = tile.gameObject.GetComponent<PortalBlock> ();
					GameObject connector = new GameObject ("Connector" + portal.portalID, typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
					connector.transform.SetParent (connectorParent.transform);
					connector.AddComponent<PortalConnectorHighlight> ().SetEditorUI (this).SetPortal (portal);
					RectTransform rect = connector.GetComponent<RectTransform> ();
					// Anchors at (0, 0) put the rect's origin at the canvas's bottom-left corner,
					// so the WorldToScreenPoint position lines up. It is worked out once and
					// doesn't follow later camera moves.
					rect.anchorMin = rect.anchorMax = Vector2.zero;
					rect.anchoredPosition = Camera.main.WorldToScreenPoint (portal.transform.position);
					rect.sizeDelta = new Vector2 (30, 30);
					connectors.Add (connector);
				}
			}
		} else {
			foreach (GameObject connector in connectors) {
				Destroy (connector);
			}
			connectors.Clear ();
			pressedPortal = hoveredPortal = null;
			levelMatrix.UpdateWarningIcons ();
		}
	}

	/// <summary>
	/// A level already saved keeps its file; otherwise the path is the typed name plus .lvl in
	/// persistentDataPath/Levels, so 'Bridge' gives Levels/Bridge.lvl. An empty name keeps the
	/// current levelName and gives '.lvl'. The returned path is stored, and the label updated, only
	/// when the level has a name.
	/// </summary>
	public void SaveLevel() {
		string path = levelMatrix.fileName;
		if (path == null) {
			string name = inputLevelName.text;
			string folder = Path.Combine (Application.persistentDataPath, "Levels");
			if (!string.IsNullOrEmpty (name)) {
				levelMatrix.levelName = name;
			}
			path = Path.Combine (folder, name + ".lvl");
		}
		string saved = levelMatrix.SaveLevel (path);
		if (levelMatrix.levelName != null) {
			levelMatrix.fileName = saved;
			editorController.levelNameLabel.text = levelMatrix.levelName;
			Debug.Log ("Saved " + path);
		}
	}
}
