/*
 * Starts with every child menu hidden and closes the open menus when a touch begins on a collider
 * named TopBar or CloseImg. On close, each MenuBarPanel button whose sprite is named after the
 * button plus "On" is switched to the matching "Off" sprite from the Atlas/MenuBtn sprites, so the
 * bottom bar shows no selection.
 */
using UnityEngine;

public class ScrollMenuCanvas : Token {
	private GameObject ScrollViewVal;//ScrollView部分
	private GameObject MenuBarPanel;
	Sprite[] MenuBtns;

	// Use this for initialization
	void Start () {
		//開始時すべて無効にしておく
		foreach (Transform child in this.gameObject.transform){
			// Hiding every child at start means a menu becomes visible only when something
			// activates it.
			child.gameObject.SetActive(false);
		}
		MenuBarPanel = GameObject.Find ("MenuBarPanel");
		MenuBtns = Resources.LoadAll<Sprite>("Atlas/MenuBtn");
	}
	
	void Update () {
		if (Input.touchCount > 0) {
			Touch t = Input.touches [0];
			Ray CameraRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			if (Physics.Raycast (CameraRay, out hit)) {
				//X押したり上部押されたらメニュー消して
				if(hit.collider.gameObject.name == "TopBar" || hit.collider.gameObject.name == "CloseImg"){
					if(t.phase == TouchPhase.Began){
						foreach (Transform child in this.transform){
							if(child.gameObject.activeSelf){
								child.gameObject.SetActive(false);
							}
						}
						foreach (Transform child in MenuBarPanel.transform){
							//OnだったらOffにして下部メニューはもとに戻して
							if(child.GetComponent<UnityEngine.UI.Image>().sprite.name == child.name + "On"){
								//下部メニューを戻す
								child.GetComponent<UnityEngine.UI.Image>().sprite = System.Array.Find (MenuBtns, sprite => sprite.name.Equals(child.name + "Off"));
							}
						}
					}
				}
			}
		}
	}
}
