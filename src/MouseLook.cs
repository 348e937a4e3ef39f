using UnityEngine;

/// <summary>
/// Turns this object with the mouse: yaw about the world up axis, pitch about its own x axis.
/// </summary>
public class MouseLook : MonoBehaviour {
	public float sensitivityX = 15.0f;
	public float sensitivityY = 15.0f;

	// Update is called once per frame
	void Update () {
		float yaw = Input.GetAxis("Mouse X") * sensitivityX;
		float pitch = Input.GetAxis("Mouse Y") * sensitivityY;
		transform.rotation = Quaternion.Euler(0, yaw, 0) * transform.rotation * Quaternion.Euler(-pitch, 0, 0);
	}
}
