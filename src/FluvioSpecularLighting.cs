/*
 * Every frame, including in edit mode, copies specularLight's forward direction into the water
 * base's shared material as _WorldLightDir.
 */
using UnityEngine;




[ExecuteInEditMode]
[RequireComponent (typeof(FluvioWaterBase))]
[AddComponentMenu("Fluvio Example Project/Water4/Specular Lighting")]
public class FluvioSpecularLighting : MonoBehaviour {

	public Transform specularLight;
	private FluvioWaterBase waterBase;
	
	public void  Start (){
		waterBase = gameObject.GetComponent<FluvioWaterBase>();
	}
	
	public void  Update (){
		// Looks the water base up again if Start has not set it or it has gone.
		if (!waterBase) {
			waterBase = gameObject.GetComponent<FluvioWaterBase>();
		}
		if (specularLight && waterBase.sharedMaterial) {
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
		}
	}
	
}
