/*
 * Runs the level-up row for the SkillBtn1 skill. Start resolves the objects by name and shows the
 * skill's level, its damage multiplier (nowRate / 100) and the unit level it needs. It also
 * computes the next cost from Formula, using the gold value at that required level. Every 10
 * frames CheckIsLearn watches the unit's level. When the level reaches the requirement, the row
 * plays a particle effect and replaces the required-level label with the level-up button. After
 * that, each check refreshes whether the button is affordable. lvUP spends the cost, raises the
 * skill level and recomputes the effect and the next cost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using DefaultNamespace;
using System.Numerics;

public class CheckValSkillNode1 : MonoBehaviour {

    private Unit Unit;
    private PlayerParam player;
    private SkillBtn1 SkillBtn;
    private Skills Skills;

    private Text lvText;
    private Text skillName;
    private Text skillText;

    private Text lvUpTxt;

    private GameObject needLv;
    private GameObject lvUpBtn;
    private Button lvUpBtnCon;
    private bool isLearn;

    /// <summary>
    /// Private and never assigned here, so it stays 0 and selects the first entry of Skills.nowLv
    /// and of the cost formula.
    /// </summary>
    private int num;
    private UsuallyFind Usually;

    /// <summary>
    /// needMoney is the cost of the next skill level. getMoney is the gold value at the skill's
    /// required level, which is passed into that cost formula.
    /// </summary>
    private BigInteger needMoney;
    private BigInteger getMoney;

    // Use this for initialization
    void Start() {
        this.Unit = GameObject.Find("valkiry").GetComponent<Unit>();
        player = GameObject.Find("PlayerParam").GetComponent<PlayerParam>();
        SkillBtn = GameObject.Find("SkillBtn1").GetComponent<SkillBtn1>();
        this.Skills = GameObject.Find("SkillBtns").GetComponent<Skills>();

        lvText = transform.FindChild("Param1").GetComponent<Text>();
        skillName = transform.FindChild("Name").GetComponent<Text>();
        skillText = transform.FindChild("SkillText").transform.FindChild("Text").GetComponent<Text>();

        lvUpBtn = transform.FindChild("LvUpBtn").gameObject;
        lvUpBtnCon = this.lvUpBtn.GetComponent<Button>();
        lvUpTxt = this.lvUpBtn.transform.FindChild("Text").GetComponent<Text>();
        needLv = transform.FindChild("NeedLv").gameObject;

        lvText.text = this.Skills.nowLv[num].ToString();

        skillName.text = SkillBtn.skillName;
        //効果計算
        SkillBtn.calcEffect(this.Skills.nowLv[num]);
        StringBuilder builder = new StringBuilder("敵にタップの<color=red>");
        // For example, a nowRate of 250 is shown as "2.5".
        builder.Append((SkillBtn.nowRate / 100.0f).ToString());
        builder.Append("</color>倍ダメージ");
        skillText.text = builder.ToString();

        StringBuilder needLvBuilder = new StringBuilder("Lv ");
        needLvBuilder.Append(SkillBtn.needLv.ToString());
        needLv.transform.FindChild("Text").GetComponent<Text>().text = needLvBuilder.ToString();

        // The skill counts as learned once the unit's level is at least the required level.
        this.isLearn = (this.Unit.lv < SkillBtn.needLv) ? false : true;


        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        this.getMoney = Usually.Formula.GetValGoldBig(SkillBtn.needLv);
        this.needMoney = Usually.Formula.GetValSkillMoneyBig(this.Skills.nowLv[num], this.getMoney, num);

        // Before the skill is learned, CheckDisp changes nothing, so the required-level label
        // stays visible.
        CheckDisp();
    }

    void OnDisable() {
        if (transform.FindChild("Particle")) {
            Destroy(transform.FindChild("Particle").gameObject);
        }
    }

    // Update is called once per frame
    void Update() {
        // Checks every 10th frame.
        if (Time.frameCount % 10 == 0) {
            CheckIsLearn();
        }
    }

    /// <summary>
    /// 画面表示
    /// </summary>
    private void CheckDisp() {
        //習得状況
        if (this.isLearn) {
            // Toggles objects only when their state differs.
            if (this.needLv.activeSelf) {
                this.needLv.SetActive(false);
            }

            if (this.lvUpBtn.activeSelf == false) {
                this.lvUpBtn.SetActive(true);
            }

            CheckMoney();
        }
    }

    public void lvUP() {
        // Does nothing when the player cannot afford the cost. CheckMoney also disables the button
        // in that case.
        if (player.money >= this.needMoney) {
            // The steps run in order: raise the level, recompute the effect, pay the old price,
            // and then compute the next price from the new level.
            this.Skills.lvUp(num);
            SkillBtn.calcEffect(this.Skills.nowLv[num]);
            player.AddMoneyForBigInteger(-this.needMoney);
            this.getMoney = Usually.Formula.GetValGoldBig(SkillBtn.needLv);

            this.needMoney = Usually.Formula.GetValSkillMoneyBig(this.Skills.nowLv[num], this.getMoney, num);
            CheckMoney();

            lvText.text = this.Skills.nowLv[num].ToString();
            StringBuilder builder = new StringBuilder("敵にタップの<color=red>");
            builder.Append((SkillBtn.nowRate / 100.0f).ToString());
            builder.Append("</color>倍ダメージ");
            skillText.text = builder.ToString();

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.LVUP_SE);
            StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.Particle(this.gameObject, this.gameObject.transform.FindChild("ThumNail").GetComponent<RectTransform>()));
        }
    }

    private void CheckIsLearn() {
        if (this.isLearn) {
            CheckDisp();
            return;
        }

        if (this.Unit.lv >= SkillBtn.needLv) {

            // The particle plays only on the frame the skill becomes learned. After that, isLearn
            // sends each check straight to CheckDisp.
            StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.Particle(this.gameObject, this.gameObject.transform.FindChild("ThumNail").GetComponent<RectTransform>()));
            this.isLearn = true;
            CheckDisp();
        }
    }

    /// <summary>
    /// ボタン色変更
    /// </summary>
    private void CheckMoney() {
        // Exactly enough money counts as affordable.
        if (player.money >= this.needMoney) {
            this.lvUpBtnCon.interactable = true;
        } else {
            this.lvUpBtnCon.interactable = false;
        }
        this.lvUpTxt.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(this.needMoney);
    }
}
