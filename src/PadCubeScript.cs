using UnityEngine;

public class PadCubeScript : MonoBehaviour {
	public Vector3 roomCenter;

	void MoveWrapCube(){
		// The turn per frame scales with frame time, so the speed does not depend on the frame
		// rate.
		transform.RotateAround(roomCenter, Time.deltaTime/10.0f);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		MoveWrapCube();
	}

}
