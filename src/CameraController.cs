/*
 * Orbits the camera around a target point. A right-button drag that starts off the GUI turns the
 * camera about the vertical axis and tilts it within a bounded range. The scroll wheel moves it
 * along its view direction. SetHeight raises it together with the edit plane and re-aims it at the
 * target.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public IUserInterface userInterface;
	public float rotateSenibility = 2f;
	public float moveSensibility = 1f;
	public float zoomSmooth = 10f;
	public float maxZoom = 2.2f;
	public float minZoom = -1.6f;
	public Transform targetObject;
	public EditorUI editorUI;
	private Vector3 centerPoint;
	private Vector3 lastPosition;
	private float lastHeight;
	private bool isMouseDown;
	private float zoomDist;
	private float xAngle;

	[NonSerialized]
	public bool hasMoved;

	private void Start()
	{
		centerPoint = targetObject.transform.position;
		lastPosition = transform.position;
		lastHeight = 0f;
		transform.LookAt(centerPoint);
	}

	private void Update()
	{
		// While portals are being edited, all camera input is ignored, including the release of a
		// drag already in progress.
		if (editorUI != null && editorUI.portalEditMode)
			return;
		// A drag can only begin when the press is not over the GUI, so dragging a slider does not
		// also rotate the view.
		if (Input.GetMouseButtonDown(1) && !userInterface.IsMouseOverGui())
		{
			isMouseDown = true;
		}
		if (Input.GetMouseButtonUp(1))
		{
			isMouseDown = false;
		}
		if (Input.GetMouseButton(1) && isMouseDown)
		{
			var mouseY = Input.GetAxis("Mouse Y");
			transform.RotateAround(centerPoint, Vector3.up, Input.GetAxis("Mouse X") * rotateSenibility);
			xAngle += mouseY;
			if (xAngle > -33f && xAngle < 33f)
			{
				transform.RotateAround(centerPoint, transform.TransformDirection(Vector3.left), mouseY * rotateSenibility);
			}
			else
			{
				xAngle -= mouseY;
			}
		}
		// Holding left shift or left ctrl zeroes the zoom, because shift plus scroll is used by
		// EditingGrid to change the edit height.
		var zoomFactor = (Input.GetKey("left shift") ? 0 : 1) * (Input.GetKey("left ctrl") ? 0 : 1);
		var axis = Input.GetAxis("Mouse ScrollWheel") * zoomFactor;
		zoomDist += axis;
		if (zoomDist > minZoom && zoomDist < maxZoom)
		{
			transform.position += transform.forward * axis * zoomSmooth;
			// Only x and z are compared, because lastPosition keeps its own y, so a zoom step that
			// only changes height leaves hasMoved false.
			hasMoved = !lastPosition.Equals(new Vector3(transform.position.x, lastPosition.y, transform.position.z));
			lastPosition = new Vector3(transform.position.x, lastPosition.y, transform.position.z);
		}
		else
		{
			zoomDist -= axis;
		}
	}

	public void SetHeight(float height)
	{
		// The height change is truncated to whole units. For example, going from lastHeight 0 to
		// height 2.7 moves the camera up by 2, and then going to 3.2 moves it by (int)0.5 = 0.
		var heightChange = (int)(height - lastHeight);
		transform.position = new Vector3(transform.position.x, transform.position.y + heightChange, transform.position.z);
		centerPoint = targetObject.position;
		transform.LookAt(centerPoint);
		lastHeight = height;
	}
}
