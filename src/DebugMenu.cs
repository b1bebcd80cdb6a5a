/*
 * Builds a debug status screen and a set of handlers that change saved player data. Start takes
 * UsuallyFind from the PlayerParam object and collects six Text cells for each of six stat rows.
 * It then fills every row once from the player, skill, unit and boss data that UsuallyFind
 * exposes, so the cells hold a snapshot taken at Start. The public methods change player values;
 * several then save through SaveManager and reload the Loading scene, while AddCoin and Money0
 * change values without reloading.
 */
using UnityEngine;
using System.Numerics;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour {
	private UsuallyFind Usually;
	private Text[] TapDamageTexts;
	private Text[] CriRateTexts;
	private Text[] CriDamTexts;
	private Text[] CoinTexts;
	private Text[] MoneyBossRateTexts;
	private Text[] MoneyBossCoinTexts;
	private string platform;

	/// <summary>
	/// Column indexes used by every Text array. They must match the order the cells are listed in
	/// Start: EquipVal, NakamaVal, EvoSkillVal, TotalVal, NormalVal, ResultVal.
	/// </summary>
	private int Equip = 0;
	private int Nakama = 1;
	private int Evo = 2;
	private int Total = 3;
	private int Normal = 4;
	private int Result = 5;

	// Use this for initialization
	void Start () {
		Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();

		// All six rows sit under this path and each row uses the same six child names. If a child
		// is renamed, FindChild returns null and the GetComponent call after it throws, so Start
		// stops before any row is filled.
		GameObject bgObj = gameObject.transform.FindChild("StatusScroll/StatusContent").gameObject;
		//攻撃力
		GameObject tapObj = bgObj.transform.FindChild("TapDamage").gameObject;
		TapDamageTexts = new Text[]{
			tapObj.transform.FindChild("EquipVal").GetComponent<Text>(),
			tapObj.transform.FindChild("NakamaVal").GetComponent<Text>(),
			tapObj.transform.FindChild("EvoSkillVal").GetComponent<Text>(),
			tapObj.transform.FindChild("TotalVal").GetComponent<Text>(),
			tapObj.transform.FindChild("NormalVal").GetComponent<Text>(),
			tapObj.transform.FindChild("ResultVal").GetComponent<Text>()
		};

		//会心率
		GameObject criObj = bgObj.transform.FindChild("CriRate").gameObject;
		CriRateTexts = new Text[]{
			criObj.transform.FindChild("EquipVal").GetComponent<Text>(),
			criObj.transform.FindChild("NakamaVal").GetComponent<Text>(),
			criObj.transform.FindChild("EvoSkillVal").GetComponent<Text>(),
			criObj.transform.FindChild("TotalVal").GetComponent<Text>(),
			criObj.transform.FindChild("NormalVal").GetComponent<Text>(),
			criObj.transform.FindChild("ResultVal").GetComponent<Text>()
		};

		//会心ダメージ
		GameObject criDObj = bgObj.transform.FindChild("CriDam").gameObject;
		CriDamTexts = new Text[]{
			criDObj.transform.FindChild("EquipVal").GetComponent<Text>(),
			criDObj.transform.FindChild("NakamaVal").GetComponent<Text>(),
			criDObj.transform.FindChild("EvoSkillVal").GetComponent<Text>(),
			criDObj.transform.FindChild("TotalVal").GetComponent<Text>(),
			criDObj.transform.FindChild("NormalVal").GetComponent<Text>(),
			criDObj.transform.FindChild("ResultVal").GetComponent<Text>()
		};

		//銀貨
		GameObject coinObj = bgObj.transform.FindChild("Coin").gameObject;
		CoinTexts = new Text[]{
			coinObj.transform.FindChild("EquipVal").GetComponent<Text>(),
			coinObj.transform.FindChild("NakamaVal").GetComponent<Text>(),
			coinObj.transform.FindChild("EvoSkillVal").GetComponent<Text>(),
			coinObj.transform.FindChild("TotalVal").GetComponent<Text>(),
			coinObj.transform.FindChild("NormalVal").GetComponent<Text>(),
			coinObj.transform.FindChild("ResultVal").GetComponent<Text>()
		};

		//銀貨ボス
		GameObject mbossRObj = bgObj.transform.FindChild("MoneyBossRate").gameObject;
		MoneyBossRateTexts = new Text[]{
			mbossRObj.transform.FindChild("EquipVal").GetComponent<Text>(),
			mbossRObj.transform.FindChild("NakamaVal").GetComponent<Text>(),
			mbossRObj.transform.FindChild("EvoSkillVal").GetComponent<Text>(),
			mbossRObj.transform.FindChild("TotalVal").GetComponent<Text>(),
			mbossRObj.transform.FindChild("NormalVal").GetComponent<Text>(),
			mbossRObj.transform.FindChild("ResultVal").GetComponent<Text>()
		};

		//銀貨ボス
		GameObject mbossCdObj = bgObj.transform.FindChild("MoneyBossCoin").gameObject;
		MoneyBossCoinTexts = new Text[]{
			mbossCdObj.transform.FindChild("EquipVal").GetComponent<Text>(),
			mbossCdObj.transform.FindChild("NakamaVal").GetComponent<Text>(),
			mbossCdObj.transform.FindChild("EvoSkillVal").GetComponent<Text>(),
			mbossCdObj.transform.FindChild("TotalVal").GetComponent<Text>(),
			mbossCdObj.transform.FindChild("NormalVal").GetComponent<Text>(),
			mbossCdObj.transform.FindChild("ResultVal").GetComponent<Text>()
		};

		//プラットフォーム
		platform = "本番";
		// The platform label shows the fixed string assigned just above.
		Text platformText = transform.FindChild("platform").GetComponent<Text>();
		platformText.text = this.platform;

		// Each Disp method reads current values once; nothing in this class refreshes them later.
		DispTap();
		DispCriR();
		DispCriD();
		DispCoin();
		DispMoneyBossR();
		DispMoneyBossC();
	}

	//攻撃力
	void DispTap(){
		TapDamageTexts [Equip].text = Usually.Player.upTapRate.ToString ();
		TapDamageTexts [Nakama].text = Usually.UpRateSkill.valAtkUpRateP.ToString ();
		TapDamageTexts [Evo].text = Usually.UpRateSkill.valAtkUpRateE.ToString ();
		// Total adds the equipment rate to UpRateSkill's combined valAtkUpRate, not to the two
		// per-source values shown in the Nakama and Evo cells.
		TapDamageTexts [Total].text = (Usually.Player.upTapRate + Usually.UpRateSkill.valAtkUpRate).ToString ();

		// Normal and Result show the unit's base and current attack as text produced by
		// DigitManager.ConDigitText.
		TapDamageTexts [Normal].text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText (Usually.Unit.atkDef);
		TapDamageTexts [Result].text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText (Usually.Unit.atk);

	}

	void DispCriR(){
		CriRateTexts [Equip].text = Usually.Player.upTapCriRate.ToString ();
		CriRateTexts [Nakama].text = Usually.UpRateSkill.valCriUpRateP.ToString ();
		CriRateTexts [Evo].text = Usually.UpRateSkill.valCriUpRateE.ToString ();
		CriRateTexts [Total].text = (Usually.Player.upTapCriRate + Usually.UpRateSkill.valCriUpRate).ToString ();

		CriRateTexts [Normal].text = Usually.Unit.defaultCriRate.ToString ();
		CriRateTexts [Result].text = Usually.Unit.criRate.ToString ();

	}

	void DispCriD(){
		CriDamTexts [Equip].text = Usually.Player.upTapCriMag.ToString ();
		CriDamTexts [Nakama].text = Usually.UpRateSkill.valCriDamUpRateP.ToString ();
		CriDamTexts [Evo].text = Usually.UpRateSkill.valCriDamUpRateE.ToString ();
		CriDamTexts [Total].text = (Usually.Player.upTapCriMag + Usually.UpRateSkill.valCriDamUpRate).ToString ();

		// Critical damage is shown as attack plus attack times the multiplier, computed in
		// BigInteger so large attack values do not overflow.
		CriDamTexts [Normal].text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText (Usually.Unit.atk + Usually.Unit.atk * (BigInteger)Usually.Unit.defaultCriDamage);
		// The (int) cast truncates criMag first. For example, atk 100 with criMag 2.5 gives 100 +
		// 100 * 2 = 300.
		CriDamTexts [Result].text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText (Usually.Unit.atk + Usually.Unit.atk * (BigInteger)(int)Usually.Unit.criMag);

	}

	void DispCoin(){
		CoinTexts [Equip].text = Usually.Boss.allMoneyUpRate.ToString ();
		CoinTexts [Nakama].text = Usually.UpRateSkill.moneyUpRateP.ToString ();
		CoinTexts [Evo].text = Usually.UpRateSkill.moneyUpRateE.ToString ();
		CoinTexts [Total].text = (Usually.Boss.allMoneyUpRate + Usually.UpRateSkill.moneyUpRate).ToString ();

		// Coin bonuses have no base or result value, so these two cells get fixed text.
		CoinTexts [Normal].text = "ないよ";
		CoinTexts [Result].text = "ないよ";

	}

	void DispMoneyBossR(){
		// Equipment is the only source for this rate, so Total repeats the Equip value and the
		// companion and evolution cells get fixed text.
		MoneyBossRateTexts [Equip].text = Usually.Boss.moneyEnemyRate.ToString ();
		MoneyBossRateTexts [Nakama].text = "効果なし";
		MoneyBossRateTexts [Evo].text = "効果なし";
		MoneyBossRateTexts [Total].text = Usually.Boss.moneyEnemyRate.ToString ();

		MoneyBossRateTexts [Normal].text = "ないよ";
		MoneyBossRateTexts [Result].text = "ないよ";

	}

	void DispMoneyBossC(){
		MoneyBossCoinTexts [Equip].text = Usually.Boss.MoneyBossDropRate.ToString ();
		MoneyBossCoinTexts [Nakama].text = "効果なし";
		MoneyBossCoinTexts [Evo].text = "効果なし";
		MoneyBossCoinTexts [Total].text = Usually.Boss.MoneyBossDropRate.ToString ();

		MoneyBossCoinTexts [Normal].text = "ないよ";
		MoneyBossCoinTexts [Result].text = "ないよ";
	}

	//銀貨追加
	public void AddCoin(){
		// Adds 10000 through the game's AddGold. Nothing is saved or reloaded here.
		Usually.Game.AddGold (10000, 0, 0);
	}

	//神器のかけら追加
	public void AddGodPeace(){
		Usually.Player.AddGodPeace (1000000);
	}

	public void AddSpilit(){
		Usually.Player.AddSpilit (1000000);
	}

	//ステージ上げ
	public void AddStage(){
		// Unlike AddStageM, no upper limit applies here. The save comes before the scene load so
		// the new stage persists across the reload.
		Usually.Player.nowStage+=100;
		SingletonMonoBehaviour<SaveManager>.Instance.SaveUserData ();
		Application.LoadLevel ("Loading");
	}

	//指定ステージ
	public void AddStageM(){
		InputField iField = transform.FindChild ("InputStage").GetComponent<InputField>();
		// An empty field leaves the stage unchanged.
		if(string.IsNullOrEmpty(iField.text)){
			return;
		}
		//入力してもらった数字を数値に変えて代入
		int inputNum = int.Parse(iField.text);
		// The value is clamped to 1..3500. For example, 5000 becomes 3500, and 0 or -3 becomes 1.
		if(inputNum >= 3500){
			inputNum = 3500;
		}
		if(inputNum <= 0){
			inputNum = 1;
		}
		Usually.Player.nowStage = inputNum;
		SingletonMonoBehaviour<SaveManager>.Instance.SaveUserData ();
		Application.LoadLevel ("Loading");
	}

	public void ReloadMData(){
		// Removes the value stored under DATA_VERSION_KEY, then reloads the Loading scene.
		PlayerPrefs.DeleteKey("DATA_VERSION_KEY");
		Application.LoadLevel ("Loading");
	}

	public void DeleteEquip(){
		SingletonMonoBehaviour<SaveManager>.Instance.DeleteEquip();
		Application.LoadLevel ("Loading");
	}

	//指定数IDを獲得
	public void GetEquip(int id){
		// Reloads right after LearningArtifact without calling SaveUserData here.
		Usually.Player.LearningArtifact(id);
		Application.LoadLevel ("Loading");
	}

	//ブロンズをリセットする
	public void Money0(){
		// Saves the zeroed money but stays in the current scene.
		Usually.Player.money = 0;
		SingletonMonoBehaviour<SaveManager>.Instance.SaveUserData ();
	}

	public void MovieRateChange(){
		// Looks up SurpriseBox on PlayerParam on every call and overwrites its two timers with 10
		// and movieRate with 100.
		SurpriseBox so = GameObject.Find("PlayerParam").GetComponent<SurpriseBox>();
		so.lotteryTime = 10f;
		so.timeLeft = 10f;
		so.movieRate = 100;
	}

	public void OpenEquiF(){
		// Both methods toggle the same EquipField child through UsuallyFind.ObjSetActive.
		Usually.ObjSetActive (gameObject.transform.FindChild ("EquipField").gameObject, true);
	}
	public void CloseEquiF(){
		Usually.ObjSetActive (gameObject.transform.FindChild ("EquipField").gameObject, false);
	}
}
