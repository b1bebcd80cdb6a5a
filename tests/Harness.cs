// Runs the game as the start program does (server stand-in, layout, scene "Loading", console
// commands) with a fresh save folder per test.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public static class Harness
	{
		static GameServer.Server server;

		public static GameServer.Server Server
		{
			get { return server; }
		}

		/// <summary>A new install: empty saves, a new server, the scene "Loading".</summary>
		public static void NewGame(bool network = true)
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			if (server == null) Play.Layout.Register();
			else server.Stop();
			Player.Out = TextWriter.Null;
			Player.Reset(dir);
			StartServer();
			if (!network)
			{
				Run("network off");
			}
			Player.LoadScene("Loading");
		}

		/// <summary>The start program run again on the same save folder: objects go, the saves and the server's data stay.</summary>
		public static void Restart()
		{
			Run("quit");
			server.Stop();
			Player.Reset(Application.persistentDataPath);
			StartServer();
			Player.LoadScene("Loading");
		}

		static void StartServer()
		{
			server = Play.Program.StartServer();
		}

		public static void Run(params string[] commands)
		{
			foreach (string c in commands)
			{
				Player.Execute(c);
			}
		}

		/// <summary>Loading until the Start button, then the Start button and the scene "Main".</summary>
		public static void StartMain()
		{
			Run("wait 5", "call LoadingCanvas/StartBtn StartBtn.TouchStart", "wait 2");
			Assert.Equal("Main", Application.loadedLevelName);
		}

		/// <summary>The hero, the player's state and the missions in scene "Main".</summary>
		public static Unit Hero { get { return Get<Unit>("UnitCanvas/valkiry"); } }
		public static PlayerParam Param { get { return Get<PlayerParam>("PlayerParam"); } }
		public static MissionStatus Mission { get { return Get<MissionStatus>("PlayerParam"); } }

		/// <summary>The member id that the game server gave this install.</summary>
		public static string Member()
		{
			return PlayerPrefs.GetString(HttpManager.MEMBER_ID_KEY);
		}

		public static GameObject Obj(string path)
		{
			return GameObject.Find(path);
		}

		public static T Get<T>(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.True(go != null, "no active object " + path);
			return go.GetComponent<T>();
		}

		public static string Text(string path)
		{
			return Get<Text>(path).text;
		}

		public static bool Printed(string part)
		{
			return Player.Output.Any(l => l.Contains(part));
		}

		public static void NoExceptions()
		{
			Assert.True(Player.Exceptions.Count == 0, string.Join("\n", Player.Exceptions.Select(e => e.ToString())));
		}
	}
}
