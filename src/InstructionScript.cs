using UnityEngine;

public class InstructionScript : MonoBehaviour {

	private float passedTime = 0;

	// Use this for initialization
	void Start () {
		GetComponent<GUIText>().text = "Your goal is to paint all yellow cubes back to red\nbefore the whole room becomes the bright yellow!! Good luck";
	}
	
	// Update is called once per frame
	void Update () {
		passedTime += Time.deltaTime;
		// The instructions show for 10 seconds, then the GUIText is removed.
		if(passedTime>=10.0f){
			Destroy(GetComponent<GUIText>());
		}
	}
}
