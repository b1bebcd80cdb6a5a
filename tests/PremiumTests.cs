// Premium gold (金貨) kept by the game server: the shop, in-app purchase, offline earnings, the helper
// character and the reward video, sharing.
using System.IO;
using System.Linq;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	/// <summary>
	/// Every test begins from NewGame, directly or through LoggedInWithGold, and drives scene
	/// objects with Run commands. It checks premium gold in two places: on the server record for
	/// Member(), and in the shop's HaveGold text or the client's GameParam.gold. Each test ends
	/// with NoExceptions.
	/// </summary>
	public class PremiumTests
	{
		/// <summary>
		/// Prefix for the item rows of the shop. Row names such as ShopNodeMoney are appended, and
		/// Use adds the row's handler call.
		/// </summary>
		const string Shop = "ScrollViewShop/Content/";
		/// <summary>
		/// Prefix for the coin product list. Opening the coin list replaces Content with
		/// CoinContent, and going back reverses it.
		/// </summary>
		const string Coins = "ScrollViewShop/CoinContent/";

		/// <summary>Loading until logged in, then the member's premium gold on the server; Main is next.</summary>
		static void LoggedInWithGold(int gold)
		{
			NewGame();
			// The five-second wait comes before SetGold so the gold is set only after the loading
			// step, on the member Member() then returns.
			Run("wait 5");
			Server.SetGold(Member(), gold);
		}

		static void OpenShop()
		{
			// The one-second wait gives the shop panel time to appear before its rows and texts
			// are looked up.
			Run("call MenuBarPanel MenuBtn.OpneMenuWindow ScrollViewShop", "wait 1");
		}

		static void Use(string row)
		{
			// Presses the row's use button and then answers the confirmation with true. The
			// two-second wait covers the exchange with the server before callers read gold from
			// it.
			Run("call " + Shop + row + " CheckShopNode.PushUse", "call InfoCanvas/BuyConf BuyConfMenu.PushButton true", "wait 2");
		}

		static bool On(string button)
		{
			// A row's use button is interactable only when the shop allows that use. The tests
			// read this as on or off.
			return Get<Button>(button).interactable;
		}

		static GooglePurchase Purchase(string product, string order, string receiptProduct)
		{
			// The receipt JSON carries its own product id, separate from productId. A purchase
			// whose receipt names another product can be built this way, as the gold_2600 case
			// with a gold_100 receipt does.
			return new GooglePurchase
			{
				productId = product,
				orderId = order,
				signature = "sig",
				originalJson = "{\"orderId\":\"" + order + "\",\"productId\":\"" + receiptProduct + "\"}",
				purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
			};
		}

		/// <summary>The reward for seconds away, as GameParam computes it.</summary>
		static BigInteger Reward(int seconds, UsuallyFind u, BigInteger dps)
		{
			// BigInteger division truncates after each step. For example, if seconds × dps × drop
			// is 1000 and the boss HP is 10, then 1000 / 10 / 2 = 50.
			BigInteger mon = seconds * dps * u.Boss.CalcDropMoneyUsingType() / u.Formula.GetBossHpBig(u.Player.nowStage) / 2;
			// The equipment bonus is a percentage added on top. With mon 50 and upRateSusMoney 20,
			// the result is 50 + 50 × 20 / 100 = 60.
			return mon + mon * u.Player.upRateSusMoney / 100;
		}

		[Fact]
		public void ShopUsesSpendServerGoldOnSilverSkillResetAndARebirthTicket()
		{
			LoggedInWithGold(300);
			// Level 50 lets the skill reset row be enabled here. At a new game's level, the next
			// test shows that row off.
			PlayerPrefs.SetInt("SAVE_VAL_LV", 50);
			// Saving the skill time as the awake time starts skill 1 on cooldown. This gives the
			// reset something to clear, checked by timeLeft > 0 below.
			PlayerPrefs.SetInt("SAVE_SKILL_TIME_0", PlayerPrefs.GetInt(NameDefines.AWAKE_TIME));
			StartMain();
			OpenShop();
			Assert.Equal("300", Text("ScrollViewShop/HaveGold/Text"));
			UsuallyFind u = Get<UsuallyFind>("PlayerParam");
			// The expected silver comes from the same formula the shop uses, for the current stage
			// and drop money, before anything is bought.
			BigInteger coin = u.Formula.GetGoldByShop(u.Player.nowStage, u.Boss.getMoneyMoney);
			Assert.Equal("銀貨" + DigitManager.Instance.ConDigitText(coin) + "獲得", Text(Shop + "ShopNodeMoney/Text"));

			Use("ShopNodeMoney");
			Assert.Equal(coin, u.Player.money);
			// Each of the three uses costs 100 premium gold, so the server goes 300 → 200 → 100 →
			// 0.
			Assert.Equal(200, Server.GetGold(Member()));

			Assert.True(Get<SkillBtn1>("SkillBtn1").timeLeft > 0);
			Use("ShopNodeSkillReset");
			Assert.Equal(0, Get<SkillBtn1>("SkillBtn1").timeLeft);
			// The reset zeroes the live cooldown and also deletes the saved skill time, so it does
			// not come back on the next start.
			Assert.False(PlayerPrefs.HasKey("SAVE_SKILL_TIME_0"));
			Assert.Equal(100, Server.GetGold(Member()));

			Use("ShopNodeKakeraBoost");
			// The boost is a one-off item: after purchase it is recorded as held. Its button then
			// shows the held label and stays disabled, unlike the repeatable silver row.
			Assert.Equal(1, SaveManager.Instance.LoadPaymentItemData(NameDefines.PITEM_KAKERA_TES));
			Assert.Equal("所持中", Text(Shop + "ShopNodeKakeraBoost/UseBtn/Text"));
			Assert.False(On(Shop + "ShopNodeKakeraBoost/UseBtn"));
			Assert.Equal(0, Server.GetGold(Member()));
			Assert.Equal("0", Text("ScrollViewShop/HaveGold/Text"));
			NoExceptions();
		}

		[Fact]
		public void UseIsOffWithTooLittleGoldWhileAnUpdateIsOnItsWayBelowTheSkillLevelOrWhenOwned()
		{
			LoggedInWithGold(99);
			// Saving payment item 4 as held makes the SpilitBoost row show as held and disabled
			// below, whatever the gold.
			PlayerPrefs.SetInt("SAVE_PAYMENT_ITEM_4", 1);
			StartMain();
			OpenShop();
			// 99 gold is one short of the 100 each of these uses costs, so the buttons are off.
			Assert.False(On(Shop + "ShopNodeMoney/UseBtn"));
			Assert.False(On(Shop + "ShopNodeKakeraBoost/UseBtn"));
			// Calling the handler of a disabled row directly still opens no confirmation.
			Run("call " + Shop + "ShopNodeMoney CheckShopNode.PushUse");
			Assert.Null(Obj("InfoCanvas/BuyConf"));

			Server.SetGold(Member(), 100);
			// The client learns of the new server balance only through GetMemberGold. After that,
			// the shop text and buttons follow the new balance.
			Run("call HttpManager HttpManager.GetMemberGold", "wait 1");
			Assert.Equal("100", Text("ScrollViewShop/HaveGold/Text"));
			Assert.True(On(Shop + "ShopNodeMoney/UseBtn"));
			Assert.True(On(Shop + "ShopNodeKakeraBoost/UseBtn"));
			// Skill reset stays off even with enough gold, because the level was left at a new
			// game's value.
			Assert.False(On(Shop + "ShopNodeSkillReset/UseBtn"));
			Assert.False(On(Shop + "ShopNodeSpilitBoost/UseBtn"));
			Assert.Equal("所持中", Text(Shop + "ShopNodeSpilitBoost/UseBtn/Text"));

			// While isUpdateGold is set, use buttons are forced off even with enough gold.
			// Clearing it turns them back on after the next wait.
			HttpManager.Instance.isUpdateGold = true;
			Run("wait 1");
			Assert.False(On(Shop + "ShopNodeMoney/UseBtn"));
			HttpManager.Instance.isUpdateGold = false;
			Run("wait 1");
			Assert.True(On(Shop + "ShopNodeMoney/UseBtn"));

			// No only closes
			Run("call " + Shop + "ShopNodeMoney CheckShopNode.PushUse", "call InfoCanvas/BuyConf BuyConfMenu.PushButton false", "wait 2");
			Assert.Null(Obj("InfoCanvas/BuyConf"));
			Assert.Equal(100, Server.GetGold(Member()));
			// Answering no closes the confirmation, leaves server gold at 100, and leaves silver
			// at zero.
			Assert.Equal(BigInteger.Zero, Param.money);

			// Yes asks the server first: gold spent elsewhere meanwhile gives nothing
			Server.SetGold(Member(), 0);
			// The client still shows 100, so only the server's 0 stops the purchase. The client's
			// gold then follows the server down to 0.
			Use("ShopNodeMoney");
			Assert.Equal(BigInteger.Zero, Param.money);
			Assert.Equal(0, Get<GameParam>("PlayerParam").gold);
			NoExceptions();
		}

		[Fact]
		public void CoinListShowsTheServersProductsAndBuyingEndsUnpaid()
		{
			LoggedInWithGold(0);
			StartMain();
			OpenShop();
			// Opening the coin list removes the item Content, so Obj finds nothing there until the
			// back node is clicked.
			Run("call ScrollViewShop/Content ScrollViewShop.OpenBuyCoinMenu", "wait 0.5");
			Assert.Null(Obj("ScrollViewShop/Content"));
			// Five products are listed, and each row takes its name from its product, such as
			// gold_550.
			Assert.Equal(5, Obj("ScrollViewShop/CoinContent").transform.childCount);
			Assert.Equal("金貨550枚", Text(Coins + "gold_550/Name"));

			// Here the buy button's purchase fails before payment starts. The failure event is
			// printed, Start Payment is not, and gold is unchanged on the server and in the shop.
			Run("click " + Coins + "gold_100/BuyBtn", "wait 1");
			Assert.True(Printed("purchaseFailedEvent"));
			Assert.False(Printed("Start Payment"));
			Assert.Equal(0, Server.GetGold(Member()));
			Assert.Equal("0", Text("ScrollViewShop/HaveGold/Text"));

			// back to the items
			Run("click " + Coins + "MenuNodeBackShop");
			Assert.NotNull(Obj("ScrollViewShop/Content"));
			Assert.Null(Obj("ScrollViewShop/CoinContent"));
			NoExceptions();
		}

		[Fact]
		public void APaidPurchaseAddsGoldOnceRefusesUnknownOrForgedOnesAndIsConsumed()
		{
			LoggedInWithGold(0);
			StartMain();
			OpenShop();
			// paid while the list was closed: it waits in the inventory until the list opens
			GoogleIABManager.ReportPurchase(Purchase("gold_100", "GPA.1", "gold_100"));
			// The purchase reported while the list was closed is applied when the list opens.
			// Server gold goes from 0 to 100.
			Run("call ScrollViewShop/Content ScrollViewShop.OpenBuyCoinMenu", "wait 1");
			Assert.Equal(100, Server.GetGold(Member()));

			GoogleIABManager.ReportPurchase(Purchase("gold_550", "GPA.2", "gold_550"));
			Run("wait 1");
			// 100 from the first order plus 550 gives 650. The shop text is updated without
			// another GetMemberGold call.
			Assert.Equal(650, Server.GetGold(Member()));
			Assert.Equal("650", Text("ScrollViewShop/HaveGold/Text"));

			// Three purchases follow: GPA.2 again, a product the server does not sell, and a
			// receipt naming a different product. None of them adds gold.
			GoogleIABManager.ReportPurchase(Purchase("gold_550", "GPA.2", "gold_550"));
			GoogleIABManager.ReportPurchase(Purchase("gold_9999", "GPA.3", "gold_9999"));
			GoogleIABManager.ReportPurchase(Purchase("gold_2600", "GPA.4", "gold_100"));
			Run("wait 1");
			Assert.Equal(650, Server.GetGold(Member()));
			// The printed status codes follow the order of reports: 200 for the two accepted
			// orders, 409 for the repeated order id, and 403 for the unknown and mismatched ones.
			Assert.Equal(new[] { "200", "200", "409", "403", "403" }, Player.Output.Where(l => l.StartsWith("statusCode : ")).Select(l => l.Substring(13)).ToArray());
			// All five purchases are consumed, refused ones included, so none stays in the
			// inventory to be retried.
			Assert.Equal(5, Player.Output.Count(l => l.StartsWith("消費成功")));

			// consumed: nothing left to retry
			Run("call MenuBarPanel MenuBtn.OpneMenuWindow ScrollViewShop");
			OpenShop();
			Run("call ScrollViewShop/Content ScrollViewShop.OpenBuyCoinMenu", "wait 1");
			// After the shop is reopened, the retry count printed is 0: no purchase is left to
			// send again, and gold stays 650.
			Assert.Equal("リトライカウント0", Player.Output.Last(l => l.StartsWith("リトライカウント")));
			Assert.Equal(650, Server.GetGold(Member()));
			NoExceptions();
		}

		[Fact]
		public void TimeAwayWithCompanionsSavesARewardThatTheCoinBoxPaysAfterAnAd()
		{
			NewGame();
			// One summoned companion and level 50 give a positive dps. The next test shows that
			// without dps an absence pays nothing.
			PlayerPrefs.SetString("SAVE_SUMMON_UNITS", "[1]");
			PlayerPrefs.SetInt("SAVE_VAL_LV", 50);
			StartMain();
			UsuallyFind u = Get<UsuallyFind>("PlayerParam");
			BigInteger dps = Get<CalcDps>("Dps").totalDps;
			Assert.True(dps > 0);
			BigInteger reward = Reward(3600, u, dps);
			Assert.True(reward > 0);

			// Pausing and resuming after 3600 seconds stores the reward computed by Reward for one
			// hour, shows the coin box, and opens the info menu.
			Run("pause", "resume 3600");
			Assert.Equal(reward, SaveManager.Instance.LoadSuspendMoneydata());
			Assert.NotNull(Obj("UICanvas/Coin_box"));
			Assert.Equal("放置銀貨", Text("InfoCanvas/InfoMenu/PageTitle/Text"));
			// Skill 1 is used before the restart so a cooldown is running for the check after
			// restart.
			Run("call UICanvas/SkillBtns/SkillBtn1 SkillBtn1.doSkill");

			Restart();
			StartMain();
			// After a restart the coin box is not there at first and appears only after the
			// two-second wait. The info menu does not open again.
			Assert.Null(Obj("UICanvas/Coin_box"));
			Run("wait 2");
			Assert.NotNull(Obj("UICanvas/Coin_box"));
			// the pending reward has no suspend time left: the skill's cooldown goes on
			Assert.InRange(Get<SkillBtn1>("UICanvas/SkillBtns/SkillBtn1").timeLeft, 580, 600);
			Assert.Null(Obj("InfoCanvas/InfoMenu"));

			u = Get<UsuallyFind>("PlayerParam");
			BigInteger before = u.Player.money;
			// Pressing the coin box pays exactly the saved reward, removes the box, and deletes
			// SUSPEND_TIME_VAL so the reward cannot be paid twice.
			Run("call UICanvas/Coin_box CalcSuspendMoney.GetSuspendMoney", "wait 2");
			Assert.Null(Obj("UICanvas/Coin_box"));
			Assert.Equal(before + reward, u.Player.money);
			Assert.False(PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL));
			NoExceptions();
		}

		[Fact]
		public void AbsencesUnderAMinuteOrWithoutDpsPayNothingAndLongOnesAreCappedWithTheEquipmentBonus()
		{
			NewGame();
			StartMain();
			// With no companions there is no dps, so even an hour away stores nothing and shows no
			// box.
			Run("pause", "resume 3600");
			Assert.Null(Obj("UICanvas/Coin_box"));
			Assert.False(PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL));

			NewGame();
			PlayerPrefs.SetString("SAVE_SUMMON_UNITS", "[1]");
			// Artifact 19 at level 1 gives the positive upRateSusMoney checked below, so the
			// capped reward includes the bonus.
			PlayerPrefs.SetString("SAVE_ARTIFACTS", "{\"19\":1}");
			StartMain();
			// 59 seconds is under the one-minute minimum, so nothing is stored.
			Run("pause", "resume 59");
			Assert.Null(Obj("UICanvas/Coin_box"));
			Assert.False(PlayerPrefs.HasKey(NameDefines.SUSPEND_TIME_VAL));

			UsuallyFind u = Get<UsuallyFind>("PlayerParam");
			BigInteger dps = Get<CalcDps>("Dps").totalDps;
			Assert.True(u.Player.upRateSusMoney > 0);
			// The cap is 48 hours, 172800 seconds. Resuming after 200000 pays as if 172800 had
			// passed and saves 172800 as the time.
			BigInteger capped = Reward(48 * 3600, u, dps);
			Run("pause", "resume 200000");
			Assert.Equal(capped, SaveManager.Instance.LoadSuspendMoneydata());
			Assert.Equal(48 * 3600, PlayerPrefs.GetInt(NameDefines.SUSPEND_TIME_VAL));

			// a reward already waiting is kept as it is
			Run("pause", "resume 3600");
			Assert.Equal(capped, SaveManager.Instance.LoadSuspendMoneydata());
			// A second absence neither changes the waiting reward nor adds a second Coin_box.
			Assert.Single(Obj("UICanvas").transform.Cast<Transform>(), c => c.name == "Coin_box");
			NoExceptions();
		}

		/// <summary>The next helper comes at once, with the given bonus, and is tapped.</summary>
		static void TapHelper(SurpriseBox box, int type, bool movie)
		{
			// Shortening timeLeft brings the helper within the half-second wait. Its type and
			// movie flag are then set before the tap, so the bonus is chosen here rather than at
			// random.
			box.timeLeft = 0.1f;
			Run("wait 0.5");
			SurpriseChara chara = Get<SurpriseChara>("UICanvas/SurpriseChara");
			chara.surpriseType = type;
			chara.isMovie = movie;
			Run("call UICanvas/SurpriseChara SurpriseChara.PushSurprise", "wait 2");
		}

		[Fact]
		public void AHelperLeavesAfterTenSecondsAndATapGivesItsBonusOrTheRewardVideo()
		{
			LoggedInWithGold(0);
			StartMain();
			SurpriseBox box = Get<SurpriseBox>("PlayerParam");
			MissionStatus mission = Mission;
			// The first helper is left untapped to show it leaves after ten seconds.
			box.timeLeft = 0.1f;
			Run("wait 0.5");
			Assert.NotNull(Obj("UICanvas/SurpriseChara"));
			Run("wait 10");
			Assert.Null(Obj("UICanvas/SurpriseChara"));

			// The gold bonus without a movie pays 5 premium gold on the server and counts one
			// bonus for the mission.
			TapHelper(box, box.suTypeGoldMore, false);
			Assert.Null(Obj("UICanvas/SurpriseChara"));
			Assert.Equal(5, Server.GetGold(Member()));
			Assert.Equal(1, mission.getBonus);

			// With the movie flag, the money bonus opens CmMenu, offering silver for watching a
			// video. Yes is enabled and Get is absent.
			TapHelper(box, box.suTypeMoneyMore, true);
			Assert.Equal("動画を見ると銀貨を獲得できます", Text("BigMenus/CmMenu/Text"));
			Assert.True(On("BigMenus/CmMenu/Yes"));
			Assert.Null(Obj("BigMenus/CmMenu/Get"));

			// the ad stand-in reports ready, played and ready again; MovieParam's menu follows
			Assert.NotNull(Obj("Canvas/InfoMenu"));
			// Playing swaps Yes for Get and closes Canvas/InfoMenu, which is back after the
			// half-second wait.
			Run("call PlayerParam MovieParam.play");
			Assert.Null(Obj("Canvas/InfoMenu"));
			Assert.NotNull(Obj("BigMenus/CmMenu/Get"));
			Assert.Null(Obj("BigMenus/CmMenu/Yes"));
			Run("wait 0.5");
			Assert.NotNull(Obj("Canvas/InfoMenu"));
			PlayerParam player = Param;
			// The expected silver is drop money type 4 doubled, read before PushReward adds it.
			// Paying it also counts a second bonus.
			BigInteger expected = player.money + Get<Boss>("Boss").CalcDropMoneyUsingType(4) * 2;
			Run("call BigMenus/CmMenu CmMenu.PushReward", "wait 2");
			Assert.Null(Obj("BigMenus/CmMenu"));
			Assert.Equal(expected, player.money);
			Assert.Equal(2, mission.getBonus);
			NoExceptions();
		}

		[Fact]
		public void TheGoldenSwordOfferIsSilverBelowTheSkillsLevelAndRunsTheSwordForHalfItsTime()
		{
			NewGame();
			StartMain();
			SurpriseBox box = Get<SurpriseBox>("PlayerParam");
			SkillBtn5 sword = Get<SkillBtn5>("SkillBtn5");
			// At a new game the valkiry is below the sword's needLv, so the sword offer falls back
			// to the silver text.
			TapHelper(box, box.suTypeDoSkill5, true);
			Assert.Equal("動画を見ると銀貨を獲得できます", Text("BigMenus/CmMenu/Text"));

			Run("call PlayerParam UsuallyFind.OpenBigMenu CmMenu");
			// At needLv the offer changes to the golden sword for half its effect time, shown as
			// whole seconds.
			Get<Unit>("valkiry").lv = sword.needLv;
			TapHelper(box, box.suTypeDoSkill5, true);
			Assert.Equal("動画を見ると" + (int)(sword.effectTime / 2) + "秒間黄金の剣が発動します", Text("BigMenus/CmMenu/Text"));
			Run("call PlayerParam MovieParam.play", "wait 0.5", "call BigMenus/CmMenu CmMenu.PushReward", "wait 0.5");
			// The reward starts the sword: dropMoneyRate takes the sword's nowRate and is back to
			// 0 once half the effect time has passed.
			Assert.Equal(1, box.skillNum);
			Assert.Equal(sword.nowRate, Get<Skills>("SkillBtns").dropMoneyRate);
			Run("wait " + (int)(sword.effectTime / 2));
			Assert.Equal(0f, Get<Skills>("SkillBtns").dropMoneyRate);
			NoExceptions();
		}

		[Fact]
		public void ShareTakesAScreenshotOpensOneMenuAndPostsTextAndImageToTheServer()
		{
			LoggedInWithGold(0);
			StartMain();
			// PushShareBtnSS writes the screenshot to image.png in the temporary cache; the first
			// four bytes are the PNG signature. The same picture is set on the ShareConf preview.
			Run("call PlayerParam UsuallyFind.PushShareBtnSS " + GameDefines.SnsShareType.SNS_TYPE_MAIN, "wait 1");
			byte[] shot = File.ReadAllBytes(Path.Combine(Application.temporaryCachePath, "image.png"));
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, shot.Take(4).ToArray());
			Assert.NotNull(Get<RawImage>("InfoCanvas/ShareConf/Image").texture);
			// Pressing share again while ShareConf is open leaves a single ShareConf.
			Run("call PlayerParam UsuallyFind.PushShareBtnSS " + GameDefines.SnsShareType.SNS_TYPE_MAIN, "wait 1");
			Assert.Single(Obj("InfoCanvas").transform.Cast<Transform>(), c => c.name == "ShareConf");

			// PushShare closes the menu and sends one post. Its type is the one pressed, its
			// message starts with the stage and damage per second, and its image is exactly the
			// screenshot bytes.
			Run("call InfoCanvas/ShareConf ShareConf.PushShare", "wait 0.5");
			Assert.Null(Obj("InfoCanvas/ShareConf"));
			GameServer.SharePost post = Assert.Single(Server.Shares);
			Assert.Equal(GameDefines.SnsShareType.SNS_TYPE_MAIN, post.Type);
			Assert.StartsWith("ステージ：1\n秒間ダメージ：", post.Message);
			Assert.Equal(shot, post.Image);

			// The no-screenshot share posts at once without opening ShareConf, with an image that
			// differs from the screenshot.
			Run("call PlayerParam UsuallyFind.PushShareBtnNoSS " + GameDefines.SnsShareType.SNS_TYPE_REBORN, "wait 1");
			post = Server.Shares[1];
			Assert.Equal(GameDefines.SnsShareType.SNS_TYPE_REBORN, post.Type);
			Assert.StartsWith("1回目の転生！\nステージ：1\n", post.Message);
			Assert.NotEqual(shot, post.Image);
			Assert.Null(Obj("InfoCanvas/ShareConf"));

			// another type has no picture: posted without one
			Run("call PlayerParam UsuallyFind.PushShareBtnNoSS " + GameDefines.SnsShareType.SNS_TYPE_MAIN, "wait 1");
			post = Server.Shares[2];
			Assert.Equal(GameDefines.SnsShareType.SNS_TYPE_MAIN, post.Type);
			Assert.Null(post.Image);
			NoExceptions();
		}

		[Fact]
		public void TheFirstRebirthShareIsOfferedAtStartUntilPosted()
		{
			NewGame();
			// reinNum 1 together with the REIN_F_MENU flag makes the start open the first-rebirth
			// share with its text.
			PlayerPrefs.SetString("SAVE_MISSION", "{\"reinNum\":1}");
			PlayerPrefs.SetInt(NameDefines.REIN_F_MENU, 1);
			StartMain();
			string shown = Text("InfoCanvas/ShareConf/Text");
			Assert.StartsWith("1回目の転生！\n", shown);
			Run("call InfoCanvas/ShareConf ShareConf.PushShare", "wait 1");
			GameServer.SharePost post = Assert.Single(Server.Shares);
			Assert.Equal(GameDefines.SnsShareType.SNS_TYPE_REBORN_F, post.Type);
			// The posted message is exactly the text shown, and it goes out as REBORN_F with an
			// image.
			Assert.Equal(shown, post.Message);
			Assert.NotNull(post.Image);

			Restart();
			// The flag is set again after the restart, and still no share opens, so the post
			// itself is what stops the offer.
			PlayerPrefs.SetInt(NameDefines.REIN_F_MENU, 1);
			StartMain();
			Assert.Null(Obj("InfoCanvas/ShareConf"));
			NoExceptions();
		}
	}
}
