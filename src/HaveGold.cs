using UnityEngine;
using System.Numerics;
using UnityEngine.UI;

public class HaveGold : MonoBehaviour {

	// テキスト
	Text tex;
	
	// 牽引スクリプト
	UsuallyFind Usually;

	// Use this for initialization
	void OnEnable () {
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		tex = transform.FindChild("Text").GetComponent<Text>();
		
		// 金の数表示
		tex.text = Usually.Game.gold.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
		// 定期的に更新
		if (Time.frameCount % 20 == 0) {
		
			// 違うなら代入
			if (int.Parse(tex.text) != Usually.Game.gold) {
				// int.Parse expects the text to stay a plain integer written by this script.
				tex.text = Usually.Game.gold.ToString();
			}
		}
	}
}
