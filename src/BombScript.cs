/*
 * A bomb that, on its first trigger contact, freezes, loses its circle collider and orb, plays its
 * explosion particles and, if sound is enabled, its sound, then removes itself once the particles
 * finish. Start makes it ignore the "dragzone" collider and takes its AudioSource from the
 * particle system's object.
 */
using UnityEngine;

public class BombScript : MonoBehaviour {

	// Vars to denote particle systems

	public ParticleSystem bombParticleSystem;

	// Vars to denote audio

	public AudioSource audioPlayer;

	// Misc vars

	GameObject objectToIgnore1;
	GameObject thisBomb;
	public GameObject orb;
	bool playbackHasBeenTriggered;
	bool ignoreFurtherCollisions;

	// Use this for initialization

	void Start () {
	
		thisBomb = this.gameObject;

		objectToIgnore1 = GameObject.FindGameObjectWithTag ("dragzone");
		// Registers that bomb will not collide with dragzone

		Collider2D collider1 = objectToIgnore1.GetComponent<Collider2D> ();
		Collider2D cCollider = this.gameObject.GetComponent<Collider2D> ();
		Physics2D.IgnoreCollision (collider1, cCollider);

		audioPlayer = bombParticleSystem.GetComponent<AudioSource> ();
	}
	
	void Update () {

		if (playbackHasBeenTriggered == true) {
			// Destruction waits until no particles remain alive, so the explosion is not cut
			// short.
			if (bombParticleSystem.IsAlive () == false) {
				Destroy (this.gameObject);
			}
		}
	}
		
	void OnTriggerEnter2D (Collider2D collision)
	{
		// The flag limits the explosion to one run even if more triggers arrive.
		if (ignoreFurtherCollisions == false) {
			Debug.Log ("Bomb collision: " + collision.tag);
			this.gameObject.GetComponent<Rigidbody2D> ().isKinematic = true;
			Destroy (this.gameObject.GetComponent<CircleCollider2D> ());
			Destroy (orb);
			bombParticleSystem.Play ();

			// Plays sound

			if (AudioManager.instance.soundEnabled == 1) {
				audioPlayer.Play ();
			}

			playbackHasBeenTriggered = true;
			ignoreFurtherCollisions = true;
		}
	}
}
