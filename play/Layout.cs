// The layout: what the scenes "Loading" and "Main" and the prefabs under Resources hold, as far as
// the scripts look it up (GameObject.Find, FindChild, children), with the components they read and
// which objects start inactive. No art, positions or sizes. The start and the tests both use it.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Layout
	{
		/// <summary>The game server's URL from the setting src/Resources/Settings/HostUrl.txt.</summary>
		public static string HostUrl()
		{
			return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Settings", "HostUrl.txt")).Trim();
		}

		public static void Register()
		{
			Player.RegisterScene("Loading", Loading);
			Player.RegisterScene("Main", MainScene);
			RegisterPrefabs();
		}

		static GameObject Obj(GameObject parent, string name, params Type[] types)
		{
			GameObject go = new GameObject(name, types);
			if (parent != null)
			{
				go.transform.SetParent(parent.transform, false);
			}
			return go;
		}

		static GameObject Off(GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		static void Loading()
		{
			Obj(null, "Main Camera", typeof(Camera));
			Obj(null, "HttpManager", typeof(HttpManager));
			Obj(null, "SaveManager", typeof(SaveManager));
			Obj(null, "AudioManager", typeof(AudioManager));
			GameObject canvas = Obj(null, "LoadingCanvas", typeof(Canvas), typeof(GameStart));
			Off(Obj(canvas, "ErrorWindow"));
			Off(Obj(canvas, "ForceUpdate"));
			Off(Obj(canvas, "ContactBtn", typeof(Button)));
			Off(Obj(canvas, "ReMasterBtn", typeof(Button)));
			Off(Obj(canvas, "AppliCloseMenu", typeof(AppliCloseMenu)));
			Off(Obj(canvas, "loading"));
		}

		static void RegisterPrefabs()
		{
			Player.RegisterPrefab("Prefabs/UIParts/Loading", () =>
			{
				GameObject root = Obj(null, "Loading");
				Obj(root, "Bar", typeof(Slider));
				return root;
			});
			Player.RegisterPrefab("Prefabs/UIParts/StartBtn", () => Obj(null, "StartBtn", typeof(Button), typeof(StartBtn)));
			RegisterMainPrefabs();
		}
	}
}
