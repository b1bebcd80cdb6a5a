/*
 * Shows a help panel whose body text, title and optional picture are chosen by matching the type
 * string against NameDefines constants. The first two types hide the picture; the last three show
 * it with a sprite named "soul", "artifact" or "coin" from the Atlas/UI sprites. A type that
 * matches none still activates the panel but leaves the previous text in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoMenu : MonoBehaviour {
	
	public void DispStart(string type){
		if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
		Text textar = transform.FindChild("TextArea/Text").GetComponent<Text>();
		Text scTitle = transform.FindChild("PageTitle/Text").GetComponent<Text>();

		GameObject bgImage = transform.FindChild ("Image").gameObject;
		// All sprites are loaded on every call, even for the types that hide the picture.
		Sprite[] effects = Resources.LoadAll<Sprite> ("Atlas/UI");
        if (NameDefines.SP_BOSS_APP.Equals(type)) {
			textar.text = "一定ステージおきに出現する<color=red>魂ボス</color>は倒すと<color=red>魂のかけら</color>を落とすぞ。";
			scTitle.text = "魂ボス";
			// Checking activeSelf first avoids calling SetActive when the state already matches.
			if (bgImage.activeSelf) {
				bgImage.SetActive (false);
			}
		} else if (NameDefines.BOSS_LOSE.Equals(type)) {
			textar.text = "ステージボスは<color=red>再戦</color>ボタンでもう一度戦うことができるぞ。ヴァルキリーやなかまを強くして再度挑戦しよう！";
			scTitle.text = "ステージボス";
			if (bgImage.activeSelf) {
				bgImage.SetActive (false);
			}
		} else if (NameDefines.CAN_EVO.Equals(type)) {
			textar.text = "<color=red>魂のかけら</color>を使用してなかまを進化させよう！なかまを<color=red>進化</color>させると<color=red>最大Lv</color>の解放と<color=red>進化スキル</color>の習得ができるぞ！";
			scTitle.text = "なかま進化";
			if (!bgImage.activeSelf) {
				bgImage.SetActive(true);
			}
			// Array.Find returns null when no sprite has this name, which leaves the Image without
			// a sprite.
			bgImage.GetComponent<Image>().sprite = System.Array.Find (effects, sprite => sprite.name.Equals ("soul"));
		}
        else if (NameDefines.WEAPON_INFO.Equals(type))
        {
			textar.text = "<color=red>神器のかけら</color>を使用して<color=red>装備</color>を獲得しよう。<color=red>装備</color>はステージを優位に進めるための様々な効果を持っているぞ！";
			scTitle.text = "装備獲得";
			if (!bgImage.activeSelf) {
				bgImage.SetActive(true);
			}
			bgImage.GetComponent<Image>().sprite = System.Array.Find (effects, sprite => sprite.name.Equals ("artifact"));
		}else if(NameDefines.SUSPEND_GET.Equals(type)){
			textar.text = "広告を見るとゲームをプレイしない時間になかまが稼いでくれた<color=red>銀貨</color>を獲得できるぞ！";
			scTitle.text = "放置銀貨";
			if (!bgImage.activeSelf) {
				bgImage.SetActive(true);
			}
			bgImage.GetComponent<Image>().sprite = System.Array.Find (effects, sprite => sprite.name.Equals ("coin"));
		}
	}

	public void CloseMe(){
		gameObject.SetActive (false);
	}
}
