/*
 * Shows the level and skill text of the artifact chosen by skillId and lets the player raise it by
 * spending godPeace. Every frame it reads the current level and price; every tenth frame it
 * refreshes the button and, if the level changed, the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckArtNode : MonoBehaviour {
	UsuallyFind Usually;
	PlayerParam Player;
	Artifacts Artifacts;
	
	GameObject ArtGet;
	Text LvText;
	Text needGodPeace;
	Text SkillText;
	Text msg;
	Button LvUpBtn;
	public int skillId;
	int skillLv;
	int nowLv;
	int needPeace;
	string[] skill;
	// Use this for initialization
	void Start () {
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		Player = Usually.Player;
		Artifacts =  GameObject.Find ("PlayerParam").GetComponent<Artifacts>();
		// Row from artifactList; element 5 is parsed as the maximum level, and elements 2 and 7
		// feed the skill text.
		skill = Artifacts.artifactList [skillId];																//遺物毎のパラメーター [0]神スキル名~[6]獲得した戦士の数
		LvText = transform.FindChild ("Param1").GetComponent<Text> ();											//第一引数
		LvUpBtn = transform.FindChild ("LvUpBtn").GetComponent<Button>();										//上げるボタン
		needGodPeace = transform.FindChild ("LvUpBtn").transform.FindChild ("Text").GetComponent<Text>();		//上げるのに必要な数のテキスト
		SkillText = transform.FindChild ("SkillText/Text").GetComponent<Text> ();								//スキルテキスト
		msg = LvUpBtn.transform.FindChild ("Msg").GetComponent<Text> ();										//スキルが変わるときのメッセージ
	}
	
	void OnDisable () {
		if(transform.FindChild ("Particle")){
			Destroy (transform.FindChild ("Particle").gameObject);
		}
	}
	// Update is called once per frame
	void Update () {
		nowLv = Player.artifactLists[skillId];
		needPeace = Artifacts.CalcNeedGodPeace(Player.artifactLists[skillId], skillId);
		if (Time.frameCount % 10 == 0) {																		//負荷軽減
			CheckGodPeace();
			UpdateDisp();
		}
	}
	void UpdateDisp(){																							//表示更新
		// Texts are rewritten only when the shown level differs, so the price label follows level
		// changes, not price changes alone.
		if (LvText.text != nowLv.ToString ()) {
			LvText.text = nowLv.ToString ();
			needGodPeace.text = needPeace.ToString ();
			SkillText.text = skill [2] + "(<color=red>" + skill [7] + Artifacts.CalcArtRate (skillId, nowLv) + "</color>%)";
			SkillText.text += " タップダメージボーナス(<color=red>" + Artifacts.CalcValAtkBonus (skillId, nowLv) + "</color>%)";
		}
		
	}
	void CheckGodPeace(){																					//上げるためのボタンの処理
		// At the maximum level the button is turned off and the price shows 0.
		if (nowLv >= int.Parse (skill [5])) {
			Usually.ObjInteractable(LvUpBtn,false);
			needGodPeace.text = "0";
			msg.text = "最大Lv";
		} else if (Player.godPeace >= needPeace) {
			LvUpBtn.interactable = true;
		} else {
			LvUpBtn.interactable = false;
		}

	}
	
	public void LvUp(){									//レベルアップ処理
		// The cost and the cap are checked again here because the button state is refreshed only
		// every tenth frame.
		if(Player.godPeace < needPeace || nowLv >= int.Parse (skill[5])){
			return;
		}
		Player.LvUpArtifact (skillId, needPeace);
		AudioManager.Instance.PlaySE(NameDefines.LVUP_SE);
		StartCoroutine(EffectManager.Instance.Particle(gameObject,transform.FindChild ("ThumNail").GetComponent<RectTransform>()));

	}
}
