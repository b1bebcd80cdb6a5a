using UnityEngine;
using System;
using System.Numerics;

/// <summary>
/// 数値の計算式まとめ (PlayerParamに付ける).
/// 敵の体力と銀貨: 1ステージ毎に ×Boss.upAdjust%、背景が変わる5ステージ毎にさらに ×Boss.stageAdjust%.
/// 強化費用: 1Lv毎に ×GOLD_UP%. 攻撃力: Lv × (ATK_UP%)^(Lv-1).
/// </summary>
public class FormulaSum : MonoBehaviour
{
	/// <summary> 強化費用の伸び (1Lv毎, %). </summary>
	private const int GOLD_UP = 107;
	/// <summary> 攻撃力の伸び (1Lv毎, %). </summary>
	private const int ATK_UP = 104;
	/// <summary> ヴァルキリーのLv1→2の費用. </summary>
	private const int VAL_BASE_GOLD = 5;
	/// <summary> ステージボス・魂ボスの体力 (雑魚の何倍か). </summary>
	private const int BOSS_HP_MAG = 10;
	/// <summary> ステージ1のお宝の基礎報酬. 雑魚はその1/20、ステージボスは1/2. </summary>
	private const int INIT_MONEY = 60;
	/// <summary> ショップの銀貨大量獲得 (お宝の何体分か). </summary>
	private const int SHOP_MONEY_MAG = 30;
	/// <summary> コストDOWNの上限 (費用は最低でも10000分のこれ). </summary>
	private const int MIN_COST_RATE = 1000;

	//=====================================================================
	// ヴァルキリー
	//=====================================================================

	/// <summary>
	/// 攻撃力. なかま1人につき ainArtRate% UP (ヴァルキリースピア).
	/// </summary>
	public BigInteger GetValAtkBig(int lv, int ainArtRate, int nowUnitWaku)
	{
		return Grow(lv, ATK_UP, lv - 1) * (100 + ainArtRate * nowUnitWaku) / 100;
	}

	/// <summary>
	/// lv → lv+1 の費用.
	/// </summary>
	public BigInteger GetValGoldBig(int lv)
	{
		return Grow(VAL_BASE_GOLD, GOLD_UP, lv - 1);
	}

	/// <summary>
	/// +1/+10/+100 の費用 (GetLvUpRows). 所持金は見ない (ボタン側で比べる).
	/// </summary>
	public BigInteger[][] GetValGoldBigs(int lv, BigInteger needMoney, BigInteger haveMoney)
	{
		return GetLvUpRows(lv, needMoney, GameDefines.Define.VALMAXLV, VAL_BASE_GOLD, 10000);
	}

	/// <summary>
	/// スキルのLvUP費用. 習得Lvでのヴァルキリーの費用 × Skills.needMoney、1Lv毎に2倍.
	/// </summary>
	public BigInteger GetValSkillMoneyBig(int skillLv, BigInteger baseGold, int skillNum)
	{
		return baseGold * Skills.needMoney[skillNum] * BigInteger.Pow(2, Math.Max(skillLv - 1, 0));
	}

	//=====================================================================
	// なかま
	//=====================================================================

	/// <summary>
	/// 攻撃力.
	/// </summary>
	public BigInteger GetUnitAtkBig(int lv, BigInteger baseAtk)
	{
		return Grow(baseAtk * lv, ATK_UP, lv - 1);
	}

	/// <summary>
	/// lv → lv+1 の費用. costDownRate は % (10 なら 10%DOWN).
	/// </summary>
	public BigInteger GetUnitGoldBig(int lv, BigInteger baseNeedMoney, float costDownRate)
	{
		int n = Math.Max(lv - 1, 0);
		return baseNeedMoney * BigInteger.Pow(GOLD_UP, n) * CostRate(costDownRate) / (BigInteger.Pow(100, n) * 10000);
	}

	/// <summary>
	/// +1/+10/+100 の費用 (GetLvUpRows). maxLv は進化段階の上限.
	/// </summary>
	public BigInteger[][] GetUnitGoldBigs(int lv, BigInteger needMoney, BigInteger baseNeedMoney, BigInteger haveMoney, int maxLv, float costDownRate)
	{
		return GetLvUpRows(lv, needMoney, maxLv, baseNeedMoney, CostRate(costDownRate));
	}

	//=====================================================================
	// 敵
	//=====================================================================

	/// <summary>
	/// そのステージの雑魚の体力 (放置報酬の計算用).
	/// </summary>
	public BigInteger GetBossHpBig(int stage)
	{
		return GetBossHpBig(stage, 1, 0, 0, 0);
	}

	/// <summary>
	/// 敵の体力. lastHp は lastStage の雑魚の体力で、あればそこから伸ばす (なければ初期体力から).
	/// bossType 2:ステージボス 3:魂ボス は雑魚の BOSS_HP_MAG 倍を bossHpRate% DOWN. 1:雑魚 4:お宝 は雑魚のまま.
	/// </summary>
	public BigInteger GetBossHpBig(int stage, int bossType, int bossHpRate, int lastStage, BigInteger lastHp)
	{
		BigInteger hp = (lastStage >= 1 && lastStage <= stage && lastHp > 0)
			? StageGrow(lastHp, lastStage, stage)
			: StageGrow(Boss.initHp, 1, stage);
		if (bossType == 2 || bossType == 3)
		{
			hp = hp * BOSS_HP_MAG * Math.Max(100 - bossHpRate, 10) / 100;
		}
		return BigInteger.Max(hp, 1);
	}

	/// <summary>
	/// 倒した時の銀貨. [0]お宝の基礎報酬(次回の lastBaseMoney) [1]雑魚 [2]ステージボス [3]お宝.
	/// 基礎報酬は lastStage の値から伸ばす (なければステージ1から). 獲得銀貨UP (装備 allMoneyUpRate%、
	/// スキル moneyUpRate%) は[1]～[3]に、お宝にはさらに moneyBossDropRate% (黄金石).
	/// </summary>
	public BigInteger[] GetBossGoldBigs(int stage, int bossType, int lastStage, BigInteger lastBaseMoney, int allMoneyUpRate, float moneyUpRate, int moneyBossDropRate)
	{
		BigInteger baseMoney = (lastStage >= 1 && lastStage <= stage && lastBaseMoney > 0)
			? StageGrow(lastBaseMoney, lastStage, stage)
			: StageGrow(INIT_MONEY, 1, stage);
		BigInteger money = baseMoney * (100 + allMoneyUpRate + (int)moneyUpRate) / 100;
		return new BigInteger[] {
			baseMoney,
			BigInteger.Max(money / 20, 1),
			BigInteger.Max(money / 2, 1),
			money * (100 + moneyBossDropRate) / 100
		};
	}

	/// <summary>
	/// ショップの銀貨大量獲得. お宝 SHOP_MONEY_MAG 体分 (まだ計算されていなければステージから).
	/// </summary>
	public BigInteger GetGoldByShop(int stage, BigInteger moneyBossMoney)
	{
		if (moneyBossMoney <= 0)
		{
			moneyBossMoney = GetBossGoldBigs(stage, 1, 0, 0, 0, 0f, 0)[3];
		}
		return moneyBossMoney * SHOP_MONEY_MAG;
	}

	/// <summary>
	/// 魂ボスが落とす魂のかけら. 10ステージ毎に1つ増え、spiritDropRate% UP (天使のヘアバンド).
	/// </summary>
	public int GetSpBossDropInt(int stage, int spiritDropRate)
	{
		return (2 + stage / 10) * (100 + spiritDropRate) / 100;
	}

	/// <summary>
	/// 進化スキルを eSkillLv → eSkillLv+1 にする魂のかけら.
	/// </summary>
	public int GetSpPieceLvUp(int eSkillLv)
	{
		int lv = Math.Max(eSkillLv, 1);
		return 5 * lv * lv;
	}

	//=====================================================================
	// 共通
	//=====================================================================

	/// <summary>
	/// val × (rate/100)^n (切り捨て).
	/// </summary>
	private BigInteger Grow(BigInteger val, int rate, int n)
	{
		n = Math.Max(n, 0);
		return val * BigInteger.Pow(rate, n) / BigInteger.Pow(100, n);
	}

	/// <summary>
	/// ステージ from の値を to まで伸ばす (四捨五入. 続けて伸ばしても小さい値が止まらない).
	/// </summary>
	private BigInteger StageGrow(BigInteger val, int from, int to)
	{
		int stages = Math.Max(to - from, 0);
		int areas = Math.Max((to - 1) / 5 - (from - 1) / 5, 0);
		BigInteger den = BigInteger.Pow(100, stages + areas);
		return (val * BigInteger.Pow(Boss.upAdjust, stages) * BigInteger.Pow(Boss.stageAdjust, areas) * 2 + den) / (den * 2);
	}

	/// <summary>
	/// コストDOWN% を 10000分率の掛け率に.
	/// </summary>
	private int CostRate(float costDownRate)
	{
		return Math.Min(Math.Max(10000 - (int)(costDownRate * 100f), MIN_COST_RATE), 10000);
	}

	/// <summary>
	/// +1/+10/+100 の行 {費用, 次の needMoney, 上がるLv}. maxLv を越えない (上がらなければ費用0).
	/// 1Lv目は今の needMoney、以降は base × (GOLD_UP%)^(Lv-1) × rate/10000 (切り捨て).
	/// </summary>
	private BigInteger[][] GetLvUpRows(int lv, BigInteger needMoney, int maxLv, BigInteger baseGold, int rate)
	{
		int[] adds = { 1, 10, 100 };
		BigInteger[][] rows = new BigInteger[3][];
		int n0 = Math.Max(lv - 1, 0);
		// cost = num / den を商 cost と余り rem で持ち、1Lv毎に割り算なしで進める
		BigInteger den = BigInteger.Pow(100, n0) * 10000;
		BigInteger rem;
		BigInteger cost = BigInteger.DivRem(baseGold * BigInteger.Pow(GOLD_UP, n0) * rate, den, out rem);
		BigInteger sum = 0;
		int k = 0;
		for (int i = 0; i < 3; i++)
		{
			int add = Math.Max(0, Math.Min(adds[i], maxLv - lv));
			for (; k < add; k++)
			{
				sum += (k == 0) ? needMoney : cost;
				// num×GOLD_UP / den×100
				rem = (cost * GOLD_UP % 100) * den + rem * GOLD_UP;
				cost = cost * GOLD_UP / 100;
				den *= 100;
				while (rem >= den)
				{
					rem -= den;
					cost++;
				}
			}
			rows[i] = new BigInteger[] { sum, (add == 0) ? needMoney : cost, add };
		}
		return rows;
	}
}
