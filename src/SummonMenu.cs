/*
 * Rebuilds the summon list under Content with one node per unit ID from unitData, in ascending
 * order, reusing existing nodes found by their ID name. Units already in summonUnits have their
 * node destroyed, and IDs 73 to 79 are flagged to CheckSummonNode as purchasable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 召喚メニュー: まだ召喚していないなかまを1体1ノードで並べる (BigMenus/SummonMenu)
/// </summary>
public class SummonMenu : MonoBehaviour {

	// 購入ユニットのID
	const int BUY_UNIT_MIN = 73;
	const int BUY_UNIT_MAX = 79;

	UsuallyFind Usually;
	GameObject Content;
	GameObject nodePrefab;

	/// <summary>
	/// ノードを作り直す (CharacterBtn.OpenSummonMenuから)
	/// </summary>
	public void InitParam() {
		// 閉じた時は何もしない (ノードはSummonMenuをFindするので開いている時だけ)
		if (!gameObject.activeInHierarchy) {
			return;
		}

		// A null Content marks the first call, when the lookups are cached.
		if (Content == null) {
			Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
			Content = transform.FindChild("Content").gameObject;
			nodePrefab = Token.GetPrefabPass(nodePrefab, "MenuNodeSummon", "Node");
		}

		// マスタのID順
		List<int> ids = new List<int>(Usually.Game.unitData.Keys);
		ids.Sort();

		foreach (int id in ids) {
			Transform node = Content.transform.FindChild(id.ToString());

			// 召喚済みは出さない
			if (Usually.Player.summonUnits.IndexOf(id) >= 0) {
				if (node != null) {
					// Unity's Destroy runs at the end of the frame, so the node remains findable
					// until then.
					Destroy(node.gameObject);
				}
				continue;
			}

			if (node == null) {
				GameObject Obj = Instantiate(nodePrefab);
				Obj.transform.SetParent(Content.transform, false);
				Obj.name = id.ToString();
				node = Obj.transform;
			}

			node.GetComponent<CheckSummonNode>().InitParam(id >= BUY_UNIT_MIN && id <= BUY_UNIT_MAX);
		}
	}
}
