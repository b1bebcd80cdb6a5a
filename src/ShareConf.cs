using UnityEngine;
using UnityEngine.UI;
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

		// 転生はSocialManager.ForceTweetと同じ文.
		// 起動時(MissionStatus)にも開くので、UsuallyFindを通さずに取る.
		GameObject playerObj = GameObject.Find("PlayerParam");
		msg = string.Empty;
		if (!SnsShareType.SNS_TYPE_MAIN.Equals(type)) {
			msg = (playerObj.GetComponent<MissionStatus>().reinNum + 1) + "回目の転生！\n";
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
		} else {
			// 転生の文と絵はSocialManagerが作る.
			SocialManager.Instance.ForceTweet(SnsShareType.SNS_TYPE_REBORN);
			if (SnsShareType.SNS_TYPE_REBORN_F.Equals(shareType)) {
				PlayerPrefs.SetInt(NameDefines.SNS_REIN_F_FIN, 1);
			}
		}

		CloseMenu();
	}

	// 閉じる.
	public void CloseMenu() {
		Destroy(gameObject);
	}
}
