/*
 * Tests the older game screens end to end through the Play driver: the logo and its agreement
 * popup, the main scene's tip and goods sync, the version check, raw web requests, character
 * selection, the menu tutorials and the menu and mission badges. Each test starts from a fresh
 * scene and save through Play.Start, then asserts on scene objects, saved defines, the captured
 * log or posts the test server received. Timing checks step the engine clock with Play.Wait, so a
 * test's results depend on the seconds waited between steps.
 */
extern alias Server;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The older scripts: logo, main scene, version check, web requests, character selection, menu tutorials and badges.</summary>
public class OlderScreensTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test gets its own started server, which
	/// Dispose stops afterwards.
	/// </summary>
	readonly Server::GameServer server = Net.Start();

	public void Dispose() { Net.Stop(server); }

	static AudioSource Source(string key) { return AudioManager.GetSharedInstance().GetAudioSource(key); }

	[Fact]
	public void OlderLogoCountsTheLaunchShowsTheLogoTwoSecondsThenFadesIntoMain()
	{
		// Play.Start deletes all saved prefs, so this launch is counted as the first and
		// noticeCount reads 1.
		Play.Start("SceneLogo");
		Assert.Equal(1, PlayerPrefs.GetInt("noticeCount"));
		Assert.Null(Engine.Find("ScriptLogo/Sprite (Logo)"));
		// At 0.5 s the button sound is playing and the logo exists. At about 2.4 s it is still
		// fully opaque, and half a second later it is part-way faded (alpha between 0.4 and 0.6).
		Play.Wait(0.5f);
		Assert.True(Source(Constants.SOUND_BUTTON).isPlaying);
		UISprite logo = Play.Get<UISprite>("ScriptLogo/Sprite (Logo)");
		Play.Wait(1.9f);
		Assert.Equal(1f, logo.alpha);
		Play.Wait(0.5f);
		Assert.InRange(logo.alpha, 0.4f, 0.6f);
		Play.WaitForScene("SceneMain", 0.7f);

		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// German culture uses a comma as the decimal separator, so this shows the sound-effect
		// begin time still reads as 0.1 under it. The finally block restores the culture so later
		// tests are unaffected.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			Play.Start("SceneLogo");
			Assert.Equal(0.1f, SoundEffectManager.GetSharedInstance().GetSoundEffectInformationWithName("Amos").listAnimation[0].listSoundEffectTime[0].fBeginTime);
		}
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void AgreementPopupAgreeSavesAndGoesOnYesOnlyOnceAgreedNoQuits()
	{
		Play.Start("SceneLogo");
		// With no agreement saved, yes closes the popup but the logo does not appear. Once the
		// agreement define is saved, yes does show the logo.
		Play.Click("ScriptLogo/PopupData/Button (yes)");
		Assert.Null(Engine.Find("ScriptLogo/PopupData"));
		Assert.Null(Engine.Find("ScriptLogo/Sprite (Logo)"));

		Play.Start("SceneLogo", (DefineType.AcceptUserAgreement, "Agreement"));
		Play.Click("ScriptLogo/PopupData/Button (yes)");
		Assert.NotNull(Engine.Find("ScriptLogo/Sprite (Logo)"));

		Play.Start("SceneLogo");
		Play.Click("ScriptLogo/PopupData/Button (agree)");
		Assert.Equal("Agreement", DefineManager.Instance().GetDefine(DefineType.AcceptUserAgreement));
		Assert.NotNull(Engine.Find("ScriptLogo/Sprite (Logo)"));
		// After agreeing, the popup's no button asks the engine to quit.
		Play.Click("ScriptLogo/PopupData/Button (no)");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void OlderMainSceneShowsATipFromTheXmlAndSyncsTheGoods()
	{
		Play.Start("SceneMain");
		string tip = Play.Text("Label (Tip)");
		Assert.StartsWith("[f0ebdc]", tip);
		// The label starts with an 8-character prefix, so Substring(8) is the bare tip, and it
		// must appear as a Tip element in the Tips resource.
		Assert.Contains("<Tip>" + tip.Substring(8) + "</Tip>", ((TextAsset)Resources.Load("InformationXML/Tips")).text);
		// The goods sync counts as done once the server has received a post to this script whose
		// body contains the current user id.
		Net.Until(() => Net.Posts(server, "CommonTable1111.php").Any(json => json.Contains(GameInformationStorage.GetSharedInstance().GetUserID())));
	}

	[Fact]
	public void VersionCheckSendsTheAppVersionAndLogsTheAnswer()
	{
		Play.Start("SceneServer");
		Net.Until(() => Play.Log.Contains("InternetChecker : connected"));
		GUI.Click("version check");
		Engine.RunFrame();
		Net.Until(() => Play.Log.Contains("Success"));
		// Changing the server's version makes the next check fail with code 1. After Net.Nowhere
		// the answer starts with code -1.
		server.Version = "2.0.0";
		GUI.Click("version check");
		Engine.RunFrame();
		Net.Until(() => Play.Log.Contains("Failed : 1 version mismatch: server 2.0.0"));
		Net.Nowhere();
		GUI.Click("version check");
		Engine.RunFrame();
		Net.Until(() => Play.Log.Any(line => line.StartsWith("Failed : -1 ")));
	}

	[Fact]
	public void RequestUrlGetsAndPostsAndGivesNullOnAnErrorOrAfterTenSeconds()
	{
		Play.Start("SceneMain");
		MonoBehaviour host = Play.Get<UILabel>("Label (Tip)");
		Dictionary<string, WWW> answers = new Dictionary<string, WWW>();
		WWWForm form = new WWWForm();
		// The two php URLs are posted this encrypted form, and headers.php also gets the form's
		// headers. The plain URLs are fetched with no form.
		form.AddField("datas", Encoder.AES_encrypt("{\"0\":{\"id\":\"u1\",\"gold\":5}}"));
		foreach (string url in new[] { "version?v=1.0.0", "form.php", "headers.php", "nothing" })
			host.StartCoroutine(WWWRequest.RequestUrl("http://203.0.113.10/tarak/" + url, url.EndsWith(".php") ? form : null,
				url == "headers.php" ? new Hashtable(form.headers) : null, www => answers[url] = www));
		Net.Until(() => answers.Count == 4);
		Assert.Contains("\"responseCode\":0", answers["version?v=1.0.0"].text);
		Assert.Equal("ok", Encoder.AES_decrypt(answers["headers.php"].text));
		Assert.Equal(2, Net.Posts(server, "form.php").Length + Net.Posts(server, "headers.php").Length);
		Assert.Null(answers["nothing"]);

		// Port 0 lets the system pick a free port. The listener never answers, and GAME_SERVER
		// sends requests to it, so only the ten-second limit can end the request.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		bool answered = false;
		// answered becomes true only when the callback is given null. It is still false at 9.9 s
		// and true by 10.1 s.
		host.StartCoroutine(WWWRequest.RequestUrl("http://203.0.113.10/tarak/version", null, null, www => answered = www == null));
		Play.Wait(9.9f);
		Assert.False(answered);
		Play.Wait(0.2f);
		Assert.True(answered);
		silent.Stop();
	}

	[Fact]
	public void CharacterSelectionDonePlaysTheButtonSound()
	{
		Play.Start("SceneCharacterSelection");
		Play.Click("CharacterSelectionManager/Button (done)");
		Assert.True(Source(Constants.SOUND_BUTTON).isPlaying);
	}

	[Fact]
	public void EachMenuTutorialStepsThroughItsPagesOnceAndResetShowsThemAgain()
	{
		Play.Start("SceneMain");
		MenuTutorialManager tutorial = SceneBuilder.MenuTutorial();
		Engine.RunFrame();
		// Each entry holds the method that starts the tutorial, the PlayerPrefs key it sets and
		// how many next clicks close it.
		foreach (var (play, key, pages) in new (Action, string, int)[] { (tutorial.PlayDifficultyTutorial, "difficultyTutor", 3), (tutorial.PlayEquipTutorial, "equipTutor", 3),
			(tutorial.PlayFriendTutorial, "friendTutor", 3), (tutorial.PlayStageTutorial, "stageTutor", 2), (tutorial.PlaySwapTutorial, "swapTutor", 2) })
		{
			play();
			for (int page = 0; page < pages; page++)
			{
				Assert.StartsWith("[f0ebdc]", Play.Text("MenuTutorialManager/Label (Tutor)"));
				Play.Click("MenuTutorialManager/Button (next)");
			}
			// After the last page the tutorial closes and saves "ok" under its key. A second call
			// then shows nothing.
			Assert.Null(Engine.Find("MenuTutorialManager"));
			Assert.Equal("ok", PlayerPrefs.GetString(key));
			play();
			Assert.Null(Engine.Find("MenuTutorialManager"));
		}
		// After the reset, the equip tutorial shows again from page 0, and one next click moves to
		// the second page's text.
		tutorial.ResetAllTutorFlag();
		tutorial.PlayEquipTutorial();
		Assert.NotNull(Engine.Find("MenuTutorialManager/TutorEquip/Page0"));
		Play.Click("MenuTutorialManager/Button (next)");
		Assert.Equal("[f0ebdc]Buy a better weapon with souls.", Play.Text("MenuTutorialManager/Label (Tutor)"));
		Assert.Null(Engine.Find("MenuTutorialManager/TutorEquip/Page0"));
	}

	/// <summary>
	/// Builds a table for indexes 0 to 9. For example, prices gives index 2 the value 100 * 3 =
	/// 300.
	/// </summary>
	static Dictionary<int, int> Table(Func<int, int> value) { return Enumerable.Range(0, 10).ToDictionary(i => i, value); }

	[Fact]
	public void MenuBadgesLightForAffordableBetterItemsAndClearOnceSeen()
	{
		Play.Start("SceneMain");
		UIEffect effects = SceneBuilder.MenuEffects();
		CharacterInformation amos = effects.gameObject.AddComponent<CharacterInformation>();
		amos._type = CharacterType.AMOS;
		// Only item 0 is owned.
		Dictionary<int, int> owned = Table(i => i == 0 ? 1 : 0), prices = Table(i => 100 * (i + 1));
		effects.PushDataToUIEffect(amos, GameInformationStorage.GetSharedInstance(), owned, owned, owned, owned, Table(i => 0), prices, prices, Table(i => 50));
		List<int> skillPrices = new List<int> { 100, 200, 300, 400, 500, 600 };
		effects.SetEffectSettingBtn(skillPrices);
		string[] tabs = { "eff_EquipTab", "eff_AngelTab", "eff_SkillTab", "eff_PotionTab", "eff_Setting" };
		Assert.All(tabs, tab => Assert.NotNull(Engine.Find("UIEffect/" + tab)));
		// Confirming equip item 2 lights the next-item badge. The confirmations that follow clear
		// every tab badge and the next-item badge.
		effects.CheckUserConfirmEquipEffect(2, 0);
		Assert.NotNull(Engine.Find("UIEffect/eff_NextItem"));
		effects.CheckUserConfirmEquipEffect(4, 0);
		effects.CheckUserConfirmAngelEffect(4);
		effects.CheckUserConfirmSkillEffect(2, skillPrices);
		effects.CheckUserConfirmPotionEffect(8);
		Assert.All(tabs.Append("eff_NextItem"), tab => Assert.Null(Engine.Find("UIEffect/" + tab)));
		effects.SetEffectSettingBtn(skillPrices);
		Assert.Null(Engine.Find("UIEffect/eff_Setting"));

		effects.SetEffectStageTab();
		Assert.All(new[] { "eff_StageTab", "eff_BackArrow", "eff_BackDungeon" }, e => Assert.NotNull(Engine.Find("UIEffect/" + e)));
		// With the easy dungeon define at 9, the back arrow is off while the next arrow and
		// next-dungeon badges are on.
		DefineManager.Instance().SetDefine(DefineType.Dungeon_Easy, "9");
		effects.SetEffectDungeon();
		Assert.Equal(new[] { false, true, true }, new[] { "eff_BackArrow", "eff_NextArrow", "eff_NextDungeon" }.Select(e => Engine.Find("UIEffect/" + e) != null));

		effects.SetOnOffEnchantLight(true);
		effects.MakeEnchantFirework();
		effects.PlayBuyEffect(effects.gameObject);
		effects.SetPotionEffect(3);
		Assert.NotNull(Engine.Find("UIEffect/eff_EnchantLight"));
		Assert.Equal(new Vector3(0, 75, 0), Play.Find("UIEffect/UI_BuyEffect(Clone)").transform.localPosition);
		// After SetPotionEffect(3), only the second potion effect is active, and it sits at local
		// y 80.
		Assert.Equal(new[] { false, true, false, false, false }, effects.potionEffList.Select(p => p.activeSelf));
		Assert.Equal(80f, effects.potionEffList[1].transform.localPosition.y);
		// After 3.1 s the firework halo and the buy effect are gone.
		Play.Wait(3.1f);
		Assert.Null(GameObject.Find("Eff_Enchant_Halo_2(Clone)"));
		Assert.Null(Engine.Find("UIEffect/UI_BuyEffect(Clone)"));
	}

	[Fact]
	public void MissionBadgeLightsWhileARewardWaits()
	{
		string today = DateTime.Today.ToString("yyyyMMdd");
		foreach (var (rewarded, lit) in new[] { ("0", true), ("1", false) })
		{
			// The mission day is today. Only the third field of the mission data varies: "0"
			// lights the mission badge, "1" leaves it off.
			Play.Start("SceneMain", (DefineType.MissionDay, today), (DefineType.MissionData, "1000,5," + rewarded + ",2000,0,0,3000,0,0"));
			UIEffect effects = SceneBuilder.MenuEffects();
			effects.SetEffectMissionButtons();
			Assert.Equal(lit, Engine.Find("UIEffect/eff_Mission") != null);
		}
	}
}
