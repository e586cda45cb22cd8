/*
 * Reloads the current scene, so GameManager's Start resets the round.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour {
	
	public void restartGame() {		
		Application.LoadLevel (Application.loadedLevel);
	}
	
}
