/*
 * Keeps a level as a flat list of TileData entries, each owning a spawned GameObject under this
 * transform, and keeps those objects placed, rotated and tinted to match their grid positions.
 * Every SetBlock overload ends in the PrefabData overload, which clears the target position,
 * spawns the new tile and then re-places every tile through UpdateSize. CloneFrom rebuilds a level
 * from another LevelMatrix, after which SetupPortals links portal blocks by ID once all tiles
 * exist. SaveLevel writes the list to a binary file, regenerating each portal's data string from
 * its PortalBlock component first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelMatrix : MonoBehaviour {

	/// <summary>
	/// Set true by Initialize and then overwritten by CloneFrom's editor flag; while true, SetBlock
	/// skips adding the transparent hit cube on placeable tiles.
	/// </summary>
	private bool cloneInEditor = false;
	/// <summary>
	/// Holds the choice of whichever SetBlock overload ran last: false from the integer-id
	/// overloads, true from the PrefabData-with-type overload; only when true does a newly set
	/// portal get its PortalBlock at once.
	/// </summary>
	private bool editorPlacedBlock = false;
	/// <summary>
	/// Fixed Y component written into levelSize by Initialize and UpdateSize.
	/// </summary>
	private int LEVEL_HEIGHT = 50;

	public List<TileData> tileDataList = new List<TileData> ();
	public Vector3 levelSize = Vector3.zero;
	public string levelName;
	public string fileName;
	public EditorController editorController;
	public EditingGrid editLayer;
	public EditorUI editorUI;
	public Material tileMaterial;
	public Material typeBlockMaterial;
	public Material transparentMaterial;
	public Material portalMaterial;
	public int tileCount;
	public Color tileColor;
	public LayerMask hitBoxLayer;
	public bool unsavedModifications = true;
	public PortalBlock.PortalMode portalMode;

	/// <summary>
	/// Sets the footprint and clears both names, but leaves tileDataList untouched, so a caller
	/// wanting an empty level must clear the list separately.
	/// </summary>
	public void Initialize(int sizeX, int sizeZ) {
		this.levelSize = new Vector3 (sizeX, LEVEL_HEIGHT, sizeZ);
		this.levelName = this.fileName = null;
		this.cloneInEditor = true;
	}

	/// <summary>
	/// Re-creates every tile through SetBlock instead of sharing the source's GameObjects. Portals
	/// are linked only after the loop, because a destination can appear later in the list than the
	/// portal pointing to it.
	/// </summary>
	public void CloneFrom(LevelMatrix src, bool editor) {
		this.Initialize ((int)src.levelSize.x, (int)src.levelSize.z);
		this.tileDataList.Clear ();
		this.levelName = src.levelName;
		this.fileName = src.fileName;
		this.tileCount = src.tileCount;
		this.tileColor = src.tileColor;
		this.cloneInEditor = editor;
		this.levelSize = src.levelSize;
		this.unsavedModifications = false;
		foreach (TileData data in src.tileDataList) {
			// "r" and "b" map to the red and blue block types and any other non-"null" string to
			// NORMAL; the string itself is passed on unchanged, so portal strings such as "i>3:5"
			// survive for SetupPortals.
			if (!data.blockData.Equals ("null")) {
				this.SetBlock (data.position, data.color, data.blockId, data.rotation, string.Empty, 
				     data.blockData.Equals("r") ? TileDatabase.BlockTypes.RED : (data.blockData.Equals("b") ? TileDatabase.BlockTypes.BLUE : TileDatabase.BlockTypes.NORMAL), data.blockData);
			} else {
				// Both branches use integer-id overloads, which clear editorPlacedBlock, so loaded
				// portals do not receive fresh IDs here.
				this.SetBlock (data.position, data.color, data.blockId, data.rotation, string.Empty, data.blockData);
			}
		}
		this.SetupPortals ();

		if (this.editorController) {
			this.editorController.UpdateGuiOnLevelLoad ();
		}
		// Runs after SetupPortals so the markers reflect resolved destinations.
		UpdateWarningIcons ();
	}

	public void ClearLevel() {
		// Walks backwards because SetBlockToAir removes entries from the list being indexed.
		for (int i = this.tileDataList.Count - 1; i >= 0; --i) {
			this.SetBlockToAir (this.tileDataList [i].position);
		}
		this.RemoveAirInstances ();
	}

	/// <summary>
	/// Replaces whatever occupies position with one new tile, or only empties the cell when
	/// blockData is null.
	/// </summary>
	public void SetBlock(Vector3 position, Color color, PrefabData blockData, int rotation, string nameSuffix, TileDatabase.BlockTypes blockType, string blockDataString) {

		if (blockData != null) {
			TileData data = new TileData ();
			// Clearing first keeps at most one entry per position for tiles set through this
			// method.
			this.SetBlockToAir (position);
			data.color = color;
			data.type = blockData.prefab;
			data.prefabData = blockData;
			data.rotation = rotation;
			data.blockId = blockData.tileId;
			data.gameObject = Instantiate(data.type);
			// The collider is added before rotating because RotateAround below pivots on its
			// bounds centre.
			data.gameObject.AddComponent<BoxCollider> ().size = new Vector3 (1.9f, 1.9f, 1.9f);
			data.isAir = false;
			Vector3 offsetToWorldCenter = new Vector3 (
				(float)Math.Floor (this.levelSize.x) / 2 - 0.5f, -0.5f,	//y is a magic number, to get on top of the environment tile (it's "up" in Unity, not blender)
				(float)Math.Floor (this.levelSize.z / 2) - 0.5f
			);
			data.gameObject.transform.SetParent(this.transform);
			data.gameObject.transform.localPosition = position + blockData.posOverrideWorld - offsetToWorldCenter;
			// Quarter turns about up, taken modulo 4 for type-dependent blocks and modulo 6
			// otherwise, then combined with the prefab's own rotation; rotation 5 gives 5 % 4 = 1
			// (90°) or 5 % 6 = 5 (450°, the same facing as 90°).
			Quaternion totalRotation = Quaternion.AngleAxis (90 * (rotation % (blockData.isTypeDepBlock ? 4 : 6)), Vector3.up) * blockData.rotOverrideWorld;
			Vector3 axis;
			float angle;
			totalRotation.ToAngleAxis (out angle, out axis);
			data.gameObject.transform.RotateAround (data.gameObject.GetComponent<BoxCollider> ().bounds.center, axis, angle);
			data.gameObject.transform.localScale = Vector3.Scale (new Vector3 (1, 1, 1) * 0.499f, blockData.scaleOverrideWorld);
			data.position = position;
			// The name is the position plus the suffix, which RemoveTilesWithSuffix later matches.
			data.gameObject.name = position.ToString() + nameSuffix;
			// RED stores "r", BLUE stores "b", anything else keeps the caller's string; portal
			// tiles overwrite this again below.
			data.blockData = blockType == TileDatabase.BlockTypes.RED ? "r" : (blockType == TileDatabase.BlockTypes.BLUE ? "b" : blockDataString);
			ItemSpawner.ApplyMaterialOn (data.gameObject, tileMaterial, data.color);
			if (blockData.isTypeDepBlock) {
				// The second material is red for RED and blue for every other type, NORMAL
				// included.
				ItemSpawner.ApplyTypeMaterialOn (data.gameObject, tileMaterial, blockType.Equals(TileDatabase.BlockTypes.RED) ? Robot.redColor : Robot.blueColor);
			}
			tileDataList.Add (data);
			unsavedModifications = true;
			// The transparent cube at the tile's centre is made only outside editor clones, and
			// only for prefabs that are not placed blocks and allow placing on top.
			if (!cloneInEditor && !blockData.isPlacedBlock && blockData.canPlaceOnTop) {
				GameObject hit = GameObject.CreatePrimitive (PrimitiveType.Cube);
				hit.gameObject.transform.SetParent (data.gameObject.transform);
				hit.gameObject.transform.localPosition = Vector3.zero;
				hit.name = position.ToString ();
				hit.GetComponent<MeshRenderer> ().material = transparentMaterial;
				hit.layer = 0 << hitBoxLayer.value;

			}

			if (blockData.tileId == TileDatabase.portalBlock.tileId) {
				data.blockData = blockDataString;
				// Portals set through the integer-id overloads get their PortalBlock later from
				// SetupPortals; only the editor path builds one here, with the next free ID and
				// the current portalMode.
				if (editorPlacedBlock) {
					data.gameObject.AddComponent<PortalBlock> ().Setup (GetNextPortalID(), this, position, data.color, portalMaterial, portalMode);
				}
			}

			// A blockData string containing "Placed" is kept as the name of an empty child, and
			// every tile also gets a child named after its tile id.
			if (blockDataString.Contains ("Placed")) {
				GameObject extra = new GameObject ();
				extra.name = blockDataString;
				extra.transform.SetParent (data.gameObject.transform);
			}

			GameObject info = new GameObject ();
			info.name = blockData.tileId.ToString();
			info.transform.SetParent (data.gameObject.transform);

			// Re-places every tile, this one included, so the final local position comes from
			// UpdateSize's offset of Floor(size / 2) - 0.5 per axis; with a width of 10 a tile at
			// x = 0 ends at local x = -4.5 plus the prefab override.
			this.UpdateSize ((int)this.levelSize.x, (int)this.levelSize.z);
		} else {
			this.SetBlockToAir (position);
		}
	}

	/// <summary>
	/// Loading overload: looks the prefab up by index and forwards with the NORMAL type and
	/// editorPlacedBlock cleared.
	/// </summary>
	public void SetBlock(Vector3 position, Color color, int blockType, int rotation, string nameSuffix, string blockData) {

		this.editorPlacedBlock = false;
		PrefabData data = TileDatabase.GetInstance ().tilePrefabs[blockType];
		this.SetBlock (position, color, data, rotation, nameSuffix, TileDatabase.BlockTypes.NORMAL, blockData);
	}

	/// <summary>
	/// Like the overload above but keeps the caller's block type, which CloneFrom needs for red and
	/// blue blocks.
	/// </summary>
	public void SetBlock(Vector3 position, Color color, int blockType, int rotation, string nameSuffix, 
		TileDatabase.BlockTypes type, string blockData) {
		
		this.editorPlacedBlock = false;
		PrefabData data = TileDatabase.GetInstance ().tilePrefabs[blockType];
		this.SetBlock (position, color, data, rotation, nameSuffix, type, blockData);
	}

	/// <summary>
	/// Routes through the editor overload below, which sets editorPlacedBlock back to true, so
	/// tiles set here behave as editor-placed.
	/// </summary>
	public void SetBlock(Vector3 position, Color color, int blockType, int rotation, string blockDataStr) {

		this.editorPlacedBlock = false;
		PrefabData data = TileDatabase.GetInstance ().tilePrefabs[blockType];
		this.SetBlock (position, color, data, rotation, TileDatabase.BlockTypes.NORMAL, blockDataStr);
	}

	/// <summary>
	/// Editor entry point: marks the placement as editor-made and passes an empty name suffix.
	/// </summary>
	public void SetBlock(Vector3 position, Color color, PrefabData blockData, int rotation, TileDatabase.BlockTypes type, string blockDataStr) {
		this.editorPlacedBlock = true;
		this.SetBlock (position, color, blockData, rotation, string.Empty, type, blockDataStr);
	}

	/// <summary>
	/// Appends without clearing the position or spawning anything, so the caller supplies a ready
	/// TileData and may add a second entry at an occupied position.
	/// </summary>
	public void AddBlock(TileData data) {
		
		this.tileDataList.Add (data);
	}

	/// <summary>
	/// Two passes: the first adds a PortalBlock to each portal tile and parses its string, the
	/// second resolves destinations once every ID exists.
	/// </summary>
	public void SetupPortals() {
		foreach (TileData block in tileDataList) {
			if (block.blockId.Equals(TileDatabase.portalBlock.tileId)) {
				PortalBlock portal = block.gameObject.AddComponent<PortalBlock> ();
				string portalData = block.blockData;
				// The format is mode>id:dest; "i>3:5" yields an INLET with portalID 3 and destID
				// 5, and any mode part not starting with "i" gives an OUTLET. A string lacking '>'
				// or ':' or holding non-numeric IDs throws here.
				PortalBlock.PortalMode mode = portalData.Split (new char[]{ '>' })[0].StartsWith ("i") ? PortalBlock.PortalMode.INLET : PortalBlock.PortalMode.OUTLET;
				int portalID = Int32.Parse (portalData.Split (new char[]{ '>' })[1].Split (new char[]{ ':' })[0]);
				int destID = Int32.Parse (portalData.Split (new char[]{ '>' })[1].Split (new char[]{ ':' })[1]);
				portal.Setup (portalID, this, block.position, block.color, portalMaterial, mode);
				portal.destID = destID;
			}
		}
		foreach (TileData block in tileDataList) {
			if (block.blockId.Equals(TileDatabase.portalBlock.tileId)) {
				PortalBlock portal = block.gameObject.GetComponent<PortalBlock> ();
				// A destID of -1, as saved for an unlinked portal, leaves destinationBlock null.
				if (portal.destID >= 0) {
					portal.destinationBlock = GetPortalByID (portal.destID);
				}
			}
		}
	}

	/// <summary>
	/// Copies each tile's GameObject under another parent with the same rotation and scale rules as
	/// SetBlock but the caller's offset and material; the copies are not added to tileDataList.
	/// </summary>
	public void AddBlocksTo(Transform parent, Vector3 offset, Material tileMat) {
		foreach (TileData data in tileDataList) {
			GameObject instantiated = Instantiate (data.gameObject);
			instantiated.AddComponent<BoxCollider> ();
			instantiated.transform.SetParent (parent);
			instantiated.transform.localPosition = data.position + data.prefabData.posOverrideWorld - offset;
			Quaternion totalRotation = Quaternion.AngleAxis (90 * (data.rotation % (data.prefabData.isTypeDepBlock ? 4 : 6)), Vector3.up) * data.prefabData.rotOverrideWorld;
			Vector3 axis;
			float angle;
			totalRotation.ToAngleAxis (out angle, out axis);
			instantiated.transform.RotateAround (instantiated.GetComponent<BoxCollider> ().bounds.center, axis, angle);
			instantiated.transform.localScale = Vector3.Scale (new Vector3 (1, 1, 1) * 0.499f, data.prefabData.scaleOverrideWorld);
			instantiated.name = data.position.ToString();
			ItemSpawner.ApplyMaterialOn (instantiated, tileMat, data.color);
			if (data.prefabData.isTypeDepBlock) {
				// "r" picks red; every other string, "null" included, picks blue.
				ItemSpawner.ApplyTypeMaterialOn (instantiated, tileMat, data.blockData.Equals("r") ? Robot.redColor : Robot.blueColor);
			}
		}
	}

	/// <summary>
	/// Fills the inclusive box between two corners given in any order; start (2,0,3) and end
	/// (0,0,1) set 3 × 1 × 3 = 9 cells, each with the UI's current type and "null" data, and each
	/// call re-places all tiles via UpdateSize.
	/// </summary>
	public void FillArea(Vector3 start, Vector3 end, Color color, PrefabData blockData, int rotation) {
		Vector3 minPoint = new Vector3 (Mathf.Min (start.x, end.x), Mathf.Min (start.y, end.y), Mathf.Min(start.z, end.z));
		Vector3 maxPoint = new Vector3 (Mathf.Max (start.x, end.x), Mathf.Max (start.y, end.y), Mathf.Max(start.z, end.z));
		for (float x = minPoint.x; x <= maxPoint.x; x++) {
			for (float y = minPoint.y; y <= maxPoint.y; y++) {
				for (float z = minPoint.z; z <= maxPoint.z; z++) {
					this.SetBlock (new Vector3 (x, y, z), color, blockData, rotation, editorUI.currentType, "null");
				}
			}
		}
	}

	/// <summary>
	/// Linear scan returning the first tile at exactly this position, or null.
	/// </summary>
	public TileData GetTileAt(Vector3 position) {

		foreach (TileData data in this.tileDataList) {
			if (data.position.Equals (position)) {
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks every entry at pos as air and destroys its object, then drops all air entries, not
	/// only those just marked.
	/// </summary>
	public void SetBlockToAir(Vector3 pos) {

		foreach (TileData data in this.tileDataList) {
			if (data.position.Equals (pos)) {
				data.isAir = true;
				Destroy (data.gameObject);
			}
		}

		// Removal needs this second, backward loop because the list cannot change while foreach
		// walks it.
		for (int i = this.tileDataList.Count - 1; i >= 0; --i) {
			if (this.tileDataList [i].isAir) {
				this.tileDataList.RemoveAt (i);
			}
		}
	}

	/// <summary>
	/// Sets the footprint, drops tiles whose x or z falls outside it (width 8 removes a tile at x =
	/// 8) and re-places the rest; Y is not checked.
	/// </summary>
	public void UpdateSize(int width, int height) {

		this.levelSize = new Vector3 (width, LEVEL_HEIGHT, height);
		Vector3 offsetToWorldCenter = new Vector3 (
			(float)Math.Floor (this.levelSize.x / 2) - 0.5f, -0.5f,	//y is a magic number, to get on top of the environment tile (it's "up" in Unity, not blender)
			(float)Math.Floor (this.levelSize.z / 2) - 0.5f
		);

		for (int i = tileDataList.Count - 1; i >= 0; --i) {
			if (tileDataList[i].position.x >= width || tileDataList[i].position.z >= height) {
				this.SetBlockToAir (tileDataList[i].position);
			} else {
				if (!tileDataList [i].isAir) {
					Quaternion totalRotation = Quaternion.AngleAxis (90 * (tileDataList [i].rotation % (tileDataList [i].prefabData.isTypeDepBlock ? 4 : 6)), Vector3.up) * tileDataList [i].prefabData.rotOverrideWorld;
					Vector3 axis;
					float angle;
					totalRotation.ToAngleAxis (out angle, out axis);
					// Scale and rotation are reset before RotateAround so repeated calls do not
					// stack rotations on the same object.
					tileDataList [i].gameObject.transform.localScale = new Vector3 (1, 1, 1);
					tileDataList [i].gameObject.transform.localPosition = tileDataList [i].position + tileDataList [i].prefabData.posOverrideWorld - offsetToWorldCenter;
					tileDataList [i].gameObject.transform.localRotation = Quaternion.identity;
					tileDataList [i].gameObject.transform.RotateAround (tileDataList [i].gameObject.GetComponent<BoxCollider> ().bounds.center, axis, angle);
					tileDataList [i].gameObject.transform.localScale = Vector3.Scale (new Vector3 (1, 1, 1) * 0.499f, tileDataList [i].prefabData.scaleOverrideWorld);
				}
			}
		}
		this.RemoveAirInstances ();
	}

	public void RemoveAirInstances() {

		for (int i = this.tileDataList.Count - 1; i >= 0; --i) {
			if (this.tileDataList [i].isAir) {
				this.tileDataList.RemoveAt (i);
			}
		}

	}

	/// <summary>
	/// Matches any tile whose GameObject name contains str anywhere, not only at its end; backward
	/// order keeps indexes valid as tiles are removed.
	/// </summary>
	public void RemoveTilesWithSuffix(string str) {
		for (int i = tileDataList.Count - 1; i >= 0; --i) {
			if (tileDataList [i].gameObject.name.Contains (str)) {
				this.SetBlockToAir (tileDataList [i].position);
			}
		}
	}

	/// <summary>
	/// With a null levelName it only logs an error and writes nothing; the path is returned either
	/// way. An existing file is deleted and re-created.
	/// </summary>
	public string SaveLevel(string saveFile) {
		if (this.levelName != null) {
			if (System.IO.File.Exists (saveFile)) {
				System.IO.File.Delete (saveFile);
			}
			using (System.IO.BinaryWriter sb = new System.IO.BinaryWriter (System.IO.File.Open(saveFile, System.IO.FileMode.Create), System.Text.Encoding.ASCII)) {
				
				// Three raw header bytes go straight to the stream before the first string.
				sb.BaseStream.WriteByte ((byte)186);
				sb.BaseStream.WriteByte ((byte)218);
				sb.BaseStream.WriteByte ((byte)34);
				// Each BinaryWriter.Write(string) call stores a length-prefixed ASCII string, so
				// every header line and tile record is a separate entry.
				sb.Write ("LEVEL_NAME={0}".FormatString (this.levelName));
				sb.Write ("LEVEL_SIZE_X={0}".FormatString (this.levelSize.x));
				sb.Write ("LEVEL_SIZE_Z={0}".FormatString (this.levelSize.z));
				sb.Write ("MAX_TILES={0}".FormatString (this.tileCount));
				// The colour comes from editorController, not tileColor, so saving needs
				// editorController set.
				sb.Write ("TILE_COLOR={0},{1},{2}".FormatString (this.editorController.gameTileColor.r, this.editorController.gameTileColor.g, this.editorController.gameTileColor.b));
				sb.Write ("LEVEL_DATA_START:{0}".FormatString (this.tileDataList.Count));
				foreach (TileData data in this.tileDataList) {
					if (!data.isAir) {
						// Portal strings are rebuilt from the live component so current links are
						// saved; an unlinked outlet with ID 2 saves "o>2:-1".
						if (data.blockId.Equals (TileDatabase.portalBlock.tileId)) {
							PortalBlock portal = data.gameObject.GetComponent<PortalBlock> ();
							char modeChar = portal.mode == PortalBlock.PortalMode.INLET ? 'i' : 'o';
							int portalID = portal.portalID;
							int destID = portal.destinationBlock == null ? -1 : portal.destinationBlock.portalID;
							data.blockData = "{0}>{1}:{2}".FormatString (modeChar, portalID, destID);
						}
						// Record layout: id;x,y,z;rotation;r,g,b;blockData.
						sb.Write("{0};{1},{2},{3};{4};{5},{6},{7};{8}".FormatString(data.blockId
							, data.position.x, data.position.y, data.position.z, data.rotation
							, data.color.r, data.color.g, data.color.b, data.blockData));
					}
				}
				sb.Write ("LEVEL_DATA_END");
				unsavedModifications = false;
			}
		} else {
			Debug.LogError ("The level name cannot be null!");
		}
		return saveFile;
	}



	/// <summary>
	/// Does nothing without editorUI or while portal edit mode is on; otherwise rebuilds the
	/// labels, one per INLET portal with no destination.
	/// </summary>
	public void UpdateWarningIcons() {
		if (editorUI != null) {
			if (editorUI.portalEditMode) {
				return;
			}
			editorUI.RemoveLabels ();
			tileDataList.ForEach (delegate(TileData tile) {
				if (tile.blockId.Equals (TileDatabase.portalBlock.tileId)) {
					PortalBlock portal = tile.gameObject.GetComponent<PortalBlock> ();
					if (portal.mode == PortalBlock.PortalMode.INLET && portal.destinationBlock == null) {
						editorUI.AddLabel (portal.gameObject);
					}
				}
			});
		}
	}

	/// <summary>
	/// One more than the highest portalID among portal tiles: no portals gives 1, IDs 1 and 4 give
	/// 5.
	/// </summary>
	public int GetNextPortalID() {
		int value = 0;
		foreach (TileData data in tileDataList) {
			if (data.blockId.Equals (TileDatabase.portalBlock.tileId)) {
				value = Math.Max (value, data.gameObject.GetComponent<PortalBlock> ().portalID);
			}
		}
		return value + 1;
	}

	/// <summary>
	/// Returns the first portal tile's PortalBlock with the given ID, or null.
	/// </summary>
	public PortalBlock GetPortalByID(int id) {
		foreach (TileData data in tileDataList) {
			if (data.blockId.Equals (TileDatabase.portalBlock.tileId) && data.gameObject.GetComponent<PortalBlock>().portalID == id) {
				return data.gameObject.GetComponent<PortalBlock> ();
			}
		}
		return null;
	}
}
