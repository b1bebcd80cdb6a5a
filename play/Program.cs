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
			GameServer.Server server = GameServer.Server.Start(Layout.HostUrl(), Application.persistentDataPath, () => Time.realtimeSinceStartup);
			Layout.Register();
			Player.LoadScene("Loading");
			Player.RunConsole(Console.In);
			server.Stop();
		}
	}
}
