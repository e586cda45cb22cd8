/*
 * Shows and toggles the saved music preference. The setting is stored in PlayerPrefs under
 * musicEnabled, where 1 means on and is the default. checkSetting loads it, swaps the button image
 * and passes it to AudioManager. toggleSound flips it, starts or stops the music, then saves and
 * reapplies it through updateSetting.
 */
using UnityEngine;
using UnityEngine.UI;


public class MusicButton : MonoBehaviour {
	private Button thisButton;	
	private Sprite enabledSprite;
	private Sprite disabledSprite;
	private int musicEnabled;
	
	/// <summary>
	/// The sprites and thisButton must be set before checkSetting runs, since it uses all of them.
	/// </summary>
	void Start () {	
		thisButton = this.gameObject.GetComponent<Button>();
		enabledSprite = Resources.Load<Sprite>("music");
		disabledSprite = Resources.Load<Sprite>("noMusic");
		checkSetting ();
	}	

	public void checkSetting() {
		musicEnabled = PlayerPrefs.GetInt ("musicEnabled", 1);
		if (musicEnabled == 1)
		{		
			thisButton.GetComponent<Image> ().overrideSprite = enabledSprite;
		} else {
			thisButton.GetComponent<Image> ().overrideSprite = disabledSprite;
		}
		updateAudioManager ();
	}		
	
	void Awake()
	{
	}

	public void updateAudioManager() {
		AudioManager.instance.musicEnabled = musicEnabled;
	}
			
	public void toggleSound()
	{
		if (musicEnabled == 0) {
			musicEnabled = 1;
			AudioManager.instance.playBackgroundMusic ();
		} else {
			musicEnabled = 0;
			AudioManager.instance.stopBackgroundMusic ();
		}		
		updateSetting();
	}
	
	public void updateSetting()
	{
		PlayerPrefs.SetInt ("musicEnabled", musicEnabled);
		checkSetting ();
	}
}
