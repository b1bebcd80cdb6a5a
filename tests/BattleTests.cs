// Scene "Main": the battle. Taps, kills and their rewards, waves, the stage boss and its timer, the
// treasure foe, the spirit boss, saving across a restart; then the rules they rest on.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	/// <summary>
	/// Each fact builds its own save with StartAt or NewGame and drives the scene through Harness
	/// commands such as "tap", "wait" and "call". Most facts end with NoExceptions.
	/// </summary>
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
			// The three keys are written after NewGame and before StartMain, so the scene loads
			// with this stage, wave and hero level.
			NewGame();
			PlayerPrefs.SetInt("SAVE_STAGE", stage);
			PlayerPrefs.SetInt("SAVE_WAVE", wave);
			PlayerPrefs.SetInt("SAVE_VAL_LV", valLv);
			StartMain();
		}

		/// <summary>
		/// The foe is looked up again on each use. The same Boss object carries one foe after
		/// another, as the facts that keep one reference across kills show.
		/// </summary>
		static Boss Foe { get { return Get<Boss>("UnitCanvas/Boss"); } }

		static void Tap(int seed = SEED_NO_CRI)
		{
			// Seeding just before the tap fixes the critical roll and, when the tap kills, the
			// treasure roll.
			Random.InitState(seed);
			Run("tap Touch");
		}

		[Fact]
		public void TapHitsByTheHerosAttackShowsTheNumberAndDpsAndCountsTheMissions()
		{
			// Stage 1, wave 0 and hero level 3 give an attack of 3 against a foe of 30 hp.
			StartAt(1, 0, 3);
			BigInteger atk = Hero.atk;
			Assert.Equal(3, (int)atk);
			Assert.Equal("30", Text("Slider/BossHp"));

			Tap();
			// 30 − 3 leaves 27. The slider holds a percentage: 27 / 30 = 90.
			Assert.Equal(30 - atk, Foe.nowHp);
			Assert.Equal("27", Text("Slider/BossHp"));
			Assert.Equal(90f, Get<Slider>("Slider").value);
			Assert.Equal("3", Text("UICanvas/Damage(Clone)"));
			Assert.Equal(1, Mission.tapNum);
			Assert.Equal(atk, Mission.reachMaxDamage);
			// The dps readout changes only on a later frame, so the loop steps up to 40 frames
			// until it leaves "0". It then shows the 3 dealt.
			string dps = "0";
			for (int i = 0; i < 40 && dps == "0"; i++)
			{
				Player.Frame();
				dps = Text("UICanvas/StageIcon/Dps");
			}
			Assert.Equal("3", dps);

			// A critical deals CalCriDam, which is 15 at this attack of 3. It shows in the
			// skill-damage popup instead of the plain one, and it counts in reachCriNum as well as
			// tapNum.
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
			// At hero level 20 one tap kills each wave foe, so two taps take the wave from 3 to 4
			// and then to 5.
			StartAt(1, 3, 20);
			Assert.Equal("3", Text("UICanvas/Wave/Now"));
			Assert.Null(Obj("UICanvas/BossBtn"));

			Tap();
			Assert.Equal("4", Text("UICanvas/Wave/Now"));
			// The kill drops a coin and animates +3, but HaveMoney stays at 0 until the coin
			// lands. After 1.6 s the 3 is shown and is also saved as the string SAVE_MONEY.
			Assert.NotNull(Obj("UICanvas/DropCoin(Clone)"));
			Assert.Equal("3", Text("InfoCanvas/AnimateGetCoin(Clone)/Text"));
			Assert.Equal("0", Text("UICanvas/StageIcon/HaveMoney"));
			Run("wait 1.6");
			Assert.Equal("3", Text("UICanvas/StageIcon/HaveMoney"));
			Assert.Equal("3", PlayerPrefs.GetString("SAVE_MONEY"));
			Assert.Equal(1, Mission.reachKillNum);

			// The fifth kill hides the wave counter. About a second later the stage boss arrives
			// with ten times the wave foe's 30 hp and a 30 s timer, and the boss button appears.
			Tap();
			Assert.Null(Obj("UICanvas/Wave"));
			Run("wait 1");
			Assert.Equal("キングスライム", Text("Slider/BossName"));
			Assert.Equal("300", Text("Slider/BossHp"));
			Assert.NotNull(Obj("UICanvas/BossBtn"));
			Assert.Equal(30f, Get<Timer>("UICanvas/Timer").limit);
			// Two seconds into the fight the timer reads 2x.x seconds and the bar is below 30,
			// while the second coin has raised the money to 6.
			Run("wait 2");
			Assert.Matches(@"^2\d\.\dsec$", Text("UICanvas/Timer"));
			Assert.True(Get<Slider>("UICanvas/TimeBar").value < 30f);
			Assert.Equal("6", Text("UICanvas/StageIcon/HaveMoney"));
			NoExceptions();
		}

		[Fact]
		public void TheStageBossKilledInTimeRaisesTheStageChangesTheBackgroundAndOpensASlot()
		{
			// Stage 50 already has ten slots open, and the boss button summons the stage boss.
			StartAt(50, 5, 300);
			Assert.Equal(10, Param.NowUnitWakuM);
			Assert.Equal("5", Get<RawImage>("BgCanvas/BgTexture").texture.name);
			Run("call UICanvas/BossBtn BossBtn.PushButton");
			Assert.Equal("ダークドラゴン", Text("Slider/BossName"));
			Assert.Equal(30f, Get<Timer>("UICanvas/Timer").limit);

			// Hero level 300 kills the boss at once. This gives stage 51 and an eleventh slot, and
			// the next slot now waits for stage 61.
			Tap();
			Assert.Equal(51, Param.nowStage);
			Assert.Equal(11, Param.NowUnitWakuM);
			Assert.Equal(61, Param.needStage);
			Assert.Null(Obj("UICanvas/BossBtn"));
			// After 1.2 s the stage change has played: the icon shows 51, a fade banner carries
			// the new area's name, the background texture is "1", the wave is back to 0 and the
			// time bar is gone. The banner is removed two seconds later.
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
			// At wave 5 the stage boss waits for the button, so the wave counter is already
			// hidden.
			StartAt(1, 5, 1);
			Assert.NotNull(Obj("UICanvas/BossBtn"));
			Assert.Null(Obj("UICanvas/Wave"));
			Run("call UICanvas/BossBtn BossBtn.PushButton", "wait 2");
			Assert.Equal("キングスライム", Text("Slider/BossName"));
			Assert.NotNull(Obj("UICanvas/TimeBar"));

			// Cutting the limit to 0.1 s makes the timer run out within the 0.5 s wait.
			Get<Timer>("UICanvas/Timer").limit = 0.1f;
			Run("wait 0.5");
			// On time-out a 30 hp wave foe replaces the boss and the time bar goes away. Stage and
			// wave stay at 1 and 5, and an info page about the stage boss opens.
			Assert.NotEqual("キングスライム", Text("Slider/BossName"));
			Assert.Equal("30", Text("Slider/BossHp"));
			Assert.Null(Obj("UICanvas/TimeBar"));
			Assert.NotNull(Obj("UICanvas/BossBtn"));
			Assert.Equal("ステージボス", Text("InfoCanvas/InfoMenu/PageTitle/Text"));
			Assert.Equal(1, Param.nowStage);
			Assert.Equal(5, Param.nowWave);

			// Pressing the button while no boss is up starts a rematch with a fresh 30 s. Pressing
			// it while the boss is up gives up, which leaves the limit at 0 and a wave foe in
			// place.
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
			// With this seed, killing the wave 0 foe rolls a treasure foe (bossType 4). It comes a
			// second later with the plain 30 hp.
			StartAt(1, 0, 20);
			Tap(SEED_TREASURE);
			Run("wait 1");
			Assert.Equal(4, Foe.bossType);
			Assert.Equal("宝箱ミミック", Text("Slider/BossName"));
			Assert.Equal("30", Text("Slider/BossHp"));

			// Its kill pays 60, the treasure share of stage 1's gold, on top of the first kill's
			// 3, for 63. It counts as a wave (now 2), but only in reachKillMoneyBossNum, so
			// reachKillNum keeps the first kill's 1.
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
			// The save starts one stage short of the first spirit-boss stage. Killing the stage
			// boss here therefore raises spBossCnt to 1 and shows the spirit-boss button with its
			// info page.
			StartAt(BossDefines.Define.SP_BOSS_FIRST - 1, 5, 150);
			Assert.Null(Obj("UICanvas/SpBossBtn"));
			Run("call UICanvas/BossBtn BossBtn.PushButton");
			Tap();
			Run("wait 0.1");
			Assert.Equal(1, Param.spBossCnt);
			Assert.NotNull(Obj("UICanvas/SpBossBtn"));
			Assert.Equal("魂ボス", Text("InfoCanvas/InfoMenu/PageTitle/Text"));
			Run("wait 2");

			// its own 30 s: run out, it waits for another try
			Run("call UICanvas/SpBossBtn SpBossBtn.PushSpBossBtn");
			// The spirit boss brings a fresh limit that counts down: just under 30 at once, about
			// 29 a second later.
			Assert.Equal("魂の番人", Text("Slider/BossName"));
			Assert.InRange(Get<Timer>("UICanvas/Timer").limit, 29.8f, 30f);
			Run("wait 1");
			Assert.InRange(Get<Timer>("UICanvas/Timer").limit, 28.5f, 29.5f);
			// A forced time-out leaves spBossCnt at 1 and pays no shards, so the button stays for
			// another try.
			Get<Timer>("UICanvas/Timer").limit = 0.1f;
			Run("wait 0.5");
			Assert.NotEqual("魂の番人", Text("Slider/BossName"));
			Assert.Equal(1, Param.spBossCnt);
			Assert.NotNull(Obj("UICanvas/SpBossBtn"));
			Assert.Equal(0, (int)Param.spilit);

			Run("call UICanvas/SpBossBtn SpBossBtn.PushSpBossBtn");
			Assert.Equal("魂の番人", Text("Slider/BossName"));

			// The kill pays 4 shards, drops a soul and clears both the count and the timer. The
			// button goes a frame later, and the shards are saved as the string SAVE_SPILIT.
			Tap();
			Assert.Equal(4, (int)Param.spilit);
			Assert.NotNull(Obj("UICanvas/DropSoul(Clone)"));
			Assert.Equal(0, Param.spBossCnt);
			Assert.Equal(0f, Get<Timer>("UICanvas/Timer").limit);
			Run("wait 0.1");
			Assert.Null(Obj("UICanvas/SpBossBtn"));
			Assert.Equal(1, Mission.reachKillSpiritNum);
			Assert.Equal("4", PlayerPrefs.GetString("SAVE_SPILIT"));
			NoExceptions();
		}

		[Fact]
		public void MoneyStageWaveShardsAndPiecesSurviveQuitAndTheFirstFrameShowsTheGold()
		{
			// Stage 3, wave 4, hero level 100. The first tap ends wave 4, the second kills the
			// stage boss (stage 4, wave 0) and the third ends wave 0. The waits let each coin land
			// and the boss arrive.
			StartAt(3, 4, 100);
			Tap();
			Run("wait 1.6");
			Tap();
			Run("wait 1.6");
			Tap();
			// Shards and pieces are added straight to the player while the last coin is in flight.
			// All three are then compared after the restart.
			Param.AddSpilit(7f);
			Param.AddGodPeace(2f);
			Run("wait 1.6");
			BigInteger money = Param.money;
			Assert.Equal(4, Param.nowStage);
			Assert.Equal(1, Param.nowWave);
			Assert.True(money > 0);

			Restart();
			// The restart goes through the loading scene, whose start button is pressed after a 5
			// s wait. Frames then run until "Main" is loaded, plus one more, so the money text can
			// be checked on the scene's first frame.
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
		public void FoeHpAndGoldAtAStageAndGrownAcrossAStageChange()
		{
			StartAt(1, 5, 1);
			// Read as the comments below use them, the arguments are: stage, foe type, the
			// equipment's percent, the last stage and that stage's hp. At stage 2, 30 × 1.24 =
			// 37.2 gives 37. At stage 6, 30 × 1.24⁵ × 1.06 ≈ 93.2 gives 93. Type 2 gives 300, type
			// 3 with 50 gives 150, and type 4 stays at 30.
			FormulaSum f = Get<FormulaSum>("PlayerParam");
			// ×124% a stage, ×106% more when the background changes (stage 6); bosses ×10 less the equipment's %
			Assert.Equal(30, (int)f.GetBossHpBig(1, 1, 0, 0, 0));
			Assert.Equal(37, (int)f.GetBossHpBig(2, 1, 0, 0, 0));
			Assert.Equal(93, (int)f.GetBossHpBig(6, 1, 0, 0, 0));
			Assert.Equal(37, (int)f.GetBossHpBig(2));
			Assert.Equal(300, (int)f.GetBossHpBig(1, 2, 0, 0, 0));
			Assert.Equal(150, (int)f.GetBossHpBig(1, 3, 50, 0, 0));
			Assert.Equal(30, (int)f.GetBossHpBig(1, 4, 50, 0, 0));
			// across a stage change from the last stage's hp; back to an earlier stage (rebirth) from the start
			Assert.Equal(93, (int)f.GetBossHpBig(6, 1, 0, 5, 71));
			Assert.Equal(50, (int)f.GetBossHpBig(2, 1, 0, 1, 40));
			Assert.Equal(370, (int)f.GetBossHpBig(2, 2, 0, 2, 37));
			Assert.Equal(37, (int)f.GetBossHpBig(2, 1, 0, 6, 93));

			// {base, wave foe, stage boss, treasure}
			Assert.Equal(new BigInteger[] { 60, 3, 30, 60 }, f.GetBossGoldBigs(1, 1, 0, 0, 0, 0f, 0));
			Assert.Equal(new BigInteger[] { 60, 4, 48, 192 }, f.GetBossGoldBigs(1, 1, 0, 0, 50, 10f, 100));
			Assert.Equal(new BigInteger[] { 187, 9, 93, 187 }, f.GetBossGoldBigs(6, 1, 5, 142, 0, 0f, 0));
			Assert.Equal(new BigInteger[] { 74, 3, 37, 74 }, f.GetBossGoldBigs(2, 1, 6, 187, 0, 0f, 0));

			// the live stage boss; the next stage's foe is grown from this stage's hp and gold
			Run("call UICanvas/BossBtn BossBtn.PushButton");
			Boss foe = Foe;
			Assert.Equal(300, (int)foe.maxHp);
			Assert.Equal(30, (int)foe.dropMoney);
			// moneyEnemyRate is zeroed before the kill, as in the wave fact below. The next foe is
			// then the plain stage-2 one: 37 hp and 3 gold from a base of 74, with the boss's 30
			// as the money shown.
			foe.moneyEnemyRate = 0f;
			foe.Damage(foe.nowHp);
			Run("wait 1.6");
			Assert.Equal(37, (int)foe.maxHp);
			Assert.Equal(3, (int)foe.dropMoney);
			Assert.Equal(74, (int)foe.lastBaseMoney);
			Assert.Equal("30", Text("UICanvas/StageIcon/HaveMoney"));
		}

		[Fact]
		public void NumbersShowThreeDigitsThenTwoDecimalsAndAUnit()
		{
			StartAt(1, 0, 1);
			// Values are truncated to two decimals: 1509 shows 1.50K, not 1.51K. From 10^15 the
			// unit has two letters, and 10^1001 still shows as 100.00 of the largest unit.
			DigitManager d = SingletonMonoBehaviour<DigitManager>.Instance;
			Assert.Equal("0", d.ConDigitText(0));
			Assert.Equal("1.50K", d.ConDigitText(1509));
			Assert.Equal("1.23M", d.ConDigitText(1234567));
			Assert.Equal("12.34M", d.ConDigitText(12345678));
			Assert.Equal("1.00Aa", d.ConDigitText(BigInteger.Pow(10, 15)));
			Assert.Equal("100.00Mq", d.ConDigitText(BigInteger.Pow(10, 1001)));
		}

		[Fact]
		public void AKillAdvancesTheWaveOnlyForWaveFoesAndEachTypeCountsItsOwnMission()
		{
			// Hero level 1 cannot kill with a tap, so Damage is called directly with the foe's hp.
			StartAt(1, 3, 1);
			Boss foe = Foe;
			foe.moneyEnemyRate = 0f;
			// The kill advances to wave 4. The Damage that follows comes before the next foe has
			// arrived, since the wait is later, and counts nothing: the wave stays at 4 and
			// reachKillNum at 1.
			foe.Damage(foe.nowHp);
			Assert.Equal(4, Param.nowWave);
			Assert.Equal(1, foe.bossType);
			foe.Damage(1000);
			Assert.Equal(4, Param.nowWave);
			Assert.Equal(1, Mission.reachKillNum);

			// a treasure foe counts as a wave; after the fifth comes the stage boss
			Run("wait 1");
			// Setting bossType 4 makes the current foe a treasure foe. Its kill still advances the
			// wave to 5, and the stage boss (type 2, isStageBoss) follows.
			foe.bossType = 4;
			foe.Damage(foe.nowHp);
			Assert.Equal(5, Param.nowWave);
			Assert.Equal(2, foe.bossType);
			Assert.True(foe.isStageBoss);
			Assert.Equal(1, Mission.reachKillMoneyBossNum);

			// after a retreat the foes do not count
			Run("wait 2", "call UICanvas/BossBtn BossBtn.PushButton");
			// The button pressed during the boss fight gives up and brings back a type 1 foe. At
			// wave 5 its kill counts in reachKillNum but leaves the wave at 5.
			Assert.Equal(1, foe.bossType);
			foe.Damage(foe.nowHp);
			Assert.Equal(5, Param.nowWave);
			Assert.Equal(1, foe.bossType);
			Assert.Equal(2, Mission.reachKillNum);

			// a spirit boss is one fewer and leaves the stage and wave alone
			Run("wait 1");
			// spBossCnt is set to 2 so that the kill's decrement shows as 1. reachKillBossNum
			// stays at 0 because no stage boss has died.
			Param.spBossCnt = 2;
			foe.bossType = 3;
			foe.Damage(foe.nowHp);
			Assert.Equal(1, Param.spBossCnt);
			Assert.Equal(1, Param.nowStage);
			Assert.Equal(5, Param.nowWave);
			Assert.Equal(1, Mission.reachKillSpiritNum);
			Assert.Equal(0, Mission.reachKillBossNum);
			NoExceptions();
		}

		[Fact]
		public void HeroSlotsOpenAtTheirStagesAndTheBackgroundChangesEveryFiveStages()
		{
			// At stage 2 no slot is open and the first one waits for stage 3, so the hero menu's
			// Info marker is absent until AddStage reaches it.
			StartAt(2, 0, 1);
			PlayerParam p = Param;
			Assert.Equal(new[] { 0, 3, 1 }, new[] { p.NowUnitWakuM, p.needStage, p.nowBgCnt });
			Assert.Null(Obj("MenuBarPanel/HeroMenuBtn/Info"));
			p.AddStage();
			Assert.Equal(new[] { 1, 5, 1 }, new[] { p.NowUnitWakuM, p.needStage, p.nowBgCnt });
			Assert.NotNull(Obj("MenuBarPanel/HeroMenuBtn/Info"));
			// The nowBgCnt values fit (stage − 1) / 5 + 1 in integer division: stage 3 gives 1, 10
			// gives 2, 11 gives 3 and 2801 gives 561. Slots reach 4 at stage 10 and 30 at stage
			// 2801.
			p.nowStage = 9;
			p.AddStage();
			Assert.Equal(new[] { 4, 14, 2 }, new[] { p.NowUnitWakuM, p.needStage, p.nowBgCnt });
			p.AddStage();
			Assert.Equal(new[] { 4, 14, 3 }, new[] { p.NowUnitWakuM, p.needStage, p.nowBgCnt });
			p.nowStage = 2800;
			p.AddStage();
			Assert.Equal(new[] { 30, 14, 561 }, new[] { p.NowUnitWakuM, p.needStage, p.nowBgCnt });
			// the last stage: it stays, the waves start again
			p.nowStage = 3500;
			p.nowWave = 5;
			p.AddStage();
			Assert.Equal(new[] { 3500, 0 }, new[] { p.nowStage, p.nowWave });
			Run("wait 2");
			NoExceptions();
		}

		[Fact]
		public void RotateTimelineTurnsTheBoneBeforeBetweenAndAfterItsKeyframes()
		{
			// This is a bare skeleton of two bones. The timeline drives only bone 1, whose setup
			// rotation is 0, and bone 0's setup 10 must stay untouched.
			Spine.Skeleton skeleton = new Spine.Skeleton();
			skeleton.bones.Add(new Spine.Bone(new Spine.BoneData { rotation = 10f }));
			skeleton.bones.Add(new Spine.Bone(new Spine.BoneData()));
			Spine.RotateTimeline timeline = new Spine.RotateTimeline(4);
			timeline.BoneIndex = 1;
			// The keyframes as (time, angle) are (1, 0), (2, 90), (4, −170) and (6, 170).
			timeline.SetFrame(0, 1f, 0f);
			timeline.SetFrame(1, 2f, 90f);
			timeline.SetFrame(2, 4f, -170f);
			timeline.SetFrame(3, 6f, 170f);
			Spine.Bone bone = skeleton.bones.Items[1];

			// Before the first key Apply leaves the bone as it is. At 1.5, halfway from 0 to 90,
			// it sets 45.
			bone.rotation = 30f;
			timeline.Apply(skeleton, 0f, 0.5f, null, 1f);
			Assert.Equal(30f, bone.rotation);
			timeline.Apply(skeleton, 0f, 1.5f, null, 1f);
			Assert.Equal(45f, bone.rotation, 3);
			// each turn goes the short way, through 180
			timeline.Apply(skeleton, 0f, 3f, null, 1f);
			Assert.Equal(140f, bone.rotation, 3);
			// At 5 the short way from −170 to 170 is −20, and half of that gives −180, which reads
			// as 180.
			timeline.Apply(skeleton, 0f, 5f, null, 1f);
			Assert.Equal(180f, bone.rotation, 3);
			// Past the last key the target is 170, and alpha 0.5 moves the bone half the short way
			// from where it is. From 180 that gives 175. From −100 the short way is −90, so it
			// gives −145.
			timeline.Apply(skeleton, 0f, 7f, null, 0.5f);
			Assert.Equal(175f, bone.rotation, 3);
			bone.rotation = -100f;
			timeline.Apply(skeleton, 0f, 7f, null, 0.5f);
			Assert.Equal(-145f, bone.rotation, 3);
			Assert.Equal(10f, skeleton.bones.Items[0].rotation);
		}
	}
}
