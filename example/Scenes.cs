// The host's part: the menu (scene 0) and the game (scene 1), built in code with the game's own components wired as the inspector would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Engine.addScene in register gives menu index 0 and game index 1.
/// </summary>
public static class Scenes {

	// The order in which the levels add items to their lists, and how many items each level's list holds
	static readonly string[] itemTags = { "purple", "green", "villain", "red", "poison1", "2xmultiplier", "magicBall", "gold", "life", "spinningstar", "fireball", "potion1", "shield", "magnet", "potion2" };
	/// <summary>
	/// Indexed by level minus one: level 3 gets the first 4 tags (purple, green, villain, red), and
	/// levels 9 and 10 get all 15. No entry exceeds the 15 tags, so Take never runs short.
	/// </summary>
	static readonly int[] itemsPerLevel = { 1, 2, 4, 6, 8, 10, 12, 14, 15, 15 };
	/// <summary>
	/// Items with one of these tags get a DragonScript in item.
	/// </summary>
	static readonly string[] dragonTags = { "purple", "green", "red", "gold" };

	/// <summary>
	/// Registration order sets the scene indices, menu 0 and game 1, which Host.start and
	/// StartGameButtons load by number. It must follow Engine.reset, which clears the list.
	/// </summary>
	public static void register () {
		Engine.addScene ("menu", buildMenu);
		Engine.addScene ("game", buildGame);
	}

	static void buildMenu () {
		GameObject audio = make ("AudioManager");
		// The AudioSource is added first so that GetComponent finds it when backgroundMusic is
		// assigned on the next line.
		audio.AddComponent<AudioSource> ().clip = new AudioClip { name = "music" };
		audio.AddComponent<AudioManager> ().backgroundMusic = audio.GetComponent<AudioSource> ();
		audio.AddComponent<DontDestroyThisObject> ();
		make ("AnalyticsManager").AddComponent<AnalyticsManager> ();
		GameObject music = make ("Music");
		music.AddComponent<Image> ();
		onTap (music, music.AddComponent<MusicButton> ().toggleSound);
		GameObject settings = make ("Settings");
		SettingsUIController settingsUI = settings.AddComponent<SettingsUIController> ();
		settingsUI.settingsPanel = make ("SettingsPanel");
		// Inactive objects are left out of FindObjectsOfType, so Host.show lists the panel only
		// once it is made active.
		settingsUI.settingsPanel.SetActive (false);
		onTap (settings, settingsUI.updateSettingsMenu);
		GameObject play = make ("Play");
		StartGameButtons start = play.AddComponent<StartGameButtons> ();
		onTap (play, start.startNormalGame);
		onTap (make ("Insane"), start.startInsaneGame);
		make ("FirstRunDetect").AddComponent<FirstRunDetect> ();
		make ("HandleHardwareButtons").AddComponent<HandleHardwareButtons> ();
	}

	// The camera shows x from -3 to 3 and y from -1 to 9; the paddle moves along y = 0.
	static void buildGame () {
		// With orthographicSize 5 on a 480 by 800 screen, half the width is 5 * 480 / 800 = 3,
		// which gives the view described above.
		GameObject cam = make ("Main Camera", null, 0, 4);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		GameObject paddle = make ("Paddle");
		paddle.AddComponent<Renderer> ().size = new Vector2 (1.2f, 0.3f);
		paddle.AddComponent<Rigidbody2D> ().isKinematic = true;
		paddle.AddComponent<Player> ();
		GameObject catcher = box (make ("Catcher", null, 0, 0.3f), 1.2f, 0.3f, true);
		// wire gets null for the sprite, so any GameObject field of ProcessCollision stays null.
		catcher.AddComponent<CatchColliderFollow> ().objectToFollow = paddle;
		wire (catcher.AddComponent<ProcessCollision> (), null);
		// The box spans y from -1 to 0.2. A Host touch at screen y 30 maps through
		// ScreenToWorldPoint to 4 + (30 / 800 * 2 - 1) * 5 = -0.625, inside it.
		box (make ("DragZone", null, 0, -0.4f), 6, 1.2f, false).tag = "dragzone";
		box (make ("Ground", null, 0, -0.8f), 8, 0.2f, true).tag = "groundcollider";
		box (make ("DestroyZone", null, 0, -2), 20, 1, true).AddComponent<DestroyOnContact> ();

		GameManager manager = make ("GameManager", null, 0, 10).AddComponent<GameManager> ();
		manager.playerObject = paddle;
		manager.scoreTextField = text ("Score", "x 0", null);
		manager.livesTextField = text ("Lives", "x 3", null);
		manager.powerUpTextField = text ("PowerUp", "", null);
		manager.shieldParticleSystem = make ("ShieldParticles", paddle.transform).AddComponent<ParticleSystem> ();
		manager.shieldParticleSystem.loop = true;
		GameObject[] items = itemTags.Select (item).ToArray ();
		manager.objectToDrop = items [0];
		for (int level = 1; level <= 10; level++) {
			// The format "00" pads the level, so level 1 sets objectsArray_01 and level 10 sets
			// objectsArray_10. GameManager needs a public field for each of the ten names.
			typeof (GameManager).GetField ("objectsArray_" + level.ToString ("00")).SetValue (manager, items.Take (itemsPerLevel [level - 1]).ToArray ());
		}

		onTap (make ("Pause"), manager.pauseButtonPressed);
		manager.pauseScreen = make ("PauseScreen");
		onTap (make ("Resume", manager.pauseScreen.transform), manager.resumeButtonPressed);
		onTap (make ("Restart", manager.pauseScreen.transform), manager.resetLevelWithAnalytics);
		onTap (make ("Menu", manager.pauseScreen.transform), manager.returnToMenuWithAnalytics);
		// The screen's children are made while it is active and are hidden with it here, since a
		// child counts as active only when its parents are.
		manager.pauseScreen.SetActive (false);
		manager.gameOverScreen = make ("GameOverScreen");
		Transform gameOver = manager.gameOverScreen.transform;
		manager.finalScoreTextField = text ("FinalScore", "", gameOver);
		manager.highScoreTextField = text ("HighScore", "", gameOver);
		manager.gameOverText = text ("GameOver", "Game over", gameOver).gameObject;
		manager.restartButton = make ("Restart", gameOver);
		onTap (manager.restartButton, manager.restartButton.AddComponent<RestartButton> ().restartGame);
		onTap (make ("Menu", gameOver), manager.returnToMenuWithoutAnalytics);
		manager.gameOverScreen.SetActive (false);
		make ("HandleHardwareButtons").AddComponent<HandleHardwareButtons> ();
	}

	// A falling item's prefab: its body, its sprite child and, for some, its script with effects and sounds
	static GameObject item (string tag) {
		GameObject root = make (tag);
		root.tag = tag;
		root.AddComponent<Rigidbody2D> ();
		GameObject sprite = make ("spriteRenderer", root.transform);
		sprite.AddComponent<Renderer> ().size = new Vector2 (0.8f, 0.8f);
		// The collider goes on the root, except for the fireball, whose collider sits on the
		// afterburn child tagged fireball_afterburn.
		GameObject collider = root;
		if (tag == "fireball") {
			collider = make ("afterburn", root.transform);
			collider.tag = "fireball_afterburn";
			ParticleSystem afterburn = collider.AddComponent<ParticleSystem> ();
			afterburn.duration = 2;
			// Engine.awake skips a prefab, so the two-second afterburn starts playing only in an
			// instance.
			afterburn.playOnAwake = true;
			collider.AddComponent<FireballAfterburnController> ();
		}
		collider.AddComponent<CircleCollider2D> ().radius = 0.4f;
		// magicBall gets a BombScript, shield a Shield, the four dragon tags a DragonScript, and
		// any other tag, such as villain, no script.
		MonoBehaviour script = tag == "magicBall" ? root.AddComponent<BombScript> () : tag == "shield" ? root.AddComponent<Shield> ()
			: dragonTags.Contains (tag) ? root.AddComponent<DragonScript> () : (MonoBehaviour)null;
		if (script != null) {
			root.AddComponent<AudioSource> ();
			wire (script, sprite);
		}
		if (tag == "magicBall") {
			// Runs after wire has filled bombParticleSystem with a child particle system, which
			// gets its own AudioSource here.
			root.GetComponent<BombScript> ().bombParticleSystem.gameObject.AddComponent<AudioSource> ();
		}
		// As a prefab the item is out of the scene: FindObjectsOfType and Engine.awake skip it,
		// and only its copies made by Instantiate enter the scene.
		Engine.makePrefab (root);
		return root;
	}

	// Fills a script's public effect, sprite and sound fields, as the inspector does
	static void wire (MonoBehaviour script, GameObject sprite) {
		// Only public fields are seen, and fields of any other type are left as they were.
		foreach (FieldInfo f in script.GetType ().GetFields ()) {
			if (f.FieldType == typeof (ParticleSystem)) {
				f.SetValue (script, make (f.Name, script.transform).AddComponent<ParticleSystem> ());
			} else if (f.FieldType == typeof (GameObject)) {
				f.SetValue (script, sprite);
			} else if (f.FieldType == typeof (AudioSource)) {
				f.SetValue (script, script.GetComponent<AudioSource> ());
			} else if (f.FieldType == typeof (AudioClip)) {
				f.SetValue (script, new AudioClip { name = f.Name });
			} else if (f.FieldType == typeof (AudioClip[])) {
				f.SetValue (script, Enumerable.Range (1, 3).Select (i => new AudioClip { name = f.Name + i }).ToArray ());
			}
		}
	}

	static GameObject make (string name, Transform parent = null, float x = 0, float y = 0) {
		GameObject g = new GameObject (name);
		if (parent != null) {
			g.transform.SetParent (parent, false);
		}
		g.transform.localPosition = new Vector3 (x, y, 0);
		return g;
	}

	static GameObject box (GameObject g, float width, float height, bool isTrigger) {
		BoxCollider2D c = g.AddComponent<BoxCollider2D> ();
		c.size = new Vector2 (width, height);
		c.isTrigger = isTrigger;
		return g;
	}

	static Text text (string name, string value, Transform parent) {
		Text t = make (name, parent).AddComponent<Text> ();
		t.text = value;
		return t;
	}

	static void onTap (GameObject g, Action call) {
		// The Button takes its object's name, which is how Host's tap command finds it.
		g.AddComponent<Button> ().onClick.AddListener (call);
	}
}
