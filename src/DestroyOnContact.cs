/*
 * Destroys any object that enters this object's 2D trigger.
 */
using UnityEngine;

public class DestroyOnContact : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D collision)
	{		
		Destroy (collision.gameObject);

	}
}
