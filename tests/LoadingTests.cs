// Scene "Loading": login, version check, master data, the bar, the buttons, the back key.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Harness;

namespace Tests
{
	/// <summary>
	/// NewGame loads scene Loading itself, so each test starts at login.
	/// </summary>
	public class LoadingTests
	{
		[Fact]
		public void StartLogsInFetchesMasterDataFillsTheBarAndShowsTheButtons()
		{
			NewGame();
			// The bar object goes away once loading is done, so its value is sampled every frame
			// for up to 600 frames, until StartBtn shows.
			float highest = 0f;
			for (int i = 0; i < 600 && Obj("LoadingCanvas/StartBtn") == null; i++)
			{
				Player.Frame();
				GameObject bar = Obj("LoadingCanvas/Loading(Clone)/Bar");
				if (bar != null)
				{
					highest = System.Math.Max(highest, bar.GetComponent<Slider>().value);
				}
			}
			Assert.Equal(100f, highest);
			Assert.NotNull(Obj("LoadingCanvas/StartBtn"));
			Assert.NotNull(Obj("LoadingCanvas/ContactBtn"));
			Assert.NotNull(Obj("LoadingCanvas/ReMasterBtn"));
			Assert.Null(Obj("LoadingCanvas/Loading(Clone)"));
			// A finished load leaves a member id, stored master data and a positive AWAKE_TIME in
			// PlayerPrefs.
			Assert.NotEqual("", PlayerPrefs.GetString(HttpManager.MEMBER_ID_KEY));
			Assert.True(PlayerPrefs.HasKey(HttpManager.MASTER_DATA_KEY));
			Assert.True(PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) > 0);
			NoExceptions();
		}

		[Fact]
		public void WithoutNetworkOnlyTheErrorWindowOpensAndRetryStartsAgain()
		{
			// The network is turned off before Loading loads, so login fails at once.
			NewGame(network: false);
			Run("wait 5");
			Assert.NotNull(Obj("LoadingCanvas/ErrorWindow"));
			Assert.Null(Obj("LoadingCanvas/StartBtn"));
			Assert.False(PlayerPrefs.HasKey(HttpManager.MASTER_DATA_KEY));

			// Turning the network back on and retrying completes the load and stores the master
			// data.
			Run("network on", "call LoadingCanvas GameStart.retryLoadingScene", "wait 5");
			Assert.Null(Obj("LoadingCanvas/ErrorWindow"));
			Assert.NotNull(Obj("LoadingCanvas/StartBtn"));
			Assert.True(PlayerPrefs.HasKey(HttpManager.MASTER_DATA_KEY));
			NoExceptions();
		}

		[Fact]
		public void ANewerRequiredVersionOpensForceUpdateAndTheStore()
		{
			NewGame();
			// The server's required version is raised right after NewGame, so the version check
			// fails and ForceUpdate shows in place of Start.
			Server.RequiredAppVersion = "9.0.0";
			Run("wait 5");
			Assert.NotNull(Obj("LoadingCanvas/ForceUpdate"));
			Assert.Null(Obj("LoadingCanvas/StartBtn"));

			Run("call LoadingCanvas GameStart.OpenUrlToStore");
			// Opening the store shows in the player output as an OpenURL line with the Android
			// store link.
			Assert.True(Printed("OpenURL: " + GameDefines.Define.STORE_URL_ANDROID));
		}

		[Fact]
		public void ReDownloadDropsTheVersionAndFetchesTheMasterDataAgain()
		{
			NewGame();
			Run("wait 5");
			// The master data is overwritten with "{}" so that a fetch after the reload can be
			// seen.
			PlayerPrefs.SetString(HttpManager.MASTER_DATA_KEY, "{}");

			// ReMDdata brings the loading bar back and keeps Start hidden until the fetch is done.
			Run("call LoadingCanvas GameStart.ReMDdata", "wait 0.5");
			Assert.NotNull(Obj("LoadingCanvas/Loading(Clone)/Bar"));
			Assert.Null(Obj("LoadingCanvas/StartBtn"));

			Run("wait 5");
			Assert.NotNull(Obj("LoadingCanvas/StartBtn"));
			Assert.NotEqual("{}", PlayerPrefs.GetString(HttpManager.MASTER_DATA_KEY));
			NoExceptions();
		}

		[Fact]
		public void ContactOpensAMailWithTheMemberId()
		{
			NewGame();
			// a member before this one: this install gets 4821, which the rest of the mail does not hold
			Server.SetGold("4820", 0);
			Run("wait 5", "call LoadingCanvas GameStart.PushContact");
			Assert.Equal("4821", PlayerPrefs.GetString(HttpManager.MEMBER_ID_KEY));
			// The last output line is the mailto link. Its body holds the member-id line, escaped
			// as by Uri.EscapeDataString.
			Assert.StartsWith("OpenURL: mailto:", Player.Output[Player.Output.Count - 1]);
			Assert.Contains("&body=" + Uri.EscapeDataString("会員ID : 4821\n"), Player.Output[Player.Output.Count - 1]);
		}

		[Fact]
		public void BackKeyTogglesTheCloseMenuOnceLoadedAndYesQuits()
		{
			NewGame();
			// The back key does nothing before loading is done.
			Run("key escape");
			Assert.Null(Obj("LoadingCanvas/AppliCloseMenu"));

			Run("wait 5", "key escape");
			Assert.NotNull(Obj("LoadingCanvas/AppliCloseMenu"));
			Run("key escape");
			Assert.Null(Obj("LoadingCanvas/AppliCloseMenu"));
			// No closes the menu without quitting.
			Run("key escape", "call LoadingCanvas/AppliCloseMenu AppliCloseMenu.PushNo");
			Assert.Null(Obj("LoadingCanvas/AppliCloseMenu"));

			Run("key escape", "call LoadingCanvas/AppliCloseMenu AppliCloseMenu.PushYes");
			Assert.True(Player.Quit);
		}

		[Fact]
		public void StartButtonShowsLoadingAndLoadsMain()
		{
			NewGame();
			// The small loading object shows as soon as Start is touched. Within a second Main is
			// loaded and LoadingCanvas is gone.
			Run("wait 5", "call LoadingCanvas/StartBtn StartBtn.TouchStart");
			Assert.NotNull(Obj("LoadingCanvas/loading"));
			Run("wait 1");
			Assert.Equal("Main", Application.loadedLevelName);
			Assert.Null(Obj("LoadingCanvas"));
		}
	}
}
