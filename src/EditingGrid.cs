using System;
using System.Collections.Generic;
using UnityEngine;

public class EditingGrid : MonoBehaviour
{
	public bool impactPlanes;
	public int gridWidth;
	public int gridHeight;
	public float cellSize;
	public float lineWidth = 0.05f;
	public bool useSmoothEdges = true;
	public Color mainColor = Color.cyan;
	public Color fadeColor = new Color(0f, 0f, 0f, 0f);
	public Material planeNormalMaterial;
	public Material planeHoverMaterial;
	public Material holoMaterial;
	public Material lineMaterial;
	public EditorController editorObject;
	public EditorUI editorUI;
	public GameObject selectionBoxModel;
	public LevelMatrix levelMatrix;
	public LayerMask mouseRaycastMask;
	public LayerMask blockHitMask;
	public GameObject container;
	public GameObject selectionHoloContainer;

	[NonSerialized]
	public PrefabData selectedTilePrefab;
	[NonSerialized]
	public bool clearBlockMode = true;
	[NonSerialized]
	public int selectionStage = -1;
	[NonSerialized]
	public int rotation;
	[NonSerialized]
	public bool colorPickerMode;

	private GameObject selectedTile;
	private Vector3 selectionStartPos = new Vector3(-1f, -1f, -1f);
	private Vector3 selectionEndPos = new Vector3(-1f, -1f, -1f);
	private Vector3 lastSelectionEndPos = Vector3.zero;
	private Vector2 hoverPoint = new Vector2(-1f, -1f);

	private void Start()
	{
		if (Application.isPlaying)
		{
			DrawGrid(impactPlanes);
		}
	}

	private void OnDrawGizmos()
	{
		var vector = transform.position + new Vector3(-gridWidth / 2, 0f, -gridHeight / 2);
		for (var i = 0; i < gridWidth + 1; i++)
		{
			Gizmos.DrawLine(new Vector3(i * cellSize, 0f, 0f) + vector, new Vector3(i * cellSize, 0f, gridHeight * cellSize) + vector);
		}
		for (var j = 0; j < gridHeight + 1; j++)
		{
			Gizmos.DrawLine(new Vector3(0f, 0f, j * cellSize) + vector, new Vector3(gridWidth * cellSize, 0f, j * cellSize) + vector);
		}
	}

	private void Update()
	{
		if (colorPickerMode && Input.GetMouseButtonDown(0))
		{
			var hitInfo = new RaycastHit();
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hitInfo, 1000f, blockHitMask))
			{
				if (hitInfo.collider.name.StartsWith("("))
				{
					var vector = default(Vector3).FromString(hitInfo.collider.name.Substring(1, hitInfo.collider.name.Length - 2), ',');
					var color = levelMatrix.GetTileAt(vector).color;
					editorUI.SetColorBars(color);
					colorPickerMode = false;
					editorUI.buttonColorPicker.OnToggle();
				}
			}
		}
		else if (editorUI != null && !editorUI.portalEditMode && !editorUI.buttonColorPicker.toggled)
		{
			UpdateRaycast();
			UpdateHoverPlane();
			UpdateSelectedTile();
			UpdateSelectionBox();
			if (Input.GetMouseButtonDown(0) && hoverPoint.x != -1f && hoverPoint.y != -1f && !editorUI.mouseDownOnUI)
			{
				editorObject.OnClick(new Vector3(hoverPoint.x, editorObject.editGridHeight, hoverPoint.y));
			}
		}
		if (editorObject != null && Input.GetKey("left shift"))
		{
			if (Input.GetAxisRaw("Mouse ScrollWheel") > 0f)
			{
				editorObject.AddEditorGridHeight(1);
			}
			if (Input.GetAxisRaw("Mouse ScrollWheel") < 0f)
			{
				editorObject.AddEditorGridHeight(-1);
			}
		}
		if (Input.GetKeyDown("r") && !colorPickerMode)
		{
			rotation++;
		}
	}

	private void DrawGrid(bool planes)
	{
		var vector = new Vector3(gridWidth / 2, 0f, gridHeight / 2) * -0.5f;
		ClearChildren();
		for (var i = 0; i < gridWidth + 1; i++)
		{
			AddLine(new Vector3(i * cellSize / 2f, 0f, 0f) + vector, new Vector3(i * cellSize / 2f, 0f, gridHeight * cellSize) + vector, mainColor, mainColor, lineWidth, false);
			if (useSmoothEdges)
			{
				AddLine(new Vector3(i * cellSize / 2f, 0f, 0f) + vector, new Vector3(i * cellSize / 2f, 0f, -cellSize) + vector, mainColor, fadeColor, lineWidth, true);
				AddLine(new Vector3(i * cellSize / 2f, 0f, gridHeight * cellSize / 2f) + vector, new Vector3(i * cellSize / 2f, 0f, gridHeight * cellSize / 2f + cellSize) + vector, mainColor, fadeColor, lineWidth, true);
			}
		}
		for (var j = 0; j < gridHeight + 1; j++)
		{
			AddLine(new Vector3(0f, 0f, j * cellSize / 2f) + vector, new Vector3(gridWidth * cellSize, 0f, j * cellSize / 2f) + vector, mainColor, mainColor, lineWidth, false);
			if (useSmoothEdges)
			{
				AddLine(new Vector3(0f, 0f, j * cellSize / 2f) + vector, new Vector3(-cellSize, 0f, j * cellSize / 2f) + vector, mainColor, fadeColor, lineWidth, true);
				AddLine(new Vector3(gridWidth * cellSize / 2f, 0f, j * cellSize / 2f) + vector, new Vector3(gridWidth * cellSize / 2f + cellSize, 0f, j * cellSize / 2f) + vector, mainColor, fadeColor, lineWidth, true);
			}
		}
		if (impactPlanes)
		{
			for (var k = 0; k < gridWidth; k++)
			{
				for (var l = 0; l < gridHeight; l++)
				{
					var gameObject = GameObject.CreatePrimitive(PrimitiveType.Plane);
					gameObject.name = "[" + k + ";" + l + "]";
					gameObject.tag = "ImpactPlane";
					gameObject.transform.SetParent(container.transform);
					gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					gameObject.transform.localPosition = new Vector3(k, 0f, l) + vector * 2f + new Vector3(0.5f, 0f, 0.5f);
					gameObject.GetComponent<MeshRenderer>().material = planeNormalMaterial;
					gameObject.layer = LayerMask.NameToLayer("LayerPlane");
				}
			}
		}
	}

	private void AddLine(Vector3 start, Vector3 end, Color startc, Color endc, float width, bool isFadeLine)
	{
		var gameObject = new GameObject();
		gameObject.name = start.ToString() + "." + end.ToString();
		gameObject.tag = "GridLine" + (isFadeLine ? "1" : string.Empty);
		if (container.transform.Find(gameObject.name))
		{
			DestroyImmediate(gameObject);
			return;
		}
		gameObject.transform.parent = container.transform;
		gameObject.transform.localPosition = start;
		gameObject.AddComponent<LineRenderer>();
		var component = gameObject.GetComponent<LineRenderer>();
		component.sortingOrder = -1;
		component.material = new Material(lineMaterial);
		component.useWorldSpace = false;
		component.SetColors(startc, endc);
		component.SetWidth(width, width);
		component.SetPosition(0, start);
		component.SetPosition(1, end);
	}

	private void ClearChildren()
	{
		var list = new List<GameObject>();
		foreach (Transform transform in container.transform)
		{
			list.Add(transform.gameObject);
		}
		list.ForEach(delegate(GameObject child) { Destroy(child); });
		Destroy(container);
		container = new GameObject();
		container.name = "Container";
		container.transform.SetParent(transform);
		container.transform.localPosition = Vector3.zero;
	}

	private void ClearSelection()
	{
		if (!impactPlanes)
		{
			return;
		}
		var list = new List<GameObject>();
		foreach (Transform transform in selectionHoloContainer.transform)
		{
			list.Add(transform.gameObject);
		}
		list.ForEach(delegate(GameObject child) { Destroy(child); });
		Destroy(selectionHoloContainer);
		selectionHoloContainer = new GameObject();
		selectionHoloContainer.name = "Container";
		selectionHoloContainer.transform.SetParent(transform);
		selectionHoloContainer.transform.localPosition = Vector3.zero;
	}

	public void SetSize(int newWidth, int newHeight, bool updateLevel)
	{
		gridWidth = newWidth;
		gridHeight = newHeight;
		DrawGrid(impactPlanes);
		if (levelMatrix && updateLevel)
		{
			levelMatrix.GetComponent<LevelMatrix>().UpdateSize(newWidth, newHeight);
		}
	}

	public void UpdateLineColor(Color c)
	{
		for (var i = 0; i < container.transform.childCount; i++)
		{
			var child = container.transform.GetChild(i);
			if (child.tag.Equals("GridLine"))
			{
				child.GetComponent<LineRenderer>().SetColors(c, c);
			}
			else if (child.tag.Equals("GridLine1"))
			{
				child.GetComponent<LineRenderer>().SetColors(c, new Color(0f, 0f, 0f, 0f));
			}
		}
	}

	private void UpdateRaycast()
	{
		if (impactPlanes)
		{
			var hitInfo = new RaycastHit();
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hitInfo, 1000f, mouseRaycastMask))
			{
				if (hitInfo.collider.tag.Equals("ImpactPlane") && !editorUI.GetComponent<EditorUI>().IsMouseOverGui())
				{
					var num = int.Parse(hitInfo.collider.name.Substring(1, hitInfo.collider.name.Length - 2).Split(';')[0]);
					var num2 = int.Parse(hitInfo.collider.name.Substring(1, hitInfo.collider.name.Length - 2).Split(';')[1]);
					hoverPoint.x = num;
					hoverPoint.y = num2;
				}
				else
				{
					hoverPoint = new Vector2(-1f, -1f);
				}
			}
			else
			{
				hoverPoint = new Vector2(-1f, -1f);
			}
		}
	}

	private void UpdateHoverPlane()
	{
		if (impactPlanes)
		{
			for (var i = 0; i < container.transform.childCount; i++)
			{
				if (container.transform.GetChild(i).tag.Equals("ImpactPlane"))
				{
					var child = container.transform.GetChild(i);
					var num = int.Parse(child.name.Substring(1, child.name.Length - 2).Split(';')[0]);
					var num2 = int.Parse(child.name.Substring(1, child.name.Length - 2).Split(';')[1]);
					if (num == hoverPoint.x && num2 == hoverPoint.y)
					{
						child.GetComponent<MeshRenderer>().material = planeHoverMaterial;
					}
					else
					{
						child.GetComponent<MeshRenderer>().material = planeNormalMaterial;
					}
				}
			}
		}
	}

	private void UpdateSelectedTile()
	{
		var vector = new Vector3(gridWidth / 2 - 0.5f, -0.5f, gridHeight / 2 - 0.5f);
		if (selectedTilePrefab != null && !clearBlockMode && selectionStage == -1)
		{
			if (hoverPoint.x != -1f && hoverPoint.y != -1f && !editorUI.IsMouseOverGui())
			{
				Destroy(selectedTile);
				selectedTile = Instantiate(selectedTilePrefab.prefab);
				selectedTile.AddComponent<BoxCollider>();
				selectedTile.transform.SetParent(container.transform);
				selectedTile.transform.localPosition = new Vector3(hoverPoint.x, 0f, hoverPoint.y) + selectedTilePrefab.posOverrideWorld - vector;
				var quaternion = Quaternion.AngleAxis(90 * (rotation % 4), Vector3.up) * selectedTilePrefab.rotOverrideWorld;

				Vector3 axis;
				float angle;
				quaternion.ToAngleAxis(out angle, out axis);
				selectedTile.transform.localRotation = Quaternion.identity;
				selectedTile.transform.RotateAround(selectedTile.gameObject.GetComponent<BoxCollider>().bounds.center, axis, angle);
				selectedTile.transform.localScale = Vector3.Scale(new Vector3(1f, 1f, 1f) * 0.51f, selectedTilePrefab.scaleOverrideWorld);
				ItemSpawner.ApplyColorOn(selectedTile, levelMatrix.tileColor);
				ItemSpawner.ApplyMaterialOn(selectedTile, holoMaterial, levelMatrix.tileColor);
				if (selectedTilePrefab.isTypeDepBlock)
				{
					ItemSpawner.ApplyTypeMaterialOn(selectedTile, holoMaterial, editorUI.GetTypeColor());
				}
				return;
			}
			Destroy(selectedTile);
		}
		else if (selectionStage >= 0)
		{
			if (hoverPoint.x != -1f && hoverPoint.y != -1f && !editorUI.IsMouseOverGui())
			{
				Destroy(selectedTile);
				selectedTile = Instantiate(selectionBoxModel);
				selectedTile.transform.SetParent(container.transform);
				selectedTile.transform.localPosition = new Vector3(hoverPoint.x, -0.5f, hoverPoint.y + 0.5f) - vector;
				selectedTile.transform.localScale = new Vector3(1f, 1f, 1f) * 0.5f;
				ItemSpawner.ApplyTypeMaterialOn(selectedTile, holoMaterial, (selectionStage != 0) ? Color.yellow : Color.green);
				return;
			}
			Destroy(selectedTile);
		}
		else
		{
			Destroy(selectedTile);
		}
	}

	private void UpdateSelectionBox()
	{
		if (selectionStage == 1)
		{
			selectionEndPos = new Vector3(hoverPoint.x, editorObject.editGridHeight, hoverPoint.y);
			if (!selectionEndPos.Equals(lastSelectionEndPos))
			{
				var vector = new Vector3(gridWidth / 2 - 0.5f, -0.5f, gridHeight / 2 - 0.5f);
				ClearSelection();
				var vector2 = new Vector3(Mathf.Min(selectionStartPos.x, selectionEndPos.x), Mathf.Min(selectionStartPos.y, selectionEndPos.y), Mathf.Min(selectionStartPos.z, selectionEndPos.z));
				var vector3 = new Vector3(Mathf.Max(selectionStartPos.x, selectionEndPos.x), Mathf.Max(selectionStartPos.y, selectionEndPos.y), Mathf.Max(selectionStartPos.z, selectionEndPos.z));
				if (hoverPoint.x != -1f && hoverPoint.y != -1f && selectedTilePrefab != null)
				{
					for (var i = vector2.x; i <= vector3.x; i++)
					{
						for (var j = vector2.y; j <= vector3.y; j++)
						{
							for (var k = vector2.z; k <= vector3.z; k++)
							{
								var gameObject = Instantiate(selectedTilePrefab.prefab);
								gameObject.AddComponent<BoxCollider>();
								gameObject.transform.SetParent(selectionHoloContainer.transform);
								gameObject.transform.localPosition = new Vector3(i, j - editorObject.editGridHeight, k) + selectedTilePrefab.posOverrideWorld - vector;
								var quaternion = Quaternion.AngleAxis(90 * (rotation % 4), Vector3.up) * selectedTilePrefab.rotOverrideWorld;
								
								Vector3 axis;
								float angle;
								quaternion.ToAngleAxis(out angle, out axis);
								gameObject.transform.RotateAround(gameObject.gameObject.GetComponent<BoxCollider>().bounds.center, axis, angle);
								gameObject.transform.localScale = Vector3.Scale(new Vector3(1f, 1f, 1f) * 0.51f, selectedTilePrefab.scaleOverrideWorld);
								ItemSpawner.ApplyMaterialOn(gameObject, holoMaterial, levelMatrix.tileColor);
							}
						}
					}
				}
				lastSelectionEndPos = selectionEndPos;
				return;
			}
		}
		else if (selectionStage == -1)
		{
			ClearSelection();
		}
	}

	public void OnSelectionClick()
	{
		if (impactPlanes)
		{
			if (selectionStage == 0)
			{
				selectionStartPos = new Vector3(hoverPoint.x, editorObject.editGridHeight, hoverPoint.y);
				lastSelectionEndPos = new Vector3(-1f, -1f, -1f);
				selectionStage++;
				return;
			}
			levelMatrix.FillArea(selectionStartPos, selectionEndPos, levelMatrix.tileColor, selectedTilePrefab, rotation);
			ClearSelection();
			selectionStage = 0;
		}
	}
}
