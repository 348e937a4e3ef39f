/*
 * Passes each render of this tile, with its transform and the current camera, to a planar
 * reflection and a water base. Unless they are assigned in the inspector, both are looked up on
 * the parent, or on this object if it has no parent.
 */
using UnityEngine;




[ExecuteInEditMode]
[AddComponentMenu("Fluvio Example Project/Water4/Water Tile")]
public class FluvioWaterTile : MonoBehaviour {
	public FluvioPlanarReflection reflection;
	public FluvioWaterBase waterBase;

	public void Start()
	{
		AcquireComponents();
	}

	void AcquireComponents()
	{
		if(!reflection) 
		{
			if(transform.parent)
			{
				reflection = transform.parent.GetComponent<FluvioPlanarReflection>();
			}
			else
			{
				reflection = transform.GetComponent<FluvioPlanarReflection>();
			}
		}
		
		if(!waterBase)
		{
			if(transform.parent)
			{
				waterBase = transform.parent.GetComponent<FluvioWaterBase>();
			}
			else
			{
				waterBase = transform.GetComponent<FluvioWaterBase>();
			}
		}
		
	}

	public void OnWillRenderObject ()
	{
		// Either component may be absent; each call is skipped on its own.
		if (reflection)
			reflection.WaterTileBeingRendered (transform, Camera.current);
		if (waterBase)
			waterBase.WaterTileBeingRendered (transform, Camera.current);
	}

}
