// Issue 4: hero level-ups, the five tap skills, artifacts on skill times, the rebirth button text.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	/// <summary>
	/// The tests set save keys in PlayerPrefs between NewGame and StartMain, so the values are in
	/// place when Main loads. They then drive the hero panel and skill buttons through console
	/// commands and check components found by their scene paths.
	/// </summary>
	public class HeroTests
	{
		/// <summary>
		/// Val is the hero panel's scroll view under ScrollMenuMain, and Node is its hero level-up
		/// row, which holds Button1, and Button2 and Button3 once they open.
		/// </summary>
		const string Val = "ScrollMenuMain/ScrollViewVal";
		const string Node = Val + "/Content/MenuNodeVal";

		/// <summary>
		/// This is a property, so it looks up PlayerParam again on each read, and after a Restart
		/// it finds the new scene's component.
		/// </summary>
		static FormulaSum Formula { get { return Get<FormulaSum>("PlayerParam"); } }

		/// <summary>
		/// The panel name goes to the menu bar's method as an argument. The half-second wait comes
		/// before any of the panel's texts are read.
		/// </summary>
		static void OpenHeroPanel()
		{
			Run("call MenuCanvas/MenuBarPanel MenuBtn.OpneMenuWindow ScrollViewVal", "wait 0.5");
		}

		/// <summary>
		/// Get asserts that the object is active, so a hidden button fails the test here instead of
		/// reading as false.
		/// </summary>
		static bool Interactable(string path)
		{
			return Get<Button>(path).interactable;
		}

		/// <summary>
		/// With 7 coins and a level cost of 5 shown on the button, one tap takes the hero from
		/// level 1 to 2 and leaves 7 - 5 = 2 coins.
		/// </summary>
		[Fact]
		public void TapLevelsOncePaysShowsAttackAndCostAndTheLevelIsKept()
		{
			NewGame();
			// Money is saved as the decimal string of a BigInteger, so it is seeded with
			// SetString.
			PlayerPrefs.SetString("SAVE_MONEY", "7");
			StartMain();
			OpenHeroPanel();
			Assert.Equal("1", Text(Node + "/Param1"));
			Assert.Equal("5", Text(Node + "/Button1/Text"));

			// A StartPush followed straight away by StopPush counts as one tap. The next test
			// shows that holding longer than a second acts differently.
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush");
			Assert.Equal(2, Hero.lv);
			Assert.Equal(new BigInteger(2), Param.money);
			Assert.Equal("2", Text(Node + "/Param1"));
			// The attack shows through ConDigitText, and at level 2 it is the plain "2" that the
			// next line pins.
			Assert.Equal(DigitManager.Instance.ConDigitText(Hero.atk), Text(Node + "/Dps/Text"));
			Assert.Equal("2", Text(Node + "/Dps/Text"));
			// The cost of level 2 is also 5, matching GetValGoldBig(2) in the formula test below.
			Assert.Equal("5", Text(Node + "/Button1/Text"));

			// 2 coins left: the button is off and a press does nothing
			Assert.False(Interactable(Node + "/Button1"));
			// Two coins against a cost of 5: the press changes neither the level nor the money.
			Run("call " + Node + " CheckValNode.StartPush", "call " + Node + " CheckValNode.StopPush", "wait 0.5");
			Assert.Equal(2, Hero.lv);
			Assert.Equal(new BigInteger(2), Param.money);

			// Restart keeps the save folder, so level 2 and the 2 coins come back from saved data
			// and not from the old scene.
			Restart();
			StartMain();
			Assert.Equal(2, Hero.lv);
			Assert.Equal(new BigInteger(2), Param.money);
			NoExceptions();
		}

		/// <summary>
		/// The hero starts 7 levels below VALMAXLV, with 10^200 coins so that money never limits a
		/// batch.
		/// </summary>
		[Fact]
		public void HoldOrDoubleTapOpensPlus10And100WhichStopAtTheCap()
		{
			int cap = GameDefines.Define.VALMAXLV;
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", cap - 7);
			PlayerPrefs.SetString("SAVE_MONEY", BigInteger.Pow(10, 200).ToString());
			StartMain();
			OpenHeroPanel();
			// The batch buttons are not there until a hold or a double tap opens them.
			Assert.Null(Obj(Node + "/Button2"));

			// held for more than a second: the batch buttons, each row as many levels as the cap leaves
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "wait 1.2", "call " + Node + "/Button1 CheckValNode.StopPush");
			// The hold opens the rows but levels nothing. The hero is still at cap - 7.
			Assert.Equal(cap - 7, Hero.lv);
			// Both batch rows are cut to the levels left under the cap, so each shows +7 and not
			// +10 or +100.
			Assert.Equal("+7", Text(Node + "/Button2/Msg"));
			Assert.Equal("+7", Text(Node + "/Button3/Msg"));
			// After 3 seconds unused the batch buttons go away again.
			Run("wait 3");
			Assert.Null(Obj(Node + "/Button2"));

			// taps more than a second apart are single levels; a double tap also opens the batch buttons
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush", "wait 1.2",
				"call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush", "wait 1.2");
			// Two taps 1.2 s apart are two single levels, from cap - 7 to cap - 5, and no rows
			// open.
			Assert.Equal(cap - 5, Hero.lv);
			Assert.Null(Obj(Node + "/Button2"));
			// Two taps with no wait between them make a double tap. That gives two more levels
			// (cap - 3) and opens the rows, now cut to +3.
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush",
				"call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush");
			Assert.Equal(cap - 3, Hero.lv);
			Assert.NotNull(Obj(Node + "/Button3"));
			Assert.Equal("+3", Text(Node + "/Button2/Msg"));

			// The expected price of the batch is the per-level cost from cap - 3 through cap - 1.
			// That is three levels, because the row stops at the cap.
			BigInteger cost = 0;
			for (int lv = cap - 3; lv < cap; lv++)
			{
				cost += Formula.GetValGoldBig(lv);
			}
			BigInteger before = Param.money;
			// LvUp 10 with only 3 levels left raises the hero to the cap and takes exactly those
			// three costs.
			Run("call " + Node + "/Button2 CheckValNode.LvUp 10");
			Assert.Equal(cap, Hero.lv);
			Assert.Equal(before - cost, Param.money);
			// At the cap, Button1 shows its cap text and all three buttons are off.
			Assert.Equal("最大Lv", Text(Node + "/Button1/Msg"));
			Assert.False(Interactable(Node + "/Button1"));
			Assert.False(Interactable(Node + "/Button2"));
			Assert.False(Interactable(Node + "/Button3"));
			NoExceptions();
		}

		[Fact]
		public void SkillsUnlockAtTheirHeroLevelThenEachLevelCostsGoldRaisesTheEffectAndIsKept()
		{
			NewGame();
			// Level 399 sits one below the 400 that the fifth skill needs, which NeedLv shows.
			PlayerPrefs.SetInt("SAVE_VAL_LV", 399);
			PlayerPrefs.SetString("SAVE_MONEY", BigInteger.Pow(10, 18).ToString());
			StartMain();
			OpenHeroPanel();
			string five = Val + "/Content/MenuNodeSkill5";
			Assert.Equal("Lv 400", Text(five + "/NeedLv/Text"));
			Assert.Null(Obj(five + "/LvUpBtn"));
			// LvUpBtn is not active yet, so the console refuses this call and prints the refusal
			// checked next.
			Run("call " + five + "/LvUpBtn CheckValSkillNode5.lvUP");
			Assert.True(Printed("call refused: " + five + "/LvUpBtn is not an active object"));

			// One tap raises the hero to 400, which swaps the fifth skill's NeedLv for its
			// LvUpBtn.
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush", "wait 0.2");
			Assert.Null(Obj(five + "/NeedLv"));
			Assert.NotNull(Obj(five + "/LvUpBtn"));

			// Holds each skill's description before its level-up, to show that the text changes
			// afterwards.
			string[] before = new string[5];
			for (int n = 1; n <= 5; n++)
			{
				string node = Val + "/Content/MenuNodeSkill" + n;
				before[n - 1] = Text(node + "/SkillText/Text");
				// The skill nodes are numbered 1 to 5, and the needLv array is indexed from 0.
				int needLv = Get<Skills>("UICanvas/SkillBtns").needLv[n - 1];
				// The first level-up price is GetValSkillMoneyBig at skill level 1, given the
				// hero's gold cost at the skill's unlock level and the skill index.
				BigInteger cost = Formula.GetValSkillMoneyBig(1, Formula.GetValGoldBig(needLv), n - 1);
				Assert.Equal(DigitManager.Instance.ConDigitText(cost), Text(node + "/LvUpBtn/Text"));
				BigInteger money = Param.money;
				Run("call " + node + "/LvUpBtn CheckValSkillNode" + n + ".lvUP");
				// Each press takes exactly the shown price and raises that skill to level 2.
				Assert.Equal(money - cost, Param.money);
				Assert.Equal("2", Text(node + "/Param1"));
				Assert.NotEqual(before[n - 1], Text(node + "/SkillText/Text"));
			}
			// Pins the first skill's full description at level 2, with the value 150 in red.
			Assert.Equal("敵にタップの<color=red>150</color>倍ダメージ", Text(Val + "/Content/MenuNodeSkill1/SkillText/Text"));

			Restart();
			StartMain();
			// After the restart, Skills.nowLv holds level 2 for all five skills, read back from
			// the saves.
			Assert.Equal(new[] { 2, 2, 2, 2, 2 }, Get<Skills>("UICanvas/SkillBtns").nowLv);
			OpenHeroPanel();
			Assert.Equal("2", Text(five + "/Param1"));
			NoExceptions();
		}

		/// <summary>
		/// Stage 100 and hero level 50. The test reads the Boss component's hp directly.
		/// </summary>
		[Fact]
		public void RayOfTheLastHitsAfterASecondThenCoolsDownEvenOverARestart()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", 50);
			PlayerPrefs.SetInt("SAVE_STAGE", 100);
			StartMain();
			Boss boss = Get<Boss>("UnitCanvas/Boss");
			BigInteger hp = boss.nowHp;
			// The expected hit is atk + atk * 10000 / 100, which is 101 times atk. For example, an
			// atk of 2 gives 2 + 200 = 202.
			BigInteger dam = Hero.atk + Hero.atk * 10000 / 100;
			Run("call UICanvas/SkillBtns/SkillBtn1 SkillBtn1.doSkill");
			float used = Time.realtimeSinceStartup;
			// One second after use the boss is untouched, but the use is already counted and the
			// button is off. By 1.2 s the hit has landed.
			Run("wait 1");
			Assert.Equal(hp, boss.nowHp);
			Assert.Equal(1, Mission.reachUseSkill);
			Assert.False(Interactable("UICanvas/SkillBtns/SkillBtn1"));
			Run("wait 0.2");
			Assert.Equal(hp - dam, boss.nowHp);
			// 1.2 s into a 600 s recast the timer shows 09:59.
			Assert.Equal("09:59", Text("UICanvas/SkillBtns/SkillBtn1/Text"));

			// The real time that passed from the use up to the restart.
			float passed = Time.realtimeSinceStartup - used;
			Restart();
			StartMain();
			// the recast less the time that passed, never more
			int left = Get<SkillBtn1>("UICanvas/SkillBtns/SkillBtn1").timeLeft;
			// The upper bound is 600 less the whole seconds passed. The lower bound also takes off
			// Time.realtimeSinceStartup as read after the restart, and one more second for
			// truncation. For example, passed 1.4 and a reading of 3.0 give a range of 595 to 599.
			Assert.InRange(left, 600 - (int)(passed + Time.realtimeSinceStartup) - 1, 600 - (int)passed);
			Assert.False(Interactable("UICanvas/SkillBtns/SkillBtn1"));
			// The button text is timeLeft as mm:ss. For example, 534 gives 08:54.
			Assert.Equal(string.Format("{0:00}:{1:00}", left / 60, left % 60), Text("UICanvas/SkillBtns/SkillBtn1/Text"));
			NoExceptions();
		}

		[Fact]
		public void InfinityFeatherAttacksOnItsOwnForItsTimeThenCoolsDown()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", 100);
			PlayerPrefs.SetInt("SAVE_STAGE", 100);
			StartMain();
			Boss boss = Get<Boss>("UnitCanvas/Boss");
			BigInteger hp = boss.nowHp;
			// Within 0.9 s the skill has hit the boss four times for atk on its own, while the
			// button shows its active time in yellow.
			Run("call UICanvas/SkillBtns/SkillBtn2 SkillBtn2.doSkill", "wait 0.9");
			Assert.Equal(hp - 4 * Hero.atk, boss.nowHp);
			Assert.Equal("<color=yellow>00:30</color>", Text("UICanvas/SkillBtns/SkillBtn2/Text"));
			Assert.Equal(1, Mission.reachUseSkill);
			// After the 30 s effect, one more second leaves the boss hp unchanged. By then about
			// 32 s have gone since the use, and the recast reads somewhere in 19:20 to 19:29.
			Run("wait 30");
			hp = boss.nowHp;
			Run("wait 1");
			Assert.Equal(hp, boss.nowHp);
			Assert.Matches("^19:2[0-9]$", Text("UICanvas/SkillBtns/SkillBtn2/Text"));
			Assert.False(Interactable("UICanvas/SkillBtns/SkillBtn2"));
			NoExceptions();
		}

		[Fact]
		public void AllOfForceAddsTheCompanionsDpsToTheTapAndTheCommandRaisesTheirAttack()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", 300);
			// One summoned unit, id 1, which appears at UnitCanvas/Heros/1.
			PlayerPrefs.SetString("SAVE_SUMMON_UNITS", "[1]");
			StartMain();
			CalcDps dps = Get<CalcDps>("UICanvas/StageIcon/Dps");
			Character companion = Get<Character>("UnitCanvas/Heros/1");
			// totalDps is forced to 5000 so the third skill's gain is known. The hero's atk rises
			// by 500, a tenth of it.
			dps.totalDps = 5000;
			BigInteger atk = Hero.atk;
			Run("call UICanvas/SkillBtns/SkillBtn3 SkillBtn3.doSkill");
			Assert.Equal(atk + 500, Hero.atk);

			BigInteger before = dps.totalDps;
			// The fourth skill doubles the companion. upRate goes to 200, upAtk to twice its atk,
			// and the total dps rises by atk / waitTime. For example, an atk of 30 and a waitTime
			// of 3 add 10.
			Run("call UICanvas/SkillBtns/SkillBtn4 SkillBtn4.doSkill", "wait 0.1");
			Assert.Equal(200f, companion.upRate);
			Assert.Equal(companion.atk * 2, companion.upAtk);
			Assert.Equal(before + companion.atk / (int)companion.waitTime, dps.totalDps);
			// Both skill uses are counted in the mission.
			Assert.Equal(2, Mission.reachUseSkill);

			// After 32 s both effects have ended and the values are back to the start. The timers
			// run down from the third skill's 15 minutes and the fourth skill's 30 minutes.
			Run("wait 32");
			Assert.Equal(atk, Hero.atk);
			Assert.Equal(100f, companion.upRate);
			Assert.Equal(before, dps.totalDps);
			Assert.Matches("^14:[0-5][0-9]$", Text("UICanvas/SkillBtns/SkillBtn3/Text"));
			Assert.Matches("^29:[0-5][0-9]$", Text("UICanvas/SkillBtns/SkillBtn4/Text"));

			// after the shop's skill reset, the bonus variant raises their attack as the skill does, for half its time
			SaveManager.Instance.SkillReset();
			Run("wait 1.1", "call UICanvas/SkillBtns/SkillBtn4 SkillBtn4.doSkillOmake", "wait 0.1");
			Assert.Equal(200f, companion.upRate);
			Run("wait 16");
			Assert.Equal(100f, companion.upRate);
			NoExceptions();
		}

		[Fact]
		public void GoldenSwordPaysOnEachTapAndItsHalfTimeBonusLeavesItReady()
		{
			NewGame();
			// Level 400 meets the fifth skill's unlock level from the test above.
			PlayerPrefs.SetInt("SAVE_VAL_LV", 400);
			PlayerPrefs.SetInt("SAVE_STAGE", 100);
			StartMain();
			const string btn = "UICanvas/SkillBtns/SkillBtn5";
			Skills skills = Get<Skills>("UICanvas/SkillBtns");
			SkillBtn5 sword = Get<SkillBtn5>(btn);
			Boss boss = Get<Boss>("UnitCanvas/Boss");

			// the helper's bonus: half the time, no cooldown, no skill mission
			Run("call PlayerParam SurpriseBox.DoSurprise 3", "wait 0.5");
			Assert.Equal(5f, skills.dropMoneyRate);
			Assert.Equal("<color=yellow>00:15</color>", Text(btn + "/Text"));
			Assert.False(Interactable(btn));
			Run("wait 16");
			Assert.Equal(0f, skills.dropMoneyRate);
			Assert.Equal(1f, sword.CoolDown.fillAmount);
			Assert.True(Interactable(btn));
			Assert.Equal(0, Mission.reachUseSkill);

			// This is the real use. Its start time goes into the restart bounds below.
			Run("call " + btn + " SkillBtn5.doSkill");
			float used = Time.realtimeSinceStartup;
			Run("wait 0.5");
			BigInteger money = Param.money;
			// The expected pay per tap is 5% of the boss wave's money. For example, 200 gives 10.
			BigInteger pay = boss.getMoneyWave * 5 / 100;
			Assert.True(pay > 0);
			// One tap on Touch adds exactly one pay within the 1.6 s wait.
			Run("tap Touch", "wait 1.6");
			Assert.Equal(money + pay, Param.money);
			Assert.Equal(1, Mission.reachUseSkill);

			// After the effect ends, a tap pays nothing, the cooldown fill is empty and the recast
			// counts down from 60 minutes.
			Run("wait 30");
			Assert.Equal(0f, skills.dropMoneyRate);
			money = Param.money;
			Run("tap Touch", "wait 1.6");
			Assert.Equal(money, Param.money);
			Assert.Equal(0f, sword.CoolDown.fillAmount);
			Assert.Matches("^59:[0-5][0-9]$", Text(btn + "/Text"));

			float passed = Time.realtimeSinceStartup - used;
			Restart();
			StartMain();
			// The same bounds as for the first skill, but on a 3600 s recast.
			Assert.InRange(Get<SkillBtn5>(btn).timeLeft, 3600 - (int)(passed + Time.realtimeSinceStartup) - 1, 3600 - (int)passed);
			Assert.False(Interactable(btn));
			NoExceptions();
		}

		[Fact]
		public void ArtifactsShortenARecastAndLengthenASkillForTheButtons()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", 100);
			// Artifact 0 at level 3 and artifact 1 at level 2, saved as JSON.
			PlayerPrefs.SetString("SAVE_ARTIFACTS", "{\"0\":3,\"1\":2}");
			StartMain();
			Skills skills = Get<Skills>("UICanvas/SkillBtns");
			// Artifact 0 at level 3 cuts the first recast by 9%, from 600 to 546. Artifact 1
			// lengthens the second skill's time by 20%, from 30 to 36.
			Assert.Equal(600 - 600 * 9 / 100, skills.skillTime[0, 1]);
			Assert.Equal(30 + 30 * 20 / 100, skills.skillTime[1, 0]);

			// One more level of artifact 0 makes the cut 11%, so 600 - 66 = 534.
			Param.LvUpArtifact(0, 0f);
			Assert.Equal(600 - 600 * 11 / 100, skills.skillTime[0, 1]);
			Run("wait 0.1", "call UICanvas/SkillBtns/SkillBtn1 SkillBtn1.doSkill", "call UICanvas/SkillBtns/SkillBtn2 SkillBtn2.doSkill", "wait 0.1");
			// Right after use the recast starts at the shortened 534, shown as 08:54, and the
			// second skill shows its 36 s.
			Assert.Equal(534, Get<SkillBtn1>("UICanvas/SkillBtns/SkillBtn1").timeLeft);
			Assert.Equal("08:54", Text("UICanvas/SkillBtns/SkillBtn1/Text"));
			Assert.Equal("<color=yellow>00:36</color>", Text("UICanvas/SkillBtns/SkillBtn2/Text"));
			NoExceptions();
		}

		[Fact]
		public void RebirthButtonAsksForLevel500ThenOffersRebirth()
		{
			NewGame();
			// Level 499 is one below rebirth. The money is enough for the next level.
			PlayerPrefs.SetInt("SAVE_VAL_LV", 499);
			PlayerPrefs.SetString("SAVE_MONEY", BigInteger.Pow(10, 16).ToString());
			StartMain();
			OpenHeroPanel();
			Assert.Equal("Lv500\n\nで転生", Text(Val + "/MenuValRein/ReinBtn/Text"));
			Assert.False(Interactable(Val + "/MenuValRein/ReinBtn"));

			// One tap reaches level 500, which changes the button text and turns the button on.
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush", "wait 0.1");
			Assert.Equal("転生", Text(Val + "/MenuValRein/ReinBtn/Text"));
			Assert.True(Interactable(Val + "/MenuValRein/ReinBtn"));
			NoExceptions();
		}

		[Fact]
		public void HeroCostAttackAndTheBatchRowsUpToTheCap()
		{
			NewGame();
			StartMain();
			FormulaSum f = Formula;
			// These are the per-level gold costs and the attack at level 100. The attack at level
			// 100 rises from 4856 to 6798 with arguments 20 and 2. The skill price here is 137 *
			// 30 * 4 = 16440.
			Assert.Equal(new BigInteger[] { 5, 5, 9, 137 }, new[] { f.GetValGoldBig(1), f.GetValGoldBig(2), f.GetValGoldBig(11), f.GetValGoldBig(50) });
			Assert.Equal(new BigInteger[] { 1, 4856, 6798 }, new[] { f.GetValAtkBig(1, 0, 0), f.GetValAtkBig(100, 0, 0), f.GetValAtkBig(100, 20, 2) });
			Assert.Equal(137 * 30 * 4, f.GetValSkillMoneyBig(3, 137, 2));

			// {cost, next cost, levels}: the cost of each level from lv on, the first at the given needMoney
			BigInteger[][] rows = f.GetValGoldBigs(1, 5, 0);
			Assert.Equal(new BigInteger[] { 5, 5, 1 }, rows[0]);
			Assert.Equal(new BigInteger[] { 66, 9, 10 }, rows[1]);
			Assert.Equal(new BigInteger[] { 61861, 4338, 100 }, rows[2]);

			int cap = GameDefines.Define.VALMAXLV;
			// Three below the cap, both batch rows are cut to the same 3 levels. Their next cost
			// is the cost at the cap itself.
			rows = f.GetValGoldBigs(cap - 3, f.GetValGoldBig(cap - 3), 0);
			BigInteger three = f.GetValGoldBig(cap - 3) + f.GetValGoldBig(cap - 2) + f.GetValGoldBig(cap - 1);
			Assert.Equal(new[] { three, f.GetValGoldBig(cap), 3 }, rows[1]);
			Assert.Equal(rows[1], rows[2]);
			// At the cap, rows 1 and 2 cost nothing, give no levels and hand back the needMoney
			// passed in as the next cost.
			rows = f.GetValGoldBigs(cap, 7, 0);
			Assert.Equal(new BigInteger[] { 0, 7, 0 }, rows[1]);
			Assert.Equal(new BigInteger[] { 0, 7, 0 }, rows[2]);
		}

		[Fact]
		public void SkillTimesAreWorkedOutFromTheBaseSoTheyDoNotStack()
		{
			NewGame();
			StartMain();
			Skills skills = Get<Skills>("UICanvas/SkillBtns");
			// Applying 20% twice gives 480 and not 384, and a later 10% gives 540. Each call works
			// from the base value.
			skills.UpdateRecastTime(0, 20);
			skills.UpdateRecastTime(0, 20);
			Assert.Equal(480, skills.skillTime[0, 1]);
			skills.UpdateRecastTime(0, 10);
			Assert.Equal(540, skills.skillTime[0, 1]);
			// 50% twice still gives 45 from a 30 s base.
			skills.UpdateDoTime(1, 50);
			skills.UpdateDoTime(1, 50);
			Assert.Equal(45, skills.skillTime[1, 0]);
			// Columns 3 and 2 keep the base recast and base duration untouched. Columns 1 and 0
			// hold the worked-out times.
			Assert.Equal(600, skills.skillTime[0, 3]);
			Assert.Equal(30, skills.skillTime[1, 2]);
		}

		[Fact]
		public void HeroAttackAddsTapSkillAndForceBonusesAndCriticalsAddToTheirBase()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", 100);
			StartMain();
			UpRateSkill up = Get<UpRateSkill>("PlayerParam");
			// Sets the tap and crit bonuses on PlayerParam and the matching skill-upgrade rates on
			// UpRateSkill.
			Param.upTapRate = 20;
			up.valAtkUpRate = 50;
			Param.upTapCriRate = 4;
			up.valCriUpRate = 5;
			Param.upTapCriMag = 100;
			up.valCriDamUpRate = 50;
			Run("wait 0.1");
			// UpRateForce is set before InitParam so that the 30 goes into atk as a flat amount.
			Hero.UpRateForce = 30;
			Hero.InitParam();
			Assert.Equal(new BigInteger(4856), Hero.atkDef);
			// At level 100, atkDef is 4856. Adding 20% (971, truncated from 971.2), 50% (2428) and
			// the flat 30 gives atk.
			Assert.Equal(new BigInteger(4856 + 971 + 2428 + 30), Hero.atk);
			// With 4 and 5 added, criRate comes out at 10.
			Assert.Equal(10, Hero.criRate);
			// The crit damage multiplier is 550% in all with 100 and 50 added, so the bonuses add
			// to their base and do not multiply it.
			Assert.Equal(Hero.atk + Hero.atk * 550 / 100, Hero.CalCriDam());

			// Valkyrie's spear: per companion
			Param.ainArtRate = 20;
			Param.NowUnitWaku = 2;
			Hero.UpRateForce = 0;
			Hero.InitParam();
			Assert.Equal(new BigInteger(6798 + 1359 + 3399), Hero.atk);
			NoExceptions();
		}
	}
}
