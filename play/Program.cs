// The start: the game-server stand-in at the URL of the setting (its data and clock in the save
// folder, the engine's simulated time its clock), the layout of the scenes and prefabs, the scene
// "Loading", then stdin to the console.
using System;
using UnityEngine;

namespace Play
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			GameServer.Server server = StartServer();
			Layout.Register();
			Player.LoadScene("Loading");
			Player.RunConsole(Console.In);
			server.Stop();
		}

		/// <summary>The game-server stand-in at the URL of the setting, its data in the save folder, the engine's simulated time its clock.</summary>
		public static GameServer.Server StartServer()
		{
			return GameServer.Server.Start(Layout.HostUrl(), Application.persistentDataPath, () => Time.realtimeSinceStartup);
		}
	}
}
