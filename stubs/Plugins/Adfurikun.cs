// Stand-in for the Adfurikun ads plug-in (AdfurikunUtility for interstitials,
// AdfurikunMovieRewardUtility for reward videos). It shows nothing: an interstitial is reported
// as not displayed, and a reward video "plays" nothing and is reported ready, started and
// finished through the callbacks the game handles.

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour {

	/// <summary>
	/// Shows no ad: calls back src's AdfurikunIntersAdNotDisplayed(index) at once.
	/// </summary>
	public void showIntersAd (GameObject src, int index) {
		if (src == null) return;
		src.SendMessage("AdfurikunIntersAdNotDisplayed", index);
	}
}

public class AdfurikunMovieRewardUtility : MonoBehaviour {
	// States sent as ArrayList [0] to MovieRewardCallback (the SDK's numbering).
	const int StatePrepareStarted = 0;
	const int StatePrepareFinished = 2;
	const int StatePlayStarted = 4;
	const int StatePlayFinished = 5;

	bool initialized;
	GameObject srcObject;
	// Callbacks wait for this object's next Update, as the SDK's come later than the call that
	// causes them: the game asks for the next video from inside the "finished" callback.
	List<int> pendingStates = new List<int>();

	/// <summary>
	/// Starts loading reward videos: once a src object is set, it hears 0 (preparing) then
	/// 2 (ready).
	/// </summary>
	public void initializeMovieReward () {
		initialized = true;
		if (srcObject != null) Prepare();
	}

	/// <summary>
	/// The object that gets MovieRewardCallback(ArrayList). After initializeMovieReward, it hears 0
	/// then 2.
	/// </summary>
	public void setMovieRewardSrcObject (GameObject src) {
		srcObject = src;
		if (initialized && srcObject != null) Prepare();
	}

	/// <summary>
	/// Plays nothing: reports 4 (started) then 5 (finished).
	/// </summary>
	public void playMovieReward () {
		pendingStates.Add(StatePlayStarted);
		pendingStates.Add(StatePlayFinished);
	}

	/// <summary>
	/// Loads the next video: reports 0 then 2 again.
	/// </summary>
	public void reloadMovieReward () {
		Prepare();
	}

	void Prepare () {
		pendingStates.Add(StatePrepareStarted);
		pendingStates.Add(StatePrepareFinished);
	}

	void Update () {
		if (pendingStates.Count == 0) return;
		// Callbacks caused by these wait for the next frame.
		int[] states = pendingStates.ToArray();
		pendingStates.Clear();
		foreach (int state in states) {
			if (srcObject == null) return;
			ArrayList vals = new ArrayList();
			vals.Add(state);
			srcObject.SendMessage("MovieRewardCallback", vals);
		}
	}
}
