/*
 * Drives one tracked wall cube. While isSpilling is set, Update spawns an obstacle cube every
 * obstacleTime seconds. The obstacle is placed a tenth of the way from this cube toward roomCenter
 * and pushed further along that direction. EventGameOver clears isSpilling, which stops spawning.
 */
using UnityEngine;

public class Cube : MonoBehaviour {
	public GameObject obstacleCube;
	public bool isSpilling;
	public Vector3 roomCenter = Vector3.zero;

	private float obstaclePassedTime = 0;
	private float obstacleTime = 1.0f;
	
	private GameObject BuildCube(GameObject pcube, Vector3 pos, Color color){
		GameObject tempcube = Instantiate(pcube, pos, Quaternion.identity) as GameObject;
		tempcube.gameObject.renderer.material.color = color;
		tempcube.GetComponent<ParticleSystem>().Pause();
		tempcube.tag = "Cube";
		return tempcube;
	}

	void SpawnObstacle(Vector3 fromWhere){
		GameObject tempObs;
		Vector3 direction = roomCenter - fromWhere;
		// For a cube 10 units from the centre, the obstacle starts 1 unit inward and gets a force
		// of length 1.
		direction.Scale(new Vector3(0.1f, 0.1f, 0.1f));
		tempObs = BuildCube(obstacleCube, fromWhere + direction, new Color(Random.Range(0, 1),Random.Range(0.5f,0.7f), Random.Range(0.5f,0.7f)));
		tempObs.GetComponent<Rigidbody>().AddForce(direction);
	}

	void EventGameOver(){
		isSpilling = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(isSpilling){
			obstaclePassedTime+=Time.deltaTime;
			if(obstaclePassedTime>=obstacleTime){
				SpawnObstacle(transform.position);
				obstaclePassedTime = 0;
			}
		}
	}
}
