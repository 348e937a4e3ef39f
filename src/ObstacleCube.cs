using UnityEngine;

public class ObstacleCube : MonoBehaviour {

	private float passedTime;
	private float looseRigidTime = 5.0f;
	private float killTime = 10.0f; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		passedTime += Time.deltaTime;
		// Physics stops at 5 seconds, so the obstacle freezes in place. It is destroyed at 10.
		if(passedTime>=looseRigidTime){
			Destroy(GetComponent<Rigidbody>());
		}
		if(passedTime>=killTime){
			Destroy(gameObject);
		}
	}
}
