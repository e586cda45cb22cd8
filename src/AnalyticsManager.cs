/*
 * Keeps a single AnalyticsManager alive across scene loads, keeps per-mode game counters in
 * PlayerPrefs, and sends two custom events. gameOver carries the figures its caller passes plus
 * the games-played count for that mode. gameLeftEarly reads the same figures from GameManager's
 * static fields and GlobalDataScript. Both events take their ten shared entries from gameFigures.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {

	// Instance Singleton definition

	private static AnalyticsManager _instance;

	public static AnalyticsManager instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<AnalyticsManager> ();
				// An instance found here is also kept across scene loads.
				DontDestroyOnLoad (_instance.gameObject);
			}

			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null) {
			// The first instance to wake claims the slot and is kept. A later copy, such as one
			// from a rebuilt menu scene, destroys its own object.
			_instance = this;
			DontDestroyOnLoad (this);
		} else if (this != _instance) {
			Destroy (gameObject);
		}
	}

	public void incrementNormalGameCounter()
	{
		// A missing key reads as 0, so the first call stores 1.
		PlayerPrefs.SetInt ("normalGamesPlayed", PlayerPrefs.GetInt ("normalGamesPlayed", 0) + 1);
	}

	public void incrementInsaneGameCounter()
	{
		PlayerPrefs.SetInt ("insaneGamesPlayed", PlayerPrefs.GetInt ("insaneGamesPlayed", 0) + 1);
	}

	public void sendEndGameAnalytics(int score, int levelNumber, int purpleDragonCount, int greenDragonCount, int goldDragonCount,
		int greenPoisonCount, int blueBombCount, int fireballCount, int warlockCount, bool isHardcoreGame)
	{
		Dictionary<string, object> data = gameFigures (score, levelNumber, purpleDragonCount, greenDragonCount, goldDragonCount,
			greenPoisonCount, blueBombCount, fireballCount, warlockCount, isHardcoreGame);
		// The count comes from the counter that matches the game's mode.
		data.Add ("gamesPlayed", PlayerPrefs.GetInt (isHardcoreGame ? "insaneGamesPlayed" : "normalGamesPlayed", 0));
		Analytics.CustomEvent ("gameOver", data);
	}

	// Sent when a game is left before its end, with the figures of that game so far
	public void sendAnalytics(int gamesLeftEarly)
	{
		Dictionary<string, object> data = gameFigures (GameManager.score, GameManager.levelNumber, GameManager.purpleDragonCount, GameManager.greenDragonCount,
			GameManager.goldDragonCount, GameManager.greenPoisonCount, GameManager.blueBombCount, GameManager.fireballCount, GameManager.warlockCount, GlobalDataScript.isHardcoreGame);
		data.Add ("gamesLeftEarly", gamesLeftEarly);
		Analytics.CustomEvent ("gameLeftEarly", data);
	}

	private Dictionary<string, object> gameFigures(int score, int levelNumber, int purpleDragonCount, int greenDragonCount, int goldDragonCount,
		int greenPoisonCount, int blueBombCount, int fireballCount, int warlockCount, bool isHardcoreGame)
	{
		return new Dictionary<string, object> {
			{ "score", score },
			{ "levelNumber", levelNumber },
			{ "purpleDragonCount", purpleDragonCount },
			{ "greenDragonCount", greenDragonCount },
			{ "goldDragonCount", goldDragonCount },
			{ "greenPoisonCount", greenPoisonCount },
			{ "blueBombCount", blueBombCount },
			{ "fireballCount", fireballCount },
			{ "warlockCount", warlockCount },
			{ "isHardcoreGame", isHardcoreGame }
		};
	}
}
