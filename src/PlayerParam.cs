/*
 * Holds the player's lasting progress (currencies, stage and wave, unlocked unit slots, learned
 * artifacts) and applies every change to it. Start caches scene objects and sibling components,
 * sets defaults, runs the save loaders, then replays each learned artifact through SetArtifact so
 * its effects reach Skills, Boss and ReinMenu. The Add methods change a value, refresh the money
 * text where relevant, save, and report positive gains to the mission tracker. AddStage drives
 * progression: it recomputes unlocked slots and the background count, may raise the world boss,
 * and plays the stage-change animation when the background count grows. CheckSubTuto shows each
 * one-time hint at most once, remembered through PlayerPrefs keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using GameDefines;

public class PlayerParam : Token
{
	// ゲームパラメータ格納（ステージの情報等）
	private GameParam				Game;
	// 背景コントローラー
	private BgContorll				BgContorll;
	// 遺物
	private Artifacts				Artifacts;
	// 良く使う他スクリプト
	private UsuallyFind				Usually;
	// ボス系
	private Boss					Boss;
	// ユニット系
	private Unit					Unit;
	// スキル系
	private Skills					Skills;
	// もう一回か昇天
	private ReinMenu				ReinMenu;
	// Canvas
	private GameObject				InfoCanvas;
	// 所持金表示オブジェクト
	private Text					MoneyGui;

	// パラメータ一覧

	// マップの開放度
	public int						NowUnitWaku;
	/// <summary>
	/// Count of unit slots reached by stage progress, as returned by GetNowUnitWaku; DispSummonMark
	/// and CheckSubTuto compare it with NowUnitWaku to decide whether to show the summon badge or
	/// hint.
	/// </summary>
	public int						NowUnitWakuM;
	// ステージ
	public int						nowStage;
	// 波
	public int						nowWave;
	// ワールドボス
	public int						spBossCnt;
	// 背景数
	public int						nowBgCnt;
	// タップ威力上昇
	public int						upTapRate;
	// アインの威力上昇
	public int						ainArtRate;
	// タップ会心発動率
	public int						upTapCriRate;
	// タップ会心ダメージ
	public float					upTapCriMag;
	// ゴールド増加
	public int						upRateSusMoney;
	// sp系のレート
	public int						upSpRate;
	// ゴールド
	public BigInteger				money;
	// ムシキング
	public BigInteger				spilit;
	// 神器
	public BigInteger				godPeace;
	// 天撃の記録
	public int						recordLv;
	// 下女の記録
	public int						recrodStage;
	// もう一回の値
	public int						needStage;

/**
@fn

@brief General: Summon Unit, Unit Lists

@detail
	前回セーブした時点でガチャを引いたキャラクター
*/
	public List<int> summonUnits = new List<int>();

	public List<int> buySummonUnits = new List<int>();

	/// <summary>
	/// Learned artifacts, id to level: LearningArtifact adds an id at level 1, LvUpArtifact raises
	/// it by one, and SetArtifact reads the level to compute that artifact's effect.
	/// </summary>
	public Dictionary<int, int> artifactLists = new Dictionary<int, int>();

	// ユニットの表示位置
	public float[,] UnitWakuPlace = new float[,]{ {568f, -320f},
															     {309f, -91f},
															     {444f, 85f},
															     {465f, -257f},
															     {128f, -20f},
															     {172f, -216f}, 
															     {233f, 70f},
															     {429f, 18f}, 
															     {310f, -207f}, 
															     {180f, -113f}, 
															     {328f, 70f}, 
															     {446f, -54f},
															     {246f, -250f}, 
															     {295f, -1f}, 
															     {367f, -166f}, 
															     {388f, 126f}, 
															     {178f, 135f}, 
															     {456f, -187f}, 
															     {130f, -151f}, 
															     {192f, 12f}, 
															     {371f, 3f}, 
															     {255f, -150f}, 
														         {141f, -267f}, 
															     {298f, 130f}, 
															     {361f, -246f}, 
															     {512f, 12f}, 
															     {386f, -85f}, 
															     {222f, -51f}, 
															     {134f, 72f}, 
                                                                 {519f,128f},
                                                                 {545f,-227f},
                                                                };

	// ユニット表示順序
	public int[] UnitWakuOrder = new int[]{0,18,5,29,14,25,7,9,24,19,8,16,28,13,22,4,1,23,21,10,12,20,30,2,27,11,17,15,6,3,26};


	/// <summary>
	/// Order matters here: SetArtifact, reached through GetLearnArtifact, writes into Skills, Boss
	/// and ReinMenu, so those references must be fetched before it runs.
	/// </summary>
	private void Start()
	{
		MoneyGui = GameObject.Find("UICanvas").transform.FindChild("StageIcon").transform.FindChild("HaveMoney").GetComponent<Text>();
		BgContorll = GameObject.Find("BgCanvas").GetComponent<BgContorll>();
		ReinMenu = GameObject.Find("BigMenus").transform.FindChild("ReinMenu").GetComponent<ReinMenu>();
		InfoCanvas = GameObject.Find("InfoCanvas").gameObject;

		Usually = gameObject.GetComponent<UsuallyFind>();
		Artifacts = gameObject.GetComponent<Artifacts >();
		// Skills, Boss, Unit and Game come from UsuallyFind's fields, which that component assigns
		// in its own Start.
		Skills = Usually.Skills;
		Boss = Usually.Boss;
		Unit = Usually.Unit;
		Game = Usually.Game;

		// Defaults and the save loaders run before the money text is drawn, so the text shows
		// money as it stands after loading.
		GetDefParam();

		MoneyGui.text = DigitManager.Instance.ConDigitText(money);

		// Artifacts are applied once here with isStart true, adding each learned artifact's full
		// attack bonus at its saved level.
		GetLearnArtifact();
		
		//スリープしない設定
		Screen.sleepTimeout = ( -1 );
    }

    /*
	 * ゲーム全体のパラメータのセットを行う
	 * money...所持金
	 * spilit...虫キング
	 * godPeace...神器
	 * NowUnitWaku...表示するユニットの数
	 * NowUnitWakuM...デフォルトで表示するユニットの数
	 * nowStage...スタート時のステージ
	 * nowWave...スタート時の波
	 * */
	private void GetDefParam(){
		// セーブデータがあったらセーブデータを読み込む
		money 				= new BigInteger(0);
		spilit				= new BigInteger(0);
		godPeace			= new BigInteger(0);
		NowUnitWaku			= 0;
		NowUnitWakuM		= 0;
		// Progress starts at stage 1, wave 0, with no unlocked slots and no world boss pending;
		// the load calls below follow these defaults.
		nowStage			= 1;
		nowWave				= 0;
		spBossCnt			= 0;

		// ユーザーデータ(所持金、神器、虫キング、ステージ、wave）
		SaveManager.Instance.LoadUserData();
		// LvユニットデータとSaveManagerに入っているPtを取り出す。
		SaveManager.Instance.LoadSummonUnitIdData();

		// Both values derive from nowStage as it stands after loading; nowBgCnt is the baseline
		// AddStage compares against to decide whether to play the stage-change animation.
		NowUnitWakuM = GetNowUnitWaku();
		nowBgCnt = GetBgCnt();
	}

	
/**
@fn

@brief Phase: AddMoney

@detail
	All addmoney processes start from here.
*/
	public void AddMoney(float point)
	{
		// The float is truncated toward zero before adding, so 2.9 adds 2 and -2.9 subtracts 2.
		money += (int)point;

		// TextUpdate
		MoneyGui.text = DigitManager.Instance.ConDigitText(money);

		SaveManager.Instance.SaveUserData();

		// Only gains count toward the money mission; spending passes a negative point and skips
		// it.
		if(point > 0)
		{
			Usually.Mission.UpdateParam(MissionDefine.MissionMoney, (int)point);
		}
	}



/**
@fn

@brief Phase: AddMoneyForBigInteger

@detail
	通常
*/
	public void AddMoneyForBigInteger(BigInteger point)
	{
		// Gains are shown with a coin animation and added to money only afterwards, in
		// GetCoinAnim; zero or negative amounts are applied and saved at once.
		if(point > 0)
		{
			StartCoroutine(GetCoinAnim(point));
		}
		else
		{
			money += point;
	
			// TextUpdate
			MoneyGui.text = DigitManager.Instance.ConDigitText(money);

			SaveManager.Instance.SaveUserData();
		}
	}
	
/*
@brief
	虫キングを追加
*/
	public void AddSpilit(float point)
	{
		// Same truncation as AddMoney: a fractional amount loses its fraction before it is added.
		spilit += (int)point;
		SaveManager.Instance.SaveUserData();

		if(point > 0)
		{
			Usually.Mission.UpdateParam(MissionDefine.MissionSpilit, (int)point);
		}
	}


/*
@brief
	神器を追加
*/
	public void AddGodPeace(float point)
	{
		godPeace += (int)point;
		SaveManager.Instance.SaveUserData();
		// Negative amounts, as LvUpArtifact passes when spending, skip the mission update.
		if(point > 0)
		{
			Usually.Mission.UpdateParam(MissionDefine.MissionGodPeace, (int)point);
		}

		// This runs on spending too, but the weapon hint appears only when godPeace is at least 1
		// and the hint has not been shown before.
		CheckSubTuto(NameDefines.CAN_GET_WEAPON);
	}


/**
@fn

@brief Phase: AddStage

@detail
	Check Stage progress. Open Stage2, Wave2 etc.
	Enter HERE when Boss is beaten.
*/
	public void AddStage()
	{
		// 天撃のための処理
		if(nowStage == 3500)
		{
			// At stage 3500 the stage never advances: only the wave resets, and missions, slots,
			// world boss, background and ranking are all skipped.
			nowWave = 0;
			return ;
		}

		// 通常の処理
		nowWave = 0;
		nowStage ++;
		// The boss money counters are cleared for the new stage.
		Usually.Boss.getMoneyWave = 0;
		Usually.Boss.getMoneyStage = 0;
		Usually.Boss.getMoneyMoney = 0;

		// The mission receives the new stage number itself, not an increment.
		Usually.Mission.UpdateParam(MissionDefine.MissionStage, nowStage);

		// Recomputed for the new stage; the scan starts from the current NowUnitWakuM, so slots
		// already counted are not rechecked.
		NowUnitWakuM = GetNowUnitWaku();

		DispSummonMark();

		// ワールドボス出現判定
		if(nowStage >= BossDefines.Define.SP_BOSS_FIRST && nowStage % BossDefines.Define.SP_BOSS_APPEAR == 0)
		{
			// The world boss appears on each stage from SP_BOSS_FIRST on that is a multiple of
			// SP_BOSS_APPEAR; spBossCnt is set to 1, not incremented.
			spBossCnt = 1;
			Usually.ObjSetActive(GameObject.Find("UICanvas").transform.FindChild("SpBossBtn").gameObject, true);
			CheckSubTuto(NameDefines.SP_BOSS_APP);
		}

		// The background count grows every five stages, e.g. stage 5 gives 1 and stage 6 gives 2.
		int bgCnt = GetBgCnt();

		// A new background plays the full stage-change animation; otherwise only the stage display
		// is refreshed.
		if(nowBgCnt < bgCnt)
		{
			nowBgCnt = bgCnt;
			StartCoroutine(DoStageChange());
		}
		else
		{
			BgContorll.DispStage();
		}

		// Runs after NowUnitWakuM is updated, so a slot unlocked by this stage can trigger the
		// summon hint.
		CheckSubTuto(NameDefines.CAN_SUMMON);

		// ランキングに送信。
		HttpManager.Instance.addStagePt();
	}

/**
@fn

@brief Phase: AddWave

@detail
*/
	public void AddWave()
	{
		// Only the counter and the wave display change here; AddStage is what resets the wave to
		// 0.
		nowWave ++;
		BgContorll.DispWave();
	}

	/// <summary>
	/// Dictionary.Add throws if the id is already learned, so this suits first-time learning only;
	/// the artifact starts at level 1, and SetArtifact with isStart false adds its level-1 bonus
	/// with nothing subtracted.
	/// </summary>
	public void LearningArtifact(int id)
	{
		// 修行に入れて
		artifactLists.Add(id, 1);
		// 修行反映。
		SetArtifact(id, false);
		// セーブ
		SaveManager.Instance.SaveArtifactData();

		// ミッションチェック（ainを１とする。引数)
		Usually.Mission.UpdateParam(MissionDefine.MissionArt, 1);
	}

	/// <summary>
	/// The id must already be learned, or the indexer throws KeyNotFoundException. The level rises
	/// before SetArtifact so it can swap the old-level bonus for the new one; then needPoint
	/// godPeace is spent through AddGodPeace, which also saves user data.
	/// </summary>
	public void LvUpArtifact(int id, float needPoint)
	{
		// 修行up
		artifactLists[id] = artifactLists[id] + 1;
		// 修行に会わせて数値変更。
		SetArtifact(id, false);
		// 神器消費
		AddGodPeace(-needPoint);
		// セーブ
		SaveManager.Instance.SaveArtifactData();
	}

	/// <summary>
	/// Runs once from Start; isStart true adds each artifact's full bonus at its saved level, since
	/// no earlier level has been counted yet.
	/// </summary>
	private void GetLearnArtifact()
	{
		// 修行データを読み込んで
		SaveManager.Instance.LoadArtifactData();

		// 修行に適用。
		foreach(KeyValuePair<int, int> pair in artifactLists)
		{
			SetArtifact(pair.Key, true);
		}
	}

	/// <summary>
	/// upTapRate is shared by all artifacts, so a level-up applies only the difference: level 2 to
	/// 3 adds CalcValAtkBonus(id, 3) and subtracts CalcValAtkBonus(id, 2). The switch below instead
	/// assigns each effect outright, so repeated calls replace rather than stack.
	/// </summary>
	private void SetArtifact(int id, bool isStart)
	{
		// totalレート
		int totalRate = artifactLists[id];
		// 各ロジック
		int val = Artifacts.CalcArtRate(id, totalRate);
		upTapRate += Artifacts.CalcValAtkBonus(id, totalRate);
		if(!isStart)
		{
			// On first learning (level 1) there is no earlier bonus to remove.
			if(totalRate > 1)
			{
				upTapRate -= Artifacts.CalcValAtkBonus(id, totalRate-1);	
			}
		}

		// Even ids 0 to 8 shorten recast of skills 0 to 4 and odd ids 1 to 7 lengthen duration of
		// skills 1 to 4; ids outside 0 to 20 change only upTapRate.
		switch(id)
		{
			//アノニマ
			case 0:
			Skills.UpdateRecastTime(0, val);
			break;
			//レイオブザラスト
			case 1:
			Skills.UpdateDoTime(1, val);
			break;
			//鉄冴え
			case 2:
			Skills.UpdateRecastTime(1, val);
			break;
			//痺れ針
			case 3:
			Skills.UpdateDoTime(2, val);
			break;
			//ドＳの囁き
			case 4:
			Skills.UpdateRecastTime(2, val);
			break;
			//エジソンの称
			case 5:
			Skills.UpdateDoTime(3, val);
			break;
			//八艘の拍手
			case 6:
			Skills.UpdateRecastTime(3, val);
			break;
			//神の采配
			case 7:
			Skills.UpdateDoTime(4, val);
			break;
			//クレアの想い
			case 8:
			Skills.UpdateRecastTime(4, val);
			break;
			//堅牢の道
			case 9:
			ainArtRate = val;
			break;
			//弱肉の惑い
			case 10:
			Boss.BossHpRate = val;
			break;
			//会心の理
			case 11:
			upTapCriRate = val;
			break;
			//一撃の記憶
			case 12:
			upTapCriMag = val;
			break;
			//インフィニティフェザー
			case 13:
			Boss.SpiritDropRate = val;
			break;
			//誘惑の声
			case 14:
			// Both money artifacts (14 and 18) set isMoneyRateChange along with their rate.
			Boss.isMoneyRateChange = true;
			Boss.MoneyBossDropRate = val;
			break;
			//黄金の剣
			case 15:
			Boss.MoneyBossRate = val;
			break;
			//飛龍の秘密
			case 16:
			ReinMenu.spiritUpRate = val;
			break;
			//いとまの星
			case 17:
			ReinMenu.peaceUpRate = val;
			break;
			//財布の財布
			case 18:
			Boss.isMoneyRateChange = true;
			Boss.allMoneyUpRate = val;
			break;
			//インフィニティマネー
			case 19:
			upRateSusMoney = val;
			break;
			//インフィニティドロップ
			case 20:
			upSpRate = val;
			break;
		}
	}



/**
@fn

@brief Phase: GetCoinAnim

@detail
*/
	private IEnumerator GetCoinAnim(BigInteger point)
	{
		// The pooled animation shows the amount for 1.5 seconds before money changes.
		GameObject Anime = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("AnimateGetCoin",string.Empty ,InfoCanvas.transform);
		Anime.transform.FindChild ("Text").GetComponent<Text> ().text = DigitManager.Instance.ConDigitText (point);
		yield return new WaitForSeconds(1.5f);
		// DoRinを開始するにあたって、ゴールド加算アニメーション前にfadeを挿入すると、ゴールドアニメがたまにバグるので、回避。
		if(PlayerPrefs.HasKey("DoRinFlg"))
		{
			// When the DoRinFlg key exists the coroutine ends here, before the amount is added or
			// saved and before the pooled object is released.
			yield break;
		}

		money += point;

		// TextUpdate
		MoneyGui.text = DigitManager.Instance.ConDigitText(money);

		SaveManager.Instance.SaveUserData();

		// point is positive whenever AddMoneyForBigInteger starts this coroutine, so on that path
		// the check always passes.
		if(point > 0) {
			Usually.Mission.UpdateParamForBigInteger(MissionDefine.MissionMoney, point);
		}

		// Both hints depend on the new balance, so they are checked only after the amount is
		// added.
		CheckSubTuto(NameDefines.VAL_CAN_LVUP);
		CheckSubTuto(NameDefines.CAN_SUMMON);


		SingletonMonoBehaviour<ObjectPoolManager>.Instance.Destroy(Anime);
	}



/**
@fn

@brief Phase: DoStageChange

@detail
*/
	private IEnumerator DoStageChange()
	{
		// Timeline: a 0.7 s pause, then the clear sound and fade animation; 0.4 s later the stage
		// name is filled in; 1.5 s after that the animation is destroyed, about 2.6 s in all.
		yield return new WaitForSeconds (0.7f);

		// STAGE CLEAR音
		AudioManager.Instance.PlaySE(NameDefines.STAGE_CLEAR_SE, 0);

		GameObject FadeCanvas = GameObject.Find("FadeCanvas").gameObject;

		// Animate出したい
		var _prefab = GetPrefabPass(null, "StageChange 1", "Fade");
		GameObject Anime = Instantiate(_prefab);	

		Anime.transform.SetParent(FadeCanvas.transform, false);

		// Unloading unused assets runs alongside the animation rather than waiting for it.
		StartCoroutine(ResetMemory());		// Resetメモリ


		yield return new WaitForSeconds(0.4f);

		// Stage data is fetched first so that stageName holds the new stage's name when it is
		// written into the text.
		Game.GetStageData ();
		Anime.transform.FindChild("sample").GetComponent<Text>().text = Game.stageName;
		
		yield return new WaitForSeconds(1.5f);
		
		Destroy(Anime);
	}



/**
@fn

@brief General: GetNowUnitWaku

@detail
	ユニットの表示
*/
	private int GetNowUnitWaku()
	{
		// 順次開放数計算用
		int[] opWakuAt = new int[]{3, 5, 7, 10, 14, 19, 24, 30,
			36, 43, 51, 61, 71, 81, 91, 101, 151, 
			201, 261, 331, 411, 501, 601, 751, 951, 1201, 1501, 1851, 2301, 2801};
		// Each threshold is the stage at which a slot unlocks; reaching index i means i+1 slots.
		// Example from 0 at stage 6: thresholds 3 and 5 are reached, so the result is 2, and
		// needStage becomes 7. From stage 2801 on, all 30 are reached, the loop ends without a
		// break and needStage keeps its previous value.
		int ret = NowUnitWakuM;

		// ret starts at NowUnitWakuM and only rises, so the result never drops below the current
		// count.
		for(int i = NowUnitWakuM; i < opWakuAt.Length ; i++)
		{
			if(nowStage < opWakuAt[i])
			{
				needStage = i >= opWakuAt.Length ? needStage : opWakuAt[i];
				break;
			}
			else
			{
				ret = i+1;
			}
		}

		return ret;
	}



/**
@fn

@brief General: DispSummonMark

@detail
*/
	public void DispSummonMark()
	{
		// Lights the hero menu badge when more slots are unlocked than NowUnitWaku; nothing here
		// hides it again.
		if(NowUnitWaku < NowUnitWakuM)
		{
			GameObject infoBar = GameObject.Find("MenuBarPanel").transform.FindChild("HeroMenuBtn/Info").gameObject;

			if(infoBar != null)
			{
				Usually.ObjSetActive(infoBar, true);
			}
		}
	}



/**
@fn

@brief Phase: CheckSubTuto

@detail
*/
	private void CheckSubTuto(string type)
	{
		// Each hint type has its own PlayerPrefs key, set as soon as the hint shows, so it appears
		// at most once while that key stays stored; an unknown type does nothing.
		if(NameDefines.VAL_CAN_LVUP.Equals(type))
		{
			// The level-up hint waits until money covers Unit.needMoney.
			if(!PlayerPrefs.HasKey(NameDefines.VAL_CAN_LVUP) && money >= Unit.needMoney)
			{
				GameObject MenuBar = GameObject.Find("MenuBarPanel").transform.FindChild("ValMenuBtn").gameObject;
				Usually.ObjSetActive(MenuBar, true);

				PlayerPrefs.SetInt(NameDefines.VAL_CAN_LVUP, 1);
				// タブに「new」マーク設置
				StartCoroutine(DispNewMark(0, new Vector2(160, -524), new Vector3(1,1,1), GameObject.Find("MenuCanvas").gameObject));
			}
		}
		else if(NameDefines.CAN_SUMMON.Equals(type))
		{
			if(NowUnitWaku != NowUnitWakuM &&!PlayerPrefs.HasKey(NameDefines.CAN_SUMMON) )
			{
				GameObject MenuBar = GameObject.Find("MenuBarPanel").transform.FindChild("HeroMenuBtn").gameObject;
				Usually.ObjSetActive(MenuBar, true);

				PlayerPrefs.SetInt(NameDefines.CAN_SUMMON, 1);
				// タブに「new」マーク設置
				StartCoroutine(DispNewMark(0, new Vector2(348, -524), new Vector3(1,1,1), GameObject.Find("MenuCanvas").gameObject));
			}
		}
		else if(NameDefines.SP_BOSS_APP.Equals(type))
		{
			// The world boss hint has no extra condition and also opens the info board for this
			// type.
			if(!PlayerPrefs.HasKey(NameDefines.SP_BOSS_APP))
			{
				PlayerPrefs.SetInt(NameDefines.SP_BOSS_APP, 1);
				// アイコンに「new」マーク設置
				StartCoroutine(DispNewMark(180, new Vector2(1035, -242), new Vector3(1,1,1), GameObject.Find("UICanvas").gameObject));
				// InfoBoardを起動させる。
				GameObject.Find("InfoCanvas").transform.FindChild("InfoMenu").GetComponent<InfoMenu>().DispStart(type);
			}
		}
		else if(NameDefines.CAN_GET_WEAPON.Equals(type))
		{
			if(godPeace >= 1 && !PlayerPrefs.HasKey(NameDefines.CAN_GET_WEAPON))
			{
				PlayerPrefs.SetInt(NameDefines.CAN_GET_WEAPON, 1);
				// タブに「new」マーク設置
				StartCoroutine(DispNewMark(0, new Vector2(535, -524), new Vector3(1,1,1), GameObject.Find("MenuCanvas").gameObject));
			}
		}
	}



/*
 * タブにNewのアイコンを表示する
 * num...フリップ方向
 * pos...位置
 * scale...大きさ
 * parent...親（どこに配置するか）
 * */
	public IEnumerator DispNewMark(int num, Vector2 pos, Vector3 scale, GameObject parent)
	{
		var newIcon = GetPrefabPass(null, "tutorial", "Effect/Fade");
		GameObject mark = Instantiate(newIcon);

		mark.name = "tutorial";
		mark.transform.SetParent(parent.transform, false);
		mark.transform.GetComponent<RectTransform>().anchoredPosition = pos;
		mark.transform.GetComponent<RectTransform>().localScale = scale;
		
		// num is a Z rotation in degrees, applied when it is not negative: CheckSubTuto passes 0
		// for the tab marks and 180 to flip the world boss mark. The mark is destroyed after three
		// seconds.
		if(num >= 0){
			mark.transform.Rotate(new Vector3(0,0,num) );
		}

		yield return new WaitForSeconds(3.0f);
		Destroy(mark);
	}



/**
@fn

@brief General: GetBgCnt

@detail
	Calcurate Background Count
*/
	private int GetBgCnt()
	{
		// Returns nowStage / 5 rounded up, at least 1: stages 1 to 5 give 1, 6 to 10 give 2, 11
		// gives 3, and zero or negative stages give 1.
		var bgCnt = 1;

		if(nowStage / 5 > 0)
		{
			bgCnt = nowStage / 5 ;
			if(nowStage % 5 > 0)
			{
				bgCnt ++;
			}
		}

		return bgCnt;
	}


// デバック用
	public void TestClear()
	{
		// Plays only the animation; no stage value changes.
		StartCoroutine(DoStageChange());
	}




	private IEnumerator ResetMemory()
	{
		// Resources.UnloadUnusedAssets runs asynchronously; this coroutine yields one frame and
		// does not wait for it to finish.
		Resources.UnloadUnusedAssets();
		yield return null;
	}
}
