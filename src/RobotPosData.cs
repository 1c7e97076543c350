/*
 * Plain holder for one snapshot of a robot's position, rotation, turning and falling state.
 */
using UnityEngine;

public class RobotPosData {

	public Vector3 positionVec;
	public Quaternion rotationQuat;
	public bool isTurning;
	public float rotation;
	public float targetRotation;
	public Vector3 worldPos;
	public Robot.Direction dirOverride;
	public float turnDirection;
	public int facing;
	public float fallSpeed;

	/// <summary>
	/// The arguments go to the fields of the same names in the same order, so a call must give all
	/// ten in that order.
	/// </summary>
	public RobotPosData(Vector3 positionVec, Quaternion rotationQuat, bool isTurning, float rotation, float targetRotation,
		Vector3 worldPos, Robot.Direction dirOverride, float turnDirection, int facing, float fallSpeed) {
		this.positionVec = positionVec;
		this.rotationQuat = rotationQuat;
		this.isTurning = isTurning;
		this.rotation = rotation;
		this.targetRotation = targetRotation;
		this.worldPos = worldPos;
		this.dirOverride = dirOverride;
		this.turnDirection = turnDirection;
		this.facing = facing;
		this.fallSpeed = fallSpeed;
	}
}
