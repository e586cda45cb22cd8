using UnityEngine;

public class HandleHardwareButtons : MonoBehaviour {

	void Start () {

	}
	
	void Update () {
		// If back button from android device is pressed
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Get level number
			if (Application.loadedLevel == 1) {
				if(!GameManager.endGameAnalyticsHaveBeenSent)
				{
					AnalyticsManager.instance.sendAnalytics (1);
				}
				Application.LoadLevel ("menu");												   
			} else if (Application.loadedLevel == 0) {
				Application.Quit ();					
			}
		}
	}
}
