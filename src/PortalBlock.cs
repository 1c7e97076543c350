/*
 * Drives one portal tile: Setup stores its ID, position and mode, finds the "moving-ring" and
 * "base-ring" children and tints both materials, then Update animates the moving ring every frame.
 * Update does nothing until Setup has set ringObject.
 */
using UnityEngine;

public class PortalBlock : MonoBehaviour {

	public enum PortalMode {
		INLET, OUTLET, UNSET
	}

	/// <summary>
	/// -1 means unlinked; LevelMatrix resolves it into destinationBlock.
	/// </summary>
	public int destID = -1;
	public int portalID = -1;
	public PortalMode mode = PortalMode.UNSET;
	public PortalBlock destinationBlock;
	public Vector2 connectorPos = Vector2.zero;
	public Vector3 worldPos = Vector3.zero;

	GameObject ringObject;
	GameObject baseObject;
	MeshRenderer meshRenderer;
	Color ringColor;

	public void Setup(int id, LevelMatrix level, Vector3 worldPos, Color tileColor, Material material, PortalBlock.PortalMode mode) {
		portalID = id;
		this.worldPos = worldPos;
		this.mode = mode;
		ringObject = transform.Find ("moving-ring").gameObject;
		baseObject = transform.Find ("base-ring").gameObject;
		ringColor = tileColor;
		meshRenderer = ringObject.GetComponent<MeshRenderer> ();
		ringObject.GetComponent<MeshRenderer> ().material.SetColor ("_EmissionColor", tileColor);
		baseObject.GetComponent<MeshRenderer> ().material.SetColor ("_EmissionColor", tileColor);
		ringObject.GetComponent<MeshRenderer> ().material.SetColor ("_BlendColor", tileColor);
		baseObject.GetComponent<MeshRenderer> ().material.SetColor ("_BlendColor", tileColor);
	}

	void Update() {
		if (ringObject != null) {
			Vector3 pos = ringObject.transform.position;
			// Moves the ring 0.02 per frame, unscaled by frame time, down for inlets and up
			// otherwise, and fades it to 1 minus its height, so height 0.25 gives alpha 0.75.
			float height = (pos.y + 0.02f * (mode == PortalMode.INLET ? -1 : 1)).Mod (1);
			pos.y = height;
			ringObject.transform.position = pos + worldPos.y * Vector3.up;
			ringColor.a = 1f - height;
			meshRenderer.material.SetColor ("_BlendColor", ringColor);
		}
	}
}
