/*
 * Holds one grid cell's state for LevelMatrix; Air builds a fresh instance on every access, and
 * IsCollidingWith needs a BoxCollider on gameObject.
 */
using UnityEngine;

public class TileData {

	public static TileData Air { get { return new TileData () { isAir = true }; } }

	public bool isAir;
	public GameObject type;
	public GameObject gameObject;
	public Color color;
	public Vector3 position;
	public int rotation;
	public int blockId = -1;
	public string blockData = "null";
	public PrefabData prefabData;

	public bool IsCollidingWith(BoxCollider collider) {
		return collider.bounds.Intersects (this.gameObject.GetComponent<BoxCollider>().bounds);
	}
}
