/*
 * Fills the mission list with one node per entry in Mission.missionList. Start takes the
 * MissionStatus from UsuallyFind, loads the mission icons, and then starts DispNode. DispNode
 * creates every node in one frame and then yields once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine.UI;


public class MissionMenu : Token {
	private UsuallyFind Usually;
	private MissionStatus Mission;
	GameObject _prefab;
	Sprite[] missionIcons;

	// Use this for initialization
	void Start () {
		Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
		Mission = Usually.Mission;

		missionIcons = Resources.LoadAll<Sprite>("Atlas/MisIcon");

		StartCoroutine(DispNode());
	}

	IEnumerator DispNode() {
		GameObject Content = transform.FindChild ("MissionMenu/ScrollViewBig/Content").gameObject;
		_prefab = null;
		_prefab = GetPrefabPass (_prefab, "MenuNodeMis", "Node");
		for(var n = 0; n < Mission.missionList.Length; n++){
			// The index string serves both as the node's name and as the icon sprite name, so
			// entry 0 uses the sprite named "0".
			var nameG = n.ToString ();
			var _node = Instantiate (_prefab);
			_node.name = nameG;
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position under Content.
			_node.transform.SetParent(Content.transform, false);

			_node.transform.FindChild ("ThumNail").GetComponent<Image>().sprite = System.Array.Find (missionIcons, sprite => sprite.name.Equals (nameG));
		}
		yield return null;
	}
}
