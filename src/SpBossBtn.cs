/*
 * Drives a special-boss button that Update shows only while PlayerParam.spBossCnt is above 0.
 * Pressing it while no countdown runs stops the regular BossBtn, moves this button onto the
 * BossBtn's position, starts a 30-second Timer and calls Boss.EscapeOrBattle(3). Pressing it
 * again, or the timer reaching 0, calls retreat. Retreat restores the position, clears the timer,
 * calls EscapeOrBattle(1) and forces the BossBtn back into view. doCount marks that a countdown is
 * running.
 */
using UnityEngine;

public class SpBossBtn : MonoBehaviour {

	Timer TimerScript;
	Boss Boss;
	PlayerParam PlayerParam;
	
	BossBtn BossBtn;

	Animator animator;

	float timeleft; 		// 制限時間を専用
	float defTime; 			// 基準の制限時間を制限

	Vector3 defP;
	Vector3 moveP;

	public bool doCount;
	
	// Use this for initialization
	void Start () {
		
		PlayerParam = GameObject.Find ("PlayerParam").GetComponent<PlayerParam>();
		Boss = GameObject.Find ("Boss").GetComponent<Boss>();
		BossBtn = transform.parent.FindChild("BossBtn").GetComponent<BossBtn>();
		TimerScript = transform.parent.FindChild("Timer").GetComponent<Timer>();

		defP = transform.localPosition;
		// moveP is the BossBtn's position, so during the countdown this button sits where the
		// BossBtn is.
		moveP = transform.parent.FindChild("BossBtn").localPosition;

		animator = GetComponent<Animator>();
		animator.SetTrigger("SpBoss");
		
		// 処理するかどうか
		doCount = false;
	}

	void Update () {
		
		if (PlayerParam.spBossCnt > 0) {
			// 非表示なら
			if (!gameObject.activeSelf) {
				animator.SetTrigger("SpBoss");
				gameObject.SetActive(true);
			}
			
		} else {
		
			// 表示済みなら
			if (gameObject.activeSelf) {
				gameObject.SetActive(false);
			}
		}
		
		// 制限時間減らす
		if (doCount) {
			// 制限時間を過ぎたら
			if (TimerScript.limit <= 0.0f) {
				retreat();
			}
		}
	}
	
	// はじめからボスに戻る
	public void UpdateDispArea() {
		
		// 回数のない場合は表示させない
		if (PlayerParam.spBossCnt < 1) {
			return;
		}
		
		// 非表示なら
		if (!gameObject.activeSelf) { gameObject.SetActive(true); }

		// 邪魔なので位置シフト
		transform.localPosition = moveP;

		animator.SetTrigger("Escape");
		
		doCount = true;
		TimerScript.limit = 30.0f;
		
		// タイムバー設定
		TimerScript.TimeBarSlider.value = 30.0f;
	}
	
	// 操作中止
	public void StopUpdate() {

		// 邪魔なので元の位置に戻す
		transform.localPosition = defP;
		
		// The position is restored before this check, so it resets even when no countdown runs;
		// the rest applies only to an active countdown.
		if (!doCount) { return; }
		
		// 回数のない場合は表示させない
		if (PlayerParam.spBossCnt < 1 && gameObject.activeSelf) {
			gameObject.SetActive(false);
		} else {
			animator.SetTrigger("SpBoss");
		}
		
		TimerScript.limit = 0.0f;
		doCount = false;
	}
	
	public void PushSpBossBtn() {
	
		AudioManager.Instance.PlaySE(NameDefines.MENU_SELECT_SE);
		
		// リターンマッチボスの場合
		if (doCount) {
			retreat();
			
		// 通常ボスの場合
		} else {
			ReturnMatch();
		}
	}
	
	// 断念リターンマッチ
	public void retreat() {
	
		StopUpdate();
	
		// アニメ
		animator.SetTrigger("SpBoss");
		
		// リセット後、再戦チラ見
		Boss.EscapeOrBattle(1);
		
		BossBtn.ForceDisp();
	}

	// 再戦
	public void ReturnMatch() {
		
		// 通常ボスを退散
		BossBtn.StopUpdate();
		
		// SPモード選択
		UpdateDispArea();
		
		// ボスのリセットおよびステージ戻り戦闘
		Boss.EscapeOrBattle(3);
	}
}
