using UnityEngine;
using Xunit;
using static GameSceneTests;

/// <summary>The game scene around the fight: clear and results, combo, damage numbers, tutorial, boss intro, modes, navigation, fireballs, weapon trail.</summary>
public class GameResultsTests
{
	const string Result = UI + "/PanelStageResult(Clone)";
	const string Board = UI + "/PanelModeResult";
	const string Combo = Right + "/ComboText(Clone)";
	const string Tutorial = UI + "/PanelTutorial";
	const string Title = UI + "/PanelStageTitle(Clone)";

	/// <summary>A game mode (its row of the stage table) on the difficulty given, with the strong weapon, past the title.</summary>
	static void StartMode(Constants.GAME_TYPE type, int row, int difficulty = 0)
	{
		Play.Start("SceneGame", (DefineType.PlayTutorial, 3), (DefineType.WeaponAmos, StrongWeapon));
		GIS.SetGameType(type);
		GIS.SetCurrentDungeonForDifficulty(difficulty, row);
		GIS.SetCurrentStageForDifficulty(difficulty, row);
		Play.Load("SceneGame");
		Play.Wait(3f);
	}

	static string Score(string label) { return Play.Text(Board + "/Label (" + label + ")"); }

	[Fact]
	public void AClearShowsTheBannerThenTheResultsCountedUpAndTheGradeOfTheHitsTaken()
	{
		StartFirstStage((DefineType.WeaponAmos, StrongWeapon));
		Walk(0.7f);
		Play.Wait(1.5f);
		HoldAttack(0.5f);
		Play.Wait(1.2f);
		Assert.True(Active(Title + "/StageClearObject"));
		Assert.False(Active(Result));
		Play.Wait(2.5f);
		Assert.False(Active(Title));
		Assert.False(Active(UI + "/PanelMain"));
		Assert.False(Active(Result + "/ButtonNext"));
		Play.Wait(11f);
		Assert.Equal("Easy", Play.Text(Result + "/Label (difficulty)"));
		Assert.Equal("Ui_IconEasy", Play.Get<UISprite>(Result + "/Sprite (Ui_LevelIconLeft)").spriteName);
		Assert.StartsWith("[f0ebdc]0:11:", Play.Text(Result + "/Label (PlayTime)"));
		Assert.Equal("[eb3213]2", Play.Text(Result + "/Label (DamagedCount)"));
		Assert.Equal("[f0ebdc]2", Play.Text(Result + "/Label (BestCombo)"));
		Assert.Equal("[f0ebdc]496", Play.Text(Result + "/Label (BestDamage)"));
		Assert.Equal("[f0ebdc]10", Play.Text(Result + "/Label (GetBlackSoulCount)"));
		Assert.Equal("Ui_GradeSS", Play.Get<UISprite>(Result + "/Sprite (Ui_Grade)").spriteName);
		Assert.True(Active(Result + "/ButtonNext"));
	}

	[Fact]
	public void NextOnTheLastFloorBanksTheSoulsOpensTheNextDifficultyCountsTheMissionAndGoesToTheBonus()
	{
		StartStage(0, 4, 8, (DefineType.WeaponAmos, StrongWeapon), (DefineType.Dungeon_Easy, "44"),
			(DefineType.MissionDay, System.DateTime.Today.ToString("yyyyMMdd")), (DefineType.MissionData, "1011,0,0,2000,0,0,3000,0,0"));
		Play.Wait(3f);
		Walk(1f);
		HoldAttack(1.3f);
		Walk(2.5f);
		Play.Click(Attack);
		Play.Wait(0.5f);
		Play.Click(Attack);
		UICamera.Press(GameUIManager.GetSharedInstance().GetBossCameraObject());
		Walk(2.5f);
		HoldAttack(3f);
		WaitUntil(() => Active(Result + "/ButtonNext"), 20f);
		int souls = GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame();
		Assert.Equal(9 + 8 + 8 + 16 + 16 + 200, souls);
		Play.Click(Result + "/ButtonNext");
		Assert.Equal(1000 + souls, DefineManager.Instance().GetDefine(DefineType.UserBlackSoul));
		Assert.Equal("44", DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy));
		Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.DungeonOpen));
		Assert.Equal(1, MissionManager.Instance().GetMissionData().EasyProgress);
		Play.WaitForScene("SceneClearBonus", 1f);
	}

	[Fact]
	public void HitsInARowRaiseTheComboAndItsBonusUntilTheComboTimeRunsOut()
	{
		StartFirstStage();
		Walk(0.7f);
		HoldAttack(1.7f);
		Assert.Equal("[f0ebdc]5", Play.Text(Combo + "/Label (Combo)"));
		Assert.Equal("[f0ebdc]Damage 110%", Play.Text(Combo + "/Label (Damage)"));
		Assert.Equal("Txt_Nice", Play.Get<UISprite>(Combo + "/Sprite (Combo)").spriteName);
		HoldAttack(0.4f);
		Assert.Equal("[f0ebdc]6", Play.Text(Combo + "/Label (Combo)"));
		Assert.Equal("[f0ebdc]Damage 120%", Play.Text(Combo + "/Label (Damage)"));
		Assert.Equal("Txt_Brave", Play.Get<UISprite>(Combo + "/Sprite (Combo)").spriteName);
		Assert.Equal(17 * 120 / 100, Hero.GetAttack());
		Walk(0.5f, 60f);
		Play.Wait(10f);
		Assert.False(Active(Combo));
		Assert.Equal(20, Hero.GetAttack());
		Play.Wait(20f);
		Assert.Equal(17, Hero.GetAttack());
		Walk(0.5f);
		Play.Click(Attack);
		Assert.False(Active(Combo));
		Assert.Equal(6, GIS.GetBestComboCnt());
	}

	[Fact]
	public void EachHitShowsItsNumberOnAFreeLabelThatRisesAndGoesAndTheBestDamageIsKept()
	{
		StartFirstStage();
		Walk(0.7f);
		Play.Click(Attack);
		Play.Wait(0.45f);
		Play.Click(Attack);
		Play.Wait(0.45f);
		Play.Click(Attack);
		DamageLabel[] labels = Play.Find(UI + "/PanelMain/CenterAnchor").GetComponentsInChildren<DamageLabel>();
		Assert.Equal(new[] { "17", "17", "18" }, System.Array.ConvertAll(labels, l => l.GetComponent<UILabel>().text));
		Assert.True(labels[0].transform.localPosition.y > labels[2].transform.localPosition.y + 50f);
		Play.Wait(1f);
		Assert.DoesNotContain(labels, l => l._isActive);
		Play.Click(Attack);
		Assert.True(labels[0]._isActive);
		Assert.Equal(18, GIS.GetBestDamage());
	}

	[Fact]
	public void TheFirstPlayShowsTheBasePagesThenTheNewSkillAndClosingSavesThemAndStartsTheTitle()
	{
		Play.Start("SceneGame", (DefineType.SkillAmos, "0, 1, 0"));
		Assert.Equal("Ui_MoveController", Play.Get<UISprite>(Tutorial + "/Sprite (Info)").spriteName);
		Assert.Equal("[f0ebdc]Drag the pad on the left to move.", Play.Text(Tutorial + "/Label (Info)"));
		Assert.False(Active(Tutorial + "/Button (Back)"));
		Play.Click(Tutorial + "/Button (Next)");
		Assert.Equal("Ui_MoveController02", Play.Get<UISprite>(Tutorial + "/Sprite (Info)").spriteName);
		Play.Click(Tutorial + "/Button (Back)");
		Assert.Equal("Ui_MoveController", Play.Get<UISprite>(Tutorial + "/Sprite (Info)").spriteName);
		for (int i = 0; i < 4; i++) Play.Click(Tutorial + "/Button (Next)");
		Assert.Equal("Ui_potion", Play.Get<UISprite>(Tutorial + "/Sprite (Info)").spriteName);
		Assert.False(Active(Tutorial + "/Button (Next)"));
		Play.Click(Tutorial + "/Button (Close)");
		Assert.Equal(1, DefineManager.Instance().GetDefine(DefineType.PlayTutorial));
		Assert.Equal("Ch01_Skill02", Play.Get<UISprite>(Tutorial + "/Sprite (InfoImage)").spriteName);
		Assert.False(Active(Title));
		Play.Click(Tutorial + "/Button (Close)");
		Assert.Equal("clear", PlayerPrefs.GetString("tutorialSkill_1"));
		Assert.False(Active(Tutorial));
		Assert.True(Active(Title));

		Play.Load("SceneGame");
		Assert.Equal("Ui_PlayerChange01", Play.Get<UISprite>(Tutorial + "/Sprite (Info)").spriteName);
		Assert.True(Active(Tutorial + "/Button (Close)"));
	}

	[Fact]
	public void TheBossIntroHidesTheHUDLowersTheMusicAndATapSkipsItBackToTheFight()
	{
		StartStage(0, 0, 4, (DefineType.WeaponAmos, StrongWeapon));
		Play.Wait(3f);
		Walk(1f);
		HoldAttack(1.3f);
		Walk(2.5f);
		Play.Click(Attack);
		Play.Wait(0.5f);
		Play.Click(Attack);
		GameObject bossCamera = GameUIManager.GetSharedInstance().GetBossCameraObject();
		AudioSource music = AudioManager.GetSharedInstance().GetAudioSource("BGM_Play");
		Assert.True(bossCamera.activeInHierarchy);
		Assert.Equal("Minotaur", Play.Text(Title + "/BossObject/Label (Boss_Title)"));
		Assert.False(Active(UI + "/PanelMain"));
		Assert.Equal(0.3f, music.volume);
		Play.Wait(2f);
		UICamera.Press(bossCamera);
		Assert.False(bossCamera.activeSelf);
		Assert.False(Active(Title));
		Assert.True(Active(UI + "/PanelMain"));
		Assert.True(Active("CharacterManager/Player1/Angel1"));
		Assert.Equal(1f, music.volume);
		Walk(2.5f);
		Assert.Equal(3, GIS.GetLastMonsterGroup());
	}
}
