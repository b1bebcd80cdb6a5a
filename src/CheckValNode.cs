/*
 * Runs the level-up panel for the Unit. Every 20 frames it updates button availability, costs and
 * the shown level and attack. A short tap on the first button gives one level. Holding that button
 * for a second, or pressing it twice within a second, shows the second and third buttons, which
 * give 10 or 100 levels. Those buttons hide again after 2.5 seconds unless the level changed in
 * that time. The first time a level-up becomes affordable, a tutorial mark is shown once, and
 * PlayerPrefs records that it was shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;
using DefaultNamespace;
using System.Numerics;

public class CheckValNode : Token {

    private UsuallyFind Usually;
    private Unit Unit;
    private PlayerParam Player;

    private GameObject Btn2;
    private GameObject Btn3;

    private Button LvUpBtn1;
    private Button LvUpBtn2;
    private Button LvUpBtn3;

    private Text LvUpTxt1;
    private Text LvUpTxt2;
    private Text LvUpTxt3;

    private Text disp_lv;
    private Text disp_atk;

    private Text msg1;
    private Text msg2;
    private Text msg3;

    /// <summary>
    /// Set by StartPush and cleared by StopPush, DoDrag and CheckOpenTab. While it is set, Update
    /// counts timeleft down toward the hold threshold.
    /// </summary>
    private bool push = false;
    private float defTimeLeft = 1f;
    private float timeleft;
    /// <summary>
    /// A drag during the press cancels the single level-up on release.
    /// </summary>
    private bool isDrag;
    /// <summary>
    /// Recent press count. Each press adds one, and the count drops by one a second later, so two
    /// presses within a second open the batch buttons.
    /// </summary>
    private int btnTapNum;

    /// <summary>
    /// The tutorial mark currently shown. It is removed by a level-up or after three seconds.
    /// </summary>
    private GameObject mark;

    void Start() {

        this.timeleft = this.defTimeLeft;
        this.btnTapNum = 0;

        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        this.Unit = Usually.Unit;

        Player = Usually.Player;

        Btn2 = transform.FindChild("Button2").gameObject;
        Btn3 = transform.FindChild("Button3").gameObject;

        LvUpBtn1 = transform.FindChild("Button1").GetComponent<Button>();
        LvUpBtn2 = Btn2.GetComponent<Button>();
        LvUpBtn3 = Btn3.GetComponent<Button>();

        LvUpTxt1 = transform.FindChild("Button1").transform.FindChild("Text").GetComponent<Text>();
        LvUpTxt2 = Btn2.transform.FindChild("Text").GetComponent<Text>();
        LvUpTxt3 = Btn3.transform.FindChild("Text").GetComponent<Text>();

        disp_lv = transform.FindChild("Param1").GetComponent<Text>();
        disp_atk = transform.FindChild("Dps").transform.FindChild("Text").GetComponent<Text>();

        msg1 = LvUpBtn1.transform.FindChild("Msg").GetComponent<Text>();
        msg2 = Btn2.transform.FindChild("Msg").GetComponent<Text>();
        msg3 = Btn3.transform.FindChild("Msg").GetComponent<Text>();

        transform.FindChild("Name").GetComponent<Text>().text = this.Unit.unitName.ToString();

        this.mark = null;

        CheckMoney();

        UpdateParam();

        DispBatchBtn(false);
    }

    void OnDisable() {
        
        // Hides the batch buttons and removes any leftover particle child whenever the panel is
        // disabled.
        Usually.ObjSetActive(Btn2, false);
        Usually.ObjSetActive(Btn3, false);
        if (transform.FindChild("Particle")) {
            Destroy(transform.FindChild("Particle").gameObject);
        }
    }

    void Update() {
        if (Time.frameCount % 20 == 0) {
            CheckMoney();
            UpdateParam();
        }

        if (push) {
            this.timeleft -= Time.deltaTime;

            // Reveals the batch buttons after a one-second hold, but only when the +10 button is
            // affordable. CheckOpenTab then clears push, so the reveal happens once per hold.
            if(this.timeleft <= 0 && LvUpBtn2.interactable) {
                this.Unit.ReloadNeedMoneys();
                DispBatchBtn(true);
            }
        }

    }

    /// <summary>
    /// LVやATK値更新
    /// </summary>
    private void UpdateParam() {
        string lv = this.Unit.lv.ToString();
        // Writes the level text only when it differs. A level of "0" is never written, so the
        // previous text stays.
        if (this.disp_lv.text != lv && lv != "0") {
            this.disp_lv.text = lv;
        }

        string dps = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(this.Unit.atk);
        if (this.disp_atk.text != dps) {
            this.disp_atk.text = dps;
        }
    }

    /// <summary>
    /// ボタン色変更
    /// </summary>
    private void CheckMoney() {
        BigInteger money = Player.money;
        BigInteger needMoney = this.Unit.needMoney;
        // The first button needs enough money and a level below VALMAXLV. Becoming usable also
        // calls CheckSubTuto, which acts only once.
        if (money >= needMoney && this.Unit.lv < GameDefines.Define.VALMAXLV) {
            LvUpBtn1.interactable = true;
            this.CheckSubTuto();
        } else {
            LvUpBtn1.interactable = false;
        }
        LvUpTxt1.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(needMoney);

        // At the maximum level, the cost label is replaced with "0" and the message shows the
        // maximum-level text.
        if (this.Unit.lv >= GameDefines.Define.VALMAXLV) {
            LvUpTxt1.text = "0";
            msg1.text = "最大Lv";
        }

        // Row 1 holds the +10 option: index 0 is its cost and index 2 is the levels gained, shown
        // as "+n". For example, 10 shows "+10". A cost of 0 keeps the button disabled.
        if (this.Unit.needMoneys[1][0] > 0 && money >= this.Unit.needMoneys[1][0]) {
            LvUpBtn2.interactable = true;
            StringBuilder builder = new StringBuilder("+");
            builder.Append(int.Parse(this.Unit.needMoneys[1][2].ToString()));
            msg2.text = builder.ToString();
        } else {
            LvUpBtn2.interactable = false;
        }
        LvUpTxt2.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(this.Unit.needMoneys[1][0]);

        if (this.Unit.needMoneys[2][0] > 0 && money >= this.Unit.needMoneys[2][0]) {
            LvUpBtn3.interactable = true;
            StringBuilder builder = new StringBuilder("+");
            builder.Append(int.Parse(this.Unit.needMoneys[2][2].ToString()));
            msg3.text = builder.ToString();
        } else {
            LvUpBtn3.interactable = false;
        }
        LvUpTxt3.text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(this.Unit.needMoneys[2][0]);
    }

    /// <summary>
    /// LvUP
    /// </summary>
    /// <param name="add_lv"></param>
    public void LvUp(int add_lv) {

        // Refuses a batch level-up when its button is disabled, which the first button does not
        // need here.
        if(add_lv == 10 && LvUpBtn2.interactable == false) {
            return;
        }

        if (add_lv == 100 && LvUpBtn3.interactable == false) {
            return;
        }

        this.Unit.LvUp(add_lv);
        CheckMoney();
        UpdateParam();

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.LVUP_SE);
        // Plays a particle effect on the thumbnail for each level-up.
        StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.Particle(this.gameObject, this.gameObject.transform.FindChild("ThumNail").GetComponent<RectTransform>()));

        if (this.mark != null) {
            Destroy(this.mark);
        }
    }

    public void StartPush() {

        this.isDrag = false;

        // A hold starts only when the first button is usable and the batch buttons are hidden.
        if (LvUpBtn1.interactable && Btn2.activeSelf == false) {
            StartCoroutine(TapNumMenuOpen());
            this.push = true;
        }
    }

    public void StopPush() {

        // A short tap gives one level: the release came before the hold threshold and without a
        // drag. After a full hold, timeleft is at or below zero, so no single level is added.
        if (this.isDrag == false && this.timeleft > 0 && LvUpBtn1.interactable) {
            LvUp(1);
        }

        this.isDrag = false;
        this.push = false;
        this.timeleft = this.defTimeLeft;
    }

    public void DoDrag() {
        this.push = false;
        this.isDrag = true;
    }

    /// <summary>
    /// Changes SetActive only when the state differs. Each time the buttons are shown, another
    /// delayed CheckOpenTab check starts.
    /// </summary>
    private void DispBatchBtn(bool isDisp = false) {
        if (isDisp) {
            if (Btn2.activeSelf == false) {
                Btn2.SetActive(true);
            }
            if (Btn3.activeSelf == false) {
                Btn3.SetActive(true);
            }

            StartCoroutine(CheckOpenTab());

        } else {
            if (Btn2.activeSelf) {
                Btn2.SetActive(false);
            }
            if (Btn3.activeSelf) {
                Btn3.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Resets the tap count and push, then records the level text. After 2.5 seconds the buttons
    /// are hidden and shown again if the level changed, which starts another check. So the buttons
    /// stay open while the player keeps levelling.
    /// </summary>
    private IEnumerator CheckOpenTab() {
        this.btnTapNum = 0;
        this.push = false;
        string beflv = this.disp_lv.text;

        yield return new WaitForSeconds(2.5f);

        DispBatchBtn(false);


        bool isDisp = false;
        if (beflv != this.disp_lv.text) {
            isDisp = true;
        }

        DispBatchBtn(isDisp);

    }

    private IEnumerator TapNumMenuOpen() {

        this.btnTapNum++;
        // The second press within the window opens the batch buttons at once and skips the delayed
        // decrement.
        if (this.btnTapNum >= 2) {

            if (Btn2.activeSelf == false) {
                this.Unit.ReloadNeedMoneys();
                DispBatchBtn(true);
                yield break;
            }
        }

        yield return new WaitForSeconds(1.0f);

        // Keeps the count from going below zero, because CheckOpenTab may have reset it to 0
        // during the wait.
        if (this.btnTapNum - 1 < 0) {
            yield break;
        }

        this.btnTapNum--;
    }

    /// <summary>
    /// lvUP実行可能のサブチュートリアル
    /// </summary>
    private void CheckSubTuto() {

        // The PlayerPrefs key makes this tutorial appear only once.
        if (PlayerPrefs.HasKey(NameDefines.VAL_CHECK_LVUP)) {
            return;
        }

        PlayerPrefs.SetInt(NameDefines.VAL_CHECK_LVUP, 1);

        // Shows the mark rotated by 170 degrees.
        StartCoroutine(DispNewMark(170));
    }

    private IEnumerator DispNewMark(int num) {

        GameObject newIcon = Token.GetPrefabPass(null, "tutorial" ,"Effect/Fade");

        this.mark = Instantiate(newIcon);
        // The mark is placed under MenuNodeVal at a fixed position and a 0.6 scale, not under this
        // panel.
        this.mark.transform.SetParent(GameObject.Find("ScrollMenuMain").transform.FindChild("ScrollViewVal/Content/MenuNodeVal").transform, false);
        this.mark.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(449f,-64f);
        this.mark.transform.GetComponent<RectTransform>().localScale = new Vector3(0.6f, 0.6f, 1.0f);

        // A negative angle leaves the mark unrotated.
        if(num >= 0) {
            this.mark.transform.Rotate(new Vector3(0f, 0f, (float)num));
        }
        yield return new WaitForSeconds(3.0f);
        Destroy(this.mark);

    }


}
