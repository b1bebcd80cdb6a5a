/*
 * Coroutine that moves a target's local position linearly from its current spot to pos over
 * slideTime (0.2 s), advancing once per frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// オブジェクトを指定位置(ローカル座標)まで滑らせる
/// </summary>
public class SlideObject : MonoBehaviour {

	// 移動にかける時間
	float slideTime = 0.2f;

	public IEnumerator DoSlider(GameObject target, Vector3 pos) {
		Vector3 start = target.transform.localPosition;
		float t = 0f;

		while (t < slideTime) {
			t += Time.deltaTime;
			// rate can pass 1 on the last frame; Mathf.Lerp clamps it.
			float rate = t / slideTime;
			target.transform.localPosition = new Vector3(
				Mathf.Lerp(start.x, pos.x, rate),
				Mathf.Lerp(start.y, pos.y, rate),
				Mathf.Lerp(start.z, pos.z, rate));
			yield return null;
		}

		// 最後はぴったり合わせる
		target.transform.localPosition = pos;
	}
}
