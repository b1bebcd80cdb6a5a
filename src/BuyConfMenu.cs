/*
 * A purchase confirmation dialog. InitParam stores the kind, item id and target object. PushButton
 * then runs the matching purchase on the target's component and hides the dialog either way.
 */
using UnityEngine;

public class BuyConfMenu : MonoBehaviour {
	// オブジェクト.
	private GameObject target;
	// 要素.
	private int type;
	private int id;

	// 初期化.
	public void InitParam(int confType, int itemId, GameObject obj) {
		// Call this before PushButton, since target stays null until set here.
		type = confType;
		id = itemId;
		target = obj;

		// 表記変更.
		if(NameDefines.BUY_CONF_TYPE_SHOP.Equals(type)) {

		} else if(NameDefines.BUY_CONF_TYPE_UNIT.Equals(type)) {

		}
	}

	// OKが押されたらここに来る.
	public void PushButton(bool isYes) {
		// はいだったら.
		if(isYes) {
			// タイプ別で購入実行.
			if(NameDefines.BUY_CONF_TYPE_SHOP.Equals(type)) {
				target.GetComponent<CheckShopNode>().DoUse(id);

			} else if(NameDefines.BUY_CONF_TYPE_UNIT.Equals(type)) {
				target.GetComponent<CheckSummonNode>().DoBuy();
			}
		}

		// 閉じる.
		this.gameObject.SetActive(false);
	}
}
