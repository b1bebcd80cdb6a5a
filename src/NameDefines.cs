/// <summary>
/// 名前の定数 (PlayerPrefsのキー、インフォの種類、効果音、購入の種類).
/// </summary>
public static class NameDefines
{
	//=====================================================================
	// PlayerPrefsのキー (インフォメニューの種類を兼ねるものあり)
	//=====================================================================

	/// <summary> 起動時のサーバー時刻 (int). スキルのリキャストの基準. </summary>
	public const string AWAKE_TIME = "AWAKE_TIME";
	/// <summary> 中断した時刻 (int). </summary>
	public const string SUSPEND_TIME = "SUSPEND_TIME";
	/// <summary> 中断した時のDPS (BigIntegerの文字列). </summary>
	public const string SUSPEND_DPS = "SUSPEND_DPS";
	/// <summary> 放置報酬の受け取り待ち (放置秒数). </summary>
	public const string SUSPEND_TIME_VAL = "SUSPEND_TIME_VAL";
	/// <summary> 放置報酬を初めて得た (インフォ). </summary>
	public const string SUSPEND_GET = "SUSPEND_GET";
	/// <summary> 魂ボス出現 (インフォ). </summary>
	public const string SP_BOSS_APP = "SP_BOSS_APP";
	/// <summary> ボスに初めて負けた (インフォ). </summary>
	public const string BOSS_LOSE = "BOSS_LOSE";
	/// <summary> 初めて進化できる (インフォ). </summary>
	public const string CAN_EVO = "CAN_EVO";
	/// <summary> 装備の説明 (インフォ). </summary>
	public const string WEAPON_INFO = "WEAPON_INFO";
	/// <summary> ヴァルキリーのLvUPができる (タブにnew). </summary>
	public const string VAL_CAN_LVUP = "VAL_CAN_LVUP";
	/// <summary> LvUPボタンの案内を出した. </summary>
	public const string VAL_CHECK_LVUP = "VAL_CHECK_LVUP";
	/// <summary> なかまを召喚できる (タブにnew). </summary>
	public const string CAN_SUMMON = "CAN_SUMMON";
	/// <summary> 召喚ボタンを押した. </summary>
	public const string PUSH_SUMMON = "PUSH_SUMMON";
	/// <summary> 装備を得られる (タブにnew). </summary>
	public const string CAN_GET_WEAPON = "CAN_GET_WEAPON";
	/// <summary> 転生した直後 (ミッション画面でシェアを勧める). </summary>
	public const string REIN_F_MENU = "REIN_F_MENU";
	/// <summary> 初めての転生をシェアした. </summary>
	public const string SNS_REIN_F_FIN = "SNS_REIN_F_FIN";
	/// <summary> レアツイートのサプライズが出た日. </summary>
	public const string SNS_RARE_TWEET_DAY = "SNS_RARE_TWEET_DAY";

	//=====================================================================
	// サウンド (Resources/Sound/SE, Sound/BGM)
	//=====================================================================

	public const string STAGE_BGM = "stage";
	public const string ATK_SE_1 = "attack1";
	public const string ATK_SE_2 = "attack2";
	public const string ATK_SE_3 = "attack3";
	public const string CRI_SE = "critical";
	public const string COIN_DROP_SE = "coin_drop";
	public const string PEACE_DROP_SE = "peace_drop";
	public const string BOSS_ALERT_SE = "boss_alert";
	public const string STAGE_CLEAR_SE = "stage_clear";
	public const string MENU_SELECT_SE = "select";
	public const string LVUP_SE = "lv_up";
	public const string EVOUP_SE = "evo_up";
	public const string SUMMON_SE = "summon";
	public const string SKILL_SE = "skill";
	public const string SKILL_EFFECT_SE = "skill_effect";
	public const string ART_GET_SE = "art_get";
	public const string ART_GET_SURPORT = "art_get_support";

	//=====================================================================
	// 課金アイテム (ショップのアイテム番号)
	//=====================================================================

	/// <summary> 神器の証. </summary>
	public const int PITEM_KAKERA_TES = 3;
	/// <summary> 魂の証. </summary>
	public const int PITEM_SPILIT_TES = 4;

	//=====================================================================
	// 購入確認の種類
	//=====================================================================

	public const int BUY_CONF_TYPE_SHOP = 1;
	public const int BUY_CONF_TYPE_UNIT = 2;

	//=====================================================================
	// 金貨更新の種類 (サーバーに送る)
	//=====================================================================

	public const int UPDATE_COIN_MISS = 1;	// ミッション報酬
	public const int UPDATE_COIN_SHOP = 2;	// ショップ
	public const int UPDATE_COIN_UNIT = 3;	// ユニット購入
}
