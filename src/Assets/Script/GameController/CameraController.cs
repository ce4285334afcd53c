/*
 * While flagCameraMove is set, turns the camera each late update to face the object tagged "Ball",
 * if there is one.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public bool flagCameraMove;

	void LateUpdate()
	{
		Transform target = GetTargetObjectTransform();
		if (flagCameraMove && target != null)
			transform.LookAt(target);
	}

	public Transform GetTargetObjectTransform()
	{
		GameObject ball = GameObject.FindWithTag("Ball");
		return (ball != null) ? ball.transform : null;
	}
}
