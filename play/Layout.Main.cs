// The scene "Main": the objects the scripts look up by name, with the components they read and
// which start inactive. Created in this order, which is also the order of their Start calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Layout
	{
		/// <summary>
		/// Registered by Register as the builder of scene "Main". Obj builds each object with all
		/// its listed components at once and, given a parent, attaches it keeping its local values;
		/// Off deactivates its argument and hands it back, so a nested call such as Off(Obj(...))
		/// creates, hides and passes on one object in one expression.
		/// </summary>
		static void MainScene()
		{
			// The game's state; UsuallyFind and PlayerParam start before the scripts that read them
			Obj(null, "PlayerParam", typeof(UsuallyFind), typeof(PlayerParam), typeof(GameParam), typeof(AinParam), typeof(FormulaSum), typeof(MissionStatus), typeof(UpRateSkill), typeof(Artifacts), typeof(SurpriseBox), typeof(AinControl), typeof(MovieParam));
			Obj(null, "Main Camera", typeof(Camera));
			Obj(null, "DigitManager", typeof(DigitManager));
			Obj(null, "EffectManager", typeof(EffectManager));
			Obj(null, "FadeManager", typeof(FadeManager));
			Obj(null, "ObjectPoolManager", typeof(ObjectPoolManager));
			Obj(null, "SocialManager", typeof(SocialManager));
			Obj(null, "AdfurikunUtility", typeof(AdfurikunUtility));
			Obj(null, "AdfurikunMovieRewardUtility", typeof(AdfurikunMovieRewardUtility));

			// Background
			GameObject bg = Obj(null, "BgCanvas", typeof(BgContorll));
			Obj(bg, "BgTexture", typeof(RawImage));

			// The hero, the companions and the enemy
			GameObject unitCanvas = Obj(null, "UnitCanvas");
			Obj(unitCanvas, "Heros");
			GameObject valkiry = Obj(unitCanvas, "valkiry", typeof(Unit), typeof(Animator));
			// Obj adds components but sets no fields, so Unit's animator is wired here to the
			// Animator created on the same object in the same call.
			valkiry.GetComponent<Unit>().animator = valkiry.GetComponent<Animator>();
			Obj(unitCanvas, "Boss", typeof(Boss));

			// Battle UI
			GameObject ui = Obj(null, "UICanvas", typeof(Canvas));
			GameObject stageIcon = Obj(ui, "StageIcon");
			Obj(stageIcon, "IconTexture", typeof(RawImage));
			Obj(stageIcon, "Text", typeof(Text));
			Obj(stageIcon, "HaveMoney", typeof(Text));
			Obj(stageIcon, "Dps", typeof(CalcDps), typeof(Text));
			GameObject wave = Obj(ui, "Wave");
			Obj(wave, "Now", typeof(Text));
			Obj(wave, "Max", typeof(Text));
			GameObject slider = Obj(ui, "Slider", typeof(Slider));
			Obj(slider, "BossHp", typeof(Text));
			Obj(slider, "BossName", typeof(Text));
			GameObject skillBtns = Obj(ui, "SkillBtns", typeof(Skills), typeof(SkillEffect));
			// SkillBtn1 is built inline with only a Text child; SkillBtn2 to SkillBtn5 go through
			// SkillButton, which also adds a CoolDown image.
			Obj(Obj(skillBtns, "SkillBtn1", typeof(SkillBtn1), typeof(Button), typeof(Image)), "Text", typeof(Text));
			SkillButton(skillBtns, "SkillBtn2", typeof(SkillBtn2));
			SkillButton(skillBtns, "SkillBtn3", typeof(SkillBtn3));
			SkillButton(skillBtns, "SkillBtn4", typeof(SkillBtn4));
			SkillButton(skillBtns, "SkillBtn5", typeof(SkillBtn5));
			Obj(ui, "BossBtn", typeof(BossBtn), typeof(Animator));
			Obj(ui, "SpBossBtn", typeof(SpBossBtn), typeof(Animator));
			Obj(ui, "Timer", typeof(Timer), typeof(Text));
			Obj(ui, "TimeBar", typeof(Slider));

			// Effects, the tap area
			Obj(null, "EffectBackCanvas");
			Obj(null, "EffectFrontCanvas");
			Obj(null, "EffectFadeCanvas");
			Obj(Obj(null, "TouchCanvas", typeof(Canvas)), "Touch", typeof(Collider));

			// Menu bar and the scroll panels (ScrollMenuCanvas keeps them hidden until opened)
			GameObject menuCanvas = Obj(null, "MenuCanvas", typeof(Canvas));
			GameObject bar = Obj(menuCanvas, "MenuBarPanel", typeof(MenuBtn));
			MenuButton(bar, "ValMenuBtn");
			// MenuButton returns the button it made, so HeroMenuBtn, unlike the other five, gets a
			// hidden Info child.
			Off(Obj(MenuButton(bar, "HeroMenuBtn"), "Info"));
			MenuButton(bar, "WeaponMenuBtn");
			MenuButton(bar, "ShopMenuBtn");
			MenuButton(bar, "SettingMenuBtn");
			MenuButton(bar, "MisssionMenuBtn");
			GameObject scroll = Obj(menuCanvas, "ScrollMenuMain", typeof(ScrollMenuCanvas), typeof(MissionMenu));
			// TopBar is hidden before CloseImg is added, so CloseImg stays active itself but is
			// inactive in the hierarchy until TopBar is shown.
			Obj(Off(Obj(scroll, "TopBar", typeof(Collider))), "CloseImg", typeof(Collider));
			ValPanel(Off(Obj(scroll, "ScrollViewVal", typeof(ScrollViewVal))));
			GameObject ain = Off(Obj(scroll, "ScrollViewAin", typeof(ScrollViewAin)));
			// At creates Content and MenuAinSummon as plain objects under the Ain view, then
			// SummonBtn with its components; the outer Obj hangs AtText under that button.
			Obj(At(ain, "Content/MenuAinSummon/SummonBtn", typeof(Button), typeof(CharacterBtn)), "AtText", typeof(Text));
			GameObject weapon = Off(Obj(scroll, "ScrollViewWeapon", typeof(ScrollViewWeapon)));
			At(weapon, "MenuNodeArtGet/Button1", typeof(Button));
			// This second path finds MenuNodeArtGet and Button1 made by the call above and reuses
			// them, so NeedPeace lands under the same Button1 rather than a copy.
			At(weapon, "MenuNodeArtGet/Button1/NeedPeace", typeof(Text));
			GameObject shop = Off(Obj(scroll, "ScrollViewShop"));
			// The shop script sits on Content, not on the shop view, and is kept in items so its
			// OpenShopMenu can be the back button's listener below.
			ScrollViewShop items = Obj(shop, "Content", typeof(ScrollViewShop)).GetComponent<ScrollViewShop>();
			// the coin list's back button, with the listener the editor sets
			Obj(Off(Obj(shop, "CoinContent", typeof(PurchaseController))), "MenuNodeBackShop", typeof(Button)).GetComponent<Button>().onClick.AddListener(items.OpenShopMenu);
			Obj(Obj(shop, "HaveGold", typeof(HaveGold)), "Text", typeof(Text));
			// The tabs of the settings (SettingMenu.ChangeMenu): 0 the settings, 1 the help
			GameObject setting = Off(Obj(scroll, "SettingMenu", typeof(SettingMenu)));
			// The settings tab stays active while the help tab below is hidden, so in the built
			// state tab 0 is the visible one.
			Obj(setting, "Setting");
			GameObject help = Off(Obj(setting, "SettingHelp", typeof(SettingHelp), typeof(SlideObject)));
			Obj(help, "PrevBtn", typeof(Button));
			Obj(help, "NextBtn", typeof(Button));
			Obj(help, "Image", typeof(Image));
			// A hidden child object named MissionMenu, separate from the MissionMenu component on
			// the scroll object; At adds ScrollViewBig and Content beneath it as plain objects,
			// and the result is not kept.
			At(Off(Obj(scroll, "MissionMenu")), "ScrollViewBig/Content");
			DebugPanel(Off(Obj(scroll, "DebugMenu", typeof(DebugMenu))));
			Off(Obj(Obj(menuCanvas, "MisMenuBtn"), "Info"));

			// Big menus, shown one at a time
			GameObject bigMenus = Obj(null, "BigMenus");
			ReinPanel(Off(Obj(bigMenus, "ReinMenu", typeof(ReinMenu))));
			Obj(Off(Obj(bigMenus, "SummonMenu", typeof(SummonMenu), typeof(BigMenu), typeof(Collider))), "Content");
			// One builder makes both companion menus; false adds the Lv text, HaveKakera, EvoBtn
			// and a hidden InfoMark, true adds CloseImgPre instead.
			CharaPanel(Off(Obj(bigMenus, "CharaMenu", typeof(CharaMenu), typeof(BigMenu), typeof(Collider))), false);
			CharaPanel(Off(Obj(bigMenus, "CharaMenuPre", typeof(CharaMenuPre), typeof(BigMenu), typeof(Collider))), true);
			GameObject cm = Off(Obj(bigMenus, "CmMenu", typeof(CmMenu)));
			Obj(Obj(cm, "Yes", typeof(Button)), "Text", typeof(Text));
			Obj(cm, "No", typeof(Button));
			Off(Obj(cm, "Get", typeof(Button)));
			Obj(cm, "Text", typeof(Text));
			At(cm, "ValueImg/Text", typeof(Text));
			Obj(cm, "Icon", typeof(Image));

			// Pop-ups and messages
			GameObject info = Obj(null, "InfoCanvas");
			GameObject infoMenu = Off(Obj(info, "InfoMenu", typeof(InfoMenu)));
			At(infoMenu, "TextArea/Text", typeof(Text));
			At(infoMenu, "PageTitle/Text", typeof(Text));
			Obj(infoMenu, "Image", typeof(Image));
			Off(Obj(info, "BuyConf", typeof(BuyConfMenu)));
			Off(Obj(info, "AppliCloseMenu", typeof(AppliCloseMenu)));
			Off(Obj(info, "NowLoading"));
			Obj(info, "ShopText");
			Obj(info, "OmakeText");
			// A second hidden object named InfoMenu, under a root named Canvas that has no Canvas
			// component; the InfoMenu with a script is the one under InfoCanvas.
			Off(Obj(Obj(null, "Canvas"), "InfoMenu"));
			Obj(null, "FadeCanvas");
		}

		/// <summary>Makes the object at path under parent, with the parts before it as plain objects, reusing those already there.</summary>
		static GameObject At(GameObject parent, string path, params Type[] types)
		{
			// Splits the path on '/'; every part but the last is looked up among the current
			// parent's direct children and created empty only when absent. For
			// "Content/MenuAinSummon/SummonBtn" the loop walks Content and MenuAinSummon, and
			// SummonBtn is made with the given types.
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				Transform found = parent.transform.Find(parts[i]);
				parent = found != null ? found.gameObject : Obj(parent, parts[i]);
			}
			// The last part is always created, never looked up, so repeating a full path makes a
			// second sibling with that name.
			return Obj(parent, parts[parts.Length - 1], types);
		}

		static void SkillButton(GameObject parent, string name, Type script)
		{
			// Same components as SkillBtn1 in MainScene, plus a CoolDown image beside the Text
			// child.
			GameObject btn = Obj(parent, name, script, typeof(Button), typeof(Image));
			Obj(btn, "Text", typeof(Text));
			Obj(btn, "CoolDown", typeof(Image));
		}

		/// <summary>A menu bar button, showing its Off sprite of the atlas Atlas/MenuBtn.</summary>
		static GameObject MenuButton(GameObject bar, string name)
		{
			GameObject btn = Obj(bar, name, typeof(Image));
			// For "ValMenuBtn" this loads "Atlas/MenuBtn/ValMenuBtnOff"; the On and Off names of
			// all six bar buttons are registered from MenuBarButtons.
			btn.GetComponent<Image>().sprite = Resources.Load<Sprite>("Atlas/MenuBtn/" + name + "Off");
			return btn;
		}

		static void ValPanel(GameObject val)
		{
			// MenuNodeVal is made under a new Content; the five skill nodes below pass paths
			// starting with Content, so At reuses it and all six rows share one parent.
			GameObject node = At(val, "Content/MenuNodeVal", typeof(CheckValNode));
			Obj(Obj(node, "Button1", typeof(Button)), "Text", typeof(Text));
			At(node, "Button1/Msg", typeof(Text));
			// Here the +10 and +100 buttons get only a Button, whereas the MenuNodeAin prefab also
			// gives them CharacterBtn.
			LvUpButton(node, "Button2", typeof(Button));
			LvUpButton(node, "Button3", typeof(Button));
			Obj(node, "Param1", typeof(Text));
			At(node, "Dps/Text", typeof(Text));
			Obj(node, "Name", typeof(Text));
			Obj(node, "ThumNail", typeof(Image));
			SkillNode(val, "MenuNodeSkill1", typeof(CheckValSkillNode1));
			SkillNode(val, "MenuNodeSkill2", typeof(CheckValSkillNode2));
			SkillNode(val, "MenuNodeSkill3", typeof(CheckValSkillNode3));
			SkillNode(val, "MenuNodeSkill4", typeof(CheckValSkillNode4));
			SkillNode(val, "MenuNodeSkill5", typeof(CheckValSkillNode5));
			Obj(At(val, "MenuValRein/ReinBtn", typeof(Button), typeof(CharacterBtn)), "Text", typeof(Text));
		}

		/// <summary>A +10 or +100 button of a level-up row, hidden until the row opens it.</summary>
		static void LvUpButton(GameObject node, string name, params Type[] types)
		{
			// Only the button itself is turned off; its Text and Msg children stay active
			// themselves and show once it is activated.
			GameObject btn = Off(Obj(node, name, types));
			Obj(btn, "Text", typeof(Text));
			Obj(btn, "Msg", typeof(Text));
		}

		static void SkillNode(GameObject val, string name, Type script)
		{
			GameObject node = At(val, "Content/" + name, script);
			Obj(node, "Param1", typeof(Text));
			Obj(node, "Name", typeof(Text));
			At(node, "SkillText/Text", typeof(Text));
			Obj(Off(Obj(node, "LvUpBtn", typeof(Button))), "Text", typeof(Text));
			At(node, "NeedLv/Text", typeof(Text));
			Obj(node, "ThumNail", typeof(Image));
		}

		static void DebugPanel(GameObject debug)
		{
			// Builds a 6 by 6 grid of 36 Texts. StatusScroll, StatusContent and each row are
			// created on first use and found afterwards: TapDamage is made with EquipVal and
			// reused for NakamaVal through ResultVal.
			foreach (string row in new[] { "TapDamage", "CriRate", "CriDam", "Coin", "MoneyBossRate", "MoneyBossCoin" })
				foreach (string val in new[] { "EquipVal", "NakamaVal", "EvoSkillVal", "TotalVal", "NormalVal", "ResultVal" })
					At(debug, "StatusScroll/StatusContent/" + row + "/" + val, typeof(Text));
			Obj(debug, "platform", typeof(Text));
			Obj(debug, "InputStage", typeof(InputField));
			Off(Obj(debug, "EquipField"));
		}

		static void ReinPanel(GameObject rein)
		{
			// Two groups of four Texts; ValLvVal, LastBonusVal and SumVal occur in both, but under
			// different Bg objects, KakeraBg/Bg and SpilitBg/Bg.
			foreach (string val in new[] { "ValLvVal", "StageBossVal", "LastBonusVal", "SumVal" })
				At(rein, "KakeraBg/Bg/" + val, typeof(Text));
			foreach (string val in new[] { "ValLvVal", "UnitLvVal", "LastBonusVal", "SumVal" })
				At(rein, "SpilitBg/Bg/" + val, typeof(Text));
			At(rein, "PageTitle/Text", typeof(Text));
		}

		/// <summary>The companion's details (CharaMenu) or the preview of one not summoned yet (CharaMenuPre).</summary>
		static void CharaPanel(GameObject menu, bool pre)
		{
			At(menu, "PageTitle/Text", typeof(Text));
			GameObject content = At(menu, "TargetChara/Content");
			if (!pre) At(content, "LvBg/TextField/Lv", typeof(Text));
			At(content, "EvoLvBg/TextField/EvoLv", typeof(Text));
			At(content, "DpsBg/TextField/Dps", typeof(Text));
			At(content, "RateBg/TextField/Text", typeof(Text));
			Obj(content, "ThumNail", typeof(Image));
			At(content, "TextBg/Text", typeof(Text));
			// The preview's close target is CloseImgPre; the full menu instead gets
			// HaveKakera/Money, EvoBtn with a Text and a hidden InfoMark.
			if (pre) Obj(menu, "CloseImgPre", typeof(Collider));
			else
			{
				At(menu, "HaveKakera/Money", typeof(Text));
				Obj(Obj(menu, "EvoBtn", typeof(Button)), "Text", typeof(Text));
				Off(Obj(menu, "InfoMark"));
			}
			GameObject target = Off(Obj(menu, "TargetCharaMenu"));
			Obj(target, "TargetIcon", typeof(Image));
			Obj(target, "TargetName", typeof(Text));
			for (int i = 0; i < 5; i++)
			{
				// SkillBg and SkillList are made on the first pass and found on the next four, so
				// the five rows "0" to "4" share one list.
				GameObject skill = At(menu, "SkillBg/SkillList/" + i);
				Obj(skill, "SkillName", typeof(Text));
				At(skill, "SkillText/Text", typeof(Text));
				Obj(skill, "SkillIcon", typeof(Image));
				At(skill, "Learn/Lv", typeof(Text));
				if (pre) At(skill, "Learn/Text", typeof(Text));
				else Off(Obj(skill, "Learning"));
			}
			for (int i = 0; i < 5; i++)
			{
				GameObject evo = At(menu, "EvoSkillBg/SkillList/" + i);
				Obj(evo, "SkillName", typeof(Text));
				Obj(evo, "SkillIcon", typeof(Image));
				At(evo, "SkillText/Text", typeof(Text));
				// Two hidden variants: SkillTextPic1 has one CharaIcon and SkillTextPic2 two, each
				// icon a Collider with an Image child.
				GameObject pic1 = Off(Obj(evo, "SkillTextPic1"));
				Obj(Obj(pic1, "CharaIcon", typeof(Collider)), "Image", typeof(Image));
				Obj(pic1, "Text", typeof(Text));
				GameObject pic2 = Off(Obj(evo, "SkillTextPic2"));
				Obj(Obj(pic2, "CharaIcon", typeof(Collider)), "Image", typeof(Image));
				Obj(Obj(pic2, "CharaIcon2", typeof(Collider)), "Image", typeof(Image));
				Obj(pic2, "Text", typeof(Text));
				At(evo, "Learn/Lv", typeof(Text));
				if (pre) At(evo, "Learn/Text", typeof(Text));
				else
				{
					At(evo, "DispLv/Lv", typeof(Text));
					Obj(Obj(evo, "Button", typeof(Button)), "Text", typeof(Text));
				}
			}
		}
	}
}
