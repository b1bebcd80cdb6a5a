/*
 * Fills a character detail panel for one unit. InitParam must run first: it parses the id, takes
 * the shared UsuallyFind and GameParam from the PlayerParam object, caches the UI children and
 * sprite atlases, and then calls DispParam. DispParam reads the saved evolution level and fills
 * the name, portrait, description, five passive-skill rows and five evolution-skill rows, passing
 * each evolution row to DispSkillText. sumRate is shared state: it is cleared in InitParam, raised
 * by learned self attack-up evolution skills during the row loop, raised again by the unit's
 * attack-up rate, and then applied to the DPS shown. OpenSkillTarget1, OpenSkillTarget2 and
 * StopSkillTargetMenu show or hide a popup naming the unit an evolution skill targets.
 */
using System.Numerics;
using GameDefines;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 編成画面表示用。
/// </summary>
public class CharaMenuPre : Token {
    /// <summary>
    /// 共有。
    /// </summary>
    private UsuallyFind Usually;
    /// <summary>
    /// 共有。GameParam。
    /// </summary>
    private GameParam Game;
    /// <summary>
    /// セットする。ダメージ。
    /// </summary>
    private GameObject Dps;
    /// <summary>
    /// セットする。ダメージアップしてる％。
    /// </summary>
    private GameObject Rate;
    /// <summary>
    /// セットする。
    /// </summary>
    private GameObject[] SkillList;
    /// <summary>
    /// セットする。
    /// </summary>
    private GameObject[] EvoSkillList;
    /// <summary>
    /// セットする。
    /// </summary>
    private GameObject TargetCharaMenu;
    /// <summary>
    /// セットする。名前。
    /// </summary>
    private Text TargetName;
    /// <summary>
    /// セットする。キャラ絵。
    /// </summary>
    private Image charaIcon;
    /// <summary>
    /// セットする。キャラの説明。
    /// </summary>
    private Text Description;
    /// <summary>
    /// セットする。Lv。
    /// </summary>
    private Text EvoLv;
    /// <summary>
    /// 引数。キャラID。
    /// </summary>
    private int id;
    /// <summary>
    /// 一時記憶。今の進化Lv。
    /// </summary>
    private int evoLv;
    /// <summary>
    /// 一時記憶。ダメージ割合％。
    /// </summary>
    private int sumRate;
    /// <summary>
    /// 読取。キャラの変化しない情報。
    /// </summary>
    private string[] unitData;
    /// <summary>
    /// 共有。アインのスキルアイコン。+５～６はカブってるので無し
    /// </summary>
    private Sprite[] skillIconAin;
    /// <summary>
    /// 取得。進化スキルのアイコン。
    /// </summary>
    private Sprite[] evoSkillIcons;
    /// <summary>
    /// 初期化を行う。
    /// </summary>
    /// <param name="charaId"></param>
    public void InitParam(string charaId) {
        // int.Parse throws a FormatException if charaId is not an integer; the parsed id indexes
        // every per-unit table used below.
        id = int.Parse(charaId);
        // DispSkillText and DispParam both add to sumRate, so it is cleared here; otherwise a
        // second InitParam on the same panel would stack the previous totals.
        sumRate = 0;
        // Every later method reaches game data through Usually, so none of them can run before
        // this lookup.
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        Game = Usually.Game;
        //キャラデータとりあえずゲット
        unitData = (string[])Usually.Game.unitData[id].Clone();
        //オブジェクトを探すフェーズ
        GameObject Content = transform.FindChild("TargetChara/Content").gameObject;
        // The title lives outside Content, directly under this panel, unlike the fields below.
        TargetName = transform.FindChild("PageTitle/Text").GetComponent<Text>();
        Dps = Content.transform.FindChild("DpsBg/TextField/Dps").gameObject;
        Rate = Content.transform.FindChild("RateBg/TextField/Text").gameObject;
        charaIcon = Content.transform.FindChild("ThumNail").GetComponent<Image>();
        Description = Content.transform.FindChild("TextBg/Text").GetComponent<Text>();
        EvoLv = Content.transform.FindChild("EvoLvBg/TextField/EvoLv").GetComponent<Text>();
        TargetCharaMenu = transform.FindChild("TargetCharaMenu").gameObject;
        GameObject SkillListContent = transform.FindChild("SkillBg").FindChild("SkillList").gameObject;
        // Each skill list holds exactly five rows whose children are named 0 to 4. DispParam and
        // DispSkillText index these rows with the same slot number they use for the unit's skill
        // tables.
        SkillList = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            SkillList[i] = SkillListContent.transform.FindChild(i.ToString()).gameObject;
        }
        GameObject EvoSkillListContent = transform.FindChild("EvoSkillBg").FindChild("SkillList").gameObject;
        EvoSkillList = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            EvoSkillList[i] = EvoSkillListContent.transform.FindChild(i.ToString()).gameObject;
        }
        // The atlases are loaded on each InitParam, and DispParam searches them by sprite name.
        skillIconAin = Resources.LoadAll<Sprite>("Atlas/SkillIconAin");
        evoSkillIcons = Resources.LoadAll<Sprite>("Atlas/EvoSkillIcon");
        // Drawing starts only after every reference above is cached, because DispParam and
        // DispSkillText use these references without checking them.
        DispParam();
    }
    /// <summary>
    /// 見た目をセットする。
    /// </summary>
    private void DispParam() {
        //unitId -> evoLv
        evoLv = SaveManager.Instance.LoadUnitData(id.ToString());
        // The name comes from the cloned unitData row, while the description below reads the
        // shared table for the same id.
        TargetName.text = unitData[MasterData.UnitName];
        // The portrait path picks the image for the current evolution level, so unitImg[id] needs
        // an entry at every level the save can return.
        charaIcon.sprite = Resources.Load<Sprite>("Image/Unit/" + Usually.Game.unitImg[id][evoLv]);
        Description.text = Usually.Game.unitData[id][MasterData.UnitDes];
        // An evolved unit (level above 0) gets a larger red number; level 0 is shown small and
        // uncoloured.
        if (evoLv > 0) {
            EvoLv.text = "<color=red><size=28>" + evoLv + "</size></color>";
        } else {
            EvoLv.text = "<size=20>" + evoLv + "</size>";
        }
        //パッシブスキルの名称、効果テキスト、アイコン、習得レベル
        for (int i = 0; i < 5; i++) {
            //id
            int psKeyID = Usually.Game.unitPSkill[id][i];
            //type
            int psType = int.Parse(Usually.Game.pSkillData[psKeyID][MasterData.PSkillType]);
            //val
            int psVal = int.Parse(Usually.Game.pSkillData[psKeyID][MasterData.PSkillVal]);
            // The parsed passive type selects the name, the description and the icon, while psVal
            // from the skill's own row is the percentage shown.
            SkillList[i].transform.FindChild("SkillName").GetComponent<Text>().text = Usually.AinParam.PSkillNames[psType];
            SkillList[i].transform.FindChild("SkillText").FindChild("Text").GetComponent<Text>().text = Usually.AinParam.PSkillText[psType] + "を<color=red><size=18>" + psVal + "</size></color>%UP";
            // Array.Find returns null when no sprite is named after the type number, which leaves
            // the icon empty.
            SkillList[i].transform.FindChild("SkillIcon").GetComponent<Image>().sprite = System.Array.Find(skillIconAin, sprite => sprite.name.Equals(psType.ToString()));
            // The learn level comes from AinParam.levels by slot, not from the skill data, so slot
            // i shows the same required level for every unit.
            SkillList[i].transform.FindChild("Learn").FindChild("Lv").GetComponent<Text>().text = "Lv <color=red>" + Usually.AinParam.levels[i] + "</color>";

            //進化スキルを見に行くフェーズ
            //skillId
            int ESkillID = Usually.Game.unitESkill[id][i][MasterData.ESkillId];
            // The evolution skill name comes from the eSkillData row keyed by this slot's skill
            // id. DispSkillText then fills the learn status and effect for the same slot and may
            // add to sumRate, so it has to run inside this loop, before the DPS is computed.
            EvoSkillList[i].transform.FindChild("SkillName").GetComponent<UnityEngine.UI.Text>().text = Usually.Game.eSkillData[ESkillID][MasterData.ESkillName];
            DispSkillText(i);
            // The evolution icon is matched by the name stored in iconImg[id][i], separately from
            // the skill id.
            EvoSkillList[i].transform.FindChild("SkillIcon").GetComponent<UnityEngine.UI.Image>().sprite = System.Array.Find(evoSkillIcons, sprite => sprite.name.Equals(Usually.Game.iconImg[id][i].ToString()));
        }
        // The unit type from the master row goes to GetMyAtkUpRate along with the id. The result
        // is cast to int and added after all learned evolution bonuses.
        int unitType = int.Parse(Game.unitData[id][MasterData.UnitType]);
        sumRate += (int)Usually.UpRateSkill.GetMyAtkUpRate(id, unitType);
        //これは乗算だから異常なやつ書かない
        string dpsText = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(Usually.AinParam.CalcBaseDps(Usually.Player.NowUnitWaku));
        if (sumRate != 0) {
            // With a bonus, the shown value is base + base * sumRate / 100; for example, a base of
            // 2000 with sumRate 35 gives 2000 + 700 = 2700.
            dpsText = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(Usually.AinParam.CalcBaseDps(Usually.Player.NowUnitWaku) + Usually.AinParam.CalcBaseDps(Usually.Player.NowUnitWaku) * sumRate / 100);
        }
        Dps.GetComponent<Text>().text = dpsText;
        // Rate shows the raw summed percentage, including 0%.
        Rate.GetComponent<Text>().text = sumRate.ToString() + "%";
    }
    /// <summary>
    /// 効果参照先テキストをセットをする。
    /// </summary>
    /// <param name="num"></param>
    private void DispSkillText(int num) {
        // num is the slot 0-4 shared with DispParam's loop; it selects the row, the unit's
        // evolution skill entry and the saved skill level.
        GameObject evoSkillRow = EvoSkillList[num].gameObject;
        //参照ReadOnly
        int[] skillData = (int[])Usually.Game.unitESkill[id][num].Clone();
        //Read
        int skillId = skillData[MasterData.ESkillId];
        string[] skillStatus = (string[])Usually.Game.eSkillData[skillId].Clone();
        //skillLvイニシャライズ
        int skillLv = 1;
        // skillParams is assigned only when a saved entry exists for this unit; otherwise skillLv
        // keeps its default of 1.
        int[][] skillParams;
        //AB化参照
        if (SaveManager.Instance.ExistsAinParam(id.ToString())) {
            // Saved evolution skill levels are stored per slot, so the same num indexes them.
            skillParams = SaveManager.Instance.LoadUnitESkillData(id.ToString());
            skillLv = skillParams[num][MasterData.ESkillAfLv];
        }
        //skillVal
        int skillVal = int.Parse(skillStatus[MasterData.ESkillDDefParam]);
        // The effect value starts at the skill's default parameter and gains UpVal times the level
        // only above level 1. For example, default 10, UpVal 2 and level 3 give 10 + 2 * 3 = 16,
        // while level 1 stays at 10.
        if (skillLv > 1) {
            skillVal += int.Parse(skillStatus[MasterData.ESkillUpVal]) * skillLv;
        }
        int learnLv = Usually.Game.unitESkill[id][num][MasterData.ESkillLearnLv];
        // A skill counts as learned once the unit's evolution level reaches its learn level;
        // learnLv 2 is learned at evoLv 2 or higher. Learned rows show the learned label and the
        // current skill level, and other rows show the evolution level needed.
        if (learnLv <= evoLv /* numが習得済み*/) {
            //習得済み
            evoSkillRow.transform.FindChild("Learn").FindChild("Lv").GetComponent<Text>().text = "習得済み";
            evoSkillRow.transform.transform.FindChild("Learn").FindChild("Text").GetComponent<Text>().text = "Lv <color=red>" + skillLv + "</color>";
        } else {
            evoSkillRow.transform.FindChild("Learn").FindChild("Lv").GetComponent<Text>().text = "進化Lv <color=red>" + learnLv + "</color>";
            evoSkillRow.transform.FindChild("Learn").FindChild("Text").GetComponent<Text>().text = "で習得";
        }
        //ここからTypeによる場合分けが始まる
        GameObject[] calcTypes = {
                evoSkillRow.transform.FindChild("SkillText").gameObject,
                evoSkillRow.transform.FindChild("SkillTextPic1").gameObject,
                evoSkillRow.transform.FindChild("SkillTextPic2").gameObject
            };
        // The three layouts (text only, one icon, two icons) are all hidden first, so that exactly
        // one, chosen by the skill type below, is visible even if the row showed another layout
        // before.
        Usually.ObjSetActive(calcTypes[0], false);
        Usually.ObjSetActive(calcTypes[1], false);
        Usually.ObjSetActive(calcTypes[2], false);
        // Only the four self attack-up types add to sumRate, and only once learned; every other
        // type only changes the display. An unlisted type uses the default text layout with an UP
        // suffix.
        switch (int.Parse(skillStatus[MasterData.ESkillDType])) {
            case (int)GameDefines.EvoSkillType.ATK_UP_SELF:
                if (learnLv <= evoLv) {
                    //加算
                    sumRate += skillVal;
                }
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = skillStatus[MasterData.ESkillDDes] + "<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_SELF_ALWAYS_DMG:
                if (learnLv <= evoLv) {
                    //加算
                    sumRate += skillVal;
                }
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = skillStatus[MasterData.ESkillDDes] + "<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_SELF_CRI:
                if (learnLv <= evoLv) {
                    //加算
                    sumRate += skillVal;
                }
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = skillStatus[MasterData.ESkillDDes] + "<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_SELF_TAPDMG:
                if (learnLv <= evoLv) {
                    //加算
                    sumRate += skillVal;
                }
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = skillStatus[MasterData.ESkillDDes] + "<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_TO_certain:
                //表示だけ
                Usually.ObjSetActive(calcTypes[1], true);
                // Single-target skills use ESkillTarget1 from this unit's skill entry as a unit id
                // and show that unit's evolution-0 portrait.
                calcTypes[1].transform.FindChild("CharaIcon").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Unit/" + Usually.Game.unitImg[skillData[MasterData.ESkillTarget1]][0]);
                calcTypes[1].transform.FindChild("Text").GetComponent<Text>().text = "のダメージを<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_TO_TWO_RESULT:
                //表示だけ
                Usually.ObjSetActive(calcTypes[2], true);
                // The two-icon layout treats Target1 and Target2 as unit ids for its two
                // portraits.
                calcTypes[2].transform.FindChild("CharaIcon").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Unit/" + Usually.Game.unitImg[skillData[MasterData.ESkillTarget1]][0]);
                calcTypes[2].transform.FindChild("CharaIcon2").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Unit/" + Usually.Game.unitImg[skillData[MasterData.ESkillTarget2]][0]);
                calcTypes[2].transform.FindChild("Text").GetComponent<Text>().text = "のダメージを<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_TO_TYPE:
                //表示
                Usually.ObjSetActive(calcTypes[1], true);
                // For the type-targeted attack-up, Target1 is appended to the TypeIcon path
                // instead of indexing unitImg.
                calcTypes[1].transform.FindChild("CharaIcon").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Icon/TypeIcon/" + skillData[MasterData.ESkillTarget1]);
                calcTypes[1].transform.FindChild("Text").GetComponent<Text>().text = "のダメージを<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.ATK_UP_IN_CHARA:
                //表示
                Usually.ObjSetActive(calcTypes[1], true);
                calcTypes[1].transform.FindChild("CharaIcon").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Unit/" + Usually.Game.unitImg[skillData[MasterData.ESkillTarget1]][0]);
                calcTypes[1].transform.FindChild("Text").GetComponent<Text>().text = "がいるとダメージを<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
            case (int)GameDefines.EvoSkillType.SUMMON_COST_DOWN:
                Usually.ObjSetActive(calcTypes[1], true);
                // Summon cost down also shows Target1 as a type icon and reports its value as a
                // percentage DOWN.
                calcTypes[1].transform.FindChild("CharaIcon").FindChild("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Icon/TypeIcon/" + skillData[MasterData.ESkillTarget1]);
                calcTypes[1].transform.FindChild("Text").GetComponent<Text>().text = "の銀貨消費コスト<color=red><size=18>" + skillVal + "</size></color>%DOWN";
                break;
            case (int)GameDefines.EvoSkillType.SCHATZ_COST_DOWN:
            // Both of these cost-down types share one text layout that starts with the skill's own
            // description.
            case (int)GameDefines.EvoSkillType.STONE_COST_DOWN:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { skillStatus[MasterData.ESkillDDes], "<color=red><size=18>", skillVal.ToString(), "</size></color>%DOWN" });
                break;
            case (int)GameDefines.EvoSkillType.DIRECT_MAX_HP:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "敵最大HPの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" });
                break;
            case (int)GameDefines.EvoSkillType.DIRECT_EMPATHY:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "レイオブザラストの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" });
                break;
            case (int)GameDefines.EvoSkillType.DIRECT_SUMMON:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "なかま攻撃力の", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" });
                break;
            case (int)GameDefines.EvoSkillType.DIRECT_ATK:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "自身の攻撃力の", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" });
                break;
            case (int)GameDefines.EvoSkillType.DIRECT_TAP:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "タップダメージの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" });
                break;
            case (int)GameDefines.EvoSkillType.DIRECT_CRI:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "クリティカルダメージの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" });
                break;
            case (int)GameDefines.EvoSkillType.INSTANT_KILL:
                //last hit system
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder(new string[] { "<color=red><size=18>", skillVal.ToString(), "</size></color>%の確率でモンスターを即死させる(ボスは無効)" });
                break;
            default:
                Usually.ObjSetActive(calcTypes[0], true);
                calcTypes[0].transform.FindChild("Text").GetComponent<Text>().text = skillStatus[MasterData.ESkillDDes] + "<color=red><size=18>" + skillVal + "</size></color>%UP";
                break;
        }
    }
    /// <summary>
    /// ターゲットを開く
    /// </summary>
    /// <param name="skillId"></param>
    public void OpenSkillTarget1(int skillId) {
        //int[]型skillIdの要素を抜き出し、[MasterData.ESkillId]なものin...
        string[] skillStatus = (string[])Usually.Game.eSkillData[Usually.Game.unitESkill[id][skillId][MasterData.ESkillId]].Clone();
        // The skill's type decides whether Target1 names a unit. The two types checked here show
        // Target1 as a type icon in DispSkillText, so no unit popup is opened for them.
        int typeCheck = int.Parse(skillStatus[MasterData.ESkillDType]);
        if (typeCheck == (int)GameDefines.EvoSkillType.SUMMON_COST_DOWN || typeCheck == (int)GameDefines.EvoSkillType.ATK_UP_TO_TYPE) {
            return;
        }
        // skillId here is the slot 0-4, not an eSkillData key, and it is passed on to position the
        // popup for that slot.
        int targetId = Usually.Game.unitESkill[id][skillId][MasterData.ESkillTarget1];
        OpenTargetMenu(skillId, targetId);
    }
    /// <summary>
    /// オープンターゲットメニュー。
    /// </summary>
    /// <param name="skillId"></param>
    public void OpenSkillTarget2(int skillId) {
        // Target2 is read without checking the skill type and is treated as a unit id, the same
        // way as Target1.
        int targetId = Usually.Game.unitESkill[id][skillId][MasterData.ESkillTarget2];
        OpenTargetMenu(skillId, targetId);
    }
    /// <summary>
    /// 実行する。
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="targetId"></param>
    private void OpenTargetMenu(int skillId, int targetId) {
        Usually.ObjSetActive(TargetCharaMenu, true);
        RectTransform TargetMenuRC = TargetCharaMenu.GetComponent<RectTransform>();
        // The popup moves down 70 units per slot from -200, so slot 0 sits at y -200 and slot 3 at
        // -410.
        TargetMenuRC.anchoredPosition = new UnityEngine.Vector2(768, -200 + -70 * skillId);
        // Shows the target unit's evolution-0 portrait and its name from unitData.
        TargetCharaMenu.transform.FindChild("TargetIcon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Image/Unit/" + Usually.Game.unitImg[targetId][0]);
        TargetCharaMenu.transform.FindChild("TargetName").GetComponent<Text>().text = Usually.Game.unitData[targetId][MasterData.UnitName];
    }
    /// <summary>
    /// ターゲットを消す。
    /// </summary>
    public void StopSkillTargetMenu() {
        // This only hides the popup; its last icon and name stay until the next OpenTargetMenu
        // overwrites them.
        Usually.ObjSetActive(TargetCharaMenu, false);
    }
}
