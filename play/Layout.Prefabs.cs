// The prefabs under Resources/Prefabs that scene "Main" loads, with the children and components the
// scripts use on their instances, and the sprite atlases whose sprites the scripts search by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Layout
	{
		/// <summary>
		/// The six menu bar names MainScene passes to MenuButton; each gives an On and an Off
		/// sprite name below, and MenuButton loads the Off one.
		/// </summary>
		static readonly string[] MenuBarButtons = { "ValMenuBtn", "HeroMenuBtn", "WeaponMenuBtn", "ShopMenuBtn", "SettingMenuBtn", "MisssionMenuBtn" };

		/// <summary>
		/// Called from RegisterPrefabs. Reads data/master.json under the application's base
		/// directory once; the unit and enemy image ids in it decide which Unit and Enemy prefabs
		/// and which evolution skill icons get registered, so a missing file or malformed JSON
		/// throws before anything is registered.
		/// </summary>
		static void RegisterMainPrefabs()
		{
			JsonNode master = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "master.json")));

			// Companions: the place, the figure of each image id, the row in the companion list
			Prefab("Prefabs/CharaPlace/Hero");
			// One figure prefab per distinct unit image id; each loop pass has its own img, so
			// every factory keeps its id for the object name and for the skeleton data path
			// "Spine/ExportUnit/<id>_SkeletonData".
			foreach (string img in UnitImages(master))
				Player.RegisterPrefab("Prefabs/Unit/" + img, () =>
				{
					GameObject root = Obj(null, img, typeof(SkeletonAnimation), typeof(MeshRenderer));
					root.GetComponent<SkeletonAnimation>().skeletonDataAsset = Resources.Load<SkeletonDataAsset>("Spine/ExportUnit/" + img + "_SkeletonData");
					return root;
				});
			// Shares Button1, its Msg, Button2, Button3, Param1 and Name with MenuNodeVal in the
			// Val view; here the +10 and +100 buttons also carry CharacterBtn, ThumNail carries
			// DispCharaMenu, Param2 and a hidden CanEvo are added, and there is no Dps text.
			Player.RegisterPrefab("Prefabs/Node/MenuNodeAin", () =>
			{
				GameObject root = Obj(null, "MenuNodeAin", typeof(CheckAinNode));
				Obj(root, "ThumNail", typeof(Image), typeof(DispCharaMenu));
				Obj(Obj(root, "Button1", typeof(Button)), "Text", typeof(Text));
				At(root, "Button1/Msg", typeof(Text));
				LvUpButton(root, "Button2", typeof(Button), typeof(CharacterBtn));
				LvUpButton(root, "Button3", typeof(Button), typeof(CharacterBtn));
				Obj(root, "Param1", typeof(Text));
				At(root, "Param2/Text", typeof(Text));
				Obj(root, "Name", typeof(Text));
				Off(Obj(root, "CanEvo"));
				return root;
			});
			Player.RegisterPrefab("Prefabs/Node/MenuNodeSummon", () =>
			{
				GameObject root = Obj(null, "MenuNodeSummon", typeof(CheckSummonNode));
				At(root, "ParamTexts/UnitName", typeof(Text));
				At(root, "ParamTexts/UnitText/Text", typeof(Text));
				At(root, "DispLv/LvTxt", typeof(Text));
				Obj(root, "SummonBtn", typeof(Button));
				// BuyBtn starts hidden while SummonBtn stays active.
				Obj(Off(Obj(root, "BuyBtn", typeof(Button))), "Text", typeof(Text));
				Obj(root, "ThumNail", typeof(Image), typeof(DispCharaMenu));
				return root;
			});

			// Enemies: one per image id of the master data
			foreach (string img in EnemyImages(master))
				Prefab("Prefabs/Enemy/" + img, typeof(SkeletonAnimator), typeof(Animator));

			// Rows of the other lists
			Player.RegisterPrefab("Prefabs/Node/MenuNodeShop", () =>
			{
				GameObject root = Obj(null, "MenuNodeShop", typeof(CheckShopNode));
				Obj(root, "ThumNail", typeof(Image));
				// UseBtn and BuyBtn both start hidden.
				Obj(Off(Obj(root, "UseBtn", typeof(Button))), "Text", typeof(Text));
				Obj(Off(Obj(root, "BuyBtn", typeof(Button))), "Text", typeof(Text));
				Obj(root, "Text", typeof(Text));
				Obj(root, "Name", typeof(Text));
				return root;
			});
			Player.RegisterPrefab("Prefabs/Node/MenuNodeArt", () =>
			{
				GameObject root = Obj(null, "MenuNodeArt", typeof(CheckArtNode));
				Obj(root, "Name", typeof(Text));
				Obj(root, "Param1", typeof(Text));
				At(root, "SkillText/Text", typeof(Text));
				GameObject lvUp = Obj(root, "LvUpBtn", typeof(Button));
				Obj(lvUp, "Text", typeof(Text));
				Obj(lvUp, "Msg", typeof(Text));
				Obj(root, "ThumNail", typeof(Image));
				return root;
			});
			Player.RegisterPrefab("Prefabs/Node/MenuNodeMis", () =>
			{
				GameObject root = Obj(null, "MenuNodeMis", typeof(CheckMisNode));
				Obj(root, "ThumNail", typeof(Image));
				Off(Obj(root, "ClearImage"));
				GameObject get = Obj(root, "GetBtn", typeof(Button));
				Obj(get, "Image", typeof(Image));
				Obj(get, "Text", typeof(Text));
				At(root, "TextF/Name", typeof(Text));
				At(root, "TextF/Now", typeof(Text));
				At(root, "TextF/Next", typeof(Text));
				// star is created for 1 and reused for 2 to 5, giving five Image children named
				// "1" to "5".
				for (int i = 1; i <= 5; i++) At(root, "star/" + i, typeof(Image));
				return root;
			});
			Player.RegisterPrefab("Prefabs/Node/MenuNodeCoin", () =>
			{
				// The coin row is the only row root here with no script component.
				GameObject root = Obj(null, "MenuNodeCoin");
				Obj(root, "Name", typeof(Text));
				Obj(root, "Text", typeof(Text));
				Obj(Off(Obj(root, "BuyBtn", typeof(Button))), "Text", typeof(Text));
				return root;
			});

			// Numbers, coins and messages
			Prefab("Prefabs/UI/DropCoin", typeof(DropCoin));
			Prefab("Prefabs/UI/DropCoinFew", typeof(DropCoin));
			Prefab("Prefabs/UI/DropSoul");
			Prefab("Prefabs/DamageEf/Damage", typeof(Text));
			Prefab("Prefabs/DamageEf/SkillDamage", typeof(Text));
			Prefab("Prefabs/DamageEf/AinDamage", typeof(Text));
			// WithText roots have only a Text child; TextAndIcon roots add an Animator and an Icon
			// image.
			WithText("Prefabs/AnimateText");
			WithText("Prefabs/AnimateGetCoin");
			WithText("Prefabs/UI/Hukidasi");
			TextAndIcon("Prefabs/AnimateText2");
			TextAndIcon("Prefabs/OtasukeText");
			// The path has a space, which the object name keeps: the root is named "StageChange
			// 1".
			Player.RegisterPrefab("Prefabs/Fade/StageChange 1", () =>
			{
				GameObject root = Obj(null, "StageChange 1");
				Obj(root, "sample", typeof(Text));
				return root;
			});
			Prefab("Prefabs/Effect/Front/Coin_box", typeof(CalcSuspendMoney));
			Player.RegisterPrefab("Prefabs/Surprise/SurpriseChara", () => Obj(null, "SurpriseChara", typeof(SurpriseChara), typeof(Animator), typeof(Collider)));
			Player.RegisterPrefab("Prefabs/BigMenu/ShareConf", () =>
			{
				GameObject root = Obj(null, "ShareConf", typeof(ShareConf), typeof(DeleteMe), typeof(Collider));
				Obj(root, "Image", typeof(RawImage));
				Obj(root, "Text", typeof(Text));
				Obj(root, "ShareClose", typeof(Collider));
				return root;
			});

			// Effects
			Player.RegisterPrefab("Prefabs/Effect/Front/EffectKO", () =>
			{
				GameObject root = Obj(null, "EffectKO");
				Obj(root, "Particle System", typeof(ParticleSystem));
				return root;
			});
			Prefab("Prefabs/Effect/Front/EffectHit");
			Prefab("Prefabs/Effect/Front/EffectZan1");
			Prefab("Prefabs/Effect/Front/EffectZan2");
			Prefab("Prefabs/Effect/Front/EffectZan3");
			Prefab("Prefabs/Effect/Front/Atk_00000_kai");
			Prefab("Prefabs/Effect/Front/EffectHitCritical");
			Prefab("Prefabs/Effect/Front/Button");
			Prefab("Prefabs/Effect/Front/Rebirth");
			Prefab("Prefabs/Effect/Fade/Bossappear");
			Prefab("Prefabs/Effect/Fade/tutorial");
			Prefab("Prefabs/Effect/Fade/Particle");
			// Prefab names each object by the part after the last '/', so "Front/Atk_10000_aura"
			// gives the path "Prefabs/Effect/Front/Atk_10000_aura" and an object named
			// "Atk_10000_aura".
			foreach (string skill in new[] { "Front/Atk_10000_aura", "Front/Atk_10000_hit", "Front/Skill_00002", "Front/Skill_00003", "Front/Skill_00005", "Front/Cutin_00000_bg", "Back/Skill_00003_aura", "Back/Skill_00005_aura", "Fade/Cutin" })
				Prefab("Prefabs/Effect/" + skill, typeof(Animator));

			// Sprite atlases and the names searched in them
			Player.RegisterSprites("Atlas/ShopItem", "1", "2", "3", "4", "on", "gold");
			// Numbers is inclusive: ArtIcon gets "0" to "20", 21 names, MisIcon gets 18 names and
			// SkillIconAin gets "1" to "6".
			Player.RegisterSprites("Atlas/ArtIcon", Numbers(0, 20));
			Player.RegisterSprites("Atlas/MisIcon", Numbers(0, 17));
			Player.RegisterSprites("Atlas/UI", "5menu", "coin", "soul", "artifact");
			Player.RegisterSprites("Atlas/SkillIconAin", Numbers(1, 6));
			Player.RegisterSprites("Atlas/EvoSkillIcon", EvoSkillIcons(master));
			Player.RegisterSprites("Image/Setting/Help", "help1", "help2", "help3");
			// Twelve names, On then Off for each bar button in order, such as ValMenuBtnOn and
			// ValMenuBtnOff.
			List<string> menuBtn = new List<string>();
			foreach (string btn in MenuBarButtons)
			{
				menuBtn.Add(btn + "On");
				menuBtn.Add(btn + "Off");
			}
			Player.RegisterSprites("Atlas/MenuBtn", menuBtn.ToArray());
		}

		/// <summary>A prefab of one object named as the path's last part.</summary>
		static void Prefab(string path, params Type[] types)
		{
			// The name is the substring after the last '/'; with no '/' LastIndexOf gives -1 and
			// the whole path is used. The same types array is passed on every call of the factory.
			Player.RegisterPrefab(path, () => Obj(null, path.Substring(path.LastIndexOf('/') + 1), types));
		}

		static void WithText(string path)
		{
			Player.RegisterPrefab(path, () =>
			{
				GameObject root = Obj(null, path.Substring(path.LastIndexOf('/') + 1));
				Obj(root, "Text", typeof(Text));
				return root;
			});
		}

		static void TextAndIcon(string path)
		{
			Player.RegisterPrefab(path, () =>
			{
				GameObject root = Obj(null, path.Substring(path.LastIndexOf('/') + 1), typeof(Animator));
				Obj(root, "Text", typeof(Text));
				Obj(root, "Icon", typeof(Image));
				return root;
			});
		}

		/// <summary>
		/// Both ends are included; from greater than to gives an empty array.
		/// </summary>
		static string[] Numbers(int from, int to)
		{
			List<string> names = new List<string>();
			for (int i = from; i <= to; i++) names.Add(i.ToString());
			return names.ToArray();
		}

		/// <summary>Every image id of the units (units.*.img).</summary>
		static SortedSet<string> UnitImages(JsonNode master)
		{
			// Each unit needs an img array; a unit without one leaves a null node and the AsArray
			// call fails. Ids are deduplicated and sorted, so a shared image yields one prefab.
			SortedSet<string> ids = new SortedSet<string>();
			foreach (KeyValuePair<string, JsonNode> unit in master["units"].AsObject())
				foreach (JsonNode img in unit.Value["img"].AsArray()) ids.Add(img.ToString());
			return ids;
		}

		/// <summary>Every icon of the evolution skills (units.*.icon).</summary>
		static string[] EvoSkillIcons(JsonNode master)
		{
			SortedSet<string> ids = new SortedSet<string>();
			foreach (KeyValuePair<string, JsonNode> unit in master["units"].AsObject())
				foreach (JsonNode icon in unit.Value["icon"].AsArray()) ids.Add(icon.ToString());
			// The set is copied into an array in its sorted order, with each icon name once.
			return new List<string>(ids).ToArray();
		}

		/// <summary>Every image id of the enemies: [name, image id] rows of waveEnemies, stageEnemies, spiritBoss and moneyBoss.</summary>
		static SortedSet<string> EnemyImages(JsonNode master)
		{
			// waveEnemies and stageEnemies are objects whose values are rows, and spiritBoss and
			// moneyBoss are arrays of rows; index 1 of each row is taken, and the set keeps one
			// copy of each id.
			SortedSet<string> ids = new SortedSet<string>();
			foreach (string table in new[] { "waveEnemies", "stageEnemies" })
				foreach (KeyValuePair<string, JsonNode> row in master[table].AsObject()) ids.Add(row.Value[1].ToString());
			foreach (string table in new[] { "spiritBoss", "moneyBoss" })
				foreach (JsonNode row in master[table].AsArray()) ids.Add(row[1].ToString());
			return ids;
		}
	}
}
