/*
 * Builds hero units in numbered slots: on start from the player's saved summon list, and later
 * through the public InitHeroParam coroutine. Each unit takes the next value of the player's
 * shared NowUnitWaku counter. That slot picks the unit's position, its sorting order and its
 * menu-node index. Each unit gets a place object under Heros, which holds the image prefab and a
 * Character component, plus a node in the scroll view's Content. Start must run first, because
 * InitHeroParam reads the fields it sets.
 */
using System;
using System.Collections;
using UnityEngine;

public class AinControl : Token
{
	private UsuallyFind Usually;

	private PlayerParam Player;

	private GameObject ScrollViewAin;

	private GameObject Heros;

	private GameParam Game;

	private void Start()
	{
		this.Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		this.Heros = GameObject.Find("Heros").gameObject;
		this.ScrollViewAin = GameObject.Find("ScrollMenuMain").transform.FindChild("ScrollViewAin").gameObject;
		this.Player = this.Usually.Player;
		this.Game = this.Usually.Game;
		this.LoadSummonUnits();
	}

	private void LoadSummonUnits()
	{
		if (this.Player.summonUnits.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < this.Player.summonUnits.Count; i++)
		{
			int unitId = this.Player.summonUnits[i];
			// The evolution stage is loaded per unit id and selects the image. isEffect is false,
			// so restoring units neither scrolls the list nor plays particles.
			int evoNum = SingletonMonoBehaviour<SaveManager>.Instance.LoadUnitData(unitId.ToString());
			base.StartCoroutine(this.InitHeroParam(unitId, evoNum, false));
		}
		// Unity runs each coroutine up to its first yield inside StartCoroutine, so every unit is
		// already built before the mark is shown.
		this.Player.DispSummonMark();
	}

	public IEnumerator InitHeroParam(int id, int evoNum, bool isEffect = true)
	{
		// The counter is raised before use, so if it starts at 0 the first unit takes row 1 of the
		// slot tables.
		this.Player.NowUnitWaku++;
		int imgId = this.Game.unitImg[id][evoNum];
		int NowWaku = this.Player.NowUnitWaku;
		float[,] pos_list = this.Player.UnitWakuPlace;
		Vector3 now_pos = new Vector3(pos_list[NowWaku, 0], pos_list[NowWaku, 1], 0f);
		GameObject _prefab = null;
		_prefab = Token.GetPrefabPass(_prefab, "Hero", "CharaPlace");
		GameObject TypePrefab = (GameObject)UnityEngine.Object.Instantiate(_prefab, now_pos, Quaternion.identity);
		TypePrefab.name = id.ToString();
		// Passing false keeps now_pos as a position local to Heros rather than a world position.
		TypePrefab.transform.SetParent(this.Heros.transform, false);
		_prefab = null;
		_prefab = Token.GetPrefabPass(_prefab, imgId.ToString(), "Unit");
		GameObject HeroPrefab = UnityEngine.Object.Instantiate<GameObject>(_prefab);
		HeroPrefab.name = id.ToString();
		HeroPrefab.transform.SetParent(TypePrefab.transform, false);
		HeroPrefab.transform.GetComponent<MeshRenderer>().sortingOrder = this.Player.UnitWakuOrder[NowWaku];
		Character character = TypePrefab.AddComponent<Character>();
		character.InitParam();
		_prefab = null;
		_prefab = Token.GetPrefabPass(_prefab, "MenuNodeAin", "Node");
		GameObject Node = UnityEngine.Object.Instantiate<GameObject>(_prefab);
		Node.name = id.ToString();
		Node.transform.SetParent(this.ScrollViewAin.transform.FindChild("Content").gameObject.transform, false);
		Node.transform.SetSiblingIndex(this.Player.NowUnitWaku);
		if (isEffect)
		{
			Vector2 pos = this.ScrollViewAin.transform.FindChild("Content").GetComponent<RectTransform>().anchoredPosition;
			// Scrolls 110 units per slot. For example, slot 3 gives y = 330.
			pos.y = this.Player.NowUnitWaku * 110f;
			this.ScrollViewAin.transform.FindChild("Content").GetComponent<RectTransform>().anchoredPosition = pos;
			base.StartCoroutine(EffectManager.Instance.Particle(Node.gameObject, Node.gameObject.transform.FindChild("ThumNail").GetComponent<RectTransform>()));
		}
		yield return 0;
		yield break;
	}
}
