/*
 * Controls the player character: it derives attack and critical stats from a formula plus several
 * bonus sources, and it turns taps on the touch object into attacks on the boss. Update recomputes
 * stats through InitParam whenever a watched bonus changes. Each attack deals damage, updates DPS
 * and mission counters, and cycles a three-step combo through AtkType. Critical hits or attacking
 * from the right side dash the unit to the other side of the boss, and a timer restarted on every
 * tap tweens it back to its base position after two seconds of no attacks. Leveling spends money
 * from a precomputed cost table.
 */
using UnityEngine;
using System.Numerics;
using System;

/// <summary>
/// 主人公用のクラス。ついでにタッチ処理もこいつｗ
/// </summary>
public class Unit : Token
{
    /// <summary>
	/// 位置固定用定数
	/// </summary>
	const float BASE_X = -94;
    const float BASE_Y = -64;
    const float ATTACK_X = 15;
    const float RIGHT_POS_X = 150;
    const float LEFT_POS_X = -165;
    /// <summary>
    /// Bounds for the random dash height; they are multiplied by 10 in Attack_motion.
    /// </summary>
    const int MOVE_Y_TOP = 8;
    const int MOVE_Y_BOTTOM = -16;
    /// <summary>
    /// Seconds without a tap before MoveToDefault runs; BACK_TIME is the length of the tween home.
    /// </summary>
    const float IDLING_TO_TIME = 2;
    const float BACK_TIME = 1;
    /// <summary>
	/// 主人公の状態
	/// </summary>
	public enum UNIT_POS_STATE {
        DEFAULT = 0,
        RIGHT,
        LEFT,
        TOP,
        BOTTOM,
    };

    enum UNIT_STATE {
        IDLING,
        ATTACK,
    };

    UsuallyFind Usually;
    Boss boss;

    PlayerParam Player;

    public UNIT_POS_STATE pos_state;
    GameObject effect;
    GameObject TouchPanel;
    GameObject EffectFrontCanvas;
    GameObject ZanEffect;
    public Animator animator;
    CalcDps cal;
	/// <summary>
	/// 罐雑変数
	/// </summary>
	public int lv;
    public BigInteger atk;
    public BigInteger atkDef;//攻撃力
    public int criRate;//クリティカル率
    public float criMag;//クリティカル倍率
    public BigInteger needMoney;
    public BigInteger[][] needMoneys;
    public string unitName;

    UNIT_STATE state;

    UpRateSkill UpRateSkill;
    public BigInteger UpRateForce;
    float upRateDam;

    /// <summary>
    /// Cached copy of the player's tap rate, compared each frame to detect changes.
    /// </summary>
    int upTapRate;
    /// <summary>
    /// Combo step 0, 1 or 2; picks animation, sound and slash effect, and is reset on return home.
    /// </summary>
    int AtkType;
    public readonly int defaultCriRate = 1;
    /// <summary>
    /// Base critical chance in percent and base extra critical damage in percent, added to the
    /// bonuses in calCriRate and calCriMag.
    /// </summary>
    public readonly int defaultCriDamage = 400;

    // Use this for initialization
    void Start ()
	{
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        boss = Usually.Boss;
        Player = Usually.Player;
        cal = GameObject.Find("Dps").GetComponent<CalcDps>();
        effect = GameObject.Find("EffectAttack");
        EffectFrontCanvas = GameObject.Find("EffectFrontCanvas");
        UpRateSkill = GameObject.Find("PlayerParam").GetComponent<UpRateSkill>();
        ZanEffect = GameObject.Find("Effect/Front/EffectZan1");
        lv = 1;
        // needMoney below is computed from lv after this load call.
        SingletonMonoBehaviour<SaveManager>.Instance.LoadValData();
        needMoney = Usually.Formula.GetValGoldBig(lv);

        unitName = "ヴァルキリー";

        // Caching these before InitParam lets Update's comparisons skip a rebuild on the first
        // frame.
        upTapRate = Player.upTapRate;
        upRateDam = 0;
        UpRateForce = 0;
        criRate = 0;

        InitParam();
        pos_state = UNIT_POS_STATE.DEFAULT;

        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(NameDefines.STAGE_BGM,0.9f);
    }

	// Update is called once per frame
	void Update ()
    {
        if (upRateDam != UpRateSkill.valAtkUpRate)
        {
            upRateDam = UpRateSkill.valAtkUpRate;
            InitParam();
        }
        if (upTapRate != Player.upTapRate)
        {
            upTapRate = Player.upTapRate;
            InitParam();
        }

        // Recomputing the critical values each frame catches bonus changes that have no cached
        // copy.
        if (criRate != calCriRate() || criMag != calCriMag())
        {
            InitParam();
        }

        if (Input.touchCount > 0)
        {

            Touch touch = Input.touches[0];
            // The ray is built from the mouse position while the phase comes from the first touch;
            // only a tap that begins on the object named "Touch" attacks, and it needs a 3D
            // collider.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if(Physics.Raycast(ray,out hit))
            {
                if (hit.collider.gameObject.name == "Touch" && touch.phase == TouchPhase.Began)
                {
                    Do_Attack();                   
                }
            }
        }
    }

    public void InitParam()
    {
        atkDef = Usually.Formula.GetValAtkBig(lv, Player.ainArtRate, Player.NowUnitWaku);
        atk = atkDef;

        if (upTapRate > 0)
        {
            // Bonuses are percents of the base value, added up; e.g. base 1000, tap rate 20,
            // damage rate 15 and force 50 give 1000 + 200 + 150 + 50 = 1400.
            atk += atkDef * upTapRate / 100;
        }

        // upRateDam is truncated to an int before scaling.
        atk += atkDef * (int)upRateDam / 100;
        atk += UpRateForce;

        criRate = calCriRate();
        criMag = calCriMag();

        // The cost table depends on current money, so it is rebuilt whenever stats are.
        needMoneys = Usually.Formula.GetValGoldBigs(lv, needMoney, Player.money);
        AtkType = 0;
    }

    void Do_Attack()
    {
        BigInteger dam = atk;
        bool isCri = false;
        bool isMoveBoss = false;
        if (pos_state == UNIT_POS_STATE.RIGHT)
        {
            isMoveBoss = true;
        }
        else if (pos_state == UNIT_POS_STATE.DEFAULT)
        {
            X = ATTACK_X;
        }

        // Range(0,100) returns 0 to 99, so criRate is the hit chance in percent; the default of 1
        // succeeds only on 0.
        if (UnityEngine.Random.Range(0,100) < criRate)
        {
            isCri = true;
            dam = CalCriDam();
            Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionCri, 1);
        }

        // Crits and attacks from the right side use the dash path; all other attacks stay in place
        // and spawn a pooled slash effect.
        if (isCri || isMoveBoss)
        {
            animator.SetInteger("AtkType", AtkType);
            animator.SetTrigger("Cri");
            if (isCri)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.CRI_SE);
            }
            else
            {
                if (AtkType == 0)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ATK_SE_1);
                }
                else if (AtkType == 1)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ATK_SE_2);
                }
                else if (AtkType == 2)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ATK_SE_3);
                }
            }

            Attack_motion();
        }
        else
        {
            animator.SetInteger("AtkType", AtkType);
            animator.SetTrigger("Attack");
            Vector3 tmpT = transform.localPosition;

            Vector3 tmpR = transform.localEulerAngles;

            Vector3 boss_p = boss.GetComponent<RectTransform>().localPosition;

            // Pulls the unit back so it is never further right than 165 units left of the boss;
            // the new position also takes the boss's y and z.
            if (boss_p.x + LEFT_POS_X < tmpT.x)
            {
                tmpT = boss_p;
                tmpT += new Vector3(LEFT_POS_X, 0,0);
                transform.localPosition = tmpT;
            }
            ZanEffect = null;
            if (AtkType == 0)
            {
                ZanEffect = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("EffectZan3", "Effect/Front", EffectFrontCanvas.transform);

                // The slash shifts 10 or 20 units toward the boss depending on which side the unit
                // stands; the third step instead rises 65, and every step rises another 10.
                if(pos_state == UNIT_POS_STATE.RIGHT)
                {
                    tmpT.x = tmpT.x - 10 ;
                }
                else
                {
                    tmpT.x = tmpT.x + 10;
                }
                
            }
            else if (AtkType == 1)
            {
                ZanEffect = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("EffectZan2", "Effect/Front", EffectFrontCanvas.transform);

                if (pos_state == UNIT_POS_STATE.RIGHT)
                {
                    tmpT.x = tmpT.x - 20;
                }
                else
                {
                    tmpT.x = tmpT.x + 20;
                }
                
            }
            else
            {
                ZanEffect = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("EffectZan1", "Effect/Front", EffectFrontCanvas.transform);
                tmpT.y = tmpT.y + 65;
            }
            tmpT.y = tmpT.y + 10;
            if(ZanEffect != null)
            {
                ZanEffect.transform.localPosition = tmpT;
                ZanEffect.transform.localEulerAngles = tmpR;
            }

            if (AtkType == 0)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ATK_SE_1);
            }
            else if (AtkType == 1)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ATK_SE_2);
            }
            else if (AtkType == 2)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ATK_SE_3);
            }
        }


        // Advances the combo after use: 0, 1, 2, then back to 0.
        AtkType++;
        if (AtkType > 2)
        {
            AtkType = 0;
        }

        boss.Damage(dam,0,0,isCri,false);

        if (state != UNIT_STATE.ATTACK)
        {
            state = UNIT_STATE.ATTACK;
            Invoke("MoveToDefault", IDLING_TO_TIME);
        }
        else
        {
            // CancelInvoke clears every pending Invoke on this component, so the return home is
            // always scheduled two seconds after the latest tap.
            CancelInvoke();
            Invoke("MoveToDefault", IDLING_TO_TIME);
        }

        // Both the DPS tracker and missions receive the final damage, including any critical
        // bonus.
        cal.AddValDps(dam);
        Usually.Mission.UpdateParamForBigInteger(GameDefines.MissionDefine.MissionDamage, dam);
        Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionTap, 1);
    }

    public void Attack_motion()
    {
        // Stops any running return tween so it cannot drag the unit away from the dash target.
        iTween.Stop(this.gameObject);

        Vector3 tmp = boss.GetComponent<RectTransform>().localPosition;
        Vector3 effectPos = tmp;
        Vector3 outV = new Vector3(0, 0, 0);

        // The integer Range excludes its maximum, so y_pos is -16 to 7 and the offset is -160 to
        // 70.
        int y_pos = UnityEngine.Random.Range(MOVE_Y_BOTTOM,MOVE_Y_TOP);
        float defaultY = y_pos * 10;
        // Each side switch turns the unit 180 degrees on Y, so it faces flipped while on the RIGHT
        // side and normally while on the LEFT side.
        switch (pos_state)
        {
            case UNIT_POS_STATE.RIGHT:
                pos_state = UNIT_POS_STATE.LEFT;
                tmp += new Vector3(LEFT_POS_X, defaultY);//左には原点をベースにプラマイで計算してます
                effectPos +=new Vector3(-33,defaultY + 25);
                outV += new Vector3(0, 180, 0);
                break;
            case UNIT_POS_STATE.DEFAULT:
                pos_state = UNIT_POS_STATE.RIGHT;
                tmp += new Vector3(RIGHT_POS_X, defaultY);
                outV += new Vector3(0, 180, 0);
                effectPos +=new Vector3(30, defaultY+25);
                break;
            case UNIT_POS_STATE.LEFT:
                pos_state = UNIT_POS_STATE.RIGHT;
                tmp += new Vector3(RIGHT_POS_X , defaultY);
                outV += new Vector3(0, 180, 0);
                effectPos += new Vector3(30, defaultY + 25);
                break;
        }

        // The distance is measured before the move, so the angle follows the dash path.
        float dx = tmp.x - transform.localPosition.x;
        float dy = tmp.y - transform.localPosition.y;
        // Arguments are in x, y order, giving the angle from the y axis; e.g. dx 100 and dy 0 give
        // 90 degrees, and angle becomes 0.
        float rad = Mathf.Atan2(dx,dy);

        transform.localPosition = tmp;
        transform.Rotate(outV);

        float angle = rad * Mathf.Rad2Deg * -1 + 90;

        EffectAttack(effectPos, angle);
    }

    void MoveToDefault()
    {
        // Only the RIGHT side leaves the unit flipped, so only it needs turning back.
        if (pos_state == UNIT_POS_STATE.RIGHT)
        {
            Vector3 tmp = new Vector3(0, 180, 0);
            transform.Rotate(tmp);
        }
        animator.SetTrigger("Back");
        AtkType = 0;
        state = UNIT_STATE.IDLING;
        pos_state = UNIT_POS_STATE.DEFAULT;
        iTween.MoveTo(this.gameObject, iTween.Hash("x", BASE_X, "y", BASE_Y, "time", BACK_TIME, "delay", 0f,"islocal",true));
    }

    void EffectAttack(Vector3 pos,float angle)
    {
        // GetPrefab receives the cached object and its result is stored back in effect.
        effect = Token.GetPrefab(effect, "Effect/Front/Atk_00000_kai");

        if (effect != null)
        {
            // The source is activated before cloning so the clone starts active.
            effect.SetActive(true);
            GameObject attackEffect = Instantiate(effect);
            // Passing false keeps the local position below in the canvas space.
            attackEffect.transform.SetParent(EffectFrontCanvas.transform, false);
            attackEffect.transform.localPosition = pos;
            attackEffect.transform.localEulerAngles = new Vector3(0,0,angle);
        }
    }

    /// <summary>
    /// Rows 0, 1 and 2 of needMoneys serve steps of 1, 10 and 100; each row holds the cost, the
    /// next needMoney and the actual number of levels gained. Any other add_lv pays the current
    /// needMoney and adds add_lv unchanged.
    /// </summary>
    public void LvUp(int add_lv)
    {
        BigInteger needMoney = this.needMoney;
        if(add_lv == 1)
        {
            needMoney = needMoneys[0][0];
            this.needMoney = needMoneys[0][1];
            add_lv = int.Parse(needMoneys[0][2].ToString());
        }
        else if(add_lv == 10)
        {
            needMoney = needMoneys[1][0];
            this.needMoney = needMoneys[1][1];
            add_lv = int.Parse(needMoneys[1][2].ToString());
        }
        else if (add_lv == 100)
        {
            needMoney = needMoneys[2][0];
            this.needMoney = needMoneys[2][1];
            add_lv = int.Parse(needMoneys[2][2].ToString());
        }
        lv += add_lv;
        
        // Money is spent by adding the negated cost; InitParam then rebuilds stats and the cost
        // table for the new level before saving.
        Player.AddMoneyForBigInteger(-needMoney);
        InitParam();
        SingletonMonoBehaviour<SaveManager>.Instance.SaveValData();
        Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionLv, lv);
    }


    public BigInteger CalCriDam()
    {
        // 考案合計ダメージ
        BigInteger dam = atk + atk * (int)criMag / 100;
        return dam;
    }

    int calCriRate()
    {
        return Player.upTapCriRate + UpRateSkill.valCriUpRate + defaultCriRate;
    }

    float calCriMag()
    {
        return Player.upTapCriMag + UpRateSkill.valCriDamUpRate + defaultCriDamage;
    }

    public void ReloadNeedMoneys()
    {
        // Rebuilds the cost table without touching stats, for cases where the player's money
        // changes.
        needMoneys = Usually.Formula.GetValGoldBigs(lv, needMoney, Player.money);
    }
}
