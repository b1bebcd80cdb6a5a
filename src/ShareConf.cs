/*
 * Shows a share confirmation panel with an image and a composed message, then posts it through
 * HttpManager or SocialManager depending on the share type. DispMenu must run before PushShare,
 * because it stores the shareType and msg that PushShare reads. PushShare always ends by
 * destroying the menu's own object, so any work that has to outlast the menu is started as a
 * coroutine on SocialManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameDefines;

/// <summary>
/// シェア確認メニュー (Prefabs/BigMenu/ShareConf、InfoCanvasの下に作られる)
/// </summary>
public class ShareConf : MonoBehaviour {

	// シェアの種類
	int shareType;
	// 投稿する文
	string msg;

	// メニューを表示.
	public void DispMenu(int type, Texture2D tex) {
		shareType = type;

		RawImage img = transform.FindChild("Image").GetComponent<RawImage>();
		if (tex != null) {
			// メインはスクショ.
			img.texture = tex;
		} else {
			// 転生は女神ちゃん.
			img.texture = Resources.Load<Texture2D>(SocialManager.Instance.GetOtherImgPath("rein"));
		}

		// 転生はSocialManager.ForceTweetと同じ文 (次の転生の回数). 初めての転生は済んだ回数.
		// 起動時(MissionStatus)にも開くので、UsuallyFindを通さずに取る.
		GameObject playerObj = GameObject.Find("PlayerParam");
		msg = string.Empty;
		if (!SnsShareType.SNS_TYPE_MAIN.Equals(type)) {
			int reinNum = playerObj.GetComponent<MissionStatus>().reinNum;
			// With reinNum 3, the first-reincarnation type shows 3 and any other non-main type
			// shows 4.
			msg = (SnsShareType.SNS_TYPE_REBORN_F.Equals(type) ? reinNum : reinNum + 1) + "回目の転生！\n";
		}
		msg += "ステージ：" + playerObj.GetComponent<PlayerParam>().nowStage.ToString() + "\n";
		msg += "秒間ダメージ：" + SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(GameObject.Find("Dps").GetComponent<CalcDps>().totalDps) + "\n";
		transform.FindChild("Text").GetComponent<Text>().text = msg;
	}

	// 投稿ボタン.
	public void PushShare() {
		AudioManager.Instance.PlaySE(NameDefines.MENU_SELECT_SE);

		if (SnsShareType.SNS_TYPE_MAIN.Equals(shareType)) {
			// スクショは保存済み.
			SingletonMonoBehaviour<HttpManager>.Instance.SnsShare(msg, shareType, SocialManager.Instance.GetScreenShotPath());
		} else if (SnsShareType.SNS_TYPE_REBORN_F.Equals(shareType)) {
			// 表示した文と女神ちゃん (メニューは閉じるのでSocialManagerで動かす).
			SocialManager.Instance.StartCoroutine(ShareRein(msg, shareType));
			// Stored as soon as the coroutine is started, before the share has run.
			PlayerPrefs.SetInt(NameDefines.SNS_REIN_F_FIN, 1);
		} else {
			// 転生の文と絵はSocialManagerが作る.
			SocialManager.Instance.ForceTweet(SnsShareType.SNS_TYPE_REBORN);
		}

		CloseMenu();
	}

	/// <summary>
	/// Static and run on SocialManager so it does not depend on this menu object, which CloseMenu
	/// destroys. It waits for MovePict on the goddess image, then shares using the screenshot path.
	/// </summary>
	static IEnumerator ShareRein(string text, int type) {
		yield return SocialManager.Instance.StartCoroutine(SocialManager.Instance.MovePict(SocialManager.Instance.GetOtherImgPath("rein")));
		SingletonMonoBehaviour<HttpManager>.Instance.SnsShare(text, type, SocialManager.Instance.GetScreenShotPath());
	}

	// 閉じる.
	public void CloseMenu() {
		Destroy(gameObject);
	}
}
