// Stand-in for the iTween plug-in: MoveTo and ShakePosition as tweens run by an iTween component
// added to the target, advanced in its Update by Time.deltaTime; Stop removes them. Keys read:
// "x", "y", "time", "delay", "islocal". Movement is linear (no ease types). Shaking is
// deterministic (no random numbers, so UnityEngine.Random's sequence is left to the game).

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {

	enum Kind { None, Move, Shake }

	// Running tweens of every object, so that Stop finds all of an object's tweens.
	static List<iTween> tweens = new List<iTween>();

	Kind kind = Kind.None;
	GameObject target;
	bool isLocal;
	float time;
	float delay;
	float elapsed;
	bool running;
	bool stopped;
	// Move: the given target x and y (null when not given). Shake: the amounts.
	float? toX;
	float? toY;
	Vector3 from;
	int shakeFrame;

	/// <summary>
	/// Makes a Hashtable from key, value pairs.
	/// </summary>
	public static Hashtable Hash (params object[] args) {
		if (args.Length % 2 != 0) {
			throw new ArgumentException("iTween.Hash requires an even number of arguments");
		}
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>
	/// Moves the object to "x", "y" (its z is kept): at once when "time" is 0 or absent, else over
	/// "time" seconds after "delay" seconds. "islocal" true moves localPosition, else position.
	/// </summary>
	public static void MoveTo (GameObject target, Hashtable args) {
		float time = GetFloat(args, "time", 0f);
		float delay = GetFloat(args, "delay", 0f);
		iTween tween = Create(target, Kind.Move, args);
		if (time <= 0f && delay <= 0f) {
			// Done at once: like a tween that ends on its first step.
			tween.Begin();
			tween.Finish();
		}
	}

	/// <summary>
	/// Shakes the object's position by up to "x", "y" for "time" seconds, the shake dying down,
	/// then puts it back where it started.
	/// </summary>
	public static void ShakePosition (GameObject target, Hashtable args) {
		Create(target, Kind.Shake, args);
	}

	/// <summary>
	/// Stops the object's tweens where they are and removes them.
	/// </summary>
	public static void Stop (GameObject target) {
		foreach (iTween tween in tweens.ToArray()) {
			if (ReferenceEquals(tween.target, target)) {
				tween.Dispose();
			}
		}
	}

	static iTween Create (GameObject target, Kind kind, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.target = target;
		tween.isLocal = GetBool(args, "islocal", false);
		tween.time = GetFloat(args, "time", 0f);
		tween.delay = GetFloat(args, "delay", 0f);
		if (args.ContainsKey("x")) tween.toX = GetFloat(args, "x", 0f);
		if (args.ContainsKey("y")) tween.toY = GetFloat(args, "y", 0f);
		tweens.Add(tween);
		return tween;
	}

	static float GetFloat (Hashtable args, string key, float defaultValue) {
		if (args == null || !args.ContainsKey(key) || args[key] == null) return defaultValue;
		return Convert.ToSingle(args[key]);
	}

	static bool GetBool (Hashtable args, string key, bool defaultValue) {
		if (args == null || !args.ContainsKey(key) || args[key] == null) return defaultValue;
		return Convert.ToBoolean(args[key]);
	}

	void Update () {
		if (kind == Kind.None || stopped) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!running) Begin();
		float percent = time <= 0f ? 1f : (elapsed - delay) / time;
		if (percent >= 1f) {
			Finish();
			return;
		}
		if (kind == Kind.Move) {
			Vector3 to = MoveTarget();
			SetPosition(new Vector3(from.x + (to.x - from.x) * percent, from.y + (to.y - from.y) * percent, from.z));
		} else {
			// Alternates sides each frame, by an amount that dies down to nothing.
			float side = (shakeFrame++ % 2 == 0) ? 1f : -1f;
			float amount = (1f - percent) * side;
			SetPosition(new Vector3(from.x + (toX ?? 0f) * amount, from.y + (toY ?? 0f) * amount, from.z));
		}
	}

	// Starts the tween: takes the start position, and replaces a running tween of the same kind on
	// the object, as iTween does. A new shake keeps the start of the shake it replaces, so the object
	// still comes back to where it rested.
	void Begin () {
		running = true;
		from = GetPosition();
		foreach (iTween other in tweens.ToArray()) {
			if (!ReferenceEquals(other, this) && other.running && other.kind == kind && ReferenceEquals(other.target, target)) {
				if (kind == Kind.Shake && other.isLocal == isLocal) from = other.from;
				other.Dispose();
			}
		}
	}

	void Finish () {
		if (kind == Kind.Move) {
			SetPosition(MoveTarget());
		} else {
			SetPosition(from);
		}
		Dispose();
	}

	Vector3 MoveTarget () {
		return new Vector3(toX ?? from.x, toY ?? from.y, from.z);
	}

	Vector3 GetPosition () {
		return isLocal ? target.transform.localPosition : target.transform.position;
	}

	void SetPosition (Vector3 position) {
		if (isLocal) {
			target.transform.localPosition = position;
		} else {
			target.transform.position = position;
		}
	}

	void Dispose () {
		stopped = true;
		tweens.Remove(this);
		Destroy(this);
	}

	void OnDestroy () {
		tweens.Remove(this);
	}
}
