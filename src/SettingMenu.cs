using UnityEngine;

/// <summary>
/// 設定メニュー (ScrollMenuMain/SettingMenu): 子がタブ。1つだけ表示する
/// </summary>
public class SettingMenu : MonoBehaviour {

	/// <summary>
	/// index番目のタブだけ表示
	/// </summary>
	public void ChangeMenu(int index) {
		int num = 0;
		foreach (Transform child in transform) {
			bool isDisp = (num == index);
			if (child.gameObject.activeSelf != isDisp) {
				child.gameObject.SetActive(isDisp);
			}
			num++;
		}
	}
}
