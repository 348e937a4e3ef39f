/*
 * Builds a hollow box of coloured cubes around this object's position, then, on a timer that
 * speeds up, turns random tracked cubes into spilling ones until the player repaints them. Start
 * computes roomCenter, allocates both lists and calls BuildRoom. After that, Update drives
 * RemoveCube and BuildStair. Tracked cubes sit in cubes with tag Cube; RemoveCube moves one to
 * removedCubes with tag BadCube, and EventAddCube, received by message, moves it back. cubeLeft is
 * raised and lowered alongside cubes. EventGameOver passes the message on to every removed cube.
 */
using UnityEngine;
using System.Collections;

public class BuildRoomScript : MonoBehaviour {

	public GameObject padCube;
	public GameObject cube;
	public int w;
	public int h;
	public int l;
	public float cubeSize;
	public int cubeLeft;

	public ArrayList cubes;
	public ArrayList removedCubes;
	public Vector3 roomCenter = Vector3.zero;
	
	private float passedTime;
	private float thresholdTime = 3.0f;
	private int stairCount;

	/// <summary>
	/// Tracked cubes need ParticleSystem and Cube components on the prefab, and the cubes list must
	/// already exist, so this only works after Start has allocated it.
	/// </summary>
	GameObject BuildCube(GameObject pcube, Vector3 pos, Color color, bool isTracked, bool isRigid){
		GameObject tempcube = Instantiate(pcube, pos, Quaternion.identity) as GameObject;
		tempcube.gameObject.renderer.material.color = color;
		if(isTracked){
			tempcube.GetComponent<ParticleSystem>().Pause();
			tempcube.GetComponent<Cube>().roomCenter = roomCenter;
			tempcube.tag = "Cube";
			cubes.Add(tempcube);
		}
		if(isRigid){
			tempcube.AddComponent<Rigidbody>();
		}
		return tempcube;
	}

	void BuildRoom(){
		for(int i =0; i<w;i++){
			for(int j =0;j<h;j++){
				// Only entry 0 of each colour triple is used on walls. The integer overload
				// Random.Range(0,1) always returns 0, so the wall colour has 0.9–1.0 red and zero
				// green and blue.
				Color[] facecolors = new Color[] { new Color(Random.Range(0.9f ,1.0f), Random.Range(0,1),Random.Range(0,1)), 
					new Color(Random.Range(0,1), Random.Range(0.9f,1.0f),Random.Range(0,1)),
					new Color(Random.Range(0,1), Random.Range(0,1),Random.Range(0.9f,1.0f))};
				// Front and back walls sit at z offsets 0 and (l+1)*cubeSize, and their cells are
				// shifted by one. For example, with w=2 and cubeSize=1 they fill x offsets 1 and
				// 2, leaving x offsets 0 and 3 for the side walls.
				Vector3 tempPos = new Vector3 ( transform.position.x + (i+1) * cubeSize, transform.position.y+(j+1) * cubeSize, transform.position.z);
				BuildCube(cube, tempPos, facecolors[0], true, false);
				tempPos = new Vector3 ( transform.position.x + (i+1) * cubeSize, transform.position.y+(j+1) * cubeSize, transform.position.z+(l+1) * cubeSize);
				BuildCube(cube, tempPos, facecolors[0], true, false);
			}
		}
		for(int i =0; i<w;i++){
			for(int j =0;j<l;j++){
				Color[] facecolors = new Color[] { new Color(Random.Range(0.9f ,1.0f), Random.Range(0,1),Random.Range(0,1)), 
					new Color(Random.Range(0,1), Random.Range(0.9f,1.0f),Random.Range(0,1)),
					new Color(Random.Range(0,1), Random.Range(0,1),Random.Range(0.9f,1.0f))};
				Vector3 tempPos = new Vector3 ( transform.position.x + (i+1) * cubeSize, transform.position.y+(h+1) * cubeSize, transform.position.z+(j+1) * cubeSize);
				BuildCube(cube, tempPos, facecolors[0], true, false);								
				// The floor at y offset 0 is built untracked, so RemoveCube can never pick a floor
				// cube.
				tempPos = new Vector3 ( transform.position.x + (i+1) * cubeSize, transform.position.y, transform.position.z+(j+1) * cubeSize);
				BuildCube(cube, tempPos, facecolors[1], false, false);				
			}
		}
		//Right Left
		for(int i =0; i<l;i++){
			for(int j =0;j<h;j++){
				Color[] facecolors = new Color[] { new Color(Random.Range(0.9f ,1.0f), Random.Range(0,1),Random.Range(0,1)), 
					new Color(Random.Range(0,1), Random.Range(0.9f,1.0f),Random.Range(0,1)),
					new Color(Random.Range(0,1), Random.Range(0,1),Random.Range(0.9f,1.0f))};
				Vector3 tempPos = new Vector3 ( transform.position.x , transform.position.y + (j+1)*cubeSize, transform.position.z+(i+1) * cubeSize);
				BuildCube(cube, tempPos, facecolors[0], true, false);
				tempPos = new Vector3 ( transform.position.x + (w+1) * cubeSize , transform.position.y + (j+1) * cubeSize, transform.position.z+(i+1) * cubeSize);
				BuildCube(cube, tempPos, facecolors[0], true, false);
			}
		}
		// The tracked count is 2wh + wl + 2lh; for w=h=l=2 that is 8+4+8=20.
		cubeLeft = cubes.Count;
	}

	void PreparePadCube(GameObject pcube){
		pcube.GetComponent<PadCubeScript>().roomCenter = roomCenter;
	}

	void BuildStair(){
		Vector3 tempPos;
		GameObject tempcube;
		// Each call adds h-2 pad cubes on each of two runs, rising one cubeSize per step. One run
		// climbs as x grows and the other descends from x offset h-1, at z offsets 2 and l-1. When
		// h is 2 or less, nothing is built.
		for(int i=0;i<h-2;i++){
			Color[] reverseColor = new Color[] { new Color(Random.Range(0.2f ,0.5f), Random.Range(0.0f,0.0f),Random.Range(0.0f,0.0f)), 
					new Color(Random.Range(0,1), Random.Range(0.9f,1.0f),Random.Range(0,1)),
					new Color(Random.Range(0,1), Random.Range(0,1),Random.Range(0.9f,1.0f))};
			tempPos = new Vector3 (transform.position.x + (i+2) * cubeSize, transform.position.y + (i+1)*cubeSize, transform.position.z + 2 * cubeSize);
			tempcube = BuildCube(padCube, tempPos, reverseColor[0], false, false);
			PreparePadCube(tempcube);
			tempPos = new Vector3 (transform.position.x + (h-1-i) * cubeSize, transform.position.y + (i+1)*cubeSize, transform.position.z + (l-1) * cubeSize);
			tempcube = BuildCube(padCube, tempPos, reverseColor[0], false, false);
			PreparePadCube(tempcube);
		}
	}
	
	/// <summary>
	/// The guard relies on cubeLeft matching cubes.Count. The integer Random.Range excludes its
	/// maximum, so cubePos is a valid index.
	/// </summary>
	void RemoveCube(){
		if(cubeLeft>0){
			GameObject tempcube;
			int cubePos = Random.Range(0, cubes.Count);
			tempcube = cubes[cubePos] as GameObject;
			tempcube.gameObject.renderer.material.color = new Color(Random.Range(0.9f, 1.0f), Random.Range(0.9f, 1.0f),Random.Range(0,1));
			tempcube.GetComponent<Cube>().isSpilling = true;
			tempcube.tag = "BadCube";
			cubes.RemoveAt(cubePos);
			removedCubes.Add(tempcube);
			cubeLeft--;
		}
	}

	/// <summary>
	/// Player sends this with the clicked BadCube; it undoes every change RemoveCube made.
	/// </summary>
	void EventAddCube(GameObject pcube){
		pcube.renderer.material.color = new Color(Random.Range(0.9f, 1.0f), Random.Range(0,1), Random.Range(0,1));
		pcube.tag = "Cube";
		pcube.GetComponent<ParticleSystem>().Stop();
		pcube.GetComponent<Cube>().isSpilling = false;
		cubes.Add(pcube);
		removedCubes.Remove(pcube);
		cubeLeft++;
	}

	void EventGameOver(){
		foreach(GameObject cube in removedCubes){
			cube.SendMessage("EventGameOver");
		}
	}
	// Use this for initialization
	void Start () {
		// roomCenter must be set before BuildRoom, because BuildCube copies it into each tracked
		// cube.
		roomCenter = new Vector3 ( 
		                          transform.position.x + w*cubeSize/2 
		                          , transform.position.y +h*cubeSize/2 
		                          , transform.position.z + l*cubeSize/2);
		cubes = new ArrayList ();
		removedCubes = new ArrayList ();
		BuildRoom ();
	}
	
	// Update is called once per frame
	void Update () {
		passedTime += Time.deltaTime;
		// The threshold starts at 3 s and shrinks 5% per removal (3.0 → 2.85 → 2.7075) until it
		// drops below 0.2 after 53 shrinks.
		if(passedTime>=thresholdTime){
			RemoveCube();
			passedTime = 0;
			if(thresholdTime>=0.2f){
				thresholdTime*=0.95f;
			}else {
				print ("Maxed out");
			}
			// Because the shrink happens first, the threshold is already below 3.0 on the first
			// removal. Stairs are then built on each removal while stairCount is 0..20, 21 times
			// in all.
			if(thresholdTime<3.0f && stairCount<=20){
				stairCount ++;
				BuildStair();
			}
		}
	}
}
