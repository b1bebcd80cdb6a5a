/*
 * Keeps one object alive across scenes to talk to the game server. On Start it logs in with the
 * stored member ID and saves the ID the server returns. It then derives the server time at launch
 * and checks the app and data versions, which are chained inside the same coroutine. Public flags
 * (checkVersion, isForceUpdate, nowLoading, isUpdateGold) let other scripts poll progress. Every
 * request URL passes through AddMemberId. requestWWW also copies any gold answer into GameParam
 * before its callback runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// サーバー通信マネージャー (Loadingシーンに置き、DontDestroyOnLoadで保持)
/// 起動時にログイン、サーバー時刻、バージョンチェックを行う。
/// 全ての通信に会員ID(member_id)をクエリで付ける。
/// </summary>
public class HttpManager : SingletonMonoBehaviour<HttpManager>
{
	// アプリのバージョン
	public const string APP_VERSION = "1.0.0";
	// お問い合わせ先
	const string CONTACT_MAIL = "support@example.com";

	// PlayerPrefsキー
	public const string MEMBER_ID_KEY = "MEMBER_ID";					// string 会員ID
	/// <summary>
	/// SaveManager.GetMaster reads these two keys, so the master JSON and its version must always
	/// be written together, as GetMasterData does.
	/// </summary>
	public const string DATA_VERSION_KEY = "DATA_VERSION_KEY";		// string 保存したマスタデータのバージョン
	public const string MASTER_DATA_KEY = "MASTER_DATA";				// string マスタデータ(JSON)

	// サーバーURL (Resources/Settings/HostUrl)
	public string HostUrl;
	// 起動時のサーバー時刻 - 起動からの秒数
	public int awakeTimeStamp;

	public bool checkVersion;		// バージョンチェック済み
	public bool isForceUpdate;		// 強制アップデート
	public bool nowLoading;			// マスタデータ取得中
	public bool isUpdateGold;		// 金貨更新中

	private bool isLogin;
	private bool isLoginRunning;
	private bool isStartPtWait;
	private string memberId = string.Empty;
	/// <summary>
	/// Stays empty until CheckVersion succeeds; isDataUpdate compares against it, so read
	/// isDataUpdate only once checkVersion is true.
	/// </summary>
	private string dataVersion = string.Empty;	// サーバーのマスタデータバージョン

	// マスタデータ更新が必要か (保存したバージョンがサーバーと違う、または無い)
	public bool isDataUpdate
	{
		get
		{
			// True when no master JSON is stored or the stored version differs from the server's;
			// e.g. stored "3" and server "4" gives true, and GetMasterData then stores "4" so it
			// turns false.
			return !PlayerPrefs.HasKey(MASTER_DATA_KEY) || PlayerPrefs.GetString(DATA_VERSION_KEY, string.Empty) != dataVersion;
		}
	}

	void Awake()
	{
		// A second copy of this object, such as one from reloading the Loading scene, removes
		// itself so only the Instance keeps running.
		if (this != Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);

		// Trailing whitespace and a trailing '/' are removed so that appending paths starting with
		// '/' never gives a double slash.
		HostUrl = Resources.Load<TextAsset>("Settings/HostUrl").text.Trim().TrimEnd('/');
		// Empty until the first successful login; the login reply supplies the ID that is kept
		// from then on.
		memberId = PlayerPrefs.GetString(MEMBER_ID_KEY, string.Empty);
	}

	void Start()
	{
		StartCoroutine(DoLogin());
	}

	#region 状態
	public bool GetNetworkStatus()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public bool GetLoginStatus()
	{
		// 失敗していたらやり直す
		if (!isLogin && !isLoginRunning && GetNetworkStatus())
		{
			// Calling this status check also restarts a failed login, but only when none is
			// running and the device has a network.
			StartCoroutine(DoLogin());
		}
		return isLogin;
	}
	#endregion

	#region ログイン・時刻・バージョン
	IEnumerator DoLogin()
	{
		// Prevents two logins running at once and skips the attempt while offline; isLoginRunning
		// is cleared on every exit path below so a retry stays possible.
		if (isLoginRunning || !GetNetworkStatus())
		{
			yield break;
		}
		isLoginRunning = true;

		WWWForm form = new WWWForm();
		form.AddField("member_id", memberId);
		WWW www = new WWW(HostUrl + "/member/login", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("login error : " + www.error);
			isLoginRunning = false;
			yield break;
		}
		// The server's member_id replaces the local one and is stored, so a first-time empty ID
		// becomes a real one here.
		memberId = JsonMapper.ToObject(www.text)["member_id"].ToString();
		PlayerPrefs.SetString(MEMBER_ID_KEY, memberId);

		// サーバー時刻
		www = new WWW(AddMemberId(HostUrl + "/time/timestamp"));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("timestamp error : " + www.error);
			isLoginRunning = false;
			yield break;
		}
		// Seconds since launch are subtracted so that awakeTimeStamp plus
		// Time.realtimeSinceStartup gives the current server time; e.g. server 1000000 at 12.7 s
		// after launch stores 999988.
		awakeTimeStamp = int.Parse(JsonMapper.ToObject(www.text)[0].ToString()) - (int)Time.realtimeSinceStartup;
		PlayerPrefs.SetInt(NameDefines.AWAKE_TIME, awakeTimeStamp);
		PlayerPrefs.Save();

		// Login counts as done before the version check, so a failed version check leaves isLogin
		// true and checkVersion false.
		isLogin = true;
		isLoginRunning = false;

		yield return StartCoroutine(CheckVersion());
	}

	IEnumerator CheckVersion()
	{
		WWW www = new WWW(AddMemberId(HostUrl + "/version/check") + "&app_version=" + Uri.EscapeDataString(APP_VERSION));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("version error : " + www.error);
			yield break;
		}
		JsonData jdata = JsonMapper.ToObject(www.text);
		dataVersion = jdata["data_version"].ToString();
		// force_update must come back as a JSON integer; only the value 1 forces an update.
		isForceUpdate = (int)jdata["force_update"] == 1;
		checkVersion = true;
	}

	// マスタデータ取得・保存
	public IEnumerator GetMasterData()
	{
		// nowLoading stays true for the whole loop, so callers can wait on it; the loop has no
		// retry limit and retries every 2 seconds until the server answers without error.
		nowLoading = true;
		while (nowLoading)
		{
			WWW www = new WWW(AddMemberId(HostUrl + "/master/data"));
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				JsonData jdata = JsonMapper.ToObject(www.text);
				// The raw reply is stored as-is and its own data_version is stored beside it,
				// which is what makes isDataUpdate false afterwards.
				PlayerPrefs.SetString(MASTER_DATA_KEY, www.text);
				PlayerPrefs.SetString(DATA_VERSION_KEY, jdata["data_version"].ToString());
				PlayerPrefs.Save();
				nowLoading = false;
			}
			else
			{
				// 取れるまで再取得
				Debug.Log("master data error : " + www.error);
				yield return new WaitForSeconds(2f);
			}
		}
	}
	#endregion

	#region 通信
	// GET (formがnull) / POST
	public IEnumerator requestWWW(string url, WWWForm form, Action<WWW> callback)
	{
		// A null form sends a GET; any form, even an empty one, sends a POST.
		WWW www = (form == null) ? new WWW(AddMemberId(url)) : new WWW(AddMemberId(url), form);
		yield return www;
		// On a transport error the callback is not called at all.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("http error : " + url + " : " + www.error);
			yield break;
		}
		// 金貨の答えは所持金貨に入れる (ショップは使う前に聞き直す)
		if (url.EndsWith("/gold/get_gold") && GameObject.Find("PlayerParam") != null)
		{
			// The gold reply updates GameParam.gold before the callback runs, and only when a
			// PlayerParam object is in the scene.
			SetGold(GameObject.Find("PlayerParam").GetComponent<GameParam>(), www.text);
		}
		if (callback != null)
		{
			callback(www);
		}
	}

	// 課金 (JSONをPOST) エラーでもステータスを見るのでコールバックする
	public IEnumerator purchaseWWW(string url, string json, Action<WWW> callback)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		// The JSON string is posted as a UTF-8 body with a JSON content type.
		WWW www = new WWW(AddMemberId(url), System.Text.Encoding.UTF8.GetBytes(json), headers);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("payment error : " + www.error);
		}
		// Unlike requestWWW, the callback runs even after an error so the caller can read the
		// response status.
		if (callback != null)
		{
			callback(www);
		}
	}

	string AddMemberId(string url)
	{
		// Adds the escaped member ID with '?' or '&' as needed; CheckVersion then appends
		// app_version with '&' because this always leaves a query string.
		return url + (url.Contains("?") ? "&" : "?") + "member_id=" + Uri.EscapeDataString(memberId);
	}
	#endregion

	#region 金貨
	// 所持金貨を取得
	public void GetMemberGold()
	{
		// The result is not returned; requestWWW writes it into GameParam.gold when the reply
		// arrives.
		StartCoroutine(requestWWW(HostUrl + "/gold/get_gold", null, null));
	}

	// 金貨の増減 (サーバー側で0未満にはならない)
	public void UpdateGold(GameParam game, int point, int type, int id)
	{
		StartCoroutine(DoUpdateGold(game, point, type, id));
	}

	IEnumerator DoUpdateGold(GameParam game, int point, int type, int id)
	{
		// Other scripts can poll this flag while the update is in flight; it is cleared at the end
		// whatever the outcome.
		isUpdateGold = true;
		WWWForm form = new WWWForm();
		form.AddField("point", point);
		form.AddField("type", type);
		form.AddField("id", id);
		WWW www = new WWW(AddMemberId(HostUrl + "/gold/update"), form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("gold update error : " + www.error);
		}
		// 足りない時(409)も現在の金貨が返る
		if (www.text.StartsWith("{"))
		{
			// Any reply body that starts like a JSON object is applied, including error replies
			// that still carry the current gold.
			SetGold(game, www.text);
		}
		isUpdateGold = false;
	}

	void SetGold(GameParam game, string json)
	{
		if (game == null)
		{
			return;
		}
		// The gold field is parsed as an int; a missing field or a non-integer value throws here.
		game.gold = int.Parse(JsonMapper.ToObject(json)["gold"].ToString());
	}
	#endregion

	#region ランキング
	// 起動
	public void startPt()
	{
		// Keeps at most one start request waiting for login; the flag is cleared just before
		// sending, so later calls can queue another.
		if (isStartPtWait)
		{
			return;
		}
		isStartPtWait = true;
		StartCoroutine(SendStartPt());
	}

	IEnumerator SendStartPt()
	{
		// ログインを待つ
		while (!isLogin)
		{
			// Polls every half second; nothing here restarts a failed login, so this waits until
			// another caller's retry succeeds.
			yield return new WaitForSeconds(0.5f);
		}
		isStartPtWait = false;
		// An empty form is passed so the request goes out as a POST.
		yield return StartCoroutine(requestWWW(HostUrl + "/ranking/start", new WWWForm(), null));
	}

	// ステージ到達
	public void addStagePt()
	{
		WWWForm form = new WWWForm();
		// Needs the PlayerParam object in the scene; the current stage is read at call time.
		form.AddField("stage", GameObject.Find("PlayerParam").GetComponent<PlayerParam>().nowStage);
		StartCoroutine(requestWWW(HostUrl + "/ranking/stage", form, null));
	}

	// 転生
	public void reinPt()
	{
		WWWForm form = new WWWForm();
		form.AddField("rein", GameObject.Find("PlayerParam").GetComponent<MissionStatus>().reinNum);
		StartCoroutine(requestWWW(HostUrl + "/ranking/rein", form, null));
	}
	#endregion

	#region お問い合わせ・シェア
	public void sendMail()
	{
		string subject = "お問い合わせ";
		string body = "会員ID : " + memberId + "\nアプリバージョン : " + APP_VERSION + "\n\nお問い合わせ内容をご記入ください。\n";
		// The member ID and app version go into the mail body, and both subject and body are
		// escaped for the mailto URL.
		Application.OpenURL("mailto:" + CONTACT_MAIL + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}

	// SNSへ投稿 (文と画像をサーバーへ)
	public void SnsShare(string msg, int type, string imagePath)
	{
		WWWForm form = new WWWForm();
		form.AddField("type", type);
		form.AddField("msg", msg);
		// The screenshot is attached only if the file exists; otherwise only the type and message
		// are sent.
		if (File.Exists(imagePath))
		{
			form.AddBinaryData("image", File.ReadAllBytes(imagePath), Path.GetFileName(imagePath), "image/png");
		}
		StartCoroutine(requestWWW(HostUrl + "/sns/share", form, null));
	}
	#endregion
}
