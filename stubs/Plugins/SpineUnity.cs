// Stand-in for the spine-unity plug-in (2.x): SkeletonDataAsset, SkeletonRenderer and its
// SkeletonAnimation and SkeletonAnimator. Nothing is drawn; SkeletonAnimation only runs its
// Spine.AnimationState so that Complete fires.

using UnityEngine;

/// <summary>
/// A Spine skeleton asset. Only the name of its skeleton JSON is read by the game.
/// </summary>
public class SkeletonDataAsset : ScriptableObject {
	const string AssetSuffix = "_SkeletonData";

	TextAsset json;

	/// <summary>
	/// Never null: when nothing has set it, a TextAsset named after this asset's name less the
	/// suffix "_SkeletonData" (the asset "arrow_SkeletonData" was exported from "arrow").
	/// </summary>
	public TextAsset skeletonJSON {
		get {
			if (json == null) {
				string assetName = name ?? string.Empty;
				if (assetName.EndsWith(AssetSuffix)) {
					assetName = assetName.Substring(0, assetName.Length - AssetSuffix.Length);
				}
				json = new TextAsset(string.Empty);
				json.name = assetName;
			}
			return json;
		}
		set { json = value; }
	}
}

public class SkeletonRenderer : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;

	/// <summary>
	/// Rebuilds the skeleton from skeletonDataAsset. Nothing is built here.
	/// </summary>
	public virtual void Reset () {
	}
}

public class SkeletonAnimation : SkeletonRenderer {
	// Not copied by Instantiate in Unity: each instance has its own state.
	[System.NonSerialized]
	public Spine.AnimationState state = new Spine.AnimationState();

	/// <summary>
	/// Rebuilds the skeleton and starts a new, empty AnimationState (handlers of the old one are
	/// left behind with it).
	/// </summary>
	public override void Reset () {
		base.Reset();
		state = new Spine.AnimationState();
	}

	void Update () {
		state.Update(Time.deltaTime);
	}
}

public class SkeletonAnimator : SkeletonRenderer {
}
