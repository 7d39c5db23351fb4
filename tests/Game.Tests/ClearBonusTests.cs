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
		// The limit is wall-clock time, not game time. The 2 ms sleep gives HTTP tasks on other
		// threads room to finish between frames. The condition is checked once more after the
		// loop, so a timeout fails here.
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 5000) { Engine.RunFrame(); Thread.Sleep(2); }
		Assert.True(done());
	}

	/// <summary>The JSON of the records stored from posts to the endpoint.</summary>
	public static string[] Posts(Server::GameServer server, string endpoint)
	{
		// The list is filtered under a lock on itself and copied with ToArray. The caller gets a
		// snapshot that later posts do not change.
		lock (server.Records) return server.Records.Where(r => r.Endpoint == endpoint).Select(r => r.Json).ToArray();
	}
}

/// <summary>SceneClearBonus after a stage clear: reward box, roulette, then retry, next stage or menu.</summary>
public class ClearBonusTests
{
	/// <summary>
	/// The path prefix under which the bonus scene's main panel is found.
	/// </summary>
	const string Main = "StageClearSceneManager/PanelMain/";
	static GameInformationStorage GIS { get { return GameInformationStorage.GetSharedInstance(); } }

	/// <summary>A stage of the difficulty cleared; the bonus scene loaded with the seed.</summary>
	static void Clear(int seed, DungeonType type, int stage, int index, params (DefineType, object)[] save)
	{
		// The selection is set after the start scene and before the bonus scene loads, with the
		// seed set right before the load. The reward rolled at scene start is therefore the same
		// on every run with a given seed.
		Play.Start("SceneCharacterSelection", save);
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
			// The reward is the saved value minus the start amount, which is 10 for red souls and
			// 1000 otherwise. For seed 1 the gold range 25 to 29 times 1.2 times 14 gives 420 to
			// 487.
			int amount = (int)DefineManager.Instance().GetDefine(key) - (key == DefineType.UserRedSoul ? 10 : 1000);
			Assert.InRange(amount, (int)(low * 1.2f * 14), (int)(high * 1.2f * 14));
			// After skip and 1.8 s the time scale is 1 again, the skip button is gone and the box
			// sound plays. A further 1.8 s reaches the shown reward.
			UICamera.Press(Play.Find(Main + "AnchorCenter/Button (skip)"));
			Play.Wait(1.8f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(Engine.Find(Main + "AnchorCenter/Button (skip)"));
			Assert.True(AudioManager.GetSharedInstance().GetAudioSource(Constants.SOUND_OPEN_BOX).isPlaying);
			Play.Wait(1.8f);
			// Labels carry a colour tag ahead of their text, so the expected string is that tag
			// followed by the number.
			Assert.Equal("[f0ebdc]" + amount, Play.Text(Main + "AnchorCenter/RewardObject/Label (Amount)"));
			Assert.Equal(icon, Play.Get<UISprite>(Main + "AnchorCenter/RewardObject/Sprite (Icon)").spriteName);
		}
	}

	/// <summary>Cleared and past the box: the roulette popup closed with cancel.</summary>
	static void Done(int seed, DungeonType type, int stage, int index, params (DefineType, object)[] save)
	{
		// 7.5 s is past the box and past the point where the roulette popup appears. The test
		// below shows the popup is still absent at 7 s.
		Clear(seed, type, stage, index, save);
		Play.Wait(7.5f);
		Play.Click(Main + "GashaponPopup/Button (cancel)");
	}

	/// <summary>
	/// Returned as one tuple so that a single Assert.Equal compares type, stage and index together.
	/// </summary>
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
		// Accepting the roulette spends two of the ten starting red souls at once. The ok button
		// is disabled so the spin cannot be started twice.
		Assert.Equal(8, GIS.GetRedSoul());
		Assert.False(Play.Get<UIButton>(Main + "GashaponPopup/Button (ok)").isEnabled);
		Play.Wait(5.1f);
		// After the spin the gold holds the reward twice. For example, a reward of 100 leaves
		// 1200, and the main label then shows 200.
		Assert.Equal(1000 + amount * 2, GIS.GetGold());
		Assert.Contains((amount * 2).ToString(), Play.Text(Main + "GashaponPopup/Label"));
		Play.Click(Main + "GashaponPopup/Button (confirm)");
		Assert.Equal("[f0ebdc]" + amount * 2, Play.Text(Main + "AnchorCenter/RewardObject/Label (Amount)"));

		// Saved with a single red soul, the ok button leads through a popup to the in-app panel,
		// and the soul count stays 1.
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
		// Retry keeps difficulty, stage and index as they were and asks for the game scene.
		Assert.Equal((DungeonType.Easy, 1, 3), Selected());
		Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);
		Play.WaitForScene("9.SceneLoad", 0.1f);

		Done(1, DungeonType.Easy, 1, 8);
		Play.Click(Main + "AnchorCenter/Button (next_stage)");
		// From index 8, next stage moves to the following stage at index 0: Easy 1 becomes Easy 2.
		Assert.Equal((DungeonType.Easy, 2, 0), Selected());
		Play.WaitForScene("9.SceneLoad", 0.1f);
		Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);

		Done(1, DungeonType.Easy, 4, 8);
		Play.Click(Main + "AnchorCenter/Button (next_stage)");
		// Past Easy stage 4, next stage rolls over to the next difficulty: Normal, stage 0, index
		// 0.
		Assert.Equal((DungeonType.Normal, 0, 0), Selected());

		Done(1, DungeonType.Hard, 4, 8);
		// At Hard stage 4 there is no next stage, so only the menu button is left.
		Assert.Null(Engine.Find(Main + "AnchorCenter/Button (next_stage)"));
		Play.Click(Main + "AnchorCenter/Button (menu_scene)");
		Assert.Equal(SceneManager.SceneType.SCENE_MENU, SceneManager.Instance._nextScene);
		Play.WaitForScene("9.SceneLoad", 0.1f);
	}

	[Fact]
	public void SpecialOfferOpensOneClearInThree()
	{
		// ContinualPlay starts at 1 and the first clear shows no offer.
		Done(1, DungeonType.Easy, 0, 0, (DefineType.ContinualPlay, 1));
		Assert.Null(Engine.Find("StageClearSceneManager/PanelInapp(Clone)"));
		for (int clear = 0; clear < 4; clear++)
		{
			// Reloading the scene without a new start keeps the saved state, so the count carries
			// over. Counting the clear in Done, the offer opens only on the third of the five
			// clears, at clear 1 of the loop.
			Play.Load("SceneClearBonus");
			Play.Wait(7.5f);
			Play.Click(Main + "GashaponPopup/Button (cancel)");
			Assert.Equal(clear % 3 == 1, Engine.Find("StageClearSceneManager/PanelInapp(Clone)") != null);
		}
	}
}

/// <summary>The older bonus screen of the game modes (SceneClearGashapon), its handlers called by its scene's buttons, and its posts.</summary>
public class ClearGashaponTests : IDisposable
{
	const string Root = "ClearGashaponManager/";
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own server and Dispose stops
	/// it.
	/// </summary>
	readonly Server::GameServer server = Net.Start();
	static GameInformationStorage GIS { get { return GameInformationStorage.GetSharedInstance(); } }

	public void Dispose() { Net.Stop(server); }

	/// <summary>A game of the mode played; the bonus screen loaded with the seed.</summary>
	static ClearGashaponManager Bonus(Constants.GAME_TYPE mode, int seed, params (DefineType, object)[] save)
	{
		// The mode is set with a Normal difficulty at index 2. The stage is left as the start
		// gives it.
		Play.Start("SceneCharacterSelection", save);
		GIS.SetGameType(mode);
		GIS.SetSelectedDungeonType(DungeonType.Normal);
		GIS.SetSelectedDungeonIndex(2);
		UnityEngine.Random.InitState(seed);
		Play.Load("SceneClearGashapon");
		return Play.Get<ClearGashaponManager>("ClearGashaponManager");
	}

	/// <summary>
	/// The user's three server counters are copied under the lock, with three zeros when nothing is
	/// stored yet. The copy keeps later server writes out of the comparison.
	/// </summary>
	int[] Goods() { lock (server.Goods) return server.Goods.TryGetValue(GIS.GetUserID(), out int[] g) ? (int[])g.Clone() : new int[3]; }

	[Fact]
	public void BoxBonusThenFriendBonusThenBackToTheMenu()
	{
		Bonus(Constants.GAME_TYPE.STAGE, 1);
		GIS.SetSelectedFriendID("friend");
		int amount = GIS.GetGold() - 1000;
		// The stage mode multiplies the base range by 1.5 and 3, which gives 112 to 130 gold.
		Assert.InRange(amount, (int)(25 * 1.5f * 3), (int)(29 * 1.5f * 3));
		UICamera.Press(Play.Find(Root + "PanelBonus/CollSkip"));
		Play.Wait(1.8f);
		Assert.Null(Engine.Find(Root + "PanelBonus/CollSkip"));
		Play.Wait(1.8f);
		Assert.Equal("[f0ebdc]" + amount, Play.Text(Root + "PanelBonus/BonusGoodsInfo/Label (Amount)"));
		Assert.Equal("Icon_Gold", Play.Get<UISprite>(Root + "PanelBonus/BonusGoodsInfo/Sprite (Icon)").spriteName);
		Play.Wait(2.6f);
		Assert.NotNull(Engine.Find(Root + "PanelBonus/BonusFriendInfo"));
		// The friend bonus is stored on the server as 20 in the second counter.
		Net.Until(() => Goods()[1] == 20);
		Play.Wait(2.6f);
		Play.Click(Root + "PanelBonus/Button (go_main)");
		Play.WaitForScene("9.SceneLoad", 0.1f);
		Assert.Equal(SceneManager.SceneType.SCENE_MENU, SceneManager.Instance._nextScene);
	}

	[Fact]
	public void RouletteExtraIsGivenOnceTheServerStoresItAndNotWithoutAServer()
	{
		ClearGashaponManager bonus = Bonus(Constants.GAME_TYPE.WAVEGAME, 1);
		int amount = GIS.GetGold() - 1000;
		// The wave mode multiplies by 5 instead, which gives 187 to 217.
		Assert.InRange(amount, (int)(25 * 1.5f * 5), (int)(29 * 1.5f * 5));
		// The popup is shown and filled by calling its handler directly, as the scene's own button
		// would.
		bonus.popupGashapon.SetActive(true);
		bonus.SendMessage("SetAndShowRedSoulInfo");
		Play.Click(Root + "PopupGashapon/Button (yes)");
		Assert.Equal("[f0ebdc]8", Play.Text(Root + "PanelBonus/RedSoulInfo/Label"));
		Play.Wait(5.1f);
		Net.Until(() => GIS.GetRedSoul() == 8);
		Assert.Equal(1000 + amount * 2, GIS.GetGold());
		// The server stores the extra gold and minus two red souls; the third counter also takes
		// the purchased souls below.
		Assert.Equal(new[] { amount, 0, -2 }, Goods());
		Assert.Contains("Gold " + amount * 2, Play.Text(Root + "PopupGashapon/Label (Info)"));

		// The game now points at a port where nothing listens. The spin cannot be stored, the miss
		// popup appears, and neither the souls nor the gold change.
		Net.Nowhere();
		bonus = Bonus(Constants.GAME_TYPE.WAVEGAME, 1);
		bonus.popupGashapon.SetActive(true);
		bonus.SendMessage("SetAndShowRedSoulInfo");
		Play.Click(Root + "PopupGashapon/Button (yes)");
		Play.Wait(5.1f);
		Net.Until(() => Engine.Find(Root + "PopupMissGoodsOk") != null);
		Assert.Equal((10, 1000 + amount), (GIS.GetRedSoul(), GIS.GetGold()));
		Play.Click(Root + "PopupMissGoodsOk/Button (ok)");
		Assert.Null(Engine.Find(Root + "PopupMissGoodsOk"));
	}

	[Fact]
	public void ShopPagesInAppConfirmAndPaidPurchasePostedWithItsLogSentAgainOnce()
	{
		ClearGashaponManager bonus = Bonus(Constants.GAME_TYPE.STAGE, 1);
		bonus.popupShop.SetActive(true);
		bonus.SendMessage("SetShopPopupInfo");
		// The first shop page offers 55 red souls. The second page, 2 of 2, ends with 1500.
		Assert.Equal("[f0ebdc]x55", Play.Text(Root + "PopupShop/ButtonBuy1/Label (Amount)"));
		Play.Click(Root + "PopupShop/Button (next)");
		Assert.Equal("[f0ebdc]2 / 2", Play.Text(Root + "PopupShop/Label (ListPage)"));
		Assert.Equal("[f0ebdc]x1500", Play.Text(Root + "PopupShop/ButtonBuy5/Label (Amount)"));
		Play.Click(Root + "PopupShop/Button (back)");
		Play.Click(Root + "PopupShop/ButtonBuy1");
		Assert.Contains("55", Play.Text(Root + "PopupInAppConfirm/Label"));
		Play.Click(Root + "PopupInAppConfirm/Button (no)");
		Play.Click(Root + "PopupShop/ButtonBuy1");
		Play.Click(Root + "PopupInAppConfirm/Button (yes)");
		Play.Wait(0.1f);
		Assert.Equal("[f0ebdc]The purchase failed.", Play.Text(Root + "PopupOk/Label"));
		Assert.Equal(10, GIS.GetRedSoul());

		// the first log is refused once, so sent again and stored; the second twice, and not sent a third time
		for (int paid = 1; paid <= 2; paid++)
		{
			// The refusal count is 1 for the first purchase and 3 for the second. The two sends of
			// the second log use up two refusals, which leaves the count at 1, as checked after
			// the loop.
			lock (server.Refuse) server.Refuse["purchaselog.php"] = paid * 2 - 1;
			Play.Click(Root + "PopupOk/Button (ok)");
			bonus.popupShop.SetActive(true);
			Play.Click(Root + "PopupShop/ButtonBuy1");
			// Set before confirming, so the purchase made by that click is answered as paid.
			iOS_Plugins.AnswerPaidOnce();
			Play.Click(Root + "PopupInAppConfirm/Button (yes)");
			Play.Wait(0.1f);
			Assert.Equal("[f0ebdc]The purchase is complete.", Play.Text(Root + "PopupOk/Label"));
			// Each paid purchase adds 55 red souls: 65 after the first and 120 after the second.
			Assert.Equal(10 + 55 * paid, GIS.GetRedSoul());
			// Only one purchase log is ever stored, because the second log is refused on every
			// send.
			Net.Until(() => Goods()[2] == 55 * paid && Net.Posts(server, "purchaselog.php").Length == 1);
		}
		Net.Until(() => { lock (server.Refuse) return server.Refuse["purchaselog.php"] == 1; });
		Assert.Contains("\"purchase\":55", Net.Posts(server, "purchaselog.php")[0]);
	}

	[Fact]
	public void RestartByGameModePostsTheChangesAndQuitAsks()
	{
		// Time attack restarts from the panel and sets Easy with stage and index -2. The wave game
		// restarts from the popup and sets Hard with -1.
		foreach (var (mode, button, difficulty, place) in new[] { (Constants.GAME_TYPE.TIMEATTACK, "PanelBonus/Button (restart)", DungeonType.Easy, -2),
			(Constants.GAME_TYPE.WAVEGAME, "PopupGashapon/Button (restart)", DungeonType.Hard, -1) })
		{
			ClearGashaponManager bonus = Bonus(mode, 1);
			bonus.popupGashapon.SetActive(true);
			// The restart button is turned on so that the click can reach it.
			bonus.buttonRestart_1.gameObject.SetActive(true);
			Play.Click(Root + button);
			Assert.Equal((difficulty, place, place), (GIS.GetSelectedDungeonType(), GIS.GetSelectedDungeonStage(), GIS.GetSelectedDungeonIndex()));
			Play.WaitForScene("9.SceneLoad", 0.1f);
			Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);
			// The log names restart 1 for place -2 and restart 2 for place -1.
			Net.Until(() => Play.Log.Contains("PostGoodsInfoToServer result : ok   callPos : ClearGashaponManager.cs -> ProcessButtonRestart_" + (place == -2 ? 1 : 2)));
		}
		// Between them, the two restarts post two common rows and four item rows. The last common
		// row comes from the wave game.
		Net.Until(() => Net.Posts(server, "CommonTable.php").Length == 2 && Net.Posts(server, "CommonItemTable.php").Length == 4);
		Assert.Contains("\"gametype\":1", Net.Posts(server, "CommonTable.php").Last());

		Bonus(Constants.GAME_TYPE.STAGE, 1);
		// Input keeps a key for one frame only, so a frame is run after each press to let the
		// scene see Escape and open the quit popup.
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrame();
		Play.Click(Root + "PopupQuit/Button (no)");
		Assert.False(Engine.QuitRequested);
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrame();
		Play.Click(Root + "PopupQuit/Button (yes)");
		// Yes ends in Application.Quit, which sets the engine's quit flag; no leaves it unset.
		Assert.True(Engine.QuitRequested);
	}
}
