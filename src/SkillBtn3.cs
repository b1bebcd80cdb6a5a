/*
 * Drives the third skill button (index 2 in the Skills tables), with the same recast restore,
 * mm:ss display and 20-frame usability check as the other skill buttons. Its effect raises the
 * unit's force instead of dealing damage. On use it sets Unit.UpRateForce to a percentage of
 * Skills.heroDps and calls Unit.InitParam. countDown recomputes that value every second while the
 * effect runs and sets it to zero when the effect ends. Start must run first, because it caches
 * Skills, Unit and the UI parts that the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Numerics;
using GameDefines;

public class SkillBtn3 : MonoBehaviour
{

	Skills Skills;
	SkillEffect Effect;
	UsuallyFind Usually;
	/// <summary>
	/// Cached from Usually.Unit in Start; this is the object that receives the force bonus.
	/// </summary>
	Unit Unit;

	Button btn;
	Text time;
	public Image CoolDown;
	Image btnImage;
	GameObject timeText;

	public int needLv;
	public string skillName;
	int recastTime;	//クールタイム
	public float effectTime;
	float defRate;
	float upRate;
	public float nowRate;
	/// <summary>
	/// The last force bonus pushed to Unit. countDown compares against it so the unit is
	/// reinitialised only when the value changes.
	/// </summary>
	BigInteger tmpRate;

	//残り時間
	public int timeLeft;

	//クールタイム計測中かどうか
	bool isRecast;
	bool isOmake;
	public bool isCountDown;

	//何番目のスキルか？
	int num;

	//初期化用
	int execTime;
	/// <summary>
	/// True while the stored awake time is missing, so Update keeps retrying doInitTime every
	/// frame.
	/// </summary>
	bool isWaitTime;


	// Use this for initialization
	void Start()
	{
		num = 2;			//何番目のスキルか

		isCountDown = false;
		isOmake = false;

		Skills = transform.parent.GetComponent<Skills>();
		//スキル名
		skillName = Skills.skillName[num];
		effectTime = Skills.skillTime[num,0];
		recastTime = Skills.skillTime[num,1];
		needLv = Skills.needLv[num];
		defRate = Skills.skillRate[num,0];
		upRate = Skills.skillRate[num,1];

		Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();

		Effect = transform.parent.GetComponent<SkillEffect>();
		Unit = Usually.Unit;

		btn = GetComponent<Button>();
		btnImage = GetComponent<Image>();
		timeText = transform.FindChild("Text").gameObject;
		time = timeText.GetComponent<Text>();
		CoolDown = transform.FindChild("CoolDown").GetComponent<Image>();


		if( SingletonMonoBehaviour<HttpManager>.Instance.GetNetworkStatus() ){
			doInitTime();
		}else{
			//ネットの接続環境が悪い場合は、クールタイムを表示しない
			timeLeft = 0;
		}

		calcEffect(Skills.nowLv[num]);
	}


	//クールタイム編集のため起動時に初期化するメソッド
	void doInitTime(){
		if(! PlayerPrefs.HasKey(NameDefines.AWAKE_TIME)){
			timeLeft = 0;
			isWaitTime = true;
			return;
		}

		//クールスキル現在効果時間の読み込み
		execTime = SingletonMonoBehaviour<SaveManager>.Instance.LoadSkillTimeData(num);

		//現在の残り時間
		timeLeft = ( PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) - execTime );

		// Elapsed seconds since the last use decide the remainder. With recast 300 and elapsed
		// 120, 180 seconds remain; past the recast time, none remain.
		if(timeLeft > recastTime){
			//再使用までの時間を超えた場合はクールタイム終了
			timeLeft = 0;
		}else{
			//再使用する間の残り時間計算
			timeLeft = recastTime - timeLeft;
		}
		isWaitTime = false;
	}

	// Update is called once per frame
	void Update()
	{
		if(isWaitTime){
			doInitTime();
		}else{
			//クールタイム時間の表示判定
			if(timeLeft > 0 && timeText.activeSelf && !isRecast && !isOmake){
				isRecast = true;
				StartCoroutine("calcTime");
			}

			//定期クールタイム判定
			if(Time.frameCount % 20 == 0){
				CheckUse();
			}
		}


		// Re-read every frame, so changes to Skills.skillTime apply while the button is live.
		if(recastTime != Skills.skillTime[num,1]){
			recastTime = Skills.skillTime[num,1];
		}

		if(effectTime != Skills.skillTime[num,0]){
			effectTime = Skills.skillTime[num,0];
		}
	}


	/// <summary>
	/// スキル使用可能かどうかの判定
	/// </summary>
	void CheckUse(){
		// The button is disabled when the skill is unlearned, recasting, above the player's level,
		// in a half-length use, or offline. Only the level case hides the icon and the text.
		if( Skills.nowLv[num] < 1 || timeLeft > 0 || needLv > Unit.lv || isOmake || !SingletonMonoBehaviour<HttpManager>.Instance.GetNetworkStatus() ){

			if(needLv > Usually.Unit.lv){
				btnImage.enabled = false;
				timeText.SetActive(false);
			}

			btn.interactable = false;

			if(isCountDown){
				CoolDown.gameObject.SetActive(true);
			}else{
				CoolDown.gameObject.SetActive(false);
			}
		}else{
			if(!btnImage.enabled){
				btnImage.enabled = true;
			}
			timeText.SetActive(true);
			btn.interactable = true;

			CoolDown.gameObject.SetActive(true);
		}

	}

	//効果値算出
	public void calcEffect(int lv){
		// No reciprocal here: nowRate is a percentage of hero DPS, with level 1 giving defRate and
		// each further level adding upRate.
		nowRate = defRate + upRate * (lv-1);
	}



	//クールタイムの算出
	IEnumerator calcTime()
	{
		if( timeLeft <= 0 ){
			timeLeft = 0;
			isRecast = false;
			time.text = null;

			CoolDown.fillAmount = 1;
			yield break;
		}

		if(!isCountDown && !isOmake){
			// Integer division of timeLeft, so 125 shows as 02:05.
			float m = Mathf.Floor( (timeLeft / 60) );
			float s = (timeLeft - (m*60));
			time.text = m.ToString().PadLeft(2,'0') + ":" + s.ToString().PadLeft(2,'0');
		}

		yield return new WaitForSeconds(1);

		timeLeft--;

		yield return StartCoroutine(calcTime());
	}


	/// <summary>
	/// 通常スキルの使用処理
	/// </summary>
	public void doSkill()
	{
		if(!btn.interactable || isCountDown){
			return;
		}

		//スキル使用したタイミングのチートタイム保存
		int saveTime = PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) + (int)Time.realtimeSinceStartup;
		SingletonMonoBehaviour<SaveManager>.Instance.SaveSkillTimeData(num,saveTime);

		if(Usually.Game.isLowSpec == 0){
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.SKILL_SE, 0f);
			//使用したスキルアイコンを光らせる
			StartCoroutine(
				SingletonMonoBehaviour<EffectManager>.Instance.Particle2(GameObject.Find("UICanvas"),new Vector2(268f,298f)));

			Effect.UseSkill(SkillEffect.EFFECT_TYPE.ALL_OF_FORCE);
		}

		isCountDown = true;

		CoolDown.fillAmount = 1;

		timeLeft = recastTime;

		//ヒーローのDPSの効果値により算出
		tmpRate = Skills.heroDps * (int)nowRate;
		tmpRate /= 100;
		Unit.UpRateForce = tmpRate;
		// InitParam is called after every change to UpRateForce so the unit's parameters pick up
		// the new bonus.
		Unit.InitParam();

		StartCoroutine("countDown", effectTime);
		StartCoroutine("coolDown");

		Usually.Mission.UpdateParam(MissionDefine.MissionSkill,1);
	}


	/// <summary>
	/// 通常スキルの効果時間を1/2に短縮して発動
	/// </summary>
	public void doSkillOmake()
	{
		//クールタイムが終了していない場合は実行させない
		if(isCountDown){
			return;
		}

		// Unlike doSkill, this saves no timestamp, starts no recast or gauge drain, and records no
		// mission progress.
		isOmake = true;
		isCountDown = true;

		if(Usually.Game.isLowSpec == 0){
			Debug.Log("aaaa");
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.SKILL_SE, 0f);
			Effect.UseSkill(SkillEffect.EFFECT_TYPE.ALL_OF_FORCE);
		}

		CoolDown.gameObject.SetActive(false);

		//ヒーローのDPSの効果値により算出
		tmpRate = Skills.heroDps * (int)nowRate;
		tmpRate /= 100;
		Unit.UpRateForce = tmpRate;
		Unit.InitParam();

		// The cast truncates, so an effectTime of 15 gives 7 seconds.
		StartCoroutine("countDown", ( int )( effectTime / 2));
	}

	/// <summary>
	/// 攻撃継続カウントダウン
	/// </summary>
	/// <returns>The down.</returns>
	/// <param name="efTime">Ef time.</param>
	IEnumerator countDown(float efTime)
	{
		if( efTime <= 0 ){
			// Setting the bonus to zero and reinitialising the unit undoes the effect. Setting
			// fillAmount to 0 stops coolDown on its next tick.
			CoolDown.fillAmount = 0;
			isOmake = false;
			isCountDown = false;
			time.text = null;
			tmpRate = 0;

			Unit.UpRateForce = tmpRate;
			Unit.InitParam();

			Effect.EndSkill(SkillEffect.EFFECT_TYPE.ALL_OF_FORCE);

			yield break;
		}

		float m = Mathf.Floor( (efTime / 60) );
		float s = efTime - (m*60);

		time.fontSize = 19;
		time.text = "<color=yellow>" + m.ToString().PadLeft(2,'0') + ":" + s.ToString().PadLeft(2,'0') + "</color>";

		// Recomputed each second so the bonus follows changes in heroDps while the effect is
		// running.
		BigInteger compareRate = Skills.heroDps * (int)nowRate / 100;

		if(tmpRate != compareRate){
			tmpRate = compareRate;
			Unit.UpRateForce = tmpRate;
			Unit.InitParam();
		}

		yield return new WaitForSeconds(1);

		efTime--;

		yield return StartCoroutine(countDown(efTime));
	}




	/// <summary>
	/// クールダウンゲージを消していく
	/// </summary>
	/// <returns>The down.</returns>
	IEnumerator coolDown()
	{
		if(CoolDown.fillAmount<=0){
			yield break;
		}

		// Drains about 1.05 / effectTime per second, so with effectTime 30 the gauge is nearly
		// empty when the effect ends.
		CoolDown.fillAmount -= 0.105f / effectTime;

		yield return new WaitForSeconds(0.1f);

		yield return StartCoroutine(coolDown());
	}



	/// <summary>
	/// スキルボタンを不活性にする
	/// </summary>
	public void BtnOff(){
		btn.interactable = false;
	}
}
