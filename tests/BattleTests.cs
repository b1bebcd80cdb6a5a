// Scene "Main": the battle. Taps, kills and their rewards, waves, the stage boss and its timer, the
// treasure foe, the spirit boss, saving across a restart; then the rules they rest on.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	public class BattleTests
	{
		// Seeds of UnityEngine.Random for the tap that follows: the first roll is the hero's critical
		// (0..99 < 1), the treasure seed lets the kill roll the treasure foe (1..100 <= 2).
		const int SEED_NO_CRI = 1;
		const int SEED_CRI = 146;
		const int SEED_TREASURE = 59;

		/// <summary>A new install whose save holds this stage, wave and hero level; then the scene "Main".</summary>
		static void StartAt(int stage, int wave, int valLv)
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_STAGE", stage);
			PlayerPrefs.SetInt("SAVE_WAVE", wave);
			PlayerPrefs.SetInt("SAVE_VAL_LV", valLv);
			StartMain();
		}

		static Boss Foe { get { return Get<Boss>("UnitCanvas/Boss"); } }
		static Unit Hero { get { return Get<Unit>("UnitCanvas/valkiry"); } }
		static PlayerParam Param { get { return Get<PlayerParam>("PlayerParam"); } }
		static MissionStatus Mission { get { return Get<MissionStatus>("PlayerParam"); } }

		static void Tap(int seed = SEED_NO_CRI)
		{
			Random.InitState(seed);
			Run("tap Touch");
		}

		[Fact]
		public void TapHitsByTheHerosAttackShowsTheNumberAndDpsAndCountsTheMissions()
		{
			StartAt(1, 0, 3);
			BigInteger atk = Hero.atk;
			Assert.Equal(3, (int)atk);
			Assert.Equal("30", Text("Slider/BossHp"));

			Tap();
			Assert.Equal(30 - atk, Foe.nowHp);
			Assert.Equal("27", Text("Slider/BossHp"));
			Assert.Equal(90f, Get<Slider>("Slider").value);
			Assert.Equal("3", Text("UICanvas/Damage(Clone)"));
			Assert.Equal(1, Mission.tapNum);
			Assert.Equal(atk, Mission.reachMaxDamage);
			string dps = "0";
			for (int i = 0; i < 40 && dps == "0"; i++)
			{
				Player.Frame();
				dps = Text("UICanvas/StageIcon/Dps");
			}
			Assert.Equal("3", dps);

			Tap(SEED_CRI);
			Assert.Equal(Hero.CalCriDam(), 30 - atk - Foe.nowHp);
			Assert.Equal(15, (int)Hero.CalCriDam());
			Assert.Equal("15", Text("UICanvas/SkillDamage(Clone)"));
			Assert.Equal(1, Mission.reachCriNum);
			Assert.Equal(2, Mission.tapNum);
			NoExceptions();
		}

		[Fact]
		public void AKillPaysAfterTheCoinsCountsTheWaveAndAfterWaveFiveTheBossComesWithTheTimer()
		{
			StartAt(1, 3, 20);
			Assert.Equal("3", Text("UICanvas/Wave/Now"));
			Assert.Null(Obj("UICanvas/BossBtn"));

			Tap();
			Assert.Equal("4", Text("UICanvas/Wave/Now"));
			Assert.NotNull(Obj("UICanvas/DropCoin(Clone)"));
			Assert.Equal("3", Text("InfoCanvas/AnimateGetCoin(Clone)/Text"));
			Assert.Equal("0", Text("UICanvas/StageIcon/HaveMoney"));
			Run("wait 1.6");
			Assert.Equal("3", Text("UICanvas/StageIcon/HaveMoney"));
			Assert.Equal("3", PlayerPrefs.GetString("SAVE_MONEY"));
			Assert.Equal(1, Mission.reachKillNum);

			Tap();
			Assert.Null(Obj("UICanvas/Wave"));
			Run("wait 1");
			Assert.Equal("キングスライム", Text("Slider/BossName"));
			Assert.Equal("300", Text("Slider/BossHp"));
			Assert.NotNull(Obj("UICanvas/BossBtn"));
			Assert.Equal(30f, Get<Timer>("UICanvas/Timer").limit);
			Run("wait 2");
			Assert.Matches(@"^2\d\.\dsec$", Text("UICanvas/Timer"));
			Assert.True(Get<Slider>("UICanvas/TimeBar").value < 30f);
			Assert.Equal("6", Text("UICanvas/StageIcon/HaveMoney"));
			NoExceptions();
		}

		[Fact]
		public void TheStageBossKilledInTimeRaisesTheStageChangesTheBackgroundAndOpensASlot()
		{
			StartAt(50, 5, 300);
			Assert.Equal(10, Param.NowUnitWakuM);
			Assert.Equal("5", Get<RawImage>("BgCanvas/BgTexture").texture.name);
			Run("call UICanvas/BossBtn BossBtn.PushButton");
			Assert.Equal("ダークドラゴン", Text("Slider/BossName"));
			Assert.Equal(30f, Get<Timer>("UICanvas/Timer").limit);

			Tap();
			Assert.Equal(51, Param.nowStage);
			Assert.Equal(11, Param.NowUnitWakuM);
			Assert.Equal(61, Param.needStage);
			Assert.Null(Obj("UICanvas/BossBtn"));
			Run("wait 1.2");
			Assert.Equal("51", Text("UICanvas/StageIcon/Text"));
			Assert.Equal("はじまりの草原", Text("FadeCanvas/StageChange 1(Clone)/sample"));
			Assert.Equal("1", Get<RawImage>("BgCanvas/BgTexture").texture.name);
			Assert.Equal("0", Text("UICanvas/Wave/Now"));
			Assert.Null(Obj("UICanvas/TimeBar"));
			Run("wait 2");
			Assert.Null(Obj("FadeCanvas/StageChange 1(Clone)"));
			Assert.Equal(1, Mission.reachKillBossNum);
			NoExceptions();
		}

		[Fact]
		public void TheStageBossNotKilledInTimeSendsTheHeroBackAndTheButtonRematchesOrGivesUp()
		{
			StartAt(1, 5, 1);
			Assert.NotNull(Obj("UICanvas/BossBtn"));
			Assert.Null(Obj("UICanvas/Wave"));
			Run("call UICanvas/BossBtn BossBtn.PushButton", "wait 2");
			Assert.Equal("キングスライム", Text("Slider/BossName"));
			Assert.NotNull(Obj("UICanvas/TimeBar"));

			Get<Timer>("UICanvas/Timer").limit = 0.1f;
			Run("wait 0.5");
			Assert.NotEqual("キングスライム", Text("Slider/BossName"));
			Assert.Equal("30", Text("Slider/BossHp"));
			Assert.Null(Obj("UICanvas/TimeBar"));
			Assert.NotNull(Obj("UICanvas/BossBtn"));
			Assert.Equal("ステージボス", Text("InfoCanvas/InfoMenu/PageTitle/Text"));
			Assert.Equal(1, Param.nowStage);
			Assert.Equal(5, Param.nowWave);

			Run("call InfoCanvas/InfoMenu InfoMenu.CloseMe", "call UICanvas/BossBtn BossBtn.PushButton");
			Assert.Equal("キングスライム", Text("Slider/BossName"));
			Assert.Equal(30f, Get<Timer>("UICanvas/Timer").limit);
			Run("call UICanvas/BossBtn BossBtn.PushButton");
			Assert.NotEqual("キングスライム", Text("Slider/BossName"));
			Assert.Equal(0f, Get<Timer>("UICanvas/Timer").limit);
			Assert.Null(Obj("InfoCanvas/InfoMenu"));
			NoExceptions();
		}

		[Fact]
		public void TheTreasureFoePaysTheTreasureGold()
		{
			StartAt(1, 0, 20);
			Tap(SEED_TREASURE);
			Run("wait 1");
			Assert.Equal(4, Foe.bossType);
			Assert.Equal("宝箱ミミック", Text("Slider/BossName"));
			Assert.Equal("30", Text("Slider/BossHp"));

			Tap();
			Run("wait 1.6");
			Assert.Equal("63", Text("UICanvas/StageIcon/HaveMoney"));
			Assert.Equal("2", Text("UICanvas/Wave/Now"));
			Assert.Equal(1, Mission.reachKillMoneyBossNum);
			Assert.Equal(1, Mission.reachKillNum);
			NoExceptions();
		}

		[Fact]
		public void TheSpiritBossComesAtItsStageFightsOnItsOwnTimerAndDropsShards()
		{
			StartAt(BossDefines.Define.SP_BOSS_FIRST - 1, 5, 150);
			Assert.Null(Obj("UICanvas/SpBossBtn"));
			Run("call UICanvas/BossBtn BossBtn.PushButton");
			Tap();
			Run("wait 0.1");
			Assert.Equal(1, Param.spBossCnt);
			Assert.NotNull(Obj("UICanvas/SpBossBtn"));
			Assert.Equal("魂ボス", Text("InfoCanvas/InfoMenu/PageTitle/Text"));
			Run("wait 2");

			Run("call UICanvas/SpBossBtn SpBossBtn.PushSpBossBtn");
			Assert.Equal("魂の番人", Text("Slider/BossName"));
			Assert.InRange(Get<Timer>("UICanvas/Timer").limit, 29.8f, 30f);
			Run("wait 1");
			Assert.InRange(Get<Timer>("UICanvas/Timer").limit, 28.5f, 29.5f);

			Tap();
			Assert.Equal(4, (int)Param.spilit);
			Assert.NotNull(Obj("UICanvas/DropSoul(Clone)"));
			Assert.Equal(0, Param.spBossCnt);
			Assert.Equal(0f, Get<Timer>("UICanvas/Timer").limit);
			Run("wait 0.1");
			Assert.Null(Obj("UICanvas/SpBossBtn"));
			Assert.Equal(1, Mission.reachKillSplitNum);
			Assert.Equal("4", PlayerPrefs.GetString("SAVE_SPILIT"));
			NoExceptions();
		}

		[Fact]
		public void MoneyStageWaveShardsAndPiecesSurviveQuitAndTheFirstFrameShowsTheGold()
		{
			StartAt(3, 4, 100);
			Tap();
			Run("wait 1.6");
			Tap();
			Run("wait 1.6");
			Tap();
			Param.AddSpilit(7f);
			Param.AddGodPeace(2f);
			Run("wait 1.6");
			BigInteger money = Param.money;
			Assert.Equal(4, Param.nowStage);
			Assert.Equal(1, Param.nowWave);
			Assert.True(money > 0);

			Restart();
			Run("wait 5", "call LoadingCanvas/StartBtn StartBtn.TouchStart");
			while (Application.loadedLevelName != "Main")
			{
				Player.Frame();
			}
			Player.Frame();
			Assert.Equal(SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText(money), Text("UICanvas/StageIcon/HaveMoney"));
			Assert.Equal(money, Param.money);
			Assert.Equal(4, Param.nowStage);
			Assert.Equal(1, Param.nowWave);
			Assert.Equal(7, (int)Param.spilit);
			Assert.Equal(2, (int)Param.godPeace);
			Assert.Equal("4", Text("UICanvas/StageIcon/Text"));
			Assert.Equal("1", Text("UICanvas/Wave/Now"));
			NoExceptions();
		}

		[Fact]
		public void RotateTimelineTurnsTheBoneBeforeBetweenAndAfterItsKeyframes()
		{
			Spine.Skeleton skeleton = new Spine.Skeleton();
			skeleton.bones.Add(new Spine.Bone(new Spine.BoneData { rotation = 10f }));
			skeleton.bones.Add(new Spine.Bone(new Spine.BoneData()));
			Spine.RotateTimeline timeline = new Spine.RotateTimeline(3);
			timeline.BoneIndex = 1;
			timeline.SetFrame(0, 1f, 0f);
			timeline.SetFrame(1, 2f, 90f);
			timeline.SetFrame(2, 4f, -170f);
			Spine.Bone bone = skeleton.bones.Items[1];

			timeline.Apply(skeleton, 0f, 0.5f, null, 1f);
			Assert.Equal(0f, bone.rotation);
			timeline.Apply(skeleton, 0f, 1.5f, null, 1f);
			Assert.Equal(45f, bone.rotation, 3);
			// 90 to -170 goes the short way, through 180
			timeline.Apply(skeleton, 0f, 3f, null, 1f);
			Assert.Equal(140f, bone.rotation, 3);
			timeline.Apply(skeleton, 0f, 5f, null, 0.5f);
			Assert.Equal(165f, bone.rotation, 3);
			Assert.Equal(10f, skeleton.bones.Items[0].rotation);
		}
	}
}
