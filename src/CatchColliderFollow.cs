using UnityEngine;

public class CatchColliderFollow : MonoBehaviour {

	public GameObject objectToFollow;

	// Use this for initialization

	void Start () {

	}
		
	// Update is called once per frame

	void Update () {
		// Follows the target on x only; y and z stay where they are.
		Vector3 currPos = new Vector3 (objectToFollow.transform.position.x, transform.position.y, transform.position.z);
		transform.position = currPos; 	

	}
}
