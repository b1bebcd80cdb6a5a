/*
 * Runs one surprise character on screen. Left untouched, it counts down 10 seconds and destroys
 * itself; for the rare tweet type it first deletes the stored rare-tweet day key. PushSurprise
 * stops that countdown and starts TouchAnimation. TouchAnimation plays the touch animation and a
 * sound, and waits 1.8 seconds. It then opens the CmMenu for a movie reward, runs the rare
 * surprise, or runs the surprise of surpriseType, and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SurpriseChara : MonoBehaviour {

	// 牽引用スクリプト
	UsuallyFind Usually;
	
	// サプライズ用スクリプト
	SurpriseBox Surprise;
	
	// CmMenuスクリプト
	CmMenu CmMenu;
	
	// サプライズの種類
	public int surpriseType;

	// 動画映像用のフラグ
	public bool isMovie;
	
	// 消えるまでの時間
	float dispTime;

	// 経過時間をカウントするか
	bool doCounter;

	// タッチによって閉じたか
	bool isTouch;

	void Start() {
	
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		Surprise = GameObject.Find ("PlayerParam").GetComponent<SurpriseBox>();
		CmMenu = GameObject.Find("BigMenus").transform.FindChild("CmMenu").GetComponent<CmMenu>();
		
		dispTime = 10.0f;
		
		doCounter = true;
		
		isTouch = false;
	}

	// Update is called once per frame
	void Update () {
	
		// リワード振ってないか
		if (doCounter) {
		
			dispTime -= Time.deltaTime;
			
			// 時間になったら
			if (dispTime <= 0.0f) {
				// %獲得できるリワードなら
				if (surpriseType == Surprise.suTypeRareTweet) {
					PlayerPrefs.DeleteKey(NameDefines.SNS_RARE_TWEET_DAY);
				}
				
				// 自身消す
				Destroy (gameObject);
			}
		}
	}
	
	public void PushSurprise() {
		doCounter = false;
		StartCoroutine(TouchAnimation());
	}

	IEnumerator TouchAnimation() {

		Animator anime = GetComponent<Animator>();

		// isTouch limits the trigger and sound to the first press.
		if (isTouch == false) {
			anime.SetTrigger("Touch");
			isTouch = true;
			if (Surprise.charaType < 3) {
				AudioManager.Instance.PlaySE(NameDefines.ART_GET_SURPORT);
			} else {
				AudioManager.Instance.PlaySE(NameDefines.LVUP_SE);
			}
		}
		
		// 1.8秒停止
		yield return new WaitForSeconds(1.8f);
		
		// 動画リワード振った場合
		if (isMovie) {
			Usually.OpenBigMenu("CmMenu");
			CmMenu.InitParam(surpriseType);
		
		// %獲得できるリワードなら
		} else if (surpriseType == Surprise.suTypeRareTweet) {
			Surprise.DoRareSurprise();
		
		} else {
			Surprise.DoSurprise(surpriseType);
		}
		
		
		// 自身消す
		Destroy (gameObject);
	}
}
