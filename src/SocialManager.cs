/*
 * Persistent singleton that prepares share images and opens the share dialog or posts directly.
 * Main-type shares capture the rendered frame as a PNG at a fixed temporary-cache path. They wait,
 * with NowLoading toggled around the wait, until that file opens exclusively, then build the
 * ShareConf dialog under InfoCanvas with the texture. ForceTweet copies a bundled illustration to
 * the same path for the reborn type, and sends text with any image through HttpManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;
using GameDefines;

public class SocialManager : SingletonMonoBehaviour<SocialManager> {

	// Awake.
	private void Awake() {
		// A duplicate instance destroys its own object, so only the first survives and persists
		// across scene loads.
		if(this != Instance) {
			Destroy(this.gameObject);
			return;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}

	// シェアボタンを押したとき.
	public void PushShareBtn(int type) {
		// The chosen type is stored in PlayerPrefs under SHARE_TYPE before any menu opens.
		PlayerPrefs.SetInt("SHARE_TYPE", type);
		// メインストーリーだったらスクリーンショットを撮ってからメニューを開く.
		if(SnsShareType.SNS_TYPE_MAIN.Equals(type)) {
			StartCoroutine(ScreenShot());
		} else {
			OpenMenu(type, null);
		}
	}

	// SS作る.
	private IEnumerator ScreenShot() {
		// もしSSメニューが開いていたら一端消しておく(後で再生成されるので).
		if(GameObject.Find("InfoCanvas").transform.FindChild("ShareConf") != null) {
			// An open ShareConf is removed so it is absent from the capture; OpenMenu recreates it
			// afterwards.
			Destroy(GameObject.Find("InfoCanvas").transform.FindChild("ShareConf").gameObject);
		}

		// レンダリング終わったタイミングで.
		yield return new WaitForEndOfFrame();
		// SS作る.
		var tex = SaveScreenShot();

		// ローディング始め.
		NowLoading(true);
		yield return new WaitForSeconds(0.5f);
		// SS保存され次第.
		yield return StartCoroutine(WaitSS());
		// ローディング終わり.
		NowLoading(false);

		// メニューを開く.
		OpenMenu(SnsShareType.SNS_TYPE_MAIN, tex);
	}

	// SSカレントにつくっちゃうからメッセージ表示で隠す.
	public IEnumerator MovePict(string path) {
		// SS作る.
		SaveOtherImage(path);

		// ローディング始め.
		NowLoading(true);
		yield return new WaitForSeconds(0.5f);
		// SS保存され次第.
		yield return StartCoroutine(WaitSS());
		// ローディング終わり.
		NowLoading(false);
	}

	// メニュー開く.
	private void OpenMenu(int type, Texture2D tex) {
		// メニュー作る.
		GameObject menu = Resources.Load("Prefabs/BigMenu/ShareConf") as GameObject;
		GameObject newMenu = Instantiate (menu);
		// Passing false keeps the prefab's local layout; the fixed name lets ScreenShot find and
		// remove it later.
		newMenu.transform.SetParent(GameObject.Find("InfoCanvas").transform, false);
		newMenu.name = "ShareConf";

		// 乱暴だけど子を呼ぶ.
		newMenu.GetComponent<ShareConf>().DispMenu(type, tex);
	}

	// とりあえずツイートするだけ.
	public void ForceTweet(int type) {
		StartCoroutine(DoForceTweet(type));
	}

	// とりあえずツイートするだけ.
	private IEnumerator DoForceTweet(int type) {
		// パスつくる.
		string imgPath = string.Empty;
		string msg = string.Empty;
		if(SnsShareType.SNS_TYPE_REBORN.Equals(type)) {
			// 女神ちゃん.
			imgPath = GetOtherImgPath("rein");
			// コメントつける.
			UsuallyFind Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
			// Shows reinNum plus one, e.g. a reinNum of 2 prints 3.
			msg = (Usually.Mission.reinNum + 1) + "回目の転生！\n";
			string exText = "ステージ：" + Usually.Player.nowStage.ToString() + "\n";
			exText += "秒間ダメージ：" + SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(GameObject.Find("Dps").GetComponent<CalcDps>().totalDps) + "\n";
			msg += exText;
		}
		
		msg += "\n【ぷちドラシル】\n";
		
		// SS作る (画像のある転生だけ; 他は画像なしで投稿).
		if (imgPath != string.Empty) {
			// MovePict writes the illustration to the cache file, and imgPath then points at that
			// file; other types send an empty path.
			yield return StartCoroutine(MovePict(imgPath));
			imgPath = GetScreenShotPath();
		}

		// つぶやく.
		SingletonMonoBehaviour<HttpManager>.Instance.SnsShare(msg, type, imgPath);
	}

	// スクリーンショットパス.
	public string GetScreenShotPath() {
		return Application.temporaryCachePath + "/image.png";
	}

	// 画像パスを返す.
	public string GetCharaImgPath(string name) {
		return "Image/CharaImg/" + name;
	}

	// 他画像パスを返す.
	public string GetOtherImgPath(string name) {
		return "Image/Illust/" + name;
	}

	// テクスチャ作った上にスクリーンショットも保存.
	private Texture2D SaveScreenShot() {
		// SS作る.
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		// ReadPixels copies the current screen, which is complete because ScreenShot calls this
		// after WaitForEndOfFrame.
		tex.ReadPixels( new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		
		// パス指定する.
		var fileName = GetScreenShotPath();
		
		// 保存する.
		using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
			using (var writer = new BinaryWriter(stream)) {
				writer.Write(tex.EncodeToPNG());
			}
		}

		// テクスチャも返す.
		return tex;
	}

	// 他画像.
	private void SaveOtherImage(string path) {
		// 画像取る.
		Texture2D readPict = Resources.Load<Texture2D>(path);
		readPict.Apply();
		
		// パス指定する.
		var fileName = GetScreenShotPath();
		
		// 保存する.
		using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
			using (var writer = new BinaryWriter(stream)) {
				writer.Write(readPict.EncodeToPNG());
			}
		}
	}

	// ロードが終わるまで.
	private IEnumerator WaitSS() {
		// ファイルパス.
		var fileName = GetScreenShotPath();
		// フラグ.
		var loadFlg = false;
		
		// ファイルが作られるまで.
		while(!loadFlg) {
			// レンダリング終わったタイミングで.
			yield return new WaitForEndOfFrame();
			
			// Polls once per frame. Opening with FileShare.None throws while the file is missing
			// or held elsewhere, and the loop repeats until an open succeeds.
			FileStream fileStream = null;
			bool fileOpenError = false;
			
			try {
				// ファイルを開けるか?.
				fileStream = new FileStream(
					fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None );
			} catch {
				// 失敗したぽ.
				fileOpenError = true;
			} finally {
				// Closes the probe handle at once so the file is free for the later upload.
				if (fileStream != null) {
					fileStream.Close();
				}
			}
			
			// エラー起こってないなら終わり.
			if(!fileOpenError) {
				loadFlg = true;
			}
		}

		yield return null;
	}
}
