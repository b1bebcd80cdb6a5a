/*
 * Tracks progress counters for eighteen mission types, each with five rank thresholds, and decides
 * when the current rank of a mission is cleared. Start finds the mission info badge, builds the
 * threshold table and gold rates, resets every counter and then calls SaveManager.LoadMissionData.
 * Game code reports progress through UpdateParam for int counters and money, or through
 * UpdateParamForBigInteger for damage and money. Both paths run ClearCheck and light the badge
 * when the threshold is met. missionReach holds the rank of each mission and is advanced by
 * MissionRankUp. NowOrNextValue, ClearCheck, SetTitle and GoldRate clamp that rank to the last one
 * before looking it up.
 */
using UnityEngine;
using System.Numerics;
using System.Text;

public class MissionStatus : MonoBehaviour {

	/// <summary>
	/// Info badge under MisMenuBtn, switched on when a reported mission meets its current
	/// threshold.
	/// </summary>
	private GameObject InfoMark;

	/// <summary>
	/// Money and damage are BigInteger and are compared with thresholds expanded by
	/// DigitManager.ConCalDigit; the other counters are plain ints compared directly with the table
	/// values.
	/// </summary>
	public BigInteger getMoney;
	public int reachStage;
	public BigInteger reachMaxDamage;
	public int reachValLv;
	public int tapNum;
	public int reinNum;
	public int getArt;
	public int evoNum;
	public int evoUnitNum;
	public int getSpilit;
	public int getGodPeace;
	public int getBonus;
	public int reachCriNum;
	public int reachKillNum;
	public int reachKillBossNum;
	public int reachKillMoneyBossNum;
	public int reachKillSpiritNum;
	public int reachUseSkill;

	/// <summary>
	/// The row index is the mission number from GameDefines.MissionDefine and the column is the
	/// rank, 0 to 4.
	/// </summary>
	public int[][] missionList;
	/// <summary>
	/// Current rank of each mission. A rank can reach getGoldRate.Length (5), which readers clamp
	/// to 4.
	/// </summary>
	public int[] missionReach;
	/// <summary>
	/// Gold percentage for each rank. Its length of 5 also sets the number of ranks used in every
	/// lookup.
	/// </summary>
	public int[] getGoldRate;

	void Start ()
	{
		// Must run before any UpdateParam call, because the updates read InfoMark.activeSelf.
		InfoMark = GameObject.Find("MisMenuBtn").transform.FindChild("Info").gameObject;

		// 条件設定
		SetMissionList();

		// 現在の達成状況を取得
		SetAnyParam();
	}

	// ミッションの設定
	void SetMissionList()
	{
		// The money and damage rows are not raw amounts: they pass through
		// DigitManager.ConCalDigit before they are compared or shown. Every other row is used as a
		// plain count.
		missionList = new int[][]
		{
			// 銀貨
			new int[] { 3, 7, 12, 27, 90},
			// ステージ
			new int[] { 100, 200, 500, 1000, 3000},
			// ダメージ
			new int[] { 4, 8, 12, 27, 90},
			// レベル
			new int[] { 100, 500, 1000, 3000, 5000},
			// 指定までタップ達成
			new int[] { 100, 1000, 100000, 1000000, 10000000},
			// 指定まで転世
			new int[] { 1, 10, 30, 100, 500},
			// 指定まで装備を獲得
			new int[] { 1, 5, 10, 15, 20},
			// 指定まで進化
			new int[] { 5, 20, 50, 100, 300},
			// 指定まで進化ユニット
			new int[] { 1, 5, 10, 30, 70},
			// 魂獲得
			new int[] { 100, 1000, 10000, 100000, 1000000},
			// 神器獲得
			new int[] { 100, 1000, 10000, 100000, 1000000},
			// ボーナス
			new int[] { 10, 100, 1000, 10000, 100000},
			// クリティカル
			new int[] { 100, 1000, 10000, 1000000, 10000000},
			// 討伐
			new int[] { 100, 1000, 10000, 100000, 1000000},
			// 討伐ボス
			new int[] { 10, 100, 1000, 10000, 100000},
			// 討伐キングジェム
			new int[] { 10, 100, 1000, 10000, 100000},
			// 討伐魂ボス
			new int[] { 10, 50, 250, 1000, 5000},
			//スキル使用
			new int[] { 10, 100, 1000, 10000, 100000}
		};

		// Rates are indexed by rank: rank 0 pays 10 and rank 4 pays 100.
		getGoldRate = new int[] { 10, 20, 50, 70, 100 };
	}

	// 実際の保存してる値をここでセット
	void SetAnyParam()
	{
		// 初期設定
		getMoney   = new BigInteger(0);
		// Every counter is zeroed before the load, so anything the load does not set starts from
		// zero.
		reachStage = 0;
		reachMaxDamage = new BigInteger(0);
		reachValLv = 0;
		tapNum     = 0;
		reinNum    = 0;
		getArt     = 0;
		evoNum     = 0;
		evoUnitNum = 0;
		getSpilit  = 0;
		getGodPeace = 0;
		getBonus   = 0;
		reachCriNum = 0;
		reachKillNum = 0;
		reachKillBossNum = 0;
		reachKillMoneyBossNum = 0;
		reachKillSpiritNum = 0;
		reachUseSkill = 0;

		// Sized 18 to match the rows of missionList; every rank starts at 0 before the load.
		missionReach = new int[18];

		// 現在の実際の達成状況を反映する
		SaveManager.Instance.LoadMissionData();

		// ミッションリスト参照用と、シェアしたかフラグ(どのミッションを参照したか)が一緒に保存されているので、ここで送信することは意味あり
		if (reinNum >= 1 && !PlayerPrefs.HasKey(NameDefines.SNS_REIN_F_FIN) &&
			PlayerPrefs.HasKey(NameDefines.REIN_F_MENU))
		{
			SocialManager.Instance.PushShareBtn(GameDefines.SnsShareType.SNS_TYPE_REBORN_F);
			// フラグは消すしかない、もう信用ならない
			PlayerPrefs.DeleteKey(NameDefines.REIN_F_MENU);
			HttpManager.Instance.reinPt();
		}
	}

	// ミッションの達成状況を更新
	public void UpdateParam(int num, int val)
	{
		// Index of the final rank, 4. Capped counters are limited by the last threshold, for
		// example 10000000 taps, not by the threshold of the current rank.
		int calGrate = getGoldRate.Length - 1;

		// 指定の銀貨獲得
		if (num == GameDefines.MissionDefine.MissionMoney)
		{
			// 指定の銀貨を獲得すると加算はしない
			if (getMoney > missionList[num][calGrate])
			{
				return;
			}
			// A one-time overshoot past the cap is possible. For example, cap 90 with getMoney 89
			// plus 5 gives 94, and every later call returns early.
			getMoney = getMoney < missionList[num][calGrate] ?	getMoney + val : missionList[num][calGrate];
		}
		// 指定のステージに達した
		else if (num == GameDefines.MissionDefine.MissionStage)
		{
			// Stage and level keep the largest value reported instead of adding, so val here is an
			// absolute value, not an increment.
			reachStage = reachStage >= val ? reachStage : val;
		}
		// 指定のレベルに達した
		else if (num == GameDefines.MissionDefine.MissionLv)
		{
			reachValLv = reachValLv >= val ? reachValLv : val;
		}
		// 指定の回数タップした
		else if (num == GameDefines.MissionDefine.MissionTap)
		{
			if (tapNum > missionList[num][calGrate])
			{
				return;
			}
			// When tapNum equals the cap exactly, it is rewritten to the cap on each call and no
			// longer grows.
			tapNum = tapNum >= missionList[num][calGrate] ? missionList[num][calGrate] : tapNum + val;
		}
		// 指定の回数リインカーネーションをした
		else if (num == GameDefines.MissionDefine.MissionRein)
		{
			// Rebirth, equipment, evolution, evolved-unit and bonus counts are added without a
			// cap.
			reinNum += val;
		}
		// 指定した数の装備アイテムを獲得した
		else if (num == GameDefines.MissionDefine.MissionArt)
		{
			getArt += val;
		}
		// 指定の回数ユニットを進化させた
		else if (num == GameDefines.MissionDefine.MissionEvo)
		{
			evoNum += val;
		}
		// 指定した数のユニットを進化させた
		else if (num == GameDefines.MissionDefine.MissionEvoUnit)
		{
			evoUnitNum += val;
		}
		// 指定した数の魂のかけらを獲得した
		else if (num == GameDefines.MissionDefine.MissionSpilit)
		{
			if (getSpilit > missionList[num][calGrate])
			{
				return;
			}
			getSpilit = getSpilit >= missionList[num][calGrate] ? missionList[num][calGrate] : getSpilit + val;
		}
		// 指定した数の神器のかけらを獲得した
		else if (num == GameDefines.MissionDefine.MissionGodPeace)
		{
			if (getGodPeace > missionList[num][calGrate])
			{
				return;
			}
			getGodPeace = getGodPeace >= missionList[num][calGrate] ? missionList[num][calGrate] : getGodPeace + val;
		}
		// 指定の回数いずれかのボーナスを取得した
		else if (num == GameDefines.MissionDefine.MissionBonus)
		{
			getBonus += val;
		}
		// 指定の回数クリティカルを発生させた
		else if (num == GameDefines.MissionDefine.MissionCri)
		{
			// ここは無制限のタップ連打でカンストしてしまうので、クリティカル発生
			if (reachCriNum > missionList[num][calGrate])
			{
				return;
			}
			reachCriNum = reachCriNum >= missionList[num][calGrate] ? missionList[num][calGrate] : reachCriNum + val;
		}
		// 指定の数モンスターを倒した
		else if (num == GameDefines.MissionDefine.MissionKill)
		{
			if (reachKillNum > missionList[num][calGrate])
			{
				return;
			}
			reachKillNum = reachKillNum >= missionList[num][calGrate] ? missionList[num][calGrate] : reachKillNum + val;
		}
		// 指定の数ボスを倒した
		else if (num == GameDefines.MissionDefine.MissionKillBoss)
		{
			if (reachKillBossNum > missionList[num][calGrate])
			{
				return;
			}
			reachKillBossNum = reachKillBossNum >= missionList[num][calGrate] ? missionList[num][calGrate] : reachKillBossNum + val;
		}
		// 指定の数キングジェムを倒した
		else if (num == GameDefines.MissionDefine.MissionKillMoney)
		{
			if (reachKillMoneyBossNum > missionList[num][calGrate])
			{
				return;
			}
			reachKillMoneyBossNum = reachKillMoneyBossNum >= missionList[num][calGrate] ? missionList[num][calGrate] : reachKillMoneyBossNum + val;
		}
		// 指定の数魂ボスを倒した
		else if (num == GameDefines.MissionDefine.MissionKillSpilit)
		{
			if (reachKillSpiritNum > missionList[num][calGrate])
			{
				return;
			}
			reachKillSpiritNum = reachKillSpiritNum >= missionList[num][calGrate] ? missionList[num][calGrate] : reachKillSpiritNum + val;
		}
		// 指定の回数スキルを達成した
		else if (num == GameDefines.MissionDefine.MissionSkill)
		{
			if (reachUseSkill > missionList[num][calGrate])
			{
				return;
			}
			reachUseSkill = reachUseSkill >= missionList[num][calGrate] ? missionList[num][calGrate] : reachUseSkill + val;
		}

		// タップとクリティカルは常に更新状態なので保存しない限りは保存しないで良い...
		if (num != GameDefines.MissionDefine.MissionTap && num != GameDefines.MissionDefine.MissionCri)
		{
			// Tap and critical counts are not saved here. They reach storage only through a later
			// SaveMissionData call from another mission update or from MissionRankUp.
			SaveMissionData();
		}

		// クリアしているかどうかの判定はここで行い、インフォメニューを表示する
		bool isClear = ClearCheck(num);
		// The badge and MIS_INFO_KEY are set only when the badge is inactive; nothing here turns
		// them off.
		if (isClear && InfoMark.activeSelf == false)
		{
			InfoMark.SetActive(true);
			PlayerPrefs.SetInt("MIS_INFO_KEY", 1);
		}
	}

	// Bigだと計算がややこしいので、ここで処理を分ける
	// ダメージと指定の銀貨獲得のサブ処理
	public void UpdateParamForBigInteger(int num, BigInteger val)
	{
		// Missions whose rank is 5 or more ignore further big-number updates.
		if (missionReach[num] >= getGoldRate.Length)
		{
			return;
		}

		// BigIntegerじゃないと使用できない変数
		// 大ダメージ
		if (num == GameDefines.MissionDefine.MissionDamage)
		{
			// Damage keeps the largest single hit, and money adds val to the running total.
			reachMaxDamage = reachMaxDamage < val ? val : reachMaxDamage;
		}
		else if (num == GameDefines.MissionDefine.MissionMoney)
		{
			getMoney += val;
		}

		// Clearing is checked against the current rank, the same way UpdateParam does it.
		bool isClear = ClearCheck(num);
		if (isClear && InfoMark.activeSelf == false)
		{
			InfoMark.SetActive(true);
			PlayerPrefs.SetInt("MIS_INFO_KEY", 1);
		}
	}

	// 現在と次までの数値を求めて与える
	public string NowOrNextValue(int num, bool isNow)
	{
		string str = string.Empty;

		// The rank is clamped to 4, so a mission that has passed every rank still shows its last
		// threshold as the next target.
		int calRank  = missionReach[num];
		calRank      = calRank < getGoldRate.Length ? calRank : getGoldRate.Length - 1;
		int calGrate = missionList[num] [calRank];

		switch(num)
		{
		// 指定の銀貨獲得
		case GameDefines.MissionDefine.MissionMoney:
			if (isNow)
			{
				str = DigitManager.Instance.ConDigitText(getMoney);
			}
			else
			{
				// Money and damage targets are expanded by ConCalDigit and formatted with
				// ConDigitText; the other missions pass the raw threshold to DigitFormat.
				str = DigitManager.Instance.ConDigitText(DigitManager.Instance.ConCalDigit(calGrate));
			}
			break;
		// 指定のステージに達した
		case GameDefines.MissionDefine.MissionStage:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachStage);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 大ダメージ
		case GameDefines.MissionDefine.MissionDamage:
			if (isNow)
			{
				str = DigitManager.Instance.ConDigitText(reachMaxDamage);
			}
			else
			{
				str = DigitManager.Instance.ConDigitText(DigitManager.Instance.ConCalDigit(calGrate));
			}
			break;
		// 指定のレベルに達した
		case GameDefines.MissionDefine.MissionLv:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachValLv);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の回数タップした
		case GameDefines.MissionDefine.MissionTap:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(tapNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の回数リインカーネーションをした
		case GameDefines.MissionDefine.MissionRein:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reinNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定した数の装備アイテムを獲得した
		case GameDefines.MissionDefine.MissionArt:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(getArt);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の回数ユニットを進化させた
		case GameDefines.MissionDefine.MissionEvo:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(evoNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定した数のユニットを進化させた
		case GameDefines.MissionDefine.MissionEvoUnit:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(evoUnitNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定した数の魂のかけらを獲得した
		case GameDefines.MissionDefine.MissionSpilit:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(getSpilit);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定した数の神器のかけらを獲得した
		case GameDefines.MissionDefine.MissionGodPeace:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(getGodPeace);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の回数いずれかのボーナスを取得した
		case GameDefines.MissionDefine.MissionBonus:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(getBonus);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の回数クリティカルを達成した
		case GameDefines.MissionDefine.MissionCri:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachCriNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の数モンスターを倒した
		case GameDefines.MissionDefine.MissionKill:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachKillNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の数ボスを倒した
		case GameDefines.MissionDefine.MissionKillBoss:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachKillBossNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の数キングジェムを倒した
		case GameDefines.MissionDefine.MissionKillMoney:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachKillMoneyBossNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の数魂を倒した
		case GameDefines.MissionDefine.MissionKillSpilit:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachKillSpiritNum);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		// 指定の回数スキルを達成した
		case GameDefines.MissionDefine.MissionSkill:
			if (isNow)
			{
				str = DigitManager.Instance.DigitFormat(reachUseSkill);
			}
			else
			{
				str = DigitManager.Instance.DigitFormat(calGrate);
			}
			break;
		}
		return str;
	}

	// クリア判定
	public bool ClearCheck(int num)
	{
		bool isClear = false;

		// Only the upper bound of the mission number is checked here.
		if (num >= missionList.Length)
		{
			return false;
		}

		int calRank  = missionReach[num];
		calRank      = calRank < getGoldRate.Length ? calRank : getGoldRate.Length - 1;
		// Example: stage mission at rank 1 has a threshold of 200, so a reachStage of 250 clears
		// it.
		int calGrate = missionList[num] [calRank];
		int calNowNum = 0;
		BigInteger calBigNowNum = new BigInteger(0L);
		BigInteger calBigGrate = new BigInteger(0L);

		// ダメージと指定の銀貨獲得だけはタイプが違うのでここで処理
		switch(num)
		{
		// 指定の銀貨獲得
		case GameDefines.MissionDefine.MissionMoney:
			calBigGrate = DigitManager.Instance.ConCalDigit(calGrate);
			calBigNowNum = getMoney;
			break;
		// 指定のステージに達した
		case GameDefines.MissionDefine.MissionStage:
			calNowNum = reachStage;
			break;
		// 大ダメージ
		case GameDefines.MissionDefine.MissionDamage:
			calBigGrate = DigitManager.Instance.ConCalDigit(calGrate);
			calBigNowNum = reachMaxDamage;
			break;
		// 指定のレベルに達した
		case GameDefines.MissionDefine.MissionLv:
			calNowNum = reachValLv;
			break;
		// 指定の回数タップした
		case GameDefines.MissionDefine.MissionTap:
			calNowNum = tapNum;
			break;
		// 指定の回数リインカーネーションをした
		case GameDefines.MissionDefine.MissionRein:
			calNowNum = reinNum;
			break;
		// 指定した数の装備アイテムを獲得した
		case GameDefines.MissionDefine.MissionArt:
			calNowNum = getArt;
			break;
		// 指定の回数ユニットを進化させた
		case GameDefines.MissionDefine.MissionEvo:
			calNowNum = evoNum;
			break;
		// 指定した数のユニットを進化させた
		case GameDefines.MissionDefine.MissionEvoUnit:
			calNowNum = evoUnitNum;
			break;
		// 指定した数の魂のかけらを獲得した
		case GameDefines.MissionDefine.MissionSpilit:
			calNowNum = getSpilit;
			break;
		// 指定した数の神器のかけらを獲得した
		case GameDefines.MissionDefine.MissionGodPeace:
			calNowNum = getGodPeace;
			break;
		// 指定の回数いずれかのボーナスを取得した
		case GameDefines.MissionDefine.MissionBonus:
			calNowNum = getBonus;
			break;
		// 指定の回数クリティカルを発生させた
		case GameDefines.MissionDefine.MissionCri:
			calNowNum = reachCriNum;
			break;
		// 指定の数モンスターを倒した
		case GameDefines.MissionDefine.MissionKill:
			calNowNum = reachKillNum;
			break;
		// 指定の数ボスを倒した
		case GameDefines.MissionDefine.MissionKillBoss:
			calNowNum = reachKillBossNum;
			break;
		// 指定の数キングジェムを倒した
		case GameDefines.MissionDefine.MissionKillMoney:
			calNowNum = reachKillMoneyBossNum;
			break;
		// 指定の数魂ボスを倒した
		case GameDefines.MissionDefine.MissionKillSpilit:
			calNowNum = reachKillSpiritNum;
			break;
		// 指定の回数スキルを達成した
		case GameDefines.MissionDefine.MissionSkill:
			calNowNum = reachUseSkill;
			break;
		}

		// 各保持した変数が巨大な数を使用しているので、別変数に保持する処理が必要
		// BigIntegerか通常の処理
		if (calBigGrate > 0)
		{
			if (calBigNowNum >= calBigGrate)
			{
				isClear = true;
			}
		}
		else
		{
			if (calNowNum >= calGrate)
			{
				isClear = true;
			}
		}

		return isClear;
	}

	// タイトル付け
	public string SetTitle(int num)
	{
		// 現在のランク値でタイトル設定する
		int calRank = missionReach[num];
		// ランクが最大の場合は、直近をとる
		calRank = calRank < getGoldRate.Length ? calRank : getGoldRate.Length - 1;
		int calGrate = missionList[num] [calRank];
		BigInteger calBigGrate = new BigInteger(0L);

		StringBuilder sb = new StringBuilder();

		// Money and damage titles show the expanded ConCalDigit value, the soul and god-fragment
		// titles pass the raw threshold through ConDigitText, and the rest print the raw int.
		// Every title wraps the number in yellow rich-text color tags.
		switch(num)
		{
		case GameDefines.MissionDefine.MissionMoney:
			calBigGrate = DigitManager.Instance.ConCalDigit(calGrate);
			sb.Append("銀貨を<color=yellow>");
			sb.Append(DigitManager.Instance.ConDigitText(calBigGrate));
			sb.Append("</color>枚集めよう");
			break;
		case GameDefines.MissionDefine.MissionStage:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>ステージまで達成しよう");
			break;
		case GameDefines.MissionDefine.MissionDamage:
			calBigGrate = DigitManager.Instance.ConCalDigit(calGrate);
			sb.Append("1回の攻撃で<color=yellow>");
			sb.Append(DigitManager.Instance.ConDigitText(calBigGrate));
			sb.Append("</color>ダメージを与えよう");
			break;
		case GameDefines.MissionDefine.MissionLv:
			sb.Append("ヴァルキリーのレベルを<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>まであげよう");
			break;
		case GameDefines.MissionDefine.MissionTap:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>回タップを達成しよう");
			break;
		case GameDefines.MissionDefine.MissionRein:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>回転生を達成しよう");
			break;
		case GameDefines.MissionDefine.MissionArt:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>個の装備を獲得しよう");
			break;
		case GameDefines.MissionDefine.MissionEvo:
			sb.Append("なかまを<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>回進化させよう");
			break;
		case GameDefines.MissionDefine.MissionEvoUnit:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>体のなかまを進化させよう");
			break;
		case GameDefines.MissionDefine.MissionSpilit:
			sb.Append("魂のかけらを<color=yellow>");
			sb.Append(DigitManager.Instance.ConDigitText(new BigInteger(calGrate)));
			sb.Append("</color>集めよう");
			break;
		case GameDefines.MissionDefine.MissionGodPeace:
			sb.Append("神器のかけらを<color=yellow>");
			sb.Append(DigitManager.Instance.ConDigitText(new BigInteger(calGrate)));
			sb.Append("</color>集めよう");
			break;
		case GameDefines.MissionDefine.MissionBonus:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>回お助けキャラでボーナスを獲得しよう");
			break;
		case GameDefines.MissionDefine.MissionCri:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>回クリティカルを達成しよう");
			break;
		case GameDefines.MissionDefine.MissionKill:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>体のモンスターを討伐しよう");
			break;
		case GameDefines.MissionDefine.MissionKillBoss:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>体のステージボスを討伐しよう");
			break;
		case GameDefines.MissionDefine.MissionKillMoney:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>体のキングジェムを討伐しよう");
			break;
		case GameDefines.MissionDefine.MissionKillSpilit:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>体の魂ボスを討伐しよう");
			break;
		case GameDefines.MissionDefine.MissionSkill:
			sb.Append("<color=yellow>");
			sb.Append(calGrate.ToString());
			sb.Append("</color>回スキルを使用しよう");
			break;
		}

		return sb.ToString();
	}

	// ランクに応じたゴールド獲得割合を返す
	public string GoldRate(int reach)
	{
		// Ranks at or past 5 return the last rate, "100"; for example, rank 2 gives "50".
		reach = reach < getGoldRate.Length ? reach : getGoldRate.Length - 1;
		return getGoldRate[reach].ToString();
	}

	// ミッション情報は保存しておく
	public void SaveMissionData()
	{
		SaveManager.Instance.SaveMissionData();
	}

	// 該当ミッション番号をランクアップさせて保存する
	public void MissionRankUp(int num)
	{
		// This has no upper bound. Ranks above 4 are clamped by the readers, and
		// UpdateParamForBigInteger ignores updates once the rank reaches 5.
		missionReach[num] ++;

		// 値引き上げたら保存する
		SaveMissionData();
	}
}
