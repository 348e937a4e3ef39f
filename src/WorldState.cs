/*
 * Each frame checks the room's remaining cube count and, once it is zero, shows a rotating black
 * Game Over text, messaging the player and room only once; OnGUI draws a custom cursor.
 */
using UnityEngine;

public class WorldState:MonoBehaviour {
    public GUIText lostText;
    public Texture cursorImage;
    public GameObject player;
    public GameObject room;
    private BuildRoomScript roomScript; 
    private bool showLostText;

    private void GameOver() {
        // The flag limits text setup and EventGameOver messages to the first zero-cube frame.
        if (!showLostText) {
            lostText.guiText.text = "Game Over";
            lostText.renderer.material.color = new Color(0,0,0);
            showLostText = true;
            player.SendMessage("EventGameOver");
            room.SendMessage("EventGameOver");
        }

        // Repeats each frame while no cubes remain, keeping rotation speed frame-rate independent.
        if (showLostText) {                     
            lostText.transform.Rotate((100 * Time.deltaTime), (40 * Time.deltaTime), (40 * Time.deltaTime));
        }
    }

    private void OnGUI () {
        var mousePos = Input.mousePosition;
        // Flips bottom-up mouse y into top-down GUI y, placing the image 20 pixels left of the
        // pointer and its bottom 20 below it.
        var cursorRect = new Rect(mousePos.x-20, Screen.height - mousePos.y - cursorImage.height + 20, cursorImage.width, cursorImage.height);
        GUI.Label(cursorRect, cursorImage);
    }

    private void Start() {
        Screen.showCursor = false;
        roomScript = room.GetComponent<BuildRoomScript>();
        showLostText = false;
    }

    private void Update () {
        if (roomScript.cubeLeft == 0) {
            GameOver();
        }

    }

}
