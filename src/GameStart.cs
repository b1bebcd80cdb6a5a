/*
 * Runs the startup loading screen: it starts the HTTP manager, checks the network, waits for login
 * and the version check, and downloads master data when a data update is needed. Progress is kept
 * in the shared step counter, which a chain of polling coroutines moves from 0 to maxStep. A
 * separate coroutine redraws the slider each frame from that counter. When both reach maxStep, the
 * bar is removed and the start, contact and re-download buttons appear. The start button is left
 * out on a forced update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameStart : Token
{
	/// <summary>
	/// Current stage, from 0 to maxStep. The sequence coroutines write it, and EdLoadingBar and
	/// PushReturnBtn read it.
	/// </summary>
	int step; //進行度
	int maxStep;
    GameObject LoadingObj;
	Slider LoadingBar;

    
	void Update(){
		// In Unity, the Escape key check also catches the Android back button.
		if (Input.GetKeyDown (KeyCode.Escape)) {
            PushReturnBtn();
		}
	}
	
	// Use this for initialization
    void Start()
    {
        // startPt is called only here, so a rerun through ReMDdata does not repeat it.
        SingletonMonoBehaviour<HttpManager>.Instance.startPt();
        DoGameStart();
    }

    void DoGameStart(){
		// Resetting to 0 lets a rerun from ReMDdata start the bar again from empty, and SetLoading
		// makes a new bar on each call.
		step = 0;
		maxStep = 5;
		
		//データ
		SetLoading ();
		
		//ネットワークチェック
		if(!SingletonMonoBehaviour<HttpManager>.Instance.GetNetworkStatus()) {
            // エラーウィンドウ
            GameObject window = GameObject.Find("LoadingCanvas").transform.FindChild("ErrorWindow").gameObject;
            window.SetActive(true);
            // step stays at 0 here, so the bar coroutine keeps running but never reaches its
            // finish branch.
            return;
		}else{
			step++;
			StartCoroutine(DoLogin());
			Debug.Log ("------------------ step : "+step);
		}
	}

	// ログイン
	IEnumerator DoLogin(){
		if (SingletonMonoBehaviour<HttpManager>.Instance.GetLoginStatus()) {
			step++;
			Debug.Log ("------------------ step : "+step);
			StartCoroutine (CheckVersiondata());
		}else{
			// Polls every half second by starting a fresh copy of itself instead of looping.
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(DoLogin());
		}
	}

	// バージョンチェックの準備
	IEnumerator CheckVersiondata() {
		//データ
		step++;
		Debug.Log ("------------------ step : "+step);
		StartCoroutine (CheckVersion());
		
		yield break;
	}
	
	// バージョンチェック
	IEnumerator CheckVersion (){
		if (SingletonMonoBehaviour<HttpManager>.Instance.checkVersion) {
			if (SingletonMonoBehaviour<HttpManager>.Instance.isForceUpdate) {
				Debug.Log ("force_update");
				// Jumping to maxStep makes the bar fill and finish. The finish branch then skips
				// the start button because isForceUpdate is set.
				step = maxStep;
                GameObject window = GameObject.Find("LoadingCanvas").transform.FindChild("ForceUpdate").gameObject;
                window.SetActive(true);
            }else
			if(SingletonMonoBehaviour<HttpManager>.Instance.isDataUpdate){	//バージョンが違う
				Debug.Log ("data_update");
				// Step 4 puts the bar at 80 of 100 while master data downloads.
				step = 4;
				//マスタデータ取得
				StartCoroutine (GetMasterData());
				Debug.Log ("------------------ step : "+step);
			}else{
				Debug.Log ("no_update");
				step = maxStep;
			}
		}else{
			yield return new WaitForSeconds(0.3f);
			StartCoroutine(CheckVersion());
		}
	}

	// MasterDataを取得
	IEnumerator GetMasterData(){
        // Waits for the HTTP manager's download coroutine to end before polling nowLoading.
        yield return StartCoroutine(SingletonMonoBehaviour<HttpManager>.Instance.GetMasterData());
        StartCoroutine(Loading());
    }

	// ロード待ち
	IEnumerator Loading(){
		if (!SingletonMonoBehaviour<HttpManager>.Instance.nowLoading) {
			step = maxStep; //100%.
			Debug.Log ("------------------ step : "+step);
		}else{
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(Loading ());
		}
	}
    #region 
    //URLを開く処理
    public void OpenUrlToStore()
    {
        string url = string.Empty;

        // Always uses the Android store address.
        url = GameDefines.Define.STORE_URL_ANDROID;

        // URLを開く.
        Application.OpenURL(url);
    }
    #endregion
    //ローディングシーンをリロード
    public void retryLoadingScene()
    {
        Application.LoadLevel("Loading");
    }
	
	void SetLoading(){
		//create
		GameObject _prefab = GetPrefabPass(null,"Loading", "UIParts");
		LoadingObj = Instantiate (_prefab);
		LoadingObj.transform.SetParent (GameObject.Find ("LoadingCanvas").transform, false);
		
		LoadingBar = LoadingObj.transform.FindChild ("Bar").GetComponent<Slider> ();
		LoadingBar.maxValue = 100;
        // ロードバー開始
	    StartCoroutine(EdLoadingBar (0));
	}
	
	// ロードバーを調整
	IEnumerator EdLoadingBar(int nowStep){
		// 終了
		if (nowStep == maxStep && step == maxStep) {
			//ok finish
			yield return new WaitForSeconds (0.2f);
			LoadingBar.value = LoadingBar.maxValue;
			yield return new WaitForSeconds (0.5f);
			Destroy (LoadingObj);
			// 強制アップデートじゃなければ、スタートボタンを表示。
            if (!SingletonMonoBehaviour<HttpManager>.Instance.isForceUpdate)
            {
                GameObject _prefab = GetPrefabPass(null, "StartBtn", "UIParts");
                GameObject StartBtn = Instantiate(_prefab);
                StartBtn.transform.SetParent(GameObject.Find("LoadingCanvas").transform, false);
                StartBtn.transform.SetSiblingIndex(1);
                StartBtn.name = "StartBtn";
            }
            // 問い合わせボタン
            GameObject Contact = GameObject.Find ("LoadingCanvas").transform.FindChild("ContactBtn").gameObject;
			Contact.SetActive (true);
            // 再マスタデータ取得
            GameObject ReMaster = GameObject.Find("LoadingCanvas").transform.FindChild("ReMasterBtn").gameObject;
            ReMaster.SetActive(true);
			yield break;
		}
		
		//progress
		if(nowStep < maxStep){
			if(nowStep != step){
				nowStep = step;
				// Jumps to the current stage's mark. maxValue/maxStep is 20, so step 3 gives 60.
				LoadingBar.value = LoadingBar.maxValue/maxStep * nowStep;
			}else{
				// While waiting for the next stage, the bar creeps 0.5 per frame while it is below
				// the mark plus 1, for example from 60 up to 61. This does not happen at step 4.
				if(nowStep + 1 != maxStep){
					if(LoadingBar.value < LoadingBar.maxValue/maxStep * nowStep + 1){
						LoadingBar.value += 0.5f;
					}
				}
			}
		}

		yield return null;
		// Restarts itself every frame, carrying how far the bar has caught up.
		StartCoroutine(EdLoadingBar (nowStep));
	}
	
	#region Contact
	//お問い合わせ
	public void PushContact () {
        SingletonMonoBehaviour<HttpManager>.Instance.sendMail();
	}
	#endregion
	
	
	#region reMDdata
    public void ReMDdata 	(){
        // Clears the saved data version key, then reruns the whole sequence with a new loading
        // bar.
        PlayerPrefs.DeleteKey ("DATA_VERSION_KEY");
		// 強制アップデート中はスタートボタンがない
		if (GameObject.Find ("LoadingCanvas/StartBtn") != null) {
			Destroy (GameObject.Find ("LoadingCanvas/StartBtn").gameObject);
		}
		
		DoGameStart ();
	}
	#endregion
	
	#region Return
	void PushReturnBtn () {
		// Ignored until loading reaches maxStep. After that, each press toggles the quit menu.
		if (step != maxStep) {
			return;
		}
            
        // アプリ終了確認画面を開く。
		GameObject window = GameObject.Find("LoadingCanvas").gameObject;
                        
		if (window.transform.FindChild("AppliCloseMenu").gameObject.activeSelf == false) {
			window.transform.FindChild("AppliCloseMenu").gameObject.SetActive (true);
		} else {
			window.transform.FindChild("AppliCloseMenu").gameObject.SetActive (false);
		}
	}
	#endregion
}
