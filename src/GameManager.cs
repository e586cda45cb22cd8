/*
 * Runs one round of a catching game. Start measures the horizontal spawn range, resets the static
 * game state and starts the Spawn coroutine, which drops a random prefab from the current level's
 * array every spawnTime seconds. Collision handlers elsewhere call the static score, lives and
 * power-up methods. Those methods update on-screen text through static copies of the inspector
 * references, raise the level as the score grows and end the round when lives reach zero.
 * FixedUpdate counts down the single timer that all power-ups share, and the reset and return
 * methods reload a scene after optionally reporting analytics and saving the high score.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	public Camera cam;
	/// <summary>
	/// Half of the horizontal range for spawn positions, computed once in Start; drops land between
	/// -maxWidth and maxWidth.
	/// </summary>
	private float maxWidth;
	public GameObject playerObject;
	private bool friendOrFoe;
	/// <summary>
	/// Start reads the inspector-assigned prefab only to measure its width; Spawn then overwrites
	/// this field with each chosen prefab.
	/// </summary>
	public GameObject objectToDrop;

	/// <summary>
	/// Guards endCurrentGame so the game-over sequence runs once per round; the hardware
	/// back-button handler also reads it to decide whether to report analytics.
	/// </summary>
	public static bool endGameAnalyticsHaveBeenSent;
	public static float minimumSpawnTime = 1f;
	public static float maximumSpawnTime = 2f;
	/// <summary>
	/// Seconds between drops; resetVariables sets the starting value and incrementLevel shortens it
	/// as the level rises.
	/// </summary>
	public static float spawnTime = 2f;
	/// <summary>
	/// Seconds left on the active power-up; there is one timer for all of them, so starting another
	/// power-up overwrites it.
	/// </summary>
	public static float specialEffectTimeLeft;

	/// <summary>
	/// These statics keep their values across scene reloads, so resetVariables reinitialises them
	/// whenever Start runs.
	/// </summary>
	public static int levelNumber = 1;
	public static int multiplier = 1;
	public static int lives = 3;
	public static bool gameCurrentlyRunning;
	public static int score;
	public static int maximumUnlockedObject = 1;

	// These things don't need to be complex data structures with the Resources.Load() system!!
	public GameObject[] objectsArray_01;
	public GameObject[] objectsArray_02;
	public GameObject[] objectsArray_03;
	public GameObject[] objectsArray_04;
	public GameObject[] objectsArray_05;
	public GameObject[] objectsArray_06;
	public GameObject[] objectsArray_07;
	public GameObject[] objectsArray_08;
	public GameObject[] objectsArray_09;
	public GameObject[] objectsArray_10;

	public GameObject gameOverText;
	public GameObject restartButton;
	/// <summary>
	/// Start copies the inspector references into these statics so the static methods, which have
	/// no instance, can reach the UI; they stay null until Start runs.
	/// </summary>
	public static GameObject gameOverTextStatic;
	public static GameObject restartButtonStatic;

	private int objectSelection;
	private Vector3 spawnPosition; 
	private Quaternion spawnRotation;

	public Text scoreTextField;
	public static Text scoreTextStatic;

	public Text livesTextField;
	public static Text livesTextStatic;

	public Text powerUpTextField;
	public static Text powerUpTextFieldStatic;

	public Text finalScoreTextField;
	public static Text finalScoreTextFieldStatic;

	public Text highScoreTextField;
	public static Text highScoreTextFieldStatic;

	public GameObject gameOverScreen;
	public static GameObject gameOverScreenStatic;

	public GameObject pauseScreen;
	public static GameObject pauseScreenStatic;

	/// <summary>
	/// Set by any of the three timed power-ups; while true, Spawn skips special items and
	/// ProcessCollision ignores another multiplier or magnet.
	/// </summary>
	public static bool powerUpApplied;
	public static bool magnetismEnabled;
	public static bool shieldEnabled;

	public ParticleSystem shieldParticleSystem;
	public static ParticleSystem shieldParticleSystemStatic;

	/// <summary>
	/// Per-round catch counts, sent with the end-of-game analytics and zeroed by resetVariables.
	/// </summary>
	public static int purpleDragonCount;
	public static int greenDragonCount;
	public static int goldDragonCount;
	public static int greenPoisonCount;
	public static int blueBombCount;
	public static int warlockCount;
	public static int fireballCount;
	public static int additionalLivesCount;

	private int oldHighScore;
	/// <summary>
	/// Holds the best score read just before the latest save, which is what the game-over screen
	/// displays.
	/// </summary>
	private static int oldHighScoreStaticCopy;

	void Start () {
		if (cam == null) {
			cam = Camera.main;
		}

		// Converting the top-right screen corner to world space gives the visible half-width when
		// the camera is centred at x = 0. Subtracting the sprite's half-width keeps drops fully on
		// screen: a world x of 3 and a half-width of 0.4 give spawn x in -2.6..2.6.
		Vector3 screenPosition = new Vector3(Screen.width, Screen.height, 0);
		Vector3 worldWidth = cam.ScreenToWorldPoint(screenPosition);

		// objectToDrop needs a child named spriteRenderer with a Renderer; without one the lookup
		// yields null and the next line throws.
		Transform spriteRendererTransform = objectToDrop.transform.FindChild("spriteRenderer");
		float halfWidthOfSpawnedObject = spriteRendererTransform.GetComponent<Renderer> ().bounds.extents.x;

		maxWidth = worldWidth.x - halfWidthOfSpawnedObject;

		// The reset runs before the coroutine starts, so Spawn reads the fresh level and spawn
		// time.
		resetVariables ();

		scoreTextStatic = scoreTextField;
		livesTextStatic = livesTextField;
		gameOverTextStatic = gameOverText;
		restartButtonStatic = restartButton;

		// Clear contents of power up text field which may have stuck around from last game (will remain if game restarts due to nature of coroutine)
		powerUpTextFieldStatic = powerUpTextField;
		powerUpTextFieldStatic.text = string.Empty;

		pauseScreenStatic = pauseScreen;
		finalScoreTextFieldStatic = finalScoreTextField;
		highScoreTextFieldStatic = highScoreTextField;
		gameOverScreenStatic = gameOverScreen;

		shieldParticleSystemStatic = shieldParticleSystem;

		StartCoroutine (Spawn ());
		Debug.Log ("Starting");
		Debug.Log ("Level num = " + levelNumber);
	}

	/// <summary>
	/// Reports the round, saves the high score, then reloads the current scene, whose Start resets
	/// the statics for a new round.
	/// </summary>
	public void resetLevelWithAnalytics() {
		// Analytics for level reset
		AnalyticsManager.instance.sendEndGameAnalytics(score, levelNumber, purpleDragonCount , greenDragonCount, 
			goldDragonCount, greenPoisonCount, blueBombCount, fireballCount, warlockCount, GlobalDataScript.isHardcoreGame);
		manageHighscoreStatic(score);
		Application.LoadLevel (Application.loadedLevel);
	}

	/// <summary>
	/// Reloads the scene without reporting analytics or saving the high score.
	/// </summary>
	public void resetLevelWithoutAnalytics() {
		Application.LoadLevel (Application.loadedLevel);
	}

	public void returnToMenuWithAnalytics() {
		AnalyticsManager.instance.sendEndGameAnalytics(score, levelNumber, purpleDragonCount , greenDragonCount, 
			goldDragonCount, greenPoisonCount, blueBombCount, fireballCount, warlockCount, GlobalDataScript.isHardcoreGame);
		manageHighscoreStatic(score);	
		Application.LoadLevel ("menu");
	}

	public void returnToMenuWithoutAnalytics() {
		Application.LoadLevel ("menu");
	}

	/// <summary>
	/// Restores every per-round static. Hardcore rounds start at level 8 with a 0.5 s gap and never
	/// change level by score; normal rounds start at level 1 with a 1.8 s gap. Resetting
	/// Time.timeScale undoes a pause left over from the previous scene.
	/// </summary>
	private void resetVariables()
	{
		specialEffectTimeLeft = 0;
		if (GlobalDataScript.isHardcoreGame) {
			spawnTime = 0.5f;
			levelNumber = 8;
			AnalyticsManager.instance.incrementInsaneGameCounter ();
		} else {
			levelNumber = 1;
			spawnTime = 1.8f;
			AnalyticsManager.instance.incrementNormalGameCounter ();
		}
		// Left false here; Spawn sets it to true as soon as the coroutine begins.
		gameCurrentlyRunning = false;
		score = 0;
		multiplier = 1;
		lives = 3;
		purpleDragonCount = 0;
		greenDragonCount = 0;
		goldDragonCount = 0;
		greenPoisonCount = 0;
		blueBombCount = 0;
		warlockCount = 0;
		fireballCount = 0;
		additionalLivesCount = 0;
		endGameAnalyticsHaveBeenSent = false;
		Time.timeScale = 1;
	}

	/// <summary>
	/// Each pass picks a random prefab from the current level's array, drops it at a random x at
	/// this object's height, then waits spawnTime. Random.Range excludes its upper bound, so the
	/// index runs from 0 to Length-1, and each array must be non-empty. Clearing
	/// gameCurrentlyRunning ends the loop at its next check.
	/// </summary>
	private IEnumerator Spawn()  {
		gameCurrentlyRunning = true;
		while (gameCurrentlyRunning) {
			switch (levelNumber) {
			case 1: 
				objectSelection = UnityEngine.Random.Range (0, objectsArray_01.Length);
				objectToDrop = objectsArray_01 [objectSelection];
				break;
			case 2:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_02.Length);
				objectToDrop = objectsArray_02 [objectSelection];
				break;	
			case 3:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_03.Length);
				objectToDrop = objectsArray_03 [objectSelection];
				break;
			case 4:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_04.Length);
				objectToDrop = objectsArray_04 [objectSelection];
				break;
			case 5:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_05.Length);
				objectToDrop = objectsArray_05 [objectSelection];
				break;
			case 6:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_06.Length);
				objectToDrop = objectsArray_06 [objectSelection];
				break;
			case 7:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_07.Length);
				objectToDrop = objectsArray_07 [objectSelection];
				break;
			case 8:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_08.Length);
				objectToDrop = objectsArray_08 [objectSelection];
				break;
			case 9:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_09.Length);
				objectToDrop = objectsArray_09 [objectSelection];
				break;
			case 10:
				objectSelection = UnityEngine.Random.Range (0, objectsArray_10.Length);
				objectToDrop = objectsArray_10 [objectSelection];
				break;
			// Levels outside 1 to 10 fall back to the first prefab of the level 1 array.
			default:	// Assume level 1
				objectToDrop = objectsArray_01 [0];
				break;
			}
				
			// Avoid two special items being spawned simultaneously and avoid more than 3 lives.
			if (!powerUpApplied || (objectToDrop.tag != "2xmultiplier" && objectToDrop.tag != "magnet" && objectToDrop.tag != "shield")) {
				if (lives >= 3 && objectToDrop.tag == "life") {
					continue;
				}											
				spawnPosition = new Vector3 (UnityEngine.Random.Range(-maxWidth, maxWidth), transform.position.y, 0);
				spawnRotation = Quaternion.identity;

				Instantiate (objectToDrop, spawnPosition, spawnRotation);
				// spawnTime is read again for every wait, so a level change takes effect from the
				// next drop.
				yield return new WaitForSeconds (spawnTime);
			}
		}			
	}

	/// <summary>
	/// Sets the level and its gap between drops, e.g. level 5 gives 0.7 s. Levels 9 and 10 have no
	/// entry of their own and keep the 0.1 s set for level 8.
	/// </summary>
	private static void incrementLevel(int targetLevel) {
		levelNumber = targetLevel;
		Debug.Log ("New level = " + levelNumber);
		if (levelNumber == 2) {
			spawnTime = 1.5f;
		} else if (levelNumber == 3) {
			spawnTime = 1.3f;
		} else if (levelNumber == 4) {
			spawnTime = 1f;
		} else if (levelNumber == 5) {
			spawnTime = 0.7f;
		} else if (levelNumber == 6) {
			spawnTime = 0.5f;
		} else if (levelNumber == 7) {
			spawnTime = 0.3f;
		} else if (levelNumber == 8) {
			spawnTime = 0.1f;
		}
	}

	/// <summary>
	/// Lives are not clamped and can go below zero. The first time they reach zero or less the
	/// round ends, and endGameAnalyticsHaveBeenSent stops later hits from ending it again.
	/// </summary>
	public static void decrementLives(int decrement) {
		// Decrement a value from the current number of lives
		lives -= decrement;
		livesTextStatic.text = "x " + lives;
		if (lives <= 0 && !endGameAnalyticsHaveBeenSent) {
			endCurrentGame ();
		}
	}

	/// <summary>
	/// There is no upper cap here; Spawn only avoids dropping a life while lives are 3 or more.
	/// </summary>
	public static void incrementLives(int increment) {
		// Increment a value from the current number of lives
		lives += increment;
		livesTextStatic.text = "x " + lives;
	}

	// Pass in the amount to increment the score by and then add the modified amount to the score
	public static void incrementScore(int increment) {
		// Increment a value from the current score in keeping with the multiplication factor
		score += increment * multiplier;
		scoreTextStatic.text = "x " + score;
		// Each band checks the current level, so the level never goes down, and one call can skip
		// a band. Example: at level 1 and score 8, a 5-point catch at multiplier 2 gives 18. That
		// misses the first band (18 is not below 10) and hits the second, setting level 3 with a
		// 1.3 s gap. Hardcore rounds skip this block and stay at level 8.
		if (!GlobalDataScript.isHardcoreGame) {
			if (score >= 3 && score < 10 && levelNumber == 1) {
				incrementLevel (2);
			} else if (score >= 10 && score < 45 && levelNumber <= 2) {
				incrementLevel (3);
			} else if (score >= 45 && score < 80 && levelNumber <= 3) {
				incrementLevel (4);
			} else if (score >= 80 && score < 110 && levelNumber <= 4) {
				incrementLevel (5);
			} else if (score >= 110 && score < 160 && levelNumber <= 5) {
				incrementLevel (6);
			} else if (score >= 160 && score < 220 && levelNumber <= 6) {
				incrementLevel (7);
			} else if (score >= 220 && score < 280 && levelNumber <= 7) {
				incrementLevel (8);
			} else if (score >= 280 && score < 350 && levelNumber <= 8) {
				incrementLevel (9);
			} else if (score >= 350) {
				incrementLevel (10);
			}
		}
	}

	/// <summary>
	/// Nothing here stops the score going negative; ProcessCollision's poison branch only calls
	/// this when the score is at least 10. Any multiplier below 1 is raised back to 1.
	/// </summary>
	public static void decrementScore(int decrement) {
		// Decrement a value from the current score
		score -= decrement;
		scoreTextStatic.text = "x " + score;
		if (multiplier < 1) {
			multiplier = 1;
		}
	}

	/// <summary>
	/// Stops spawning and touch input, reports the round, saves the high score, then fills in the
	/// game-over screen. The high score shown is the best stored before this round, because
	/// manageHighscoreStatic reads it before saving: with 40 stored and a score of 55, 55 is saved
	/// and 40 is displayed.
	/// </summary>
	private static void endCurrentGame() {
		gameCurrentlyRunning = false;

		// Analytics for level reset
		AnalyticsManager.instance.sendEndGameAnalytics(score, levelNumber, purpleDragonCount , greenDragonCount, 
			goldDragonCount, greenPoisonCount, blueBombCount, fireballCount, warlockCount, GlobalDataScript.isHardcoreGame);
		manageHighscoreStatic (score);
		gameOverScreenStatic.SetActive (true);
		if (GlobalDataScript.isHardcoreGame) {
			finalScoreTextFieldStatic.text = "Insane Mode Score: " + score;
			finalScoreTextFieldStatic.color = Color.green;
			highScoreTextFieldStatic.text = "High score: " + oldHighScoreStaticCopy;
			highScoreTextFieldStatic.color = Color.green;
		} else {
			finalScoreTextFieldStatic.text = "Score: " + score;
			finalScoreTextFieldStatic.color = new Color (255, 255, 255);
			highScoreTextFieldStatic.text = "High score: " + oldHighScoreStaticCopy;
			highScoreTextFieldStatic.color = new Color (255, 255, 255);
		}
		endGameAnalyticsHaveBeenSent = true;
	}

	/// <summary>
	/// Starts the shared timer; FixedUpdate resets the multiplier to 1 when it runs out. While it
	/// is active incrementScore multiplies each catch, so a 20-point catch adds 40 at 2x.
	/// </summary>
	public static void beginMultiplier(int mult, float time) {
		multiplier = mult;
		specialEffectTimeLeft = time;
		powerUpTextFieldStatic.text = "2x";
		powerUpApplied = true;
	}

	/// <summary>
	/// Clears leftover particles before playing, so the effect restarts from empty; unlike the
	/// other power-ups, the shield sets no text label.
	/// </summary>
	public static void beginShield(float time) {
		specialEffectTimeLeft = time;
		powerUpApplied = true;
		shieldEnabled = true;
		shieldParticleSystemStatic.Clear ();
		shieldParticleSystemStatic.Play ();
	}

	/// <summary>
	/// Puts back the playback speed and colour that FixedUpdate's expiry warning changes and sets
	/// the particle limit, so the next shield starts with normal values.
	/// </summary>
	public static void endShield() {
		shieldParticleSystemStatic.playbackSpeed = 1;
		shieldParticleSystemStatic.maxParticles = 100;
		shieldParticleSystemStatic.startColor = new Color (0.097f, 0.24f, 0.92f, 0.529f);
		shieldParticleSystemStatic.Stop ();
		powerUpApplied = false;
		shieldEnabled = false;
	}

	public static void beginMagnetism(float time) {
		specialEffectTimeLeft = time;
		powerUpApplied = true;
		magnetismEnabled = true;
		powerUpTextFieldStatic.text = "mag";
	}

	/// <summary>
	/// Counts the shared timer down by the physics step. On expiry it clears every power-up effect
	/// at once, because only one can be active. While a shield has 0.5 to 3 s left, its particles
	/// turn red and play three times faster, so a 15 s shield starts warning after about 12 s.
	/// </summary>
	void FixedUpdate() {
		
		if (specialEffectTimeLeft >= 0 && powerUpApplied == true) {
			specialEffectTimeLeft -= Time.deltaTime;
			if (specialEffectTimeLeft <= 0) {
				multiplier = 1;
				powerUpTextFieldStatic.text = " ";
				powerUpApplied = false;
				magnetismEnabled = false;

				if (shieldEnabled) {
					endShield ();
				}

				Debug.Log ("powerUpApplied = false");
			} else if (specialEffectTimeLeft <= 3 && specialEffectTimeLeft >= 0.5 && shieldEnabled) {
				// Display a warning to player that shield is about to expire
				shieldParticleSystemStatic.startColor = new Color(0.92f, 0.103f, 0.103f, 0.265f);
				shieldParticleSystemStatic.playbackSpeed = 3f;
			}
		}
	}

	/// <summary>
	/// A time scale of 0 halts FixedUpdate and the spawn wait. Clearing gameCurrentlyRunning also
	/// stops Player touch input and ends the Spawn loop at its next check.
	/// </summary>
	public void pauseButtonPressed() {
		Time.timeScale = 0;
		pauseScreenStatic.SetActive (true);
		gameCurrentlyRunning = false;
	}

	/// <summary>
	/// Restores normal time and the running flag that Player checks before moving the paddle.
	/// </summary>
	public void resumeButtonPressed() {
		Time.timeScale = 1;
		pauseScreenStatic.SetActive (false);
		gameCurrentlyRunning = true;
	}

	private void manageHighscore(int newHighscore) {
		oldHighScoreStaticCopy = PlayerPrefs.GetInt ("highscore", 0);
		if (newHighscore > oldHighScoreStaticCopy) {
			PlayerPrefs.SetInt ("highscore", newHighscore);
		}
	}

	/// <summary>
	/// Keeps separate bests for normal and hardcore rounds under two PlayerPrefs keys, each
	/// defaulting to 0. The stored value is replaced only by a strictly higher score, and the
	/// previous value stays in oldHighScoreStaticCopy for display.
	/// </summary>
	private static void manageHighscoreStatic(int newHighscore) {
		if (GlobalDataScript.isHardcoreGame) {
			oldHighScoreStaticCopy = PlayerPrefs.GetInt ("insanehighscore", 0);
			if (newHighscore > oldHighScoreStaticCopy) {
				PlayerPrefs.SetInt ("insanehighscore", newHighscore);
			}
		} else {
			oldHighScoreStaticCopy = PlayerPrefs.GetInt ("highscore", 0);
			if (newHighscore > oldHighScoreStaticCopy) {
				PlayerPrefs.SetInt ("highscore", newHighscore);
			}
		}
	}
}
