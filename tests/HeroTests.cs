// Issue 4: hero level-ups, the five tap skills, artifacts on skill times, the rebirth button text.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	public class HeroTests
	{
		const string Val = "ScrollMenuMain/ScrollViewVal";
		const string Node = Val + "/Content/MenuNodeVal";

		static Unit Hero { get { return Get<Unit>("UnitCanvas/valkiry"); } }
		static PlayerParam Player { get { return Get<PlayerParam>("PlayerParam"); } }
		static FormulaSum Formula { get { return Get<FormulaSum>("PlayerParam"); } }

		static void OpenHeroPanel()
		{
			Run("call MenuCanvas/MenuBarPanel MenuBtn.OpneMenuWindow ScrollViewVal", "wait 0.5");
		}

		static bool Interactable(string path)
		{
			return Get<Button>(path).interactable;
		}

		[Fact]
		public void TapLevelsOncePaysShowsAttackAndCostAndTheLevelIsKept()
		{
			NewGame();
			PlayerPrefs.SetString("SAVE_MONEY", "7");
			StartMain();
			OpenHeroPanel();
			Assert.Equal("1", Text(Node + "/Param1"));
			Assert.Equal("5", Text(Node + "/Button1/Text"));

			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush");
			Assert.Equal(2, Hero.lv);
			Assert.Equal(new BigInteger(2), Player.money);
			Assert.Equal("2", Text(Node + "/Param1"));
			Assert.Equal(DigitManager.Instance.ConDigitText(Hero.atk), Text(Node + "/Dps/Text"));
			Assert.Equal("2", Text(Node + "/Dps/Text"));
			Assert.Equal("5", Text(Node + "/Button1/Text"));

			// 2 coins left: the button is off and a press does nothing
			Assert.False(Interactable(Node + "/Button1"));
			Run("call " + Node + " CheckValNode.StartPush", "call " + Node + " CheckValNode.StopPush", "wait 0.5");
			Assert.Equal(2, Hero.lv);
			Assert.Equal(new BigInteger(2), Player.money);

			Restart();
			StartMain();
			Assert.Equal(2, Hero.lv);
			Assert.Equal(new BigInteger(2), Player.money);
			NoExceptions();
		}

		[Fact]
		public void HoldOrDoubleTapOpensPlus10And100WhichStopAtTheCap()
		{
			int cap = GameDefines.Define.VALMAXLV;
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", cap - 7);
			PlayerPrefs.SetString("SAVE_MONEY", BigInteger.Pow(10, 200).ToString());
			StartMain();
			OpenHeroPanel();
			Assert.Null(Obj(Node + "/Button2"));

			// held for more than a second: the batch buttons, each row as many levels as the cap leaves
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "wait 1.2", "call " + Node + "/Button1 CheckValNode.StopPush");
			Assert.Equal(cap - 7, Hero.lv);
			Assert.Equal("+7", Text(Node + "/Button2/Msg"));
			Assert.Equal("+7", Text(Node + "/Button3/Msg"));
			Run("wait 3");
			Assert.Null(Obj(Node + "/Button2"));

			// a double tap: two single levels, and the batch buttons
			Run("call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush",
				"call " + Node + "/Button1 CheckValNode.StartPush", "call " + Node + "/Button1 CheckValNode.StopPush");
			Assert.Equal(cap - 5, Hero.lv);
			Assert.NotNull(Obj(Node + "/Button3"));
			Assert.Equal("+5", Text(Node + "/Button2/Msg"));

			BigInteger cost = 0;
			for (int lv = cap - 5; lv < cap; lv++)
			{
				cost += Formula.GetValGoldBig(lv);
			}
			BigInteger before = Player.money;
			Run("call " + Node + "/Button2 CheckValNode.LvUp 10");
			Assert.Equal(cap, Hero.lv);
			Assert.Equal(before - cost, Player.money);
			Assert.Equal("最大Lv", Text(Node + "/Button1/Msg"));
			Assert.False(Interactable(Node + "/Button1"));
			Assert.False(Interactable(Node + "/Button2"));
			Assert.False(Interactable(Node + "/Button3"));
			NoExceptions();
		}
	}
}
