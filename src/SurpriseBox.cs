/*
 * Counts down lotteryTime seconds while no character is on screen, then Lottery picks a reward
 * type and spawns a SurpriseChara that carries it. Rare shares are limited to once per day by
 * storing GetToday in PlayerPrefs before spawning, and other draws may be marked as video rewards.
 * DoSurprise and DoRareSurprise grant the rewards when called, and MovieRewardCallback forwards
 * video states to CmMenu while it is open.
 */
using UnityEngine;
using System.Collections;
using System.Numerics;
using GameDefines;

/// <summary>
/// おまけキャラ(SurpriseChara)を時々画面に出し、タッチされたらおまけを配る。
/// PlayerParamに付ける。
/// </summary>
public class SurpriseBox : Token {

	// おまけの種類 (SurpriseChara.surpriseType、CmMenu.InitParamに渡す)
	public int suTypeMoneyMore = 1;		// 銀貨
	public int suTypeGoldMore = 2;		// 金貨
	public int suTypeDoSkill5 = 3;		// 黄金の剣を半分の時間発動
	public int suTypeRareTweet = 4;		// レア (所持銀貨の％とシェア、1日1回)

	// 黄金の剣おまけの回数と上限 (起動中)
	public int skillNum;
	public int maxSkillNum = 3;

	// 出したキャラの見た目 (3はレア)
	public int charaType;

	// 抽選の間隔と、次の抽選までの時間
	public float lotteryTime = 180f;
	public float timeLeft;

	// 動画リワードになる確率(％)
	public int movieRate = 30;

	// 直接配る時に金貨になる確率(％)
	int goldRate = 10;
	// レアの確率(％)
	int rareRate = 5;
	// おまけの金貨
	int getGold = 5;
	// レアで獲得する所持銀貨の％
	int rareMoneyRate = 10;

	UsuallyFind Usually;

	// 画面に出ているキャラ
	GameObject nowChara;

	void Start () {
		Usually = GetComponent<UsuallyFind>();
		timeLeft = lotteryTime;
	}

	void Update () {
		// 出ている間は数えない
		if (nowChara != null) {
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft > 0f) {
			return;
		}
		// Reset before drawing, so the next draw waits a full interval after the character is
		// gone.
		timeLeft = lotteryTime;

		Lottery();
	}

	// 抽選してキャラを出す
	void Lottery () {
		int type;
		bool isMovie = false;

		// レアは1日1回まで (タッチされず消えたらSurpriseCharaが日付を消す)
		if (PlayerPrefs.GetInt(NameDefines.SNS_RARE_TWEET_DAY) != GetToday() && Random.Range(0, 100) < rareRate) {
			PlayerPrefs.SetInt(NameDefines.SNS_RARE_TWEET_DAY, GetToday());
			type = suTypeRareTweet;
			charaType = 3;
		} else {
			charaType = Random.Range(0, 3);
			// Otherwise 30% of draws are video, with one of three types picked evenly; the rest
			// give gold 10% of the time and silver 90%.
			isMovie = Random.Range(0, 100) < movieRate;
			if (isMovie) {
				// 黄金の剣は動画の案内(CmMenu)からだけ
				int[] types = new int[]{ suTypeMoneyMore, suTypeGoldMore, suTypeDoSkill5 };
				type = types[Random.Range(0, types.Length)];
			} else {
				type = Random.Range(0, 100) < goldRate ? suTypeGoldMore : suTypeMoneyMore;
			}
		}

		nowChara = Instantiate(GetPrefabPass(null, "SurpriseChara", "Surprise"));
		nowChara.transform.SetParent(GameObject.Find("UICanvas").transform, false);
		nowChara.name = "SurpriseChara";
		nowChara.GetComponent<Animator>().SetInteger("Chara", charaType);

		SurpriseChara chara = nowChara.GetComponent<SurpriseChara>();
		chara.surpriseType = type;
		chara.isMovie = isMovie;
	}

	// サーバー時刻の日付 (日本時間)
	int GetToday () {
		// Adding 9 hours before dividing by 86400 makes the day count change at Japan midnight
		// rather than UTC midnight.
		return (PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) + (int)Time.realtimeSinceStartup + 9 * 3600) / 86400;
	}

	/// <summary>
	/// おまけを配る
	/// </summary>
	public void DoSurprise (int surpriseType) {
		string msg;

		if (surpriseType == suTypeMoneyMore) {
			// 動画の案内と同じく金貨ボス2体分
			BigInteger getMoney = Usually.Boss.CalcDropMoneyUsingType(4) * 2;
			Usually.Player.AddMoneyForBigInteger(getMoney);
			msg = "銀貨を" + SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(getMoney) + "枚獲得！";
		} else if (surpriseType == suTypeGoldMore) {
			Usually.Game.AddGold(getGold);
			msg = "金貨を" + getGold + "枚獲得！";
		} else if (surpriseType == suTypeDoSkill5) {
			skillNum++;
			// The message and mission update still follow even if doSkillOmake returns early
			// because the skill is running.
			GameObject.Find("SkillBtn5").GetComponent<SkillBtn5>().doSkillOmake();
			msg = "黄金の剣が発動！";
		} else {
			// The rare type and unknown values do nothing here; the rare reward goes through
			// DoRareSurprise.
			return;
		}

		SingletonMonoBehaviour<EffectManager>.Instance.DispEffectText(msg, string.Empty, true);
		Usually.Mission.UpdateParam(MissionDefine.MissionBonus, 1);
	}

	/// <summary>
	/// レア: 所持銀貨の％を配って、スクショ付きシェアを勧める
	/// </summary>
	public void DoRareSurprise () {
		// 10% of held silver by integer division, so 1234 gives 123; when that is zero, one type-4
		// boss drop is given instead.
		BigInteger getMoney = Usually.Player.money * rareMoneyRate / 100;
		if (getMoney <= 0) {
			getMoney = Usually.Boss.CalcDropMoneyUsingType(4);
		}
		Usually.Player.AddMoneyForBigInteger(getMoney);

		SingletonMonoBehaviour<EffectManager>.Instance.DispEffectText("銀貨を" + SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(getMoney) + "枚獲得！", string.Empty, true);
		Usually.Mission.UpdateParam(MissionDefine.MissionBonus, 1);

		Usually.PushShareBtnSS(SnsShareType.SNS_TYPE_MAIN);
	}

	/// <summary>
	/// 動画リワードの通知。MovieParamと同じオブジェクトにいるので、SendMessageでこちらにも届く。
	/// 動画のおまけ(CmMenu)を開いている時だけ、ボタンを切り替える。
	/// </summary>
	public void MovieRewardCallback (ArrayList vals) {
		CmMenu cm = GameObject.Find("BigMenus").transform.FindChild("CmMenu").GetComponent<CmMenu>();
		if (!cm.gameObject.activeInHierarchy) {
			return;
		}
		// Only states 0, 1, 2 and 5 are handled; any other state is ignored.
		switch ((int)vals[0]) {
		case 0:		//準備開始
		case 1:		//準備中
			cm.DoReloadMovie();
			break;
		case 2:		//準備完了
			cm.canPlayMovie();
			break;
		case 5:		//再生完了
			cm.CanReward();
			break;
		}
	}
}
