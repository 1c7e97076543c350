/*
 * Draws an editing grid as LineRenderer children of a container, optionally with one clickable
 * plane per cell. It turns mouse raycasts into a hover cell and shows a hologram of the tile or
 * area about to be placed. Update runs UpdateRaycast, UpdateHoverPlane, UpdateSelectedTile and
 * UpdateSelectionBox in that order, so the last three use the hoverPoint set that frame. Cell
 * coordinates travel through object names: planes named "[x;z]" and block colliders starting with
 * "(" are parsed back into positions. selectionStage is -1 for single placement, 0 while waiting
 * for the first corner of an area and 1 while choosing the second.
 */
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
	/// <summary>
	/// The value -1 in these fields marks "no cell". hoverPoint stays at (-1,-1) whenever the mouse
	/// is not over an impact plane.
	/// </summary>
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
		// Integer division centres the gizmo grid; for example, gridWidth 5 shifts the origin by
		// -2. The shift does not scale with cellSize.
		var origin = transform.position + new Vector3(-gridWidth / 2, 0f, -gridHeight / 2);
		for (var i = 0; i < gridWidth + 1; i++)
		{
			Gizmos.DrawLine(new Vector3(i * cellSize, 0f, 0f) + origin, new Vector3(i * cellSize, 0f, gridHeight * cellSize) + origin);
		}
		for (var j = 0; j < gridHeight + 1; j++)
		{
			Gizmos.DrawLine(new Vector3(0f, 0f, j * cellSize) + origin, new Vector3(gridWidth * cellSize, 0f, j * cellSize) + origin);
		}
	}

	private void Update()
	{
		if (colorPickerMode && Input.GetMouseButtonDown(0))
		{
			RaycastHit hitInfo;
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hitInfo, 1000f, blockHitMask))
			{
				// Only colliders whose name starts with "(" count as blocks. The outer characters
				// are stripped and the rest is read as a comma-separated position; for example,
				// "(1,2,3)" becomes "1,2,3". Picking a colour leaves picker mode and toggles the
				// picker button back.
				if (hitInfo.collider.name.StartsWith("("))
				{
					var tilePosition = default(Vector3).FromString(hitInfo.collider.name.Substring(1, hitInfo.collider.name.Length - 2), ',');
					var color = levelMatrix.GetTileAt(tilePosition).color;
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
			// A click places something only when a cell is hovered and the mouse press did not
			// begin on the UI.
			if (Input.GetMouseButtonDown(0) && hoverPoint.x != -1f && hoverPoint.y != -1f && !editorUI.mouseDownOnUI)
			{
				editorObject.OnClick(new Vector3(hoverPoint.x, editorObject.editGridHeight, hoverPoint.y));
			}
		}
		// Shift plus scroll changes the edit height by one step per wheel tick; CameraController
		// ignores the wheel while shift is held.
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
			// rotation grows without bound. Its users take it modulo 4 as a count of quarter
			// turns.
			rotation++;
		}
	}

	private void DrawGrid(bool planes)
	{
		// Integer halving, then scaling by -0.5; for example, gridWidth 10 gives x = 5 * -0.5 =
		// -2.5.
		var offset = new Vector3(gridWidth / 2, 0f, gridHeight / 2) * -0.5f;
		ClearChildren();
		for (var i = 0; i < gridWidth + 1; i++)
		{
			AddLine(new Vector3(i * cellSize / 2f, 0f, 0f) + offset, new Vector3(i * cellSize / 2f, 0f, gridHeight * cellSize) + offset, mainColor, mainColor, lineWidth, false);
			if (useSmoothEdges)
			{
				// When smooth edges are on, short extra lines fade from mainColor to fadeColor
				// beyond the grid edges. They are tagged GridLine1 so UpdateLineColor can keep
				// them fading.
				AddLine(new Vector3(i * cellSize / 2f, 0f, 0f) + offset, new Vector3(i * cellSize / 2f, 0f, -cellSize) + offset, mainColor, fadeColor, lineWidth, true);
				AddLine(new Vector3(i * cellSize / 2f, 0f, gridHeight * cellSize / 2f) + offset, new Vector3(i * cellSize / 2f, 0f, gridHeight * cellSize / 2f + cellSize) + offset, mainColor, fadeColor, lineWidth, true);
			}
		}
		for (var j = 0; j < gridHeight + 1; j++)
		{
			AddLine(new Vector3(0f, 0f, j * cellSize / 2f) + offset, new Vector3(gridWidth * cellSize, 0f, j * cellSize / 2f) + offset, mainColor, mainColor, lineWidth, false);
			if (useSmoothEdges)
			{
				AddLine(new Vector3(0f, 0f, j * cellSize / 2f) + offset, new Vector3(-cellSize, 0f, j * cellSize / 2f) + offset, mainColor, fadeColor, lineWidth, true);
				AddLine(new Vector3(gridWidth * cellSize / 2f, 0f, j * cellSize / 2f) + offset, new Vector3(gridWidth * cellSize / 2f + cellSize, 0f, j * cellSize / 2f) + offset, mainColor, fadeColor, lineWidth, true);
			}
		}
		if (impactPlanes)
		{
			for (var k = 0; k < gridWidth; k++)
			{
				for (var l = 0; l < gridHeight; l++)
				{
					var plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
					plane.name = "[" + k + ";" + l + "]";
					plane.tag = "ImpactPlane";
					plane.transform.SetParent(container.transform);
					plane.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					// Unity's plane primitive is 10 units wide, so a scale of 0.1 makes it one
					// cell. It is centred at k+0.5 after shifting by offset*2; with gridWidth 10,
					// cell 0 sits at x = -5 + 0.5 = -4.5. The name "[k;l]" is what UpdateRaycast
					// and UpdateHoverPlane parse.
					plane.transform.localPosition = new Vector3(k, 0f, l) + offset * 2f + new Vector3(0.5f, 0f, 0.5f);
					plane.GetComponent<MeshRenderer>().material = planeNormalMaterial;
					plane.layer = LayerMask.NameToLayer("LayerPlane");
				}
			}
		}
	}

	private void AddLine(Vector3 start, Vector3 end, Color startc, Color endc, float width, bool isFadeLine)
	{
		var line = new GameObject();
		line.name = start.ToString() + "." + end.ToString();
		line.tag = "GridLine" + (isFadeLine ? "1" : string.Empty);
		// The name is built from the two endpoints, so a segment whose name already exists under
		// the container is discarded instead of being added twice.
		if (container.transform.Find(line.name))
		{
			DestroyImmediate(line);
			return;
		}
		line.transform.parent = container.transform;
		line.transform.localPosition = start;
		line.AddComponent<LineRenderer>();
		var lineRenderer = line.GetComponent<LineRenderer>();
		lineRenderer.sortingOrder = -1;
		// Each line gets its own copy of the material.
		lineRenderer.material = new Material(lineMaterial);
		lineRenderer.useWorldSpace = false;
		lineRenderer.SetColors(startc, endc);
		lineRenderer.SetWidth(width, width);
		lineRenderer.SetPosition(0, start);
		lineRenderer.SetPosition(1, end);
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the old children would still exist during a
	/// redraw. Swapping in a brand-new container keeps AddLine's duplicate check from finding them.
	/// </summary>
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

	/// <summary>
	/// Rebuilds the selection hologram container in the same way as ClearChildren. It does nothing
	/// when impact planes are off.
	/// </summary>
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

	/// <summary>
	/// updateLevel chooses whether the LevelMatrix is resized along with the drawing.
	/// </summary>
	public void SetSize(int newWidth, int newHeight, bool updateLevel)
	{
		gridWidth = newWidth;
		gridHeight = newHeight;
		DrawGrid(impactPlanes);
		if (levelMatrix && updateLevel)
		{
			levelMatrix.UpdateSize(newWidth, newHeight);
		}
	}

	/// <summary>
	/// Solid lines take colour c. Fade lines go from c to transparent. Planes and other children
	/// are left untouched.
	/// </summary>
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
		// Without impact planes nothing is hit-tested, and hoverPoint keeps its last value
		// (initially -1,-1).
		if (impactPlanes)
		{
			RaycastHit hitInfo;
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hitInfo, 1000f, mouseRaycastMask))
			{
				if (hitInfo.collider.tag.Equals("ImpactPlane") && !editorUI.IsMouseOverGui())
				{
					// The plane name "[3;7]" is stripped to "3;7" and split, giving hoverPoint
					// (3,7).
					hoverPoint.x = int.Parse(hitInfo.collider.name.Substring(1, hitInfo.collider.name.Length - 2).Split(';')[0]);
					hoverPoint.y = int.Parse(hitInfo.collider.name.Substring(1, hitInfo.collider.name.Length - 2).Split(';')[1]);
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
			// Every plane is visited each frame: the hovered cell gets the hover material and all
			// others revert to the normal one.
			for (var i = 0; i < container.transform.childCount; i++)
			{
				if (container.transform.GetChild(i).tag.Equals("ImpactPlane"))
				{
					var child = container.transform.GetChild(i);
					var cellX = int.Parse(child.name.Substring(1, child.name.Length - 2).Split(';')[0]);
					var cellZ = int.Parse(child.name.Substring(1, child.name.Length - 2).Split(';')[1]);
					if (cellX == hoverPoint.x && cellZ == hoverPoint.y)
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
		// This offset maps cell indices onto plane centres; for example, gridWidth 10 gives 4.5,
		// so cell 0 lands at -4.5, the same as its impact plane.
		var offset = new Vector3(gridWidth / 2 - 0.5f, -0.5f, gridHeight / 2 - 0.5f);
		if (selectedTilePrefab != null && !clearBlockMode && selectionStage == -1)
		{
			if (hoverPoint.x != -1f && hoverPoint.y != -1f && !editorUI.IsMouseOverGui())
			{
				// The preview is destroyed and instantiated again every frame while a cell is
				// hovered.
				Destroy(selectedTile);
				selectedTile = Instantiate(selectedTilePrefab.prefab);
				selectedTile.AddComponent<BoxCollider>();
				selectedTile.transform.SetParent(container.transform);
				selectedTile.transform.localPosition = new Vector3(hoverPoint.x, 0f, hoverPoint.y) + selectedTilePrefab.posOverrideWorld - offset;
				// The quarter-turn count is combined with the prefab's own rotation. It is then
				// applied as angle and axis around the collider's bounds centre, so the tile turns
				// in place rather than about its pivot.
				var totalRotation = Quaternion.AngleAxis(90 * (rotation % 4), Vector3.up) * selectedTilePrefab.rotOverrideWorld;

				Vector3 axis;
				float angle;
				totalRotation.ToAngleAxis(out angle, out axis);
				selectedTile.transform.localRotation = Quaternion.identity;
				selectedTile.transform.RotateAround(selectedTile.GetComponent<BoxCollider>().bounds.center, axis, angle);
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
				selectedTile.transform.localPosition = new Vector3(hoverPoint.x, -0.5f, hoverPoint.y + 0.5f) - offset;
				selectedTile.transform.localScale = new Vector3(1f, 1f, 1f) * 0.5f;
				// The selection box is green while waiting for the first corner (stage 0) and
				// yellow while choosing the second.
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
			// The end corner follows the hovered cell at the current edit height. The holograms
			// are rebuilt only when that corner changes.
			selectionEndPos = new Vector3(hoverPoint.x, editorObject.editGridHeight, hoverPoint.y);
			if (!selectionEndPos.Equals(lastSelectionEndPos))
			{
				var offset = new Vector3(gridWidth / 2 - 0.5f, -0.5f, gridHeight / 2 - 0.5f);
				ClearSelection();
				var minPoint = new Vector3(Mathf.Min(selectionStartPos.x, selectionEndPos.x), Mathf.Min(selectionStartPos.y, selectionEndPos.y), Mathf.Min(selectionStartPos.z, selectionEndPos.z));
				var maxPoint = new Vector3(Mathf.Max(selectionStartPos.x, selectionEndPos.x), Mathf.Max(selectionStartPos.y, selectionEndPos.y), Mathf.Max(selectionStartPos.z, selectionEndPos.z));
				if (hoverPoint.x != -1f && hoverPoint.y != -1f && selectedTilePrefab != null)
				{
					// Bounds are inclusive on every axis; for example, corners (1,0,1) and (3,2,2)
					// give 3 * 3 * 2 = 18 holograms.
					for (var i = minPoint.x; i <= maxPoint.x; i++)
					{
						for (var j = minPoint.y; j <= maxPoint.y; j++)
						{
							for (var k = minPoint.z; k <= maxPoint.z; k++)
							{
								var holo = Instantiate(selectedTilePrefab.prefab);
								holo.AddComponent<BoxCollider>();
								holo.transform.SetParent(selectionHoloContainer.transform);
								// Subtracting editGridHeight turns the absolute layer j into a
								// height relative to the current edit layer.
								holo.transform.localPosition = new Vector3(i, j - editorObject.editGridHeight, k) + selectedTilePrefab.posOverrideWorld - offset;
								var totalRotation = Quaternion.AngleAxis(90 * (rotation % 4), Vector3.up) * selectedTilePrefab.rotOverrideWorld;
								
								Vector3 axis;
								float angle;
								totalRotation.ToAngleAxis(out angle, out axis);
								holo.transform.RotateAround(holo.GetComponent<BoxCollider>().bounds.center, axis, angle);
								holo.transform.localScale = Vector3.Scale(new Vector3(1f, 1f, 1f) * 0.51f, selectedTilePrefab.scaleOverrideWorld);
								ItemSpawner.ApplyMaterialOn(holo, holoMaterial, levelMatrix.tileColor);
							}
						}
					}
				}
				// This also records an end corner taken while no cell is hovered, so the empty box
				// is not cleared again until the corner changes.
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
				// Resetting lastSelectionEndPos to the sentinel forces UpdateSelectionBox to draw
				// on the next frame.
				selectionStartPos = new Vector3(hoverPoint.x, editorObject.editGridHeight, hoverPoint.y);
				lastSelectionEndPos = new Vector3(-1f, -1f, -1f);
				selectionStage++;
				return;
			}
			// The second click fills the box and returns to stage 0, so area mode stays active for
			// the next box.
			levelMatrix.FillArea(selectionStartPos, selectionEndPos, levelMatrix.tileColor, selectedTilePrefab, rotation);
			ClearSelection();
			selectionStage = 0;
		}
	}
}
