// What the game's scene holds, built in code and wired as the Inspector would. The tests use it too.
using UnityEngine;
using Type = System.Type;

/// <summary>
/// Every field is public so the start and the tests can reach each object directly.
/// </summary>
public class Scene {
	public GameObject room, player, status, instructions, defeat, world, light, water, tile;
	public BuildRoomScript roomScript;

	public Scene () {
		// Reset empties the object list, input and quit flag left from any earlier scene, since
		// the tests build many scenes in one process.
		Engine.Reset();
		// The prefabs are inactive, so Engine.Live skips them: they get no Start or Update and no
		// collider for raycasts; only their clones from Instantiate, which are active, take part.
		GameObject obstacle = Prefab("Obstacle", typeof(Renderer), typeof(Collider), typeof(ParticleSystem), typeof(Rigidbody), typeof(ObstacleCube));
		GameObject cube = Prefab("Cube", typeof(Renderer), typeof(Collider), typeof(ParticleSystem), typeof(Cube));
		// Clones copy this field, so every cube made from the prefab can reach the obstacle
		// prefab.
		cube.GetComponent<Cube>().obstacleCube = obstacle;
		room = Make("Room", typeof(BuildRoomScript));
		roomScript = room.GetComponent<BuildRoomScript>();
		// The tests overwrite w, h and l after construction and before the first frame.
		roomScript.w = roomScript.h = roomScript.l = 10;
		roomScript.cubeSize = 1;
		roomScript.cube = cube;
		roomScript.padCube = Prefab("PadCube", typeof(Renderer), typeof(Collider), typeof(PadCubeScript));

		status = Make("Status", typeof(GUIText));
		instructions = Make("Instructions", typeof(GUIText), typeof(InstructionScript));
		defeat = Make("DefeatText", typeof(GUIText), typeof(Renderer), typeof(DefeatTextScript));
		player = Make("Player", typeof(Camera), typeof(Player));
		// The tag makes this camera Camera.main, which the start uses for its view report.
		player.tag = "MainCamera";
		player.transform.position = new Vector3(5.5f, 5.5f, 5.5f);
		Player p = player.GetComponent<Player>();
		p.playerGuiText = status;
		p.room = room;

		world = Make("World", typeof(WorldState), typeof(MenuInput));
		WorldState state = world.GetComponent<WorldState>();
		state.lostText = defeat.GetComponent<GUIText>();
		// This 32 by 32 size reappears in the cursor rectangle the tests expect.
		state.cursorImage = new Texture { width = 32, height = 32 };
		state.player = player;
		state.room = room;

		light = new GameObject("Light");
		light.transform.rotation = Quaternion.Euler(50, 30, 0);
		// FluvioGerstnerDisplace brings a FluvioWaterBase with it, as a test shows, and the next
		// line relies on that.
		water = Make("Water", typeof(FluvioGerstnerDisplace), typeof(FluvioPlanarReflection), typeof(FluvioSpecularLighting));
		water.GetComponent<FluvioWaterBase>().sharedMaterial = new Material();
		water.GetComponent<FluvioSpecularLighting>().specularLight = light.transform;
		tile = Make("Tile", typeof(Renderer), typeof(FluvioWaterTile));
		tile.transform.position = new Vector3(5.5f, -2, 5.5f);
		// Parented to the water, the tile uses the water's shared material and reflection. Worked:
		// the camera at height 5.5 mirrors in the tile's plane at -2 to -9.5.
		tile.transform.parent = water.transform;
	}

	/// <summary>
	/// Components are added in the listed order, each after any it requires.
	/// </summary>
	public static GameObject Make (string name, params Type[] types) {
		GameObject go = new GameObject(name);
		foreach (Type type in types) go.AddComponent(type);
		return go;
	}

	static GameObject Prefab (string name, params Type[] types) {
		GameObject go = Make(name, types);
		go.SetActive(false);
		return go;
	}
}
