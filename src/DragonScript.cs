using UnityEngine;

public class DragonScript : MonoBehaviour {

	// Vars to denote particle systems

	public ParticleSystem hitGroundParticleSystem;
	public ParticleSystem caughtParticleSystem;

	// Misc controlling variables

	GameObject objectToIgnore1;
	GameObject thisDragon;
	bool playbackHasBeenTriggered;
	bool ignoreFurtherCollisions;

	// Object references

	public GameObject dragonSprite;

	// Vars to denote audio

	public AudioClip[] caughtAudioClips;

	public AudioClip hitGroundAudioClip;
	public AudioSource audioPlayer;
	int caughtAudioClipsLength;


	// Use this for initialization
	void Start () {
		// Grabs dragzone for collider to avoid collisions

		thisDragon = this.gameObject;

		// Ignore box collision for dragzone
		objectToIgnore1 = GameObject.FindGameObjectWithTag ("dragzone");

		// Registers that dragon will not collide with dragzone

		Collider2D collider1 = objectToIgnore1.GetComponent<Collider2D> ();
		Collider2D cCollider = this.gameObject.GetComponent<Collider2D> ();
		Physics2D.IgnoreCollision (collider1, cCollider);

		// Needs at least one clip; the maximum of the integer Random.Range is exclusive, so with 3
		// clips the index is 0 to 2.
		caughtAudioClipsLength = caughtAudioClips.Length;

	}

	// Update is called once per frame
	void Update () {

		if (playbackHasBeenTriggered == true) {
			// Waits for both systems; the one never played already reports not alive.
			if (hitGroundParticleSystem.IsAlive () == false && caughtParticleSystem.IsAlive () == false) {
					Destroy (this.gameObject);
			}
		}
	}

	// OnTriggerEnter2D is the function that is called if a collider enters the trigger

	void OnTriggerEnter2D (Collider2D collision)
	{
		if (ignoreFurtherCollisions == false) {

			this.gameObject.GetComponent<Rigidbody2D> ().isKinematic = true;
			Destroy (this.gameObject.GetComponent<CircleCollider2D> ());

			Destroy (dragonSprite);

			// Any tag other than "groundcollider" counts as a catch.
			if (collision.tag == "groundcollider") {
				hitGroundParticleSystem.Play ();
				audioPlayer.clip = hitGroundAudioClip;

			} else {
				caughtParticleSystem.Play ();
				// Picks a random catch sound each time.
				audioPlayer.clip = caughtAudioClips [Random.Range (0, caughtAudioClipsLength)];
			}

			// Plays sound

			if (AudioManager.instance.soundEnabled == 1) {
				// Sound plays only when the saved sound setting is 1.
				audioPlayer.Play ();
			}

			playbackHasBeenTriggered = true;
			ignoreFurtherCollisions = true;
		}
	}
}
