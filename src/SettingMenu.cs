using UnityEngine;

/// <summary>
/// 設定メニュー (ScrollMenuMain/SettingMenu): 子がタブ。1つだけ表示する
/// </summary>
public class SettingMenu : MonoBehaviour {

	/// <summary>
	/// index番目のタブだけ表示 (タブボタンの置き場TabBtnsは数えない)
	/// </summary>
	public void ChangeMenu(int index) {
		int num = 0;
		foreach (Transform child in transform) {
			if (child.name == "TabBtns") continue;
			bool isDisp = (num == index);
			if (child.gameObject.activeSelf != isDisp) {
				child.gameObject.SetActive(isDisp);
			}
			num++;
		}
	}
}
