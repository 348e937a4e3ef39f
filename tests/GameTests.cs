// The jobs of shared/jobs.md, run through the start's scene and the stand-in's frame loop.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	static Scene Play (float seconds, int w = 10, int h = 10, int l = 10) {
		Scene s = new Scene();
		s.roomScript.w = w;
		s.roomScript.h = h;
		s.roomScript.l = l;
		Run(seconds);
		return s;
	}

	static void Run (float seconds) {
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(0.02f);
	}

	static GameObject[] All<T> () where T : Component => Engine.objects.Where(o => o.activeSelf && o.GetComponent<T>()).ToArray();

	static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.001f) {
		Vector3 d = expected - actual;
		Assert.InRange(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z), 0, tolerance);
	}

	static void Red (GameObject cube) => Assert.True(cube.renderer.material.color.r >= 0.9f && cube.renderer.material.color.g == 0);

	static GameObject Yellow (Scene s) => (GameObject)s.roomScript.removedCubes[0];

	// The camera just in front of the target, looking at it, the pointer in the middle.
	static void Aim (Scene s, GameObject target) {
		Vector3 p = target.transform.position;
		s.player.transform.position = p + (s.roomScript.roomCenter - p).normalized * 0.9f;
		s.player.transform.rotation = Quaternion.LookRotation(p - s.player.transform.position, new Vector3(0.1f, 1, 0.3f));
		Input.mousePosition = new Vector3(400, 300, 0);
	}

	static void Click () {
		Input.buttonsDown.Add(0);
		Engine.Frame(0.02f);
	}

	[Fact]
	public void RoomHoldsTrackedRedCubesAndAnUntrackedFloor () {
		BuildRoomScript room = Play(0.02f).roomScript;
		Assert.Equal(2 * 100 + 100 + 2 * 100, room.cubes.Count);
		Assert.Equal(room.cubes.Count, room.cubeLeft);
		Assert.All(room.cubes.Cast<GameObject>(), c => { Assert.Equal("Cube", c.tag); Red(c); });
		Assert.Equal(100, All<Cube>().Count(o => o.transform.position.y == 0 && !room.cubes.Contains(o)));
	}
}
