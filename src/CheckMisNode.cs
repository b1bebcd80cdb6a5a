/*
 * Displays one mission row, whose GameObject name is parsed as the mission index, and lets the
 * player claim its gold reward. Update redraws the row whenever MissionStatus's current-value text
 * or the reached rank changes. ClearUpdate then shows the cleared image or sets the claim button's
 * state and brightness.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class CheckMisNode : MonoBehaviour {

	UsuallyFind Usually;
	MissionStatus Mission;
	GameParam Game;
	GameObject ClearImage;
	GameObject GetBtnObj;
	Button GetBtn;
	Image BtnImage;
	Text NodeText;

	int num;
	int reach;
	bool isClear;
	Sprite[] starIcon;

	// Use this for initialization
	void Start () {
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		Mission = Usually.Mission;
		Game = Usually.Game;
		ClearImage = transform.FindChild ("ClearImage").gameObject;
		GetBtnObj = transform.FindChild ("GetBtn").gameObject;
		GetBtn = GetBtnObj.GetComponent<Button> ();
		BtnImage = GetBtnObj.transform.FindChild ("Image").GetComponent<Image> ();
		NodeText = transform.FindChild ("TextF/Now").GetComponent<Text> ();
		starIcon = Resources.LoadAll<Sprite> ("Atlas/ShopItem");

		// name must be an integer string, or int.Parse throws.
		num = int.Parse (name);
		reach = Mission.missionReach [num];
		DispNode ();
		ClearUpdate ();
	}
	void Update () {
		if (NodeText.text != Mission.NowOrNextValue (num, true) || reach != Mission.missionReach [num]) {
			reach = Mission.missionReach [num];
			DispNode ();
			ClearUpdate ();
		}
	}
	void ClearUpdate(){
		isClear = Mission.ClearCheck (num);
		// Once reach equals the number of stages in missionList, the mission is finished and the
		// claim button is hidden.
		if (reach >= Mission.missionList [num].Length) {
			Usually.ObjSetActive(ClearImage,true);
			Usually.ObjSetActive(GetBtnObj,false);
		} else if (isClear && !GetBtn.interactable) {
			Usually.ObjInteractable(GetBtn,true);
			BtnImage.canvasRenderer.SetAlpha (1.0f);
		} else if (!isClear && GetBtn.interactable) {
			BtnImage.canvasRenderer.SetAlpha (0.5f);
			Usually.ObjInteractable(GetBtn,false);
		}

	}
	void DispNode(){
		transform.FindChild ("TextF/Name").GetComponent<Text> ().text = Mission.SetTitle (num);
		transform.FindChild ("TextF/Now").GetComponent<Text> ().text = Mission.NowOrNextValue (num, true);
		transform.FindChild ("TextF/Next").GetComponent<Text> ().text = Mission.NowOrNextValue (num, false);
		GetBtnObj.transform.FindChild ("Text").GetComponent<Text> ().text = Mission.GoldRate (reach);
		// Stars 1 through reach get the sprite named on; with reach 3, star/1 to star/3 are lit
		// and later stars keep their sprite.
		for(int i = 1;i <= reach;i++){
			System.Text.StringBuilder star = new System.Text.StringBuilder ("star/");
			star.Append (i.ToString ());
			transform.FindChild (star.ToString ()).GetComponent<Image> ().sprite = Array.Find(starIcon,sprite => sprite.name.Equals("on"));
		}
	}
	public void GetBonus(){
		// Checks clearance again and keeps reach inside getGoldRate, which is indexed by the
		// current rank.
		if (!Mission.ClearCheck (num) || reach >= Mission.getGoldRate.Length){
			return;
		}
		AudioManager.Instance.PlaySE(NameDefines.LVUP_SE);
		Game.AddGold(Mission.getGoldRate[reach],NameDefines.UPDATE_COIN_MISS, num);
		Mission.MissionRankUp(num);
		Usually.ObjSetActive (GameObject.Find ("MisMenuBtn").transform.FindChild ("Info").gameObject,false);
		// Without this key, MenuBtn.Start does not show the mission badge on the next load.
		PlayerPrefs.DeleteKey ("MIS_INFO_KEY");
		
	}
	
}
