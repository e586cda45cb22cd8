using UnityEngine;

public class FireballAfterburnController : MonoBehaviour {

	// Vars to denote particle systems

	public ParticleSystem bombParticleSystem;

	// Misc vars

	GameObject objectToIgnore1;
	public GameObject parentFireball;
	GameObject thisBomb;
	bool hasStartedPlayback;

	// Use this for initialization

	void Start () {

		thisBomb = this.gameObject;

		objectToIgnore1 = GameObject.FindGameObjectWithTag ("dragzone");
		// Registers that fireball will not collide with dragzone

		Collider2D collider1 = objectToIgnore1.GetComponent<Collider2D> ();
		Collider2D cCollider = this.gameObject.GetComponent<Collider2D> ();
		Physics2D.IgnoreCollision (collider1, cCollider);
		bombParticleSystem = this.gameObject.GetComponent <ParticleSystem> ();
		// Destroying the root removes the whole fireball, this child included.
		parentFireball = this.gameObject.transform.root.gameObject;
	}

	void Update () {

		// IsAlive is also false before playback starts, so the flag prevents the fireball being
		// destroyed before it explodes.
		if (bombParticleSystem.isPlaying) {
			hasStartedPlayback = true;
		}

		if (bombParticleSystem.IsAlive () == false && hasStartedPlayback == true) {
			Destroy (parentFireball);
		}
	}

}
