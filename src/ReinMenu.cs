/*
 * Shows and performs a rebirth: the reward preview is recomputed while the panel is active and
 * applied when the player confirms. InitParam must run before the first Update, because
 * UpdateParam reads the Unit, Player and Text references it caches. UpdateParam derives a piece
 * reward (kSumVal) from unit level and stage, and a spirit reward (sSumVal) from unit level and
 * summed hero levels. Each reward is raised by a public percentage, and by 1.5 times when its
 * ticket count is positive. PushButton either closes the panel or calls DoRein, which resets
 * progress, grants the last computed rewards, saves and reloads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ReinMenu : MonoBehaviour {
	private UsuallyFind Usually;//プレイヤーステータスまとめた奴
	private PlayerParam Player;//ゲーム共通のステータスまとめた奴
	private Unit Unit;//Loadタグで格納したユニット（キャラっていいたい）
	//-----------
	private GameObject Heros;//ヒーローのオブジェクト
	private GameObject KakeraDisp;
	private GameObject SpilitDisp;
	private Text KValLv;
	private Text KStageBonus;
	private Text KLastBonus;
	private Text KSum;
	private Text SValLv;
	private Text SUnitLv; 
	private Text SLastBonus; 
	private Text SSum;
	//-----------
	private int sumLv;//クリスタル計算用
	/// <summary>
	/// These hold the last computed rewards, and DoRein grants exactly these values.
	/// </summary>
	private int kSumVal;//クリスタル計算用
	private int sSumVal;//精神計算用
	private int nowLv;
	private int nowStage;
	/// <summary>
	/// Percentage bonuses. Each is compared with its nowSpiritUpRate or nowPeaceUpRate copy, so
	/// changing it triggers a recalculation.
	/// </summary>
	public int spiritUpRate;
	public int peaceUpRate;

	private int nowSpiritUpRate;
	private int nowPeaceUpRate;

	/// <summary>
	/// Ticket counts are read only in InitParam; a purchase made after that is not seen until
	/// InitParam runs again.
	/// </summary>
	private int kakeraTesNum = 0;
	private int spilitTesNum = 0;

	void Update () {
		// Runs every frame while the panel is active. The change checks inside UpdateParam skip
		// the work when nothing changed.
		UpdateParam();
	}

	public void InitParam(){
		Heros = GameObject.Find ("Heros").gameObject;
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind> ();
		Player = Usually.Player;
		Unit = Usually.Unit;

		// Zeroing these makes the next Update recompute both rewards, since the stage and the
		// unit's level differ from 0.
		nowLv = 0;
		nowStage = 0;

		kakeraTesNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadPaymentItemData(NameDefines.PITEM_KAKERA_TES);
		spilitTesNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadPaymentItemData(NameDefines.PITEM_SPILIT_TES);

		KakeraDisp = transform.FindChild("KakeraBg").transform.FindChild("Bg").gameObject;
		SpilitDisp = transform.FindChild("SpilitBg").transform.FindChild("Bg").gameObject;
		KValLv = KakeraDisp.transform.FindChild("ValLvVal").GetComponent<Text>();
		KStageBonus = KakeraDisp.transform.FindChild("StageBossVal").GetComponent<Text>();
		KLastBonus = KakeraDisp.transform.FindChild("LastBonusVal").GetComponent<Text>();
		KSum = KakeraDisp.transform.FindChild("SumVal").GetComponent<Text>();
		SValLv = SpilitDisp.transform.FindChild("ValLvVal").GetComponent<Text>();
		SUnitLv = SpilitDisp.transform.FindChild("UnitLvVal").GetComponent<Text>();
		SLastBonus = SpilitDisp.transform.FindChild("LastBonusVal").GetComponent<Text>();
		SSum = SpilitDisp.transform.FindChild("SumVal").GetComponent<Text>();

		Text scTitle = transform.FindChild("PageTitle/Text").GetComponent<Text>();
		// Shows the coming rebirth number. For example, reinNum 2 displays 3.
		scTitle.text = "転生(" + (Usually.Mission.reinNum + 1) + "回目)";
	}

	//表示用プレイヤーデータ更新
	void UpdateParam(){
		// The pieces take the level and the stage, the shards the level and the companions' levels.
		bool lvChanged = nowLv != Unit.lv;
		/// <summary> ここからレベル関連での計算 </summary>
		if(lvChanged || nowStage != Player.nowStage || peaceUpRate != nowPeaceUpRate ){
			// lvChanged was captured before this assignment so that the spirit block below still
			// sees the level change.
			nowLv = Unit.lv;

			kSumVal = 0;

			// Both divisions are integer. For example, level 250 gives 2, and stage 120 gives
			// 14400 / 1000 = 14, for a base of 16.
			float kValLv = Mathf.Floor(Unit.lv / 100);
			float kStageLv = Mathf.Floor( (Player.nowStage * Player.nowStage) / 1000 ) ;
			float kSLev = 0;

			KValLv.text =  kValLv.ToString();
			KStageBonus.text =  kStageLv.ToString();
			KLastBonus.text = "0";

			kSumVal = (int)kValLv + (int)kStageLv + (int)kSLev;
			// Adds the percentage with integer division. For example, 16 with peaceUpRate 50 gives
			// 16 + 800 / 100 = 24.
			kSumVal += (kSumVal * peaceUpRate) / 100 ;
			int sumBeforeTicket = kSumVal;

			//チケット
			if (kakeraTesNum > 0 ) {
				// The ticket result is truncated. For example, 24 becomes 36, and the last-bonus
				// cell shows the difference of 12.
				kSumVal = (int)(kSumVal * 1.5f);
				KLastBonus.text = (kSumVal - sumBeforeTicket).ToString();
			}

			KSum.text = kSumVal.ToString();
			nowPeaceUpRate = peaceUpRate;
		}

		// SumHerosLv recomputes sumLv every frame. Keeping the previous value lets a hero level
		// change trigger the spirit block.
		int lastSumLv = sumLv;
		SumHerosLv();
		/// <summary> ここからステージ関連での計算 </summary>
		if(lvChanged || sumLv != lastSumLv || nowStage != Player.nowStage || spiritUpRate != nowSpiritUpRate){
			// nowStage is updated only here, after the piece block has already compared it, so a
			// stage change reruns both blocks in the same frame.
			nowStage = Player.nowStage;

			sSumVal = 0;

			float sValLv = Mathf.Floor(Unit.lv / 100);
			// Summed hero levels count in steps of 750 and are then squared. For example, 2000
			// gives 2, then 4; adding 2 from level 250 gives 6, and a ticket makes it 9.
			float sUnitLv = Mathf.Floor(sumLv / 750);
			sUnitLv = sUnitLv * sUnitLv;
			float sHerolv = 0;

			SValLv.text =  sValLv.ToString();
			SUnitLv.text =  sUnitLv.ToString();
			SLastBonus.text = "0";

			sSumVal = (int)sValLv + (int)sUnitLv + (int)sHerolv ;
			sSumVal += (sSumVal * spiritUpRate) / 100 ;
			int sumBeforeTicket = sSumVal;

			//チケット
			if (spilitTesNum > 0 ) {
				sSumVal = (int)(sSumVal * 1.5f);
				SLastBonus.text = (sSumVal - sumBeforeTicket).ToString();
			}

			SSum.text = sSumVal.ToString();
			nowSpiritUpRate = spiritUpRate;
		}
	}

	//フラグで動作変化
	public void PushButton (int flg) {
		// Any value other than 0 performs the rebirth.
		if (flg == 0) {
			gameObject.SetActive (false);
		} else {
			DoRein();
		}
	}
	//転生
	void DoRein(){
		//レベルを1に指定
		Unit.lv = 1;
		// The rewards granted below use the kSumVal and sSumVal from the last UpdateParam, which
		// was computed before these resets, because no Update runs inside this method.
		Player.money = 0;
		Player.nowStage = 1;
		Player.nowWave = 0;
		Player.spBossCnt = 0;
		Player.summonUnits = new List<int>();

		SingletonMonoBehaviour<SaveManager>.Instance.SaveSummonUnitId ();
		PlayerPrefs.SetInt("DoRinFlg", 1);
		InitValData();
		InitHeroData();
		//ここで消す。DataLoadでputStringするからstart消せない
		if(GameObject.Find ("UICanvas").transform.FindChild ("Coin_box") != null){
			PlayerPrefs.DeleteKey (NameDefines.SUSPEND_TIME_VAL);
			PlayerPrefs.DeleteKey (NameDefines.SUSPEND_TIME);
			PlayerPrefs.DeleteKey (NameDefines.SUSPEND_DPS);
			Destroy( GameObject.Find ("UICanvas").transform.FindChild ("Coin_box").gameObject);
		}
		// Grants the values shown in the Sum cells at the moment of confirming.
		Player.AddSpilit (sSumVal);
		Player.AddGodPeace (kSumVal);
		Usually.Mission.UpdateParam (GameDefines.MissionDefine.MissionRein, 1);

		SingletonMonoBehaviour<SaveManager>.Instance.InitEvoPlayTime ();
		SingletonMonoBehaviour<SaveManager>.Instance.SavePlayTime ((int)Usually.Game.calTime);

		// Called with zeros, after both ticket counts have already been applied to the rewards.
		SingletonMonoBehaviour<SaveManager>.Instance.SavePaymentItemData(0,0);
		PlayerPrefs.SetInt (NameDefines.REIN_F_MENU, 1);

		SingletonMonoBehaviour<SaveManager>.Instance.SkillReset();

		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel (1f, false);

		Unit.animator.SetTrigger("rebirth");

        GameObject effFront = GameObject.Find("EffectFrontCanvas");
        GameObject eff = Resources.Load("Prefabs/Effect/Front/Rebirth") as GameObject;
        eff.SetActive(true);
        GameObject _eff = Instantiate(eff);
        _eff.name = eff.name;
        _eff.transform.SetParent(effFront.transform, false);

		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE (NameDefines.STAGE_CLEAR_SE, 0);

		// Writes all PlayerPrefs changes made above to disk before the memory cleanup starts.
		PlayerPrefs.Save ();
		StartCoroutine (ResetMemory ());
	}

	/// <summary>
	/// Every child of Heros must carry a Character component; otherwise GetComponent returns null
	/// and reading lv throws.
	/// </summary>
	void SumHerosLv(){
		sumLv = 0;
		foreach (Transform child in Heros.transform){
			sumLv += child.GetComponent<Character>().lv;
		}
	}

	//Val
	void InitValData(){
		// Resets the unit level and all five skill levels to 1, saving each through SaveManager.
		Usually.Unit.lv = 1;
		SingletonMonoBehaviour<SaveManager>.Instance.SaveValData();

		Usually.Skills.nowLv = new int[]{1, 1, 1, 1, 1};
		SingletonMonoBehaviour<SaveManager>.Instance.SaveValSkillData();
	}

	void InitHeroData(){
		foreach(Transform child in Heros.transform){
			Character cha = child.GetComponent<Character>();
			cha.lv = 1;
			// The child's name is the key passed to SaveAinParamData for each hero.
			SingletonMonoBehaviour<SaveManager>.Instance.SaveAinParamData (child.name);
		}
	}

	IEnumerator ResetMemory(){
		// The unload starts here, and the coroutine finishes after one frame.
		Resources.UnloadUnusedAssets();
		yield return null;
	}
}
