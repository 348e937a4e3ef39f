using UnityEngine;

public class MenuInput : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Application.Quit has no effect inside the editor.
		if ( Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}
}
