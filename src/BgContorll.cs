/*
 * Shows the stage background, the stage icon with its stage number, and the wave counter.
 * InitParam must have run before Start or DispStage, because it fills every UI reference they use
 * by looking up PlayerParam and children of UICanvas. DispStage loads both textures from Resources
 * by the same stageBgId and then calls DispWave. DispWave shows the wave counter at wave 0 and
 * hides it at wave 5.
 */
using UnityEngine;
using System.Numerics;
using UnityEngine.UI;

public class BgContorll : Token {

	// 牽引用オブジェ
	UsuallyFind Usually;
	
	// PlayerParamスクリプト
	PlayerParam Player;
	
	// GameParamスクリプト
	GameParam GameParam;

	// Waveオブジェクト
	GameObject Wave;
	
	// ステージアイコン
	GameObject StageIcon;
	
	// ステージアイコンテクスチャ
	RawImage stageIconTexture;
	
	// ステージテキスト
	Text stageText;

	// ウェーブテキスト
	Text nowWave;
	
	// ステージ背景テクスチャ
	RawImage stageTexture;
	
	public void InitParam() {
		
		// The player and game parameters both come through the UsuallyFind component on the
		// PlayerParam object.
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		GameParam = Usually.Game;
		
		// プレイヤーステータス
		Player = Usually.Player;
		
		// ステージアイコンを探して格納
		StageIcon = GameObject.Find ("UICanvas").transform.FindChild ("StageIcon").gameObject;
		
		// ステージ背景テクスチャを探して格納
		stageTexture = transform.FindChild ("BgTexture").GetComponent<RawImage>();

		// ステージアイコンテクスチャを探して格納
		stageIconTexture = StageIcon.transform.FindChild ("IconTexture").GetComponent<RawImage>();
		
		// ステージアイコン数値を探して格納
		stageText = StageIcon.transform.FindChild("Text").GetComponent<Text>();
		
		// Waveを探して格納
		Wave = GameObject.Find ("UICanvas").transform.FindChild ("Wave").gameObject;
		
		// 現在のウェーブ数値を探して格納
		nowWave = Wave.transform.FindChild("Now").GetComponent<Text>();
	}

	// Use this for initialization
	void Start () {
		// The maximum is fixed at 5, the same wave at which DispWave hides the counter.
		Wave.transform.FindChild("Max").GetComponent<Text>().text = "/" + 5.ToString();
	}
	
	// ステージ背景テクスチャ表示
	public void DispStage() {
		// ステージテクスチャロード
		stageTexture.texture = Resources.Load<Texture>("Image/Stage/Bg/"+GameParam.stageBgId);
		// ステージアイコンテクスチャロード
		stageIconTexture.texture = Resources.Load<Texture>("Image/Stage/Icon/"+GameParam.stageBgId);
		stageText.text = Player.nowStage.ToString();
		
		DispWave();
	}
	
	// ウェーブ表示
	public void DispWave() {
		// ウェーブ0なら
		if (Player.nowWave == 0) {
			// オブジェクト表示
			Usually.ObjSetActive(Wave, true);
		}
		
		// 現ウェーブ数値代入
		nowWave.text = Player.nowWave.ToString();
		
		// ステージボス戦なら
		if (Player.nowWave == 5) {
			// ウェーブオブジェ消える
			Usually.ObjSetActive(Wave, false);
		}
	}
	
}
