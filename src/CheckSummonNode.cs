/*
 * Runs one unit entry in the summon menu. Its GameObject name is the unit id, which picks the
 * master data, price and save data. InitParam resolves references only on its first call. On every
 * call it reloads the evolution level and refreshes the thumbnail, the level badge, the buy button
 * state and the DPS text, which is raised by the percentage from GetEskillRate. Summon adds an
 * already available unit to the party and closes the menu. BuyUnit opens a confirmation, and DoBuy
 * charges gold and adds the unit inside the callback of a "/gold/get_gold" request.
 */
using UnityEngine;
using UnityEngine.UI;
using DefaultNamespace;
using System.Numerics;
using System.Collections.Generic;

public class CheckSummonNode : MonoBehaviour {
    private UsuallyFind Usually;
    private PlayerParam Player;
    private AinControl AinControl;
    private AinParam AinParam;
    private GameParam Game;
    private GameObject SummonMenu;

    /// <summary>
    /// Parsed from the GameObject name, so that name must be an integer. The unit id also has to be
    /// a key in the NeedCoin table.
    /// </summary>
    private int id;
    /// <summary>
    /// Set only on the first InitParam call, inside the guarded block. The argument passed on later
    /// calls does not change this flag.
    /// </summary>
    private bool isBuy;
    private int evoLv;

    /// <summary>
    /// Countdown in seconds. When it reaches zero, CheckBtn runs and the countdown restarts from
    /// timeLeftDef (1 second).
    /// </summary>
    private float timeLeft;
    private float timeLeftDef;

    private Text UnitName;
    private Text DpsText;
    private Text LvTxt;

    private Button BuyBtn;

    public void InitParam(bool isBuyUnit) {

        // A null SummonMenu marks the first call, so the lookups and the button setup run only
        // once per entry.
        if (this.SummonMenu == null) {
            this.SummonMenu = GameObject.Find("SummonMenu");

            Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
            this.AinControl = GameObject.Find("PlayerParam").GetComponent<AinControl>();
            Player = Usually.Player;
            this.AinParam = Usually.AinParam;
            Game = Usually.Game;

            GameObject TextObj = transform.FindChild("ParamTexts").gameObject;
            this.UnitName = TextObj.transform.FindChild("UnitName").GetComponent<Text>();
            this.DpsText = TextObj.transform.FindChild("UnitText/Text").GetComponent<Text>();

            this.LvTxt = transform.FindChild("DispLv").transform.FindChild("LvTxt").GetComponent<Text>();

            this.id = int.Parse(this.gameObject.name);
            this.isBuy = isBuyUnit;
            this.timeLeftDef = 1;
            this.timeLeft = this.timeLeftDef;

            this.UnitName.text = Game.unitData[id][GameDefines.MasterData.UnitName];
            
            if (isBuy) {
                GameObject ObjSummonBtn = transform.FindChild("SummonBtn").gameObject;
                GameObject ObjBuyBtn = transform.FindChild("BuyBtn").gameObject;
                
                this.BuyBtn = transform.FindChild("BuyBtn").GetComponent<Button>();

                // A unit that was already bought shows the summon button. Otherwise the buy button
                // shows, labelled with the price from NeedCoin.
                if(Player.buySummonUnits.IndexOf(id) >= 0) {
                    Usually.ObjSetActive(ObjSummonBtn, true);
                    Usually.ObjSetActive(ObjBuyBtn, false);
                } else {
                    int coin = NeedCoin(id);
                    Usually.ObjSetActive(ObjSummonBtn, false);
                    Usually.ObjSetActive(ObjBuyBtn, true);
                    ObjBuyBtn.transform.FindChild("Text").GetComponent<Text>().text = coin.ToString();
                }
            }
        }

        // Reloaded on every call, so the sprite and the level badge follow evolutions made since
        // the menu was last opened.
        this.evoLv = SingletonMonoBehaviour<SaveManager>.Instance.LoadUnitData(id.ToString());
       
        // The sprite name is chosen by unit id and evolution level together.
        transform.FindChild("ThumNail").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Unit/" + Game.unitImg[id][this.evoLv]);

        // Level 0 hides the level badge; a higher level shows it again.
        if(this.evoLv == 0) {
            transform.FindChild("DispLv").gameObject.SetActive(false);
        } else {
            transform.FindChild("DispLv").gameObject.SetActive(true);
            this.LvTxt.text = this.evoLv.ToString();
        }

        CheckBtn();

        // GetEskillRate returns a percentage. With a base DPS of 1000 and a rate of 25, the text
        // shows 1000 + 1000 * 25 / 100 = 1250. With a rate of 0, the base value is shown as it is.
        int Eskillrate = GetEskillRate();
        string dpsText = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(AinParam.CalcBaseDps(Player.NowUnitWaku));
        if(Eskillrate != 0) {
            dpsText = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(AinParam.CalcBaseDps(Player.NowUnitWaku) + AinParam.CalcBaseDps(Player.NowUnitWaku) *  Eskillrate / 100);
        }
        this.DpsText.text = dpsText;

    }

    void Update() {

        this.timeLeft -= Time.deltaTime;
        if(this.timeLeft <= 0) {
            // Resets the countdown before the check, giving a fixed one-second rhythm.
            this.timeLeft = this.timeLeftDef;

            CheckBtn();
        }

    }

    /// <summary>
    /// ボタンチェック
    /// </summary>
    private void CheckBtn() {
        if(isBuy == false) {
            return;
        }

        int coin = NeedCoin(id);
        // The unit is unaffordable only when the price is strictly greater than the gold, so
        // exactly enough gold enables the button.
        if(coin > Game.gold) {
            Usually.ObjInteractable(this.BuyBtn, false);
        } else {
            Usually.ObjInteractable(this.BuyBtn, true);
        }
    }

    /// <summary>
    /// 召喚
    /// </summary>
    public void Summon() {

        //召喚済み
        if (Player.summonUnits.IndexOf(id) >= 0) {
            return;
        }

        Player.summonUnits.Add(id);

        //リストを保存する
        SingletonMonoBehaviour<SaveManager>.Instance.SaveSummonUnitId();

        // Removes the tutorial child under ScrollViewAin if one is present. DestroyImmediate
        // removes it within this frame.
        if (GameObject.Find("ScrollViewAin").transform.FindChild("tutorial")) {
            DestroyImmediate(GameObject.Find("ScrollViewAin").transform.FindChild("tutorial").gameObject);
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.SUMMON_SE);

        // Starts the hero with the saved evolution level, whereas a new purchase in DoBuy starts
        // at level 0.
        StartCoroutine(this.AinControl.InitHeroParam(id, this.evoLv));

        this.SummonMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// 購入
    /// </summary>
    public void BuyUnit() {
        // Respects the state set by CheckBtn, so an unaffordable unit cannot reach the
        // confirmation dialog.
        if(this.BuyBtn.interactable == false) {
            return;
        }
        Usually.OpenBuyConf(NameDefines.BUY_CONF_TYPE_UNIT, id, this.gameObject);
    }

    public void DoBuy() {
        StartCoroutine(
            SingletonMonoBehaviour<HttpManager>.Instance.requestWWW(
                SingletonMonoBehaviour<HttpManager>.Instance.HostUrl + "/gold/get_gold",
                null, (WWW www) => {
                    // Checks the price again when the response arrives, because gold may have
                    // dropped while the request was pending.
                    int needcoin = NeedCoin(id);
                    if(needcoin > this.Game.gold) {
                        return;
                    }
                    //ユニット追加
                    this.Game.AddGold(-needcoin, NameDefines.UPDATE_COIN_UNIT, id);

                    // Recorded in both lists. summonUnits holds the unit as summoned, and
                    // buySummonUnits makes later InitParam setups show the summon button instead
                    // of the buy button.
                    Player.summonUnits.Add(id);
                    Player.buySummonUnits.Add(id);

                    //リストを保存する
                    SingletonMonoBehaviour<SaveManager>.Instance.SaveSummonUnitId();

                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.SUMMON_SE);

                    StartCoroutine(this.AinControl.InitHeroParam(id, 0));

                    this.SummonMenu.gameObject.SetActive(false);

                    return;
                }));
    }

    /// <summary>
    /// 購入に必要なコイン
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private int NeedCoin(int id) {
        // The price table is rebuilt on every call and covers only ids 73–79. Ids 76 and 77 cost
        // 800 and the others cost 500. Any other id makes the indexer throw KeyNotFoundException.
        Dictionary<int, int> NeedCoinList = new Dictionary<int, int>(){
            {73,500},
            {74,500},
            {75,500},
            {76,800},
            {77,800},
            {78,500},
            {79,500}
        };

        return NeedCoinList[id];
    }

    /// <summary>
    /// Sums the percentage attack bonuses from the unit's five ESkill slots, then adds the bonus
    /// from UpRateSkill.
    /// </summary>
    private int GetEskillRate() {

        int posType = int.Parse(Game.unitData[id][GameDefines.MasterData.UnitType]);
        int baseRate = 0;
        for (int num = 0; num < 5; num++) {
            // A slot counts only after it is learned. With a learn level of 3 and evoLv 2, the
            // slot is skipped.
            if(Game.unitESkill[id][num][GameDefines.MasterData.ESkillLearnLv] > this.evoLv) {
                continue;
            }

            // Skill level 1 is the default when no saved unit parameters exist.
            int skillLv = 1;

            if (SingletonMonoBehaviour<SaveManager>.Instance.ExistsAinParam(id.ToString())) {
                int[][] ainEskill = SingletonMonoBehaviour<SaveManager>.Instance.LoadUnitESkillData(id.ToString());

                skillLv = ainEskill[num][GameDefines.MasterData.ESkillAfLv];
            }

            //公開してるESkillデータから引っ張ってくる
            int eSkillId = Game.unitESkill[id][num][GameDefines.MasterData.ESkillId];
            int eSkillType = int.Parse(Game.eSkillData[eSkillId][GameDefines.MasterData.ESkillType]);
            int defParam = int.Parse(Game.eSkillData[eSkillId][GameDefines.MasterData.ESkillDefParam]);
            // Each level above 1 adds the up value times the level. For example, a base of 10, an
            // up value of 2 and level 3 give 10 + 2 * 3 = 16, while level 1 keeps 10.
            if (skillLv > 1) {
                defParam += int.Parse(Game.eSkillData[eSkillId][GameDefines.MasterData.ESkillUpVal]) * skillLv;
            }

            // Skill types outside these five cases add nothing to the rate.
            switch (eSkillType) {
                case (int)GameDefines.EvoSkillType.ATK_UP_SELF:
                    //オーラスキル
                    baseRate = baseRate + defParam;
                    break;
                case (int)GameDefines.EvoSkillType.ATK_UP_IN_CHARA:
                    //個別アップ
                    int targetUnitNum = Game.unitESkill[id][num][GameDefines.MasterData.ESkillTarget1];
                    // This bonus applies only while the target unit named in the slot is summoned.
                    if (Player.summonUnits.IndexOf(targetUnitNum) >= 0) {
                        baseRate = baseRate + defParam;
                    }
                    break;
                case (int)GameDefines.EvoSkillType.ATK_UP_SELF_CRI:
                    //条件付きアクティブ
                    baseRate = baseRate + defParam;
                    break;
                case (int)GameDefines.EvoSkillType.ATK_UP_SELF_TAPDMG:
                    //募集効果
                    baseRate = baseRate + defParam;
                    break;
                case (int)GameDefines.EvoSkillType.ATK_UP_SELF_ALWAYS_DMG:
                    //条件付きアクティブ
                    //属性バラバラ
                    baseRate = baseRate + defParam;
                    break;
            }
            
        }

        // The UpRateSkill bonus is cast to int, which drops any fractional part.
        baseRate = baseRate + (int)Usually.UpRateSkill.GetMyAtkUpRate(id, posType);

        return baseRate;

    }

}
