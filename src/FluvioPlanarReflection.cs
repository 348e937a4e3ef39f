using UnityEngine;

/// <summary>
/// Puts its reflection camera at the mirror image of the drawing camera in the plane of the tile
/// being drawn.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Fluvio Example Project/Water4/Planar Reflection")]
public class FluvioPlanarReflection : MonoBehaviour {
	public Camera reflectionCamera;

	static Vector3 Mirror (Vector3 v, Vector3 normal) {
		return v - normal * (2 * Vector3.Dot(v, normal));
	}

	public void WaterTileBeingRendered (Transform tr, Camera currentCam) {
		if (!reflectionCamera) {
			// Disabled, so it is only drawn through Render below.
			reflectionCamera = new GameObject("Reflection Camera").AddComponent<Camera>();
			reflectionCamera.enabled = false;
		}
		Transform from = currentCam.transform;
		reflectionCamera.transform.position = tr.position + Mirror(from.position - tr.position, tr.up);
		reflectionCamera.transform.rotation = Quaternion.LookRotation(Mirror(from.forward, tr.up), Mirror(from.up, tr.up));
		reflectionCamera.Render();
	}
}
