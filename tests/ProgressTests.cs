// Equipment (ScrollViewWeapon, CheckArtNode, Artifacts), rebirth (ReinMenu, FadeManager) and
// missions (MissionStatus, MissionMenu, CheckMisNode), through the layout and the real scripts.
using System.Linq;
using System.Numerics;
using GameDefines;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	/// <summary>
	/// The tests set saved PlayerPrefs values before StartMain, then check both the scene's texts
	/// and buttons and PlayerParam, Mission and Skills. Some then use Restart to check what is
	/// saved.
	/// </summary>
	public class ProgressTests
	{
		const string Weapon = "ScrollMenuMain/ScrollViewWeapon";
		const string ReinBtn = "ScrollMenuMain/ScrollViewVal/MenuValRein/ReinBtn";
		const string Rein = "BigMenus/ReinMenu";
		const string Missions = "ScrollMenuMain/MissionMenu/ScrollViewBig/Content";

		/// <summary>
		/// The half-second wait lets the panel build its rows before tests look them up.
		/// </summary>
		static void Open(string panel)
		{
			Run("call MenuCanvas/MenuBarPanel MenuBtn.OpneMenuWindow " + panel, "wait 0.5");
		}

		/// <summary>
		/// Returns the eight rebirth values in a fixed order: the pieces (Kakera) level, stage,
		/// ticket bonus and sum, then the shards (Spilit) level, companion level, ticket bonus and
		/// sum. The expected arrays in the tests follow this order.
		/// </summary>
		static string[] ReinTexts()
		{
			return new[] { "KakeraBg/Bg/ValLvVal", "KakeraBg/Bg/StageBossVal", "KakeraBg/Bg/LastBonusVal", "KakeraBg/Bg/SumVal",
				"SpilitBg/Bg/ValLvVal", "SpilitBg/Bg/UnitLvVal", "SpilitBg/Bg/LastBonusVal", "SpilitBg/Bg/SumVal" }
				.Select(p => Text(Rein + "/" + p)).ToArray();
		}

		[Fact]
		public void NewEquipmentSpendsThePiecesLearnsTheOneNotOwnedShowsItsRowAndAppliesIt()
		{
			NewGame();
			// 20 of the 21 owned, one piece short of the 21st
			PlayerPrefs.SetString("SAVE_ARTIFACTS", "{" + string.Join(",", Enumerable.Range(0, 20).Select(i => "\"" + i + "\":1")) + "}");
			// 12136 pieces is one less than the 12137 price shown on the button.
			PlayerPrefs.SetString("SAVE_GOD_PEACE", "12136");
			PlayerPrefs.SetInt(NameDefines.PUSH_SUMMON, 1);
			StartMain();
			Open("ScrollViewWeapon");
			Assert.Equal("12137", Text(Weapon + "/MenuNodeArtGet/Button1/NeedPeace"));
			Assert.False(Get<Button>(Weapon + "/MenuNodeArtGet/Button1").interactable);
			Assert.Null(Obj("InfoCanvas/InfoMenu"));
			// Calling the disabled button is refused: the pieces stay, and equipment 20 is not
			// learned.
			Run("call " + Weapon + "/MenuNodeArtGet/Button1 ScrollViewWeapon.GetNewArtifact", "wait 0.5");
			Assert.True(Printed("call refused"));
			Assert.Equal(new BigInteger(12136), Param.godPeace);
			Assert.False(Param.artifactLists.ContainsKey(20));

			// reaching the price enables the button and shows the equipment info, once
			PlayerParam player = Param;
			// Reaching the price enables the button on the next frame and opens the equipment info
			// once. The WEAPON_INFO key records that it was shown.
			player.godPeace = 12137;
			Run("wait 0.1");
			Assert.True(Get<Button>(Weapon + "/MenuNodeArtGet/Button1").interactable);
			Assert.Equal("装備獲得", Text("InfoCanvas/InfoMenu/PageTitle/Text"));
			Assert.True(PlayerPrefs.HasKey(NameDefines.WEAPON_INFO));

			int tapRate = player.upTapRate;
			// The purchase spends exactly the price, bringing pieces to zero, and adds equipment
			// 20 at level 1. Its effects are applied at once.
			Run("call " + Weapon + "/MenuNodeArtGet/Button1 ScrollViewWeapon.GetNewArtifact", "wait 0.5");
			Assert.Equal(BigInteger.Zero, player.godPeace);
			Assert.Equal(1, player.artifactLists[20]);
			Assert.Equal("光のオーブ", Text(Weapon + "/Artifact20/Name"));
			Assert.Equal("1", Text(Weapon + "/Artifact20/Param1"));
			Assert.Equal("なかま進化スキルの必殺技確率補正(<color=red>+5</color>%) タップダメージボーナス(<color=red>150</color>%)", Text(Weapon + "/Artifact20/SkillText/Text"));
			Assert.Equal("2", Text(Weapon + "/Artifact20/LvUpBtn/Text"));
			Assert.Equal(5, player.upSpRate);
			// Tap bonus 150 is added to whatever upTapRate was before the purchase.
			Assert.Equal(tapRate + 150, player.upTapRate);
			Assert.Equal(1, Mission.getArt);
			Assert.Contains("\"20\":1", PlayerPrefs.GetString("SAVE_ARTIFACTS"));
			// all owned: the get button hides
			Assert.Null(Obj(Weapon + "/MenuNodeArtGet"));
			NoExceptions();
		}

		[Fact]
		public void EquipmentLevelUpSpendsTheCostRaisesTheEffectStopsAtMaxAndIsAppliedAgainAtStart()
		{
			NewGame();
			// Equipment 0 is saved at level 3 and equipment 9 at level 9, with 1000 pieces to
			// spend.
			PlayerPrefs.SetString("SAVE_ARTIFACTS", "{\"0\":3,\"9\":9}");
			PlayerPrefs.SetString("SAVE_GOD_PEACE", "1000");
			StartMain();
			PlayerParam player = Param;
			// applied at start: recast of skill 0 -9%, companions' tap rate 90%, tap bonus 3*100 + 9*20
			Assert.Equal(546, Get<Skills>("UICanvas/SkillBtns").skillTime[0, 1]);
			Assert.Equal(90, player.ainArtRate);
			Assert.Equal(480, player.upTapRate);

			Open("ScrollViewWeapon");
			string row = Weapon + "/Artifact9";
			Assert.Equal("9", Text(row + "/Param1"));
			// The level-up costs 256, so 1000 − 256 leaves 744.
			Assert.Equal("256", Text(row + "/LvUpBtn/Text"));
			Run("call " + row + " CheckArtNode.LvUp", "wait 0.5");
			Assert.Equal(new BigInteger(744), player.godPeace);
			Assert.Equal(10, player.artifactLists[9]);
			Assert.Equal("10", Text(row + "/Param1"));
			Assert.Equal(100, player.ainArtRate);
			// the bonus of level 9 taken back, that of level 10 added
			Assert.Equal(500, player.upTapRate);
			Assert.Contains("(<color=red>+100</color>%)", Text(row + "/SkillText/Text"));
			// level 10 is the max
			Assert.False(Get<Button>(row + "/LvUpBtn").interactable);
			Assert.Equal("最大Lv", Text(row + "/LvUpBtn/Msg"));
			Assert.Equal("0", Text(row + "/LvUpBtn/Text"));
			// A level-up at the max is ignored: level and pieces are unchanged.
			Run("call " + row + " CheckArtNode.LvUp", "wait 0.5");
			Assert.Equal(10, player.artifactLists[9]);
			Assert.Equal(new BigInteger(744), player.godPeace);

			Restart();
			StartMain();
			player = Param;
			// After a restart the same two entries load, and their effects are applied again from
			// the saved levels.
			Assert.Equal(new[] { 0, 9 }, player.artifactLists.Keys.OrderBy(k => k));
			Assert.Equal(10, player.artifactLists[9]);
			Assert.Equal(100, player.ainArtRate);
			Assert.Equal(500, player.upTapRate);
			Assert.Equal(new BigInteger(744), player.godPeace);
			Open("ScrollViewWeapon");
			Assert.Equal("10", Text(row + "/Param1"));
			NoExceptions();
		}

		[Fact]
		public void RebirthGivesTheShardsAndPiecesShownResetsProgressAndLoadsMainAtStage1()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_VAL_LV", 1234);
			PlayerPrefs.SetInt("SAVE_STAGE", 300);
			PlayerPrefs.SetInt("SAVE_WAVE", 3);
			PlayerPrefs.SetString("SAVE_MONEY", "12345");
			PlayerPrefs.SetString("SAVE_SUMMON_UNITS", "[1,2]");
			PlayerPrefs.SetString("SAVE_VAL_SKILL_LV", "[5,4,3,2,1]");
			// equipment: shards +15%, pieces +10%; a pieces ticket
			PlayerPrefs.SetString("SAVE_ARTIFACTS", "{\"16\":3,\"17\":2}");
			PlayerPrefs.SetInt("SAVE_PAYMENT_ITEM_" + NameDefines.PITEM_KAKERA_TES, 1);
			StartMain();
			// The two companions at 800 each make 1600 companion levels, which feed the shard
			// part.
			Get<Character>("Heros/1").lv = 800;
			Get<Character>("Heros/2").lv = 800;
			Open("ScrollViewVal");
			Assert.Equal("転生", Text(ReinBtn + "/Text"));
			Run("call " + ReinBtn + " CharacterBtn.OpenReinMenu", "wait 0.1");
			Assert.Equal("転生(1回目)", Text(Rein + "/PageTitle/Text"));
			// pieces: lv/100 = 12, stage²/1000 = 90, +10% = 112, ticket ×1.5 = 168;
			// shards: 12, (1600/750)² = 4, +15% = 18, no ticket
			Assert.Equal(new[] { "12", "90", "56", "168", "12", "4", "0", "18" }, ReinTexts());
			// while it is open: companions at 2250 levels, shards (3)² = 9 → 24; two stages more, pieces 91 → 113 → 169
			Get<Character>("Heros/1").lv = 1450;
			Run("wait 0.1");
			Assert.Equal("24", Text(Rein + "/SpilitBg/Bg/SumVal"));
			// Stage 302 gives 91204 / 1000 = 91, then 12 + 91 = 103, then +10% = 113 truncated,
			// then ×1.5 = 169 truncated.
			Param.AddStage();
			Param.AddStage();
			Run("wait 0.1");
			Assert.Equal(new[] { "12", "91", "56", "169", "12", "9", "0", "24" }, ReinTexts());

			GameObject before = Obj("PlayerParam");
			// Confirming consumes the pieces ticket at once, before the fade. The effect and fade
			// objects appear.
			Run("call " + Rein + " ReinMenu.PushButton 1");
			Assert.NotNull(Obj("EffectFrontCanvas/Rebirth"));
			Assert.NotNull(Obj("FadeCanvas/FadeObject"));
			Assert.Equal(0, PlayerPrefs.GetInt("SAVE_PAYMENT_ITEM_" + NameDefines.PITEM_KAKERA_TES));
			Run("wait 3");
			// After three seconds Main is loaded anew with a fresh PlayerParam. The player
			// receives exactly the sums shown, 169 and 24.
			Assert.NotSame(before, Obj("PlayerParam"));
			Assert.Null(Obj("FadeCanvas/FadeObject"));
			PlayerParam player = Param;
			Assert.Equal(new BigInteger(169), player.godPeace);
			Assert.Equal(new BigInteger(24), player.spilit);
			Assert.Equal(BigInteger.Zero, player.money);
			Assert.Equal(1, player.nowStage);
			Assert.Equal(0, player.nowWave);
			Assert.Equal("1", Text("UICanvas/StageIcon/Text"));
			Assert.Equal(1, Hero.lv);
			Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Get<Skills>("UICanvas/SkillBtns").nowLv);
			Assert.Empty(player.summonUnits);
			Assert.Equal(0, Obj("Heros").transform.childCount);
			Assert.Equal(1, Mission.reinNum);
			Assert.Equal(169, Mission.getGodPeace);
			Assert.Equal(24, Mission.getSpilit);
			NoExceptions();
		}

		[Fact]
		public void MissionsCountLightTheBadgeListTheirNodesAndPayPremiumGoldThroughTheServer()
		{
			NewGame();
			// Starting at 99 taps, one tap reaches 100, clears the first tap tier and lights the
			// badge.
			PlayerPrefs.SetString("SAVE_MISSION", "{\"tapNum\":99}");
			StartMain();
			Assert.Null(Obj("MisMenuBtn/Info"));
			Run("tap Touch");
			MissionStatus mission = Mission;
			Assert.Equal(100, mission.tapNum);
			Assert.True(mission.reachMaxDamage > 0);
			Assert.NotNull(Obj("MisMenuBtn/Info"));

			Open("MissionMenu");
			Assert.Equal(18, Obj(Missions).transform.childCount);
			// Mission nodes are named by their MissionDefine id.
			string node = Missions + "/" + MissionDefine.MissionTap;
			Assert.Equal("<color=yellow>100</color>回タップを達成しよう", Text(node + "/TextF/Name"));
			Assert.Equal("100", Text(node + "/TextF/Now"));
			Assert.Equal("100", Text(node + "/TextF/Next"));
			Assert.Equal("10", Text(node + "/GetBtn/Text"));
			Assert.True(Get<Button>(node + "/GetBtn").interactable);
			Assert.False(Get<Button>(Missions + "/" + MissionDefine.MissionStage + "/GetBtn").interactable);

			string member = PlayerPrefs.GetString(HttpManager.MEMBER_ID_KEY);
			int gold = Server.GetGold(member);
			// Claiming pays the 10 gold through the server, and the client gold follows. The tier
			// moves to 1, the first star turns on, and the next target becomes 1000 for 20 gold.
			Run("call " + node + " CheckMisNode.GetBonus", "wait 0.5");
			Assert.Equal(gold + 10, Server.GetGold(member));
			Assert.Equal(gold + 10, Get<GameParam>("PlayerParam").gold);
			Assert.Equal(1, mission.missionReach[MissionDefine.MissionTap]);
			Assert.Equal("on", Get<Image>(node + "/star/1").sprite.name);
			Assert.NotEqual("on", Get<Image>(node + "/star/2").sprite?.name);
			Assert.Contains(">1000<", Text(node + "/TextF/Name"));
			Assert.Equal("20", Text(node + "/GetBtn/Text"));
			Assert.False(Get<Button>(node + "/GetBtn").interactable);
			// With nothing left to claim, the badge goes off and MIS_INFO_KEY is deleted.
			Assert.Null(Obj("MisMenuBtn/Info"));
			Assert.False(PlayerPrefs.HasKey("MIS_INFO_KEY"));
			// not cleared: nothing more
			Run("call " + node + " CheckMisNode.GetBonus", "wait 0.5");
			Assert.Equal(gold + 10, Server.GetGold(member));

			Restart();
			StartMain();
			// The tap count and the claimed tier are saved, so both survive a restart.
			Assert.Equal(100, Mission.tapNum);
			Assert.Equal(1, Mission.missionReach[MissionDefine.MissionTap]);
			NoExceptions();
		}

		[Fact]
		public void ArtifactCostsGrowWithTheSquareUpToLevel10ThenBy5PercentAndRatesGrowByTheirStep()
		{
			NewGame();
			StartMain();
			Artifacts art = Get<Artifacts>("PlayerParam");
			// scale (column 6) × (lv-1)², at least 1 × scale
			Assert.Equal(1, art.CalcNeedGodPeace(1, 0));
			Assert.Equal(3, art.CalcNeedGodPeace(2, 10));
			Assert.Equal(27, art.CalcNeedGodPeace(4, 10));
			Assert.Equal(81, art.CalcNeedGodPeace(10, 0));
			// past the bend: scale × 81 × 1.05^(lv-10)
			Assert.Equal(85, art.CalcNeedGodPeace(11, 0));
			Assert.Equal(89, art.CalcNeedGodPeace(12, 0));
			Assert.Equal(255, art.CalcNeedGodPeace(11, 10));
			// rate: base (column 3) + (lv-1) × step (column 4); tap bonus: column 8 × lv
			Assert.Equal(10, art.CalcArtRate(1, 1));
			Assert.Equal(100, art.CalcArtRate(1, 10));
			Assert.Equal(110, art.CalcArtRate(1, 11));
			Assert.Equal(75, art.CalcArtRate(0, 36));
			Assert.Equal(300, art.CalcValAtkBonus(1, 10));
			Assert.Equal(330, art.CalcValAtkBonus(1, 11));
		}

		[Fact]
		public void RebirthNeedsLevel500AndItsSumsTakeTheRatesThenTheTicketsAndCloseChangesNothing()
		{
			NewGame();
			// Level 499 is one short of the 500 needed, so opening the menu is refused.
			PlayerPrefs.SetInt("SAVE_VAL_LV", 499);
			PlayerPrefs.SetInt("SAVE_STAGE", 99);
			StartMain();
			Open("ScrollViewVal");
			Run("call " + ReinBtn + " CharacterBtn.OpenReinMenu");
			Assert.True(Printed("call refused: " + ReinBtn));
			Assert.Null(Obj(Rein));

			Hero.lv = 1299;
			// 1299 / 100 = 12 for both sums. Stage 99 gives 9801 / 1000 = 9 pieces, and shards get
			// nothing from companions.
			Run("wait 0.1", "call " + ReinBtn + " CharacterBtn.OpenReinMenu", "wait 0.1");
			// pieces 12 + 9801/1000 = 21; shards 12 + 0
			Assert.Equal(new[] { "12", "9", "0", "21", "12", "0", "0", "12" }, ReinTexts());
			// Button 0 closes the menu and changes nothing: level, stage and pieces stay.
			Run("call " + Rein + " ReinMenu.PushButton 0");
			Assert.Null(Obj(Rein));
			Assert.Equal(1299, Hero.lv);
			Assert.Equal(99, Param.nowStage);
			Assert.Equal(BigInteger.Zero, Param.godPeace);

			// rates truncate: 21 + 10% = 23, 12 + 15% = 13
			ReinMenu rein = Obj("BigMenus").transform.Find("ReinMenu").GetComponent<ReinMenu>();
			rein.peaceUpRate = 10;
			rein.spiritUpRate = 15;
			Run("call " + ReinBtn + " CharacterBtn.OpenReinMenu", "wait 0.1");
			Assert.Equal(new[] { "12", "9", "0", "23", "12", "0", "0", "13" }, ReinTexts());
			Run("call " + Rein + " ReinMenu.PushButton 0");

			// both tickets: ×1.5 truncated, the difference shown as the bonus
			PlayerPrefs.SetInt("SAVE_PAYMENT_ITEM_" + NameDefines.PITEM_KAKERA_TES, 1);
			PlayerPrefs.SetInt("SAVE_PAYMENT_ITEM_" + NameDefines.PITEM_SPILIT_TES, 1);
			Run("call " + ReinBtn + " CharacterBtn.OpenReinMenu", "wait 0.1");
			// 23 × 1.5 = 34.5 truncated to 34, shown with bonus 11. 13 × 1.5 = 19.5 truncated to
			// 19, shown with bonus 6.
			Assert.Equal(new[] { "12", "9", "11", "34", "12", "0", "6", "19" }, ReinTexts());
			NoExceptions();
		}

		[Fact]
		public void MissionCountersCapKeepTheMaximumOrAddAndBigIntegerMissionsClearAtTheirPowerOf10()
		{
			NewGame();
			StartMain();
			MissionStatus m = Mission;
			// capped: one overshoot, then no more; at the cap it stays
			m.tapNum = 9999999;
			// 9999999 is still under the cap, so the whole +5 is added. At 10000004 further
			// additions are ignored.
			m.UpdateParam(MissionDefine.MissionTap, 5);
			Assert.Equal(10000004, m.tapNum);
			m.UpdateParam(MissionDefine.MissionTap, 5);
			Assert.Equal(10000004, m.tapNum);
			m.getGodPeace = 1000000;
			// getGodPeace already at 1000000 stays there.
			m.UpdateParam(MissionDefine.MissionGodPeace, 7);
			Assert.Equal(1000000, m.getGodPeace);
			// uncapped sums
			m.reinNum = 500;
			m.UpdateParam(MissionDefine.MissionRein, 1);
			Assert.Equal(501, m.reinNum);
			m.getBonus = 100000;
			m.UpdateParam(MissionDefine.MissionBonus, 1);
			Assert.Equal(100001, m.getBonus);
			// the highest stage is kept
			m.UpdateParam(MissionDefine.MissionStage, 150);
			// The stage counter keeps the highest value, so 120 after 150 leaves 150. Raising it
			// lights the mission badge.
			m.UpdateParam(MissionDefine.MissionStage, 120);
			Assert.Equal(150, m.reachStage);
			Assert.NotNull(Obj("MisMenuBtn/Info"));

			// money: tier 0 is 10^3, tier 4 is 10^90
			m.getMoney = 999;
			Assert.False(m.ClearCheck(MissionDefine.MissionMoney));
			// 999 + 1 = 1000, which meets tier 0's 10^3.
			m.UpdateParamForBigInteger(MissionDefine.MissionMoney, 1);
			Assert.True(m.ClearCheck(MissionDefine.MissionMoney));
			m.missionReach[MissionDefine.MissionMoney] = 4;
			// At tier 4 the target is 10^90, so one less does not clear and adding 1 does.
			m.getMoney = BigInteger.Pow(10, 90) - 1;
			Assert.False(m.ClearCheck(MissionDefine.MissionMoney));
			m.UpdateParamForBigInteger(MissionDefine.MissionMoney, 1);
			Assert.True(m.ClearCheck(MissionDefine.MissionMoney));
			// damage keeps the highest hit; tier 1 is 10^8
			m.missionReach[MissionDefine.MissionDamage] = 1;
			m.UpdateParamForBigInteger(MissionDefine.MissionDamage, BigInteger.Pow(10, 8));
			// A smaller hit after 10^8 leaves the maximum at 10^8, which clears tier 1.
			m.UpdateParamForBigInteger(MissionDefine.MissionDamage, 5);
			Assert.Equal(BigInteger.Pow(10, 8), m.reachMaxDamage);
			Assert.True(m.ClearCheck(MissionDefine.MissionDamage));
			// all five claimed: no more counting, and the last target (10^90) stands
			m.missionReach[MissionDefine.MissionDamage] = 5;
			// With all five tiers claimed, even a 10^95 hit is not recorded, and ClearCheck stays
			// false.
			m.UpdateParamForBigInteger(MissionDefine.MissionDamage, BigInteger.Pow(10, 95));
			Assert.Equal(BigInteger.Pow(10, 8), m.reachMaxDamage);
			Assert.False(m.ClearCheck(MissionDefine.MissionDamage));
			NoExceptions();
		}
	}
}
