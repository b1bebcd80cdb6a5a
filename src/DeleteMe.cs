/*
 * Destroys its own GameObject when a touch begins and the camera ray hits some other collider.
 * Touches that hit nothing, or that hit this object, leave it in place.
 */
using UnityEngine;

public class DeleteMe : MonoBehaviour {
	void Update () {
		if (Input.touchCount > 0) {
			Touch t = Input.touches [0];
			Ray CameraRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (CameraRay, out hit)) {
				// A hit on this object itself does not count, so touching the object keeps it.
				if (hit.collider.gameObject != this.gameObject) {
					if(t.phase == TouchPhase.Began){
						Destroy(this.gameObject);
					}
				}
			}
		}
	}
}
