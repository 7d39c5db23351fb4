/*
 * Boots the menu scene with chosen saved values and checks what it builds: heroes and weapons,
 * currencies, hero switching and rotation, attack status, options, popups, buying difficulties,
 * the stage map and starting a game. Open is the shared entry for both test classes, and its
 * public path constants are used by GoodsAndMissionTests too. Each test reads results from labels,
 * active objects, DefineManager or GameInformationStorage right after the clicks that should
 * change them.
 */
using UnityEngine;
using Xunit;

/// <summary>The menu scene: boot, heroes, top bar, options, popups, difficulty, stage map, start.</summary>
public class MenuTests
{
	public const string Menu = "Camera/MenuSceneManager";
	public const string Left = Menu + "/PanelMain/LeftAnchor";
	public const string Right = Menu + "/PanelMain/RightAnchor";
	public const string Top = Right + "/PanelTop(Clone)";
	/// <summary>
	/// The popup is inactive between popups, so Active on this path tells whether one is showing.
	/// </summary>
	public const string Popup = Menu + "/PanelMain/CenterAnchor/PanelPopup(Clone)";
	const string Options = Menu + "/PanelOption_Global(Clone)";
	const string DungeonType = Right + "/Dungeon/PanelDungeonType(Clone)";
	const string StageMap = Right + "/Dungeon/PanelDungeonSelect(Clone)";

	/// <summary>The menu as a returning player sees it (the first-visit offer already seen).</summary>
	public static void Open(params (DefineType, object)[] save)
	{
		// FirstPlay = 1 goes first and the caller's values follow, so tests opening here skip the
		// first-visit pack panel; an empty call saves only that flag.
		var all = new (DefineType, object)[save.Length + 1];
		all[0] = (DefineType.FirstPlay, 1);
		save.CopyTo(all, 1);
		Play.Start("3.SceneMenu", all);
	}

	static bool Active(string path) { return Engine.Find(path) != null; }

	[Fact]
	public void BootBuildsThePanelsShowsTheHeroesAndOffersThePackOnTheFirstVisitOnly()
	{
		// FirstPlay is unset here, so the pack panel opens and FirstPlay is saved as 1, and the
		// reload below shows no panel.
		Play.Start("3.SceneMenu", (DefineType.WeaponAndra, "0005, 1001, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 1"), (DefineType.Angel, "1, 3, 0, 0, 0, 0, 0, 0, 0, 0, 1"));
		Play.Wait(0.1f);
		Assert.True(AudioManager.GetSharedInstance().GetAudioSource("BGM_Menu").isPlaying);
		// Without saved currencies the bar starts at 1,000 gold and 10 red souls.
		Assert.Equal("1,000", Play.Text(Top + "/Gold/Label (Gold)"));
		Assert.Equal("10", Play.Text(Top + "/Redsoul/Label (RedSoul)"));
		Assert.True(Active(Left + "/Amos/AmosW01"));
		Assert.False(Active(Left + "/Amos/AmosW02"));
		Assert.True(Active(Left + "/Andra/AndraW02C"));
		Assert.False(Active(Left + "/Andra/AndraW02"));
		Assert.True(Active(Left + "/Angels/Angel1"));
		Assert.False(Active(Left + "/Angels/Angel0"));
		Assert.True(Active(Menu + "/PanelInapp(Clone)"));
		Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.FirstPlay));
		Play.Load("3.SceneMenu");
		Assert.False(Active(Menu + "/PanelInapp(Clone)"));
		// The true flag includes inactive components in the count of 15 managers.
		Assert.Equal(15, System.Array.FindAll(Play.Find(Menu).GetComponentsInChildren<MonoBehaviour>(true), m => m.GetType().Name.EndsWith("Manager")).Length);
	}

	[Fact]
	public void SwitchHeroSwapsTheHeroAndItsShopAndTurnsByDrag()
	{
		// Amos owns weapons in two slots, so switching back shows AmosW02 rather than AmosW01.
		Open((DefineType.WeaponAmos, "0001, 0001, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 1"));
		Play.Click(Left + "/Button (SwitchCharacter)");
		Assert.Equal(CharacterType.ANDRA, GameInformationStorage.GetSharedInstance().GetCurrentCharacterType());
		Assert.Equal("Andra", Play.Text(Left + "/Sprite (Ui_NameBg)/Label"));
		Assert.Equal("Ch02_Weapon01", Play.Get<UISprite>(Right + "/PanelItemShop(Clone)/Item0/Sprite (Icon)").spriteName);
		Assert.True(Active(Left + "/Andra/AndraW01"));
		Assert.False(Active(Left + "/Andra/AndraW02"));
		// A second switch at once is refused until the one-second wait below.
		Assert.False(UICamera.Click(Play.Find(Left + "/Button (SwitchCharacter)")));
		Play.Wait(1f);
		Play.Click(Left + "/Button (SwitchCharacter)");
		Assert.Equal(CharacterType.AMOS, GameInformationStorage.GetSharedInstance().GetCurrentCharacterType());
		Assert.True(Active(Left + "/Amos/AmosW02"));
		Assert.False(Active(Left + "/Amos/AmosW01"));

		Transform amos = Play.Find(Left + "/Amos").transform;
		float before = amos.localEulerAngles.y;
		// A 100-pixel drag right turns the hero by -30 degrees, e.g. 0 to 330, compared modulo 360
		// to one decimal.
		UICamera.Drag(Play.Find(Left + "/Button (rotateCharacter)"), new Vector2(100f, 0f));
		Assert.Equal((before + 330f) % 360f, amos.localEulerAngles.y, 1);
	}

	[Fact]
	public void StatusShowsTheAttackOfTheEquippedWeaponAndAngel()
	{
		Open((DefineType.WeaponAmos, "0001, 0010, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 0000, 1"));
		Play.Click(Left + "/Button (Status)");
		string status = Menu + "/PanelMain/CenterAnchor/PanelStatus(Clone)";
		Assert.Equal("Amos", Play.Text(status + "/Label (Name)"));
		// Weapon 45 plus angel 6 gives the total 51.
		Assert.Equal("45", Play.Text(status + "/Label (WeaponAtk)"));
		Assert.Equal("6", Play.Text(status + "/Label (AngelAtk)"));
		Assert.Equal("51", Play.Text(status + "/Label (TotalAtk)"));
		Play.Click(status + "/Button (Close)");
		Assert.False(Active(status));
	}

	[Fact]
	public void OptionsSwitchMusicSoundAndLanguageAndReplayThePrologue()
	{
		Engine.Reset();
		AudioManager.GetSharedInstance().SetBGMOn(true);		// before any track: nothing to resume
		// With BGM saved as off the menu is silent; each BGM click flips the saved value and
		// starts or stops the track.
		Open((DefineType.BGM, "off"));
		Assert.False(AudioManager.GetSharedInstance().GetAudioSource("BGM_Menu").isPlaying);
		Play.Click(Left + "/Button (option)");
		Play.Click(Options + "/Button (BGM)");
		Assert.Equal("on", DefineManager.Instance().GetDefine(DefineType.BGM));
		Assert.True(AudioManager.GetSharedInstance().GetAudioSource("BGM_Menu").isPlaying);
		Play.Click(Options + "/Button (BGM)");
		Assert.Equal("off", DefineManager.Instance().GetDefine(DefineType.BGM));
		Assert.False(AudioManager.GetSharedInstance().GetAudioSource("BGM_Menu").isPlaying);
		Play.Click(Options + "/Button (SE)");
		Assert.Equal("off", DefineManager.Instance().GetDefine(DefineType.SoundEffect));

		// Each language saves its code and relabels the shop button from label 10; eng comes last,
		// so it ends as Shop.
		foreach (string code in new[] { "chn", "jpn", "kor", "eng" })
		{
			Play.Click(Options + "/Button (" + code + ")");
			Assert.Equal(code, DefineManager.Instance().GetDefine(DefineType.Language));
			Assert.Equal(ScriptManager.Instance.GetLabel(10), Play.Text(Left + "/Button (Shop)/Label"));
		}
		Assert.Equal("Shop", Play.Text(Left + "/Button (Shop)/Label"));
		Play.Click(Options + "/Button (close)");
		Assert.False(Active(Options));
		Play.Click(Left + "/Button (option)");
		Play.Click(Options + "/Button (prologe)");
		Play.WaitForScene("2.ScenePrologue", 0.5f);
	}

	[Fact]
	public void PopupFillsItsSlotsAndRunsTheChosenHandler()
	{
		Open();
		PopupManager popup = Play.Find(Menu).GetComponentInChildren<MenuSceneManager>()._popupManager;
		object confirmed = null, cancelled = null;
		// BuySkin fills its XX slots with Costume and 700; the first handler answers OK, the
		// second cancel.
		popup.SetPopupType(PopupManager.PopupType.BuySkin, o => confirmed = "ok", "Costume", "700", null, o => cancelled = "no", null);
		string text = Play.Text(Popup + "/LabelMessage");
		Assert.Contains("Costume", text);
		Assert.Contains("700", text);
		Assert.DoesNotContain("XX", text);
		Play.Click(Popup + "/ButtonCancel");
		Assert.Equal("no", cancelled);
		Assert.Null(confirmed);
		Assert.False(Active(Popup));

		// FailPayment offers only an OK button.
		popup.SetPopupType(PopupManager.PopupType.FailPayment);
		Assert.False(Active(Popup + "/ButtonCancel"));
		Play.Click(Popup + "/ButtonOk");
		Assert.False(Active(Popup));
	}

	[Fact]
	public void DifficultiesAreBoughtWithRedSoulsOrOfferTheRedSoulShop()
	{
		// From 850 red souls Normal costs 300 (to 550) and sets DungeonOpen 1; Hard costs 500 (to
		// 50) and sets 2.
		Open((DefineType.UserRedSoul, 850));
		Play.Click(Right + "/Button (next)");
		Play.Click(DungeonType + "/Button (normal)");
		Assert.Contains("300", Play.Text(Popup + "/LabelMessage"));
		Assert.Contains("Normal", Play.Text(Popup + "/LabelMessage"));
		Play.Click(Popup + "/ButtonOk");
		Assert.Equal(550, DefineManager.Instance().GetDefine(DefineType.UserRedSoul));
		Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));
		Assert.Equal("550", Play.Text(Top + "/Redsoul/Label (RedSoul)"));

		Play.Click(DungeonType + "/Button (hard)");
		string text = Play.Text(Popup + "/LabelMessage");
		Assert.True(text.IndexOf("500") >= 0 && text.IndexOf("Hard") >= 0);
		// The hard message is the BuyDungeon script with XX and YY filled, so swapping in the
		// normal values must give the same text.
		Assert.Equal(Play.Text(Popup + "/LabelMessage").Replace("500", "300").Replace("Hard", "Normal"), ScriptManager.Instance.GetPopupTextScript(PopupManager.PopupType.BuyDungeon).Replace("XX", "300").Replace("YY", "Normal"));
		Play.Click(Popup + "/ButtonOk");
		Assert.Equal("50", Play.Text(Top + "/Redsoul/Label (RedSoul)"));
		Assert.Equal(2, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));

		// With the default 10 red souls Hard can't be paid, so OK opens the shop panel and nothing
		// is spent.
		Open();
		Play.Click(Right + "/Button (next)");
		Play.Click(DungeonType + "/Button (hard)");
		Play.Click(Popup + "/ButtonOk");
		Assert.True(Active(Menu + "/PanelInapp(Clone)"));
		Assert.Equal(10, DefineManager.Instance().GetDefine(DefineType.UserRedSoul));
	}

	[Fact]
	public void StageMapPagesThroughTheActsAndTheChosenFloorStartsTheGame()
	{
		// With 20 easy floors cleared the map opens on page 3 of 5, StageButton2 open and
		// StageButton3 locked.
		Open((DefineType.Dungeon_Easy, "20"));
		Play.Click(Right + "/Button (next)");
		Play.Click(DungeonType + "/Button (easy)");
		Assert.Equal("[f0ebdc]3 / 5", Play.Text(StageMap + "/Label (ListPage)"));
		Assert.True(Play.Get<UIButton>(StageMap + "/StageMap/StageButton2").isEnabled);
		Assert.False(Play.Get<UIButton>(StageMap + "/StageMap/StageButton3").isEnabled);
		// StageButton5 is chosen on the earlier page; paging two forward then reaches a locked
		// page.
		Play.Click(StageMap + "/ButtonBackDungeon");
		Assert.True(Play.Get<UIButton>(StageMap + "/StageMap/StageButton8").isEnabled);
		Play.Click(StageMap + "/StageMap/StageButton5");
		Play.Click(StageMap + "/ButtonNextDungeon");
		Play.Click(StageMap + "/ButtonNextDungeon");
		Assert.True(Active(StageMap + "/Sprite (Ui_Lock)"));

		// Start uses the chosen floor, not the page in view: difficulty 0, stage 1 and index 5,
		// then the load scene leads to the game.
		Play.Click(Right + "/Button (next)");
		GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
		Assert.Equal(new[] { 0, 1, 5 }, new[] { gis.GetStageDifficulty(), gis.GetSelectedDungeonStage(), gis.GetSelectedDungeonIndex() });
		Play.WaitForScene("9.SceneLoad", 0.5f);
		Assert.Equal(SceneManager.SceneType.SCENE_GAME, SceneManager.Instance._nextScene);
	}

	[Fact]
	public void SwipingPicksTheCentredModeAndTappingItChoosesItFadesThePanelAndPlaysTheModeRow()
	{
		Open((DefineType.PlayTutorial, 3));
		const string Modes = "SwipeMenuManager/PanelModeSelect/ModeBtns/";
		GameObject single = Play.Find(Modes + "Button (Single)");
		// Swiping moves the row; tapping a mode that isn't centred only centres it, so the type
		// stays STAGEGAME.
		UICamera.Press(single);
		UICamera.Drag(single, new Vector2(300f, 0f));
		UICamera.Release(single);
		Play.Click(Modes + "Button (Wave)");
		Assert.Equal(Constants.GAME_TYPE.STAGEGAME, GameInformationStorage.GetSharedInstance().GetGameType());
		// Within 0.6 s the row settles at x = 500 and the explanation turns to Wave.
		Play.Wait(0.6f);
		Assert.Equal(500f, Play.Find(Modes.TrimEnd('/')).transform.localPosition.x);
		Assert.StartsWith("Wave", Play.Text("SwipeMenuManager/PanelModeSelect/ModeExplanation/Label (ModeExplanation)"));
		// Tapping the centred mode chooses it and the panel fades out.
		Play.Click(Modes + "Button (Wave)");
		Assert.Equal(Constants.GAME_TYPE.WAVEGAME, GameInformationStorage.GetSharedInstance().GetGameType());
		Play.Wait(0.6f);
		Assert.False(Active("SwipeMenuManager/PanelModeSelect"));

		Play.Click(Right + "/Button (next)");
		Play.Click(DungeonType + "/Button (easy)");
		Play.Click(Right + "/Button (next)");
		// Starting the easy floor stops the menu music and loads this monster row for the chosen
		// mode.
		Play.WaitForScene("SceneGame");
		Play.Wait(0.1f);
		Assert.False(AudioManager.GetSharedInstance().GetAudioSource("BGM_Menu").isPlaying);
		var monsters = GameStageManager.GetSharedInstance().GetGameStageDataObject().listMonsters;
		Assert.Equal("Imp Imp Imp Hellhound Hellhound Gargoyle Gargoyle Succubus Minotaur", string.Join(" ", monsters.ConvertAll(m => m.name)));
	}
}
