/*
 * Runs one row of the shop menu, driven by the string array `item`. InitParam pulls shared game
 * objects from the UsuallyFind component on "PlayerParam", fills the row's texts and loads the two
 * owned counts from SaveManager. Update then calls CheckDispNode every 30 frames: it refreshes the
 * row's texts and enables the button according to CanBuy. InitParam has to run before the first
 * such frame, because CheckDispNode reads the fields it sets. A press opens a buy confirmation,
 * and DoUse grants the item and deducts its price inside the callback of a request to
 * "/gold/get_gold".
 */
using UnityEngine;
using UnityEngine.UI;
using DefaultNamespace;
using System.Numerics;



public class CheckShopNode : MonoBehaviour {
    private UsuallyFind Usually;
    private PlayerParam Player;
    private Skills Skills;
    private GameParam Game;

    private GameObject BtnObj;
    private Button Btn;
    private SkillBtn1 SkillBtn1;
    private SkillBtn2 SkillBtn2;
    private SkillBtn3 SkillBtn3;
    private SkillBtn4 SkillBtn4;
    private SkillBtn5 SkillBtn5;

    private Text ItemText;
    private Text BtnText;
    /// <summary>
    /// Layout read by this class: index 0 is the item id, compared as a string in CheckDispNode and
    /// parsed to int elsewhere; index 1 is the name; index 2 is the starting description; index 4
    /// is both the button label and the gold price passed to int.Parse.
    /// </summary>
    public string[] item;
    /// <summary>
    /// Last coin reward computed for item "1". CheckDispNode rewrites the text only when this value
    /// changes, and DoUse pays out exactly this cached value.
    /// </summary>
    private BigInteger getCoin;

    /// <summary>
    /// Owned counts loaded from save. Any value above 0 marks the item as held, which blocks buying
    /// it again.
    /// </summary>
    private int kakeraTesNum;
    private int spilitTesNum;


    void Update() {
        // Throttles the refresh to every 30th frame, which is about twice a second at 60 fps.
        if (Time.frameCount % 30 == 0) {
            CheckDispNode();
        }
    }

    /// <summary>
    /// Init 
    /// </summary>
    public void InitParam() {
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        Player = Usually.Player;
        this.Skills = Usually.Skills;
        Game = Usually.Game;
        // Starts at zero, so a zero reward from the formula leaves the item[2] description
        // untouched.
        this.getCoin = new BigInteger(0);

        BtnObj = transform.FindChild("UseBtn").gameObject;
        Btn = BtnObj.GetComponent<Button>();

        ItemText = transform.FindChild("Text").GetComponent<Text>();

        BtnText = Btn.transform.FindChild("Text").GetComponent<Text>();

        kakeraTesNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadPaymentItemData(NameDefines.PITEM_KAKERA_TES);
        spilitTesNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadPaymentItemData(NameDefines.PITEM_SPILIT_TES);

        transform.FindChild("Name").GetComponent<Text>().text = item[1];
        BtnText.text = item[4];
        ItemText.text = item[2];

        CheckDispNode();

    }

    /// <summary>
    /// ボタン状態調整
    /// </summary>
    private void CheckDispNode() {

        switch (item[0]) {
            case "1":
                // The reward depends on the current stage and the boss's money value, so it is
                // recomputed on every check instead of once.
                BigInteger getCoinNow = Usually.Formula.GetGoldByShop(Usually.Player.nowStage,Usually.Boss.getMoneyMoney);
                if (this.getCoin != getCoinNow) {
                    this.getCoin = getCoinNow;
                    ItemText.text = "銀貨" + SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(this.getCoin) + "獲得";
                }
                break;
            case "3":
                // Shows the price from item[4] until the item is owned, and then shows a held
                // label instead.
                BtnText.text = (kakeraTesNum <= 0) ? item[4] : "所持中";
                break;
            case "4":
                BtnText.text = (spilitTesNum <= 0) ? item[4] : "所持中";
                break;
        }
       

        if (CanBuy() == false) {
            Btn.interactable = false;
        } else {
            Btn.interactable = true;
        }

    }


    private bool CanBuy() {

        // While HttpManager reports a gold update in progress, every purchase is refused.
        if (SingletonMonoBehaviour<HttpManager>.Instance.isUpdateGold) {
            return false;
        }

        int targetProp = int.Parse(item[0]);

        if (targetProp == NameDefines.PITEM_KAKERA_TES && kakeraTesNum > 0) {
            return false;
        }

        if(targetProp == NameDefines.PITEM_SPILIT_TES && spilitTesNum > 0) {
            return false;
        }

        // Item 2 also needs the unit's level to reach the first entry of Skills.needLv.
        if (targetProp == 2 && Usually.Unit.lv < this.Skills.needLv[0]) {
            return false;
        }

        // Affordability check: with a price of "300" and 250 gold this returns false, and at
        // exactly 300 gold it returns true.
        int isEnough = (Game.gold >= int.Parse(item[4])) ? 1 : 0;
        return (isEnough != 0);
    }


    public void PushUse() {
        // Uses the state from the last refresh, so a call that bypasses the disabled Button still
        // cannot buy.
        if (Btn.interactable == false) {
            return;
        }

        Usually.OpenBuyConf(NameDefines.BUY_CONF_TYPE_SHOP, int.Parse(item[0]), this.gameObject);
    }

    public void DoUse(int id) {
        StartCoroutine(
            SingletonMonoBehaviour<HttpManager>.Instance.requestWWW(
                SingletonMonoBehaviour<HttpManager>.Instance.HostUrl + "/gold/get_gold",
                null, (WWW www) => {
                    // Checks CanBuy again because gold or the owned counts may have changed while
                    // the request was pending.
                    if(!CanBuy()) {
                        return;
                    }
                    switch (id) {
                        case 1:
                            Player.AddMoneyForBigInteger(this.getCoin);
                            string text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(this.getCoin) + "枚獲得";
                            string objname = "coin";
                            SingletonMonoBehaviour<EffectManager>.Instance.DispEffectText(text, objname);
                            StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.GetCoin(4));
                            break;
                        case 2:
                            SingletonMonoBehaviour<SaveManager>.Instance.SkillReset();
                            break;
                        case NameDefines.PITEM_KAKERA_TES:
                            // Marks this item as held in memory. It then reloads the other count
                            // from save, so the combined save call writes 1 for this item without
                            // overwriting the stored value of the other one.
                            this.kakeraTesNum = 1;
                            spilitTesNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadPaymentItemData(NameDefines.PITEM_SPILIT_TES);
                            SingletonMonoBehaviour<SaveManager>.Instance.SavePaymentItemData(1, spilitTesNum);
                            break;
                        case NameDefines.PITEM_SPILIT_TES:
                            this.spilitTesNum = 1;
                            this.kakeraTesNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadPaymentItemData(NameDefines.PITEM_KAKERA_TES);
                            SingletonMonoBehaviour<SaveManager>.Instance.SavePaymentItemData(this.kakeraTesNum, 1);
                            break;
                    }

                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.LVUP_SE);
                    // The price is deducted only after the grant, as a negative amount tagged as a
                    // shop update together with the item id.
                    Game.AddGold(-int.Parse(item[4]), NameDefines.UPDATE_COIN_SHOP, id);

                    return;
                }));
    }
}
