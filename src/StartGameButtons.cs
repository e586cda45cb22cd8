/*
 * Records normal or insane mode in GlobalDataScript.isHardcoreGame, then loads scene 1.
 */
using UnityEngine;

public class StartGameButtons : MonoBehaviour {

	public void startNormalGame() {
		GlobalDataScript.isHardcoreGame = false;
		Application.LoadLevel (1);
	}

	public void startInsaneGame() {
		GlobalDataScript.isHardcoreGame = true;
		Application.LoadLevel (1);
	}
}
