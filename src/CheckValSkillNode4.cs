/*
 * Drives the upgrade row for skill slot 3 of Skills.nowLv, paired with SkillBtn4 and the valkiry
 * unit. Start shows the level, name and percentage bonus, then computes whether the unit's level
 * already meets SkillBtn.needLv and what the next level costs. Update polls every tenth frame. On
 * unlock it plays a particle once, hides NeedLv and shows the level-up button, then it tracks
 * affordability. lvUP charges needMoney, raises the level and refreshes the bonus text, cost and
 * button.
 */
using System;
using System.Numerics;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CheckValSkillNode4 : MonoBehaviour
{
	private Unit Unit;

	private PlayerParam player;

	private SkillBtn4 SkillBtn;

	private Skills Skills;

	private Text lvText;

	private Text skillName;

	private Text skillText;

	private Text lvUpTxt;

	private GameObject needLv;

	private GameObject lvUpBtn;

	private bool isLearn;

	private UsuallyFind Usually;

	private BigInteger needMoney;

	private BigInteger getMoney;

	/// <summary>
	/// Which entry of Skills.nowLv this row reads and raises; also the slot argument of the cost
	/// formula.
	/// </summary>
	private int num = 3;

	private void Start()
	{
		this.Unit = GameObject.Find("valkiry").GetComponent<Unit>();
		this.player = GameObject.Find("PlayerParam").GetComponent<PlayerParam>();
		this.SkillBtn = GameObject.Find("SkillBtn4").GetComponent<SkillBtn4>();
		this.Skills = GameObject.Find("SkillBtns").GetComponent<Skills>();
		this.lvText = base.transform.FindChild("Param1").GetComponent<Text>();
		this.skillName = base.transform.FindChild("Name").GetComponent<Text>();
		this.skillText = base.transform.FindChild("SkillText").transform.FindChild("Text").GetComponent<Text>();
		this.lvUpBtn = base.transform.FindChild("LvUpBtn").gameObject;
		this.lvUpTxt = this.lvUpBtn.transform.FindChild("Text").GetComponent<Text>();
		this.needLv = base.transform.FindChild("NeedLv").gameObject;
		this.lvText.text = this.Skills.nowLv[this.num].ToString();
		this.skillName.text = this.SkillBtn.skillName;
		this.SkillBtn.calcEffect(this.Skills.nowLv[this.num]);
		StringBuilder stringBuilder = new StringBuilder("なかまの攻撃力<color=red>");
		// nowRate comes from the calcEffect call just above and is shown as a raw float followed
		// by %.
		stringBuilder.Append(this.SkillBtn.nowRate.ToString());
		stringBuilder.Append("</color>%UP");
		this.skillText.text = stringBuilder.ToString();
		StringBuilder needLvBuilder = new StringBuilder();
		needLvBuilder.Append("Lv ");
		needLvBuilder.Append(this.SkillBtn.needLv.ToString());
		this.needLv.transform.FindChild("Text").GetComponent<Text>().text = needLvBuilder.ToString();
		// Compares the unit's level with the skill's requirement; a unit at exactly needLv counts
		// as unlocked.
		this.isLearn = (this.Unit.lv >= this.SkillBtn.needLv);
		this.Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		// Gold value at the unlock level, used as the base of the cost.
		this.getMoney = this.Usually.Formula.GetValGoldBig(this.SkillBtn.needLv);
		this.needMoney = this.Usually.Formula.GetValSkillMoneyBig(this.Skills.nowLv[this.num], this.getMoney, this.num);
		this.CheckDisp();
	}

	private void OnDisable()
	{
		// Only the first child named Particle is removed when the row is disabled.
		if (base.transform.FindChild("Particle"))
		{
			UnityEngine.Object.Destroy(base.transform.FindChild("Particle").gameObject);
		}
	}

	private void Update()
	{
		// Polling every tenth frame keeps the unlock and money checks cheap; at 60 frames per
		// second that is six checks a second.
		if (Time.frameCount % 10 == 0)
		{
			this.CheckIsLearn();
		}
	}

	private void CheckDisp()
	{
		// While locked, both the NeedLv panel and the button keep whatever state they had.
		if (this.isLearn)
		{
			if (this.needLv.activeSelf)
			{
				this.needLv.SetActive(false);
			}
			if (!this.lvUpBtn.activeSelf)
			{
				this.lvUpBtn.SetActive(true);
			}
			this.CheckMoney();
		}
	}

	public void lvUP()
	{
		// The guard is repeated because the button may still be enabled from a poll up to ten
		// frames earlier.
		if (this.player.money >= this.needMoney)
		{
			// The level rises before calcEffect and the cost formula so both use the new level.
			this.Skills.lvUp(this.num);
			this.SkillBtn.calcEffect(this.Skills.nowLv[this.num]);
			// The negated cost is added, which lowers the player's money by needMoney.
			this.player.AddMoneyForBigInteger(-this.needMoney);
			this.getMoney = this.Usually.Formula.GetValGoldBig(this.SkillBtn.needLv);
			this.needMoney = this.Usually.Formula.GetValSkillMoneyBig(this.Skills.nowLv[this.num], this.getMoney, this.num);
			// Called after the payment so the enabled state reflects the reduced balance.
			this.CheckMoney();
			this.lvText.text = this.Skills.nowLv[this.num].ToString();
			StringBuilder stringBuilder = new StringBuilder("なかまの攻撃力<color=red>");
			stringBuilder.Append(this.SkillBtn.nowRate.ToString());
			stringBuilder.Append("</color>%UP");
			this.skillText.text = stringBuilder.ToString();
			AudioManager.Instance.PlaySE(NameDefines.LVUP_SE, 0f);
			base.StartCoroutine(EffectManager.Instance.Particle(base.gameObject, base.gameObject.transform.FindChild("ThumNail").GetComponent<RectTransform>()));
		}
	}

	private void CheckIsLearn()
	{
		if (this.isLearn)
		{
			this.CheckDisp();
		}
		else if (this.Unit.lv >= this.SkillBtn.needLv)
		{
			base.StartCoroutine(EffectManager.Instance.Particle(base.gameObject, base.gameObject.transform.FindChild("ThumNail").GetComponent<RectTransform>()));
			this.isLearn = true;
			this.CheckDisp();
		}
	}

	private void CheckMoney()
	{
		if (this.player.money >= this.needMoney)
		{
			this.lvUpBtn.GetComponent<Button>().interactable = true;
		}
		else
		{
			this.lvUpBtn.GetComponent<Button>().interactable = false;
		}
		// The cost label is refreshed on every call, enabled or not.
		this.lvUpTxt.text = DigitManager.Instance.ConDigitText(this.needMoney);
	}
}
