/*
 * Reads the saved first-run flag, which defaults to 1, then saves 0 so that later runs read 0.
 */
using UnityEngine;

public class FirstRunDetect : MonoBehaviour {

	public int isFirstRun;
	// Use this for initialization

	void Start () {

		isFirstRun = PlayerPrefs.GetInt ("firstRun", 1);

		if (isFirstRun == 1) {
					PlayerPrefs.SetInt ("firstRun", 0);
		}
			
	}

}
