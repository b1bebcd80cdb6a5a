/*
 * Opens one of two character detail panels found under BigMenus in Start, passing the name of this
 * object's parent to the panel's InitParam.
 */
using UnityEngine;

public class DispCharaMenu : MonoBehaviour {
	GameObject CharaParam;
	GameObject CharaMenuPre;

	void Start () {
		CharaParam = GameObject.Find("BigMenus").transform.FindChild ("CharaMenu").gameObject;
		CharaMenuPre = GameObject.Find("BigMenus").transform.FindChild ("CharaMenuPre").gameObject;
	}

	//キャラ詳細メニューを開く
	public void OpenCharaMenu () {
		// The check makes a repeat call while the panel is open do nothing, so InitParam runs only
		// when the panel goes from hidden to shown.
		if (!CharaParam.activeSelf) {
			CharaParam.SetActive (true);
			// The parent's name is the only key passed to the panel.
			CharaParam.GetComponent<CharaMenu>().InitParam (transform.parent.name);
		}
	}

	//キャラ詳細外部提示ページを開く
	public void OpenCharaMenuPre () {
		if (!CharaMenuPre.activeSelf) {
			CharaMenuPre.SetActive (true);
			CharaMenuPre.GetComponent<CharaMenuPre>().InitParam (transform.parent.name);
		}
	}
}
