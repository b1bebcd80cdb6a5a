// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool enabledSent;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Lifecycle.FindMethod(GetType(), methodName);
			if (m == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started");
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (owner == null || !owner.activeInHierarchy)
			{
				Player.Print("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Player.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Player.coroutines)
				if (c.owner == this && c.methodName == methodName) c.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Player.coroutines)
				if (c.owner == this) c.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			Player.invokes.Add(new Player.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Player.invokes.Add(new Player.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			Player.invokes.RemoveAll(i => i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Player.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly IEnumerator routine;
		internal bool done;
		object waitFor;
		int resumeFrame;
		float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal void Stop()
		{
			done = true;
		}

		internal bool WaitsForEndOfFrame
		{
			get { return waitFor is WaitForEndOfFrame; }
		}

		/// <summary>Whether this coroutine may go on now.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			// Time.time moves in fixed steps here, so a wait ends on the first frame whose step
			// total reaches the due time; how long that takes depends on targetFrameRate, not on
			// the wall clock.
			if (waitFor is WaitForSeconds) return Time.time >= resumeTime && Time.frameCount >= resumeFrame;
			if (waitFor is Coroutine c) return c.done && Time.frameCount >= resumeFrame;
			if (waitFor is AsyncOperation op) return op.isDone;
			return Time.frameCount >= resumeFrame;
		}

		internal void Step()
		{
			if (done) return;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				done = true;
				Player.ReportException(e);
				return;
			}
			if (!more || owner.destroyed)
			{
				done = true;
				return;
			}
			waitFor = routine.Current;
			resumeFrame = Time.frameCount + 1;
			if (waitFor is WaitForSeconds w) resumeTime = Time.time + w.seconds;
			else if (waitFor is IEnumerator nested)
			{
				waitFor = owner.StartCoroutine(nested);
				if (waitFor == null) done = true;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal bool finished;
		internal int startFrame = Time.frameCount;
		bool allow = true;

		public bool isDone { get { return finished; } }

		/// <summary>Loading takes a frame; then it stops at 0.9 until the scene may be activated.</summary>
		public float progress { get { return finished ? 1f : (Time.frameCount > startFrame ? 0.9f : 0f); } }

		public bool allowSceneActivation
		{
			get { return allow; }
			set { allow = value; }
		}
	}
}
