/*
 * Drives a prompt that offers a video in exchange for one surprise reward. InitParam takes shared
 * components from the PlayerParam object, caches the Yes, No and Get children, and lets SetParam
 * choose the message, icon and value text for the given type. The prompt then opens with Yes and
 * No visible, Get hidden and Yes enabled. CanReward swaps the buttons for Get, DoReloadMovie and
 * canPlayMovie switch Yes between waiting and ready, and PushReward hands surpriseType to
 * SurpriseBox.DoSurprise and closes the prompt.
 */
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 動画を押せるようになる場合の動画を促すやつ。
/// </summary>
public class CmMenu : MonoBehaviour {
    private SurpriseBox Surprise;
    private UsuallyFind Usually;
    private Unit Unit;
    private Boss Boss;
    private GameObject Yes;
    private Button YesBtn;
    private GameObject No;
    private GameObject Get;
    private string msg;
    private string valMsg;
    private int surpriseType;
    private Sprite[] shopIcons;
    private Sprite[] skillIcons;
    /// <summary>
    /// 初期化を行う。
    /// </summary>
    /// <param name="type"></param>
    public void InitParam(int type) {
        Surprise = GameObject.Find("PlayerParam").GetComponent<SurpriseBox>();
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        Unit = Usually.Unit;
        Boss = Usually.Boss;
        Yes = transform.FindChild("Yes").gameObject;
        YesBtn = Yes.GetComponent<Button>();
        No = transform.FindChild("No").gameObject;
        Get = transform.FindChild("Get").gameObject;
        shopIcons = Resources.LoadAll<Sprite>("Atlas/ShopItem");
        skillIcons = Resources.LoadAll<Sprite>("Atlas/UI");
        // PushReward later hands surpriseType to DoSurprise, so it has to reflect any fallback
        // SetParam makes.
        surpriseType = type;
        SetParam(surpriseType);
        transform.FindChild("Text").GetComponent<Text>().text = msg;
        transform.FindChild("ValueImg").transform.FindChild("Text").GetComponent<Text>().text = valMsg;
        Usually.ObjSetActive(Yes, true);
        Usually.ObjSetActive(No, true);
        Usually.ObjSetActive(Get, false);
        canPlayMovie();
    }
    /// <summary>
    /// 見た目をセットする。
    /// </summary>
    /// <param name="type"></param>
    private void SetParam(int type) {
        if (type == Surprise.suTypeMoneyMore) {
            msg = "動画を見ると銀貨を獲得できます";
            transform.FindChild("Icon").GetComponent<Image>().sprite = System.Array.Find(shopIcons, sprite => sprite.name.Equals("1"));
            // The silver offer is twice the amount Boss computes for argument 4.
            BigInteger dropMoney = Boss.CalcDropMoneyUsingType(4);
            dropMoney = dropMoney * new BigInteger(2);
            valMsg = "銀貨を<color=red> " + SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(dropMoney) + "</color>枚獲得";
        } else if (type == Surprise.suTypeGoldMore) {
            msg = "動画を見ると金貨を獲得できます";
            transform.FindChild("Icon").GetComponent<Image>().sprite = System.Array.Find(shopIcons, sprite => sprite.name.Equals("gold"));
            valMsg = "金貨を<color=red>5</color>枚獲得";
        } else if (type == Surprise.suTypeDoSkill5) {
            SkillBtn5 s5 = GameObject.Find("SkillBtn5").GetComponent<SkillBtn5>();
            //仕様を換える
            if (s5.CoolDown.fillAmount != 1 || Unit.lv < s5.needLv || Surprise.skillNum >= Surprise.maxSkillNum) {
                // The nested InitParam reassigns surpriseType and msg to the silver offer, so the
                // outer call's remaining steps display that offer as well.
                InitParam(Surprise.suTypeMoneyMore);
                return;
            }
            // The offered duration is half the skill's effect time, cast to int; an effect time of
            // 30 shows 15 seconds.
            msg = "動画を見ると" + (int)(s5.effectTime / 2) + "秒間黄金の剣が発動します";
            transform.FindChild("Icon").GetComponent<Image>().sprite = System.Array.Find(skillIcons, sprite => sprite.name.Equals("5menu"));
            valMsg = "タップで銀貨獲得";
        }
    }
    /// <summary>
    /// もらえます
    /// </summary>
    public void CanReward() {
        Usually.ObjSetActive(Yes, false);
        Usually.ObjSetActive(No, false);
        Usually.ObjSetActive(Get, true);
    }
    /// <summary>
    /// リロード。
    /// </summary>
    public void DoReloadMovie() {
        // Yes stays visible but cannot be pressed while the video is being prepared; canPlayMovie
        // makes it pressable again.
        Usually.ObjInteractable(YesBtn, false);
        Yes.transform.FindChild("Text").GetComponent<Text>().text = "準備中・・・";
    }
    /// <summary>
    /// 見る。
    /// </summary>
    public void canPlayMovie() {
        Usually.ObjInteractable(YesBtn, true);
        Yes.transform.FindChild("Text").GetComponent<Text>().text = "動画を見る";
    }
    /// <summary>
    /// プッシュリワード。
    /// </summary>
    public void PushReward() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.MENU_SELECT_SE, 0.0f);
        // DoSurprise receives the type as possibly replaced by SetParam, and then the prompt
        // deactivates itself.
        Surprise.DoSurprise(surpriseType);
        gameObject.SetActive(false);
    }
}
