using UnityEngine;

public class DontDestroyThisObject : MonoBehaviour {

	// Use this for initialization

	void Start () {
		// Repeats the call made in Awake; the object is already set to persist.
		DontDestroyOnLoad (this.gameObject);
	}
	
	// Needed before initiatlization to prevent errors with musicstate

	void Awake () {
		DontDestroyOnLoad (this.gameObject);
	}
}
