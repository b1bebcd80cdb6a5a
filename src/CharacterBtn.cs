/*
 * Button handlers that open the reinforcement or summon menu under BigMenus and pass level-up
 * requests to the CheckAinNode on the parent object. OpenBigMenu toggles the named child and hides
 * every other child, so at most one big menu is shown; each opened menu is then initialised.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterBtn : Token {

	private GameObject BigMenus;
	private float UnitNum;

	void Start(){
		BigMenus = GameObject.Find("BigMenus");
	}
		
	//機能の実装処理
	public void OpenReinMenu(){
		OpenBigMenu("ReinMenu");
		ReinMenu rein = BigMenus.transform.FindChild("ReinMenu").GetComponent<ReinMenu>();
		rein.InitParam();
	}

	public void OpenSummonMenu(){
		// A non-interactable button skips both the sound and the menu.
		if(!base.gameObject.GetComponent<Button>().interactable)return;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.MENU_SELECT_SE, 0f);
		OpenBigMenu("SummonMenu");
		SummonMenu summon = BigMenus.transform.FindChild("SummonMenu").GetComponent<SummonMenu>();
		summon.InitParam();
	}
		
	public void OpenBigMenu(string MenuName){
		foreach (Transform children in BigMenus.transform)
		{
			if(children.name == MenuName){
				if(children.gameObject.activeSelf){
					children.gameObject.SetActive(false);
				}else{
					children.gameObject.SetActive(true);
				}
			}else{
				if(children.gameObject.activeSelf){
					children.gameObject.SetActive(false);
				}
			}
		}
	}

	public void LvUp(int add_lv){
		GameObject parentObj = transform.parent.gameObject;
		CheckAinNode checkAinNode = parentObj.GetComponent<CheckAinNode>();
		checkAinNode.LvUp(add_lv);
	}
}
