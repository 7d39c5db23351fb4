/*
 * Tests the start-up flow scene by scene: the logo applying the saved language, SceneManager's
 * routing, the title's language panel and blinking prompt, the choice between prologue and menu,
 * the loading screen and the prologue tap.
 */
using UnityEngine;
using Xunit;

/// <summary>Logo, scene switching, title, loading screen and prologue.</summary>
public class StartScenesTests
{
	static AudioSource Source(string key) { return AudioManager.GetSharedInstance().GetAudioSource(key); }

	[Fact]
	public void LogoSetsTheSavedLanguageThenFadesIntoTheTitle()
	{
		// A saved "kor" language define is applied as soon as the logo scene starts.
		Play.Start("0.SceneLogo", (DefineType.Language, "kor"));
		Assert.Equal(Constants.Language.Korean, Constants.SystemLanguage);
		Play.Wait(0.9f);
		// At 0.9 s the logo panel is fully visible, and the title follows within 2.5 s more.
		Assert.Equal(1f, Play.Get<UIPanel>("LogoSceneManager/Panel (lantafenLogo)").alpha);
		Play.WaitForScene("1.SceneTitle", 2.5f);
		Assert.Equal(ScriptManager.Instance.GetLabel(0), Play.Text("TitleSceneManager/Panel/Button (next_scene)/Label_TouchPlease"));
	}

	[Fact]
	public void SceneManagerLoadsMappedScenesLogsUnmappedOnesAndIgnoresTheCurrent()
	{
		Play.Start("2.ScenePrologue");
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MENU);
		Play.WaitForScene("3.SceneMenu", 0.1f);
		// An unmapped scene type loads nothing and only logs an error naming it.
		SceneManager.Instance.LoadScene(SceneManager.SceneType.DURATION_VIEW_ANIMATION);
		Assert.Contains("Error: Load scene error DURATION_VIEW_ANIMATION", Play.Log);
		// Once 9.SceneLoad is loaded directly, a request for the menu leaves it the loaded scene
		// for at least 0.1 s.
		Application.LoadLevel("9.SceneLoad");
		Engine.RunFrame();
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MENU);
		Play.Wait(0.1f);
		Assert.Equal("9.SceneLoad", Application.loadedLevelName);
	}

	[Fact]
	public void FirstRunTitlePicksALanguageThenBlinksThePrompt()
	{
		Play.Start("1.SceneTitle");
		// Play.Start clears the save, so the first run shows the language panel.
		Assert.True(Play.Find("TitleSceneManager/LanguagePanel").activeSelf);
		string english = Play.Text("TitleSceneManager/Panel/Button (next_scene)/Label_TouchPlease");
		Play.Click("TitleSceneManager/LanguagePanel/Button (jpn)");
		Assert.Equal(Constants.Language.Japanese, Constants.SystemLanguage);
		Assert.Equal("jpn", DefineManager.Instance().GetDefine(DefineType.Language));
		Assert.NotEqual(english, Play.Text("TitleSceneManager/Panel/Button (next_scene)/Label_TouchPlease"));
		// Each language button saves its own define, and a later pick overwrites the earlier one.
		Play.Click("TitleSceneManager/LanguagePanel/Button (chn)");
		Assert.Equal("chn", DefineManager.Instance().GetDefine(DefineType.Language));
		Play.Click("TitleSceneManager/LanguagePanel/Button (close)");
		Assert.Null(Engine.Find("TitleSceneManager/LanguagePanel"));
		UISprite prompt = Play.Get<UISprite>("TitleSceneManager/Panel/Button (next_scene)/Background");
		// Forcing alpha to 0 shows the blink: the prompt is fully opaque 2.3 s later and fading
		// again a second after that.
		prompt.alpha = 0f;
		Play.Wait(2.3f);
		Assert.Equal(1f, prompt.alpha);
		Play.Wait(1f);
		Assert.True(prompt.alpha < 1f);
	}

	[Fact]
	public void TapToStartGoesToThePrologueFirstAndToTheMenuOnceItIsClear()
	{
		Play.Start("1.SceneTitle");
		Assert.True(Source("BGM_Menu").isPlaying);
		Play.Click("TitleSceneManager/Panel/Button (next_scene)");
		// With no Prologue define, tapping goes through the loading scene with the prologue queued
		// next.
		Play.WaitForScene("9.SceneLoad", 3f);
		Assert.Equal(SceneManager.SceneType.SCENE_PROLOGUE, SceneManager.Instance._nextScene);

		// With the prologue clear and BGM off, the menu music does not play and the tap queues the
		// menu instead.
		Play.Start("1.SceneTitle", (DefineType.Prologue, "clear"), (DefineType.BGM, "off"));
		Assert.False(Source("BGM_Menu").isPlaying);
		Assert.Null(Engine.Find("TitleSceneManager/LanguagePanel"));
		Play.Click("TitleSceneManager/Panel/Button (next_scene)");
		Play.WaitForScene("9.SceneLoad", 3f);
		Assert.Equal(SceneManager.SceneType.SCENE_MENU, SceneManager.Instance._nextScene);
	}

	[Fact]
	public void LoadingScreenShowsATipThenLoadsTheNextScene()
	{
		Play.Start("0.SceneLogo");
		// The loading scene reads _nextScene, so it must be set before loading. It stays loaded
		// for at least 3 s, then reaches the prologue within 1 s more.
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_PROLOGUE;
		Play.Load("9.SceneLoad");
		Assert.False(string.IsNullOrEmpty(Play.Text("LoadingSceneManager/Panel/Label (Tip)")));
		Play.Wait(3f);
		Assert.Equal("9.SceneLoad", Application.loadedLevelName);
		Play.WaitForScene("2.ScenePrologue", 1f);
	}

	[Fact]
	public void PrologueTapMarksItClearAndGoesToTheMenu()
	{
		Play.Start("2.ScenePrologue");
		// Tapping marks the prologue clear, opens the loading scene within 0.1 s and reaches the
		// menu within 4 s.
		Play.Click("PrologueSceneManager");
		Assert.Equal("clear", DefineManager.Instance().GetDefine(DefineType.Prologue));
		Play.WaitForScene("9.SceneLoad", 0.1f);
		Play.WaitForScene("3.SceneMenu", 4f);
	}
}
