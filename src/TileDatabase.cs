/*
 * Keeps the catalog of tile types as a lazily built singleton. The first GetInstance call loads
 * each prefab from Resources, wraps it in a PrefabData with display offsets and flags, appends it
 * to tilePrefabs and also assigns the matching static field. Tile IDs 0 to 7 equal list positions,
 * so GetPrefabById and GetPrefabDataById index the list directly. PrefabData describes one tile
 * type: its prefab, display and world transform overrides, and behaviour flags. Constructor
 * overloads choose which flags get set, and SetWorldOffsets returns the same instance so it can be
 * chained inside the Add call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileDatabase
{
	public List<PrefabData> tilePrefabs;

	/// <summary>
	/// These are assigned only as a side effect of the first GetInstance call, so they must be read
	/// after it.
	/// </summary>
	public static PrefabData tileBasic, filletCube, edgeCube, halfSlab, halfEdgeSlab, spawnPoint, exitPoint, portalBlock, laserRifleBlock;

	public enum BlockTypes {
		RED, BLUE, NORMAL
	}

	private static TileDatabase Instance = null;

	/// <summary>
	/// Later calls return the existing instance without loading anything again.
	/// </summary>
	public static TileDatabase GetInstance()
	{
		if (Instance == null)
		{
			Instance = new TileDatabase();

			Instance.tilePrefabs = new List<PrefabData>();

			// Each ID passed equals the number of entries before it, which keeps
			// tilePrefabs[id].tileId equal to id. The as cast gives null if the resource is
			// missing or is not a GameObject. This eight-argument overload sets canPlaceOnTop and
			// isSolidBlock to true, and the Vector3.zero scale argument replaces the (1,1,1)
			// default.
			Instance.tilePrefabs.Add (tileBasic = new PrefabData(0, Resources.Load("Tiles/BasicCube/TileBasic") as GameObject, 
			                                                             Vector3.zero, 
			                                                             Quaternion.identity, 
			                                                             Vector3.zero,
			                                                             false, true, true));

			Instance.tilePrefabs.Add (filletCube = new PrefabData(1, Resources.Load("Tiles/FilletCube/FilletCube") as GameObject,
			                                                      Vector3.zero, 
			                                                      Quaternion.identity,
			                                                      Vector3.zero,
			                                                      false, true, true));

			// The seven-argument overload sets only typeDependent and isSolid, so canPlaceOnTop
			// keeps its false default: the piece is solid but does not allow placing on top.
			Instance.tilePrefabs.Add (edgeCube = new PrefabData(2, Resources.Load("Tiles/EdgeCube/EdgeCube") as GameObject,
			                                                    Vector3.zero,
			                                                    Quaternion.Euler(90,0,0),
			                                                    Vector3.zero,
			                                                    false, true));

			Instance.tilePrefabs.Add (halfSlab = new PrefabData(3, Resources.Load("Tiles/HalfSlab/HalfSlab") as GameObject,
			                                                    Vector3.zero, 
			                                                    Quaternion.identity,
			                                                    Vector3.zero,
			                                                    false,true));
			
			Instance.tilePrefabs.Add (halfEdgeSlab = new PrefabData(4, Resources.Load("Tiles/EdgeSlab/HalfEdgeSlab") as GameObject,
			                                                        Vector3.zero,
			                                                        Quaternion.Euler(90,0,0),
			                                                        Vector3.zero,
			                                                        false,true));
			
			// The spawn and exit markers are type-dependent and non-solid. They also carry world
			// offsets that shift them down half a unit and scale them by 1.51.
			Instance.tilePrefabs.Add (spawnPoint = new PrefabData(5, Resources.Load("Tiles/SpawnPoint/Arrow") as GameObject,
			                                                      new Vector3 (0, 0.3f, 0),
			                                                      Quaternion.AngleAxis(90, Vector3.right), 
			                                                      new Vector3 (0, 0, 0),
			                                                      true, false).SetWorldOffsets(new Vector3(0,-0.5f,-0.2f),
			                                                                                   Quaternion.identity, 
			                                                                                   Vector3.one * 1.51f));

			Instance.tilePrefabs.Add (exitPoint = new PrefabData(6, Resources.Load("Tiles/ExitPoint/Exit") as GameObject,
			                                                     Vector3.zero,
			                                                     Quaternion.Euler (45, 270, 270),
			                                                     new Vector3 (0, 0, 0),
			                                                     true, false).SetWorldOffsets(new Vector3(0,-0.5f,0),
			                                                                                  Quaternion.Euler(0,45,0), 
			                                                                                  Vector3.one * 1.51f));
			
			// A bool ninth argument selects the isPortal overload. The result is not
			// type-dependent, allows no placing on top, is not solid and is flagged as a portal.
			Instance.tilePrefabs.Add (portalBlock = new PrefabData(7, Resources.Load("Tiles/Portal/Portal") as GameObject,
			                                                       Vector3.zero,
			                                                       Quaternion.Euler (90, 0, 0),
			                                                       Vector3.zero,
			                                                       false, false, false, true).SetWorldOffsets(new Vector3(0,-0.5f,0),
															                                                  Quaternion.identity, 
															                                                  Vector3.one));

			
			return Instance;
		}
		return Instance;
	}

	/// <summary>
	/// An id outside 0..tilePrefabs.Count-1 throws ArgumentOutOfRangeException from the list
	/// indexer.
	/// </summary>
	public GameObject GetPrefabById(int id)
	{
		return tilePrefabs [id].prefab;
	}

	public PrefabData GetPrefabDataById(int id)
	{
		return tilePrefabs [id];
	}

}

/// <summary>
/// One tile type's prefab plus two sets of position, rotation and scale overrides, one named for
/// display and one for world placement, along with behaviour flags.
/// </summary>
public class PrefabData
{
	public int tileId = -1;

	public GameObject prefab;
	
	public Vector3 posOverrideDisp = Vector3.zero;
	public Quaternion rotOverrideDisp = Quaternion.identity;
	public Vector3 scaleOverrideDisp = new Vector3(1,1,1);

	public Vector3 posOverrideWorld = Vector3.zero;
	public Quaternion rotOverrideWorld = Quaternion.identity;
	public Vector3 scaleOverrideWorld = new Vector3(1,1,1);

	public bool isTypeDepBlock;

	public bool isPlacedBlock;

	/// <summary>
	/// Every public constructor overwrites this; it keeps the true default only for objects made by
	/// CreatePlacedTileData.
	/// </summary>
	public bool isSolidBlock = true;

	public bool canPlaceOnTop;

	public bool isPortalBlock;

	public bool isSandBlock;

	public enum SpecBlock
	{
		SAND
	}

	public PrefabData(int id, GameObject prefab, Vector3 posOffset, Quaternion rotOffset, Vector3 sclOffset, bool typeDependent, bool isSolid)
	{
		tileId = id;
		this.prefab = prefab;
		posOverrideDisp = posOffset;
		rotOverrideDisp = rotOffset;
		scaleOverrideDisp = sclOffset;
		isTypeDepBlock = typeDependent;
		isSolidBlock = isSolid;
	}

	public PrefabData(int id, GameObject prefab, Vector3 posOffset, 
	                  Quaternion rotOffset, Vector3 sclOffset, bool typeDependent, bool canPlaceOnTop, bool isSolid)
	{
		tileId = id;
		this.prefab = prefab;
		posOverrideDisp = posOffset;
		rotOverrideDisp = rotOffset;
		scaleOverrideDisp = sclOffset;
		isTypeDepBlock = typeDependent;
		this.canPlaceOnTop = canPlaceOnTop;
		isSolidBlock = isSolid;
	}

	/// <summary>
	/// SpecBlock has only SAND, so this overload always sets isSandBlock.
	/// </summary>
	public PrefabData(int id, GameObject prefab, Vector3 posOffset, 
	                  Quaternion rotOffset, Vector3 sclOffset, bool typeDependent, bool canPlaceOnTop, bool isSolid, SpecBlock spec)
	{
		tileId = id;
		this.prefab = prefab;
		posOverrideDisp = posOffset;
		rotOverrideDisp = rotOffset;
		scaleOverrideDisp = sclOffset;
		isTypeDepBlock = typeDependent;
		this.canPlaceOnTop = canPlaceOnTop;
		isSolidBlock = isSolid;

		if (spec == SpecBlock.SAND)
		{
			isSandBlock = true;
		}
	}

	public PrefabData(int id, GameObject prefab, Vector3 posOffset, 
	                  Quaternion rotOffset, Vector3 sclOffset, bool typeDependent, bool canPlaceOnTop, bool isSolid, bool isPortal)
	{
		tileId = id;
		this.prefab = prefab;
		posOverrideDisp = posOffset;
		rotOverrideDisp = rotOffset;
		scaleOverrideDisp = sclOffset;
		isTypeDepBlock = typeDependent;
		this.canPlaceOnTop = canPlaceOnTop;
		isSolidBlock = isSolid;
		isPortalBlock = isPortal;
	}

	private PrefabData(){}

	/// <summary>
	/// Overwrites the world overrides and returns this, allowing chains such as new
	/// PrefabData(...).SetWorldOffsets(...).
	/// </summary>
	public PrefabData SetWorldOffsets(Vector3 posOffset, Quaternion rotOffset, Vector3 sclOffset)
	{
		posOverrideWorld = posOffset;
		rotOverrideWorld = rotOffset;
		scaleOverrideWorld = sclOffset;

		return this;
	}

	/// <summary>
	/// Uses the private constructor, so the result has tileId -1, identity overrides with unit
	/// scale, and isSolidBlock true. It wraps the given source object rather than a catalog prefab.
	/// </summary>
	public static PrefabData CreatePlacedTileData(GameObject source)
	{
		return new PrefabData()
		{
			prefab = source,
			isPlacedBlock = true
		};
	}
}
