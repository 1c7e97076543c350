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
		var num = numberEditHeight.Value;
		editingGrid.transform.position += Vector3.up * (num - editGridHeight);
		editGridHeight = num;
		var f = (num != 0) ? Mathf.Min(1f / num, 1f) : 0f;
		baseGrid.UpdateLineColor(new Color(0.1f, 0.1f, 0.1f, f));
		worldCameraObject.SetHeight(num);
	}

	public void UpdateGridSize()
	{
		var value = numberMapWidth.Value;
		var value2 = numberMapHeight.Value;
		editingGrid.SetSize(value, value2, true);
		baseGrid.SetSize(value, value2, false);
		levelMatrix.UpdateSize(value, value2);
	}

	public void AddEditorGridHeight(int amount)
	{
		if (numberEditHeight.Value + amount >= numberEditHeight.minValue && numberEditHeight.Value + amount <= numberEditHeight.maxValue)
		{
			numberEditHeight.Value += amount;
		}
		UpdateEditingGridHeight();
	}

	public void OnColorSliderChange(int slider)
	{
		var value = redSlider.value;
		var value2 = greenSlider.value;
		var value3 = blueSlider.value;
		var num = (slider == 0) ? value : ((slider == 1) ? value2 : value3);
		levelMatrix.tileColor = Input.GetKey("left shift") ? new Color(num, num, num) : new Color(value, value2, value3);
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
		var rotation = editingGrid.rotation;
		if (editingGrid.selectionStage == -1)
		{
			levelMatrix.SetBlock(pos, levelMatrix.tileColor, editingGrid.selectedTilePrefab, rotation, editorUI.currentType, "null");
			return;
		}
		editingGrid.OnSelectionClick();
	}

	public void UpdateGuiOnLevelLoad()
	{
		var num = (int)levelMatrix.levelSize.x;
		var num2 = (int)levelMatrix.levelSize.z;
		numberMapWidth.Value = num;
		numberMapHeight.Value = num2;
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
