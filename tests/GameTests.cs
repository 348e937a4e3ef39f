// The game's jobs, run through the start's scene and the stand-in's frame loop.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds a fresh Scene, which resets the shared static engine state, so the tests run
/// one at a time.
/// </summary>
public class GameTests {
	/// <summary>
	/// Room size is set after construction but before any frame runs.
	/// </summary>
	static Scene Play (float seconds, int w = 10, int h = 10, int l = 10) {
		Scene s = new Scene();
		s.roomScript.w = w;
		s.roomScript.h = h;
		s.roomScript.l = l;
		Run(seconds);
		return s;
	}

	static void Run (float seconds) {
		// Frames = round(seconds / 0.02), so 3.02 s gives 151 frames, with the same 0.02 s step as
		// the start.
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(0.02f);
	}

	/// <summary>
	/// Inactive prefabs are left out.
	/// </summary>
	static GameObject[] All<T> () where T : Component => Engine.objects.Where(o => o.activeSelf && o.GetComponent<T>()).ToArray();

	/// <summary>
	/// Compares the sum of the absolute differences of the three components with the tolerance.
	/// </summary>
	static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.001f) {
		Vector3 d = expected - actual;
		Assert.InRange(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z), 0, tolerance);
	}

	/// <summary>
	/// Red means a red channel of at least 0.9 and no green at all.
	/// </summary>
	static void Red (GameObject cube) => Assert.True(cube.renderer.material.color.r >= 0.9f && cube.renderer.material.color.g == 0);

	static GameObject Yellow (Scene s) => (GameObject)s.roomScript.removedCubes[0];

	// The camera just in front of the target, looking at it, the pointer in the middle.
	static void Aim (Scene s, GameObject target) {
		Vector3 p = target.transform.position;
		// 0.9 units toward the centre is beyond the target box's half-diagonal of about 0.87, so
		// the camera is outside the box, as Raycast needs a positive entry distance.
		s.player.transform.position = p + (s.roomScript.roomCenter - p).normalized * 0.9f;
		// The tilted up vector keeps LookRotation's cross product from being zero should the view
		// be straight up or down.
		s.player.transform.rotation = Quaternion.LookRotation(p - s.player.transform.position, new Vector3(0.1f, 1, 0.3f));
		// The middle of the 800 by 600 screen, so the ray runs along the camera's forward axis.
		Input.mousePosition = new Vector3(400, 300, 0);
	}

	static void Click () {
		// The button is cleared at the end of this frame, so it counts once.
		Input.buttonsDown.Add(0);
		Engine.Frame(0.02f);
	}

	[Fact]
	public void RoomHoldsTrackedRedCubesAndAnUntrackedFloor () {
		BuildRoomScript room = Play(0.02f).roomScript;
		// Five 10-by-10 faces make 500 tracked cubes.
		Assert.Equal(2 * 100 + 100 + 2 * 100, room.cubes.Count);
		Assert.Equal(room.cubes.Count, room.cubeLeft);
		Assert.All(room.cubes.Cast<GameObject>(), c => { Assert.Equal("Cube", c.tag); Red(c); });
		Assert.Equal(100, All<Cube>().Count(o => o.transform.position.y == 0 && !room.cubes.Contains(o)));
	}

	[Fact]
	public void AfterThreeSecondsOneRedCubeTurnsYellowAndSpills () {
		Scene s = Play(3.02f);
		Assert.Single(s.roomScript.removedCubes);
		// 500 red cubes less the one removed.
		Assert.Equal(499, s.roomScript.cubeLeft);
		Assert.Equal("BadCube", Yellow(s).tag);
		Assert.True(Yellow(s).GetComponent<Cube>().isSpilling);
		Assert.InRange(Yellow(s).renderer.material.color.g, 0.9f, 1);
	}

	[Fact]
	public void IntervalShrinksByFivePercentUntilBelowPointTwo () {
		Scene s = Play(5.7f, 6, 6, 6);
		Assert.Single(s.roomScript.removedCubes);
		Run(0.3f);
		Assert.Equal(2, s.roomScript.removedCubes.Count);
		// Output is captured so the "Maxed out" message can be looked for.
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Below 0.2 after 53 removals (56 s); then one every ten frames.
		Run(54);
		int before = s.roomScript.removedCubes.Count;
		Run(10);
		// 10 s is 500 frames; one removal per ten frames gives 50, give or take one for where
		// counting starts.
		Assert.InRange(s.roomScript.removedCubes.Count - before, 49, 51);
		Assert.Contains("Maxed out", output.ToString());
	}

	[Fact]
	public void EachRemovalBuildsAStairOfPadCubesToldTheRoomCentre () {
		Scene s = Play(3.02f);
		// With h 10 each removal makes 2 × (10 − 2) = 16 pad cubes.
		Assert.Equal(2 * (10 - 2), All<PadCubeScript>().Length);
		Assert.All(All<PadCubeScript>(), o => Near(s.roomScript.roomCenter, o.GetComponent<PadCubeScript>().roomCenter));
	}

	[Fact]
	public void NoStairsWhenLowAndNoMoreThanTwentyOneSets () {
		Scene s = Play(4, 4, 2, 4);
		Assert.Single(s.roomScript.removedCubes);
		Assert.Empty(All<PadCubeScript>());
		s = Play(45, 3, 10, 3);
		Assert.True(s.roomScript.removedCubes.Count > 22);
		// With h 10 each set is 16 cubes, so 21 sets give 336 although more removals happened.
		Assert.Equal(21 * 16, All<PadCubeScript>().Length);
	}

	[Fact]
	public void PadCubesTurnInPlaceAboutTheRoomCentreAxis () {
		Scene s = Play(3.02f);
		Transform pad = All<PadCubeScript>()[0].transform;
		Vector3 position = pad.position, forward = pad.forward;
		// A single 0.5 s frame; the pad should keep its position and turn 0.05 radians about the
		// roomCenter vector, converted to degrees for AngleAxis.
		Engine.Frame(0.5f);
		Near(position, pad.position);
		Near(Quaternion.AngleAxis(0.05f * 180 / MathF.PI, s.roomScript.roomCenter) * forward, pad.forward);
	}

	[Fact]
	public void YellowCubeThrowsAnObstacleEachSecondTowardTheCentre () {
		Scene s = Play(4.02f);
		GameObject obstacle = Assert.Single(All<ObstacleCube>());
		Vector3 from = Yellow(s).transform.position, step = (s.roomScript.roomCenter - from) * 0.1f;
		// Expected velocity is one tenth of the vector from the yellow cube to the centre.
		Near(step, obstacle.GetComponent<Rigidbody>().velocity);
		Near(from + step, obstacle.transform.position, 0.05f);
		Run(1.04f);
		Assert.Equal(2, All<ObstacleCube>().Length);
	}

	[Fact]
	public void ObstacleFreezesAtFiveSecondsAndVanishesAtTen () {
		Play(4.02f);
		GameObject obstacle = All<ObstacleCube>()[0];
		// At 9.12 s the obstacle from about 4 s has lost its Rigidbody; a destroyed component is
		// taken off its object, so GetComponent gives null.
		Run(5.1f);
		Assert.Null(obstacle.GetComponent<Rigidbody>());
		Vector3 frozen = obstacle.transform.position;
		Run(1);
		Near(frozen, obstacle.transform.position);
		Assert.True(obstacle);
		Run(4);
		// At about 14 s it is destroyed, and the implicit bool of a destroyed object is false.
		Assert.False(obstacle);
	}

	[Fact]
	public void ClickOnYellowCubePaintsItRedAndStopsItsSpill () {
		Scene s = Play(3.02f);
		GameObject cube = Yellow(s);
		Aim(s, cube);
		Click();
		Assert.Equal("Cube", cube.tag);
		Red(cube);
		Assert.Contains(cube, s.roomScript.cubes.Cast<GameObject>());
		Assert.Empty(s.roomScript.removedCubes);
		// The cube is back in cubes and the count returns to 500.
		Assert.Equal(500, s.roomScript.cubeLeft);
		Assert.Equal("You have patched 1", s.status.GetComponent<GUIText>().text);
		Run(2);
		// At 5.02 s no obstacle exists, though without the click one appears by 4.02 s.
		Assert.Empty(All<ObstacleCube>());
	}

	[Fact]
	public void ClickOnRedCubeObstacleOrNothingChangesNothing () {
		Scene s = Play(3.02f);
		GameObject red = s.roomScript.cubes.Cast<GameObject>().First(c => c.transform.position.z == 11);
		Aim(s, red);
		Click();
		// Far back and facing away from the room, this click hits nothing.
		s.player.transform.position = new Vector3(5, 5, -50);
		s.player.transform.rotation = Quaternion.Euler(0, 180, 0);
		Click();
		// Waits past 4 s so that an obstacle exists to aim at.
		Run(1.1f);
		Aim(s, All<ObstacleCube>()[0]);
		Click();
		Assert.Equal(499, s.roomScript.cubeLeft);
		Assert.Equal("Cube", red.tag);
		Assert.Equal("BadCube", Yellow(s).tag);
		// No status text means no patch was counted.
		Assert.Null(s.status.GetComponent<GUIText>().text);
	}

	[Fact]
	public void MouseTurnsThePlayersCamera () {
		Scene s = Play(0.04f, 1, 1, 1);
		// Expected: a 90-degree turn, forward going from +z to +x.
		Input.axes["Mouse X"] = 6;
		Engine.Frame(0.02f);
		Near(new Vector3(1, 0, 0), s.player.transform.forward);
		Input.axes["Mouse Y"] = 2;
		Engine.Frame(0.02f);
		// About 30 degrees of pitch, whose sine is 0.5.
		Assert.InRange(s.player.transform.forward.y, 0.4f, 0.6f);
	}

	[Fact]
	public void GameOverWhenNoRedCubeIsLeft () {
		// A 1-by-1-by-1 room runs out of red cubes within 24 s.
		Scene s = Play(24, 1, 1, 1);
		Assert.Equal("Game Over", s.defeat.GetComponent<GUIText>().text);
		Vector3 forward = s.defeat.transform.forward;
		Engine.Frame(0.02f);
		Assert.NotEqual(forward, s.defeat.transform.forward);
		Assert.All(s.roomScript.removedCubes.Cast<GameObject>(), c => Assert.False(c.GetComponent<Cube>().isSpilling));
		Assert.True(s.player.GetComponent<Player>().isGameOver);
		Aim(s, Yellow(s));
		Click();
		// After game over a click paints nothing back.
		Assert.Equal(0, s.roomScript.cubeLeft);
	}

	[Fact]
	public void OwnCursorIsDrawnAtTheMouse () {
		Play(0.02f, 1, 1, 1);
		Assert.False(Screen.showCursor);
		Input.mousePosition = new Vector3(100, 200, 0);
		Engine.Frame(0.02f);
		// From the mouse at (100, 200) the single label is expected at x 80, y 600 − 200 − 32 + 20
		// = 388.
		Assert.Equal(new Rect(80, 600 - 200 - 32 + 20, 32, 32), Assert.Single(GUI.drawn));
	}

	[Fact]
	public void InstructionsShowForTenSeconds () {
		Scene s = Play(9.9f, 1, 1, 1);
		Assert.StartsWith("Your goal is to paint", s.instructions.GetComponent<GUIText>().text);
		Run(0.2f);
		// The GUIText component itself is gone, not just its text.
		Assert.Null(s.instructions.GetComponent<GUIText>());
	}

	[Fact]
	public void DefeatTextStartsBlack () => Assert.Equal(new Color(0, 0, 0), Play(0.02f, 1, 1, 1).defeat.renderer.material.color);

	[Fact]
	public void EscapeQuitsAndTheStartEnds () {
		// "fly" is rejected; "key Escape" runs one frame after the first, giving 0.04 s, and the
		// quit ends the loop before "wait 5" is read.
		Console.SetIn(new StringReader("fly\nkey Escape\nwait 5\n"));
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Program.Main();
		Assert.Contains("unknown command: fly", output.ToString());
		Assert.Contains("time 0.04 s", output.ToString());
		Assert.DoesNotContain("time 0.06 s", output.ToString());
		Assert.EndsWith("Application.Quit was called: the game ends.", output.ToString().Trim());
	}

	[Fact]
	public void ReflectionCameraIsAtTheMirrorImageAndTileGetsTheSharedMaterial () {
		Scene s = Play(0.02f, 1, 1, 1);
		Camera reflection = s.water.GetComponent<FluvioPlanarReflection>().reflectionCamera;
		Assert.False(reflection.enabled);
		// The camera at y 5.5 mirrored in the tile's level plane at y −2 lands at −2 − 7.5 = −9.5;
		// its level forward stays and its up flips.
		Near(new Vector3(5.5f, -9.5f, 5.5f), reflection.transform.position);
		Near(new Vector3(0, 0, 1), reflection.transform.forward);
		Near(new Vector3(0, -1, 0), reflection.transform.up);
		Assert.Same(s.water.GetComponent<FluvioWaterBase>().sharedMaterial, s.tile.renderer.sharedMaterial);
	}

	[Fact]
	public void TileWithoutParentUsesItsOwnComponentsAndOneWithNoneIsSkipped () {
		// Only resets the engine; the objects below stand alone with no parent.
		new Scene();
		GameObject own = Scene.Make("Own", typeof(Renderer), typeof(FluvioWaterTile), typeof(FluvioGerstnerDisplace), typeof(FluvioPlanarReflection));
		GameObject bare = Scene.Make("Bare", typeof(Renderer), typeof(FluvioWaterTile));
		own.GetComponent<FluvioWaterBase>().sharedMaterial = new Material();
		Engine.Frame(0.02f);
		Assert.True(own.GetComponent<FluvioPlanarReflection>().reflectionCamera);
		Assert.Same(own.GetComponent<FluvioWaterBase>().sharedMaterial, own.renderer.sharedMaterial);
		// A tile with none of the water components on itself finds neither.
		Assert.Null(bare.GetComponent<FluvioWaterTile>().waterBase);
		Assert.Null(bare.GetComponent<FluvioWaterTile>().reflection);
	}

	[Fact]
	public void LightDirectionIsWrittenToTheSharedMaterialEachFrame () {
		Scene s = Play(0.02f, 1, 1, 1);
		s.light.transform.rotation = Quaternion.Euler(90, 0, 0);
		// Euler(90, 0, 0) turns the light's forward from +z to −y, the direction expected in the
		// material.
		Engine.Frame(0.02f);
		Vector4 direction = s.water.GetComponent<FluvioWaterBase>().sharedMaterial.GetVector("_WorldLightDir");
		Near(new Vector3(0, -1, 0), new Vector3(direction.x, direction.y, direction.z));
	}

	[Fact]
	public void GerstnerDisplaceBringsItsWaterBase () {
		new Scene();
		// Adding FluvioGerstnerDisplace alone brings a FluvioWaterBase through its required
		// component.
		Assert.NotNull(new GameObject("Water").AddComponent<FluvioGerstnerDisplace>().GetComponent<FluvioWaterBase>());
	}
}
