/*
 * Reads master data from the JSON that HttpManager stored in PlayerPrefs, fills GameParam's tables
 * and sets the Boss object's name and image. It also saves and loads player progress in
 * PlayerPrefs under keys starting with SAVE_. BigInteger values are stored as invariant decimal
 * strings, and lists and records are stored as JSON. Scene components are found by GetObject and
 * cached; Cached finds them again when a reference is null or destroyed. Load methods keep the
 * current in-memory values when a key is missing or unreadable. In this file only SaveSummonUnitId
 * and SavePaymentItemData call PlayerPrefs.Save; the other saves only set values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using LitJson;

/// <summary>
/// セーブ・ロード管理 (DontDestroyOnLoad)
/// マスタデータはHttpManagerがPlayerPrefsに保存したJSONから読む。
/// </summary>
public class SaveManager : SingletonMonoBehaviour<SaveManager>
{
	// 読み込んだマスタデータとそのバージョン
	private JsonData master;
	/// <summary>
	/// The data version that master was parsed for; GetMaster compares it with the stored version
	/// to decide whether to parse again.
	/// </summary>
	private string masterVersion;
	// 現在ステージのボス (stageEnemiesのキー)
	private string stageBossKey;

	void Awake()
	{
		if (this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	#region マスタデータ
	// 保存されたマスタデータ (バージョンが変わったら読み直す)
	private JsonData GetMaster()
	{
		// Parses again only when the stored version changed; e.g. cached "4" and GetMasterData has
		// since stored "5" means the next call re-reads the JSON.
		string version = PlayerPrefs.GetString(HttpManager.DATA_VERSION_KEY, string.Empty);
		if (master == null || masterVersion != version)
		{
			master = JsonMapper.ToObject(PlayerPrefs.GetString(HttpManager.MASTER_DATA_KEY));
			masterVersion = version;
		}
		return master;
	}

	private GameParam GetGame()
	{
		// Throws when no PlayerParam object is in the scene, so the master loaders need the Main
		// scene loaded.
		return GameObject.Find("PlayerParam").GetComponent<GameParam>();
	}

	private static int[] ToIntArray(JsonData list)
	{
		int[] result = new int[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			// Each element goes through ToString and int.Parse, so JSON numbers and numeric
			// strings both work; anything else throws FormatException.
			result[i] = int.Parse(list[i].ToString());
		}
		return result;
	}

	private static string[] ToStringArray(JsonData list)
	{
		string[] result = new string[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			result[i] = list[i].ToString();
		}
		return result;
	}

	// ユニット: unitData [名前, タイプ, 説明], 進化ごとの画像, 進化スキルのアイコン, パッシブスキルID, 進化スキル [習得進化Lv, スキルID, 対象1, 対象2]
	public void LoadUnitMaster()
	{
		// Fresh dictionaries are made on each call so that a reload does not throw on duplicate
		// ids from Add.
		GameParam game = GetGame();
		game.unitData = new Dictionary<int, string[]>();
		game.unitImg = new Dictionary<int, int[]>();
		game.iconImg = new Dictionary<int, string[]>();
		game.unitPSkill = new Dictionary<int, int[]>();
		game.unitESkill = new Dictionary<int, int[][]>();

		JsonData units = GetMaster()["units"];
		foreach (string key in units.Keys)
		{
			JsonData unit = units[key];
			int id = int.Parse(key);

			// The array is indexed by the MasterData constants so that readers using
			// GameParam.unitData[id][UnitType] and similar find the right field.
			string[] data = new string[3];
			data[GameDefines.MasterData.UnitName] = unit["name"].ToString();
			data[GameDefines.MasterData.UnitType] = unit["type"].ToString();
			data[GameDefines.MasterData.UnitDes] = unit["des"].ToString();
			game.unitData.Add(id, data);

			game.unitImg.Add(id, ToIntArray(unit["img"]));
			game.iconImg.Add(id, ToStringArray(unit["icon"]));
			game.unitPSkill.Add(id, ToIntArray(unit["pskill"]));

			JsonData eSkill = unit["eskill"];
			// One int row per evolution skill, in the order [learn evolution Lv, skill id, target
			// 1, target 2] given by the ESkill constants.
			int[][] rows = new int[eSkill.Count][];
			for (int i = 0; i < eSkill.Count; i++)
			{
				rows[i] = ToIntArray(eSkill[i]);
			}
			game.unitESkill.Add(id, rows);
		}
	}

	// パッシブスキル [タイプ, 値]
	public void LoadPSkillMaster()
	{
		GameParam game = GetGame();
		game.pSkillData = new Dictionary<int, string[]>();

		JsonData pSkills = GetMaster()["pskills"];
		foreach (string key in pSkills.Keys)
		{
			string[] data = new string[2];
			// Each passive skill entry is read positionally: element 0 is the type and element 1
			// is the value.
			data[GameDefines.MasterData.PSkillType] = pSkills[key][0].ToString();
			data[GameDefines.MasterData.PSkillVal] = pSkills[key][1].ToString();
			game.pSkillData.Add(int.Parse(key), data);
		}
	}

	// 進化スキル [名前, 説明, タイプ, 初期値, 上昇値, 最大Lv]
	public void LoadESkillMaster()
	{
		GameParam game = GetGame();
		game.eSkillData = new Dictionary<int, string[]>();

		JsonData eSkills = GetMaster()["eskills"];
		foreach (string key in eSkills.Keys)
		{
			// Rows stay strings and are indexed by ESkillName through ESkillMaxLv.
			game.eSkillData.Add(int.Parse(key), ToStringArray(eSkills[key]));
		}
	}

	// ステージ (背景5ステージごと、最後まで行ったら最初から)
	public void LoadStageMaster(int bgCnt)
	{
		GameParam game = GetGame();
		JsonData stages = GetMaster()["stages"];
		// Stage numbers below 1 count as 1 and wrap around the list; e.g. with 3 stages, bgCnt 4
		// gives (4-1)%3 = 0, the first stage again. An empty stages list makes the modulo throw.
		JsonData stage = stages[(System.Math.Max(bgCnt, 1) - 1) % stages.Count];

		game.stageBgId = int.Parse(stage["bg"].ToString());
		game.stageName = stage["name"].ToString();
		game.waveBosses = ToStringArray(stage["wave"]);
		// Remembered for LoadStageBossData, which loads the stage first when this is still null.
		stageBossKey = stage["boss"].ToString();
	}

	// ウェーブの敵 (ステージの敵から1体)、精霊ボス・お宝ボス (ウェーブグループごと)
	public void LoadWaveBossData(int waveGroupId, bool isSpiritBoss, bool isMoneyBoss)
	{
		JsonData row;
		// A spirit boss takes priority when both flags are set.
		if (isSpiritBoss)
		{
			row = GetGroupRow(GetMaster()["spiritBoss"], waveGroupId);
		}
		else if (isMoneyBoss)
		{
			row = GetGroupRow(GetMaster()["moneyBoss"], waveGroupId);
		}
		else
		{
			GameParam game = GetGame();
			// Loads the current stage lazily; the stage's wave list must not be empty or the index
			// below fails.
			if (game.waveBosses == null || game.waveBosses.Length == 0)
			{
				LoadStageMaster(game.GetComponent<PlayerParam>().nowBgCnt);
			}
			// Random.Range with ints excludes the upper bound, so every entry of waveBosses can be
			// picked.
			string key = game.waveBosses[Random.Range(0, game.waveBosses.Length)];
			row = GetMaster()["waveEnemies"][key];
		}
		SetBoss(row);
	}

	// ステージボス
	public void LoadStageBossData()
	{
		if (stageBossKey == null)
		{
			LoadStageMaster(GetGame().GetComponent<PlayerParam>().nowBgCnt);
		}
		SetBoss(GetMaster()["stageEnemies"][stageBossKey]);
	}

	private static JsonData GetGroupRow(JsonData list, int waveGroupId)
	{
		// Clamps the group id into 1..count and converts it to a zero-based index; e.g. with 4
		// rows, id 0 picks row 0 and id 7 picks row 3.
		return list[System.Math.Min(System.Math.Max(waveGroupId, 1), list.Count) - 1];
	}

	// [名前, 画像ID]
	private void SetBoss(JsonData row)
	{
		// Each boss row is [name, image id]; needs a Boss object in the scene.
		Boss boss = GameObject.Find("Boss").GetComponent<Boss>();
		boss.bossName = row[0].ToString();
		boss.bossImgId = int.Parse(row[1].ToString());
	}
	#endregion

	#region ユーザーデータ
	// PlayerPrefsのキー (他のスクリプトのキーと重ならないよう SAVE_ で始める)
	private const string PF_SETTING_KEY		= "SAVE_PF_SETTING";	// int 負荷軽減 (0:通常 1:軽減)
	private const string MONEY_KEY			= "SAVE_MONEY";			// string 銀貨 (BigIntegerの10進)
	private const string SPILIT_KEY			= "SAVE_SPILIT";		// string 魂のかけら (BigIntegerの10進)
	private const string GOD_PEACE_KEY		= "SAVE_GOD_PEACE";		// string 神器のかけら (BigIntegerの10進)
	private const string STAGE_KEY			= "SAVE_STAGE";			// int ステージ
	private const string WAVE_KEY			= "SAVE_WAVE";			// int ウェーブ
	private const string SP_BOSS_CNT_KEY	= "SAVE_SP_BOSS_CNT";	// int 魂ボスの残り
	private const string SUMMON_UNITS_KEY	= "SAVE_SUMMON_UNITS";	// string 召喚したなかまのID [id, ...]
	private const string BUY_UNITS_KEY		= "SAVE_BUY_UNITS";		// string 金貨で買ったなかまのID [id, ...]
	private const string VAL_LV_KEY			= "SAVE_VAL_LV";		// int ヴァルキリーのLv
	private const string VAL_SKILL_LV_KEY	= "SAVE_VAL_SKILL_LV";	// string スキルLv [lv × 5]
	/// <summary>
	/// The skill number 0 to 4 is appended, e.g. SAVE_SKILL_TIME_2 for the third button.
	/// </summary>
	private const string SKILL_TIME_KEY		= "SAVE_SKILL_TIME_";	// int +スキル番号(0～4): 最後に使った時刻 (AWAKE_TIME + 起動からの秒)
	private const string ARTIFACT_KEY		= "SAVE_ARTIFACTS";		// string 装備 {"id": Lv, ...} (手に入れた順)
	private const string MISSION_KEY		= "SAVE_MISSION";		// string ミッションの値と到達ランク
	/// <summary>
	/// The unit id is appended, giving one JSON record per companion.
	/// </summary>
	private const string AIN_PARAM_KEY		= "SAVE_AIN_";			// string +ユニットID: なかま
	private const string PAYMENT_ITEM_KEY	= "SAVE_PAYMENT_ITEM_";	// int +アイテム番号(3,4): 所持数
	private const string SUSPEND_MONEY_KEY	= "SAVE_SUSPEND_MONEY";	// string 放置報酬 (BigIntegerの10進)
	private const string PLAY_TIME_KEY		= "SAVE_PLAY_TIME";		// int 総プレイ秒数
	/// <summary>
	/// When this key is absent, LoadEvoPlayTime returns -1 and SaveEvoPlayTime adds nothing.
	/// </summary>
	private const string EVO_PLAY_TIME_KEY	= "SAVE_EVO_PLAY_TIME";	// int 最後の転生からのプレイ秒数 (無い=転生前)

	// スキルの数 (SkillBtn1～5)
	private const int SKILL_NUM = 5;

	// シーン "Main" のオブジェクト (GetObjectで取得。Startの順番で先に呼ばれた時やシーンが変わった時は取り直す)
	private PlayerParam		Player;
	private Unit			Unit;
	private Skills			Skills;
	private MissionStatus	Mission;
	private AinParam		AinParam;
	private GameObject		Heros;
	private SkillBtn1		SkillBtn1;
	private SkillBtn2		SkillBtn2;
	private SkillBtn3		SkillBtn3;
	private SkillBtn4		SkillBtn4;
	private SkillBtn5		SkillBtn5;

	// よく使うオブジェクトを取得 (UsuallyFind.Startの最後に呼ばれる)
	public void GetObject()
	{
		// Each group is refreshed only when its parent object is found; otherwise the old
		// reference is kept, which for a destroyed object then compares equal to null.
		GameObject playerObj = GameObject.Find("PlayerParam");
		if (playerObj != null)
		{
			Player		= playerObj.GetComponent<PlayerParam>();
			Mission		= playerObj.GetComponent<MissionStatus>();
			AinParam	= playerObj.GetComponent<AinParam>();
		}

		GameObject unitCanvas = GameObject.Find("UnitCanvas");
		if (unitCanvas != null && unitCanvas.transform.FindChild("valkiry") != null)
		{
			Unit = unitCanvas.transform.FindChild("valkiry").GetComponent<Unit>();
		}

		Heros = GameObject.Find("Heros");

		GameObject uiCanvas = GameObject.Find("UICanvas");
		Transform skillBtns = (uiCanvas != null) ? uiCanvas.transform.FindChild("SkillBtns") : null;
		if (skillBtns != null)
		{
			Skills		= skillBtns.GetComponent<Skills>();
			SkillBtn1	= FindComponent<SkillBtn1>(skillBtns, "SkillBtn1");
			SkillBtn2	= FindComponent<SkillBtn2>(skillBtns, "SkillBtn2");
			SkillBtn3	= FindComponent<SkillBtn3>(skillBtns, "SkillBtn3");
			SkillBtn4	= FindComponent<SkillBtn4>(skillBtns, "SkillBtn4");
			SkillBtn5	= FindComponent<SkillBtn5>(skillBtns, "SkillBtn5");
		}
	}

	private static T FindComponent<T>(Transform parent, string path) where T : Component
	{
		Transform child = parent.FindChild(path);
		return (child != null) ? child.GetComponent<T>() : null;
	}

	// 未取得(またはシーンが読み直された)なら取り直して返す
	private T Cached<T>(ref T found) where T : Object
	{
		// Because T is a UnityEngine.Object, the null check also catches destroyed objects from a
		// previous scene. GetObject refreshes every cached field at once, and the result can still
		// be null, so callers check it.
		if (found == null) { GetObject(); }
		return found;
	}

	//-----------------------------------------------------------------
	// 設定
	//-----------------------------------------------------------------

	// 設定が無ければデフォルトを書き込む
	public void SaveDefSetting()
	{
		// Writes the default only once, so a saved choice is never reset here.
		if (!PlayerPrefs.HasKey(PF_SETTING_KEY))
		{
			PlayerPrefs.SetInt(PF_SETTING_KEY, 0);
		}
	}

	// 負荷軽減の設定 (1:軽減する)
	public int LoadPfSetting()
	{
		return PlayerPrefs.GetInt(PF_SETTING_KEY, 0);
	}

	//-----------------------------------------------------------------
	// 所持金、魂、神器、ステージ、ウェーブ
	//-----------------------------------------------------------------

	// 無い値はPlayerParamが入れたデフォルトのまま
	public void LoadUserData()
	{
		PlayerParam player = Cached(ref Player);
		if (player == null)
		{
			return;
		}

		// Missing or unparsable values keep the defaults already in PlayerParam. Stage is clamped
		// to at least 1, and wave and spirit-boss count to at least 0; e.g. a stored stage 0 loads
		// as 1.
		player.money		= LoadBigInteger(MONEY_KEY, player.money);
		player.spilit		= LoadBigInteger(SPILIT_KEY, player.spilit);
		player.godPeace		= LoadBigInteger(GOD_PEACE_KEY, player.godPeace);
		player.nowStage		= System.Math.Max(PlayerPrefs.GetInt(STAGE_KEY, player.nowStage), 1);
		player.nowWave		= System.Math.Max(PlayerPrefs.GetInt(WAVE_KEY, player.nowWave), 0);
		player.spBossCnt	= System.Math.Max(PlayerPrefs.GetInt(SP_BOSS_CNT_KEY, player.spBossCnt), 0);
	}

	public void SaveUserData()
	{
		PlayerParam player = Cached(ref Player);
		if (player == null)
		{
			return;
		}

		SaveBigInteger(MONEY_KEY, player.money);
		SaveBigInteger(SPILIT_KEY, player.spilit);
		SaveBigInteger(GOD_PEACE_KEY, player.godPeace);
		PlayerPrefs.SetInt(STAGE_KEY, player.nowStage);
		PlayerPrefs.SetInt(WAVE_KEY, player.nowWave);
		PlayerPrefs.SetInt(SP_BOSS_CNT_KEY, player.spBossCnt);
	}

	//-----------------------------------------------------------------
	// 召喚したなかま
	//-----------------------------------------------------------------

	public void LoadSummonUnitIdData()
	{
		PlayerParam player = Cached(ref Player);
		if (player == null)
		{
			return;
		}

		// Each call builds new lists; a missing or broken key gives an empty list rather than
		// keeping the old one.
		player.summonUnits		= LoadIntList(SUMMON_UNITS_KEY);
		player.buySummonUnits	= LoadIntList(BUY_UNITS_KEY);
	}

	// 金貨で買ったなかまもいるのですぐ書き出す
	public void SaveSummonUnitId()
	{
		PlayerParam player = Cached(ref Player);
		if (player == null)
		{
			return;
		}

		// Flushed at once because these lists include units bought with server gold.
		PlayerPrefs.SetString(SUMMON_UNITS_KEY, ToJsonArray(player.summonUnits).ToJson());
		PlayerPrefs.SetString(BUY_UNITS_KEY, ToJsonArray(player.buySummonUnits).ToJson());
		PlayerPrefs.Save();
	}

	//-----------------------------------------------------------------
	// ヴァルキリー
	//-----------------------------------------------------------------

	// Lv (無ければUnit.Startが入れた1のまま)
	public void LoadValData()
	{
		Unit unit = Cached(ref Unit);
		if (unit == null)
		{
			return;
		}

		// The Lv is clamped to at least 1, so a stored 0 or negative value loads as 1.
		unit.lv = System.Math.Max(PlayerPrefs.GetInt(VAL_LV_KEY, unit.lv), 1);
	}

	public void SaveValData()
	{
		Unit unit = Cached(ref Unit);
		if (unit == null)
		{
			return;
		}

		PlayerPrefs.SetInt(VAL_LV_KEY, unit.lv);
	}

	// スキルLv
	public void LoadValSkillData()
	{
		Skills skills = Cached(ref Skills);
		JsonData list = LoadJson(VAL_SKILL_LV_KEY);
		if (skills == null || list == null || !list.IsArray)
		{
			return;
		}

		// Works on a copy sized like the current array: saved entries overwrite from the start and
		// extras are dropped. E.g. nowLv of length 5 and saved [3,2] keeps the last three current
		// values.
		int[] nowLv = (int[])skills.nowLv.Clone();
		for (int i = 0; i < nowLv.Length && i < list.Count; i++)
		{
			nowLv[i] = ToInt(list[i]);
		}
		skills.nowLv = nowLv;
	}

	public void SaveValSkillData()
	{
		Skills skills = Cached(ref Skills);
		if (skills == null)
		{
			return;
		}

		PlayerPrefs.SetString(VAL_SKILL_LV_KEY, ToJsonArray(skills.nowLv).ToJson());
	}

	//-----------------------------------------------------------------
	// スキルのクールタイム
	//-----------------------------------------------------------------

	// 最後に使った時刻 (使ったことが無ければ0 = すぐ使える)
	public int LoadSkillTimeData(int skillNum)
	{
		// Returns 0 for a skill never used or reset by SkillReset.
		return PlayerPrefs.GetInt(SKILL_TIME_KEY + skillNum, 0);
	}

	public void SaveSkillTimeData(int skillNum, int execTime)
	{
		PlayerPrefs.SetInt(SKILL_TIME_KEY + skillNum, execTime);
	}

	// 全スキルを再使用可能にする (ショップのスキルリセット、転生)
	public void SkillReset()
	{
		// 使った時刻を消す → 次の起動・シーン読み込みでクールタイム無し
		for (int i = 0; i < SKILL_NUM; i++)
		{
			// Deleting the keys makes LoadSkillTimeData return 0 for all five skills.
			PlayerPrefs.DeleteKey(SKILL_TIME_KEY + i);
		}

		// 表示中のボタンも残り時間0に (カウントダウンは次の1秒で止まり、ボタンが押せるようになる)
		if (Cached(ref SkillBtn1) != null) { SkillBtn1.timeLeft = 0; }
		if (SkillBtn2 != null) { SkillBtn2.timeLeft = 0; }
		if (SkillBtn3 != null) { SkillBtn3.timeLeft = 0; }
		if (SkillBtn4 != null) { SkillBtn4.timeLeft = 0; }
		if (SkillBtn5 != null) { SkillBtn5.timeLeft = 0; }
	}

	//-----------------------------------------------------------------
	// 装備 (神器)
	//-----------------------------------------------------------------

	public void LoadArtifactData()
	{
		PlayerParam player = Cached(ref Player);
		if (player == null)
		{
			return;
		}

		// A missing or broken key gives an empty collection, replacing the old one rather than
		// keeping it.
		Dictionary<int, int> artifactLists = new Dictionary<int, int>();
		JsonData data = LoadJson(ARTIFACT_KEY);
		if (data != null && data.IsObject)
		{
			// 手に入れた順 (装備一覧の並び)
			foreach (string key in data.Keys)
			{
				// JSON object keys are strings, so ids are parsed back to int here and turned into
				// strings again in SaveArtifactData.
				artifactLists[int.Parse(key)] = ToInt(data[key]);
			}
		}
		player.artifactLists = artifactLists;
	}

	public void SaveArtifactData()
	{
		PlayerParam player = Cached(ref Player);
		if (player == null)
		{
			return;
		}

		JsonData data = new JsonData();
		data.SetJsonType(JsonType.Object);
		foreach (KeyValuePair<int, int> pair in player.artifactLists)
		{
			data[pair.Key.ToString()] = pair.Value;
		}
		PlayerPrefs.SetString(ARTIFACT_KEY, data.ToJson());
	}

	// デバッグ: 装備を全部消す (次のシーン読み込みから。表示中のノードが読むのでメモリ上はそのまま)
	public void DeleteEquip()
	{
		// Only the stored key is removed; PlayerParam.artifactLists in memory is left as it is.
		PlayerPrefs.DeleteKey(ARTIFACT_KEY);
	}

	//-----------------------------------------------------------------
	// ミッション
	//-----------------------------------------------------------------

	// 無い値はMissionStatusが入れた初期値のまま
	public void LoadMissionData()
	{
		MissionStatus mission = Cached(ref Mission);
		JsonData data = LoadJson(MISSION_KEY);
		// Does nothing when the record is missing, so every counter keeps MissionStatus's initial
		// value.
		if (mission == null || data == null || !data.IsObject)
		{
			return;
		}

		// BigInteger counters are saved as decimal strings and read back with TryParse; an
		// unparsable value keeps the current one.
		mission.getMoney				= GetBigInteger(data, "getMoney", mission.getMoney);
		mission.reachStage				= GetInt(data, "reachStage", mission.reachStage);
		mission.reachMaxDamage			= GetBigInteger(data, "reachMaxDamage", mission.reachMaxDamage);
		mission.reachValLv				= GetInt(data, "reachValLv", mission.reachValLv);
		mission.tapNum					= GetInt(data, "tapNum", mission.tapNum);
		mission.reinNum					= GetInt(data, "reinNum", mission.reinNum);
		mission.getArt					= GetInt(data, "getArt", mission.getArt);
		mission.evoNum					= GetInt(data, "evoNum", mission.evoNum);
		mission.evoUnitNum				= GetInt(data, "evoUnitNum", mission.evoUnitNum);
		mission.getSpilit				= GetInt(data, "getSpilit", mission.getSpilit);
		mission.getGodPeace				= GetInt(data, "getGodPeace", mission.getGodPeace);
		mission.getBonus				= GetInt(data, "getBonus", mission.getBonus);
		mission.reachCriNum				= GetInt(data, "reachCriNum", mission.reachCriNum);
		mission.reachKillNum			= GetInt(data, "reachKillNum", mission.reachKillNum);
		mission.reachKillBossNum		= GetInt(data, "reachKillBossNum", mission.reachKillBossNum);
		mission.reachKillMoneyBossNum	= GetInt(data, "reachKillMoneyBossNum", mission.reachKillMoneyBossNum);
		// The JSON key reachKillSplitNum is used on both the load and save side, so changing it on
		// only one side loses the stored count.
		mission.reachKillSpiritNum		= GetInt(data, "reachKillSplitNum", mission.reachKillSpiritNum);
		mission.reachUseSkill			= GetInt(data, "reachUseSkill", mission.reachUseSkill);

		// ミッションごとの到達ランク
		if (mission.missionReach != null && HasValue(data, "missionReach") && data["missionReach"].IsArray)
		{
			// Only as many ranks as both arrays hold are copied; extra saved entries are ignored
			// and the remaining entries are kept.
			JsonData reach = data["missionReach"];
			for (int i = 0; i < mission.missionReach.Length && i < reach.Count; i++)
			{
				mission.missionReach[i] = ToInt(reach[i]);
			}
		}
	}

	public void SaveMissionData()
	{
		MissionStatus mission = Cached(ref Mission);
		if (mission == null)
		{
			return;
		}

		JsonData data = new JsonData();
		data["getMoney"]				= mission.getMoney.ToString(CultureInfo.InvariantCulture);
		data["reachStage"]				= mission.reachStage;
		data["reachMaxDamage"]			= mission.reachMaxDamage.ToString(CultureInfo.InvariantCulture);
		data["reachValLv"]				= mission.reachValLv;
		data["tapNum"]					= mission.tapNum;
		data["reinNum"]					= mission.reinNum;
		data["getArt"]					= mission.getArt;
		data["evoNum"]					= mission.evoNum;
		data["evoUnitNum"]				= mission.evoUnitNum;
		data["getSpilit"]				= mission.getSpilit;
		data["getGodPeace"]				= mission.getGodPeace;
		data["getBonus"]				= mission.getBonus;
		data["reachCriNum"]				= mission.reachCriNum;
		data["reachKillNum"]			= mission.reachKillNum;
		data["reachKillBossNum"]		= mission.reachKillBossNum;
		data["reachKillMoneyBossNum"]	= mission.reachKillMoneyBossNum;
		data["reachKillSplitNum"]		= mission.reachKillSpiritNum;
		data["reachUseSkill"]			= mission.reachUseSkill;
		// A null rank array is saved as an empty JSON array, which the loader reads as no ranks.
		data["missionReach"]			= ToJsonArray(mission.missionReach ?? new int[0]);
		PlayerPrefs.SetString(MISSION_KEY, data.ToJson());
	}

	//-----------------------------------------------------------------
	// なかま (ユニットIDごと)
	// {"lv", "evolv", "waitTime", "unitName", "type",
	//  "pSkillList": [[習得Lv, タイプ, 値, 習得済み] × 5],
	//  "eSkillList": [[習得進化Lv, スキルID, スキルLv, 反映済みの値] × 5],
	//  "eSkillListDetail": [[名前, 説明, タイプ, 初期値, 上昇値, 最大Lv, 対象1, 対象2] × 5]}
	//-----------------------------------------------------------------

	public bool ExistsAinParam(string unitId)
	{
		return PlayerPrefs.HasKey(AIN_PARAM_KEY + unitId);
	}

	// AinParam (PlayerParamにあるもの) に入れる。Character.SetBaseParamがそこから写す
	public void LoadAinParamData(string unitId)
	{
		AinParam ain = Cached(ref AinParam);
		JsonData data = LoadJson(AIN_PARAM_KEY + unitId);
		if (ain == null || data == null || !data.IsObject)
		{
			return;
		}

		// Defaults apply per missing field: Lv 1, evolution 0, wait time 3 seconds, empty name,
		// type 0; Lv and evolution are clamped to be non-negative and Lv to at least 1.
		ain.lv			= System.Math.Max(GetInt(data, "lv", 1), 1);
		ain.evolv		= System.Math.Max(GetInt(data, "evolv", 0), 0);
		ain.waitTime	= GetFloat(data, "waitTime", 3f);
		ain.unitName	= HasValue(data, "unitName") ? data["unitName"].ToString() : string.Empty;
		ain.type		= GetInt(data, "type", 0);
		// 行は毎回新しく作る (Characterは外側の配列だけ複製するので、なかま同士で行を共有しない)
		ain.pSkillList			= ToIntRows(data, "pSkillList", RowCount(ain.pSkillList));
		// The current row count is the minimum size, so the table keeps its shape; e.g. 6 current
		// rows and 5 saved rows gives 6 rows with the last null.
		ain.eSkillList			= ToIntRows(data, "eSkillList", RowCount(ain.eSkillList));
		ain.eSkillListDetail	= ToStringRows(data, "eSkillListDetail", RowCount(ain.eSkillListDetail));
	}

	// Herosの下の、名前がunitIdのCharacterを保存する
	public void SaveAinParamData(string unitId)
	{
		// The companion is found by its object name under Heros; when it is missing, nothing is
		// written.
		GameObject heros = Cached(ref Heros);
		Transform child = (heros != null) ? heros.transform.FindChild(unitId) : null;
		Character cha = (child != null) ? child.GetComponent<Character>() : null;
		if (cha == null)
		{
			return;
		}

		JsonData data = new JsonData();
		data["lv"]					= cha.lv;
		data["evolv"]				= cha.evolv;
		// The value is cast to double because LitJson's JsonData has no float conversion; GetFloat
		// casts it back on load.
		data["waitTime"]			= (double)cha.waitTime;
		data["unitName"]			= cha.unitName ?? string.Empty;
		data["type"]				= cha.type;
		// Rows are written up to the first null row, so trailing null rows in a table are not
		// stored.
		data["pSkillList"]			= ToJsonRows(cha.pSkillLists);
		data["eSkillList"]			= ToJsonRows(cha.eSkillList);
		data["eSkillListDetail"]	= ToJsonRows(cha.eSkillListDetail);
		PlayerPrefs.SetString(AIN_PARAM_KEY + unitId, data.ToJson());
	}

	// 進化Lv (保存が無ければ0)
	public int LoadUnitData(string unitId)
	{
		JsonData data = LoadJson(AIN_PARAM_KEY + unitId);
		if (data == null || !data.IsObject)
		{
			return 0;
		}
		// A missing record or a missing field gives evolution Lv 0; negative values are clamped to
		// 0.
		return System.Math.Max(GetInt(data, "evolv", 0), 0);
	}

	// 進化スキル [習得進化Lv, スキルID, スキルLv, 反映済みの値] (保存が無ければnull。ExistsAinParamで確かめてから呼ぶ)
	public int[][] LoadUnitESkillData(string unitId)
	{
		JsonData data = LoadJson(AIN_PARAM_KEY + unitId);
		if (data == null || !data.IsObject)
		{
			return null;
		}
		// Size 0 means exactly the saved rows; a record without eSkillList gives an empty array,
		// and null comes back only when the whole record is missing.
		return ToIntRows(data, "eSkillList", 0);
	}

	//-----------------------------------------------------------------
	// 課金アイテム (神器の証、魂の証)
	//-----------------------------------------------------------------

	public int LoadPaymentItemData(int itemId)
	{
		return PlayerPrefs.GetInt(PAYMENT_ITEM_KEY + itemId, 0);
	}

	// 金貨で買ったものなのですぐ書き出す
	public void SavePaymentItemData(int kakeraTesNum, int spilitTesNum)
	{
		// Both counts are written and flushed at once because they are bought with server gold.
		PlayerPrefs.SetInt(PAYMENT_ITEM_KEY + NameDefines.PITEM_KAKERA_TES, kakeraTesNum);
		PlayerPrefs.SetInt(PAYMENT_ITEM_KEY + NameDefines.PITEM_SPILIT_TES, spilitTesNum);
		PlayerPrefs.Save();
	}

	//-----------------------------------------------------------------
	// 放置報酬 (受け取り待ちかどうかはSUSPEND_TIME_VALで見る)
	//-----------------------------------------------------------------

	public BigInteger LoadSuspendMoneydata()
	{
		// Zero when nothing is stored or the value does not parse.
		return LoadBigInteger(SUSPEND_MONEY_KEY, BigInteger.Zero);
	}

	public void SaveSuspendMoney(BigInteger money)
	{
		SaveBigInteger(SUSPEND_MONEY_KEY, money);
	}

	//-----------------------------------------------------------------
	// プレイ時間 (秒。呼ぶ側は前回保存してからの秒数を渡す)
	//-----------------------------------------------------------------

	// 総プレイ時間に足す
	public void SavePlayTime(int playTime)
	{
		// Adds through AddTime, so non-positive seconds are ignored and the total is capped at
		// int.MaxValue.
		PlayerPrefs.SetInt(PLAY_TIME_KEY, AddTime(PlayerPrefs.GetInt(PLAY_TIME_KEY, 0), playTime));
	}

	// 最後の転生からのプレイ時間 (-1: まだ転生していないので数えていない)
	public int LoadEvoPlayTime()
	{
		return PlayerPrefs.GetInt(EVO_PLAY_TIME_KEY, -1);
	}

	// 数えている時だけ足す
	public void SaveEvoPlayTime(int playTime)
	{
		int evoPlayTime = LoadEvoPlayTime();
		// -1 means counting has not started; only InitEvoPlayTime starts it.
		if (evoPlayTime < 0)
		{
			return;
		}
		PlayerPrefs.SetInt(EVO_PLAY_TIME_KEY, AddTime(evoPlayTime, playTime));
	}

	// 転生した: 0から数え直す
	public void InitEvoPlayTime()
	{
		PlayerPrefs.SetInt(EVO_PLAY_TIME_KEY, 0);
	}

	private static int AddTime(int total, int playTime)
	{
		// Zero or negative deltas change nothing.
		if (playTime <= 0)
		{
			return total;
		}
		// The sum is taken in long and capped; e.g. 2147483000 plus 1000 stores 2147483647 instead
		// of wrapping negative.
		return (int)System.Math.Min((long)total + playTime, int.MaxValue);
	}

	//-----------------------------------------------------------------
	// PlayerPrefsとJSONの読み書き
	//-----------------------------------------------------------------

	// 無い、または読めない時はnull
	private static JsonData LoadJson(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}
		// Only LitJson parse errors are turned into null; other exceptions still propagate.
		try
		{
			return JsonMapper.ToObject(PlayerPrefs.GetString(key));
		}
		catch (JsonException)
		{
			Debug.Log("SaveManager: broken data " + key);
			return null;
		}
	}

	private static BigInteger LoadBigInteger(string key, BigInteger defValue)
	{
		BigInteger value;
		// NumberStyles.Integer allows a leading sign and surrounding spaces but no decimals; e.g.
		// "-5" parses, while "1.5" falls back to the default.
		if (PlayerPrefs.HasKey(key) &&
			BigInteger.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defValue;
	}

	private static void SaveBigInteger(string key, BigInteger value)
	{
		PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	private static List<int> LoadIntList(string key)
	{
		List<int> list = new List<int>();
		JsonData data = LoadJson(key);
		if (data != null && data.IsArray)
		{
			for (int i = 0; i < data.Count; i++)
			{
				list.Add(ToInt(data[i]));
			}
		}
		return list;
	}

	private static bool HasValue(JsonData data, string name)
	{
		return data.ContainsKey(name) && data[name] != null;
	}

	private static int ToInt(JsonData value)
	{
		// JSON ints are read directly. Other values go through their text, so numeric strings
		// work, but a double such as 3.5 throws FormatException.
		if (value.IsInt)
		{
			return (int)value;
		}
		return int.Parse(value.ToString(), CultureInfo.InvariantCulture);
	}

	private static int GetInt(JsonData data, string name, int defValue)
	{
		return HasValue(data, name) ? ToInt(data[name]) : defValue;
	}

	private static float GetFloat(JsonData data, string name, float defValue)
	{
		if (!HasValue(data, name))
		{
			return defValue;
		}
		JsonData value = data[name];
		// Accepts a double, an int or a numeric string; the double branch matches what
		// SaveAinParamData writes.
		if (value.IsDouble)
		{
			return (float)(double)value;
		}
		if (value.IsInt)
		{
			return (int)value;
		}
		return float.Parse(value.ToString(), CultureInfo.InvariantCulture);
	}

	private static BigInteger GetBigInteger(JsonData data, string name, BigInteger defValue)
	{
		BigInteger value;
		if (HasValue(data, name) &&
			BigInteger.TryParse(data[name].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			return value;
		}
		return defValue;
	}

	private static JsonData ToJsonArray(IEnumerable<int> values)
	{
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		// A null input gives an empty JSON array rather than null.
		if (values != null)
		{
			foreach (int value in values)
			{
				list.Add(value);
			}
		}
		return list;
	}

	// 先頭から続く行だけ (AinParamの表は6行目がnull)
	private static JsonData ToJsonRows(int[][] rows)
	{
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		// Stops at the first null row; e.g. rows [a, b, null, d] save only a and b.
		for (int i = 0; rows != null && i < rows.Length && rows[i] != null; i++)
		{
			list.Add(ToJsonArray(rows[i]));
		}
		return list;
	}

	private static JsonData ToJsonRows(string[][] rows)
	{
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		for (int i = 0; rows != null && i < rows.Length && rows[i] != null; i++)
		{
			JsonData row = new JsonData();
			row.SetJsonType(JsonType.Array);
			foreach (string value in rows[i])
			{
				// Null strings are saved as empty strings so every row element stays a JSON
				// string.
				row.Add(value ?? string.Empty);
			}
			list.Add(row);
		}
		return list;
	}

	private static int RowCount(System.Array rows)
	{
		return (rows != null) ? rows.Length : 0;
	}

	// size行以上の配列 (足りない行はnull)
	private static int[][] ToIntRows(JsonData data, string name, int size)
	{
		// A missing or non-array field gives size rows that are all null; otherwise the length is
		// the larger of size and the saved count.
		JsonData list = HasValue(data, name) && data[name].IsArray ? data[name] : null;
		int count = (list != null) ? list.Count : 0;
		int[][] rows = new int[System.Math.Max(size, count)][];
		for (int i = 0; i < count; i++)
		{
			rows[i] = ToIntArray(list[i]);
		}
		return rows;
	}

	/// <summary>
	/// Follows the same sizing rule as ToIntRows, with string rows.
	/// </summary>
	private static string[][] ToStringRows(JsonData data, string name, int size)
	{
		JsonData list = HasValue(data, name) && data[name].IsArray ? data[name] : null;
		int count = (list != null) ? list.Count : 0;
		string[][] rows = new string[System.Math.Max(size, count)][];
		for (int i = 0; i < count; i++)
		{
			rows[i] = ToStringArray(list[i]);
		}
		return rows;
	}
	#endregion
}
