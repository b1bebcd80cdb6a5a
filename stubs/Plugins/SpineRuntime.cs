// Stand-in for the Spine runtime (spine-csharp 2.x): only the base classes and members that
// src/Spine/RotateTimeline.cs builds on (CurveTimeline, Skeleton, Bone, BoneData, ExposedList, Event,
// Animation.binarySearch), and AnimationState with SetAnimation and the Complete event for
// Character.cs. No skeleton data is read and nothing is drawn: every animation lasts a fixed
// AnimationState.AnimationDuration seconds.

using System;
using System.Collections.Generic;

namespace Spine {

	/// <summary>
	/// A list whose array is open to the caller: Items holds Count elements, then spare room.
	/// </summary>
	public class ExposedList<T> {
		public T[] Items;
		public int Count;

		public ExposedList () : this(4) {
		}

		public ExposedList (int capacity) {
			Items = new T[capacity];
		}

		public void Add (T item) {
			if (Count == Items.Length) {
				Array.Resize(ref Items, Math.Max(4, Items.Length * 2));
			}
			Items[Count++] = item;
		}
	}

	public class Event {
	}

	public class BoneData {
		public float rotation;
	}

	public class Bone {
		public BoneData data;
		public float rotation;

		public Bone (BoneData data) {
			if (data == null) throw new ArgumentNullException("data");
			this.data = data;
			rotation = data.rotation;
		}
	}

	public class Skeleton {
		public ExposedList<Bone> bones = new ExposedList<Bone>();
	}

	public class Animation {
		/// <summary>
		/// values holds frames of step floats, each frame starting with its time. Returns the index
		/// (a multiple of step, from step on) of the first frame after the first whose time is greater
		/// than target. The caller has made sure that target lies between the first and the last
		/// frame's time.
		/// </summary>
		public static int binarySearch (float[] values, float target, int step) {
			int low = 1;
			int high = values.Length / step - 1;
			while (low < high) {
				int middle = (low + high) >> 1;
				if (values[middle * step] > target) {
					high = middle;
				} else {
					low = middle + 1;
				}
			}
			return low * step;
		}
	}

	/// <summary>
	/// A timeline whose frames are eased by a curve per frame: linear unless set stepped.
	/// </summary>
	public abstract class CurveTimeline {
		protected const float LINEAR = 0, STEPPED = 1;

		// One curve type per frame: the curve from that frame to the next.
		private float[] curves;

		public CurveTimeline (int frameCount) {
			curves = new float[Math.Max(frameCount - 1, 0)];
		}

		public abstract void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

		public void SetLinear (int frameIndex) {
			curves[frameIndex] = LINEAR;
		}

		public void SetStepped (int frameIndex) {
			curves[frameIndex] = STEPPED;
		}

		/// <summary>
		/// percent (0 to 1) of the way from frame frameIndex to the next, eased by that frame's curve.
		/// </summary>
		public float GetCurvePercent (int frameIndex, float percent) {
			if (curves[frameIndex] == STEPPED) return 0;
			return percent;
		}
	}

	/// <summary>
	/// Plays animations by name on tracks. Each lasts AnimationDuration seconds; a non-looping one
	/// fires Complete once when it ends. Advanced by SkeletonAnimation's Update.
	/// </summary>
	public class AnimationState {
		public const float AnimationDuration = 0.5f;

		public delegate void CompleteDelegate (AnimationState state, int trackIndex, int loopCount);
		public event CompleteDelegate Complete;

		class TrackEntry {
			public string animationName;
			public bool loop;
			public float time;
			public bool completed;
		}

		List<TrackEntry> tracks = new List<TrackEntry>();

		public void SetAnimation (int trackIndex, string animationName, bool loop) {
			if (animationName == null) throw new ArgumentNullException("animationName");
			while (tracks.Count <= trackIndex) tracks.Add(null);
			TrackEntry entry = new TrackEntry();
			entry.animationName = animationName;
			entry.loop = loop;
			tracks[trackIndex] = entry;
		}

		internal void Update (float delta) {
			for (int i = 0; i < tracks.Count; i++) {
				TrackEntry entry = tracks[i];
				if (entry == null) continue;
				entry.time += delta;
				if (!entry.loop && !entry.completed && entry.time >= AnimationDuration) {
					entry.completed = true;
					if (Complete != null) Complete(this, i, 1);
				}
			}
		}
	}
}
