extern alias Server;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The game server stand-in, in-process, with the game pointed at it through GAME_SERVER.</summary>
public static class Net
{
	public static Server::GameServer Start()
	{
		Server::GameServer server = Server::GameServer.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
		return server;
	}

	/// <summary>Points the game at a local port where nothing listens.</summary>
	public static void Nowhere() { Start().Stop(); }

	public static void Stop(Server::GameServer server)
	{
		if (server != null) server.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
	}

	/// <summary>Runs frames until the condition holds, at most 5 s of real time.</summary>
	public static void Until(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 5000) { Engine.RunFrame(); Thread.Sleep(2); }
		Assert.True(done());
	}

	/// <summary>The JSON of the records stored from posts to the endpoint.</summary>
	public static string[] Posts(Server::GameServer server, string endpoint)
	{
		lock (server.Records) return server.Records.Where(r => r.Endpoint == endpoint).Select(r => r.Json).ToArray();
	}
}

/// <summary>SceneClearBonus after a stage clear: reward box, roulette, then retry, next stage or menu.</summary>
public class ClearBonusTests
{
	const string Main = "StageClearSceneManager/PanelMain/";
	static GameInformationStorage GIS { get { return GameInformationStorage.GetSharedInstance(); } }

	/// <summary>A stage of the difficulty cleared; the bonus scene loaded with the seed.</summary>
	static void Clear(int seed, DungeonType type, int stage, int index, params (DefineType, object)[] save)
	{
		Play.Start("SceneMain", save);
		GIS.SetSelectedDungeonType(type);
		GIS.SetSelectedDungeonStage(stage);
		GIS.SetSelectedDungeonIndex(index);
		UnityEngine.Random.InitState(seed);
		Play.Load("SceneClearBonus");
	}

	[Fact]
	public void BoxOpensOnARewardByDifficultyAndLevelSavedAtOnceAndSkipDoublesTheSpeed()
	{
		// seed: its reward's base range, icon and saved value
		foreach (var (seed, low, high, icon, key) in new[] { (1, 25, 29, "Icon_Gold", DefineType.UserGold), (2, 10, 12, "Icon_BlackSoul", DefineType.UserBlackSoul),
			(10, 60, 69, "Icon_Gold", DefineType.UserGold), (12, 1, 9, "Icon_RedSoul", DefineType.UserRedSoul) })
		{
			Clear(seed, DungeonType.Normal, 1, 4);
			int amount = (int)DefineManager.Instance().GetDefine(key) - (key == DefineType.UserRedSoul ? 10 : 1000);
			Assert.InRange(amount, (int)(low * 1.2f * 14), (int)(high * 1.2f * 14));
			UICamera.Press(Play.Find(Main + "AnchorCenter/Button (skip)"));
			Play.Wait(1.8f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Engine.Find(Main + "AnchorCenter/Button (skip)"));
			Assert.True(AudioManager.GetSharedInstance().GetAudioSource(Constants.SOUND_OPEN_BOX).isPlaying);
			Play.Wait(1.8f);
			Assert.Equal("[f0ebdc]" + amount, Play.Text(Main + "AnchorCenter/RewardObject/Label (Amount)"));
			Assert.Equal(icon, Play.Get<UISprite>(Main + "AnchorCenter/RewardObject/Sprite (Icon)").spriteName);
		}
	}

	/// <summary>Cleared and past the box: the roulette popup closed with cancel.</summary>
	static void Done(int seed, DungeonType type, int stage, int index, params (DefineType, object)[] save)
	{
		Clear(seed, type, stage, index, save);
		Play.Wait(7.5f);
		Play.Click(Main + "GashaponPopup/Button (cancel)");
	}

	static object Selected() { return (GIS.GetSelectedDungeonType(), GIS.GetSelectedDungeonStage(), GIS.GetSelectedDungeonIndex()); }

	[Fact]
	public void RouletteForTwoRedSoulsAddsTheMultipliedRewardAndWithoutThemOffersTheShop()
	{
		Clear(0, DungeonType.Easy, 0, 1);
		int amount = GIS.GetGold() - 1000;
		Play.Wait(7f);
		Assert.Null(Engine.Find(Main + "GashaponPopup"));
		Play.Wait(0.5f);
		Play.Click(Main + "GashaponPopup/Button (ok)");
		Assert.Equal(8, GIS.GetRedSoul());
		Assert.False(Play.Get<UIButton>(Main + "GashaponPopup/Button (ok)").isEnabled);
		Play.Wait(5.1f);
		Assert.Equal(1000 + amount * 2, GIS.GetGold());
		Assert.Contains((amount * 2).ToString(), Play.Text(Main + "GashaponPopup/Label"));
		Play.Click(Main + "GashaponPopup/Button (confirm)");
		Assert.Equal("[f0ebdc]" + amount * 2, Play.Text(Main + "AnchorCenter/RewardObject/Label (Amount)"));

		Clear(0, DungeonType.Easy, 0, 1, (DefineType.UserRedSoul, 1));
		Play.Wait(7.5f);
		Play.Click(Main + "GashaponPopup/Button (ok)");
		Play.Click("StageClearSceneManager/PanelPopup(Clone)/ButtonOk");
		Assert.Equal(1, GIS.GetRedSoul());
		Assert.NotNull(Engine.Find("StageClearSceneManager/PanelInapp(Clone)"));
	}

	[Fact]
	public void RetryReplaysTheStageNextStageMovesOnAndMenuReturns()
	{
		Done(1, DungeonType.Easy, 1, 3);
		Play.Click(Main + "AnchorCenter/Button (retry)");
		Assert.Equal((DungeonType.Easy, 1, 3), Selected());
		Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);
		Play.WaitForScene("9.SceneLoad", 0.1f);

		Done(1, DungeonType.Easy, 1, 8);
		Play.Click(Main + "AnchorCenter/Button (next_stage)");
		Assert.Equal((DungeonType.Easy, 2, 0), Selected());
		Play.WaitForScene("9.SceneLoad", 0.1f);
		Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);

		Done(1, DungeonType.Easy, 4, 8);
		Play.Click(Main + "AnchorCenter/Button (next_stage)");
		Assert.Equal((DungeonType.Normal, 0, 0), Selected());

		Done(1, DungeonType.Hard, 4, 8);
		Assert.Null(Engine.Find(Main + "AnchorCenter/Button (next_stage)"));
		Play.Click(Main + "AnchorCenter/Button (menu_scene)");
		Assert.Equal(SceneManager.SceneType.SCENE_MENU, SceneManager.Instance._nextScene);
		Play.WaitForScene("9.SceneLoad", 0.1f);
	}

	[Fact]
	public void SpecialOfferOpensOneClearInThree()
	{
		Done(1, DungeonType.Easy, 0, 0, (DefineType.ContinualPlay, 1));
		Assert.Null(Engine.Find("StageClearSceneManager/PanelInapp(Clone)"));
		for (int clear = 0; clear < 4; clear++)
		{
			Play.Load("SceneClearBonus");
			Play.Wait(7.5f);
			Play.Click(Main + "GashaponPopup/Button (cancel)");
			Assert.Equal(clear % 3 == 1, Engine.Find("StageClearSceneManager/PanelInapp(Clone)") != null);
		}
	}
}
