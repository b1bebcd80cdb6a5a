// Stand-in for the Unity engine: the player loop (simulated, deterministic time), the scenes and
// prefabs that the start program registers, destruction at the end of the frame, and the output
// lines of the game. Not part of Unity's API: the start program and the tests drive the game here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Player
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, string[]> spriteFolders = new Dictionary<string, string[]>();
		internal static int buildingAsset;
		internal static int suspended;
		internal static string pendingScene;
		internal static AsyncOperation pendingAsync;
		internal static bool quitRequested;

		/// <summary>Every line the game printed, in order.</summary>
		public static readonly List<string> Output = new List<string>();
		/// <summary>Exceptions thrown by the game's code (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static TextWriter Out = Console.Out;
		public static bool Quit { get { return quitRequested; } }

		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>A prefab under Resources: the builder makes its template once, when first loaded.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			prefabBuilders[path] = build;
		}

		/// <summary>The sprite names that Resources.LoadAll gives for a folder.</summary>
		public static void RegisterSprites(string folder, params string[] names)
		{
			spriteFolders[folder] = names;
		}

		internal static GameObject BuildPrefab(string path)
		{
			if (!prefabBuilders.TryGetValue(path, out Func<GameObject> build)) return null;
			buildingAsset++;
			try
			{
				return build();
			}
			finally
			{
				buildingAsset--;
			}
		}

		/// <summary>Clears every object, time, input, PlayerPrefs cache and output; saves go to dataDir.</summary>
		public static void Reset(string dataDir)
		{
			foreach (GameObject go in roots.ToArray()) DestroyTree(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			events.Clear();
			pendingScene = null;
			pendingAsync = null;
			quitRequested = false;
			Output.Clear();
			Exceptions.Clear();
			Time.Reset();
			Input.Clear();
			Resources.cache.Clear();
			Application.Reset(dataDir);
			PlayerPrefs.Reload();
			Random.InitState(0);
		}

		internal static IEnumerable<GameObject> AllLive()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in Walk(root)) yield return go;
		}

		static IEnumerable<GameObject> Walk(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject d in Walk(child.gameObject)) yield return d;
		}

		public static void Print(string line)
		{
			Output.Add(line);
			Out.WriteLine(line);
			Out.Flush();
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Print("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		/// <summary>Loads a scene now: the objects not kept by DontDestroyOnLoad go, the scene's layout is built.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("no scene " + name);
			foreach (GameObject go in roots.ToArray())
				if (!go.persistent) DestroyTree(go);
			Application.loadedLevelName = name;
			List<GameObject> before = roots.ToList();
			suspended++;
			try
			{
				build();
			}
			finally
			{
				suspended--;
			}
			foreach (GameObject go in roots.ToArray())
				if (!before.Contains(go)) Lifecycle.Refresh(go);
			FlushDestroyed();
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		internal static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queued) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go) DestroyTree(go);
			else if (obj is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb) Leave(mb);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			go.transform.Detach();
			List<GameObject> all = Walk(go).ToList();
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabledSent)
					{
						mb.enabledSent = false;
						Lifecycle.Send(mb, "OnDisable");
					}
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is MonoBehaviour mb) Leave(mb);
					c.destroyed = true;
				}
				g.destroyed = true;
			}
		}

		static void Leave(MonoBehaviour mb)
		{
			if (mb.enabledSent)
			{
				mb.enabledSent = false;
				Lifecycle.Send(mb, "OnDisable");
			}
			if (mb.awoken && !mb.destroyed) Lifecycle.Send(mb, "OnDestroy");
			mb.StopAllCoroutines();
			mb.CancelInvoke();
		}

		/// <summary>One frame: Start, Update, coroutines, Invoke, end of frame, destruction, scene change.</summary>
		public static void Frame()
		{
			Time.Advance();
			RunEvents();
			behaviours.RemoveAll(b => b.destroyed);
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour mb in all)
			{
				if (mb.destroyed || mb.started || !mb.isActiveAndEnabled) continue;
				mb.started = true;
				Lifecycle.Send(mb, "Start");
			}
			// LateUpdate is never sent in this stub, whereas Unity sends it after Update each
			// frame to every active and enabled behaviour that has it; FixedUpdate, which Unity
			// sends on its fixed time step, is not sent either.
			foreach (MonoBehaviour mb in all)
			{
				if (mb.destroyed || !mb.started || !mb.isActiveAndEnabled) continue;
				Lifecycle.Send(mb, "Update");
			}
			RunCoroutines(false);
			RunInvokes();
			Input.EndFrame();
			RunCoroutines(true);
			FlushDestroyed();
			if (pendingAsync != null && pendingAsync.allowSceneActivation && Time.frameCount > pendingAsync.startFrame)
			{
				pendingScene = pendingAsync.scene;
				pendingAsync.finished = true;
				pendingAsync = null;
			}
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready(endOfFrame)) c.Step();
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (Time.time < i.due || !invokes.Contains(i)) continue;
				if (i.repeat >= 0f) i.due += Math.Max(i.repeat, 0.0001f);
				else invokes.Remove(i);
				if (i.owner.destroyed) continue;
				System.Reflection.MethodInfo m = Lifecycle.FindMethod(i.owner.GetType(), i.method);
				if (m != null) Lifecycle.Invoke(i.owner, m, null);
			}
		}

		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.frameLength);
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		/// <summary>OnApplicationPause(true) to every component, the clock moves, then OnApplicationPause(false).</summary>
		public static void Pause()
		{
			SendAll("OnApplicationPause", true);
		}

		public static void Resume(float seconds)
		{
			Time.realtime += seconds;
			SendAll("OnApplicationPause", false);
			FlushDestroyed();
		}

		static void SendAll(string message, object value)
		{
			foreach (GameObject go in AllLive().ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Lifecycle.Send(mb, message, value);
		}

		internal static void RequestQuit()
		{
			PlayerPrefs.Save();
			quitRequested = true;
		}
	}
}
