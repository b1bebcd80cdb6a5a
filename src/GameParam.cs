/*
 * Sets up the main game state when the scene starts and tracks play time so that earnings while
 * the app was suspended can be paid on return. Start finds the background controller and player
 * components, loads the stage, unit and skill masters through SaveManager, fills the shop table
 * and requests the member's gold. If a suspend record exists, Start also schedules a suspend check
 * three seconds later. OnApplicationPause writes a suspend timestamp and the current DPS to
 * PlayerPrefs when the app goes to the background. On resume, CalcSuspendTime turns the elapsed
 * seconds into skill cooldown reductions and a money reward, and those PlayerPrefs keys are the
 * state that links the two sides.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

public class GameParam : Token {

	/// <summary>
	/// Resolved in Start from the PlayerParam object, and PlayerParam is taken from its Player
	/// member, so both stay null until Start has run.
	/// </summary>
	private UsuallyFind Usually;
	private PlayerParam PlayerParam;
	private BgContorll BgCon;

	public int stageBossId;        	// 現在のステージボスなのか？IDが入る
	public int stageBgId;
	public string stageName;
	public string[] waveBosses;    	// 遭遇するモンスターが入る

	// ステージ別モンスター画像
	public Dictionary<int, string[]> unitData;
	// ユニット画像
	public Dictionary<int, int[]> unitImg;
	// アイコン画像
	public Dictionary<int, string[]> iconImg;
	// ユニットのスキル
	public Dictionary<int, int[]> unitPSkill;
	// ユニット誘発スキル
	public Dictionary<int, int[][]> unitESkill;
	public Dictionary<int, string[]> pSkillData;
	public Dictionary<int, string[]> eSkillData;

	[System.NonSerialized]
	public int gold;    				// ソーシャルゴールド保持

	// ショップ情報
	public string[][] shopData;

	// 負荷軽減適応
	public bool canGc;
	/// <summary>
	/// Read from the saved platform setting in Start; the value 1 lowers the target frame rate from
	/// 40 to 20.
	/// </summary>
	public int isLowSpec;
	/// <summary>
	/// Seconds of play since the last background save. Update adds each frame's delta, and
	/// OnApplicationPause stores the whole-second part and resets it to zero.
	/// </summary>
	public float calTime;
	bool isReinTime;       	// リインカーネーションしたかどうか

	void Awake()
	{
		// Default rate, set in Awake so it is in force before Start, which may lower it to 20.
		Application.targetFrameRate = 40;
	}

	void Start ()
	{
		BgCon    = GameObject.Find("BgCanvas").GetComponent<BgContorll>();
		Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		PlayerParam = Usually.Player;

		// リインカーネーション中断で入った場合削除する
		if (PlayerPrefs.HasKey("DoRinFlg"))
		{
			PlayerPrefs.DeleteKey("DoRinFlg");
		}

		// デフォルト設定書き込み
		SaveManager.Instance.SaveDefSetting();

		// BgCon must be initialised before GetStageData, which calls BgCon.DispStage.
		BgCon.InitParam();
		GetStageData();
		SaveManager.Instance.LoadUnitMaster();
		SaveManager.Instance.LoadPSkillMaster();
		SaveManager.Instance.LoadESkillMaster();
		GetShopData();
		HttpManager.Instance.GetMemberGold();

		// スマホ負荷軽減適応の場合
		isLowSpec = SaveManager.Instance.LoadPfSetting();
		if (isLowSpec == 1)
		{
			Application.targetFrameRate = 20;
		}

		// メモリリーク防止用のGCフラグと経過時間を初期化する
		canGc = false;
		calTime = 0f;

		// リインカーネーション時間が加算されているかどうかを判定する
		isReinTime =
			SaveManager.Instance.LoadEvoPlayTime() >= 0 ? true : false;

		// 3秒後、サスペンド時間チェックを行ってみます
		StartCoroutine(CheckSusForStart());
	}

	void Update ()
	{
		// メモリリーク防止用。20フレームに一回GCする。
		if (Time.frameCount % 20 == 0 && canGc == true)
		{
			System.GC.Collect();
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Androidのバックキー物理ボタンの処理
			Usually.PushReturnBtn();
		}
		calTime += Time.deltaTime;
	}

	// バックグラウンドチェック
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			// A suspend is recorded only when an awake timestamp above zero exists and no earlier
			// suspend start is still pending. A second pause before the resume check therefore
			// keeps the first start time.
			if (PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) > 0 &&
				!PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME))
			{
				// プレイ時間を保存する
				SaveManager.Instance.SavePlayTime((int)calTime);
				// エボ時間加算されているかどうかで、リインカーネーション中のエボ時間を保存
				if (isReinTime)
				{
					SaveManager.Instance.SaveEvoPlayTime((int)calTime);
				}
				calTime = 0f;

				// サスペンド時間が計算されていない場合、保存する
				PlayerPrefs.SetString(NameDefines.SUSPEND_DPS, GameObject.Find("Dps").GetComponent<CalcDps>().totalDps.ToString());
				// The start time is the awake timestamp plus seconds since startup, the same form
				// CalcSuspendTime uses for its end time, so the difference is the time spent away.
				// Example: awake 1000 and a pause at 200 s store 1200.
				PlayerPrefs.SetInt(NameDefines.SUSPEND_TIME, (PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) +
					(int)Time.realtimeSinceStartup));

				// Writes the keys to disk now, not at a later quit.
				PlayerPrefs.Save();
			}
		} else {
			// Resume path; a cold start reaches the same check through CheckSusForStart.
			CheckSuspend();
		}
	}

	// サスペンドチェック
	void CheckSuspend()
	{
		// Runs when either a pending suspend start or an already computed reward duration exists,
		// so a reward stored earlier can still show its coin box.
		if (PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME) ||
			PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL)) {
			CalcSuspendTime();
		}
	}

	// サスペンド時間計算
	public void CalcSuspendTime()
	{
		// Example: an awake timestamp of 1000 and an uptime of 300 give an end of 1300; with a
		// saved start of 1200, cal is 100 seconds.
		int end   = (PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) + (int)Time.realtimeSinceStartup);
		// サスペンド時間チェック (記録がなければ経過なし)
		int start = PlayerPrefs.GetInt(NameDefines.SUSPEND_TIME, end);
		int cal   = end - start;
		// A negative difference is clamped to zero, so subtracting it never adds time to the skill
		// cooldowns.
		if (cal < 0)
		{
			cal = 0;
		}

		// 両方起動しているので、現在スキル残り時間をここで計算
		GameObject.Find("SkillBtn1").GetComponent<SkillBtn1>().timeLeft -= cal;
		GameObject.Find("SkillBtn2").GetComponent<SkillBtn2>().timeLeft -= cal;
		GameObject.Find("SkillBtn3").GetComponent<SkillBtn3>().timeLeft -= cal;
		GameObject.Find("SkillBtn4").GetComponent<SkillBtn4>().timeLeft -= cal;
		GameObject.Find("SkillBtn5").GetComponent<SkillBtn5>().timeLeft -= cal;

		// 時間が記録されている場合は、帰ってきたときに配布して処理を終わる
		// されていない場合はDPSとボス情報を使用して計算し、ネットワークに保存しておく
		// 配布なのかグラフィックの再現化の処理が入る
		bool isVal = true;
		// isVal starts true, so an existing SUSPEND_TIME_VAL skips the money calculation and only
		// brings back the coin box.
		if (!PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL))
		{
			isVal = false;
			string calDps = "0";
			if (PlayerPrefs.HasKey(NameDefines.SUSPEND_DPS))
			{
				calDps = PlayerPrefs.GetString(NameDefines.SUSPEND_DPS);
			}
			// Parses the DPS string saved at pause time; the default "0" keeps the reward branch
			// from running when no DPS was stored.
			BigInteger toBigDps = BigInteger.Parse(calDps);

			// DPSとサスペンド時間から入手獲得金額算出
			if (cal >= 60 && toBigDps > 0)
			{
				// 最大取得時間は48時間で設定
				int maxTime = 5;
				// A reward needs at least 60 seconds away and a positive DPS. The seconds are then
				// capped at 34560 * 5 = 172800.
				cal = cal <= 34560 * maxTime ? cal : 34560 * maxTime;
				// Money is seconds × DPS × boss drop money ÷ current-stage boss HP ÷ 2, with
				// integer division. Example: 100 s, DPS 50, drop 10 and HP 1000 give
				// 100*50*10/1000/2 = 25.
				BigInteger getMon = cal * toBigDps * Usually.Boss.CalcDropMoneyUsingType()
						/ Usually.Formula.GetBossHpBig(PlayerParam.nowStage) / 2;
				// サスペンドマネー加算の場合
				if (PlayerParam.upRateSusMoney > 0) {
					// upRateSusMoney is a percentage bonus: with 20, a reward of 25 becomes 25 +
					// 25*20/100 = 30.
					getMon += getMon * PlayerParam.upRateSusMoney / 100;
				}

				// A zero result (for example, a very large boss HP) leaves no VAL key, and the
				// suspend is cleared so that its time is not counted again at the next resume.
				if (getMon <= 0) {
					PlayerPrefs.DeleteKey(NameDefines.SUSPEND_TIME);
					PlayerPrefs.DeleteKey(NameDefines.SUSPEND_DPS);
					return;
				}

				// メッセージを貯めることができなくても取得はできるようにここに移動する
				// サスペンド取得が初めてなのかどうかをインフォメニューで設定
				if (!PlayerPrefs.HasKey(NameDefines.SUSPEND_GET))
				{
					// SUSPEND_GET is set before the info menu opens, so the first-time notice
					// appears once for each save.
					PlayerPrefs.SetInt(NameDefines.SUSPEND_GET, 1);
					GameObject.Find("InfoCanvas").transform.FindChild("InfoMenu").GetComponent<InfoMenu>().DispStart(NameDefines.SUSPEND_GET);
				}

				isVal = true;
				// Storing the clamped seconds is what lets a later CheckSuspend show the coin box
				// without recalculating.
				PlayerPrefs.SetInt(NameDefines.SUSPEND_TIME_VAL, cal);

				SaveManager.Instance.SaveSuspendMoney(getMon);
			}
		}

		// 配布対象でコインボックスが未表示の場合は生成する
		if (isVal && !GameObject.Find("UICanvas").transform.FindChild("Coin_box"))
		{
			// The FindChild check skips creation when a child named Coin_box already exists, and
			// the new instance is given exactly that name, so at most one box is made.
			GameObject prefab = GetPrefabPass(null, "Coin_box", "Effect/Front");
			GameObject eff = Instantiate(prefab);
			// Passing false keeps the prefab's local layout rather than its world position under
			// the canvas.
			eff.transform.SetParent(GameObject.Find("UICanvas").transform, false);
			eff.name = "Coin_box";
		}

		// 起動して確認したらサスペンド時間を削除
		PlayerPrefs.DeleteKey(NameDefines.SUSPEND_TIME);
		PlayerPrefs.DeleteKey(NameDefines.SUSPEND_DPS);
	}

	// ステージ情報を取得
	public void GetStageData()
	{
		// Stage master data is chosen by nowBgCnt, and stageBossId is reset to 1 before the
		// background is redrawn.
		SaveManager.Instance.LoadStageMaster (PlayerParam.nowBgCnt);
		stageBossId = 1;
		BgCon.DispStage();
	}

	// ショップ情報を取得
	public void GetShopData()
	{
		// Four fixed rows of six strings each; descriptions may hold rich-text color tags, and the
		// last string names a shop node.
		shopData = new string[][]
		{
			new string[] { "1", "銀貨大量獲得", "大量の銀貨を獲得する", "0", "100", "ShopNodeMoney"},
			new string[] { "2", "スキルリセット", "全スキルを再使用可能にする", "0", "100", "ShopNodeSkillReset"},
			new string[] { "3", "神器の証", "1度だけ転生時の獲得<color=red>神器のかけら</color>が1.5倍", "0", "100", "ShopNodeKakeraBoost"},
			new string[] { "4", "魂の証", "1度だけ転生時の獲得<color=red>魂のかけらが</color>1.5倍", "0", "100", "ShopNodeSpilitBoost"}
		};
	}

	/// <summary>
	/// Gold is not changed locally; point, type and id are passed to HttpManager together with this
	/// component.
	/// </summary>
	public void AddGold(int point, int type = 0, int id = 0)
	{
		// サーバー側の値も注意
		HttpManager.Instance.UpdateGold(gameObject.GetComponent<GameParam>(), point, type, id);
	}

	IEnumerator CheckSusForStart()
	{
		// The three-second wait happens only when a suspend record exists; otherwise the coroutine
		// ends at once.
		if (PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME) ||
			PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL)) {
			yield return new WaitForSeconds(3f);
			CheckSuspend();
		}
	}

	// テストサスペンド用
	public void TestSus1()
	{
		// Writes a suspend start and DPS the same way OnApplicationPause does, but bases the time
		// on HttpManager's awake timestamp.
		PlayerPrefs.SetString(NameDefines.SUSPEND_DPS, GameObject.Find("Dps").GetComponent<CalcDps>().totalDps.ToString());
		Debug.Log(PlayerPrefs.GetString(NameDefines.SUSPEND_DPS));

		PlayerPrefs.SetInt(NameDefines.SUSPEND_TIME, (HttpManager.Instance.awakeTimeStamp +
			(int)Time.realtimeSinceStartup));
		Debug.Log(PlayerPrefs.GetInt(NameDefines.SUSPEND_TIME));

	}

	public void TestSus2()
	{
		// Fetches the server timestamp and recomputes the suspend reward only to log it; nothing
		// is saved or paid here.
		StartCoroutine(HttpManager.Instance.requestWWW(HttpManager.Instance.HostUrl + "/time/timestamp",
			null,
			(www) =>
		{
			LitJson.JsonData jdata = LitJson.JsonMapper.ToObject(www.text);

			// サスペンド時間チェック (開始時と終了時から計算する)
			int end        = int.Parse(jdata[0].ToString());
			int start      = PlayerPrefs.GetInt(NameDefines.SUSPEND_TIME);
			int cal        = end - start;

			Debug.Log("wake : " + HttpManager.Instance.awakeTimeStamp + " now : " + end + " sus : " + start + " cal : " + cal);

			// 起動時と前持続が計算できていない場合はDPSとボス挑戦中情報を使用して計算し、ネットワークに保存する
			string calDps = PlayerPrefs.GetString(NameDefines.SUSPEND_DPS);
			BigInteger toBigDps = BigInteger.Parse(calDps);

			// 最大取得時間は48時間で設定
			int maxTime = 5;
			cal = cal <= 34560 * maxTime ? cal : 34560 * maxTime;

			Debug.Log("cal : " + cal + " * dps : " + toBigDps + " * money : " + Usually.Boss.CalcDropMoneyUsingType() + " / Hp : " + Usually.Formula.GetBossHpBig(PlayerParam.nowStage));

			BigInteger getMon = cal * toBigDps * Usually.Boss.CalcDropMoneyUsingType()
				/ Usually.Formula.GetBossHpBig(PlayerParam.nowStage);

			Debug.Log (getMon);

			// サスペンド加算の場合
			if (PlayerParam.upRateSusMoney > 0) {
				getMon += getMon * PlayerParam.upRateSusMoney / 100;
				Debug.Log (getMon);
			}
		}));
	}

}
