// Companions (なかま): summon, buy, level-up, evolution, details, persistence, and the rules beneath them.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	/// <summary>
	/// A companion's id doubles as its object names: Heros/&lt;id&gt;, the panel row Ain + id and
	/// the summon node Content/&lt;id&gt;.
	/// </summary>
	public class CompanionTests
	{
		const string Ain = "ScrollMenuMain/ScrollViewAin/Content/";

		/// <summary>A new install at the stage given, with silver and shards planted, in "Main" with the companion panel open.</summary>
		static void StartAt(int stage, string money = "0", string spilit = "0")
		{
			// Money and shards are stored as strings, so amounts beyond an int, such as the 10^24
			// used below, can be planted.
			NewGame();
			PlayerPrefs.SetInt("SAVE_STAGE", stage);
			PlayerPrefs.SetString("SAVE_MONEY", money);
			PlayerPrefs.SetString("SAVE_SPILIT", spilit);
			// reaching a stage that opens a slot shows the hero menu button from then on
			PlayerPrefs.SetInt(NameDefines.CAN_SUMMON, 1);
			StartMain();
			OpenPanel();
		}

		static void OpenPanel()
		{
			// This opens the companion panel. The 0.2 s wait lets it appear before its rows are
			// read.
			Run("call MenuCanvas/MenuBarPanel MenuBtn.OpneMenuWindow ScrollViewAin", "wait 0.2");
		}

		static void OpenSummonMenu()
		{
			Run("call " + Ain + "MenuAinSummon/SummonBtn CharacterBtn.OpenSummonMenu", "wait 0.1");
		}

		static void Summon(int id)
		{
			// The summon menu is opened again for every summon because a summon closes it.
			OpenSummonMenu();
			Run("call BigMenus/SummonMenu/Content/" + id + " CheckSummonNode.Summon", "wait 0.1");
		}

		static UsuallyFind Usually
		{
			get { return Get<UsuallyFind>("PlayerParam"); }
		}

		/// <summary>The texts of the active objects under path.</summary>
		static string Texts(string path)
		{
			// There is one line per Text. Callers search the result with Assert.Contains, so the
			// order does not matter.
			System.Text.StringBuilder all = new System.Text.StringBuilder();
			foreach (Text t in Obj(path).GetComponentsInChildren<Text>())
			{
				all.AppendLine(t.text);
			}
			return all.ToString();
		}

		static Character Hero(int id)
		{
			return Get<Character>("Heros/" + id);
		}

		[Fact]
		public void AStageOpensASlotAndTheSummonedCompanionJoinsAttacksAndIsSaved()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_STAGE", 2);
			StartMain();
			// At stage 2 the hero menu button does not exist yet.
			Assert.Null(Obj("MenuBarPanel/HeroMenuBtn"));

			// AddStage moves to stage 3, which opens the first slot.
			Usually.Player.AddStage();
			Assert.NotNull(Obj("MenuBarPanel/HeroMenuBtn/Info"));
			OpenPanel();
			Assert.Equal("1体目の<color=red>なかま</color>を召喚できます", Text(Ain + "MenuAinSummon/SummonBtn/AtText"));

			OpenSummonMenu();
			// Companion 1's node shows its attack of 14. Node 79 offers a buy button, while node 1
			// does not.
			Assert.Equal("見習い剣士ルーク", Text("BigMenus/SummonMenu/Content/1/ParamTexts/UnitName"));
			Assert.Equal("14", Text("BigMenus/SummonMenu/Content/1/ParamTexts/UnitText/Text"));
			Assert.NotNull(Obj("BigMenus/SummonMenu/Content/79/BuyBtn"));
			Assert.Null(Obj("BigMenus/SummonMenu/Content/1/BuyBtn"));

			// The summon closes the menu and places the companion under Heros/1 with its own panel
			// row. It saves the id list as the JSON "[1]" and disables the summon button until
			// stage 5 opens the second slot.
			Run("call BigMenus/SummonMenu/Content/1 CheckSummonNode.Summon", "wait 0.1");
			Assert.Null(Obj("BigMenus/SummonMenu"));
			Assert.NotNull(Obj("Heros/1/1"));
			Assert.Equal("見習い剣士ルーク", Text(Ain + "1/Name"));
			Assert.Equal("[1]", PlayerPrefs.GetString("SAVE_SUMMON_UNITS"));
			Assert.False(Get<Button>(Ain + "MenuAinSummon/SummonBtn").interactable);
			Assert.Equal("ステージ<size=26><color=red>5</color></size>で2体目のなかまを召喚", Text(Ain + "MenuAinSummon/SummonBtn/AtText"));
			Assert.Equal("3", Text("UICanvas/StageIcon/Dps"));

			// One hit of its attack every waitTime (3 s)
			Boss boss = Get<Boss>("UnitCanvas/Boss");
			// With 1 000 000 hp no hit can kill the boss. After 3.5 s at least one hit has landed,
			// and the next 6 s hold exactly two more hits of 14.
			boss.maxHp = boss.nowHp = 1000000;
			Run("wait 3.5");
			BigInteger hp = boss.nowHp;
			Assert.True(hp < 1000000);
			Run("wait 6");
			Assert.Equal(hp - 2 * 14, boss.nowHp);
			NoExceptions();
		}

		[Fact]
		public void LevelUpsPayTheCostUnlockPassiveSkillsAndStopAtTheEvolutionsCap()
		{
			// 10^24 silver pays every level-up below. Companion 2's first level costs 30.
			StartAt(3, "1" + new string('0', 24));
			Summon(2);
			PlayerParam player = Usually.Player;
			BigInteger money = player.money;
			Assert.Equal("30", Text(Ain + "2/Button1/Text"));

			// A press released at once raises a single level.
			Run("call " + Ain + "2 CheckAinNode.StartPush", "call " + Ain + "2 CheckAinNode.StopPush");
			Assert.Equal(2, Hero(2).lv);
			Assert.Equal(money - 30, player.money);
			Assert.Equal("2", Text(Ain + "2/Param1"));
			// taps more than a second apart stay single levels
			Run("wait 1.2", "call " + Ain + "2 CheckAinNode.StartPush", "call " + Ain + "2 CheckAinNode.StopPush");
			Assert.Equal(3, Hero(2).lv);
			Assert.Null(Obj(Ain + "2/Button2"));

			// Holding opens +10 and +100; the passive skill of level 10 (tap damage +5%) is learned
			Run("call " + Ain + "2 CheckAinNode.StartPush", "wait 1.2");
			Assert.Equal("+10", Text(Ain + "2/Button2/Msg"));
			// LvUp 10 from level 3 gives 13, passing level 10, whose passive adds 5 to both
			// valAtkUpRate and its passive share valAtkUpRateP.
			Run("call " + Ain + "2/Button2 CharacterBtn.LvUp 10");
			Assert.Equal(13, Hero(2).lv);
			Assert.Equal(5f, Usually.UpRateSkill.valAtkUpRate);
			Assert.Equal(5f, Usually.UpRateSkill.valAtkUpRateP);
			Assert.Contains("ダメージUP【タップ】を習得", Texts("InfoCanvas"));
			// +100 gives 113, passing levels 50 and 100: allAtkUpRate becomes 5 and valAtkUpRate
			// becomes 5 + 10 = 15.
			Run("call " + Ain + "2/Button3 CharacterBtn.LvUp 100");
			Assert.Equal(113, Hero(2).lv);
			// level 50: all companions +5%, level 100: tap +10%
			Assert.Equal(5f, Usually.UpRateSkill.allAtkUpRate);
			Assert.Equal(15f, Usually.UpRateSkill.valAtkUpRate);

			// The cap of evolution 0 is level 500
			Hero(2).lv = 495;
			Hero(2).InitParam();
			// InitParam after editing lv refreshes the derived values. From 495 the +100 stops at
			// 500, Button1 turns into the max-level label, and a direct LvUp 1 at the cap changes
			// neither the level nor the money.
			Run("call " + Ain + "2 CheckAinNode.StartPush", "wait 1.2", "call " + Ain + "2/Button3 CharacterBtn.LvUp 100", "wait 0.4");
			Assert.Equal(500, Hero(2).lv);
			Assert.False(Get<Button>(Ain + "2/Button1").interactable);
			Assert.Equal("最大Lv", Text(Ain + "2/Button1/Msg"));
			money = player.money;
			Run("call " + Ain + "2 CheckAinNode.LvUp 1");
			Assert.Equal(500, Hero(2).lv);
			Assert.Equal(money, player.money);
			// The saved JSON keeps the capped level.
			Assert.Contains("\"lv\":500", PlayerPrefs.GetString("SAVE_AIN_2"));
			NoExceptions();
		}

		[Fact]
		public void EvolvingSpendsShardsUnlocksEvolutionSkillsAndCountsMissions()
		{
			// There are no shards yet, so the evolution's cost of 1 shard keeps its button
			// disabled.
			StartAt(3);
			Summon(1);
			const string Menu = "BigMenus/CharaMenu/";
			Run("call " + Ain + "1/ThumNail DispCharaMenu.OpenCharaMenu");
			Assert.Equal("1", Text(Menu + "EvoBtn/Text"));
			Assert.False(Get<Button>(Menu + "EvoBtn").interactable);
			// shards earned while the menu is open enable it
			Usually.Player.AddSpilit(1000);
			Run("wait 0.1");
			Assert.True(Get<Button>(Menu + "EvoBtn").interactable);
			Assert.Equal("進化Lv <color=red>1</color>", Text(Menu + "EvoSkillBg/SkillList/0/Learn/Lv"));

			// Evolving spends the 1 shard (999 left) and shows the next cost, 10. It learns
			// evolution skill 0 at level 1, which sets companion 1's own rate heroAtkUpRate[1] to
			// 10, and it counts both evolution missions.
			Run("call " + Menu + " CharaMenu.PushEvo", "wait 0.1");
			Assert.Equal(1, Hero(1).evolv);
			Assert.Equal(999, (int)Usually.Player.spilit);
			Assert.Equal("10", Text(Menu + "EvoBtn/Text"));
			Assert.Equal("<size=24><color=red>1</color></size>", Text(Menu + "TargetChara/Content/EvoLvBg/TextField/EvoLv"));
			Assert.Equal("1", Text(Menu + "EvoSkillBg/SkillList/0/DispLv/Lv"));
			Assert.Null(Obj(Menu + "EvoSkillBg/SkillList/0/Learn"));
			Assert.Equal(10f, Usually.UpRateSkill.heroAtkUpRate[1]);
			Assert.Equal("10%", Text(Menu + "TargetChara/Content/RateBg/TextField/Text"));
			Assert.Equal(1, Usually.Mission.evoNum);
			Assert.Equal(1, Usually.Mission.evoUnitNum);
			// The saved unit data reads back as 1.
			Assert.Equal(1, SaveManager.Instance.LoadUnitData("1"));

			// The evolution skill levels up with shards: 5 for level 2
			Assert.Equal("5", Text(Menu + "EvoSkillBg/SkillList/0/Button/Text"));
			// eSkillList[0][2] holds the skill level. Level 2 adds 5, for 15.
			Run("call " + Menu + " CharaMenu.PushESkillUp 0", "wait 0.1");
			Assert.Equal(2, Hero(1).eSkillList[0][2]);
			Assert.Equal(994, (int)Usually.Player.spilit);
			Assert.Equal(15f, Usually.UpRateSkill.heroAtkUpRate[1]);
			Assert.Equal("自身のダメージを<color=red><size=18>15</size></color>%UP", Text(Menu + "EvoSkillBg/SkillList/0/SkillText/Text"));

			// up to its max level (10)
			Hero(1).eSkillList[0][2] = 9;
			// From 9, the step to 10 costs 405 shards and gives 10 + 9 × 5 = 55. At 10 the button
			// is disabled, and a further push spends nothing.
			Hero(1).InitParam();
			Run("call " + Menu + " CharaMenu.PushESkillUp 0", "wait 0.1");
			Assert.Equal(10, Hero(1).eSkillList[0][2]);
			Assert.Equal(994 - 405, (int)Usually.Player.spilit);
			Assert.Equal(55f, Usually.UpRateSkill.heroAtkUpRate[1]);
			Assert.False(Get<Button>(Menu + "EvoSkillBg/SkillList/0/Button").interactable);
			Assert.Equal("最大Lv", Text(Menu + "EvoSkillBg/SkillList/0/Button/Text"));
			Run("call " + Menu + " CharaMenu.PushESkillUp 0", "wait 0.1");
			Assert.Equal(10, Hero(1).eSkillList[0][2]);
			Assert.Equal(994 - 405, (int)Usually.Player.spilit);
			NoExceptions();
		}

		[Fact]
		public void DetailsShowTheCompanionItsSkillsAndTheirTargets()
		{
			// Companion 2 is set to level 30 and recomputed with InitParam before the details menu
			// opens on it.
			StartAt(5, "1" + new string('0', 12));
			Summon(2);
			Hero(2).lv = 30;
			Hero(2).InitParam();
			const string Menu = "BigMenus/CharaMenu/";
			Run("call " + Ain + "2/ThumNail DispCharaMenu.OpenCharaMenu");
			Assert.Equal("森の弓使いエルナ", Text(Menu + "PageTitle/Text"));
			Assert.Equal("30", Text(Menu + "TargetChara/Content/LvBg/TextField/Lv"));
			Assert.Equal(DigitManager.Instance.ConDigitText(Hero(2).atk), Text(Menu + "TargetChara/Content/DpsBg/TextField/Dps"));
			Assert.Equal("0%", Text(Menu + "TargetChara/Content/RateBg/TextField/Text"));
			Assert.Equal("森の奥に住む弓の名手。どんなに遠くの的も外さない。", Text(Menu + "TargetChara/Content/TextBg/Text"));
			// passives of level 10 and 25 learned, 50 not yet
			Assert.Equal("ダメージUP【タップ】", Text(Menu + "SkillBg/SkillList/0/SkillName"));
			Assert.Equal("タップダメージを<color=red><size=18>5</size></color>%UP", Text(Menu + "SkillBg/SkillList/0/SkillText/Text"));
			Assert.NotNull(Obj(Menu + "SkillBg/SkillList/1/Learning"));
			Assert.Null(Obj(Menu + "SkillBg/SkillList/2/Learning"));
			Assert.Equal("Lv <color=red>50</color>", Text(Menu + "SkillBg/SkillList/2/Learn/Lv"));
			// evolution skills: names, texts and locks; 絆の共鳴 targets companions 1 and 3
			Assert.Equal("剣技指南", Text(Menu + "EvoSkillBg/SkillList/0/SkillName"));
			Assert.Equal("進化Lv <color=red>2</color>", Text(Menu + "EvoSkillBg/SkillList/1/Learn/Lv"));
			Assert.Equal("のダメージを<color=red><size=18>10</size></color>%UP", Text(Menu + "EvoSkillBg/SkillList/1/SkillTextPic2/Text"));
			Assert.Equal("タップダメージの<color=red><size=18>50</size></color>%分のダメージを与える", Text(Menu + "EvoSkillBg/SkillList/4/SkillText/Text"));
			Run("call " + Menu + " CharaMenu.OpenSkillTarget1 1");
			Assert.Equal("見習い剣士ルーク", Text(Menu + "TargetCharaMenu/TargetName"));
			Run("call " + Menu + " CharaMenu.OpenSkillTarget2 1");
			Assert.Equal("見習い魔導士ミーナ", Text(Menu + "TargetCharaMenu/TargetName"));
			Run("call " + Menu + " CharaMenu.StopSkillTargetMenu");

			// A companion not summoned yet, from its summon node: なかよしコンビ targets companion 7, 一族の結束 a type
			OpenSummonMenu();
			const string Pre = "BigMenus/CharaMenuPre/";
			// OpenCharaMenuPre shows an unsummoned companion from its base values: attack 23 and
			// evolution 0.
			Run("call BigMenus/SummonMenu/Content/4/ThumNail DispCharaMenu.OpenCharaMenuPre");
			Assert.Equal("小悪魔リリス", Text(Pre + "PageTitle/Text"));
			Assert.Equal("23", Text(Pre + "TargetChara/Content/DpsBg/TextField/Dps"));
			Assert.Equal("<size=20>0</size>", Text(Pre + "TargetChara/Content/EvoLvBg/TextField/EvoLv"));
			Assert.Equal("獲得銀貨を<color=red><size=18>5</size></color>%UP", Text(Pre + "SkillBg/SkillList/0/SkillText/Text"));
			Assert.Equal("Lv <color=red>10</color>", Text(Pre + "SkillBg/SkillList/0/Learn/Lv"));
			Assert.Equal("進化Lv <color=red>2</color>", Text(Pre + "EvoSkillBg/SkillList/1/Learn/Lv"));
			Assert.Equal("で習得", Text(Pre + "EvoSkillBg/SkillList/1/Learn/Text"));
			Assert.Equal("がいるとダメージを<color=red><size=18>20</size></color>%UP", Text(Pre + "EvoSkillBg/SkillList/1/SkillTextPic1/Text"));
			// Skill 2 of companion 4 opens no target menu, while skill 1 names companion 7.
			Run("call " + Pre + " CharaMenuPre.OpenSkillTarget1 2");
			Assert.Null(Obj(Pre + "TargetCharaMenu"));
			Run("call " + Pre + " CharaMenuPre.OpenSkillTarget1 1");
			Assert.Equal("炎の魔獣イフリート", Text(Pre + "TargetCharaMenu/TargetName"));

			// learning 一族の結束 (cost down for type 2, while companion 2 is summoned) leaves the damage rate as it is
			const string skills = ",\"eSkillList\":[[1,5,1,0],[2,8,1,0],[3,14,1,0],[4,15,0,0],[5,19,0,0]]}";
			// The third value of each eSkillList entry is the skill level. InitParam 4 reads the
			// save again, so evolution 2 and then 3 give the rate before and after skill 2 is
			// learned.
			PlayerPrefs.SetString("SAVE_AIN_4", "{\"evolv\":2" + skills);
			Run("call " + Pre + " CharaMenuPre.InitParam 4");
			string rate = Text(Pre + "TargetChara/Content/RateBg/TextField/Text");
			PlayerPrefs.SetString("SAVE_AIN_4", "{\"evolv\":3" + skills);
			Run("call " + Pre + " CharaMenuPre.InitParam 4");
			Assert.Equal("習得済み", Text(Pre + "EvoSkillBg/SkillList/2/Learn/Lv"));
			Assert.Equal(rate, Text(Pre + "TargetChara/Content/RateBg/TextField/Text"));
			NoExceptions();
		}

		[Fact]
		public void CompanionsTheirLevelsEvolutionsAndSkillLevelsSurviveARestart()
		{
			// 100 shards cover the evolution (1) and skill level 2 (5).
			StartAt(5, "1" + new string('0', 12), "100");
			Summon(1);
			Summon(3);
			// Companion 3 goes one level up. Companion 1 is evolved and its skill 0 raised to
			// level 2.
			Run("call " + Ain + "3 CheckAinNode.StartPush", "call " + Ain + "3 CheckAinNode.StopPush");
			Run("call " + Ain + "1/ThumNail DispCharaMenu.OpenCharaMenu", "call BigMenus/CharaMenu CharaMenu.PushEvo", "call BigMenus/CharaMenu CharaMenu.PushESkillUp 0", "wait 0.1");
			BigInteger atk1 = Hero(1).atk;
			string dps = Text("UICanvas/StageIcon/Dps");

			// After the restart the scene is rebuilt from the save alone. Slot count, order,
			// levels, evolution, skill levels, rates, the name's evolution suffix, the attack and
			// the dps text must all come back.
			Restart();
			StartMain();
			OpenPanel();
			Assert.Equal(2, Usually.Player.NowUnitWaku);
			Assert.True(Obj(Ain + "1").transform.GetSiblingIndex() < Obj(Ain + "3").transform.GetSiblingIndex());
			Assert.Equal(1, Hero(1).lv);
			Assert.Equal(1, Hero(1).evolv);
			Assert.Equal(2, Hero(1).eSkillList[0][2]);
			Assert.Equal(2, Hero(3).lv);
			Assert.Equal(15f, Usually.UpRateSkill.heroAtkUpRate[1]);
			Assert.Equal("見習い剣士ルーク<color=yellow> 進1</color>", Text(Ain + "1/Name"));
			Assert.Equal(atk1, Hero(1).atk);
			Assert.Equal(DigitManager.Instance.ConDigitText(atk1), Text(Ain + "1/Param2/Text"));
			Assert.Equal("2", Text(Ain + "3/Param1"));
			Assert.Equal(dps, Text("UICanvas/StageIcon/Dps"));
			NoExceptions();
		}

		[Fact]
		public void AUnitIsBoughtWithPremiumGoldOnTheServerAndJoins()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_STAGE", 3);
			PlayerPrefs.SetInt(NameDefines.CAN_SUMMON, 1);
			Run("wait 5");
			// Member() is read after a 5 s wait, and its server account gets 600 premium gold
			// before Main loads.
			string member = Member();
			Server.SetGold(member, 600);
			StartMain();
			OpenPanel();
			OpenSummonMenu();
			// The 1.1 s wait lets the menu show the server gold. Unit 73 costs 500 and is
			// affordable; unit 76 is not.
			Run("wait 1.1");
			Assert.Equal("500", Text("BigMenus/SummonMenu/Content/73/BuyBtn/Text"));
			Assert.True(Get<Button>("BigMenus/SummonMenu/Content/73/BuyBtn").interactable);
			Assert.False(Get<Button>("BigMenus/SummonMenu/Content/76/BuyBtn").interactable);

			// Too little gold: no confirmation
			Run("call BigMenus/SummonMenu/Content/76 CheckSummonNode.BuyUnit");
			Assert.Null(Obj("InfoCanvas/BuyConf"));

			// Confirming spends 500 both on the server and locally, leaving 100. Unit 73 is
			// summoned and recorded both as bought and as summoned.
			Run("call BigMenus/SummonMenu/Content/73 CheckSummonNode.BuyUnit");
			Assert.NotNull(Obj("InfoCanvas/BuyConf"));
			Run("call InfoCanvas/BuyConf BuyConfMenu.PushButton true", "wait 0.5");
			Assert.Null(Obj("InfoCanvas/BuyConf"));
			Assert.Equal(100, Server.GetGold(member));
			Assert.Equal(100, Usually.Game.gold);
			Assert.NotNull(Obj("Heros/73/73"));
			Assert.NotNull(Obj(Ain + "73"));
			Assert.Equal("[73]", PlayerPrefs.GetString("SAVE_BUY_UNITS"));
			Assert.Equal("[73]", PlayerPrefs.GetString("SAVE_SUMMON_UNITS"));
			NoExceptions();
		}
		[Fact]
		public void UpRateSkillSortsPassiveAndEvolutionSkillTypesIntoTheirRates()
		{
			// Rates are fed for companion 5 directly. Each field without a suffix holds the total,
			// while the P and E suffixes hold the passive and evolution shares.
			StartAt(1);
			UpRateSkill up = Usually.UpRateSkill;
			// passive: 1 self, 2 tap, 3 all companions, 4 critical rate, 5 critical damage, 6 silver
			for (int type = 1; type <= 6; type++)
			{
				// Passing type × 10 makes each type's share easy to recognise: 10 through 60.
				up.PSkillCon(5, type, type * 10);
			}
			Assert.Equal(10f, up.heroAtkUpRate[5]);
			Assert.Equal(20f, up.valAtkUpRateP);
			Assert.Equal(30f, up.allAtkUpRate);
			Assert.Equal(40, up.valCriUpRateP);
			Assert.Equal(50f, up.valCriDamUpRateP);
			Assert.Equal(60f, up.moneyUpRateP);

			// evolution: [name, text, type, default, step, max, target 1, target 2]
			System.Func<int, string[]> detail = type => new[] { "", "", type.ToString(), "0", "0", "10", "7", "8" };
			foreach (int type in new[] { 1, 2, 3, 4, 5, 6, 7, 11, 12, 14, 15, 16 })
			{
				// Each evolution type adds 2.5, and the totals then combine both shares:
				// valAtkUpRate is 20 + 2.5 = 22.5 and allAtkUpRate is 30 + 2.5 = 32.5. The integer
				// crit rate takes 2.5 as 2, giving 42. The targets 7 and 8 receive 5 and 2.5 from
				// the types that read them.
				up.ESkillCon(5, detail(type), 2.5f);
			}
			Assert.Equal(12.5f, up.heroAtkUpRate[5]);
			Assert.Equal(5f, up.heroAtkUpRate[7]);
			Assert.Equal(2.5f, up.heroAtkUpRate[8]);
			Assert.Equal(2.5f, up.typeAtkUpRate[7]);
			Assert.Equal(32.5f, up.allAtkUpRate);
			Assert.Equal(22.5f, up.valAtkUpRate);
			Assert.Equal(2.5f, up.valAtkUpRateE);
			Assert.Equal(42, up.valCriUpRate);
			Assert.Equal(2, up.valCriUpRateE);
			Assert.Equal(52.5f, up.valCriDamUpRate);
			Assert.Equal(2.5f, up.valCriDamUpRateE);
			Assert.Equal(62.5f, up.moneyUpRate);
			Assert.Equal(2.5f, up.moneyUpRateE);
			Assert.Equal(2.5f, up.typeCostDownRate[7]);
			Assert.Equal(2.5f, up.allCostDownRate);

			// a companion's attack rate: all + its own + its type; its cost rate: all + its type
			Assert.Equal(32.5f + 12.5f, up.GetMyAtkUpRate(5, 1));
			Assert.Equal(32.5f + 2.5f + 2.5f, up.GetMyAtkUpRate(8, 7));
			Assert.Equal(5f, up.GetMyCostDownRate(7));
			Assert.Equal(2.5f, up.GetMyCostDownRate(1));
			NoExceptions();
		}

		[Fact]
		public void EvolutionSkillsAddFriendLevelAndValkyrieBonusesAndCutCosts()
		{
			StartAt(10, "1" + new string('0', 24));
			Summon(1);
			Summon(3);
			Summon(4);

			// 4 at evolution 4: 全軍鼓舞 all +5, なかよしコンビ +20 while 7 is there, 一族の結束 type 2 cost -5, 大商人の知恵 all cost -3
			Character c4 = Hero(4);
			c4.evolv = 4;
			// Without companion 7 only the all-companion 5 counts. Summoning 7 adds the pair bonus
			// of 20.
			c4.InitParam();
			Assert.Equal(5f, c4.GetOwnAtkUpRate());
			Summon(7);
			Assert.Equal(25f, c4.GetOwnAtkUpRate());

			// 1 at level 20, evolution 3: passive self +10, 渾身の一撃 +10, 友情の誓い 3 +10, 成長の証 its level + 10%
			Character c1 = Hero(1);
			c1.lv = 20;
			c1.evolv = 3;
			c1.InitParam();
			Assert.Equal(5f + 10f + 10f + 20f + 2f, c1.GetOwnAtkUpRate());

			// 3 at evolution 4: 一族の誇り type 1 +5, 節約術 own cost -5, 勇者の導き 10% of the valkyrie's level (floored)
			Character c3 = Hero(3);
			c3.evolv = 4;
			c3.InitParam();
			// Valkyrie level 37 gives floor(3.7) = 3. Companion 3's total of 23 then shows in its
			// attack as × 123 / 100 after the 0.3 s wait.
			Usually.Unit.lv = 37;
			Assert.Equal(5f + 10f + 5f + 3f, c3.GetOwnAtkUpRate());
			Run("wait 0.3");
			Assert.Equal(Usually.Formula.GetUnitAtkBig(1, 23) * 123 / 100, c3.atk);

			// 3's level-up costs -5 (own) -3 (all): slot 2 costs 45 at level 1; the batch rows too
			Assert.Equal(Usually.Formula.GetUnitGoldBig(1, 45, 8f), c3.needMoney);
			// 45 less 8% is 41.4, which is stored as 41.
			Assert.Equal(41, (int)c3.needMoney);
			// ReloadNeedMoneys rebuilds the batch rows with the same 8% cut, capped at 4000, the
			// maximum level of evolution 4.
			c3.ReloadNeedMoneys();
			Assert.Equal(Usually.Formula.GetUnitGoldBigs(1, c3.needMoney, 45, 0, 4000, 8f)[1][0], c3.needMoneys[1][0]);
			// 4 (type 2): -5 (type) -3 (all)
			Assert.Equal(Usually.Formula.GetUnitGoldBig(1, 60, 8f), c4.needMoney);
			NoExceptions();
		}

		/// <summary>A seed whose first Random.Range(0, 100) is wanted.</summary>
		static int Seed(System.Func<float, bool> wanted)
		{
			// Seeds are tried from 1 upward, and the first whose first float roll passes is
			// returned. The loop has no upper bound, and it uses up the roll, so the caller must
			// seed again with the result.
			for (int seed = 1; ; seed++)
			{
				Random.InitState(seed);
				if (wanted(Random.Range(0f, 100f)))
				{
					return seed;
				}
			}
		}

		[Fact]
		public void SpecialBlowsStrikeByTheirChance()
		{
			StartAt(5, "0");
			Summon(1);
			Summon(7);
			Boss boss = Get<Boss>("UnitCanvas/Boss");
			// bossType 2 and a billion hp keep the foe alive and make it a boss for the one-blow
			// check.
			boss.bossType = 2;
			boss.maxHp = boss.nowHp = 1000000000;

			// 全力攻撃 at skill level 10: 140% of its attack, with a chance of level / 2 = 5%
			Character c1 = Hero(1);
			c1.eSkillList[4][2] = 10;
			c1.evolv = 5;
			c1.InitParam();
			BigInteger hp = boss.nowHp;
			// A seed whose roll is at or above 5 gives the plain hit, and one below 5 gives the
			// 140% blow. Each hit is checked right after StartCoroutine.
			Random.InitState(Seed(r => r >= 5f));
			c1.StartCoroutine("Do_SpBlow");
			Assert.Equal(hp - c1.atk, boss.nowHp);
			hp = boss.nowHp;
			Random.InitState(Seed(r => r < 5f));
			c1.StartCoroutine("Do_SpBlow");
			Assert.Equal(hp - c1.atk * 140 / 100, boss.nowHp);

			// 一撃必殺 at skill level 5: a 5% chance to fell a common enemy (bossType 1) at once, never a boss
			Character c7 = Hero(7);
			c7.eSkillList[4][2] = 5;
			c7.evolv = 5;
			c7.InitParam();
			// The same seed only hits a boss (type 2) for plain damage but fells a type 1 foe
			// outright.
			int hit = Seed(r => r < 5f);
			hp = boss.nowHp;
			Random.InitState(hit);
			c7.StartCoroutine("Do_SpBlow");
			Assert.Equal(hp - c7.atk, boss.nowHp);
			boss.bossType = 1;
			Random.InitState(hit);
			c7.StartCoroutine("Do_SpBlow");
			Assert.Equal(0, (int)boss.nowHp);
			NoExceptions();
		}

		[Fact]
		public void AinParamGivesSlotValuesEvolutionCapsAndShardCosts()
		{
			StartAt(1);
			AinParam ain = Usually.AinParam;
			// GetAinParam fills the base fields for a slot numbered 1 to 30. Slot 31 runs past the
			// table.
			ain.GetAinParam(1, 1);
			Assert.Equal(new[] { 1, 2 }, new[] { ain.baseAtk, ain.baseUpAtk });
			Assert.Equal(new[] { 100f, 10f, 10f }, new[] { ain.baseSummonMoney, ain.baseNeedMoney, ain.baseNeedMoneyUp });
			ain.GetAinParam(30, 1);
			Assert.Equal(new[] { 30, 31 }, new[] { ain.baseAtk, ain.baseUpAtk });
			Assert.Equal(new[] { 9500f, 410f, 40f }, new[] { ain.baseSummonMoney, ain.baseNeedMoney, ain.baseNeedMoneyUp });
			Assert.Throws<System.IndexOutOfRangeException>(() => ain.GetAinParam(31, 1));

			// For evolutions 0 to 5 these are the maximum level and the shards needed for the next
			// evolution. The shard cost is 0 at 5, where the cap is 5000, and evolution 6 is out
			// of range.
			for (int evo = 0; evo <= 5; evo++)
			{
				Assert.Equal(new[] { 500, 1000, 2000, 3000, 4000, 5000 }[evo], ain.GetMaxLv(evo));
				Assert.Equal(new[] { 1, 10, 100, 500, 1000, 0 }[evo], ain.GetNeedKakera(evo));
			}
			Assert.Throws<System.IndexOutOfRangeException>(() => ain.GetMaxLv(6));

			// slot n (from 0): mantissa × 10^exponent, the exponent 0 meaning none
			Assert.Equal(14, (int)ain.CalcBaseDps(0));
			Assert.Equal(553, (int)ain.CalcBaseDps(5));
			Assert.Equal(173 * 10, (int)ain.CalcBaseDps(6));
			Assert.Equal(573 * BigInteger.Pow(10, 279), ain.CalcBaseDps(29));
			Assert.Equal(30, (int)ain.CalcSummonMoney(0));
			Assert.Equal(110 * 10, (int)ain.CalcSummonMoney(5));
			NoExceptions();
		}

		[Fact]
		public void UnitCostRowsStopAtTheLevelCap()
		{
			StartAt(1);
			FormulaSum f = Usually.Formula;
			// Level 1 costs the base 30, and level 2 costs 32.
			Assert.Equal(30, (int)f.GetUnitGoldBig(1, 30, 0f));
			Assert.Equal(32, (int)f.GetUnitGoldBig(2, 30, 0f));

			// three levels below the cap +10 and +100 raise three levels for their sum
			BigInteger need = f.GetUnitGoldBig(497, 30, 0f);
			// Each row is {total cost, the need at the level reached, levels raised}. Row 0 is +1,
			// and rows 1 and 2 are the +10 and +100, which the cap cuts to 3.
			BigInteger[][] rows = f.GetUnitGoldBigs(497, need, 30, 0, 500, 0f);
			Assert.Equal(new[] { need, f.GetUnitGoldBig(498, 30, 0f), 1 }, rows[0]);
			BigInteger three = need + f.GetUnitGoldBig(498, 30, 0f) + f.GetUnitGoldBig(499, 30, 0f);
			Assert.Equal(new[] { three, f.GetUnitGoldBig(500, 30, 0f), 3 }, rows[1]);
			Assert.Equal(rows[1], rows[2]);

			// at the cap nothing is raised and nothing costs
			need = f.GetUnitGoldBig(500, 30, 0f);
			rows = f.GetUnitGoldBigs(500, need, 30, 0, 500, 0f);
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(new[] { BigInteger.Zero, need, BigInteger.Zero }, rows[i]);
			}

			// cost down: every level of the row, at most 90%
			need = f.GetUnitGoldBig(995, 45, 8f);
			// Row 2 from 995 with cap 1000 raises 5 levels, each priced with the 8% cut. A cut of
			// 95 is held to 90, so a cost of 1000 becomes 100.
			rows = f.GetUnitGoldBigs(995, need, 45, 0, 1000, 8f);
			BigInteger five = 0;
			for (int lv = 995; lv < 1000; lv++)
			{
				five += f.GetUnitGoldBig(lv, 45, 8f);
			}
			Assert.Equal(new[] { five, f.GetUnitGoldBig(1000, 45, 8f), 5 }, rows[2]);
			Assert.Equal(100, (int)f.GetUnitGoldBig(1, 1000, 95f));
			NoExceptions();
		}
	}
}
