// Companions (なかま): summon, buy, level-up, evolution, details, persistence, and the rules beneath them.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	public class CompanionTests
	{
		const string Ain = "ScrollMenuMain/ScrollViewAin/Content/";

		/// <summary>A new install at the stage given, with silver and shards planted, in "Main" with the companion panel open.</summary>
		static void StartAt(int stage, string money = "0", string spilit = "0")
		{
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
			Run("call MenuCanvas/MenuBarPanel MenuBtn.OpneMenuWindow ScrollViewAin", "wait 0.2");
		}

		static void OpenSummonMenu()
		{
			Run("call " + Ain + "MenuAinSummon/SummonBtn CharacterBtn.OpenSummonMenu", "wait 0.1");
		}

		static void Summon(int id)
		{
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
			Assert.Null(Obj("MenuBarPanel/HeroMenuBtn"));

			Usually.Player.AddStage();
			Assert.NotNull(Obj("MenuBarPanel/HeroMenuBtn/Info"));
			OpenPanel();
			Assert.Equal("1体目の<color=red>なかま</color>を召喚できます", Text(Ain + "MenuAinSummon/SummonBtn/AtText"));

			OpenSummonMenu();
			Assert.Equal("見習い剣士ルーク", Text("BigMenus/SummonMenu/Content/1/ParamTexts/UnitName"));
			Assert.Equal("14", Text("BigMenus/SummonMenu/Content/1/ParamTexts/UnitText/Text"));
			Assert.NotNull(Obj("BigMenus/SummonMenu/Content/79/BuyBtn"));
			Assert.Null(Obj("BigMenus/SummonMenu/Content/1/BuyBtn"));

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
			StartAt(3, "1" + new string('0', 24));
			Summon(2);
			PlayerParam player = Usually.Player;
			BigInteger money = player.money;
			Assert.Equal("30", Text(Ain + "2/Button1/Text"));

			Run("call " + Ain + "2 CheckAinNode.StartPush", "call " + Ain + "2 CheckAinNode.StopPush");
			Assert.Equal(2, Hero(2).lv);
			Assert.Equal(money - 30, player.money);
			Assert.Equal("2", Text(Ain + "2/Param1"));

			// Holding opens +10 and +100; the passive skill of level 10 (tap damage +5%) is learned
			Run("call " + Ain + "2 CheckAinNode.StartPush", "wait 1.2");
			Assert.Equal("+10", Text(Ain + "2/Button2/Msg"));
			Run("call " + Ain + "2/Button2 CharacterBtn.LvUp 10");
			Assert.Equal(12, Hero(2).lv);
			Assert.Equal(5f, Usually.UpRateSkill.valAtkUpRate);
			Assert.Equal(5f, Usually.UpRateSkill.valAtkUpRateP);
			Assert.Contains("ダメージUP【タップ】を習得", Texts("InfoCanvas"));
			Run("call " + Ain + "2/Button3 CharacterBtn.LvUp 100");
			Assert.Equal(112, Hero(2).lv);
			// level 50: all companions +5%, level 100: tap +10%
			Assert.Equal(5f, Usually.UpRateSkill.allAtkUpRate);
			Assert.Equal(15f, Usually.UpRateSkill.valAtkUpRate);

			// The cap of evolution 0 is level 500
			Hero(2).lv = 495;
			Hero(2).InitParam();
			Run("call " + Ain + "2 CheckAinNode.StartPush", "wait 1.2", "call " + Ain + "2/Button3 CharacterBtn.LvUp 100", "wait 0.4");
			Assert.Equal(500, Hero(2).lv);
			Assert.False(Get<Button>(Ain + "2/Button1").interactable);
			Assert.Equal("最大Lv", Text(Ain + "2/Button2/Msg"));
			money = player.money;
			Run("call " + Ain + "2 CheckAinNode.LvUp 1");
			Assert.Equal(500, Hero(2).lv);
			Assert.Equal(money, player.money);
			Assert.Contains("\"lv\":500", PlayerPrefs.GetString("SAVE_AIN_2"));
			NoExceptions();
		}

		[Fact]
		public void EvolvingSpendsShardsUnlocksEvolutionSkillsAndCountsMissions()
		{
			StartAt(3, "0", "1000");
			Summon(1);
			const string Menu = "BigMenus/CharaMenu/";
			Run("call " + Ain + "1/ThumNail DispCharaMenu.OpenCharaMenu");
			Assert.Equal("1", Text(Menu + "EvoBtn/Text"));
			Assert.Equal("進化Lv <color=red>1</color>", Text(Menu + "EvoSkillBg/SkillList/0/Learn/Lv"));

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
			Assert.Equal(1, SaveManager.Instance.LoadUnitData("1"));

			// The evolution skill levels up with shards: 5 for level 2
			Assert.Equal("5", Text(Menu + "EvoSkillBg/SkillList/0/Button/Text"));
			Run("call " + Menu + " CharaMenu.PushESkillUp 0", "wait 0.1");
			Assert.Equal(2, Hero(1).eSkillList[0][2]);
			Assert.Equal(994, (int)Usually.Player.spilit);
			Assert.Equal(15f, Usually.UpRateSkill.heroAtkUpRate[1]);
			Assert.Equal("自身のダメージを<color=red><size=18>15</size></color>%UP", Text(Menu + "EvoSkillBg/SkillList/0/SkillText/Text"));

			// up to its max level (10)
			Hero(1).eSkillList[0][2] = 9;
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
			Run("call BigMenus/SummonMenu/Content/4/ThumNail DispCharaMenu.OpenCharaMenuPre");
			Assert.Equal("小悪魔リリス", Text(Pre + "PageTitle/Text"));
			Assert.Equal("23", Text(Pre + "TargetChara/Content/DpsBg/TextField/Dps"));
			Assert.Equal("<size=20>0</size>", Text(Pre + "TargetChara/Content/EvoLvBg/TextField/EvoLv"));
			Assert.Equal("獲得銀貨を<color=red><size=18>5</size></color>%UP", Text(Pre + "SkillBg/SkillList/0/SkillText/Text"));
			Assert.Equal("Lv <color=red>10</color>", Text(Pre + "SkillBg/SkillList/0/Learn/Lv"));
			Assert.Equal("進化Lv <color=red>2</color>", Text(Pre + "EvoSkillBg/SkillList/1/Learn/Lv"));
			Assert.Equal("で習得", Text(Pre + "EvoSkillBg/SkillList/1/Learn/Text"));
			Assert.Equal("がいるとダメージを<color=red><size=18>20</size></color>%UP", Text(Pre + "EvoSkillBg/SkillList/1/SkillTextPic1/Text"));
			Run("call " + Pre + " CharaMenuPre.OpenSkillTarget1 2");
			Assert.Null(Obj(Pre + "TargetCharaMenu"));
			Run("call " + Pre + " CharaMenuPre.OpenSkillTarget1 1");
			Assert.Equal("炎の魔獣イフリート", Text(Pre + "TargetCharaMenu/TargetName"));
			NoExceptions();
		}

		[Fact]
		public void CompanionsTheirLevelsEvolutionsAndSkillLevelsSurviveARestart()
		{
			StartAt(5, "1" + new string('0', 12), "100");
			Summon(1);
			Summon(3);
			Run("call " + Ain + "3 CheckAinNode.StartPush", "call " + Ain + "3 CheckAinNode.StopPush");
			Run("call " + Ain + "1/ThumNail DispCharaMenu.OpenCharaMenu", "call BigMenus/CharaMenu CharaMenu.PushEvo", "call BigMenus/CharaMenu CharaMenu.PushESkillUp 0", "wait 0.1");
			BigInteger atk1 = Hero(1).atk;
			string dps = Text("UICanvas/StageIcon/Dps");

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
			string member = PlayerPrefs.GetString("MEMBER_ID");
			Server.SetGold(member, 600);
			StartMain();
			OpenPanel();
			OpenSummonMenu();
			Run("wait 1.1");
			Assert.Equal("500", Text("BigMenus/SummonMenu/Content/73/BuyBtn/Text"));
			Assert.True(Get<Button>("BigMenus/SummonMenu/Content/73/BuyBtn").interactable);
			Assert.False(Get<Button>("BigMenus/SummonMenu/Content/76/BuyBtn").interactable);

			// Too little gold: no confirmation
			Run("call BigMenus/SummonMenu/Content/76 CheckSummonNode.BuyUnit");
			Assert.Null(Obj("InfoCanvas/BuyConf"));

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
	}
}
