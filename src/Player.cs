using UnityEngine;

public class Player : MonoBehaviour {
    
	public Camera cam;

	private float maxWidth;
	private bool touchWithinDragZone;
	private bool newTouch = true;

	void Start () {
		if (cam == null) {
			cam = Camera.main;
		}

		Vector3 upperCorner = new Vector3(Screen.width, Screen.height, 0.0f);
		Vector3 targetWidth = cam.ScreenToWorldPoint(upperCorner);
		float objectWidth = transform.GetComponent<Renderer> ().bounds.extents.x; 
		maxWidth = targetWidth.x - objectWidth;
	}

	void Update () {		
		if (GameManager.gameCurrentlyRunning) {
			if (Input.touchCount > 0) {
				Debug.Log ("touched");
                // Work out whether we are within the drag zone and we should move the paddle appropriately
                foreach (Touch touch in Input.touches) {
                    if (touch.phase == TouchPhase.Began || (touch.phase == TouchPhase.Stationary && newTouch)) {
                        RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (touch.position), Vector2.zero);
                        if (hit.collider != null && hit.collider.tag == "dragzone") {
                            touchWithinDragZone = true;
                            newTouch = false;
                            break; // force the loop to end, even though we haven't finished going through touch points
                        }
                    } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                        touchWithinDragZone = false;
                        newTouch = true;
                        break; // force the loop to end, even though we haven't finished going through touch points
                    }
                }

                // If we have determined that we touched the drag zone, move the paddle
                if (touchWithinDragZone) {
                    Debug.Log ("touched in drag zone");
                    Vector3 point = cam.ScreenToWorldPoint (Input.mousePosition);
                    Vector3 newPos = new Vector3 (point.x, 0, 0);
                    newPos = new Vector3 (Mathf.Clamp (newPos.x, -maxWidth, maxWidth), newPos.y, newPos.z);
                    GetComponent<Rigidbody2D> ().MovePosition (newPos);                    
                }
			}
		}
	}	
}
