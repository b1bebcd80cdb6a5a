using UnityEngine;

/// <summary>
/// Boss-button handler: it retreats from a return-match boss when the shared Timer runs out, or
/// starts a rematch when pushed.
/// </summary>
public class BossBtn : MonoBehaviour {

	// 牽引用オブジェ
	Timer TimerScript;
	Boss Boss;
	SpBossBtn SpBossBtn;

	UsuallyFind Usually;

	// タイマー関連
	float timeleft; 		// 制限時間を専用
	bool doCount;
	
	Animator animator;
	
	// Use this for initialization
	void Start () {
		// 子を指して格納
		InitParam();
	}
	
	void InitParam() {
		// ゲーム開始時は見つからないので戦闘開始直後見つかったら
		if (TimerScript == null) {
			// TimerScript doubles as the "already initialised" flag, so these lookups happen once.
			TimerScript = transform.parent.FindChild("Timer").GetComponent<Timer>();
			Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
			SpBossBtn = transform.parent.FindChild ("SpBossBtn").GetComponent<SpBossBtn>();
			
			doCount = false;

			animator = GetComponent<Animator>();
			// The button starts in its rematch ("Retry") state.
			animator.SetTrigger("Retry");
		}
		// The Boss object can only be found after battle has started, so it is looked up until found.
		if (Boss == null && GameObject.Find ("Boss") != null) {
			Boss = GameObject.Find ("Boss").GetComponent<Boss>();
		}
		
		// 5ウェーブ突破後のみ表示
		if (Usually.Player.nowWave < 5) {
			// Runs on every call, so the button stays hidden until wave 5 is reached.
			Usually.ObjSetActive(gameObject, false);
		}
	}

	// Update is called once per frame
	void Update () {
		
		// 制限時間減らす
		if (doCount) {
			// 制限時間を過ぎたら
			if (TimerScript.limit <= 0.0f) {
				// The Timer counts limit down; this script only watches for zero.
				retreat();
			}
		}
	}
	
	// はじめからボスに戻る
	public void UpdateDispArea(int bossType) {
		
		InitParam();
		
		// リターンマッチボスの場合
		if (bossType == 2) {
		
			// Turns the button on here because InitParam may just have turned it off below wave 5.
			if (!gameObject.activeSelf) { gameObject.SetActive(true); }
			
			doCount = true;
			
			animator.SetTrigger("Escape");
			
			// Gives the return match 30 seconds, shared with SpBossBtn through the same Timer.
			TimerScript.limit = 30.0f;
		}
	}
	
	// 操作中止
	public void StopUpdate() {
		
		InitParam();
		
		// Has no effect unless a return match is running, so repeated calls are harmless.
		if (!doCount) { return; }
		
		// ステージボスでないなら非表示に
		if (!Boss.isStageBoss && gameObject.activeSelf) {
			gameObject.SetActive(false);
		} else {
			animator.SetTrigger("Retry");
		}
		
		// Zeroing the limit with doCount false keeps Update from calling retreat a second time.
		TimerScript.limit = 0.0f;
		doCount = false;
	}

	public void PushButton() {
		
		AudioManager.Instance.PlaySE(NameDefines.MENU_SELECT_SE);
		
		// リターンマッチボスの場合
		if (doCount) {
			// doCount set means a return match is running, so pushing the button gives it up.
			retreat();
			
		// 通常ボスの場合
		} else {
			ReturnMatch();
		}
	}
	
	// 断念リターンマッチ
	public void retreat() {
		// StopUpdate must come first so the time-out check won't fire again while retreating.
		StopUpdate();
		
		// アニメ
		animator.SetTrigger("Retry");
		
		// リセット後、再戦チラ見
		Boss.EscapeOrBattle(1);
		
		// 初敗北なら
		if (PlayerPrefs.HasKey(NameDefines.BOSS_LOSE) == false) {
			// 記憶
			PlayerPrefs.SetInt(NameDefines.BOSS_LOSE, 1);
			// 未読ブックマーク表示
			StartCoroutine(Usually.Player.DispNewMark(180, new Vector2(978.0f, -197.0f), new Vector3(1.0f, 1.0f, 1.0f), GameObject.Find ("UICanvas").gameObject));
			// インフォ表示
			GameObject.Find ("InfoCanvas").transform.FindChild("InfoMenu").GetComponent<InfoMenu>().DispStart(NameDefines.BOSS_LOSE);
		}
	}

	// 再戦
	public void ReturnMatch() {
		
		// Ends any SP boss countdown first, since both buttons share one Timer.
		SpBossBtn.StopUpdate();
		
		UpdateDispArea(2);
		
		// ボスのリセットおよびステージ戻り戦闘
		Boss.EscapeOrBattle(2);
	}

	/// <summary>
	/// Shows the button again after an SP retreat; it is hidden again at once unless the boss is a
	/// stage boss.
	/// </summary>
	public void ForceDisp() {
	
		// 非表示なら
		if (!gameObject.activeSelf) {
		
			// 表示
			gameObject.SetActive(true);
			
			// アニメター格納
			if (animator == null) {
				animator = GetComponent<Animator>();
			}
			
			// ステージボスでないなら非表示に
			if (!Boss.isStageBoss && gameObject.activeSelf) {
				gameObject.SetActive(false);
			} else {
				animator.SetTrigger("Retry");
			}
		}
	}
}
