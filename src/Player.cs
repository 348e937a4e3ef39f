/*
 * Handles clicks until game over. Each frame it raycasts 200 units from the mouse. When the left
 * button goes down over a BadCube, it sends EventAddCube to the room's BuildRoomScript and shows
 * the raised patched count in playerGuiText. EventGameOver stops the clicks by setting isGameOver.
 */
using UnityEngine;


public class Player : MonoBehaviour {

	public GameObject playerGuiText;
	
	public GameObject room;
	
	public bool isGameOver;

	private BuildRoomScript roomScript;

	private int patchedCubeCount;
	private float passedTime;
	private bool isMouseLook;

	void LookingAtObjects(){
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 200.0f)){
			GameObject obj = hit.collider.gameObject;
			if(obj.CompareTag("BadCube")){
				if(Input.GetMouseButtonDown(0)){
					roomScript.SendMessage("EventAddCube",obj);
					UpdateStatusText();
				}			
			}
			Debug.DrawLine( ray.origin, hit.point);
		}
	}

	void UpdateStatusText(){
		patchedCubeCount+=1;
		playerGuiText.GetComponent<GUIText>().text = string.Format("You have patched {0}", patchedCubeCount);
	}

	void EventGameOver(){
		isGameOver = true;
	}
	
	// Use this for initialization
	void Start () {
		roomScript = room.GetComponent<BuildRoomScript>();
	}
	
	// Update is called once per frame
	void Update () {
		passedTime += Time.deltaTime;
		// passedTime starts at zero and only grows, so MouseLook is added once, on the first
		// frame.
		if(!isMouseLook && passedTime>=0){
			gameObject.AddComponent<MouseLook>();
			isMouseLook=true;
		}
		if(isGameOver){
			return;
		}
		LookingAtObjects();
	}
}
