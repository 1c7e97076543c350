/*
 * Connects the editor's UI controls to the level data and the two grids. Numeric fields and
 * sliders drive the edit height, map size, tile count and tile colour. OnClick sends grid clicks
 * either to single-block placement or to EditingGrid's area selection. Awake starts from a
 * preserved level when an object named "LevelPreserver" exists, and otherwise from a blank level
 * sized to the editing grid.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EditorController : MonoBehaviour
{
	public EditorUI editorUI;
	public EditingGrid baseGrid;
	public EditingGrid editingGrid;
	public CameraController worldCameraObject;
	public Slider redSlider;
	public Slider greenSlider;
	public Slider blueSlider;
	public NumericUpDown numberTileCount;
	public NumericUpDown numberEditHeight;
	public NumericUpDown numberMapWidth;
	public NumericUpDown numberMapHeight;
	public ItemSpawner itemSpawner;
	public LevelMatrix levelMatrix;
	public Text levelNameLabel;
	public GameObject tilePreviewBlock;
	public RenderTexture worldRenderTexture;
	[NonSerialized]
	public int editGridHeight;
	[NonSerialized]
	public Color gameTileColor;

	private void Awake()
	{
		if (!GameObject.Find("LevelPreserver"))
		{
			levelMatrix.Initialize(editingGrid.gridWidth, editingGrid.gridHeight);
		}
		else
		{
			levelMatrix.CloneFrom(GameObject.Find("LevelPreserver").GetComponent<LevelPreserver>().preservedLevel, true);
		}
		ItemSpawner.ApplyMaterialOn(tilePreviewBlock, itemSpawner.displayMaterial, Robot.redColor);
		CopyColor();
	}

	public void UpdateEditingGridHeight()
	{
		var height = numberEditHeight.Value;
		// The grid moves by the difference from the previous height, so repeated calls do not
		// accumulate drift.
		editingGrid.transform.position += Vector3.up * (height - editGridHeight);
		editGridHeight = height;
		// The base grid fades as the edit plane rises: height 1 gives alpha 1, 2 gives 0.5 and 4
		// gives 0.25. At height 0 it is hidden.
		var alpha = (height != 0) ? Mathf.Min(1f / height, 1f) : 0f;
		baseGrid.UpdateLineColor(new Color(0.1f, 0.1f, 0.1f, alpha));
		worldCameraObject.SetHeight(height);
	}

	public void UpdateGridSize()
	{
		var width = numberMapWidth.Value;
		var height = numberMapHeight.Value;
		editingGrid.SetSize(width, height, true);
		baseGrid.SetSize(width, height, false);
		levelMatrix.UpdateSize(width, height);
	}

	public void AddEditorGridHeight(int amount)
	{
		// A step that would leave the field's range is dropped, but the grid, colours and camera
		// are still refreshed.
		if (numberEditHeight.Value + amount >= numberEditHeight.minValue && numberEditHeight.Value + amount <= numberEditHeight.maxValue)
		{
			numberEditHeight.Value += amount;
		}
		UpdateEditingGridHeight();
	}

	public void OnColorSliderChange(int slider)
	{
		var red = redSlider.value;
		var green = greenSlider.value;
		var blue = blueSlider.value;
		var sliderValue = (slider == 0) ? red : ((slider == 1) ? green : blue);
		// With shift held, the moved slider sets a grey; for example, slider 1 at 0.4 gives
		// (0.4,0.4,0.4), which is then written back to all three bars.
		levelMatrix.tileColor = Input.GetKey("left shift") ? new Color(sliderValue, sliderValue, sliderValue) : new Color(red, green, blue);
		if (Input.GetKey("left shift"))
		{
			editorUI.SetColorBars(levelMatrix.tileColor);
		}
		itemSpawner.UpdateTileColor(levelMatrix.tileColor);
	}

	public void OnTileCountChange()
	{
		levelMatrix.tileCount = numberTileCount.value;
		levelMatrix.unsavedModifications = true;
	}

	public void OnClick(Vector3 pos)
	{
		if (editingGrid.selectionStage == -1)
		{
			levelMatrix.SetBlock(pos, levelMatrix.tileColor, editingGrid.selectedTilePrefab, editingGrid.rotation, editorUI.currentType, "null");
			return;
		}
		editingGrid.OnSelectionClick();
	}

	public void UpdateGuiOnLevelLoad()
	{
		// The map depth is read from levelSize.z.
		numberMapWidth.Value = (int)levelMatrix.levelSize.x;
		numberMapHeight.Value = (int)levelMatrix.levelSize.z;
		UpdateGridSize();
		numberTileCount.Value = levelMatrix.tileCount;
		editorUI.SetColorBars(levelMatrix.tileColor);
		levelNameLabel.text = levelMatrix.levelName;
	}

	public void CopyColor()
	{
		ItemSpawner.ApplyMaterialOn(tilePreviewBlock, itemSpawner.displayMaterial, levelMatrix.tileColor);
		gameTileColor = levelMatrix.tileColor;
	}
}
