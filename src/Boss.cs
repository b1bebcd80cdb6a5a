/*
 * Drives the one enemy on the battle screen. It spawns or reskins a single boss object, tracks its
 * BigInteger hit points, shows damage numbers and the HP slider, and on a kill pays out money or
 * spirit stones, advances the wave or stage and queues the next enemy. bossType sets the enemy
 * kind (1 wave, 2 stage boss, 3 spirit boss, 4 money boss), which decides what LoadBossParam
 * loads, how GetBossParam sizes the HP and how CalcDropMoneyUsingType prices the enemy. Damage is
 * the entry point for hits; a kill starts Reborn, which hides the object, loads the next enemy's
 * data, waits, then calls DispBoss. EscapeOrBattle lets the boss buttons switch enemies directly,
 * and pushBossBtn stops a pending Reborn from replacing that choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine.UI;
using dataconvert;

/// <summary>
/// ボス.
/// </summary>
public class Boss : Token
{
	/// <summary> 初期体力. </summary>
	public static int initHp = 30;
	/// <summary> スケーリング調整値. </summary>
	public static int stageAdjust = 106;
	/// <summary> アップグレード調整値. </summary>
	public static int upAdjust = 124;
	/// <summary> アニメーション. </summary>
	public Animator animator;
	/// <summary> ダメージ移動量. </summary>
	private static int damageMove = 150;
	/// <summary> スライダー. </summary>
	private Slider _slider;
	/// <summary> UIキャンバス. </summary>
	private GameObject UICanvas;
	/// <summary> エフェクトフロントキャンバス. </summary>
	private GameObject EffectFrontCanvas;
	/// <summary> プレハブ. </summary>
	private GameObject _prefab;
	/// <summary> ボス撃破エフェクトプレハブ </summary>
	private GameObject PrefabKOEffect;
	/// <summary> ボスUI. </summary>
	private GameObject NowBoss;
	/// <summary> ドロップゴールド. </summary>
	private GameObject DropCoin;
	/// <summary> トークンのXの初期値 </summary>
	private float initPosX = 270f;
	/// <summary> 便利. </summary>
	private UsuallyFind Usually;
	/// <summary> プレイヤーパラメータ. </summary>
	private PlayerParam PlayerParam;
	/// <summary> ノーマルボスボタン. </summary>
	private BossBtn BossBtn;
	/// <summary> スピリットストーンボスボタン. </summary>
	private SpBossBtn SpBossBtn;
	/// <summary> スキルスクリプト. </summary>
	private Skills Skills;
	/// <summary> ボスの体力. </summary>
	private Text BossHpText;
	/// <summary> ボスの名前. </summary>
	private Text BossNamText;
	/// <summary>お宝スキル補正</summary>
	private UpRateSkill UpRateSkill;
	/// <summary> スキンからロードする場合はスキアニメ. </summary>
	private SkeletonAnimator SkAnime;
	/// <summary> 敵のスケルトンデータのキャッシュ. </summary>
	private Dictionary<int, SkeletonDataAsset> enemeySkData = new Dictionary<int, SkeletonDataAsset>();
	/// <summary> 配信で取得ゴールド表示. </summary>
	public BigInteger getMoneyWave = 0;
	/// <summary> 進化で取得ゴールド表示. </summary>
	public BigInteger getMoneyStage = 0;
	/// <summary> お宝で取得ゴールド表示. </summary>
	public BigInteger getMoneyMoney = 0;
	/// <summary> ボス発生レートの基本倍率. </summary>
	[System.NonSerialized]
	public float moneyEnemyRate = 2f;
	/// <summary> ボスの名前. </summary>
	public string bossName;
	/// <summary> ボスの画像ID. </summary>
	public int bossImgId;
	/// <summary> ボスの最大体力. </summary>
	public BigInteger maxHp;
	/// <summary> ボスの現在の体力. </summary>
	public BigInteger nowHp;
	/// <summary> 配信で出てくるボスの最大体力. </summary>
	public BigInteger waveHp;
	/// <summary> ドロップ金額. </summary>
	public BigInteger dropMoney;
	/// <summary> お宝勝利時の基礎報酬. </summary>
	public BigInteger lastBaseMoney;
	/// <summary> ドロップ精神石. </summary>
	public float dropSpilit;
	/// <summary> 雑魚敵数. </summary>
	public float zakoMaxNum;
	/// <summary> ボスの種類(1:イエロー,2:レッド,3:ブルー). </summary>
	public int bossType;
	/// <summary> 進化中か. </summary>
	public bool isStageBoss;
	/// <summary> 最後に倒したステージ. </summary>
	private int lastStage;
	/// <summary>
	/// 金額上昇レートが上がったか.
	public bool isMoneyRateChange;
	/// <summary>
	/// 体力上昇レート.
	public int BossHpRate;
	/// <summary>
	/// スピリットストーン上昇レート.
	public int SpiritDropRate;
	/// <summary>
	/// お宝ドロップレート.
	public int MoneyBossDropRate;
	/// <summary>
	/// ボスお宝出現率.
	public int MoneyBossRate;
	/// <summary>
	///全体のお宝上昇 
	public int allMoneyUpRate;
	/// <summary>
	/// お宝スキル補正値
	private float moneyUpRate;
	/// <summary>
	/// ボスボタン押したか.
	private bool pushBossBtn;
	/// <summary>
	///アニメーション中か 
	public bool isAnime;
	/// <summary> ユニットのデータシート.
	[HideInInspector]
	Spine_Unit_Sheet1 unitSheet;
	
	
	/// <summary>
	/// データ保存用カウント
	int saveCnt;

	/// <summary>
	/// 開始処理.
	/// </summary>
	void Start()
	{
		// Every shared service is reached through the UsuallyFind component on the PlayerParam
		// object, so that object has to exist when Start runs.
		Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		PlayerParam = Usually.Player;
		UpRateSkill = Usually.UpRateSkill;
		Skills = Usually.Skills;

		/* UIパネルを取得 */
		UICanvas = GameObject.Find("UICanvas");
		EffectFrontCanvas = GameObject.Find("EffectFrontCanvas");
		// The buttons and slider texts are looked up by child name once here; Damage, Reborn and
		// the kill path all use these cached references.
		BossBtn = UICanvas.transform.FindChild("BossBtn").GetComponent<BossBtn>();
		SpBossBtn = UICanvas.transform.FindChild("SpBossBtn").GetComponent<SpBossBtn>();
		/* スライダー部分 */
		_slider = GameObject.Find("Slider").GetComponent<Slider>();
		BossHpText = _slider.transform.FindChild("BossHp").gameObject.GetComponent<Text>();
		BossNamText = _slider.transform.FindChild("BossName").gameObject.GetComponent<Text>();

		/* 撃破エフェクトのプレハブを取得 */
		PrefabKOEffect = GetPrefabPass(PrefabKOEffect, "EffectKO", "Effect/Front");

		/* 撃破エフェクトをキャンバスに配置 */
		PrefabKOEffect = Instantiate(PrefabKOEffect);
		// The KO effect is instantiated once, kept inactive under the front effect canvas, and
		// shown again on every kill in Damage.
		PrefabKOEffect.transform.SetParent(EffectFrontCanvas.transform, false);
		PrefabKOEffect.SetActive(false);

		// Sheet 1 of this asset holds per-enemy rows (id, scale, x, y, motion) that DispBoss
		// searches by bossImgId.
		unitSheet = Resources.Load("Spine/xls/spine_data_unit", typeof(Spine_Unit_Sheet1)) as Spine_Unit_Sheet1;
		
		/* 雑魚敵を倒していく */
		bossType = 1;

		// ボス配置フラグ
		isStageBoss = false;
		// From wave 5 on, the player is already in the stage-boss area. isStageBoss stops Damage
		// from adding waves, and the boss button is forced visible, but bossType stays 1 here, so
		// wave enemies keep coming until something sets it to 2.
		if (PlayerParam.nowWave >= 5)
		{
			isStageBoss = true;
			BossBtn.ForceDisp();
		}

		// ウェーブデータをロード
		SingletonMonoBehaviour<SaveManager>.Instance.LoadWaveBossData(GetWaveGroupId(),false,false);
		// データ保存用カウント
		saveCnt = 0;

		/* ボスを最初に出しておく */
		DispBoss();
	}
	/// <summary>
	/// Every third frame, rechecks the treasure skill's money rate. When the rate changed, or a
	/// recalculation was already requested, isMoneyRateChange forces CalcDropMoneyUsingType to
	/// rebuild its cached amounts, and that call clears the flag again.
	/// </summary>
	void Update()
	{
		if (Time.frameCount % 3 == 0)
		{
			if (moneyUpRate != UpRateSkill.moneyUpRate || isMoneyRateChange)
			{
				moneyUpRate = UpRateSkill.moneyUpRate;
				isMoneyRateChange = true;
				dropMoney = CalcDropMoney();
			}
		}
	}

	/// <summary>
	/// ボス出現.
	/// </summary>
	private void DispBoss()
	{
		//プレハブの大きさ調整する用の値
		float scale = 1;
		//表示位置合わせ用の値を保存する入れ物
		Vector3 coliderPos = new Vector3(0f, 0f, 0f);

		/* 一番最初だけはプレハブを取得し、続きからはプレハブを入れ替え */
		if (NowBoss == null)
		{
			/* ボスのプレハブを取得 */
			_prefab = null;
			// The prefab is loaded by image id and instantiated only on the first display; later
			// enemies reuse this same object and only swap the controller and skeleton data in the
			// else branch.
			_prefab = GetPrefabPass(_prefab, bossImgId.ToString(), "Enemy");
			
			/* ボスオブジェクトをキャンバスに配置 */
			NowBoss = null;
			NowBoss = Instantiate(_prefab);
			NowBoss.transform.SetParent(transform, false);
			NowBoss.name = bossName;
			
			// 必要な情報を入手
			SkAnime = NowBoss.GetComponent<SkeletonAnimator>();
			// If no sheet row matches bossImgId, scale stays 1 and the offset stays at zero.
			foreach (Spine_Unit_Sheet1.Param param in unitSheet.sheets[1].list)
			{
				if (param.id == bossImgId)
				{
					scale = param.scale;
					coliderPos.x = param.x;
					coliderPos.y = param.y;
					break;
				}
			}
			
		}
		else
		{
			//animationを取得 最初はコントローラーで動かしていてボスが変わった瞬間にskiaに置き換える
			Animator tempAnim = NowBoss.gameObject.GetComponent<Animator> ();
			
			// 必要な情報を入手
			foreach (Spine_Unit_Sheet1.Param param in unitSheet.sheets[1].list)
			{
				if (param.id == bossImgId)
				{
					// The controller path is built from the row's motion name as "Spine/" + motion
					// + "_Controller".
					string coltroler = "Spine/" + param.motion + "_Controller";
					tempAnim.runtimeAnimatorController = Resources.Load(coltroler, typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
					scale = param.scale;
					coliderPos.x = param.x;
					coliderPos.y = param.y;
					break;
				}
			}
			
			// Skeleton data is loaded from Resources once per image id and cached in enemeySkData,
			// so an enemy seen before skips the load.
			if (!enemeySkData.ContainsKey(bossImgId))
			{
				enemeySkData.Add(bossImgId, Resources.Load<SkeletonDataAsset>("Spine/ExportEnemy/" + bossImgId.ToString() + "_SkeletonData"));
			}
			
			SkAnime.skeletonDataAsset = enemeySkData[bossImgId];
			
			SkAnime.Reset();
			NowBoss.SetActive(true);
			NowBoss.name = bossName;

		}
		

		
		
		/* 出現したボスに必要なデータを突っ込んでいく */
		float playerScale = GetBossScale(1f);
		// Two scales stack: this object's transform gets the stage-based factor from GetBossScale,
		// and the child gets the per-enemy factor from the sheet. Example: a stage 15 wave enemy
		// with sheet scale 1.2 ends up at 0.8 × 1.2 = 0.96.
		transform.localScale = new Vector3(playerScale, playerScale, 1f);
		NowBoss.transform.localScale = new Vector3(scale, scale, 1f);
		NowBoss.transform.localPosition = coliderPos;
		
		/* 各パラメータ作成 */
		GetBossParam();
		
		/* 反応するところ */
		animator = NowBoss.gameObject.GetComponent<Animator>();
		
		/* 各テキストなどの設定 */
		_slider.maxValue = 100;
		// BigInteger division truncates, but GetBossParam has just set nowHp equal to maxHp, so
		// this gives 1 × 100 = 100 and the slider starts full.
		string sliderVa = ((nowHp / maxHp) * 100).ToString();
		_slider.value = int.Parse(sliderVa);
		BossHpText.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(nowHp);
		BossNamText.text = NowBoss.name;
	}

	/// <summary>
	/// ダメージ処理.
	/// </summary>
	/// <param name="dam">ダメージ数値</param>
	/// <param name="getRate">お宝取得率</param>
	public void Damage(BigInteger dam, float getRate = 0f, int animType = 0,  bool isCri = false, bool noDrop = false)
	{
		/* 存在しないならダメージ計算をしない */
		if (NowBoss.gameObject == null || nowHp <= 0)
		{
			// Hits are ignored once nowHp reaches 0. This covers the gap until Reborn's DispBoss
			// gives the next enemy full HP.
			return;
		}

		/* 体力を減らす */
		if (Usually.Game.isLowSpec == 0 || (Usually.Game.isLowSpec == 1 && animType != (int)GameDefines.BlowCategory.Attack))
		{
			// The damage number is shown when isLowSpec is 0, or when it is 1 and the hit is not a
			// plain Attack; HP is reduced in every case.
			StartCoroutine(DamageDisp(dam, animType,isCri));
		}

		nowHp = nowHp - dam;
		
		/* 0以下を0にしておく */
		if (nowHp <= 0)
		{
			// Clamped so the slider, the label and the position math never see a negative value.
			nowHp = 0;
		}

		/* ボスの移動をしておく */
		int lostPercent = (short)(((maxHp - nowHp) * 100 / maxHp));
		// The boss slides right as it loses HP, up to damageMove units past initPosX. Example:
		// maxHp 200 and nowHp 50 give lostPercent 150*100/200 = 75, so x = 270 + 150*75/100 = 382
		// with integer division.
		gameObject.GetComponent<RectTransform>().localPosition = new Vector3(initPosX + (damageMove * lostPercent / 100), 0, 0);

		/* 登場中でなければヒットアニメーション */
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName("entry"))
		{
			// The Hit trigger is not set while the animator is in its entry state, so a hit does
			// not interrupt the appearance.
			animator.SetTrigger("Hit");
		}

		/* スライダー変更 */
		BossHpText.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(nowHp);
		// Multiplying before dividing keeps the percentage meaningful in integer math: 50 of 200
		// HP gives 50*100/200 = 25.
		string sliderVa = ((nowHp * 100 / maxHp)).ToString();
		_slider.value = int.Parse(sliderVa);
		
		if (!noDrop)
		{
			// Plain Attack hits get no per-hit money from skills. isSkill records whether the
			// skill rate applied, and it is decided before a positive getRate overrides the rate.
			float getMoneyRate = animType == (int)GameDefines.BlowCategory.Attack ? 0 : Skills.dropMoneyRate;
			// スキルによる取得かどうかの判定
			bool isSkill = getMoneyRate > 0 ? true : false;
			if (getRate > 0f)
			{
				getMoneyRate = getRate;
			}
			if (getMoneyRate > 0)
			{
				// The per-hit payout is a percent of the wave reward, with the rate truncated to
				// an int. Example: rate 5 on a wave reward of 1000 pays 1000*5/100 = 50.
				StartCoroutine(GetMoney(getMoneyWave * (int)getMoneyRate / 100, isSkill));
			}
		}
		/* 体力が無くなった時の処理 */
		bool isBoss = false;
		// On a kill, the code pays dropMoney and then spirit stones if there are any. It counts
		// the mission for the killed kind, picks the next bossType, shows the KO effect, saves
		// mission data from time to time and starts Reborn.
		if (nowHp <= 0)
		{
			// 倒したボスの種類 (下で次の敵の種類に変わる)
			int killType = bossType;
			/* 撃破時の金額にどれだけスキル補正をかけるか */
			StartCoroutine(GetMoney(dropMoney));
			if (dropSpilit > 0)
			{
				StartCoroutine(GetSpilit(dropSpilit));
			}



			// Wave and money enemies count toward different missions, but both lead back to a wave
			// enemy. Outside the stage-boss area, each such kill adds a wave, and reaching wave 5
			// makes the next enemy the stage boss.
			if (bossType == 1 || bossType == 4)
			{
				if (bossType == 1)
				{
					Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionKill, 1);
				}
				else
				{
					Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionKillMoney, 1);
				}
				/* ボスを倒したら次は雑魚敵になっておく */
				bossType = 1;
				
				/* ボスのエリアじゃなかったら増やしていく */
				if (!isStageBoss)
				{
					PlayerParam.AddWave();
					
					/* ボスステージになったら次はステージボス */
					if (PlayerParam.nowWave >= 5)
					{
						bossType = 2;
						isStageBoss = true;
					}
				}
			}
			else if (bossType == 2)
			{
				//進化した時
				PlayerParam.AddStage();
				// Beating the stage boss advances the stage and leaves the stage-boss area, so
				// later wave kills add waves again; isBoss makes Reborn wait longer.
				isStageBoss = false;
				BossBtn.StopUpdate();
				bossType = 1;
				Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionKillBoss, 1);
				isBoss = true;
			}
			else
			{
				// スピリットボスを倒した時
				PlayerParam.spBossCnt--;
				// Any other type, such as the spirit boss (3), uses up one of the player's spirit
				// boss counts and stops the spirit button's update.
				SpBossBtn.StopUpdate();
				bossType = 1;
				Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionKillSpilit, 1);
			}
			
			if (bossType == 1)
			{
				// Whenever the next enemy would be a wave enemy, a float roll in 1..100 can turn
				// it into a money enemy. Example: moneyEnemyRate 2 plus MoneyBossRate 3 gives a
				// threshold of 5, so rolls from 1 to 5 (about 4 in 99) pick type 4.
				float randBossRate = UnityEngine.Random.Range(1, 100f);
				if (randBossRate <= moneyEnemyRate + MoneyBossRate)
				{
					bossType = 4;
				}
			}

			/* ボスを倒した時に表示するエフェクト */
			SetPositionTarget(PrefabKOEffect, localX - 40, localY);
			// The single KO effect created in Start is moved, shown and has all its child particle
			// systems restarted on each kill.
			PrefabKOEffect.SetActive(true);
			ParticleSystem[] particel = PrefabKOEffect.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particel)
			{
				particle.Play();
			}
			// データ保存
			if (killType == 3 || killType == 2 || saveCnt == 3)
			{
				// Stage and spirit boss kills save mission data at once. Other kills step saveCnt
				// through 0, 1, 2, 3 and save on the fourth, then reset the counter.
				Usually.Mission.SaveMissionData();
				saveCnt = 0;
			}
			else
			{
				saveCnt++;
			}
			
			
			/* ボスを再生成する */
			StartCoroutine(Reborn(isBoss));
		}
	}

	/// <summary>
	/// ボスを再生成する.
	/// </summary>
	private IEnumerator Reborn(bool isBoss)
	{
		// Cleared here. If EscapeOrBattle sets it during the wait below, this coroutine stops
		// before DispBoss and does not replace the enemy the player chose.
		pushBossBtn = false;
		/* 再生成する間にボスを削除 */
		gameObject.GetComponent<RectTransform>().localPosition = new Vector3(initPosX, 0, 0);
		// The boss container returns to its start x, and the old enemy stays hidden while the next
		// one loads.
		NowBoss.SetActive(false);
		
		/* ロードし終わったら新しい敵の設定を始める */
		yield return StartCoroutine(LoadBossParam(bossType));
		
		if (isBoss)
		{
			yield return new WaitForSeconds(1.2f);
		}else
		{
			yield return new WaitForSeconds(0.8f);
		}
		if (pushBossBtn)
		{
			yield break;
		}
		DispBoss();
		BossBtn.UpdateDispArea(bossType);
	}

	/// <summary>
	/// ボスの情報をロードする.
	/// </summary>
    private IEnumerator LoadBossParam(int type)
    {
        //************ BOSSの情報をロード ************
		if (bossType == 2)
		{
			//進化ボスのロード
			SingletonMonoBehaviour<SaveManager>.Instance.LoadStageBossData();
		}
		else if (type == 1)
		{
			// ウェーブボスのロード
			SingletonMonoBehaviour<SaveManager>.Instance.LoadWaveBossData(GetWaveGroupId(),false,false);
		}
		else if (type == 3)
		{
			// スピリットボスのロード
			SingletonMonoBehaviour<SaveManager>.Instance.LoadWaveBossData(GetWaveGroupId(),true,false);
		} 
		else if (type == 4)
		{
			// 金額ボスのロード
			SingletonMonoBehaviour<SaveManager>.Instance.LoadWaveBossData(GetWaveGroupId(),false,true);
		}
        // The branches above pick the loader by enemy kind: stage-boss data for 2, otherwise wave
        // data of the current group, with the second flag set for spirit (3) and the third for
        // money (4). Every load runs before this first yield, so StartCoroutine has already
        // applied it when it returns.
        yield return null;
    }

	/// <summary>
	/// 現在の敵からの報酬計算をする.
	/// </summary>
	public BigInteger CalcDropMoney()
	{
		// Update and GetBossParam call this, so dropMoney follows both bossType and skill rate
		// changes.
		return CalcDropMoneyUsingType(bossType);
	}

	/// <summary>
	/// 通常の敵を倒さないでも取得できる報酬を出す
	/// </summary>
	public BigInteger CalcDropMoneyUsingType(int type = 1)
	{
		/* 各ドロップ金額計算してみる */
		if (getMoneyWave == 0 || getMoneyStage == 0 || getMoneyMoney == 0 || isMoneyRateChange)
		{
			// The three rewards are cached and rebuilt only while one of them is still 0 or a rate
			// change was flagged. Element 0 becomes lastBaseMoney, which is fed back into the next
			// call together with lastStage; elements 1–3 are the wave, stage-boss and money-enemy
			// rewards.
			BigInteger[] dropMoneyBigs = Usually.Formula.GetBossGoldBigs(PlayerParam.nowStage, 1,lastStage,lastBaseMoney,allMoneyUpRate,moneyUpRate,MoneyBossDropRate);
			getMoneyWave = dropMoneyBigs[1];
			getMoneyStage = dropMoneyBigs[2];
			getMoneyMoney = dropMoneyBigs[3];
			lastBaseMoney = dropMoneyBigs[0];
			isMoneyRateChange = false;
		}
		if (type == 1)
		{
			return getMoneyWave;
		}
		if (type == 2)
		{
			return getMoneyStage;
		}
		if (type == 4)
		{
			return getMoneyMoney;
		}
		// Spirit bosses (3) and any other type return 0 here; spirit bosses are rewarded through
		// dropSpilit instead.
		return 0;
	}
	/// <summary>
	/// お金を追加する.
	/// </summary>
	private IEnumerator GetMoney(BigInteger dropMoney, bool isSkill = false)
	{
		/* 金額を追加 */
		if (Usually.Game.isLowSpec == 0)
		{
			// The coin animation is a pooled object used only when isLowSpec is 0, and skill
			// payouts use the smaller DropCoinFew effect. The money and the sound below are
			// applied on every spec.
			GameObject DropCoin = null;
			
			if (isSkill)
			{
				DropCoin = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("DropCoinFew", "UI", UICanvas.transform);
			}
			else
			{
				DropCoin = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("DropCoin", "UI", UICanvas.transform);
			}
			
			
			Vector3 pos = new Vector3(200f, 0f, 0f);
			AddPositionTarget(DropCoin, pos.x, pos.y);
			
		}
		
		Usually.Player.AddMoneyForBigInteger(dropMoney);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.COIN_DROP_SE);

		// Nothing is awaited, so the coroutine finishes in the same frame StartCoroutine is
		// called.
		yield break;
	}


	/// <summary>
	/// エリアボスのみだして精神石を追加する.
	/// </summary>
	private IEnumerator GetSpilit(float dropSpilit)
	{
		/* プレハブを取得 */
		_prefab = null;
		// Unlike the coin, the soul effect is not taken from the pool: its prefab is reloaded into
		// the shared _prefab field and a new instance is created on each drop.
		_prefab = GetPrefabPass(_prefab, "DropSoul", "UI");
		if (Usually.Game.isLowSpec == 0)
		{
			/* 金額を追加 */
			GameObject DropSpilit = null;
			DropSpilit = Instantiate(_prefab);
			DropSpilit.transform.SetParent(UICanvas.transform, false);
		}
		PlayerParam.AddSpilit(dropSpilit);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.PEACE_DROP_SE);

		yield break;
	}

	// 倒せる時倒した時  逃げた時
	public void EscapeOrBattle(int nextBossType)
	{
		// Only stage and spirit bosses set pushBossBtn. That cancels a Reborn still waiting, so it
		// cannot overwrite this enemy.
		if (nextBossType == 2 || nextBossType == 3) pushBossBtn = true;
		bossType = nextBossType;

		// LoadBossParam runs its load before its first yield, so the new data is in place before
		// DispBoss rebuilds the enemy below.
		StartCoroutine(LoadBossParam(bossType));
		NowBoss.SetActive(false);
		DispBoss();
	}
	/// <summary>
	/// 攻撃エフェクト コルーチン
	/// </summary>
	IEnumerator DamageDisp(BigInteger atk, int type,bool isCri)
	{
		GameObject prefab = null;
		
		// Chooses the pooled number style: Damage for normal hits, SkillDamage for criticals and
		// for type 1, AinDamage for type 2.
		switch (type)
		{
		case 0:
			if (!isCri)
			{
				prefab = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("Damage", "DamageEf", UICanvas.transform);
			}
			else
			{
				prefab = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("SkillDamage", "DamageEf", UICanvas.transform);
			}
			break;
		case 1:
			prefab = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("SkillDamage", "DamageEf", UICanvas.transform);
			break;
		case 2:
			prefab = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("AinDamage", "DamageEf", UICanvas.transform);
			break;
		}
		
		// クリティカル時、揺れるエフェクト
		if (isCri)
		{
			// Criticals also shake the main camera by 1.5 on x and y for 0.6 s.
			GameObject camera = GameObject.Find("Main Camera").gameObject;
			iTween.ShakePosition(camera,iTween.Hash("y",1.5f,"x",1.5f,"time",0.6f));
		}
		
		// 値取得
		Text textComp = prefab.GetComponent<Text>();
		// エフェクト内の値を変更
		textComp.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(atk);
		// The number goes back to the pool only after DamageAnim's wait ends, for example 1.5 s
		// for a critical.
		yield return StartCoroutine(DamageAnim(prefab, type, isCri));

		// オブジェクトプール化
		SingletonMonoBehaviour<ObjectPoolManager>.Instance.Destroy(prefab);
		
	}
	
	// 数値エフェクト
	IEnumerator DamageAnim(GameObject prefab, int type, bool isCri)
	{
		GameObject prefabDmgEffect = null;
		
		// Random.Range with ints excludes the upper bound, so posType is 0..7, one index into the
		// eight offsets below.
		int posType = Random.Range(0,8);
		Vector3[] positions = {
			new Vector3(0,0,0),
			new Vector3(-150,100,0),
			new Vector3(100,60,0),
			new Vector3(-50,-90,0),
			new Vector3(120,-130,0),
			new Vector3(-140,-150,0),
			new Vector3(-120,-40,0),
			new Vector3(-50,50,0)};
		Vector3 movePos = positions[posType];
		
		switch (type)
		{
		case 0:
			if (!isCri)
			{
				// For a normal hit, the number is shifted by the random offset and a pooled hit
				// effect is placed on it for 0.3 s.
				AddPositionTarget(prefab, movePos.x, movePos.y);
				// ヒットエフェクトもオブジェクトプール化
				prefabDmgEffect = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("EffectHit", "Effect/Front", EffectFrontCanvas.transform);
				SetPositionTarget(prefabDmgEffect, prefab.transform.localPosition.x, prefab.transform.localPosition.y);
				yield return new WaitForSeconds(0.3f);
				SingletonMonoBehaviour<ObjectPoolManager>.Instance.Destroy(prefabDmgEffect);
			}
			else
			{
				// A critical stays at its pooled position with a larger font for 1.5 s.
				prefab.GetComponent<Text>().fontSize = 70;
				yield return new WaitForSeconds(1.5f);
			}
			break;
		case 1:
			yield return new WaitForSeconds(1.5f);
			break;
		case 2:
			// A type 2 number first moves to this token's localX at y 0, then takes the random
			// offset and the same 0.3 s hit effect.
			prefab.GetComponent<Text>().fontSize = 28;
			SetPositionTarget(prefab, localX, 0);
			AddPositionTarget(prefab, movePos.x, movePos.y);
			
			prefabDmgEffect = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("EffectHit", "Effect/Front", EffectFrontCanvas.transform);
			SetPositionTarget(prefabDmgEffect, prefab.transform.localPosition.x, prefab.transform.localPosition.y);
			yield return new WaitForSeconds(0.3f);
			SingletonMonoBehaviour<ObjectPoolManager>.Instance.Destroy (prefabDmgEffect);
			break;
		}
	}

	/// <summary>
	/// ボスの大きさを取得.
	/// </summary>
	private float GetBossScale(float scale)
	{
		int stage = PlayerParam.nowStage;
		// In every stage band, a stage boss (type 2) gets a factor 0.5 larger than other enemies.
		// Stage 15 gives 0.8 for a wave enemy and 1.3 for a stage boss; from stage 1000 the
		// factors are 1.3 and 1.8.
		if (bossType != 2)
		{
			if (stage < 10)
			{
				scale = scale * 0.75f;
			}
			else if (stage >= 10 && stage < 20)
			{
				scale = scale * 0.8f;
			}
			else if (stage >= 20 && stage < 30)
			{
				scale = scale * 0.85f;
			}
			else if (stage >= 30 && stage < 40)
			{
				scale = scale * 0.9f;
			}
			else if (stage >= 40 && stage < 50)
			{
				scale = scale * 0.95f;
			}
			else if (stage >= 50 && stage < 70)
			{
				scale = scale * 1f;
			}
			else if (stage >= 70 && stage < 100)
			{
				scale = scale * 1.05f;
			}
			else if (stage >= 100 && stage < 200)
			{
				scale = scale * 1.1f;
			}
			else if (stage >= 200 && stage < 300)
			{
				scale = scale * 1.15f;
			}
			else if (stage >= 300 && stage < 500)
			{
				scale = scale * 1.2f;
			}
			else if (stage >= 500 && stage < 1000)
			{
				scale = scale * 1.25f;
			}
			else if (stage >= 1000)
			{
				scale = scale * 1.3f;
			}
		}
		else
		{
			if (stage < 10)
			{
				scale = scale * 1.25f;
			}
			else if (stage >= 10 && stage < 20)
			{
				scale = scale * 1.3f;
			}
			else if (stage >= 20 && stage < 30)
			{
				scale = scale * 1.35f;
			}
			else if (stage >= 30 && stage < 40)
			{
				scale = scale * 1.4f;
			}
			else if (stage >= 40 && stage < 50)
			{
				scale = scale * 1.45f;
			}
			else if (stage >= 50 && stage < 70)
			{
				scale = scale * 1.5f;
			}
			else if (stage >= 70 && stage < 100)
			{
				scale = scale * 1.55f;
			}
			else if (stage >= 100 && stage < 200)
			{
				scale = scale * 1.6f;
			}
			else if (stage >= 200 && stage < 300)
			{
				scale = scale * 1.65f;
			}
			else if (stage >= 300 && stage < 500)
			{
				scale = scale * 1.7f;
			}
			else if (stage >= 500 && stage < 1000)
			{
				scale = scale * 1.75f;
			}
			else if (stage >= 1000)
			{
				scale = scale * 1.8f;
			}
		}

		return scale;
	}

	/// <summary>
	/// ボスの必要なパラメータを作成.
	/// </summary>
	private void GetBossParam()
	{
		// Wave and money enemies share waveHp: it is computed once per stage and reused, so they
		// all get the same max HP within a stage. It is recomputed when the stage differs from
		// lastStage or waveHp is not yet positive. Stage and spirit bosses are computed fresh
		// every time and leave waveHp unchanged.
		if (bossType == 1 || bossType == 4)
		{
			if (waveHp != null && waveHp > 0)
			{
				if (lastStage != PlayerParam.nowStage)
				{
					maxHp = Usually.Formula.GetBossHpBig(PlayerParam.nowStage, bossType, BossHpRate, lastStage, waveHp);
					waveHp = maxHp;
				}
				maxHp = waveHp;
			}
			else
			{
				maxHp = Usually.Formula.GetBossHpBig(PlayerParam.nowStage, bossType, BossHpRate, lastStage, waveHp);
				waveHp = maxHp;
			}
		}
		else
		{
			// ボスの体力作成
			maxHp = Usually.Formula.GetBossHpBig(PlayerParam.nowStage, bossType, BossHpRate, lastStage, waveHp);
		}
		
		
		if (bossType == 2)
		{
			// The stage boss also gets the warning overlay; BossAppear runs alongside this method.
			StartCoroutine(BossAppear());
		}
		
		// nowHp and dropMoney are set once maxHp and bossType are final, because CalcDropMoney
		// prices by the current bossType.
		nowHp = maxHp;
		dropMoney = CalcDropMoney();
		
		/* ドロップ精神石 */
		dropSpilit = 0f;
		if (bossType == 3)
		{
			// Only spirit bosses get spirit stones; for every other type dropSpilit stays 0 and
			// Damage skips GetSpilit.
			dropSpilit = Usually.Formula.GetSpBossDropInt(PlayerParam.nowStage, SpiritDropRate);
		}
		
		// Stored last, so the comparison above and the formulas see the previous stage on the next
		// call.
		lastStage = PlayerParam.nowStage;
	}
	
	
	//************ ボスが出てくる前の演出 ************
	IEnumerator BossAppear()
	{
		// isAnime stays true while the warning overlay plays, and is cleared after 1.5 s when the
		// overlay is destroyed.
		isAnime = true;
		
		GameObject BossAppear = Instantiate(GetPrefabPass(null, "Bossappear", "Effect/Fade"));
		BossAppear.transform.SetParent(UICanvas.transform, false);
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.BOSS_ALERT_SE);
		yield return new WaitForSeconds(1.5f);
		
		Destroy(BossAppear);
		
		isAnime = false;
	}

	/// <summary>
	/// Maps the stage to a wave data group: 1 up to 100, 2 for 101–300, 3 for 301–1000 and 4 above
	/// 1000. For example, stage 300 is group 2 and 301 is group 3.
	/// </summary>
	private int GetWaveGroupId()
	{
		int nowStage = PlayerParam.nowStage;
		// データを取ってくる場所を分けます
		int waveGroupId = 1;
		if (nowStage > 100 && nowStage <= 300)
		{
			waveGroupId = 2;
		}
		else if (nowStage > 300 && nowStage <= 1000)
		{
			waveGroupId = 3;
		}
		else if (nowStage > 1000)
		{
			waveGroupId = 4;
		}
		return waveGroupId;
	}
}
