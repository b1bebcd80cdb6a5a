/*
 * Base MonoBehaviour whose static prefab loaders return the passed cached prefab when it is
 * non-null and otherwise load from Resources/Prefabs. It also has helpers that set or shift a
 * target's local x and y while keeping z.
 */
using UnityEngine;

/// <summary>
/// ゲーム内オブジェクトの基底クラス。
/// プレハブの取得(Resources/Prefabs/以下)と、ローカル座標の操作をまとめる。
/// </summary>
public class Token : MonoBehaviour
{
	// プレハブ取得。キャッシュがあればそれを返す
	public static GameObject GetPrefab(GameObject prefab, string name)
	{
		return prefab != null ? prefab : Resources.Load("Prefabs/" + name) as GameObject;
	}

	// フォルダ指定でプレハブ取得
	public static GameObject GetPrefabPass(GameObject prefab, string name, string path)
	{
		// SummonMenu's call with name MenuNodeSummon and path Node loads
		// Prefabs/Node/MenuNodeSummon.
		return prefab != null ? prefab : Resources.Load("Prefabs/" + path + "/" + name) as GameObject;
	}

	// 指定位置に置く
	public void SetPositionTarget(GameObject target, float x, float y)
	{
		target.transform.localPosition = new Vector3(x, y, target.transform.localPosition.z);
	}

	// 今の位置から動かす
	public void AddPositionTarget(GameObject target, float x, float y)
	{
		Vector3 pos = target.transform.localPosition;
		target.transform.localPosition = new Vector3(pos.x + x, pos.y + y, pos.z);
	}

	// 通信中表示
	public void NowLoading(bool show)
	{
		GameObject canvas = GameObject.Find("InfoCanvas");
		if (canvas == null || canvas.transform.FindChild("NowLoading") == null)
		{
			return;
		}
		canvas.transform.FindChild("NowLoading").gameObject.SetActive(show);
	}

	/// <summary>
	/// Write-only; read the position through localX.
	/// </summary>
	public float X
	{
		set { transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z); }
	}

	public float localX
	{
		get { return transform.localPosition.x; }
	}

	public float localY
	{
		get { return transform.localPosition.y; }
	}
}
