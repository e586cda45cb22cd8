/*
 * Scores whatever this object's trigger touches. Start makes its collider ignore the drag zone and
 * the ground collider. Each contact is sorted by the other object's tag into GameManager calls for
 * score, lives, power-ups and counters, plus a matching particle burst. Objects counted as hits
 * are retagged ignoreMe and left in place, while other contacts, including any unmatched tag, are
 * destroyed at the end.
 */
using UnityEngine;

public class ProcessCollision : MonoBehaviour {

	private GameObject objectToIgnore1;
	private GameObject objectToIgnore2;

	public ParticleSystem onePointParticle;
	public ParticleSystem fivePointsParticle;
	public ParticleSystem tenPointsParticle;
	public ParticleSystem twentyPointsParticle;
	public ParticleSystem plusLifeParticle;
	public ParticleSystem minusLifeParticle;
	public ParticleSystem minusTenParticle;
	public ParticleSystem shieldParticle;

	private bool objectWillDestroyItself;
	private bool isColliding;

	/// <summary>
	/// Objects tagged dragzone and groundcollider, each with a 2D collider, must exist in the
	/// scene, or Start throws.
	/// </summary>
	void Start () {
		objectToIgnore1 = GameObject.FindGameObjectWithTag ("dragzone");
		objectToIgnore2 = GameObject.FindGameObjectWithTag ("groundcollider");
		Collider2D collider1 = objectToIgnore1.GetComponent<Collider2D> ();
		Collider2D collider2 = objectToIgnore2.GetComponent<Collider2D> ();
		Collider2D collider_spawn = this.GetComponent<Collider2D> ();
		Physics2D.IgnoreCollision (collider1, collider_spawn);
		Physics2D.IgnoreCollision (collider2, collider_spawn);
	}

	void Update () {

	}

	// Called if a collider collides with this trigger
	void OnTriggerEnter2D (Collider2D collision) {
		Debug.Log ("Collision: " + collision.tag);
		// Reset for each contact; true means this handler leaves the other object in place instead
		// of destroying it.
		objectWillDestroyItself = false;
		if (collision.tag == "purple") {
			GameManager.incrementScore (1);
			objectWillDestroyItself = true;
			// After retagging, any later contact with the same object falls through to the
			// ignoreMe branch, so points count only once.
			collision.gameObject.tag = "ignoreMe";
			onePointParticle.Clear ();
			onePointParticle.Play ();
			GameManager.purpleDragonCount++;
		} 
		else if (collision.tag == "green") {			
			GameManager.incrementScore (5);
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
			fivePointsParticle.Clear ();
			fivePointsParticle.Play ();
			GameManager.greenDragonCount++;
		} 
		else if (collision.tag == "gold") {
			GameManager.incrementScore (20);
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
			twentyPointsParticle.Clear ();
			twentyPointsParticle.Play ();
			GameManager.goldDragonCount++;
		}
		else if (collision.tag == "red") {
			GameManager.incrementScore (10);
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
			tenPointsParticle.Clear ();
			tenPointsParticle.Play ();
			GameManager.greenDragonCount++;
		}
		else if (collision.tag == "2xmultiplier" && GameManager.powerUpApplied == false) {
			GameManager.beginMultiplier (2, 10f);
		} 
		else if (collision.tag == "magnet" && GameManager.powerUpApplied == false) {
			GameManager.beginMagnetism (10f);
		}
		else if (collision.tag == "villain" && !GameManager.shieldEnabled) {
			objectWillDestroyItself = true;
			GameManager.warlockCount++;
			GameManager.decrementLives (1);
			minusLifeParticle.Clear ();
			minusLifeParticle.Play ();
			collision.gameObject.tag = "ignoreMe";
		}
		else if (collision.tag == "villain" && GameManager.shieldEnabled) {
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
		}
		else if (collision.tag == "spinningstar") {
			GameManager.decrementLives (1);
			minusLifeParticle.Clear ();
			minusLifeParticle.Play ();
		} 
		else if (collision.tag == "life") {
			GameManager.incrementLives (1);
			plusLifeParticle.Clear ();
			plusLifeParticle.Play ();
			GameManager.additionalLivesCount++;
		}
		else if (collision.tag == "potion1") {
			GameManager.incrementScore (30);
		}
		else if (collision.tag == "potion2") {
			GameManager.incrementScore (50);
		}
		else if (collision.tag == "poison1") {
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
			// Poison deducts only from a score of at least 10 and only without a shield, so it
			// never takes the score below zero. A score of 7 stays 7, and the poison counter rises
			// only when points are actually taken.
			if (GameManager.score >= 10 && !GameManager.shieldEnabled) {
				GameManager.decrementScore (10);
				minusTenParticle.Clear ();
				minusTenParticle.Play ();
				GameManager.greenPoisonCount++;
			}
		}		
		else if (collision.tag == "magicBall" && !GameManager.shieldEnabled) {
			objectWillDestroyItself = true;
			GameManager.blueBombCount++;
			GameManager.decrementLives (1);
			minusLifeParticle.Clear ();
			minusLifeParticle.Play ();
			collision.gameObject.tag = "ignoreMe";
		}
		else if (collision.tag == "magicBall" && GameManager.shieldEnabled) {
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
		} 
		else if((collision.tag == "fireball" || collision.tag == "fireball_afterburn") && !GameManager.shieldEnabled) {
			objectWillDestroyItself = true;
			GameManager.fireballCount++;
			GameManager.decrementLives (1);
			minusLifeParticle.Clear ();
			minusLifeParticle.Play ();
			collision.gameObject.tag = "ignoreMe";
		}
		else if((collision.tag == "fireball" || collision.tag == "fireball_afterburn") && GameManager.shieldEnabled) {
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
		}
		else if (collision.tag == "shield") {
			objectWillDestroyItself = true;
			collision.gameObject.tag = "ignoreMe";
			GameManager.beginShield (15f);  
		}
		else if (collision.tag == "ignoreMe") {
			objectWillDestroyItself = true;
		} 

		if (!objectWillDestroyItself) {
			Destroy (collision.gameObject);
		}							
	}		
}
