/*
 * Handles a falling shield's first trigger contact. It freezes the body, removes its circle
 * collider and sprite, and plays either the ground or the caught particle effect and sound. Update
 * destroys the object once a contact has happened and neither particle system is still alive.
 */
using UnityEngine;

public class Shield : MonoBehaviour {

	public ParticleSystem hitGroundParticleSystem;
	public ParticleSystem caughtParticleSystem;
	private GameObject objectToIgnore1;
	private GameObject thisShield;

	public GameObject shieldSprite;
	public AudioClip caughtAudioClip;
	public AudioClip hitGroundAudioClip;
	public AudioSource audioPlayer;
	private bool playbackHasBeenTriggered;
	private bool ignoreFurtherCollisions;

	void Start () {
		thisShield = this.gameObject;
		objectToIgnore1 = GameObject.FindGameObjectWithTag ("dragzone");
		Collider2D collider1 = objectToIgnore1.GetComponent<Collider2D> ();
		Collider2D collider_spawn = this.gameObject.GetComponent<Collider2D> ();
		// Only the drag zone is ignored, so the ground collider can still trigger the ground
		// effect.
		Physics2D.IgnoreCollision (collider1, collider_spawn);
	}

	void Update () {
		if (playbackHasBeenTriggered && !hitGroundParticleSystem.IsAlive () && !caughtParticleSystem.IsAlive ()) {	
			Destroy (this.gameObject);
		}
	}

	void OnTriggerEnter2D (Collider2D collision) {
		if (!ignoreFurtherCollisions) {			
			this.gameObject.GetComponent<Rigidbody2D> ().isKinematic = true;
			Destroy (this.gameObject.GetComponent<CircleCollider2D> ());
			Destroy (shieldSprite);
			if (collision.tag == "groundcollider") {
				hitGroundParticleSystem.Play ();			
				audioPlayer.clip = hitGroundAudioClip;						
			} else {
				caughtParticleSystem.Play ();
				audioPlayer.clip = caughtAudioClip;
			}		
			// Sound plays only when AudioManager's soundEnabled is 1; the particles play either
			// way.
			if (AudioManager.instance.soundEnabled == 1) {
				audioPlayer.Play ();
			}
			playbackHasBeenTriggered = true;
			ignoreFurtherCollisions = true;
		}
	}
}
