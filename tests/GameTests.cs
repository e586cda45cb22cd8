/*
 * Drives the whole game end to end through Host. Each test launches it into the menu, feeds it
 * text commands such as taps, touches, waits and the back key, and then checks four things: the
 * scene found through Object.FindObjectsOfType, GameManager's static fields, the saved PlayerPrefs
 * and the analytics lines the game prints. The drop helper places a chosen item straight over the
 * catcher, so a test can catch or miss any item on purpose instead of waiting for a random spawn.
 * Tests run one at a time because Console output, the settings path and the game's counters are
 * shared static state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test launches the game as the example does, with its saved settings in a new file.
public class GameTests : IDisposable {

	/// <summary>
	/// Collects everything the game writes to Console, so printedCount can count analytics lines.
	/// </summary>
	readonly StringWriter printed = new StringWriter ();

	public GameTests () {
		// A fresh file per test keeps saved settings and high scores from leaking between tests;
		// Dispose deletes it.
		PlayerPrefs.path = Path.GetTempFileName ();
		Console.SetOut (printed);
		// A fixed seed makes spawn choices and positions repeat on every run.
		UnityEngine.Random.InitState (1);
		// Launches into the menu scene, as the first test asserts.
		Host.start ();
	}

	public void Dispose () {
		File.Delete (PlayerPrefs.path);
	}

	static void run (params string[] commands) {
		foreach (string command in commands) {
			Host.command (command);
		}
	}

	static T find<T> () where T : Object {
		return Object.FindObjectOfType<T> ();
	}

	static Text label (string name) {
		// First throws when no Text has this name, so a missing label fails the test instead of
		// returning null.
		return Object.FindObjectsOfType<Text> ().First (t => t.name == name);
	}

	static bool isOpen (string name) {
		// A screen counts as open while FindObjectsOfType still finds a Transform of that name;
		// the settings test shows that closing a screen removes it from these results.
		return Object.FindObjectsOfType<Transform> ().Any (t => t.name == name);
	}

	static GameObject[] dropped () {
		// Spawned items are told apart from scene objects by the "(Clone)" suffix that Instantiate
		// gives and by carrying a Rigidbody2D.
		return Object.FindObjectsOfType<Rigidbody2D> ().Select (b => b.gameObject).Where (g => g.name.EndsWith ("(Clone)")).ToArray ();
	}

	int printedCount (string line) {
		// Split yields one piece more than there are matches, e.g. "a X b X" split on "X" gives 3
		// pieces, so 2 matches.
		return printed.ToString ().Split (line).Length - 1;
	}

	// Clears what is falling, then drops the game's own item with this tag above the catcher (or beside it) and lets it land:
	// nothing that the game spawns meanwhile can fall that far so soon.
	static GameObject drop (string tag, float height = 1, float besideCatcher = 0) {
		// Only bodies still falling are removed; kinematic clones stay.
		foreach (GameObject item in dropped ().Where (g => !g.GetComponent<Rigidbody2D> ().isKinematic)) {
			Object.Destroy (item);
		}
		// Uses the game's own prefab for the tag, and First throws if no prefab has that tag.
		GameObject prefab = find<GameManager> ().objectsArray_10.First (p => p.tag == tag);
		// besideCatcher shifts x away from the catcher; the tests use 2.5 to make an item miss it
		// and reach the ground.
		GameObject copy = Object.Instantiate (prefab, new Vector3 (find<ProcessCollision> ().transform.position.x + besideCatcher, height, 0), Quaternion.identity);
		// Under this stub's gravity of -9.81, a body falls about 4.9 t² from rest, roughly 1.8
		// units in 0.6 s.
		run ("wait 0.6");
		return copy;
	}

	static void loseAllLives () {
		// Loops until lives reach 0, so it relies on every caught villain removing one life, as
		// the theory data shows.
		while (GameManager.lives > 0) {
			drop ("villain");
		}
	}

	[Fact]
	public void launchOpensTheMenuAppliesTheMusicSettingAndRemembersTheFirstRun () {
		Assert.Equal ("menu", Application.loadedLevelName);
		Assert.True (find<AudioManager> ().backgroundMusic.isPlaying);
		Assert.Equal (1, find<FirstRunDetect> ().isFirstRun);
		PlayerPrefs.SetInt ("musicEnabled", 0);
		// Relaunches with the same settings file, so the music setting saved just before is
		// applied and the first run is already recorded.
		Host.start ();
		Assert.False (find<AudioManager> ().backgroundMusic.isPlaying);
		Assert.Equal (0, find<FirstRunDetect> ().isFirstRun);
	}

	[Fact]
	public void playStartsANormalGameDroppingItsLevelItemsEverySpawnTime () {
		run ("tap Play", "wait 0.1");
		Assert.Equal (1, GameManager.levelNumber);
		Assert.Equal (1, PlayerPrefs.GetInt ("normalGamesPlayed", 0));
		Assert.Single (dropped ());
		run ("wait 1.8");
		GameObject[] items = dropped ();
		Assert.Equal (2, items.Length);
		Assert.All (items, item => Assert.Equal ("purple(Clone)", item.name));
		// Every spawn x must lie between -2.6 and 2.6.
		Assert.All (items, item => Assert.InRange (item.transform.position.x, -2.6f, 2.6f));
	}

	[Fact]
	public void insaneGameHasItsLevelCounterHighScoreAndGreenTexts () {
		run ("tap Insane", "wait 0.1");
		Assert.Equal (8, GameManager.levelNumber);
		Assert.Equal (0.5f, GameManager.spawnTime);
		Assert.Equal (1, PlayerPrefs.GetInt ("insaneGamesPlayed", 0));
		Assert.Equal (0, PlayerPrefs.GetInt ("normalGamesPlayed", 0));
		drop ("gold");
		// Insane mode starts at level 8, and a gold catch worth 20 does not raise it.
		Assert.Equal (8, GameManager.levelNumber);
		loseAllLives ();
		// The 20 comes from the gold alone, because caught villains add no score.
		Assert.Equal ("Insane Mode Score: 20", label ("FinalScore").text);
		Assert.Equal (Color.green, label ("FinalScore").color);
		Assert.Equal (Color.green, label ("HighScore").color);
		Assert.Equal (20, PlayerPrefs.GetInt ("insanehighscore", 0));
		Assert.Equal (0, PlayerPrefs.GetInt ("highscore", 0));
	}

	[Fact]
	public void aTouchInTheDragZoneMovesThePaddleWithinTheScreenAndTheCatcherFollows () {
		run ("tap Play", "touch 320", "wait 0.1");
		Transform paddle = find<Player> ().transform;
		// The touch maps to x = 320 / 80 - 3 = 1, the inverse of the mapping used further down.
		Assert.Equal (1, paddle.position.x, 3);
		Assert.Equal (1, find<CatchColliderFollow> ().transform.position.x, 3);
		run ("touch 470", "wait 0.1");
		// 470 / 80 - 3 gives 2.875, but the paddle stops at the screen limit of 2.4.
		Assert.Equal (2.4, paddle.position.x, 3);
		run ("lift", "wait 0.1");
		// A touch at y 700 lies outside the drag zone, so the paddle keeps x 2.4.
		Input.touch (new Vector2 (40, 700));
		run ("wait 0.1");
		Assert.Equal (2.4, paddle.position.x, 3);
	}

	[Fact]
	public void aCaughtDragonScoresAndPlaysItsEffectsAndOneOnTheGroundPlaysItsGroundEffect () {
		run ("tap Play", "wait 0.1");
		GameObject dragon = dropped () [0];
		// Screen x = (world x + 3) * 80 puts the paddle under the dragon, e.g. x 0.5 gives 280;
		// InvariantCulture keeps a decimal point rather than a comma.
		run ("touch " + ((dragon.transform.position.x + 3) * 80).ToString (CultureInfo.InvariantCulture), "wait 1.5");
		Assert.Equal ("x 1", label ("Score").text);
		Assert.True (find<ProcessCollision> ().onePointParticle.isPlaying);
		DragonScript caught = dragon.GetComponent<DragonScript> ();
		Assert.True (caught.caughtParticleSystem.isPlaying && caught.audioPlayer.isPlaying);
		run ("wait 1");
		// Unity's == null is true once the object is destroyed.
		Assert.True (dragon == null);
		DragonScript missed = drop ("green", 1, 2.5f).GetComponent<DragonScript> ();
		Assert.True (missed.hitGroundParticleSystem.isPlaying);
		Assert.Equal (missed.hitGroundAudioClip, missed.audioPlayer.clip);
	}

	[Theory]
	[InlineData ("purple", false, 1, 0)]
	[InlineData ("green", false, 5, 0)]
	[InlineData ("red", false, 10, 0)]
	[InlineData ("gold", false, 20, 0)]
	[InlineData ("potion1", false, 30, 0)]
	[InlineData ("potion2", false, 50, 0)]
	[InlineData ("life", false, 0, 1)]
	[InlineData ("poison1", false, -10, 0)]
	[InlineData ("villain", false, 0, -1)]
	[InlineData ("magicBall", false, 0, -1)]
	[InlineData ("fireball", false, 0, -1)]
	[InlineData ("spinningstar", false, 0, -1)]
	[InlineData ("poison1", true, 0, 0)]
	[InlineData ("villain", true, 0, 0)]
	[InlineData ("magicBall", true, 0, 0)]
	[InlineData ("fireball", true, 0, 0)]
	public void aCaughtItemChangesScoreAndLives (string tag, bool shield, int scoreChange, int livesChange) {
		run ("tap Play", "wait 0.1");
		// Twenty points first, so poison has ten or more points to remove; as the hazards test
		// shows, at 0 it removes nothing.
		drop ("gold");
		// With the shield on, the hazard rows expect no change to score or lives.
		if (shield) {
			drop ("shield");
		}
		int score = GameManager.score, lives = GameManager.lives;
		drop (tag);
		Assert.Equal (score + scoreChange, GameManager.score);
		Assert.Equal (lives + livesChange, GameManager.lives);
	}

	[Fact]
	public void hazardsPoisonOnlyFromTenPointsTheBombExplodesTheFireballBurnsOutAndFallenItemsGo () {
		run ("tap Play", "wait 0.1");
		drop ("poison1");
		// Poison caught at score 0 leaves the score at 0.
		Assert.Equal (0, GameManager.score);
		GameObject bomb = drop ("magicBall");
		BombScript explosion = bomb.GetComponent<BombScript> ();
		Assert.True (explosion.bombParticleSystem.isPlaying && explosion.audioPlayer.isPlaying);
		// The spent bomb loses its orb and its collider, so it cannot trigger a second time.
		Assert.True (explosion.orb == null && bomb.GetComponent<CircleCollider2D> () == null);
		run ("wait 1");
		Assert.True (bomb == null);
		// Dropped from 30, the fireball is still in the air, far from the catcher, when it goes
		// between 1.8 and 2.1 s.
		GameObject fireball = drop ("fireball", 30);
		run ("wait 1.2");
		Assert.False (fireball == null);
		run ("wait 0.3");
		Assert.True (fireball == null);
		GameObject star = drop ("spinningstar", 1, 2.5f);
		run ("wait 0.3");
		Assert.True (star == null);
		// Three lives at the start minus one for the bomb; the burnt-out fireball and the star
		// that lands beside the catcher cost nothing.
		Assert.Equal (2, GameManager.lives);
	}

	[Fact]
	public void powerUpsApplyOneAtATimeAndEndAfterTheirTime () {
		run ("tap Play", "wait 0.1");
		drop ("2xmultiplier");
		Assert.Equal ("2x", label ("PowerUp").text);
		drop ("magnet");
		// The magnet is ignored while the 2x multiplier is on.
		Assert.False (GameManager.magnetismEnabled);
		drop ("gold");
		// The 20-point gold counts double under 2x.
		Assert.Equal (40, GameManager.score);
		run ("wait 9");
		Assert.Equal (1, GameManager.multiplier);
		Assert.Equal (" ", label ("PowerUp").text);
		drop ("magnet");
		Assert.Equal ("mag", label ("PowerUp").text);
		Assert.True (GameManager.magnetismEnabled);
		run ("wait 10");
		Assert.False (GameManager.magnetismEnabled);
		int lives = GameManager.lives;
		drop ("life");
		Assert.Equal (lives + 1, GameManager.lives);
	}

	[Fact]
	public void theShieldWarnsInItsLastThreeSecondsThenEnds () {
		run ("tap Play", "wait 0.1");
		drop ("shield");
		ParticleSystem shield = find<GameManager> ().shieldParticleSystem;
		Assert.True (GameManager.shieldEnabled && shield.isPlaying);
		run ("wait 11");
		// At 11.6 s after the catch, the shield still plays at normal speed.
		Assert.Equal (1, shield.playbackSpeed);
		run ("wait 1");
		// By 12.6 s it has switched to triple speed and a red tint.
		Assert.Equal (3, shield.playbackSpeed);
		Assert.Equal (new Color (0.92f, 0.103f, 0.103f, 0.265f), shield.startColor);
		run ("wait 3");
		// By 15.6 s it is off, and its speed is reset for the next shield.
		Assert.False (GameManager.shieldEnabled || shield.isPlaying);
		Assert.Equal (1, shield.playbackSpeed);
	}

	[Fact]
	public void noPowerUpFallsWhileOneIsOnAndNoLifeAtThreeLives () {
		run ("tap Insane", "wait 0.1");
		drop ("shield");
		// With the catcher off, nothing is caught, so the shield stays the active power-up and
		// lives stay at three during 700 × 0.02 = 14 s of spawning.
		find<ProcessCollision> ().gameObject.SetActive (false);
		HashSet<string> seen = new HashSet<string> ();
		for (int frame = 0; frame < 700; frame++) {
			run ("wait 0.02");
			seen.UnionWith (dropped ().Select (g => g.tag));
		}
		Assert.Contains ("purple", seen);
		Assert.Empty (seen.Intersect (new[] { "2xmultiplier", "magnet", "shield", "life" }));
	}

	[Fact]
	public void theScoreMovesANormalGameUpTheLevelsWithShorterSpawnTimes () {
		run ("tap Play", "wait 0.1");
		// Each catch lifts the score into the next level: green 5 reaches level 2, gold makes 25
		// for level 3, then potion1 and the 50-point potions go on.
		string[] tags = { "green", "gold", "potion1", "potion2", "potion2", "potion2", "potion2", "potion2", "potion2" };
		// The spawn time stays at 0.1 from level 8 up.
		float[] spawnTimes = { 1.5f, 1.3f, 1f, 0.7f, 0.5f, 0.3f, 0.1f, 0.1f, 0.1f };
		for (int level = 2; level <= 10; level++) {
			drop (tags [level - 2]);
			Assert.Equal (level, GameManager.levelNumber);
			Assert.Equal (spawnTimes [level - 2], GameManager.spawnTime);
		}
		drop ("poison1");
		drop ("purple");
		// Level 10 is the top, and it holds even after poison lowers the score.
		Assert.Equal (10, GameManager.levelNumber);
	}

	[Fact]
	public void gameOverStopsSpawningSendsAnalyticsAndKeepsTheHighScore () {
		// An older high score of 15 that this game's 20 beats.
		PlayerPrefs.SetInt ("highscore", 15);
		run ("tap Play", "wait 0.1");
		drop ("gold");
		loseAllLives ();
		// This villain arrives after the game is over, yet only one gameOver line must be printed.
		drop ("villain");
		Assert.True (isOpen ("GameOverScreen"));
		Assert.Equal ("Score: 20", label ("FinalScore").text);
		// The screen shows the old best score, while the setting already holds the new 20.
		Assert.Equal ("High score: 15", label ("HighScore").text);
		Assert.Equal (20, PlayerPrefs.GetInt ("highscore", 0));
		Assert.Equal (1, printedCount ("Analytics gameOver: score=20"));
		run ("wait 3");
		Assert.Empty (dropped ());
	}

	[Fact]
	public void pauseStopsTheGameAndResumeGoesOn () {
		run ("tap Play", "wait 0.5", "tap Pause");
		Assert.True (isOpen ("PauseScreen"));
		Transform dragon = dropped () [0].transform;
		float y = dragon.position.y;
		run ("wait 1");
		Assert.Equal (y, dragon.position.y);
		run ("tap Resume", "wait 0.1");
		Assert.False (isOpen ("PauseScreen"));
		Assert.True (dragon.position.y < y);
	}

	[Fact]
	public void restartAndMenuSendTheGamesFiguresFromThePauseScreenOnly () {
		run ("tap Insane", "wait 0.1");
		drop ("gold");
		// Restart from the pause screen sends gameOver, saves the insane high score and counts a
		// second insane game.
		run ("tap Pause", "tap Restart", "wait 0.1");
		Assert.Equal (1, printedCount ("Analytics gameOver: score=20"));
		Assert.Equal (20, PlayerPrefs.GetInt ("insanehighscore", 0));
		Assert.Equal (0, PlayerPrefs.GetInt ("highscore", 0));
		Assert.Equal (2, PlayerPrefs.GetInt ("insaneGamesPlayed", 0));
		run ("tap Pause", "tap Menu", "wait 0.1");
		Assert.Equal ("menu", Application.loadedLevelName);
		Assert.Equal (2, printedCount ("Analytics gameOver"));
		run ("tap Play", "wait 0.1");
		loseAllLives ();
		run ("tap Restart", "wait 0.1");
		Assert.Equal (2, PlayerPrefs.GetInt ("normalGamesPlayed", 0));
		loseAllLives ();
		run ("tap Menu", "wait 0.1");
		Assert.Equal ("menu", Application.loadedLevelName);
		// Two lines come from Restart and Menu on the pause screen and two from the games that
		// ended; the game-over screen's buttons add none.
		Assert.Equal (4, printedCount ("Analytics gameOver"));
	}

	[Fact]
	public void theBackKeyLeavesAGameForTheMenuAndQuitsFromTheMenu () {
		// Back during play returns to the menu and sends gameLeftEarly.
		run ("tap Play", "wait 0.1", "back");
		Assert.Equal ("menu", Application.loadedLevelName);
		Assert.Equal (1, printedCount ("Analytics gameLeftEarly"));
		run ("tap Play", "wait 0.1");
		loseAllLives ();
		// Back on the game-over screen returns to the menu without a second gameLeftEarly.
		run ("back");
		Assert.Equal ("menu", Application.loadedLevelName);
		Assert.Equal (1, printedCount ("Analytics gameLeftEarly"));
		// Back in the menu quits the application.
		run ("wait 0.1", "back");
		Assert.False (Application.isPlaying);
	}

	[Fact]
	public void theMusicButtonTogglesMusicSpriteAndSettingAndSoundsFollowTheSoundSetting () {
		// Assumes the menu's first Image found is the music button.
		Image music = find<Image> ();
		run ("tap Music");
		Assert.False (find<AudioManager> ().backgroundMusic.isPlaying);
		Assert.Equal ("noMusic", music.overrideSprite.name);
		Assert.Equal (0, PlayerPrefs.GetInt ("musicEnabled", 1));
		run ("tap Music");
		Assert.True (find<AudioManager> ().backgroundMusic.isPlaying);
		Assert.Equal ("music", music.overrideSprite.name);
		Assert.Equal (1, PlayerPrefs.GetInt ("musicEnabled", 0));
		// Sounds follow this setting from the next launch, so the game is relaunched before
		// checking an item's audio.
		PlayerPrefs.SetInt ("soundEnabled", 0);
		Host.start ();
		run ("tap Play", "wait 0.1");
		Assert.False (drop ("purple").GetComponent<DragonScript> ().audioPlayer.isPlaying);
	}

	[Fact]
	public void theSettingsPanelOpensAndCloses () {
		run ("tap Settings");
		Assert.True (isOpen ("SettingsPanel"));
		run ("tap Settings");
		Assert.False (isOpen ("SettingsPanel"));
	}

	[Fact]
	public void theAudioAndAnalyticsManagersLiveOnAcrossScenesOneCopyEach () {
		AudioManager audio = find<AudioManager> ();
		AnalyticsManager analytics = find<AnalyticsManager> ();
		run ("tap Play", "wait 0.1");
		Assert.Same (audio, find<AudioManager> ());
		Assert.True (audio.backgroundMusic.isPlaying);
		run ("back", "wait 0.1");
		// Reloading the menu keeps the same managers and adds no second copy of either.
		Assert.Same (audio, Assert.Single (Object.FindObjectsOfType<AudioManager> ()));
		Assert.Same (analytics, Assert.Single (Object.FindObjectsOfType<AnalyticsManager> ()));
	}

	[Fact]
	public void analyticsCountGamesPerModeAndSendTheFiguresOfEndedAndLeftGames () {
		run ("tap Play", "wait 0.1");
		drop ("purple");
		drop ("gold");
		drop ("magicBall");
		run ("back");
		// The score of 21 is purple 1 plus gold 20; the bomb costs a life but no points.
		Assert.Contains ("Analytics gameLeftEarly: score=21, levelNumber=3, purpleDragonCount=1, greenDragonCount=0, goldDragonCount=1, greenPoisonCount=0, "
			+ "blueBombCount=1, fireballCount=0, warlockCount=0, isHardcoreGame=False, gamesLeftEarly=1", printed.ToString ());
		run ("tap Play", "wait 0.1");
		loseAllLives ();
		// Three caught villains end the game and count as warlockCount=3.
		Assert.Contains ("Analytics gameOver: score=0, levelNumber=1, purpleDragonCount=0, greenDragonCount=0, goldDragonCount=0, greenPoisonCount=0, "
			+ "blueBombCount=0, fireballCount=0, warlockCount=3, isHardcoreGame=False, gamesPlayed=2", printed.ToString ());
	}
}
