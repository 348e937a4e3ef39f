using UnityEngine;

/// <summary>
/// Holds the water's one shared material and hands it to each tile about to be drawn, so that
/// what is written to it reaches every tile.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Fluvio Example Project/Water4/Water Base")]
public class FluvioWaterBase : MonoBehaviour {
	public Material sharedMaterial;

	public void WaterTileBeingRendered (Transform tr, Camera currentCam) {
		if (tr && tr.renderer) {
			tr.renderer.sharedMaterial = sharedMaterial;
		}
	}
}
