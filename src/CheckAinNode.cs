/*
 * Drives one hero row of a level-up list: it binds to the hero under Heros whose name matches this
 * node's own name. It copies that hero's level, attack, evolution name and portrait into the row,
 * and enables the buttons from the player's money. A tap adds one level, while holding the first
 * button past a timer, or pressing it twice within a second, reveals two batch buttons whose
 * prices come from needMoneys rows 1 and 2. Once shown, the batch buttons stay open only while the
 * displayed level keeps changing within each 2.5 second window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Numerics;

public class CheckAinNode : MonoBehaviour {
	
	Character HeroParam;
	GameObject Heros;
	GameObject Hero;
	GameObject Btn2;
	GameObject Btn3;
	Button LvUpBtn1;			
	Button LvUpBtn2;
	Button LvUpBtn3;		
	Text LvUpTxt1;
	Text LvUpTxt2;			
	Text LvUpTxt3;
	Text disp_atk;		
	Text disp_lv;
	Text msg1;			
	Text msg2;
	Text msg3;			
	Text nameF;
	int nowImgId;
	int nowEvoLv;
	bool push;
	/// <summary>
	/// Hold time in seconds before a held press opens the batch buttons; StopPush restores timeleft
	/// to this value.
	/// </summary>
	float defTimeLeft = 1.0f;
	float timeleft;
	bool isDrag;
	int btnTapNum;
	UsuallyFind Usually;
	PlayerParam player;

	// Use this for initialization
	void Start () {
		timeleft = defTimeLeft;
		Heros = GameObject.Find ("Heros").gameObject;						//ヒーロー格納Obj
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		player = Usually.Player;
		Btn2 = transform.FindChild ("Button2").gameObject;
		Btn3 = transform.FindChild ("Button3").gameObject;
		LvUpBtn1 = transform.FindChild ("Button1").GetComponent<Button>();		//レベルアップボタン
		LvUpBtn2 = Btn2.GetComponent<Button>();
		LvUpBtn3 = Btn3.GetComponent<Button>();
		LvUpTxt1 = transform.FindChild ("Button1").transform.FindChild ("Text").GetComponent<Text>();
		LvUpTxt2 = Btn2.transform.FindChild ("Text").GetComponent<Text>();
		LvUpTxt3 = Btn3.transform.FindChild ("Text").GetComponent<Text>();
		disp_lv = transform.FindChild ("Param1").GetComponent<Text> ();			//レベル
		disp_atk = transform.FindChild ("Param2").transform.FindChild("Text").GetComponent<Text>();			//攻撃力
		msg1 = transform.FindChild ("Button1/Msg").GetComponent<Text>();			//ボタン上のメッセージ
		msg2 = Btn2.transform.FindChild ("Msg").GetComponent<Text>();
		msg3 = Btn3.transform.FindChild ("Msg").GetComponent<Text>();
		nameF = transform.FindChild ("Name").GetComponent<Text>();				//名前
		
		// The node's GameObject name must equal a child name under Heros, otherwise FindChild
		// returns null and reading gameObject throws.
		Hero = Heros.transform.FindChild (name).gameObject;						//自分のオブジェクト
		HeroParam = Hero.GetComponent<Character> ();							//自分のオブジェクトのスクリプト
		nowEvoLv = 0;
		// unitImg is indexed by evolution stage, so evolv must stay within its length here and in
		// UpdateParam.
		nowImgId = HeroParam.unitImg [HeroParam.evolv];
		string tmpName = HeroParam.unitName;
		if (HeroParam.evolv > 0) {
			nowEvoLv = HeroParam.evolv;
			tmpName = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(HeroParam.unitName, "<color=yellow> 進", HeroParam.evolv.ToString(), "</color>");
		}
		nameF.text = tmpName;														//名前
		
		transform.FindChild ("ThumNail").GetComponent<Image> ().sprite = Resources.Load<Sprite> (SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder ("Image/Unit/", nowImgId.ToString ()));			//画像
		CheckMoney();
		UpdateParam();
		DispBatchBtn();
	}
	
	// Update is called once per frame
	void Update () {
		// Every 20th frame; at 60 fps that is three refreshes per second.
		if (Time.frameCount % 20 == 0) {					//バウンドを防ぐためにちょっと遅らせる
			CheckMoney();
			UpdateParam();
			CheckEvo();
		}	
		if (push) {																//押している時刻，ボタンを曲げる
			timeleft -= Time.deltaTime;
			// The reveal also needs the 10-level button to be affordable, and ReloadNeedMoneys
			// refreshes needMoneys before the buttons appear.
			if (timeleft <= 0 && LvUpBtn2.interactable) {
				HeroParam.ReloadNeedMoneys();
				DispBatchBtn(true);
			}
		}
	}
	void OnDisable () {
		// Both references are cached only in Start, so this skips the hiding if the node is
		// disabled before Start has run.
		if (Btn2 != null && Btn3 != null) {
			Usually.ObjSetActive(Btn2,false);
			Usually.ObjSetActive(Btn3,false);
		}

		if(transform.FindChild ("Particle")){
			Destroy (transform.FindChild ("Particle").gameObject);
		}
	}
	void UpdateParam(){
		
		string nowlv = HeroParam.lv.ToString();
		// A level of 0 is never written, so the previous text stays.
		if (disp_lv.text != nowlv && nowlv != "0") {
			disp_lv.text = nowlv;
		}
		string nowAtk;
		// Shows whichever of upAtk and atk is larger.
		if(HeroParam.upAtk > HeroParam.atk){
			nowAtk = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(HeroParam.upAtk);
		}else{
			nowAtk = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(HeroParam.atk);
		}
		if (disp_atk.text !=  nowAtk) {										//今のアタックと異なる場合更新
			disp_atk.text = nowAtk;
		}
		
		if(nowEvoLv != HeroParam.evolv){
			nowEvoLv = HeroParam.evolv;
			nameF.text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder (HeroParam.unitName, "<color=yellow> 進", HeroParam.evolv.ToString (), "</color>");
		}
		if (nowImgId != HeroParam.unitImg [HeroParam.evolv]) {										//今画像と異なる場合更新
			nowImgId = HeroParam.unitImg [HeroParam.evolv];
			transform.FindChild ("ThumNail").GetComponent<Image> ().sprite = Resources.Load<Sprite> (SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder ("Image/Unit/", nowImgId.ToString ()));			//画像
		}
		
		if (push) {																//押している時刻，ボタンを曲げる
			timeleft -= Time.deltaTime;
			
			if (timeleft <= 0 && LvUpBtn2.interactable) {
				DispBatchBtn(true);
			}
		}		
	}
	
	public void LvUp(int add_lv){								//単発レベルアップ
		// Only the 10 and 100 amounts are gated on their buttons here; a 1-level call relies on
		// the caller checking LvUpBtn1, as StopPush does.
		if (add_lv == 10 && !LvUpBtn2.interactable) {
			return;
		}
		if (add_lv == 100 && !LvUpBtn3.interactable) {
			return;
		}
		HeroParam.LvUp(add_lv);
		CheckMoney();
		UpdateParam();
		AudioManager.Instance.PlaySE(NameDefines.LVUP_SE);
		StartCoroutine(EffectManager.Instance.Particle(gameObject,transform.FindChild ("ThumNail").GetComponent<RectTransform>()));
	}
	
	public void StartPush(){												//レベルアップボタン押下継続
		isDrag = false;
		// Presses are ignored while the batch buttons are already visible or the first button is
		// off.
		if (LvUpBtn1.interactable && !Btn2.activeSelf) {
			StartCoroutine(TapNumMenuOpen());
			push = true;
		}
	}
	
	public void StopPush(){
		if (!isDrag) {
			// A release with hold time left counts as a plain tap; a drag, or a hold that ran out
			// the timer, adds no level here.
			if (timeleft > 0 && LvUpBtn1.interactable) {
				LvUp (1);
			}
		}
		isDrag = false;
		push = false;
		timeleft = defTimeLeft;
	}	

	public void DoDrag(){
		push = false;
		isDrag = true;
	}
	
	void DispBatchBtn(bool isDisp = false){									//まとめてレベルアップ用のボタン
		if (isDisp) {
			if (!Btn2.activeSelf) {
				Btn2.SetActive (true);
			}
			if (!Btn3.activeSelf) {
				Btn3.SetActive (true);
			}
			// Each reveal starts a fresh CheckOpenTab, which calls DispBatchBtn(true) again when
			// the level moved, so the row stays open as a chain of 2.5 second checks.
			StartCoroutine(CheckOpenTab());
		} else {
			if (Btn2.activeSelf) {
				Btn2.SetActive (false);
			}
			if (Btn3.activeSelf) {
				Btn3.SetActive (false);
			}
		}
	}
	IEnumerator CheckOpenTab(){													//最新の更新から2.5秒後にメニュー開く
		btnTapNum = 0;
		// Clearing push stops the hold countdown, so Update does not keep reopening the row.
		push = false;
		string beflv = disp_lv.text;
		yield return new WaitForSeconds (2.5f);
		bool isDisp = false;
		// Example: level text 15 before the wait and 25 after a +10 press keeps the row open; an
		// unchanged 15 closes it.
		if (beflv != disp_lv.text) {
			isDisp = true;
		}
		DispBatchBtn (isDisp);
	}
	void CheckMoney(){
		BigInteger Gold = player.money;
		BigInteger needGold = HeroParam.needMoney;
		// needMoney is the price of a single level; the button also turns off at maxLv, however
		// much gold there is.
		if (Gold >= needGold && HeroParam.lv < HeroParam.maxLv) {
			LvUpBtn1.interactable = true;
		} else {
			LvUpBtn1.interactable = false;
		}
		LvUpTxt1.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(needGold);
		if (HeroParam.lv >= HeroParam.maxLv) {
			LvUpTxt1.text = "0";
			msg1.text = "最大Lv";
		}
		// Row 1 belongs to the second button and row 2 to the third; column 0 is the price,
		// treated as unavailable when zero or less, and column 2 is the amount shown after the
		// plus sign.
		if(HeroParam.needMoneys[1][0] > 0 && Gold >= HeroParam.needMoneys[1][0]){
			LvUpBtn2.interactable =	true;
			msg2.text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder("+",HeroParam.needMoneys[1][2].ToString());
		}else{
			LvUpBtn2.interactable = false;
		}
		LvUpTxt2.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(HeroParam.needMoneys[1][0]);
		if(HeroParam.needMoneys[2][0] > 0 && Gold >= HeroParam.needMoneys[2][0]){
			LvUpBtn3.interactable = true;
			msg3.text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder("+",HeroParam.needMoneys[2][2].ToString());
		}else{
			LvUpBtn3.interactable = false;
		}
		LvUpTxt3.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(HeroParam.needMoneys[2][0]);
		
	}	
	void CheckEvo(){
		if (HeroParam.CheckCanEvo ()) {
			if (!transform.FindChild ("CanEvo").gameObject.activeSelf) {
				transform.FindChild ("CanEvo").gameObject.SetActive (true);
			}
		} else if (transform.FindChild ("CanEvo").gameObject.activeSelf) {
			transform.FindChild ("CanEvo").gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Each press adds one to btnTapNum and takes it back a second later, so a second press inside
	/// that second finds 2 and opens the batch row at once.
	/// </summary>
	IEnumerator TapNumMenuOpen(){										//メニューの開く秒数短縮，2回押すとすぐ開く
		btnTapNum++;
		if (btnTapNum >= 2 && !Btn2.activeSelf) {
			HeroParam.ReloadNeedMoneys();
			DispBatchBtn(true);
			yield break;
		}
		yield return new WaitForSeconds (1f);
		if (btnTapNum > 0) {
			btnTapNum--;
		}
	}
}
