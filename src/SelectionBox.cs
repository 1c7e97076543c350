/*
 * Draws the twelve edges of an axis-aligned box spanned by startPosition and endPosition. In the
 * editor it draws them as gizmos offset by the object's world position, ignoring rotation and
 * scale. At Start it builds one LineRenderer child per edge in local space, so the lines follow
 * the transform. Update only records the last seen corners and position. AddLine skips an edge
 * whose child already exists.
 */
using UnityEngine;

public class SelectionBox : MonoBehaviour {

	/// <summary>
	/// Opposite corners of the box, relative to this object.
	/// </summary>
	public Vector3 startPosition, endPosition;
	public float lineWidth = 0.05f;
	public Color boxColor;
	public Material lineMaterial;

	/// <summary>
	/// The corners and position as of the last Update.
	/// </summary>
	Vector3 sPosVec, ePosVec, tPosVec;

	void OnDrawGizmos() {
		Vector3 pos = transform.position;
		// Draws the three edges from startPosition and the three from endPosition.
		Gizmos.DrawLine(startPosition + pos, new Vector3(endPosition.x,startPosition.y,startPosition.z) + pos);
		Gizmos.DrawLine(startPosition + pos, new Vector3(startPosition.x,endPosition.y,startPosition.z) + pos);
		Gizmos.DrawLine(startPosition + pos, new Vector3(startPosition.x,startPosition.y,endPosition.z) + pos);		
		Gizmos.DrawLine(endPosition + pos, new Vector3(startPosition.x,endPosition.y,endPosition.z) + pos);
		Gizmos.DrawLine(endPosition + pos, new Vector3(endPosition.x,startPosition.y,endPosition.z) + pos);
		Gizmos.DrawLine(endPosition + pos, new Vector3(endPosition.x,endPosition.y,startPosition.z) + pos);

		// The remaining six edges join the other corners.
		Gizmos.DrawLine(new Vector3(endPosition.x,startPosition.y,startPosition.z) + pos, new Vector3(endPosition.x,endPosition.y,startPosition.z) + pos);
		Gizmos.DrawLine(new Vector3(endPosition.x,startPosition.y,startPosition.z) + pos, new Vector3(endPosition.x,startPosition.y,endPosition.z) + pos);

		Gizmos.DrawLine(new Vector3(startPosition.x,endPosition.y,startPosition.z) + pos, new Vector3(endPosition.x,endPosition.y,startPosition.z) + pos);
		
		Gizmos.DrawLine(new Vector3(startPosition.x,startPosition.y,endPosition.z) + pos, new Vector3(startPosition.x,endPosition.y,endPosition.z) + pos);
		Gizmos.DrawLine(new Vector3(startPosition.x,endPosition.y,endPosition.z) + pos, new Vector3(startPosition.x,endPosition.y,startPosition.z) + pos);
		Gizmos.DrawLine(new Vector3(startPosition.x,startPosition.y,endPosition.z) + pos, new Vector3(endPosition.x,startPosition.y,endPosition.z) + pos);
	}

	// Use this for initialization
	void Start () {
		//Begin Line Creation
		Vector3 pos = Vector3.zero;
		// pos is zero because the lines use local space under this transform.
		AddLine (startPosition + pos, new Vector3(endPosition.x,startPosition.y,startPosition.z)+pos, boxColor, lineWidth);
		AddLine (startPosition + pos, new Vector3(startPosition.x,endPosition.y,startPosition.z)+pos, boxColor, lineWidth);
		AddLine (startPosition + pos, new Vector3(startPosition.x,startPosition.y,endPosition.z)+pos, boxColor, lineWidth);
		AddLine (endPosition + pos, new Vector3(startPosition.x,endPosition.y,endPosition.z)+pos, boxColor, lineWidth);
		AddLine (endPosition + pos, new Vector3(endPosition.x,startPosition.y,endPosition.z)+pos, boxColor, lineWidth);
		AddLine (endPosition + pos, new Vector3(endPosition.x,endPosition.y,startPosition.z)+pos, boxColor, lineWidth);

		AddLine (new Vector3(endPosition.x,startPosition.y,startPosition.z)+pos, new Vector3(endPosition.x,endPosition.y,startPosition.z)+pos, boxColor, lineWidth);
		AddLine (new Vector3(endPosition.x,startPosition.y,startPosition.z)+pos, new Vector3(endPosition.x,startPosition.y,endPosition.z)+pos, boxColor, lineWidth);

		AddLine (new Vector3(startPosition.x,endPosition.y,startPosition.z)+pos, new Vector3(endPosition.x,endPosition.y,startPosition.z)+pos, boxColor, lineWidth);
		
		AddLine (new Vector3(startPosition.x,startPosition.y,endPosition.z)+pos, new Vector3(startPosition.x,endPosition.y,endPosition.z)+pos, boxColor, lineWidth);
		AddLine (new Vector3(startPosition.x,endPosition.y,endPosition.z)+pos, new Vector3(startPosition.x,endPosition.y,startPosition.z)+pos, boxColor, lineWidth);
		AddLine (new Vector3(startPosition.x,startPosition.y,endPosition.z)+pos, new Vector3(endPosition.x,startPosition.y,endPosition.z)+pos, boxColor, lineWidth);
		//Finish Line Creation
	}

	void Update() {
		// Stores the current corners and position whenever any of them differs from the stored
		// values.
		if(!startPosition.Equals(sPosVec) || !endPosition.Equals(ePosVec) || !transform.position.Equals(tPosVec)) {
			sPosVec = startPosition;
			ePosVec = endPosition;
			tPosVec = transform.position;
		}
	}
	
	void ClearChildren() {
		for(int i = 0; i < transform.childCount; i++) {
			// DestroyImmediate removes the child at once rather than at the end of the frame.
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
	}

	void AddLine(Vector3 start, Vector3 end, Color color, float width) {
		GameObject cLine = new GameObject();
		// The name is built from both endpoints, so it identifies the edge. The "BoxLine" tag must
		// be defined in the project or setting it throws.
		cLine.name = start.ToString() + "." + end.ToString();
		cLine.tag = "BoxLine";
		// The new object is not parented yet, so Find only sees existing edges. A duplicate is
		// destroyed at once.
		if(transform.Find(cLine.name)) {
			DestroyImmediate(cLine);
			return;
		}
		cLine.transform.parent = transform;
		cLine.transform.localPosition = Vector3.zero;
		cLine.AddComponent<LineRenderer>();
		LineRenderer lR = cLine.GetComponent<LineRenderer>();
		// Each line gets its own copy of lineMaterial.
		lR.material = new Material(lineMaterial);
		// Positions are in this object's local space, so moving it moves the box.
		lR.useWorldSpace = false;
		lR.SetColors(color,color);
		lR.SetWidth(width,width);
		lR.SetPosition(0,start);
		lR.SetPosition(1,end);
	}
}
