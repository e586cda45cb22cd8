/*
 * Keeps a single audio controller alive across scene loads and starts or stops its background
 * music from saved preferences. The instance getter and Awake both adopt the first AudioManager,
 * mark it to survive scene loads and load the saved flags. Any later copy destroys its own object.
 * Other scripts read soundEnabled through instance before playing effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {

	public AudioSource backgroundMusic;
	public Button musicButton;
	public Button soundButton;
	public Sprite musicEnabledSprite;
	public Sprite musicDisabledSprite;
	public Sprite soundEnabledSprite;
	public Sprite soundDisabledSprite;
	public int soundEnabled = 1;
	public int musicEnabled = 1;

	// Settings Pane UI / play toggle button vars

	GameObject settingsPane;
	Button[] settingsButtons;
	Transform uiGroup;
	GameObject[] canvasObjects;
	static Button musicButtonStatic;
	static Button soundButtonStatic;


	// Instance Singleton definition

	private static AudioManager _MPinstance;

	public static AudioManager instance
	{
		get
		{
			if (_MPinstance == null) 
			{
				_MPinstance = FindObjectOfType<AudioManager> ();
				DontDestroyOnLoad (_MPinstance.gameObject);
				instance.initMusicAndSound ();
			}
				
			return _MPinstance;
		}
	}

	// Instance Singleton definition

	void Awake()
	{
		if (_MPinstance == null) {
			_MPinstance = this;
			DontDestroyOnLoad (this);
			instance.initMusicAndSound ();
		} else if (this != _MPinstance) {
			Destroy (gameObject);
		}
	}

	public void playBackgroundMusic()
	{
		// Uses the AudioSource on this same object, not the backgroundMusic field.
		GetComponent<AudioSource>().Play ();
	}

	public void stopBackgroundMusic()
	{
		GetComponent<AudioSource>().Stop ();
	}

	public void initMusicAndSound()
	{
		// Check for sound and music enabled on start

		musicEnabled = PlayerPrefs.GetInt ("musicEnabled", 1);
		soundEnabled = PlayerPrefs.GetInt ("soundEnabled", 1);

		// Flags are 1 for on and 0 for off, and default to 1 when no preference is saved; any
		// other value leaves playback unchanged.
		if (musicEnabled == 1) {
			playBackgroundMusic ();
		} else if (musicEnabled == 0) {
			stopBackgroundMusic ();
		}
	}

}
