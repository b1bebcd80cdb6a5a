/*
 * Keeps the per-skill tables for five skills (cost, required points, level, timing and strength)
 * and adjusts timings from artifact levels. Timing updates always recompute from the base columns,
 * so a later artifact level replaces the earlier result instead of compounding it; damage is
 * passed to the DPS counter found in Start.
 */
using UnityEngine;
using System.Numerics;

public class Skills : MonoBehaviour
{
	/*ゴールド獲得倍率*/
	public float dropMoneyRate;
	/* ヘロ強化率（％砲弾、虫の数に影響）*/
	public float heroUpRate=100f;
	/*スキル突入時必要費用*/
	[System.NonSerialized]
	public static int[] needMoney= new int[]{10, 20, 30, 40, 50};
	/*スキル名*/
	public static string[] skillName = new string[]{ "レイオブザラスト", "インフィニティフェザー", "オールオブフォース", "突撃の号令", "黄金の剣" };
	/*スキル使用までに必要なPT*/
	[System.NonSerialized]
	public int[] needLv = new int[]{50, 100, 200, 300, 400};
	/*スキルLv*/
	[System.NonSerialized]
	public int[] nowLv = new int[]{1, 1, 1, 1, 1};
	/*スキル持続時間、リキャスト時間*/
	[System.NonSerialized]
	public int[,] skillTime = new int[,] {
											{1, 600, 1, 600}, 
											{30, 1200, 30, 1200}, 
											{30, 900, 30, 900}, 
											{30, 1800, 30, 1800}, 
											{30, 3600, 30, 3600} };
	/*効力*/
	[System.NonSerialized]
	public int[,] skillRate = new int[,] {
											{100, 50}, 
											{4, 2}, 
											{10, 5}, 
											{100, 50}, 
											{5, 2} };

	private CalcDps cal;

	void Start(){
		cal = transform.parent.FindChild("StageIcon").transform.FindChild("Dps").GetComponent<CalcDps>();
		
		SaveManager.Instance.LoadValSkillData();
	}



/*
@brief
	DPSを加算する。
*/
	public void addDps(BigInteger dmg)
	{
		cal.AddValDps(dmg);
	}



	public BigInteger heroDps{
		get{
			return cal.totalDps;
		}
	}

/**
@fn

@brief General: UpdateRecastTime

@detail
	// 修行でリキャスト減らしてる人向けのロジック
*/
public void UpdateRecastTime(int num, int val)
	{
		// skillTime columns are 0 current duration, 1 current recast, 2 base duration, 3 base
		// recast. Example: skill 1 with val 25 gives 1200 - 300 = 900; a val of 100 or more gives
		// 0 or less.
		int baseSec = skillTime[num, 3];
		// (総リキャ時間 - ((総リキャ時間 * (修行レート / 100)))
		int newSec  = baseSec - (int)(baseSec * (val/100f));
		skillTime[num,1] = newSec;
	}



/**
@fn

@brief General: UpdateDoTime

@detail
*/
	public void UpdateDoTime(int num, int val)
	{
		// Example: skill 1 with val 50 gives 30 + 15 = 45; the cast truncates, so a bonus worth
		// 7.5 adds 7.
		int baseSec = skillTime[num, 2];
		// 総スキル時間 + ((総スキル時間 * (修行レート /100) ) )
		int newSec  = baseSec + (int)(baseSec * (val / 100f));
		skillTime[num, 0] = newSec;
	}



/**
@fn

@brief General: SP

@detail
	SPのスキル処理
*/
	public void lvUp (int num)
	{
		nowLv [num]++;

		SaveManager.Instance.SaveValSkillData();
	}


}
