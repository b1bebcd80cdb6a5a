/*
 * Closes this menu when a new touch lands outside it, by raycasting from the main camera every
 * frame.
 */
using UnityEngine;

public class BigMenu : MonoBehaviour {

	// 外側がタッチされたらメニューを閉じる.
	void Update () {
		if(Input.touchCount > 0) {
			
			Touch t = Input.touches [0];
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();

			// The hit must be a collider other than this menu or the listed icon and share
			// objects, and the touch must have just begun.
			if(Physics.Raycast(ray, out hit) &&
			   hit.collider.gameObject.name != this.name &&
			   t.phase == TouchPhase.Began &&
			   hit.collider.gameObject.name != "CharaIcon" &&
			   hit.collider.gameObject.name != "CharaIcon2" &&
			   hit.collider.gameObject.name != "CharaMenuPre" &&
			   hit.collider.gameObject.name != "ShareClose") {

				// 召喚メニューなら、チェックボックスプレハブは除外.
				if(hit.collider.gameObject.name == "CloseImgPre" &&
				   this.gameObject.name == "SummonMenu") {
					return;
				}

				// 自分を閉じる.
				this.gameObject.SetActive(false);
			}
		}
	}
}
