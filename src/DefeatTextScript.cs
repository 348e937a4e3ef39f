using UnityEngine;

public class DefeatTextScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Needs a Renderer on this object. The text starts out black.
		renderer.material.color = new Color(0.0f, 0.0f, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
	}

}
