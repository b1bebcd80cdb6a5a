/*
 * Keeps a running damage-per-second figure in a Text. UpdateDps adds steady damage to totalDps.
 * AddValDps adds a temporary extra that Update shows on top of that total, draining it every 40
 * frames.
 */
using UnityEngine;
using System.Numerics;
using UnityEngine.UI;

public class CalcDps : MonoBehaviour {

	// テキスト
	Text dpsText;
	
	// タイマー関連
	float timeleft; 		// 制限時間を専用
	
	// 現DPS表示
	public BigInteger totalDps = new BigInteger(0);
	BigInteger nowDps = new BigInteger(0);
	bool isValAtk;		// バリアブル攻撃の場合
	BigInteger valDps = new BigInteger(0);

	BigInteger subNum = new BigInteger(0);	

	void Start() {
	
		// 他の攻撃中でないとする
		isValAtk = false;
	
		dpsText = gameObject.GetComponent<Text>();
		dpsText.text = DigitManager.Instance.ConDigitText(totalDps);

		nowDps = totalDps;
		dpsText.text = DigitManager.Instance.ConDigitText(totalDps);
	}
	
	// Update is called once per frame
	void Update () {
	
		// 定期的にDPSを更新
		if (Time.frameCount % 40 == 0 && isValAtk) {
		
			if (valDps <= 0) {
				valDps = 0;
				subNum = 0;
				isValAtk = false;
			}
			
			// 現DPS
			nowDps = totalDps + valDps;
			dpsText.text = DigitManager.Instance.ConDigitText(nowDps);
			
			if (subNum > 0) {
				valDps -= subNum;
			}
		}
	}
	
	/// <summary>
	/// A zero damage passed to UpdateDps still counts as 1. Here the drain step is a third of the
	/// pending extra, or at least 1. For example, adding 90 shows +90, +60 and +30 on three ticks.
	/// On the fourth tick it shows +0 and clears isValAtk.
	/// </summary>
	public void AddValDps(BigInteger damage) {
		// バリアブル攻撃中
		valDps += damage;
		isValAtk = true;
		
		// 0まで長いので分母減らす
		subNum = (valDps/3 <= 0) ? 1 : valDps/3;
	}
	
	public void UpdateDps(BigInteger damage) {
		
		// 恒常攻撃
		if (damage == 0) { damage = 1; }
		
		totalDps += damage;
		
		// バリアブル攻撃中でなければ恒常攻撃のみ反映
		if (!isValAtk) {
		
			// スクリプト切り替わってるなら
			if (dpsText == null) { dpsText = gameObject.GetComponent<Text>(); }
		
			dpsText.text = DigitManager.Instance.ConDigitText(totalDps);
		}
	}
}
