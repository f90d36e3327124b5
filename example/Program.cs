/*
 * The start: plays Unity's part for the scene "debug". It builds the scene in code and registers
 * that builder under "debug", then reads lines "N word..." from standard input, holds those inputs
 * for N frames (60 frames a second) and prints one status line after each. Escape or the end of
 * input ends the run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host loop: each accepted line runs its frames through Engine.Run and then prints Status, so a
/// printed state always follows a whole line, while frames keeps the total run since the start.
/// </summary>
public static class Program {

	/// <summary>
	/// Accepted input words, matched whole and case-sensitively; an axis takes only the values
	/// listed, so "Horizontal=0.5" is rejected and its line skipped.
	/// </summary>
	static readonly string[] words = { "Horizontal=1", "Horizontal=-1", "Vertical=1", "Jump", "Throw", "enter", "C", "Escape" };

	public static void Main() {
		// Makes the ":0.00" formats in Status write a dot as the decimal separator whatever the
		// machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene.Load ();
		int frames = 0;
		string line;
		while (!Engine.quit && (line = System.Console.ReadLine ()) != null) {
			string[] parts = line.Split (' ', System.StringSplitOptions.RemoveEmptyEntries);
			// This is checked before the length test: on an empty line Skip(1) yields nothing,
			// wrong is null and the frame-count message is printed. For "Jump 5" the count fails
			// to parse, but wrong is "5", so the line is reported as "skipped: 5 in 'Jump 5'".
			string wrong = parts.Skip (1).FirstOrDefault (w => !words.Contains (w));
			if (parts.Length == 0 || !int.TryParse (parts[0], out int n) || wrong != null) {
				System.Console.WriteLine ("skipped: " + (wrong ?? "a line must start with a frame count") + " in '" + line + "'");
				continue;
			}
			// Engine.Run keeps the last value of a repeated axis: "10 Horizontal=1 Horizontal=-1"
			// holds Horizontal at -1 for 10 frames. A count of 0 runs no frame but still prints a
			// status.
			Engine.Run (n, parts.Skip (1).ToArray ());
			// Total frames, turned into seconds at 60 a second: after "30 Jump" and then "60" it
			// is 90, printed as t=1.50s.
			frames += n;
			System.Console.WriteLine (Status (frames));
		}
	}

	/// <summary>
	/// Reads state back through GameObject.Find, which in this host sees active objects only; the
	/// player, _save and each HUD and heart object named here must exist, or that lookup returns
	/// null.
	/// </summary>
	static string Status(int frames) {
		GameObject player = GameObject.Find ("player");
		Manager manager = player.GetComponent<Manager> ();
		save saved = GameObject.Find ("_save").GetComponent<save> ();
		// GetComponent<Behaviour> takes the first Behaviour on each object, which is the Text or
		// Image that Hud added, since Transform is not a Behaviour.
		string shown = string.Join (",", new[] { "tutoGetin", "gameOverText", "thxText", "black" }.Where (n => GameObject.Find (n).GetComponent<Behaviour> ().enabled));
		string hearts = new[] { "heart1", "heart2", "heart3" }.Count (n => GameObject.Find (n).GetComponent<Image> ().enabled).ToString ();
		// Find gives null for an enemy that has been destroyed, so the Where drops it and only
		// enemies still present are listed, each as name(x=… life=… tag) with " cover" added while
		// its cover flag is set.
		string enemies = string.Join (" ", new[] { "badboy1", "badboy2" }.Select (n => GameObject.Find (n)).Where (go => go).Select (go =>
			$"{go.name}(x={go.transform.position.x:0.00} life={go.GetComponent<Badboy> ().life} {go.tag}{(go.GetComponent<Badboy> ().cover ? " cover" : "")})"));
		// The money and bullet counts come from FindGameObjectsWithTag, which skips the inactive
		// prefabs, so only copies made by Instantiate are counted.
		return $"t={frames / 60f:0.00}s player=({player.transform.position.x:0.00},{player.transform.position.y:0.00}) money=\"{manager.text.text}\" " +
			$"life={manager.life} hearts={hearts} shown=[{shown}] cover={player.GetComponent<Player> ().cover} {enemies} " +
			$"cash={GameObject.FindGameObjectsWithTag ("money").Length} bullets={GameObject.FindGameObjectsWithTag ("bullet").Length} _save(check={saved.check} money={saved.money})";
	}
}

// The objects of scene "debug", with the values that its inspector would hold.
public static class Scene {

	// Registers the builder under "debug", for Application.LoadLevel, and builds the scene.
	public static void Load() {
		Engine.scenes["debug"] = Build;
		Build ();
	}

	/// <summary>
	/// Runs once at start and again on each LoadLevel("debug"), after the host has removed every
	/// non-persistent root object.
	/// </summary>
	static void Build() {
		new GameObject ("_save").AddComponent<save> ();
		// Layer indices are handed out from 8 in order of first use: "ground" gets 8 (mask 256),
		// "corrupted" 9 and "badboys" 10, and they stay the same on every rebuild because the name
		// table is static.
		int ground = LayerMask.GetMask ("ground");
		// The floor is centred at x 27 and 66 wide, so it spans x -6 to 60 with its top at y 0;
		// the walls, 1 wide, fill x -7 to -6 and 60 to 61.
		Solid ("floor", 27, -0.5f, 66, 1);
		Solid ("wallLeft", -6.5f, 4.5f, 1, 10);
		Solid ("wallRight", 60.5f, 4.5f, 1, 10);

		// Prefabs are inactive, so they stay out of frames, searches and physics; Instantiate
		// makes active copies of them.
		GameObject bulletPrefab = Prefab ("bullet", "bullet");
		bulletPrefab.AddComponent<bullet> ().speed = 8;
		Box (bulletPrefab, 0.05f, 0.05f, true);
		GameObject cash = Prefab ("cash", "money");
		cash.AddComponent<Money> ();
		cash.AddComponent<Controller2d> ().collisionMask = ground;
		Box (cash, 0.2f, 0.1f, true);
		GameObject particles = Prefab ("particles", "Untagged");
		particles.AddComponent<ParticleSystem> ();

		// The box is 0.56 high with offset -0.12 at y 0.4, so its bottom sits at 0.4 - 0.12 - 0.28
		// = 0, the floor's top; the enemies use the same numbers.
		GameObject player = Add ("player", 0, 0.4f, null, "corrupted");
		player.layer = LayerMask.NameToLayer ("corrupted");
		player.AddComponent<Controller2d> ().collisionMask = ground;
		Box (player, 0.3f, 0.56f, false).offset = new Vector2 (0, -0.12f);
		Player p = player.AddComponent<Player> ();
		Manager m = player.AddComponent<Manager> ();
		ThrowMoney t = player.AddComponent<ThrowMoney> ();
		player.AddComponent<AudioSource> ();
		p.sprite = Sprite ("sprite", 0, 0, player.transform);
		p.sprite.AddComponent<Animator> ();
		t.moneySpawn = Add ("moneySpawn", 0, 0.2f, player.transform, "Untagged").transform;
		t.money = cash;
		t.throwAudio = Clip ("throw");
		p.jumpAudio = Clip ("jump");
		p.hurtAudio = Clip ("hurt");
		p.gameOverAudio = Clip ("gameOver");
		p.heartAudio = Clip ("heart");
		p.shop1audio = Clip ("shop1");
		p.shop2audio = Clip ("shop2");
		p.prt = particles.GetComponent<ParticleSystem> ();
		GameObject bag = Sprite ("moneyBag", 0, 0.4f, null);
		bag.AddComponent<Animator> ();
		bag.AddComponent<BagAnims> ();

		// Status reports which of gameOverText, tutoGetin, thxText and black are enabled; only the
		// last three start hidden.
		m.text = Hud<Text> ("money", true);
		m.gameOverText = Hud<Text> ("gameOverText", true);
		m.heart1 = Hud<Image> ("heart1", true).gameObject;
		m.heart2 = Hud<Image> ("heart2", true).gameObject;
		m.heart3 = Hud<Image> ("heart3", true).gameObject;
		p.tutoGetin = Hud<Text> ("tutoGetin", false);
		p.thxText = Hud<Text> ("thxText", false);
		p.black = Hud<Image> ("black", false);
		GameObject camera = Add ("camera", 0, 1, null, "Untagged");
		camera.AddComponent<SmoothCamera2D> ().target = player.transform;
		camera.AddComponent<PixelPerfectCamera> ();

		Marker ("checkpoint0", "checkpoint", 0, 0.5f, 0.3f).AddComponent<CheckPoint> ().number = 0;
		Marker ("checkpoint1", "checkpoint", 14, 0.5f, 0.3f).AddComponent<CheckPoint> ().number = 1;
		Marker ("invisible", "invisible", -3, 0.5f, 0.3f);
		Marker ("heart", "heart", 4, 0.3f, 0.3f);
		Marker ("entrance", "entrance", 8, 0.8f, 0.3f);
		Marker ("cover", "cover", 17, 0.6f, 1);
		Marker ("end", "end", 50, 0.8f, 0.3f);
		GameObject decor = Add ("decor", 10, 2, null, "Untagged");
		decor.AddComponent<ColorizeChilds> ().color = new Color (0.4f, 0.7f, 0.4f);
		Sprite ("bush1", 0, 0, decor.transform);
		Sprite ("bush2", 2, 0, decor.transform);

		Enemy ("badboy1", 24, 30, bulletPrefab);
		Enemy ("badboy2", 34, 100, bulletPrefab);
	}

	static void Enemy(string name, float x, float corruptionMinimum, GameObject bulletPrefab) {
		GameObject go = Add (name, x, 0.4f, null, "badboy");
		go.layer = LayerMask.NameToLayer ("badboys");
		go.AddComponent<Controller2d> ().collisionMask = LayerMask.GetMask ("ground");
		Box (go, 0.3f, 0.56f, false).offset = new Vector2 (0, -0.12f);
		Badboy b = go.AddComponent<Badboy> ();
		Shoot s = go.AddComponent<Shoot> ();
		Corruption c = go.AddComponent<Corruption> ();
		go.AddComponent<AudioSource> ();
		b.input = new Vector2 (-1, 0);
		b.sprite = s.sprite = Sprite ("sprite", 0, 0, go.transform);
		b.sprite.AddComponent<Animator> ();
		b.iconCorrupted = Sprite ("icon", 0, 0.5f, go.transform);
		// Under the sprite (scale 3), the pistol mirrors with it: 0.2 in front of the enemy, 0.5 above the floor.
		s.pistolPos = Add ("pistol", 0.07f, 0.034f, b.sprite.transform, "Untagged").transform;
		s.eye = Add ("eye", 0, -0.2f, go.transform, "Untagged").transform;
		s.bulletPrefab = bulletPrefab;
		s.rateOfFire = 1;
		s.rateRandom = 0.5f;
		// With the layer order above, this mask is 256 | 512 | 1024 = 1792.
		s.collisionLayer = LayerMask.GetMask ("ground", "badboys", "corrupted");
		s.shootAudio = Clip ("shoot");
		c.corruptionMinimum = corruptionMinimum;
		c.laughAudio = Clip ("laugh");
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent and multiplied
	/// by its scale.
	/// </summary>
	static GameObject Add(string name, float x, float y, Transform parent, string tag) {
		GameObject go = new GameObject (name) { tag = tag };
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y, 0);
		return go;
	}

	// A box of layer "ground" that bodies stand on and bump into.
	public static void Solid(string name, float x, float y, float width, float height) {
		GameObject go = Add (name, x, y, null, "Untagged");
		go.layer = LayerMask.NameToLayer ("ground");
		Box (go, width, height, false);
	}

	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger) {
		BoxCollider2D box = go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (width, height);
		box.isTrigger = trigger;
		return box;
	}

	// A trigger with a MeshRenderer, from the floor up to height; it stands where a player stands.
	// Only the cover reaches the height of the bullets, which vanish on any trigger.
	static GameObject Marker(string name, string tag, float x, float width, float height) {
		GameObject go = Add (name, x, 0.4f, null, tag);
		go.AddComponent<MeshRenderer> ();
		Box (go, width, height, true).offset = new Vector2 (0, height / 2 - 0.4f);
		return go;
	}

	/// <summary>
	/// The object is deactivated before any component is added, so AddComponent calls no Awake on
	/// the prefab's behaviours.
	/// </summary>
	static GameObject Prefab(string name, string tag) {
		GameObject go = Add (name, 0, 0, null, tag);
		go.SetActive (false);
		return go;
	}

	static GameObject Sprite(string name, float x, float y, Transform parent) {
		GameObject go = Add (name, x, y, parent, "Untagged");
		go.AddComponent<SpriteRenderer> ();
		return go;
	}

	static T Hud<T>(string name, bool shown) where T : Behaviour, new() {
		T ui = new GameObject (name).AddComponent<T> ();
		ui.enabled = shown;
		return ui;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
