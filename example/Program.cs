// The start, in the host's place: builds the scene, runs frames for commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Simulated seconds since Main began, advanced 0.02 per frame and printed in each report; Main
	/// zeroes it because this static value outlives any earlier run in the same process.
	/// </summary>
	static float time;

	public static void Main () {
		Scene scene = new Scene();
		time = 0;
		// One frame runs before any command is read, so the first report already shows the scene
		// after its Start methods and first Update.
		Run(1, scene);
		string line;
		// Quit is checked before reading, so once a frame has called Application.Quit no further
		// line is consumed.
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			// An empty or blank line splits into no words, so word[0] throws and the line is
			// reported as an unknown command.
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = 1;
			try {
				switch (word[0]) {
				// Each frame is 0.02 s, so "wait 5" gives 250 frames; "wait 0" runs no frame but
				// still prints a report.
				case "wait": frames = (int)Math.Round(Number(word[1]) / 0.02f); break;
				case "mouse": Input.mousePosition = new Vector3(Number(word[1]), Number(word[2]), 0); break;
				// Engine.Frame clears pressed buttons, keys and axes at its end, so click, key and
				// look act only in the first frame of the following run; the mouse position is
				// kept.
				case "click": Input.buttonsDown.Add(0); break;
				case "look": Input.axes["Mouse X"] = Number(word[1]); Input.axes["Mouse Y"] = Number(word[2]); break;
				case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(word[1])); break;
				default: throw new FormatException();
				}
			} catch (Exception) {
				Console.WriteLine("unknown command: " + line + " (wait S, mouse X Y, click, look DX DY, key Escape)");
				continue;
			}
			Run(frames, scene);
		}
		Console.WriteLine(Application.quit ? "Application.Quit was called: the game ends." : "End of input.");
	}

	static float Number (string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Run (int frames, Scene scene) {
		for (int i = 0; i < frames && !Application.quit; i++) {
			Engine.Frame(0.02f);
			time += 0.02f;
		}
		BuildRoomScript room = scene.roomScript;
		Console.WriteLine("time {0:0.00} s   red cubes {1}   yellow cubes {2}   obstacles {3}", time, room.cubeLeft, room.removedCubes.Count,
			Engine.objects.FindAll(o => o.activeSelf && o.GetComponent<ObstacleCube>()).Count);
		// A GUIText that was destroyed or never given text is skipped.
		foreach (GameObject text in new[] { scene.status, scene.instructions, scene.defeat }) {
			GUIText gui = text.GetComponent<GUIText>();
			if (gui && gui.text != null) Console.WriteLine(text.name + ": " + gui.text.Replace("\n", " "));
		}
		// Frame clears GUI.drawn before OnGUI, so only the last frame's labels are listed.
		foreach (Rect r in GUI.drawn) Console.WriteLine("cursor image drawn at {0}, {1}", r.x, r.y);
		string view = "";
		Camera cam = Camera.main;
		foreach (GameObject cube in room.removedCubes) {
			Vector3 p = cam.WorldToScreenPoint(cube.transform.position);
			// Truncates to whole pixels, and the ray is then cast back through that pixel.
			p = new Vector3((int)p.x, (int)p.y, p.z);
			RaycastHit hit;
			// A yellow cube is listed only if it is in front of the camera, on screen, and the
			// first collider within 200 units along the ray through its pixel is its own, so cubes
			// hidden behind others are left out.
			if (p.z > 0 && p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height
				&& Physics.Raycast(cam.ScreenPointToRay(p), out hit, 200) && hit.collider.gameObject == cube)
				view += $" ({p.x}, {p.y})";
		}
		Console.WriteLine("yellow cubes in view, at pixels:" + (view == "" ? " none" : view));
	}
}
