/*
 * Drives the upgrade row for skill slot 1 of the shared Skills.nowLv array, paired with SkillBtn2
 * and the unit object named valkiry. Start fills in the level, name and effect text, then sets the
 * unlock flag and the next cost. Every tenth frame Update checks whether the unit's level has
 * reached SkillBtn.needLv. After that it keeps the level-up button and its cost label in step with
 * the player's money. lvUP spends the cost, raises the level and recomputes the effect and the
 * cost.
 */
using System;
using System.Numerics;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CheckValSkillNode2 : MonoBehaviour
{
	private Unit Unit;

	private PlayerParam player;

	private SkillBtn2 SkillBtn;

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
	/// Index of this skill in Skills.nowLv, also passed to the cost formula.
	/// </summary>
	private int num = 1;

	private void Start()
	{
		this.Unit = GameObject.Find("valkiry").GetComponent<Unit>();
		this.player = GameObject.Find("PlayerParam").GetComponent<PlayerParam>();
		this.SkillBtn = GameObject.Find("SkillBtn2").GetComponent<SkillBtn2>();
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
		// The rate is shown as whole attacks per second, truncated: a nowRate of 0.3 gives 1/0.3 =
		// 3.33, displayed as 3.
		int attacksPerSec = (int)(1f / this.SkillBtn.nowRate);
		StringBuilder stringBuilder = new StringBuilder("光の羽根を飛ばし<color=red>");
		stringBuilder.Append(attacksPerSec.ToString());
		stringBuilder.Append("</color>回/秒の自動攻撃");
		this.skillText.text = stringBuilder.ToString();
		StringBuilder needLvBuilder = new StringBuilder("Lv ");
		needLvBuilder.Append(this.SkillBtn.needLv.ToString());
		this.needLv.transform.FindChild("Text").GetComponent<Text>().text = needLvBuilder.ToString();
		// Set only here and in CheckIsLearn; no shown code sets it back to false.
		this.isLearn = (this.Unit.lv >= this.SkillBtn.needLv);
		this.Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		// The cost base is the gold value at the skill's unlock level, combined below with the
		// current skill level and the slot index.
		this.getMoney = this.Usually.Formula.GetValGoldBig(this.SkillBtn.needLv);
		this.needMoney = this.Usually.Formula.GetValSkillMoneyBig(this.Skills.nowLv[this.num], this.getMoney, this.num);
		this.CheckDisp();
	}

	private void OnDisable()
	{
		// Removes a particle child left by an earlier effect. Only the first child with that name
		// is destroyed.
		if (base.transform.FindChild("Particle"))
		{
			UnityEngine.Object.Destroy(base.transform.FindChild("Particle").gameObject);
		}
	}

	private void Update()
	{
		if (Time.frameCount % 10 == 0)
		{
			this.CheckIsLearn();
		}
	}

	private void CheckDisp()
	{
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
		// Repeats the affordability check because the button state is refreshed only every tenth
		// frame, so money may have dropped since.
		if (this.player.money >= this.needMoney)
		{
			// Order matters: the level rises first so calcEffect and the next cost use the new
			// level, then CheckMoney compares the reduced balance with that new cost.
			this.Skills.lvUp(this.num);
			this.SkillBtn.calcEffect(this.Skills.nowLv[this.num]);
			// Negating needMoney turns the add into a subtraction.
			this.player.AddMoneyForBigInteger(-this.needMoney);
			this.getMoney = this.Usually.Formula.GetValGoldBig(this.SkillBtn.needLv);
			this.needMoney = this.Usually.Formula.GetValSkillMoneyBig(this.Skills.nowLv[this.num], this.getMoney, this.num);
			this.CheckMoney();
			this.lvText.text = this.Skills.nowLv[this.num].ToString();
			int attacksPerSec = (int)(1f / this.SkillBtn.nowRate);
			StringBuilder stringBuilder = new StringBuilder("光の羽根を飛ばし<color=red>");
			stringBuilder.Append(attacksPerSec.ToString());
			stringBuilder.Append("</color>回/秒の自動攻撃");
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
		this.lvUpTxt.text = DigitManager.Instance.ConDigitText(this.needMoney);
	}
}
