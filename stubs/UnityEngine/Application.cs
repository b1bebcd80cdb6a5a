// Stand-in for the Unity engine: Application, Time, Screen, Debug, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		static int frameRate = -1;
		static string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save";

		public static string loadedLevelName { get; internal set; }
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		internal static void Reset(string dir)
		{
			dataDir = dir;
			frameRate = -1;
			loadedLevelName = null;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static int targetFrameRate
		{
			get { return frameRate; }
			set { frameRate = value; }
		}

		public static string persistentDataPath
		{
			get
			{
				// Unlike Unity, which gives a folder chosen for the app by the platform, this stub
				// uses the folder named by GAME_DATA_DIR, or "save" under the working directory,
				// and creates it on every read.
				Directory.CreateDirectory(dataDir);
				return Path.GetFullPath(dataDir);
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				// In Unity the cache folder is a separate location; here it is a "cache" folder
				// inside persistentDataPath.
				string p = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>Switches scene at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			Player.pendingScene = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { scene = name };
			Player.pendingAsync = op;
			return op;
		}

		public static void Quit()
		{
			Player.Print("Application.Quit");
			Player.RequestQuit();
		}

		public static void OpenURL(string url)
		{
			// No browser is opened, unlike Unity; the address is only printed.
			Player.Print("OpenURL: " + url);
		}
	}

	public static class Time
	{
		internal static float realtime;
		static float scaledTime;
		static int frames;
		static float delta;
		static float scale = 1f;

		internal static float frameLength
		{
			// Frames are fixed steps rather than measured real time as in Unity: targetFrameRate
			// 30 gives 1/30 s a frame, and the default of -1 gives 1/60 s.
			get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
		}

		internal static void Reset()
		{
			realtime = scaledTime = delta = 0f;
			frames = 0;
			scale = 1f;
		}

		internal static void Advance()
		{
			frames++;
			delta = frameLength * scale;
			scaledTime += delta;
			// realtimeSinceStartup counts these fixed steps, unscaled by timeScale, instead of the
			// wall clock that Unity reads.
			realtime += frameLength;
		}

		public static float deltaTime { get { return delta; } }
		public static float time { get { return scaledTime; } }
		public static int frameCount { get { return frames; } }
		public static float realtimeSinceStartup { get { return realtime; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed here, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static int sleepTimeout { get; set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Player.Print(message == null ? "Null" : message.ToString());
		}
	}

	/// <summary>Ints, floats and strings in one JSON file under persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonNode> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Dictionary<string, JsonNode> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, JsonNode>();
				if (File.Exists(FilePath))
				{
					JsonObject o = JsonNode.Parse(File.ReadAllText(FilePath)).AsObject();
					foreach (KeyValuePair<string, JsonNode> kv in o) values[kv.Key] = kv.Value?.DeepClone();
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void SetInt(string key, int value) { Values[key] = JsonValue.Create(value); }
		public static void SetString(string key, string value) { Values[key] = JsonValue.Create(value ?? ""); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonNode n) && n is JsonValue v && v.TryGetValue(out int i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonNode n) && n is JsonValue v && v.TryGetValue(out string s) ? s : defaultValue;
		}

		public static void Save()
		{
			JsonObject o = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> kv in Values) o[kv.Key] = kv.Value?.DeepClone();
			File.WriteAllText(FilePath, o.ToJsonString());
		}
	}

	/// <summary>
	/// Prefabs registered by the start program, TextAssets from Resources/PATH.txt and ScriptableObjects
	/// from Resources/PATH.json beside the game's assembly; art that no file holds is a blank placeholder.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly Type[] art = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(RuntimeAnimatorController) };

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue((path, type), out Object found)) return found;
			Object o = Find(path, type);
			if (o != null) cache[(path, type)] = o;
			return o;
		}

		static Object Find(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = Player.BuildPrefab(path);
				if (prefab != null) return prefab;
			}
			string file = Path.Combine(Root, path);
			if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
				return new TextAsset(File.ReadAllText(file + ".txt")) { name = Path.GetFileName(path) };
			if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
			{
				JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
				Object so = (Object)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), type, options);
				so.name = Path.GetFileName(path);
				return so;
			}
			// Unity returns null for an asset that no file holds; this stub returns a blank object
			// of the asked type for art and for ScriptableObject subclasses, unless the path is
			// empty.
			if (art.Contains(type) || (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject)))
			{
				if (path.Length == 0) return null;
				Object placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = Path.GetFileName(path);
				return placeholder;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			// Unity loads every asset in the folder; here only sprites of folders the start
			// program registered are found, and anything else gives an empty array.
			if (!Player.spriteFolders.TryGetValue(path, out string[] names) || !typeof(T).IsAssignableFrom(typeof(Sprite)))
				return new T[0];
			return names.Select(n => (T)Load(path + "/" + n, typeof(Sprite))).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { finished = true };
		}
	}
}
