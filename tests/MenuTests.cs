// Scene "Main": the menu bar, closing by touch, the back key, big menus, info pop-ups and hints,
// the help pages, the debug panel, and the rules under them.
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	public class MenuTests
	{
		/// <summary>
		/// A panel name is added to this prefix to make the command.
		/// </summary>
		const string Bar = "call MenuCanvas/MenuBarPanel MenuBtn.OpneMenuWindow ";

		/// <summary>
		/// Reads a menu-bar button's sprite name through a Transform lookup, which also reaches
		/// children that are inactive.
		/// </summary>
		static string BtnSprite(string name)
		{
			return Obj("MenuBarPanel").transform.FindChild(name).GetComponent<Image>().sprite.name;
		}

		/// <summary>
		/// Reaches objects such as InfoMenu that may be inactive, which GameObject.Find would not
		/// find.
		/// </summary>
		static GameObject Child(string parent, string path)
		{
			return Obj(parent).transform.FindChild(path).gameObject;
		}

		/// <summary>Stage 3 opens the first companion slot; CAN_SUMMON shows the hero button.</summary>
		static void StartWithSummon()
		{
			NewGame();
			PlayerPrefs.SetInt("SAVE_STAGE", 3);
			PlayerPrefs.SetInt(NameDefines.CAN_SUMMON, 1);
			StartMain();
		}

		[Fact]
		public void MenuBarOpensOnePanelShowsTheTopBarLaterSwitchesSpritesAndClosesOnASecondPress()
		{
			NewGame();
			StartMain();
			// The panel opens at once, but TopBar only shows after a second 0.1 s wait.
			Run(Bar + "ScrollViewVal", "wait 0.1");
			Assert.NotNull(Obj("ScrollViewVal"));
			Assert.Null(Obj("TopBar"));
			Assert.Equal("ValMenuBtnOn", BtnSprite("ValMenuBtn"));
			Run("wait 0.1");
			Assert.NotNull(Obj("TopBar"));

			// Switching panels closes the first one, sets its button sprite back to Off and turns
			// the new one On.
			Run(Bar + "ScrollViewWeapon");
			Assert.Null(Obj("ScrollViewVal"));
			Assert.Null(Obj("TopBar"));
			Assert.Equal("ValMenuBtnOff", BtnSprite("ValMenuBtn"));
			Assert.Equal("WeaponMenuBtnOn", BtnSprite("WeaponMenuBtn"));
			Run(Bar + "ScrollViewWeapon", "wait 0.3");
			Assert.Null(Obj("ScrollViewWeapon"));
			Assert.Null(Obj("TopBar"));
			Assert.Equal("WeaponMenuBtnOff", BtnSprite("WeaponMenuBtn"));

			// settings reopen on their first tab, the shop on its items
			Run(Bar + "SettingMenu", "call SettingMenu SettingMenu.ChangeMenu 1");
			Assert.Null(Obj("SettingMenu/Setting"));
			// Closing and reopening settings shows the Setting tab again and not the help tab
			// chosen before.
			Run(Bar + "SettingMenu", Bar + "SettingMenu");
			Assert.NotNull(Obj("SettingMenu/Setting"));
			Assert.Null(Obj("SettingMenu/SettingHelp"));
			Run(Bar + "ScrollViewShop", "call ScrollViewShop/Content ScrollViewShop.OpenBuyCoinMenu");
			Assert.NotNull(Obj("ScrollViewShop/CoinContent"));
			// The shop, too, reopens on its item content and not on the coin content.
			Run(Bar + "ScrollViewShop", Bar + "ScrollViewShop");
			Assert.NotNull(Obj("ScrollViewShop/Content"));
			Assert.Null(Obj("ScrollViewShop/CoinContent"));

			// a big window has no top bar
			Run("call MenuCanvas/MenuBarPanel MenuBtn.OpneBigWindow DebugMenu", "wait 0.3");
			Assert.NotNull(Obj("DebugMenu"));
			Assert.Null(Obj("ScrollViewShop"));
			Assert.Null(Obj("TopBar"));
			NoExceptions();
		}

		[Fact]
		public void WeaponAndShopButtonsShowFromTheFirstPossibleSummonOnWithItsHintOnce()
		{
			StartWithSummon();
			// The weapon and shop buttons stay hidden until the hero panel is first opened.
			Assert.Null(Obj("MenuBarPanel/WeaponMenuBtn"));
			Assert.Null(Obj("MenuBarPanel/ShopMenuBtn"));

			Run(Bar + "ScrollViewAin");
			Assert.NotNull(Obj("MenuBarPanel/WeaponMenuBtn"));
			Assert.NotNull(Obj("MenuBarPanel/ShopMenuBtn"));
			// Opening the hero panel saves PUSH_SUMMON, which keeps the buttons shown after a
			// restart and keeps the 3 s hint from coming back.
			Assert.True(PlayerPrefs.HasKey(NameDefines.PUSH_SUMMON));
			Assert.NotNull(Obj("ScrollViewAin/tutorial"));
			Run("wait 3.1");
			Assert.Null(Obj("ScrollViewAin/tutorial"));

			Restart();
			StartMain();
			Assert.NotNull(Obj("MenuBarPanel/WeaponMenuBtn"));
			Assert.NotNull(Obj("MenuBarPanel/ShopMenuBtn"));
			Run(Bar + "ScrollViewAin");
			Assert.Null(Obj("ScrollViewAin/tutorial"));
			NoExceptions();
		}

		[Fact]
		public void TouchesCloseTheScrollPanelsBigMenusAndShareMenuExceptOnTheNamedIcons()
		{
			StartWithSummon();
			// Taps on TopBar or CloseImg close the open panel and set its button sprite back to
			// Off.
			Run(Bar + "ScrollViewVal", "wait 0.2", "tap TopBar");
			Assert.Null(Obj("ScrollViewVal"));
			Assert.Equal("ValMenuBtnOff", BtnSprite("ValMenuBtn"));
			Run(Bar + "ScrollViewAin", "wait 0.2", "tap CloseImg");
			Assert.Null(Obj("ScrollViewAin"));
			Assert.Equal("HeroMenuBtnOff", BtnSprite("HeroMenuBtn"));

			// the share menu stays on a touch on itself and goes on a touch elsewhere
			Run("call PlayerParam UsuallyFind.PushShareBtnSS 1", "tap ShareConf");
			Assert.NotNull(Obj("InfoCanvas/ShareConf"));
			Run("tap ShareClose");
			Assert.Null(Obj("InfoCanvas/ShareConf"));

			// the preview over the summon menu: its close image closes the preview only
			Run(Bar + "ScrollViewAin", "call ScrollViewAin/Content/MenuAinSummon/SummonBtn CharacterBtn.OpenSummonMenu",
				"call BigMenus/SummonMenu/Content/1/ThumNail DispCharaMenu.OpenCharaMenuPre", "tap CharaMenuPre");
			Assert.NotNull(Obj("BigMenus/CharaMenuPre"));
			Assert.NotNull(Obj("BigMenus/SummonMenu"));
			Run("tap CloseImgPre");
			Assert.Null(Obj("BigMenus/CharaMenuPre"));
			Assert.NotNull(Obj("BigMenus/SummonMenu"));

			// the share menu's close button and the menu itself leave the big menu open
			Run("call PlayerParam UsuallyFind.PushShareBtnSS 1", "tap ShareClose", "tap SummonMenu");
			Assert.Null(Obj("InfoCanvas/ShareConf"));
			Assert.NotNull(Obj("BigMenus/SummonMenu"));
			// A tap on Touch, outside every menu, closes the summon menu.
			Run("tap Touch");
			Assert.Null(Obj("BigMenus/SummonMenu"));
			NoExceptions();
		}

		[Fact]
		public void BackKeyClosesAPanelOrTheShareMenuElseTogglesTheCloseAppMenuWhoseYesQuits()
		{
			NewGame();
			StartMain();
			Run(Bar + "ScrollViewVal", "wait 0.2", "key escape");
			Assert.Null(Obj("ScrollViewVal"));
			Assert.Null(Obj("TopBar"));
			Assert.Null(Obj("InfoCanvas/AppliCloseMenu"));

			// One layer a press: the panel, then the share menu.
			Run(Bar + "ScrollViewVal", "call PlayerParam UsuallyFind.PushShareBtnSS 1", "wait 1", "key escape");
			Assert.Null(Obj("ScrollViewVal"));
			Assert.NotNull(Obj("InfoCanvas/ShareConf"));
			Run("key escape");
			Assert.Null(Obj("InfoCanvas/ShareConf"));
			Assert.Null(Obj("InfoCanvas/AppliCloseMenu"));

			Run("key escape");
			// With nothing open, the back key opens and closes the close-app menu in turn.
			Assert.NotNull(Obj("InfoCanvas/AppliCloseMenu"));
			Run("key escape");
			Assert.Null(Obj("InfoCanvas/AppliCloseMenu"));
			Run("key escape", "call InfoCanvas/AppliCloseMenu AppliCloseMenu.PushNo");
			Assert.Null(Obj("InfoCanvas/AppliCloseMenu"));
			Assert.False(Player.Quit);
			Run("key escape", "call InfoCanvas/AppliCloseMenu AppliCloseMenu.PushYes");
			Assert.True(Player.Quit);
		}

		[Fact]
		public void BackRightAfterOpeningAPanelKeepsItsTopBarFromComing()
		{
			NewGame();
			StartMain();
			// The back key right after opening uses up the panel. Over the next 0.3 s TopBar never
			// shows and no close-app menu opens.
			Run(Bar + "ScrollViewVal", "key escape", "wait 0.3");
			Assert.Null(Obj("ScrollViewVal"));
			Assert.Null(Obj("TopBar"));
			Assert.Null(Obj("InfoCanvas/AppliCloseMenu"));
		}

		[Fact]
		public void BigMenusOpenOneAtATimeAndCloseTheScrollPanel()
		{
			StartWithSummon();
			Run(Bar + "ScrollViewAin", "wait 0.2", "call PlayerParam UsuallyFind.OpenBigMenu SummonMenu");
			Assert.NotNull(Obj("BigMenus/SummonMenu"));
			Assert.Null(Obj("ScrollViewAin"));
			Assert.Null(Obj("TopBar"));
			// Opening another big menu replaces the open one, and opening the same one again
			// closes it.
			Run("call PlayerParam UsuallyFind.OpenBigMenu CharaMenuPre");
			Assert.NotNull(Obj("BigMenus/CharaMenuPre"));
			Assert.Null(Obj("BigMenus/SummonMenu"));
			Run("call PlayerParam UsuallyFind.OpenBigMenu CharaMenuPre");
			Assert.Null(Obj("BigMenus/CharaMenuPre"));

			// CharacterBtn.OpenBigMenu follows the same rules as UsuallyFind.OpenBigMenu.
			Run(Bar + "ScrollViewAin", "call ScrollViewAin/Content/MenuAinSummon/SummonBtn CharacterBtn.OpenBigMenu SummonMenu");
			Assert.NotNull(Obj("BigMenus/SummonMenu"));
			Run("call ScrollViewAin/Content/MenuAinSummon/SummonBtn CharacterBtn.OpenBigMenu CharaMenuPre");
			Assert.NotNull(Obj("BigMenus/CharaMenuPre"));
			Assert.Null(Obj("BigMenus/SummonMenu"));
			Run("call ScrollViewAin/Content/MenuAinSummon/SummonBtn CharacterBtn.OpenBigMenu CharaMenuPre");
			Assert.Null(Obj("BigMenus/CharaMenuPre"));
			NoExceptions();
		}

		[Fact]
		public void InfoPopUpsShowTitleTextAndImageForEachKeyAndCloseMe()
		{
			NewGame();
			StartMain();
			InfoMenu info = Child("InfoCanvas", "InfoMenu").GetComponent<InfoMenu>();
			(string key, string title, string image)[] cases =
			{
				(NameDefines.WEAPON_INFO, "装備獲得", "artifact"),
				(NameDefines.SP_BOSS_APP, "魂ボス", null),
				(NameDefines.CAN_EVO, "なかま進化", "soul"),
				(NameDefines.BOSS_LOSE, "ステージボス", null),
				(NameDefines.SUSPEND_GET, "放置銀貨", "coin"),
			};
			foreach (var c in cases)
			{
				// For each key the menu sets a title and a text. The image shows the given sprite,
				// or it is inactive when the case gives null.
				info.DispStart(c.key);
				Assert.Equal(c.title, Text("InfoCanvas/InfoMenu/PageTitle/Text"));
				Assert.NotEqual("", Text("InfoCanvas/InfoMenu/TextArea/Text"));
				GameObject image = Obj("InfoCanvas/InfoMenu/Image");
				Assert.Equal(c.image, image == null ? null : image.GetComponent<Image>().sprite.name);
			}
			Run("call InfoCanvas/InfoMenu InfoMenu.CloseMe");
			Assert.Null(Obj("InfoCanvas/InfoMenu"));
			NoExceptions();
		}

		[Fact]
		public void HintsShowOncePerInstallAndGoAfterThreeSeconds()
		{
			NewGame();
			PlayerPrefs.SetString("SAVE_MONEY", "100");
			StartMain();

			// PlayerParam.CheckSubTuto: the first god piece marks the weapon tab
			Run(Bar + "DebugMenu", "call DebugMenu DebugMenu.AddGodPeace");
			Assert.NotNull(Obj("MenuCanvas/tutorial"));
			Run("wait 3.1");
			Assert.Null(Obj("MenuCanvas/tutorial"));
			Run("call DebugMenu DebugMenu.AddGodPeace");
			Assert.Null(Obj("MenuCanvas/tutorial"));

			// the weapon panel explains equipment once it can be had
			Run(Bar + "ScrollViewWeapon");
			Assert.Equal("装備獲得", Text("InfoCanvas/InfoMenu/PageTitle/Text"));

			// CheckValNode: a level-up within reach marks the level-up button
			Run(Bar + "ScrollViewVal");
			Assert.NotNull(Obj("ScrollViewVal/Content/MenuNodeVal/tutorial(Clone)"));
			Run("wait 3.1");
			Assert.Null(Obj("ScrollViewVal/Content/MenuNodeVal/tutorial(Clone)"));

			Restart();
			StartMain();
			Run(Bar + "ScrollViewVal");
			Assert.Null(Obj("ScrollViewVal/Content/MenuNodeVal/tutorial(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void HelpPagesThroughThePicturesWithArrowsOffAtTheEndsAndWhileSliding()
		{
			NewGame();
			StartMain();
			Run(Bar + "SettingMenu", "call SettingMenu SettingMenu.ChangeMenu 1");
			Assert.Null(Obj("SettingMenu/Setting"));
			Assert.Equal("help1", Get<Image>("SettingHelp/Image").sprite.name);
			Assert.False(Get<Button>("SettingHelp/PrevBtn").interactable);
			Assert.True(Get<Button>("SettingHelp/NextBtn").interactable);

			// The first DispNext starts a slide, and both arrows are off while it runs.
			Run("call SettingHelp SettingHelp.DispNext");
			Assert.False(Get<Button>("SettingHelp/PrevBtn").interactable);
			Assert.False(Get<Button>("SettingHelp/NextBtn").interactable);
			// This second DispNext comes mid-slide and is ignored: after the wait the page is
			// help2, not help3.
			Run("call SettingHelp SettingHelp.DispNext", "wait 0.5");
			Assert.Equal("help2", Get<Image>("SettingHelp/Image").sprite.name);
			Assert.Equal(-1f, Get<Image>("SettingHelp/Image").transform.localPosition.x);
			Assert.True(Get<Button>("SettingHelp/PrevBtn").interactable);
			Assert.True(Get<Button>("SettingHelp/NextBtn").interactable);

			Run("call SettingHelp SettingHelp.DispNext", "wait 0.5");
			Assert.Equal("help3", Get<Image>("SettingHelp/Image").sprite.name);
			Assert.False(Get<Button>("SettingHelp/NextBtn").interactable);
			// Two steps back return to help1, where Prev is off again.
			Run("call SettingHelp SettingHelp.DispPrev", "wait 0.5", "call SettingHelp SettingHelp.DispPrev", "wait 0.5");
			Assert.Equal("help1", Get<Image>("SettingHelp/Image").sprite.name);
			Assert.False(Get<Button>("SettingHelp/PrevBtn").interactable);

			Run("call SettingHelp SettingHelp.CloseHelp");
			Assert.Null(Obj("SettingMenu/SettingHelp"));
			NoExceptions();
		}

		[Fact]
		public void DebugPanelShowsTheStatsAndGivesCurrencies()
		{
			NewGame();
			StartMain();
			Run(Bar + "DebugMenu");
			foreach (string row in new[] { "TapDamage", "CriRate", "CriDam", "Coin", "MoneyBossRate", "MoneyBossCoin" })
				foreach (string col in new[] { "EquipVal", "NakamaVal", "EvoSkillVal", "TotalVal", "NormalVal", "ResultVal" })
					Assert.NotEqual("", Text("DebugMenu/StatusScroll/StatusContent/" + row + "/" + col));
			// A new hero at level 1 has a result tap damage of 1.
			Assert.Equal("1", Text("DebugMenu/StatusScroll/StatusContent/TapDamage/ResultVal"));

			PlayerParam player = Param;
			Run("call DebugMenu DebugMenu.AddCoin", "call DebugMenu DebugMenu.AddGodPeace", "call DebugMenu DebugMenu.AddSpilit", "wait 0.1");
			// AddCoin puts 10000 gold both on the server and in GameParam. Each of the other two
			// adds 1,000,000.
			Assert.Equal(10000, Server.GetGold(Member()));
			Assert.Equal(10000, Get<GameParam>("PlayerParam").gold);
			Assert.Equal(new BigInteger(1000000), player.godPeace);
			Assert.Equal(new BigInteger(1000000), player.spilit);

			player.money = 500;
			// Money0 sets the money to zero and saves it as the string "0".
			Run("call DebugMenu DebugMenu.Money0");
			Assert.Equal(BigInteger.Zero, player.money);
			Assert.Equal("0", PlayerPrefs.GetString("SAVE_MONEY"));

			// the server keeps the member and the gold over a restart of the start program
			string member = Member();
			// The server keeps the member and the gold, so the shop shows 10000 after the restart.
			Restart();
			StartMain();
			Assert.Equal(member, Member());
			Run(Bar + "ScrollViewShop", "wait 0.5");
			Assert.Equal("10000", Text("ScrollViewShop/HaveGold/Text"));
			NoExceptions();
		}

		[Fact]
		public void DebugPanelJumpsStagesAndChangesEquipmentThroughALoadingReload()
		{
			NewGame();
			StartMain();
			// AddStage adds 100 to stage 1 and reloads through Loading.
			Run(Bar + "DebugMenu", "call DebugMenu DebugMenu.AddStage", "wait 0.1");
			Assert.Equal("Loading", Application.loadedLevelName);
			Assert.Equal(101, PlayerPrefs.GetInt("SAVE_STAGE"));
			StartMain();
			Assert.Equal(101, Param.nowStage);

			// With nothing typed, AddStageM stays in Main.
			Run(Bar + "DebugMenu", "call DebugMenu DebugMenu.AddStageM", "wait 0.1");
			Assert.Equal("Main", Application.loadedLevelName);
			// Typed stages are clamped. 5000 becomes 3500 and 0 becomes 1, while 42 stays 42.
			foreach ((string typed, int stage) in new[] { ("5000", 3500), ("0", 1), ("42", 42) })
			{
				Run("type DebugMenu/InputStage " + typed, "call DebugMenu DebugMenu.AddStageM", "wait 0.1");
				Assert.Equal("Loading", Application.loadedLevelName);
				Assert.Equal(stage, PlayerPrefs.GetInt("SAVE_STAGE"));
				StartMain();
				Run(Bar + "DebugMenu");
			}

			// Adding equipment 3 and deleting all equipment each reload through Loading, and the
			// result shows in artifactLists afterwards.
			Run("call DebugMenu DebugMenu.GetEquip 3", "wait 0.1");
			Assert.Equal("Loading", Application.loadedLevelName);
			StartMain();
			Assert.True(Param.artifactLists.ContainsKey(3));
			Run(Bar + "DebugMenu", "call DebugMenu DebugMenu.DeleteEquip", "wait 0.1");
			StartMain();
			Assert.Empty(Param.artifactLists);

			// a stale copy of the master data is fetched again
			PlayerPrefs.SetString(HttpManager.MASTER_DATA_KEY, "{}");
			// ReloadMData fetches the master data again and stores a data version key.
			Run(Bar + "DebugMenu", "call DebugMenu DebugMenu.ReloadMData", "wait 0.1");
			Assert.Equal("Loading", Application.loadedLevelName);
			StartMain();
			Assert.NotEqual("{}", PlayerPrefs.GetString(HttpManager.MASTER_DATA_KEY));
			Assert.True(PlayerPrefs.HasKey(HttpManager.DATA_VERSION_KEY));
			NoExceptions();
		}

		[Fact]
		public void ObjSetActiveAndObjInteractableSetOnlyTheAskedState()
		{
			NewGame();
			StartMain();
			UsuallyFind usually = Get<UsuallyFind>("PlayerParam");
			GameObject info = Child("MenuCanvas", "MenuBarPanel/HeroMenuBtn/Info");
			// All four from-and-to pairs are tried, so each call must set the asked state whatever
			// state came before it.
			foreach (bool from in new[] { false, true })
				foreach (bool to in new[] { false, true })
				{
					info.SetActive(from);
					usually.ObjSetActive(info, to);
					Assert.Equal(to, info.activeSelf);
				}
			Button btn = Child("MenuCanvas", "ScrollMenuMain/ScrollViewVal/Content/MenuNodeVal/Button1").GetComponent<Button>();
			foreach (bool from in new[] { false, true })
				foreach (bool to in new[] { false, true })
				{
					btn.interactable = from;
					usually.ObjInteractable(btn, to);
					Assert.Equal(to, btn.interactable);
				}
		}

		[Fact]
		public void ObjectPoolHandsOutAnInactiveObjectAgainAtItsFirstPosition()
		{
			NewGame();
			StartMain();
			ObjectPoolManager pool = SingletonMonoBehaviour<ObjectPoolManager>.Instance;
			Transform canvas = Obj("EffectFrontCanvas").transform;
			// Two requests while the first is still active give two distinct objects.
			GameObject first = pool.GetPoolObj("EffectHit", "Effect/Front", canvas);
			UnityEngine.Vector3 start = first.transform.position;
			GameObject second = pool.GetPoolObj("EffectHit", "Effect/Front", canvas);
			Assert.NotSame(first, second);

			first.transform.position = new UnityEngine.Vector3(50f, 60f, 0f);
			// The pool's Destroy only deactivates the object. The next request hands the same
			// object back, active, at the position it first had.
			pool.Destroy(first);
			Assert.False(first.activeSelf);
			GameObject again = pool.GetPoolObj("EffectHit", "Effect/Front", canvas);
			Assert.Same(first, again);
			Assert.True(again.activeSelf);
			Assert.Equal(start.x, again.transform.position.x);
			Assert.Equal(start.y, again.transform.position.y);

			// one still in use under a hidden parent is not handed out again
			canvas.gameObject.SetActive(false);
			Assert.NotSame(first, pool.GetPoolObj("EffectHit", "Effect/Front", canvas));
		}

		[Fact]
		public void ConDigitTextCutsToTwoDecimalsPerUnitAndCapsPastTheTable()
		{
			NewGame();
			StartMain();
			DigitManager digits = SingletonMonoBehaviour<DigitManager>.Instance;
			// Values under 1000 print plainly. Above that each unit is cut to two decimals, not
			// rounded, so 1059 gives 1.05K and 999999 gives 999.99K.
			Assert.Equal("999", digits.ConDigitText(999));
			Assert.Equal("1.00K", digits.ConDigitText(1000));
			Assert.Equal("1.05K", digits.ConDigitText(1059));
			Assert.Equal("999.99K", digits.ConDigitText(999999));
			Assert.Equal("1.00M", digits.ConDigitText(1000000));
			Assert.Equal("1.23G", digits.ConDigitText(1234567890));
			// One below 10^1002 fills one unit. 10^1002 itself shows 999.99 with the last suffix,
			// so larger values are capped there.
			Assert.Equal("999.99Mq", digits.ConDigitText(BigInteger.Pow(10, 1002) - 1));
			Assert.Equal("999.99mq", digits.ConDigitText(BigInteger.Pow(10, 1002)));
		}
	}
}
