/*
 * Runs one summoned unit's automatic attacks on the boss and keeps its stats, costs and skill
 * bonuses current. InitParam fetches shared components once through SetBaseParam, applies passive
 * and evolution skills, then derives cost and attack. Update rechecks bonuses every tenth frame,
 * reinitialises when the player's unit slot changes, and counts down waitTime to start either a
 * special blow or a normal attack coroutine. Attack changes are reported to CalcDps as differences
 * from the previous value rather than as totals. LvUp, EvoLvUp and EvoSkillLvUp spend currency,
 * call InitParam and then save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using GameDefines;

public class Character : Token {

	//毎フレーム参照するのはやめた。
	private CalcDps cal;
	private Boss boss;
	private Skills Skills;
	private AinParam AinParam;
	private PlayerParam Player;
	private UpRateSkill UpRateSkill;
	private UsuallyFind Usually;

	public int id;
	public int lv;
	/// <summary>
	/// Horizontal offset from the boss where melee units are placed while attacking.
	/// </summary>
	private float MOVE_ATTACK_POS_X = -200;

	public int maxLv;
	public int evolv;
	public BigInteger atk;
	public BigInteger needMoney;
	public BigInteger[][] needMoneys;
	public int needKakera;
	public float waitTime;
	public string unitName;
	public int type;
	private Vector3 defaultPos;
	//SPなどによって増加したatk
	public float upRate = 100;
	/// <summary>
	/// Attack value last used for DPS bookkeeping; InitAtk resets it to atk, and a heroUpRate
	/// change sets it to atk scaled by that rate.
	/// </summary>
	public BigInteger upAtk = 0;
	/// <summary>
	/// Seconds until the next attack; starts random in InitParam, then reloads to waitTime after
	/// each attack.
	/// </summary>
	private float timeleft;

	public int[] unitImg;
	public string[] iconImg;

	public float upRateSkill;
	public float upRateSkillForLv;
	public float upRateSkillForVal;
	/// <summary>
	/// Per-unit attack bonuses from evolution skills, keyed by target unit id; GetOwnAtkUpRate adds
	/// each one only while that unit is summoned.
	/// </summary>
	public Dictionary<int, float> upRateSkillForUnit = new Dictionary<int, float>();

	public int[][] pSkillLists;
	private float downRateCost;
	private float downRateCostOther;
	/// <summary>
	/// Count of passive skills already learned, used as the start index in SetSkillState so learned
	/// ones are not applied again.
	/// </summary>
	private int checkPSkillNum = 0;

	public int[][] eSkillList; //ESkillの取得順、並び順
	public string[][] eSkillListDetail; //ESkillのMaster情報

	private string[] Hukidasi = new string[] { "はっ!", "くらえ", "たー!", "てい!", "とりゃ" };
	/// <summary>
	/// Special blow data as [type, lv, rate], filled by UpdateESkillRate; while it is empty every
	/// attack is a normal one.
	/// </summary>
	private List<int> spBlow = new List<int>();
	/// <summary>
	/// Unit slot seen at the last InitParam; Update reinitialises when the player's slot differs.
	/// </summary>
	private int nowPlayerUnitWaku;
	private float getMoneyRate;
    private UnitBaseParam UnitBaseParam = new UnitBaseParam();
    [HideInInspector]
    private SkeletonAnimation skeletonAnime;
    private string nextAnime;

	/// <summary>
	/// The Spine skeleton lives on a child named like this object; enabling restarts it on the
	/// looping idle animation.
	/// </summary>
	void OnEnable(){
		skeletonAnime = transform.FindChild(base.name).GetComponent<SkeletonAnimation>();
		skeletonAnime.Reset();
		skeletonAnime.state.SetAnimation(0, "idling-attack", true);
		nextAnime= string.Empty;
	} 
		
	public void InitParam(){
		// The object name must be the numeric unit id; the first delay is random between 1 and 3
		// seconds so units do not all attack on the same frame.
		id = int.Parse(name);
		timeleft = Random.Range(1.0f, 3.0f);

		// Base data and shared references are loaded only once; later calls only refresh skills,
		// cost and attack.
		if(AinParam == null){
			SetBaseParam();
		}
		// isInfo true shows a notice for each skill newly unlocked by the current level or
		// evolution.
		SetSkillState(true);
		SetESkillState(true);

		nowPlayerUnitWaku = Player.NowUnitWaku;
		needKakera = AinParam.GetNeedKakera(evolv);
		maxLv = AinParam.GetMaxLv(evolv);
		downRateCostOther = GetOwnCostRate();
		InitMoney();
		InitAtk();
	}

	void Update(){
		if(Player.NowUnitWaku != nowPlayerUnitWaku){
			InitParam();
		}
		//重いかな、、上昇系スキルで使いつつもコストは低いスキルがある
		if(Time.frameCount % 10 == 0){
			// Every tenth frame, bonuses that depend on other units are rechecked; attack and cost
			// are recomputed only when the value changed.
			if(upRateSkill != GetOwnAtkUpRate()){
				InitAtk();
			}
			float downRateCostForEvo = GetOwnCostRate();
			if(downRateCostOther != downRateCostForEvo){
				downRateCostOther = downRateCostForEvo;
				InitMoney();	
			}
		}
		// When the hero rate changes, the attack scaled by it is recomputed and only the
		// difference, divided by the attack interval, goes to CalcDps; atk 1000 with heroUpRate
		// 150 gives 1500.
		if(upRate != Skills.heroUpRate){
			BigInteger newUpAtk = (atk * (int)Skills.heroUpRate / 100);
			cal.UpdateDps((newUpAtk - upAtk) / (int)waitTime);
			upAtk = newUpAtk;
			upRate = Skills.heroUpRate;
		}
		//攻撃間隔
		timeleft -= Time.deltaTime;
		// With a special blow configured the attack tries that first, and Do_SpBlow falls back to
		// a normal attack when it does not trigger.
		if(timeleft <= 0.0){
			timeleft = waitTime;
			if(spBlow.Count > 0){
				StartCoroutine("Do_SpBlow");
			}else{
				StartCoroutine("Do_Attack");
			}
		}
	}
	//更新しない
	private void SetBaseParam(){
		// Shared components are reached through the PlayerParam object; cal comes from the object
		// named Dps.
		Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		boss = Usually.Boss;
		Skills = Usually.Skills;
		Player = Usually.Player;
		UpRateSkill = Usually.UpRateSkill;
		AinParam = Usually.AinParam;
		cal = GameObject.Find("Dps").GetComponent<CalcDps>();

		defaultPos = transform.localPosition;
        AinParam.GetAinParam(Player.NowUnitWaku, id);
        // Base attack and summon cost take the slot index counted from zero.
        UnitBaseParam.baseAtk = AinParam.CalcBaseDps(Player.NowUnitWaku - 1);
        UnitBaseParam.baseNeedMoney = AinParam.CalcSummonMoney(Player.NowUnitWaku - 1);
        // atk starts at zero so the first InitAtk reports the whole attack to CalcDps as a gain.
        atk = 0;

		lv = AinParam.lv;
		evolv = AinParam.evolv;
		waitTime = AinParam.waitTime;
		unitName = AinParam.unitName;
		type = AinParam.type;

		unitImg = Usually.Game.unitImg[int.Parse(name)];
		iconImg = Usually.Game.iconImg [int.Parse(name)];

		//SKill情報
		pSkillLists = (int[][])AinParam.pSkillList.Clone();
		// The skill tables are cloned at the outer level only; inner rows stay shared with
		// AinParam, so writes to learned flags and applied values reach those rows too.
		eSkillList = (int[][])AinParam.eSkillList.Clone();
		eSkillListDetail = (string[][])AinParam.eSkillListDetail.Clone();

		//スキル情報
		SetSkillState(false);
		// Called with isInfo false so loading applies skills without notices and clears applied
		// evolution values first.
		SetESkillState(false);
	}
	/// <summary>
	/// Recomputes attack from level, then adds upRateSkill as a percent: atk 1000 and rate 25 give
	/// 1250. A quarter of the change goes to CalcDps only when it rises, and upAtk is reset to the
	/// new atk.
	/// </summary>
	private void InitAtk(){
		upRateSkill = GetOwnAtkUpRate();
		BigInteger oldAtk = atk;
		//Lvによるダメージ増幅
		atk = Usually.Formula.GetUnitAtkBig(lv, UnitBaseParam.baseAtk);
		//スキルによるダメージ増幅
		atk = atk + (atk * (int)upRateSkill / 100);

		//差分計算
		BigInteger dpsOld = oldAtk / 4;
		BigInteger dpsNow = atk / 4;
		BigInteger dps = dpsNow - dpsOld;
		upAtk = atk;
		if(dps > 0){
			cal.UpdateDps(dps);
		}
	}
	/// <summary>
	/// Cost reduction combines this unit's evolution discounts with the type-based rate from
	/// UpRateSkill; needMoneys holds the multi-level costs that LvUp reads.
	/// </summary>
	private void InitMoney(){
		needMoney = Usually.Formula.GetUnitGoldBig(lv, UnitBaseParam.baseNeedMoney, (downRateCost + downRateCostOther));
		needMoneys = Usually.Formula.GetUnitGoldBigs(lv, needMoney, UnitBaseParam.baseNeedMoney, Player.money, maxLv, (downRateCost + downRateCostOther));
	}
	//SkillList順に扱わないとダメだよ
	private void SetSkillState(bool isInfo){
		// Passive skill i is learned once the level reaches its unlock level; learning registers
		// it with UpRateSkill and bumps checkPSkillNum, so the next call starts past it. This
		// relies on the five skills being ordered by unlock level.
		for(int i = checkPSkillNum; i < 5; i++){
			if(pSkillLists[i][MasterData.PSkillAfLv] > lv){
				pSkillLists[i][MasterData.PSkillAfLearn] = 0;
			}else{
				pSkillLists[i][MasterData.PSkillAfLearn] = 1;
				checkPSkillNum++;
				UpRateSkill.PSkillCon(id, pSkillLists[i][MasterData.PSkillAfType], pSkillLists[i][MasterData.PSkillAfVal]);
				if(isInfo){
					StartCoroutine(AinParam.DispInfo(AinParam.PSkillNames[pSkillLists[i][MasterData.PSkillAfType]]));
				}
			}
		}
	}
	/// <summary>
	/// AfLv --> 解放済みか、ラインより前にある場合はMaxのAfValueを入れる
	/// </summary>
	private void SetESkillState(bool isInfo){
		//ESkillX個分
		for(int k = 0; k < 5; k++){
			// On a load the applied value is cleared so the full total is applied again below.
			if(!isInfo){
				eSkillList[k][MasterData.ESkillAfVal] = 0;
			}
			int ncLv = eSkillList[k][MasterData.ESkillLv];
			float nowVal = eSkillList[k][MasterData.ESkillAfVal];
			float allVal = int.Parse(eSkillListDetail[k][MasterData.ESkillDDefParam]);
			//初期値ならそのまま
			if(ncLv > 1){
				//加算ですよ
				allVal = int.Parse(eSkillListDetail[k][MasterData.ESkillDDefParam]) + (int.Parse(eSkillListDetail[k][MasterData.ESkillDUpVal]) * (ncLv - 1));
			}
			// Total value is the default plus the per-level increase times (level - 1), e.g.
			// default 5, increase 2, level 3 gives 9. Only a skill unlocked by the current
			// evolution whose total differs from the applied AfVal is updated, and only the
			// difference is passed on, so repeated calls do not stack bonuses.
			if(eSkillList[k][MasterData.ESkillLearnLv] <= evolv
				&& allVal != nowVal){
				allVal = allVal - nowVal;
				UpdateESkillRate(id, eSkillListDetail[k], allVal, ncLv);
				//dispatch情報を変更する
				bool comFlg = false;
				// AfLv 0 means not yet activated; setting it to 1 triggers a single notice showing
				// the detail's first column.
				if(eSkillList[k][MasterData.ESkillAfLv] == 0){
					eSkillList[k][MasterData.ESkillAfLv] = 1;
					comFlg = true;
				}
				eSkillList[k][MasterData.ESkillAfVal] += (int)allVal;
				if(isInfo){
					if(comFlg){
						StartCoroutine(AinParam.DispInfo(eSkillListDetail[k][0]));
					}
				}
			}
		}
	}

	/// <summary>
	/// Sum of attack bonuses in percent: the shared rate for this id and type, each per-unit bonus
	/// whose unit is summoned, level plus upRateSkillForLv percent of it (lv 20 and 50 give 30),
	/// and the floored upRateSkillForVal percent of Usually.Unit's level.
	/// </summary>
	public float GetOwnAtkUpRate(){
		float mUpRate = UpRateSkill.GetMyAtkUpRate(id, type);
		foreach(KeyValuePair<int, float> kvp in upRateSkillForUnit) {
			//召喚してれば足す
			if(Player.summonUnits.IndexOf(kvp.Key) >= 0){
				mUpRate += kvp.Value;
			}
		}
		//自分のLv分足す 整数のみ
		if(upRateSkillForLv > 0){
			mUpRate += (lv + (lv * (upRateSkillForLv / 100)));
		}
		//最後に使ったユニットのX％分足す
		if(upRateSkillForVal > 0){
			mUpRate += Mathf.Floor(Usually.Unit.lv * (upRateSkillForVal/100));
		}
		return mUpRate;
	}
		
	//カキコンプ時
	private void UpdateESkillRate(int id, string[] detail, float rate, int lv){
		// Routes an evolution skill's added value by type: some accumulate in this unit's fields,
		// the direct types configure the special blow, and all other types go to UpRateSkill.
		int type = int.Parse(detail[MasterData.ESkillDType]);
		switch(type){
			case (int)EvoSkillType.ATK_UP_IN_CHARA:
			//友達
			//SKill ---> 攻撃力アップ
			if(upRateSkillForUnit.ContainsKey(int.Parse(detail[MasterData.ESkillDTarget1]))){
				upRateSkillForUnit[int.Parse(detail[MasterData.ESkillDTarget1])] += rate;
			}else{
				upRateSkillForUnit.Add(int.Parse(detail[MasterData.ESkillDTarget1]), rate);
			}
			break;
			case (int)EvoSkillType.ATK_UP_SELF_CRI:
			//自分LvX％分追加乗算
			upRateSkillForLv += rate;
			break;
			case (int)EvoSkillType.ATK_UP_SELF_TAPDMG:
			//最後に使ったユニットのX％追加得　整数
			upRateSkillForVal += rate;
			break;
			case (int)EvoSkillType.SCHATZ_COST_DOWN:
			//コスト
			downRateCost += rate;
			break;
			case 17:
			//ゴールドアップ10%
			getMoneyRate += rate;
			break;
			case (int)EvoSkillType.DIRECT_MAX_HP:
			case (int)EvoSkillType.DIRECT_EMPATHY:
			case (int)EvoSkillType.DIRECT_SUMMON:
			case (int)EvoSkillType.DIRECT_ATK:
			case (int)EvoSkillType.DIRECT_TAP:
			case (int)EvoSkillType.DIRECT_CRI:
			case (int)EvoSkillType.INSTANT_KILL:
			// Only the first special type is kept; later calls update just its level and rate.
			if(spBlow.Count == 0){
				spBlow.Add(type);
				spBlow.Add(lv);
				spBlow.Add((int)rate);
			}else{
				spBlow[1] = lv;
				spBlow[2] = (int)rate;
			}
			break;
			default:
			UpRateSkill.ESkillCon(id, detail, rate);
			break;
		}
	}

	//////更新無し
	private float GetOwnCostRate(){
		return UpRateSkill.GetMyCostDownRate(type);
	}
	//SP攻撃
	IEnumerator Do_SpBlow(){
		// damage stays zero unless the chosen type triggers.
		BigInteger damage = new BigInteger(0);
		int type = spBlow[0];
		int lv = spBlow[1];
		int rate = spBlow[2];
		//SP追加攻撃アップ％
		rate = rate + (rate * Player.upSpRate / 100);
		// rate is first raised by Player.upSpRate percent (50 with 20 gives 60). The roll is a
		// percent from 0 to 100, and lv/4, lv/2 and lv/3 use integer division, so lv 10 with lv/4
		// triggers only on a roll of at most 2.
		float rand = Random.Range(0.0f,100.0f);
		switch (type){
			//ボスにHP○○％と○○％
			case (int)SkillType.SpBossHp:
			if(lv/4 >= rand){
				damage = boss.maxHp * rate / 100;
			}
			break;
			//最終ブローの○○％
			case (int)SkillType.SpBlowRayDamage:
			if(lv/4 >= rand){
				damage = Usually.RayOfLast.GetRayDam() * rate / 100;
			}
			break;
			//DPSの○○％分と○○％
			case (int)SkillType.SpTotalDps:
			if(lv/4 >= rand){
				damage = cal.totalDps * rate / 100;
			}
			break;
			//Atk×UpRate％ dpsとは限らない
			case (int)SkillType.SpUintAtk:
			if(lv/2 >= rand){
				damage = atk * (int)upRate / 100 * rate / 100;
			}
			break;
			//ボスのＨＰ(自身の最大Atk×倍率％)だけ削る。
			case (int)SkillType.SpBossBaseAtk:
			if(lv/3 >= rand){
				damage = Usually.Unit.CalCriDam() * rate / 100;
			}
			break;
			//攻撃力依存攻撃×倍率％
			case (int)SkillType.SpBossAtkRate:
			if(lv/3 >= rand){
				damage = Usually.Unit.atk * rate / 100;
			}
			break;
			//メタル属性ボスに一確
			case (int)SkillType.SpiritMetalOneDown:
			if(rate >= rand){
				//メタルスラか確認
				if(1.Equals(boss.bossType)){
					damage = boss.maxHp;
				}
			}
			break;
		}
		//発動しなかったら表示しない
		if(damage <= 0){
			// A failed trigger still counts as this interval's attack by running a normal one.
			StartCoroutine(Do_Attack());
            yield break;
		}
        skeletonAnime.state.SetAnimation(0, "attack0", false);

		// Effects and the melee dash are skipped on low spec, but damage is dealt either way; the
		// fourth Damage argument is true only for special blows.
		if(Usually.Game.isLowSpec == 0){
			StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.SpBlow(GameObject.Find("EffectFrontCanvas"), boss.gameObject.GetComponent<Transform>()));
			string motionName = skeletonAnime.skeletonDataAsset.skeletonJSON.name;
			if(motionName != "arrow" && motionName != "bazooka" && motionName != "guns" && motionName != "rod"){
				Vector3 beforePos = transform.localPosition;
				iTween.Stop(gameObject);
				Vector3 b_pos = boss.transform.localPosition;
				transform.localPosition = new Vector3(b_pos.x + MOVE_ATTACK_POS_X, defaultPos.y, defaultPos.z);
				StartCoroutine(MoveToDefault(beforePos.x, beforePos.y, (waitTime / 6)));
			}
		}
		boss.Damage(damage, getMoneyRate, (int)BlowCategory.Attack, true, false);
	}
	//攻撃処理
	IEnumerator Do_Attack(){
		// Melee units jump next to the boss and MoveToDefault brings them back; the listed ranged
		// animations stay in place and return to idle when the attack animation completes.
		if(Usually.Game.isLowSpec == 0){
			skeletonAnime.state.SetAnimation(0, "attack0", false);

			string motionName = skeletonAnime.skeletonDataAsset.skeletonJSON.name;
			if(motionName != "arrow" && motionName != "bazooka" && motionName != "guns" && motionName != "rod"){
				Vector3 beforePos = transform.localPosition;
				// Stopping iTween cancels a return move still running from the previous attack
				// before repositioning.
				iTween.Stop(gameObject);
				Vector3 b_pos = boss.transform.localPosition;
				transform.localPosition = new Vector3(b_pos.x + MOVE_ATTACK_POS_X, defaultPos.y, defaultPos.z);
				StartCoroutine(MoveToDefault(beforePos.x, beforePos.y, (waitTime / 6)));
			}else{
				nextAnime = "idling-attack";
				skeletonAnime.state.Complete += OnCompleteSpineAnim;
			}
		}
		// Normal damage is atk scaled by upRate percent, which tracks Skills.heroUpRate.
		boss.Damage(atk * (int)upRate / 100, getMoneyRate, (int)BlowCategory.Attack, false, false);
        yield break;
	}
	//吹き出し、ユニットバトルでは必要ない。（のち処理速度アップにて必要になる可能性あり）
	IEnumerator DispHukidasi(){
		// Integer Random.Range excludes 100, so values 0 to 40 continue: a bubble shows on about
		// 41 percent of calls, and never on low spec.
		if(Random.Range(0,100) > 40 || Usually.Game.isLowSpec == 1){
            yield break;
		}
		GameObject _prefab = null;
		_prefab = GetPrefabPass(_prefab, "Hukidasi", "UI");
		GameObject prefab = Instantiate(_prefab);
		prefab.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = Hukidasi[Random.Range(0,Hukidasi.Length)];
		prefab.transform.SetParent(transform.root, false);
		Vector3 pos = transform.localPosition;
		// Placed up and right of the unit and destroyed after 0.7 seconds.
		SetPositionTarget(prefab, (pos.x + 110), (pos.y + 100));

		yield return new WaitForSeconds(0.7f);
		Destroy (prefab);
	}
		
	//アニメーション
	IEnumerator MoveToDefault(float x, float y, float delay){
		// Waits delay, tweens back over delay while playing jump, then after another delay returns
		// to idle; with waitTime/6 the whole return takes a third of the attack interval.
		yield return new WaitForSeconds(delay);
		iTween.MoveTo(gameObject, iTween.Hash("x", x, "y", y, "time", delay,"islocal", true));
        skeletonAnime.Reset();
        skeletonAnime.state.SetAnimation(0, "jump", false);
        yield return new WaitForSeconds(delay);
        skeletonAnime.state.SetAnimation(0, "idling-attack", true);
	}

	//進化できるかの確認
	public bool CheckCanEvo(){
		bool flg = false;
		// Evolution needs enough spirit pieces for the current stage and stops at 5.
		if(Player.spilit >= needKakera && evolv < 5){
			flg = true;
		}
		return flg;
	}
	public float getNeedKakeraLvUp(int num){
		int nowLv = eSkillList[num][MasterData.ESkillLv];
		float needK = 0;
		// Piece cost depends only on the skill's current level.
		needK = Usually.Formula.GetSpPieceLvUp(nowLv);
		return needK;
	}
	public bool CheckCanESkillUp(int num){
		bool flg = false;
		int nowLv = eSkillList[num][MasterData.ESkillLv];
		int maxLv = int.Parse(eSkillListDetail[num][MasterData.ESkillDMaxLv]);
		float needK = getNeedKakeraLvUp(num);
		// needK is truncated to int for the comparison.
		if(Player.spilit >= (int)needK && nowLv < maxLv){
			flg = true;
		}
		return flg;
	}
	//レベルアップ
	public void LvUp(int add_lv){
		BigInteger needKin = needMoney;
		int num = 0;
		// Requests for 10 and 100 read rows 1 and 2 of needMoneys, where column 0 is the cost,
		// column 1 becomes the next needMoney and column 2 the number of levels gained; any other
		// value uses row 0 with the given count.
		if(add_lv == 10){
			num = 1;
			add_lv = int.Parse(needMoneys[1][2].ToString());
			needKin = needMoneys[1][0];
		}else if (add_lv == 100){
			num = 2;
			add_lv = int.Parse(needMoneys[2][2].ToString());
			needKin = needMoneys[2][0];
		}
		// Nothing changes when the player cannot pay or the unit is already at maxLv.
		if(needKin > Player.money || lv >= maxLv){
			return;
		}
		needMoney = needMoneys[num][1];
		lv += add_lv;
		Player.AddMoneyForBigInteger(-needKin);
		// InitParam recomputes attack, costs and newly unlocked skills before saving.
		InitParam();
		SaveManager.Instance.SaveAinParamData(base.name);
	}
	//進化
	public IEnumerator EvoLvUp(){
		// Pieces are spent before InitParam, which then reads needKakera and maxLv for the new
		// stage; the first evolution also counts toward a separate mission.
		if(CheckCanEvo()){
			evolv ++;
			//欠片を減らす
			Player.AddSpilit(-needKakera);
			InitParam();
			SaveManager.Instance.SaveAinParamData(base.name);
			Usually.Mission.UpdateParam(MissionDefine.MissionEvo, 1);
			//ある実績
			if(evolv == 1){
				Usually.Mission.UpdateParam(MissionDefine.MissionEvoUnit, 1);
			}
		}
        yield break;
	}
	//EskillLvUp
	public IEnumerator EvoSkillLvUp(int num){
		if(CheckCanESkillUp(num)){
			// Raising AfLv and then running InitParam reapplies the skill at its new value.
			Player.AddSpilit(-getNeedKakeraLvUp(num));
			eSkillList[num][MasterData.ESkillAfLv] ++;
            InitParam();
			SaveManager.Instance.SaveAinParamData(base.name);
		}
        yield break;
	}

    private void OnCompleteSpineAnim(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // Runs after a ranged attack animation: switches to the looping idle once and
        // unsubscribes, since each attack adds one handler.
        if (nextAnime != string.Empty)
        {
            skeletonAnime.Reset();
            skeletonAnime.state.SetAnimation(0, nextAnime, true);
            skeletonAnime.state.Complete -= OnCompleteSpineAnim;
        }
    }

    public void ReloadAnimation(string name)
    {
        // Swaps in the named unit's skeleton data from Resources and restarts the skeleton.
        skeletonAnime = null;
        skeletonAnime = transform.FindChild(base.name).GetComponent<SkeletonAnimation>();
        skeletonAnime.skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/ExportUnit/" + name + "_SkeletonData");
        skeletonAnime.Reset();
    }
    //allLvUpやExchangeでのやつ
    public void ReloadNeedMoneys(){
        // Rebuilds the multi-level cost table from the current money without recomputing
        // needMoney.
        needMoneys = Usually.Formula.GetUnitGoldBigs(lv, needMoney, UnitBaseParam.baseNeedMoney, Player.money, maxLv, (downRateCost + downRateCostOther));
	}
}
