/*
 * Forwards trigger enter and exit events to the owning Robot.
 */
using UnityEngine;

public class RobotCollider : MonoBehaviour {
	public Robot robot;
	void OnTriggerEnter(Collider col) {
		robot.OnCollision(col, true);
	}
	void OnTriggerExit(Collider col) {
		robot.OnCollision(col, false);
	}
}
