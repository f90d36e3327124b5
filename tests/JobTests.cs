/*
 * One test a job of the scene "debug" (as the example builds it), and the rules the jobs rest on.
 * The engine stand-in is global, so the tests run one at a time, each from a fresh scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	/// <summary>
	/// Set by the constructor and shared by every test; the constructor rebuilds the scene, so each
	/// test gets a new player.
	/// </summary>
	readonly GameObject player;
	readonly Player p;
	readonly Manager m;

	public JobTests() {
		Engine.Reset ();
		// The fixed seed makes random draws repeat from run to run, so positions and frame counts
		// asserted below stay the same.
		Random.InitState (1);
		Scene.Load ();
		player = GameObject.Find ("player");
		p = player.GetComponent<Player> ();
		m = player.GetComponent<Manager> ();
	}

	/// <summary>
	/// GameObject.Find returns null for an unknown name, so a misspelt name fails here with a null
	/// reference rather than at an assert.
	/// </summary>
	T Of<T>(string name) => GameObject.Find (name).GetComponent<T> ();

	GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag (tag);

	// Puts the player on the floor at x, once Player.Start has placed it, and lets two frames run.
	void Put(float x) {
		Engine.Run (1);
		player.transform.position = new Vector3 (x, 0.4f, 0);
		Engine.Run (2);
	}

	[Fact]
	public void PlayerLandsRunsAndJumps() {
		Controller2d controller = player.GetComponent<Controller2d> ();
		Engine.Run (30);
		Assert.True (controller.collisions.below);
		// Thirty frames of left input carry the player to about x = -3, and the sprite is turned
		// by flipping its x scale to -3.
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
		// The above flag is false after this sideways move, so the collision flags are cleared on
		// each Move rather than kept.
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
		// Cover shrinks the collider height from 0.56 to 0.35, and one frame without C brings it
		// back.
		Assert.Equal (0.35f, box.size.y);
		Engine.Run (1);
		Assert.False (p.cover);
		Assert.Equal (0.56f, box.size.y);
		// Holding C straight after a jump gives no cover, because cover is only taken on the
		// floor.
		Engine.Run (1, "Jump");
		Engine.Run (5, "C");
		Assert.False (p.cover);
	}

	[Fact]
	public void ShopHidesThePlayerThenPaysOut() {
		Put (8);
		// The entry hint shows at x = 8 and hides at x = 11, so only a position near the shop
		// shows it.
		Assert.True (p.tutoGetin.enabled);
		Put (11);
		Assert.False (p.tutoGetin.enabled);
		Put (8);
		Engine.Run (1, "enter");
		Assert.False (p.sprite.GetComponent<SpriteRenderer> ().enabled);
		Assert.False (Of<SpriteRenderer> ("moneyBag").enabled);
		Assert.Equal ("shop1", player.GetComponent<AudioSource> ().played.name);
		// After 165 frames inside, money is still the starting 20000; by frame 180 the payout of
		// 15000 has raised it to 35000.
		Engine.Run (165);
		Assert.Equal (20000, m.money);
		Engine.Run (15);
		Assert.Equal (35000, m.money);
		Assert.True (p.sprite.GetComponent<SpriteRenderer> ().enabled);
		Assert.True (p.canMove);
		Assert.NotNull (GameObject.Find ("particles"));
		Assert.Null (GameObject.Find ("entrance"));
	}

	[Fact]
	public void EndFreezesThePlayerAndThanks() {
		Put (50);
		Engine.Run (1, "enter");
		Assert.False (p.canMove);
		Assert.True (p.black.enabled);
		// Right input for 180 frames does not move the frozen player, so x stays at 50 while the
		// thanks text appears.
		Engine.Run (180, "Horizontal=1");
		Assert.True (p.thxText.enabled);
		Assert.Equal (50, player.transform.position.x, 2);
	}

	[Fact]
	public void LandedCashIsPickedUpButFlyingCashIsNot() {
		Engine.Run (30, "Horizontal=1");
		Engine.Run (1, "Throw", "Horizontal=1");
		// The throw takes 5000 from the starting 20000. Picking up the landed note then adds 2000,
		// not the 5000 spent.
		Assert.Equal (15000, m.money);
		Assert.Single (Tagged ("money"));
		Engine.Run (60, "Horizontal=1");
		Assert.Equal (17000, m.money);
		Assert.Empty (Tagged ("money"));
	}

	[Fact]
	public void HeartAddsALifeOnlyBelowThree() {
		Put (4);
		Assert.NotNull (GameObject.Find ("heart"));
		Put (0);
		// At full life the heart is left in place. With life set to 2 the next touch takes it, and
		// life becomes 3.
		m.life = 2;
		Put (4);
		Assert.Equal (3, m.life);
		Assert.Null (GameObject.Find ("heart"));
	}

	[Fact]
	public void GameOverRestartsAtTheSavedCheckpointWithTheSavedMoney() {
		GameObject saved = GameObject.Find ("_save");
		Engine.Run (1);
		m.money = 12000;
		// Money is set before walking to x = 14, so the checkpoint there saves 12000 and check 1.
		Put (14);
		m.life = 0;
		Engine.Run (2);
		// After game over, Jump restarts the scene. The player is a new object, but the _save
		// object is the same instance, found again among untagged objects.
		Engine.Run (1, "Jump");
		Engine.Run (2);
		GameObject restarted = GameObject.Find ("player");
		Assert.NotSame (player, restarted);
		Assert.Equal (14, restarted.transform.position.x);
		Assert.Equal (12000, restarted.GetComponent<Manager> ().money);
		Assert.Equal (1, saved.GetComponent<save> ().check);
		Assert.Same (saved, Tagged ("Untagged").Single (go => go.name == "_save"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void ThrowSpendsFiveThousandTheWayThePlayerMoves() {
		Engine.Run (10, "Horizontal=-1");
		Engine.Run (1, "Throw", "Horizontal=-1");
		Assert.Equal (15000, m.money);
		// The note takes the player's direction: left movement gives it -20 as its target x
		// velocity.
		Assert.Equal (-20, Tagged ("money")[0].GetComponent<Money> ().targetVelocityX);
		// With 4999, one below the 5000 cost, the throw is refused: money is unchanged and the
		// earlier note is the only one.
		m.money = 4999;
		Engine.Run (1);
		Engine.Run (1, "Throw");
		Assert.Equal (4999, m.money);
		Assert.Single (Tagged ("money"));
	}

	[Fact]
	public void ThrownCashRisesFallsLandsAndStops() {
		Engine.Run (1, "Throw");
		Transform cash = Tagged ("money")[0].transform;
		float thrownAt = cash.position.y;
		Engine.Run (6);
		Assert.True (cash.position.y > thrownAt);
		// A note in flight cannot be picked up; it becomes pickable once it lands at y = 0.05 and
		// then stops moving.
		Assert.False (cash.GetComponent<Money> ().canPick);
		Engine.Run (60);
		Assert.True (cash.GetComponent<Money> ().canPick);
		Assert.Equal (0.05f, cash.position.y, 2);
		float landedAt = cash.position.x;
		Engine.Run (30);
		Assert.Equal (landedAt, cash.position.x);
		// A note placed at (2, 3) with no throw still falls and lands pickable, so landing does
		// not depend on being thrown.
		Money slow = Object.Instantiate (p.GetComponent<ThrowMoney> ().money, new Vector3 (2, 3, 0), Quaternion.identity).GetComponent<Money> ();
		Engine.Run (60);
		Assert.True (slow.canPick);
		Assert.Equal (0.05f, slow.transform.position.y, 2);
	}

	[Fact]
	public void CashBribesAnEnemyAtItsMinimum() {
		Badboy enemy = Of<Badboy> ("badboy1");
		for (int i = 0; i < 3; i++) {
			Assert.True (enemy.hostile);
			Object.Instantiate (p.GetComponent<ThrowMoney> ().money, enemy.transform.position, Quaternion.identity);
			// Each note raises corruption by 10, so three give 30. The enemy changes sides on the
			// frame after the third note.
			Engine.Run (2);
		}
		Assert.Equal (30, enemy.GetComponent<Corruption> ().corruptionLevel);
		Assert.Equal ("laugh", enemy.GetComponent<AudioSource> ().played.name);
		Assert.Empty (Tagged ("money"));
		Engine.Run (1);
		Assert.False (enemy.hostile);
		Assert.Equal ("corrupted", enemy.tag);
		Assert.Equal (LayerMask.NameToLayer ("corrupted"), enemy.gameObject.layer);
		Assert.True (enemy.iconCorrupted.GetComponent<SpriteRenderer> ().enabled);
		Assert.Same (GameObject.Find ("badboy2"), enemy.target);
	}

	[Fact]
	public void EnemyTurnsAtWallsTakesCoverAndDies() {
		Badboy walker = Of<Badboy> ("badboy1");
		walker.transform.position = new Vector3 (-5, 0.4f, 0);
		Engine.Run (30);
		Assert.Equal (1, walker.input.x);
		Badboy coming = Of<Badboy> ("badboy2");
		coming.transform.position = new Vector3 (19, 0.4f, 0);
		Put (13);
		// The enemy must show the cover pose on at least one of 90 frames while the player stands
		// at 13, six units away.
		Assert.Contains (true, Enumerable.Range (0, 90).Select (i => {
			Engine.Run (1);
			return coming.sprite.GetComponent<Animator> ().GetBool ("cover");
		}).ToArray ());
		coming.life = 0;
		Engine.Run (1);
		// An enemy at zero life stays for one more frame and is removed within the next ten.
		Assert.NotNull (GameObject.Find ("badboy2"));
		Engine.Run (10);
		Assert.Null (GameObject.Find ("badboy2"));
	}

	[Fact]
	public void EnemyShootsAPlayerInSightThatCanMove() {
		Object.Destroy (GameObject.Find ("badboy2"));
		// Destroy takes effect at the end of the frame, so one frame runs before the scene is used
		// without badboy2.
		Engine.Run (1);
		Badboy enemy = Of<Badboy> ("badboy1");
		// With speed 0 the enemy stays put. Neither x = 27 nor a frozen player at x = 21 costs a
		// life; only a player who can move, at 21, is shot.
		enemy.moveSpeed = 0;
		Put (27);
		Engine.Run (120);
		p.canMove = false;
		Put (21);
		Engine.Run (120);
		Assert.Equal (3, m.life);
		Assert.Null (enemy.GetComponent<AudioSource> ().played);
		p.canMove = true;
		Engine.Run (120);
		Assert.Equal ("shoot", enemy.GetComponent<AudioSource> ().played.name);
		Assert.Equal (2, m.life);
		Assert.True (enemy.asTargetInSight);
		Put (30);
		Assert.False (enemy.asTargetInSight);
	}

	[Fact]
	public void BulletsHurtWhatTheyTouchAndExpire() {
		GameObject prefab = Of<Shoot> ("badboy1").bulletPrefab;
		GameObject shot = Object.Instantiate (prefab, new Vector3 (0, 2, 0), Quaternion.identity);
		shot.GetComponent<bullet> ().direction = new Vector3 (0, 1, 0);
		Engine.Run (60);
		// Moving straight up from y = 2, the bullet covers 8 units in 60 frames. After 250 more
		// frames it is destroyed, and Unity's bool test on it is then false.
		Assert.Equal (10, shot.transform.position.y, 1);
		Engine.Run (250);
		Assert.False (shot);
		Badboy enemy = Of<Badboy> ("badboy1");
		Object.Instantiate (prefab, enemy.transform.position, Quaternion.identity);
		Object.Instantiate (prefab, player.transform.position, Quaternion.identity);
		Engine.Run (1);
		// One bullet placed on the enemy and one on the player hurt both in a single frame and are
		// used up.
		Assert.Equal (66, enemy.life);
		Assert.Equal (2, m.life);
		Assert.Equal ("hurt", player.GetComponent<AudioSource> ().played.name);
		Assert.Empty (Tagged ("bullet"));
	}

	[Fact]
	public void HudFollowsMoneyAndLifeUntilGameOver() {
		// The manager starts with the saved money, so setting the save to 9000 shows up in the HUD
		// text one frame later.
		Of<save> ("_save").money = 9000;
		Engine.Run (1);
		Assert.Equal ("9000 $", m.text.text);
		Assert.All (new[] { "invisible", "cover", "entrance", "checkpoint1" }, n => Assert.False (Of<MeshRenderer> (n).enabled));
		foreach (int life in new[] { 2, 1, 3, 0 }) {
			m.life = life;
			Engine.Run (1);
			// For each life value the number of visible hearts equals it; 0 comes last, because it
			// ends the game.
			Assert.Equal (life, new[] { m.heart1, m.heart2, m.heart3 }.Count (h => h.GetComponent<Image> ().enabled));
		}
		Assert.True (m.gameOverText.enabled);
		// Game over slows time to 0.2 and ignores move and throw input; Escape still quits.
		Assert.Equal (0.2f, Time.timeScale);
		Engine.Run (30, "Horizontal=1");
		Engine.Run (1, "Throw");
		Assert.Equal ("death", p.sprite.GetComponent<Animator> ().state);
		Assert.Equal (0, player.transform.position.x);
		Assert.Equal (9000, m.money);
		Engine.Run (1, "Escape");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void CameraFollowsThePlayerOnATenthGrid() {
		Put (10);
		Engine.Run (120);
		float x = GameObject.Find ("camera").transform.position.x;
		Assert.InRange (x, 9, 10);
		// The camera x is checked to lie on the 0.1 grid: x times ten must equal its rounded value
		// to three decimals.
		Assert.Equal (System.MathF.Round (x * 10), x * 10, 3);
	}

	[Fact]
	public void BagAnimatesWithThePlayersSpeed() {
		Engine.Run (30, "Horizontal=1");
		// The bag's animation speed is ten times the player's horizontal velocity, checked while
		// running right faster than 6.
		Assert.Equal (p.velocity.x * 10, Of<Animator> ("moneyBag").speed);
		Assert.True (p.velocity.x > 6);
	}

	[Fact]
	public void ChildSpritesTakeTheColour() {
		Engine.Run (1);
		// The child sprite of bush2 is given the colour (0.4, 0.7, 0.4) after the first frame.
		Assert.Equal (new Color (0.4f, 0.7f, 0.4f), Of<SpriteRenderer> ("bush2").color);
	}
}
