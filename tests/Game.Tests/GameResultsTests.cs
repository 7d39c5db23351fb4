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
	public void HitsInARowRaiseTheComboAndItsBonusUntilTheComboTimeRunsOutOrAMonsterHitsTheHero()
	{
		StartStage(0, 0, 6, (DefineType.WeaponAmos, StrongWeapon));
		Play.Wait(3f);
		Walk(1f);
		HoldAttack(1.3f);
		Walk(2.48f);
		HoldAttack(0.9f);
		Assert.Equal("[f0ebdc]5", Play.Text(Combo + "/Label (Combo)"));
		Assert.Equal("[f0ebdc]Damage 110%", Play.Text(Combo + "/Label (Damage)"));
		Assert.Equal("Txt_Nice", Play.Get<UISprite>(Combo + "/Sprite (Combo)").spriteName);
		Walk(2.67f);
		HoldAttack(0.3f);
		Assert.Equal("[f0ebdc]6", Play.Text(Combo + "/Label (Combo)"));
		Assert.Equal("[f0ebdc]Damage 120%", Play.Text(Combo + "/Label (Damage)"));
		Assert.Equal("Txt_Brave", Play.Get<UISprite>(Combo + "/Sprite (Combo)").spriteName);
		Assert.Equal(496 * 120 / 100, Hero.GetAttack());
		Walk(0.5f, 60f);
		Play.Wait(10f);
		Assert.False(Active(Combo));
		Assert.Equal(595, Hero.GetAttack());
		Play.Wait(20f);
		Assert.Equal(496, Hero.GetAttack());
		Assert.Equal(0, GIS.GetDamagedCnt());
		Walk(0.5f);
		Play.Click(Attack);
		Assert.False(Active(Combo));
		Assert.Equal(6, GIS.GetBestComboCnt());

		StartFirstStage();
		Walk(0.7f);
		HoldAttack(0.6f);
		Assert.Equal("[f0ebdc]2", Play.Text(Combo + "/Label (Combo)"));
		Assert.Equal(18, Hero.GetAttack());
		Play.Wait(0.4f);
		Assert.NotEqual(0, GIS.GetDamagedCnt());
		Assert.False(Active(Combo));
		Assert.Equal(17, Hero.GetAttack());

		StartFirstStage();
		for (int i = 0; i < 3; i++) { GameUIManager.GetSharedInstance().ShowHitCombo(); Play.Wait(6f); }
		Assert.True(Active(Combo));
		Play.Wait(4.1f);
		Assert.False(Active(Combo));
	}

	[Fact]
	public void EachHitShowsItsNumberOnAFreeLabelCriticalHitsMarkedAndTheBestDamageIsKept()
	{
		StartFirstStage();
		Walk(0.7f);
		Play.Click(Attack);
		Play.Wait(0.45f);
		Play.Click(Attack);
		Play.Wait(0.45f);
		Play.Click(Attack);
		DamageLabel[] labels = Play.Find(UI + "/PanelMain/CenterAnchor").GetComponentsInChildren<DamageLabel>();
		Assert.Equal(new[] { "17", "17", "17" }, System.Array.ConvertAll(labels, l => l.GetComponent<UILabel>().text));
		Assert.True(labels[0].transform.localPosition.y > labels[2].transform.localPosition.y + 50f);
		// On screen above the imp struck, the camera being on the hero.
		Assert.Equal(GameStageManager.GetSharedInstance().GetGameStageDataObject().listMonsters[0].gameObject.transform.position.x - HeroX, labels[0].transform.localPosition.x, 2);
		Play.Wait(1f);
		Assert.DoesNotContain(labels, l => l._isActive);
		Play.Click(Attack);
		Assert.True(labels[0]._isActive);
		Assert.Equal("34", labels[0].GetComponent<UILabel>().text);
		Assert.Equal(Color.yellow.b, labels[0].GetComponent<UILabel>().color.b);
		Assert.Equal(Color.white.b, labels[2].GetComponent<UILabel>().color.b);
		Assert.Equal(34, GIS.GetBestDamage());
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
		Assert.Equal(0, Play.Get<UISprite>(Tutorial + "/SkillIcon1").depth);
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
		Assert.Equal("[f0ebdc]Limbo boss", Play.Text(Title + "/BossObject/Label (Boss_dungeon_Title)"));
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

	[Fact]
	public void TheWaveGameCountsItsWavesAndItsClearCountsUpTheScoreKeepsTheBestAndGoesToTheBonus()
	{
		StartMode(Constants.GAME_TYPE.WAVEGAME, -1);
		Assert.Equal("1", Play.Text(Right + "/WaveObject/Label (Wave)"));
		Assert.False(Active(Right + "/TimeAttackObject"));
		Walk(1f);
		HoldAttack(1.3f);
		Assert.Equal("2", Play.Text(Right + "/WaveObject/Label (Wave)"));
		Assert.Equal(new Vector3(0f, 150f, 0f), GameUIManager.GetSharedInstance().waveClear.transform.localPosition);
		HoldAttack(1.3f);
		Assert.Equal("3", Play.Text(Right + "/WaveObject/Label (Wave)"));
		HoldAttack(1.7f);
		Assert.True(Active(Board + "/WaveScoreTitle"));
		Assert.False(Active(Right + "/ButtonPause"));
		WaitUntil(() => Active(Board + "/RightAnchor/Buttons/Button (Next)"), 15f);
		Assert.Equal("[f0ebdc]1,000", Score("BaseScore"));
		Assert.Equal("[f0ebdc]1,940", Score("MonsterScore"));
		Assert.Equal("[f0ebdc]5,000", Score("StageScore"));
		Assert.Equal("[f7f5ef]7,940", Score("Score"));
		Assert.Equal(7940, GIS.GetWaveScore());
		Play.Click(Board + "/RightAnchor/Buttons/Button (Next)");
		Play.WaitForScene("SceneClearBonus", 1f);
	}

	[Fact]
	public void TheTimeAttackTimerRunsAndItsClearCountsUpTheScoreAndKeepsTheBest()
	{
		StartMode(Constants.GAME_TYPE.TIMEATTACK, -2);
		Assert.Equal("0:03", Play.Text(Right + "/TimeAttackObject/Label (Time)"));
		Assert.False(Active(Right + "/WaveObject"));
		Walk(1.2f);
		HoldAttack(5f);
		Assert.True(Active(UI + "/PanelLabel/Sprite (StageClear)"));
		WaitUntil(() => Active(Board + "/RightAnchor/Buttons/Button (Next)"), 20f);
		Assert.True(Active(Board + "/TimeAttackScoreTitle"));
		Assert.Equal("[f0ebdc]2", Score("BaseScore"));
		Assert.Equal("[f0ebdc]11", Score("MonsterScore"));
		Assert.Equal("[f0ebdc]1,440", Score("StageScore"));
		Assert.Equal("[eb3213]" + (GIS.GetDamagedCnt() * 5500).ToString("n0"), Score("TimeScore"));
		Assert.Equal("[f7f5ef]" + Mathf.Max(0, 2 + 11 + 1440 - GIS.GetDamagedCnt() * 5500).ToString("n0"), Score("Score"));
		Assert.Equal(Mathf.Max(0, 2 + 11 + 1440 - GIS.GetDamagedCnt() * 5500), GIS.GetTimeAttackKillScore());
	}

	[Fact]
	public void AGameOverInTheWaveGameShowsTheScoreBoardAndNextGoesToTheMenu()
	{
		StartMode(Constants.GAME_TYPE.WAVEGAME, -1, 2);
		Walk(1f);
		WaitUntil(() => Active(Continue), 8f);
		WaitUntil(() => Active(Continue + "/SpriteGameOver"), 8f);
		Play.Wait(1.1f);
		Assert.False(Active(Board));
		Play.Wait(2f);
		Assert.False(Active(Continue));
		Assert.True(Active(Board + "/WaveScoreTitle"));
		Assert.True(GIS.GetTimeScore() > 0);
		WaitUntil(() => Active(Board + "/RightAnchor/Buttons/Button (Next)"), 15f);
		Assert.Equal("[f0ebdc]0", Score("StageScore"));
		Assert.Equal("[f7f5ef]" + GIS.GetStageScore(false).ToString("n0"), Score("Score"));
		Play.Click(Board + "/RightAnchor/Buttons/Button (Next)");
		Play.WaitForScene("9.SceneLoad", 0.1f);
		Play.WaitForScene("3.SceneMenu", 4f);
	}

	[Fact]
	public void TheBarFollowsTheHeroGoBlinksOnAClearWayAndAnArrowPointsAtEachMonsterOffScreen()
	{
		StartStage(0, 0, 2, (DefineType.WeaponAmos, StrongWeapon));
		Play.Wait(3f);
		Walk(0.7f);
		HoldAttack(0.5f);
		Play.Wait(0.7f);
		UISprite go = Play.Get<UISprite>(Right + "/GoSprites/Sprite (Txt_Go)");
		Assert.Equal(0f, go.alpha);
		Play.Wait(0.7f);
		Assert.Equal(1f, go.alpha);
		Assert.Equal(HeroX / 3000f, Play.Get<UISlider>(UI + "/PanelMain/CenterAnchor/Navigators").sliderValue, 2);
		// The next group appears ahead; back off until the whole group is over half a screen away.
		Play.Press(Pad, 260f, 160f);
		WaitUntil(() => GIS.GetLastMonsterGroup() == 2, 3f);
		Play.Release(Pad);
		System.Func<UISprite[]> arrows = () => System.Array.FindAll(Play.Find(UI + "/PanelMain/CenterAnchor").GetComponentsInChildren<UISprite>(), a => a.name == "MonsterNavigation(Clone)");
		Play.Wait(0.3f);
		Assert.Equal(CharacterManager.GetSharedInstance().GetUnvisibleMonsterList().Count, arrows().Length);
		Walk(0.7f, 60f);
		Play.Wait(0.3f);
		Assert.Equal(3, CharacterManager.GetSharedInstance().GetUnvisibleMonsterList().Count);
		Assert.Equal(3, arrows().Length);
		Assert.All(arrows(), a => Assert.Equal(440f, a.transform.localPosition.x));
		Walk(1f);
		Play.Wait(0.3f);
		Assert.Empty(arrows());
	}

	[Fact]
	public void AFireballFliesFromTheShooterToTheTargetAndDealsItsDamageThere()
	{
		StartFirstStage((DefineType.SkillAndra, "0, 1, 0"));
		Play.Click(Swap);
		Play.Click(Right + "/skill2");
		GameStageDataObject.MonsterData imp = GameStageManager.GetSharedInstance().GetGameStageDataObject().listMonsters[0];
		Transform fireball = Play.Find("Fireball_2(Clone)").transform;
		Assert.InRange(fireball.position.x, 0f, 30f);
		Assert.Equal(0.8f, fireball.position.y);
		Play.Wait(0.2f);
		Assert.InRange(fireball.position.x, 180f, 240f);
		Assert.Equal(60, imp.nHP);
		Play.Wait(0.2f);
		Assert.False(Active("Fireball_2(Clone)"));
		Assert.True(imp.bDead);
		Assert.Equal(260, GIS.GetBestDamage());
	}

	[Fact]
	public void TheWeaponTrailFollowsTheBaseAndTipWhileOnAndClearsWhenTurnedOff()
	{
		StartFirstStage();
		Mesh trail = Play.Get<MeshFilter>("CharacterManager/Player1/Weapon/WeaponTrail").mesh;
		Assert.Empty(trail.vertices);
		Play.Click(Attack);
		Play.Press(Pad, 260f, 160f);
		Play.Wait(0.2f);
		Vector3[] v = trail.vertices;
		Assert.True(Vector3.Distance(new Vector3(HeroX, 0f, 0f), v[0]) < 0.1f && Vector3.Distance(new Vector3(HeroX, 80f, 0f), v[1]) < 0.1f);
		Assert.True(Vector3.Distance(Vector3.zero, v[v.Length - 2]) < 0.1f && Vector3.Distance(new Vector3(0f, 80f, 0f), v[v.Length - 1]) < 0.1f);
		Play.Wait(0.3f);
		Play.Release(Pad);
		Assert.Empty(trail.vertices);
	}

	[Fact]
	public void ClosingTheRedSoulShopInTheGameResumesTheContinueCountdown()
	{
		StartStage(2, 0, 0);
		Play.Wait(3f);
		Walk(0.7f);
		WaitUntil(() => Active(Continue), 8f);
		Play.Click(Continue + "/TweenObject/Button (Continue)");
		Play.Click(Popup + "/ButtonOk");
		Play.Click(Popup + "/ButtonOk");
		Assert.True(Active(UI + "/PanelInapp(Clone)"));
		UISprite count = Play.Get<UISprite>(Continue + "/TweenObject/Sprite (Txt_Count)");
		string before = count.spriteName;
		Play.Wait(2f);
		Assert.Equal(before, count.spriteName);
		Play.Click(UI + "/PanelInapp(Clone)/Button (Confirm)");
		Assert.False(Active(UI + "/PanelInapp(Clone)"));
		Assert.False(GIS.GetPayMent());
		Play.Wait(1f);
		Assert.NotEqual(before, count.spriteName);
	}
}
