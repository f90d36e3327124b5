/*
 * One test a job of the scene "debug" (as the example builds it), and the rules the jobs rest on.
 * The engine stand-in is global, so the tests run one at a time, each from a fresh scene.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	readonly GameObject player;

	public JobTests() {
		Engine.Reset ();
		Random.InitState (1);
		Scene.Load ();
		player = GameObject.Find ("player");
	}

	T Of<T>(string name) => GameObject.Find (name).GetComponent<T> ();

	[Fact]
	public void PlayerLandsRunsAndJumps() {
		Controller2d controller = player.GetComponent<Controller2d> ();
		Engine.Run (30);
		Assert.True (controller.collisions.below);
		Engine.Run (30, "Horizontal=-1");
		Assert.InRange (player.transform.position.x, -3.5f, -2.5f);
		Assert.True (player.GetComponent<Player> ().sprite.GetComponent<Animator> ().GetBool ("walking"));
		Assert.Equal (-3, player.GetComponent<Player> ().sprite.transform.localScale.x);
		Engine.Run (1, "Jump");
		Assert.Equal ("jump", player.GetComponent<AudioSource> ().played.name);
		Engine.Run (20);
		Assert.True (player.transform.position.y > 3);
		Engine.Run (60);
		Assert.Equal (0.4f, player.transform.position.y, 2);
		Assert.True (controller.collisions.below);
	}

	[Fact]
	public void ControllerStopsAtCeilingWallAndFloor() {
		Controller2d controller = player.GetComponent<Controller2d> ();
		Scene.Solid ("ceiling", 0, 1.5f, 2, 0.2f);
		controller.Move (new Vector3 (0, 5, 0));
		Assert.True (controller.collisions.above);
		Assert.Equal (1.24f, player.transform.position.y, 2);
		controller.Move (new Vector3 (-20, 0, 0));
		Assert.True (controller.collisions.left);
		Assert.False (controller.collisions.above);
		Assert.Equal (-5.85f, player.transform.position.x, 2);
		controller.Move (new Vector3 (70, -5, 0));
		Assert.True (controller.collisions.below);
		Assert.True (controller.collisions.right);
		Assert.Equal (59.85f, player.transform.position.x, 2);
		Assert.Equal (0.4f, player.transform.position.y, 2);
	}

	[Fact]
	public void CoverHoldsWhileCIsHeldOnTheFloor() {
		Player p = player.GetComponent<Player> ();
		BoxCollider2D box = player.GetComponent<BoxCollider2D> ();
		Engine.Run (30);
		Engine.Run (30, "C");
		Assert.True (p.cover);
		Assert.True (p.sprite.GetComponent<Animator> ().GetBool ("cover"));
		Assert.Equal (0.35f, box.size.y);
		Engine.Run (1);
		Assert.False (p.cover);
		Assert.Equal (0.56f, box.size.y);
		Engine.Run (1, "Jump");
		Engine.Run (5, "C");
		Assert.False (p.cover);
	}
}
