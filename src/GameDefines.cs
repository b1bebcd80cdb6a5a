/// <summary>
/// ゲーム全体の定数.
/// </summary>
namespace GameDefines
{
	/// <summary>
	/// 共通の定数.
	/// </summary>
	public static class Define
	{
		/// <summary> 主人公(ヴァルキリー)の最大Lv. レベルのミッションの最後が5000. </summary>
		public const int VALMAXLV = 5000;
		/// <summary> ストアのURL(強制アップデート時に開く). </summary>
		public const string STORE_URL_ANDROID = "market://details?id=jp.example.idletaprpg";
	}

	/// <summary>
	/// マスターデータの行の添字.
	/// </summary>
	public static class MasterData
	{
		// ユニットマスター (GameParam.unitData[id])
		public const int UnitName = 0;
		public const int UnitType = 1;
		public const int UnitDes = 2;

		// パッシブスキルマスター (GameParam.pSkillData[key])
		public const int PSkillType = 0;
		public const int PSkillVal = 1;

		// なかまのパッシブスキル {習得Lv, タイプ, 値, 習得済み}
		public const int PSkillAfLv = 0;
		public const int PSkillAfType = 1;
		public const int PSkillAfVal = 2;
		public const int PSkillAfLearn = 3;

		// ユニット毎の進化スキル {習得進化Lv, スキルID, 対象1, 対象2}
		// なかまの進化スキル {習得進化Lv, スキルID, スキルLv, 反映済みの値}
		public const int ESkillLearnLv = 0;
		public const int ESkillId = 1;
		public const int ESkillTarget1 = 2;
		public const int ESkillTarget2 = 3;
		public const int ESkillLv = 2;
		public const int ESkillAfLv = 2;
		public const int ESkillAfVal = 3;

		// 進化スキルマスター (GameParam.eSkillData[skillId])
		public const int ESkillName = 0;
		public const int ESkillDes = 1;
		public const int ESkillType = 2;
		public const int ESkillDefParam = 3;
		public const int ESkillUpVal = 4;
		public const int ESkillMaxLv = 5;

		// なかまの進化スキル詳細 {名前, 説明, タイプ, 初期値, 上昇値, 最大Lv, 対象1, 対象2}
		public const int ESkillDDes = 1;
		public const int ESkillDType = 2;
		public const int ESkillDDefParam = 3;
		public const int ESkillDUpVal = 4;
		public const int ESkillDMaxLv = 5;
		public const int ESkillDTarget1 = 6;
		public const int ESkillDTarget2 = 7;
	}

	/// <summary>
	/// ミッションの種類 (MissionStatus.missionList の行).
	/// </summary>
	public static class MissionDefine
	{
		public const int MissionMoney = 0;		// 銀貨
		public const int MissionStage = 1;		// ステージ
		public const int MissionDamage = 2;		// ダメージ
		public const int MissionLv = 3;			// レベル
		public const int MissionTap = 4;		// タップ
		public const int MissionRein = 5;		// 転世
		public const int MissionArt = 6;		// 装備
		public const int MissionEvo = 7;		// 進化
		public const int MissionEvoUnit = 8;	// 進化ユニット
		public const int MissionSpilit = 9;		// 魂獲得
		public const int MissionGodPeace = 10;	// 神器獲得
		public const int MissionBonus = 11;		// ボーナス
		public const int MissionCri = 12;		// クリティカル
		public const int MissionKill = 13;		// 討伐
		public const int MissionKillBoss = 14;	// 討伐ボス
		public const int MissionKillMoney = 15;	// 討伐キングジェム
		public const int MissionKillSpilit = 16;	// 討伐魂ボス
		public const int MissionSkill = 17;		// スキル使用
	}

	/// <summary>
	/// シェアの種類.
	/// </summary>
	public static class SnsShareType
	{
		public const int SNS_TYPE_MAIN = 0;		// メイン画面(スクショ付き)
		public const int SNS_TYPE_REBORN = 1;	// 転生
		public const int SNS_TYPE_REBORN_F = 2;	// 初めての転生
	}

	/// <summary>
	/// 進化スキルのタイプ (マスターの ESkillType).
	/// </summary>
	public enum EvoSkillType
	{
		ATK_UP_SELF = 1,				// 自分の攻撃力UP
		ATK_UP_TO_certain = 2,			// 指定なかまの攻撃力UP
		ATK_UP_TO_TWO_RESULT = 3,		// 2体のなかまの攻撃力UP
		ATK_UP_TO_TYPE = 4,				// タイプの攻撃力UP
		ATK_UP_SELF_ALWAYS_DMG = 5,		// (自分に入る)全なかまの攻撃力UP
		ATK_UP_IN_CHARA = 8,			// 指定なかまがいると攻撃力UP
		ATK_UP_SELF_CRI = 9,			// 自分のLvのX%分UP
		ATK_UP_SELF_TAPDMG = 10,		// ヴァルキリーのLvのX%分UP
		SCHATZ_COST_DOWN = 13,			// 自分の銀貨コストDOWN
		SUMMON_COST_DOWN = 14,			// タイプの銀貨コストDOWN
		STONE_COST_DOWN = 15,			// 全なかまの銀貨コストDOWN
		DIRECT_MAX_HP = 18,				// 必殺技: 敵最大HPの%
		DIRECT_EMPATHY = 19,			// 必殺技: レイオブザラストの%
		DIRECT_SUMMON = 20,				// 必殺技: なかま攻撃力の%
		DIRECT_ATK = 21,				// 必殺技: 自身の攻撃力の%
		DIRECT_TAP = 22,				// 必殺技: タップダメージの%
		DIRECT_CRI = 23,				// 必殺技: クリティカルダメージの%
		INSTANT_KILL = 24,				// 必殺技: 雑魚を即死
	}

	/// <summary>
	/// なかまの必殺技 (進化スキルのタイプ 18～24).
	/// </summary>
	public enum SkillType
	{
		SpBossHp = 18,				// 敵最大HPの%
		SpBlowRayDamage = 19,		// レイオブザラストの%
		SpTotalDps = 20,			// なかま攻撃力(DPS)の%
		SpUintAtk = 21,				// 自身の攻撃力の%
		SpBossAtkRate = 22,			// タップダメージの%
		SpBossBaseAtk = 23,			// クリティカルダメージの%
		SpiritMetalOneDown = 24,	// 雑魚を即死
	}

	/// <summary>
	/// 攻撃の種類 (Boss.Damage の animType. 0:タップ 1:スキル).
	/// </summary>
	public enum BlowCategory
	{
		Attack = 2,		// なかまの攻撃
	}
}
