/*
 * Pays out coins saved under the suspend key. If no key is stored, GetSuspendMoney destroys the
 * object. Otherwise it shows an interstitial ad, passing this object. Either ad callback, closed
 * or not displayed, runs DoGet, which shows the coin effect, deletes the key, adds the coins and
 * destroys the object.
 */
using UnityEngine;
using System.Numerics;

public class CalcSuspendMoney : MonoBehaviour {

	AdfurikunUtility AdUtil;

	public void GetSuspendMoney() {
		
		if (!PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL)) {
			Destroy(gameObject);
			return;
		}
		
		// アドフリくん取得
		AdUtil = GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>();
		
		// インタースティシャル広告を表示
		AdUtil.showIntersAd(gameObject, 0);
	}
	
	void DoGet() {
		
		// 石化数を受け取る
        BigInteger stoneVal = SaveManager.Instance.LoadSuspendMoneydata();
		
		// エフェクトテキスト作成
		string effectText = DigitManager.Instance.ConDigitText(stoneVal) + "枚獲得";
		
		// コインのテキストパターン
		string effectTextPattern = "coin";
		
		SingletonMonoBehaviour<EffectManager>.Instance.DispEffectText(effectText,effectTextPattern,true);
		
		// コイン獲得演出後このデータを削除
		SingletonMonoBehaviour<EffectManager>.Instance.GetCoinSup(3, true);
	    // Deleting the key stops a later GetSuspendMoney from paying out again.
	    PlayerPrefs.DeleteKey(NameDefines.SUSPEND_TIME_VAL);
		
		// コインを与える
		GameObject.Find("PlayerParam").GetComponent<PlayerParam>().AddMoneyForBigInteger (stoneVal);
		
		// キャンセルなどでこれをずっと残さないように
		DestroyImmediate(gameObject);
	}

	// インタースティシャル広告非表示時
	public void AdfurikunIntersAdNotDisplayed(int index) {
		DoGet();
	}
		
	// インタースティシャル広告のクローズ時
	public void AdfurikunIntersAdClose(int index) {
		DoGet();
	}
}
