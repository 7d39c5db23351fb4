/*
 * Drives the menu scene and checks what it shows and what DefineManager saved: the shop tabs and
 * prices, currency bought with red souls, store purchases, the first-visit starter pack, the
 * in-game red soul shop and daily missions. Most tests start through MenuTests.Open with chosen
 * saved values and reuse its path constants. Saved values come back as objects, so each expected
 * value must match the stored type exactly.
 */
using UnityEngine;
using Xunit;

/// <summary>The currency shop with the store stand-in, the in-game red soul shop, and daily missions.</summary>
public class GoodsAndMissionTests
{
	const string Inapp = MenuTests.Menu + "/PanelInapp(Clone)";
	const string Mission = MenuTests.Menu + "/PanelMission(Clone)/TodayMission/";
	/// <summary>
	/// MissionDay is compared in this yyyyMMdd form; a saved day equal to it counts as today.
	/// </summary>
	static string Today { get { return System.DateTime.Today.ToString("yyyyMMdd"); } }

	static object Saved(DefineType key) { return DefineManager.Instance().GetDefine(key); }
	static bool Active(string path) { return Engine.Find(path) != null; }

	[Fact]
	public void TopBarOpensTheShopTabsAndTheSpecialTabFollowsTheSavedPack()
	{
		MenuTests.Open();
		Play.Click(MenuTests.Top + "/Gold/Button (Gold)");
		// The gold tab lists 3,500 first and the black soul tab 3,800, so the first label tells
		// which tab is up.
		Assert.Equal("3,500", Play.Text(Inapp + "/Item_0/Label (Num)"));
		Play.Click(Inapp + "/Button_Top/Button (BlackSoul)");
		Assert.Equal("3,800", Play.Text(Inapp + "/Item_0/Label (Num)"));
		Play.Click(Inapp + "/Button_Top/Button (Special)");
		Assert.True(Active(Inapp + "/Item_6"));
		Assert.False(Active(Inapp + "/Item_0"));
		Play.Click(Inapp + "/Button (Confirm)");
		Assert.False(Active(Inapp));

		// With SpecialPack saved as 2, the special tab shows Item_7 as sold out in place of the
		// starter pack Item_6.
		MenuTests.Open((DefineType.SpecialPack, 2));
		Play.Click(MenuTests.Top + "/Redsoul/Button (RedSoul)");
		Play.Click(Inapp + "/Button_Top/Button (Special)");
		Assert.True(Active(Inapp + "/Item_7/SoldOut"));
		Assert.False(Active(Inapp + "/Item_6"));
	}

	[Fact]
	public void GoldAndBlackSoulAreBoughtWithRedSoulOrTheRedSoulTabIsOffered()
	{
		// Item_1 costs 40 of the 50 red souls and turns the default 1,000 gold into 15,700, which
		// the top bar shows at once.
		MenuTests.Open((DefineType.UserRedSoul, 50));
		Play.Click(MenuTests.Top + "/Gold/Button (Gold)");
		Play.Click(Inapp + "/Item_1");
		Play.Click(MenuTests.Popup + "/ButtonOk");
		Assert.Equal(10, Saved(DefineType.UserRedSoul));
		Assert.Equal(15700, Saved(DefineType.UserGold));
		Assert.Equal("15,700", Play.Text(MenuTests.Top + "/Gold/Label (Gold)"));

		// The 10 red souls left are too few for the black soul offer, so confirming spends nothing
		// and the red soul tab opens with real-money prices.
		Play.Click(Inapp + "/Button_Top/Button (BlackSoul)");
		Play.Click(Inapp + "/Item_1");
		Play.Click(MenuTests.Popup + "/ButtonOk");
		Assert.Equal(10, Saved(DefineType.UserRedSoul));
		Assert.Equal("[f0ebdc]$ 0.99", Play.Text(Inapp + "/Item_0/Label (Price)"));
	}

	[Fact]
	public void StoreAnswersUnpaidAndOnlyAPaidAnswerCreditsEachPackOnce()
	{
		MenuTests.Open();
		Play.Click(MenuTests.Top + "/Redsoul/Button (RedSoul)");
		Play.Click(Inapp + "/Item_2");
		Play.Click(MenuTests.Popup + "/ButtonOk");
		// One frame lets the store answer; without AnswerPaidOnce the purchase ends in the
		// FailPayment popup and nothing is credited.
		Engine.RunFrame();
		// The spinner turned for the frame that the purchase waited.
		Transform spinner = Play.Find(MenuTests.Menu).transform.FindChild("Progress");
		Assert.False(spinner.gameObject.activeSelf);
		Assert.Equal(150f / 60f, spinner.FindChild("Sprite (Progress)").localEulerAngles.z, 2);
		Assert.Equal(ScriptManager.Instance.GetPopupTextScript(PopupManager.PopupType.FailPayment), Play.Text(MenuTests.Popup + "/LabelMessage"));
		Assert.Equal(10, Saved(DefineType.UserRedSoul));
		Play.Click(MenuTests.Popup + "/ButtonOk");

		// Paid, Item_2 adds 120 red souls (10 to 130) and records SpecialPack 1.
		iOS_Plugins.AnswerPaidOnce();
		Play.Click(Inapp + "/Item_2");
		Play.Click(MenuTests.Popup + "/ButtonOk");
		Engine.RunFrame();
		Assert.Equal(130, Saved(DefineType.UserRedSoul));
		Assert.Equal(1, Saved(DefineType.SpecialPack));

		Play.Click(MenuTests.Popup + "/ButtonOk");
		Play.Click(Inapp + "/Button_Top/Button (Special)");
		// Item_7 needs no confirm popup; paid, it adds 40,000 gold and 150 red souls and raises
		// SpecialPack to 2, leaving the offer sold out.
		iOS_Plugins.AnswerPaidOnce();
		Play.Click(Inapp + "/Item_7");
		Play.Wait(0.1f);
		Assert.Equal(2, Saved(DefineType.SpecialPack));
		Assert.Equal(41000, Saved(DefineType.UserGold));
		Assert.Equal(280, Saved(DefineType.UserRedSoul));
		Play.Click(MenuTests.Popup + "/ButtonOk");
		Assert.True(Active(Inapp + "/Item_7/SoldOut"));
	}

	[Fact]
	public void FirstVisitStarterPackGivesWeaponsAngelAndPotions()
	{
		// Started without MenuTests.Open, so FirstPlay is unset and the starter pack panel is
		// already showing.
		Play.Start("3.SceneMenu");
		iOS_Plugins.AnswerPaidOnce();
		Play.Click(Inapp + "/Item_6");
		Play.Wait(0.1f);
		Assert.Equal("0001, 0000, 0000, 0300, 0000, 0000, 0000, 0000, 0000, 0000, 0", Saved(DefineType.WeaponAmos));
		Assert.Equal("1, 0, 0, 300, 0, 0, 0, 0, 0, 0, 0", Saved(DefineType.Angel));
		Assert.Equal("3, 1, 0, 0, 0, 0, 0, 0, 0, 0", Saved(DefineType.Posion));
		Assert.Equal(1, Saved(DefineType.SpecialPack));
	}

	[Fact]
	public void InGameRedSoulShopPagesBuysThroughTheStoreAndCancels()
	{
		MenuTests.Open();
		// The panel is built by hand and opened with the menu's PopupManager, so its confirm
		// popups appear at MenuTests.Popup.
		PopupManager popup = Play.Find(MenuTests.Menu).GetComponent<MenuSceneManager>()._popupManager;
		GameObject panel = GameObject.CreatePlaceholder("PanelGameShop", Play.Find(MenuTests.Menu).transform);
		GameShopPanelManager shop = panel.AddComponent<GameShopPanelManager>();
		shop.Open(popup);
		string path = MenuTests.Menu + "/PanelGameShop/";
		// The shop flags a payment in progress while open; cancelling clears the flag.
		Assert.True(GameInformationStorage.GetSharedInstance().GetPayMent());
		Assert.True(Active(path + "ButtonBuy2"));
		Assert.False(Active(path + "ButtonBuy3"));
		// Page one ends at ButtonBuy2; ButtonNext reaches the last of two pages, where ButtonBuy3
		// appears.
		Play.Click(path + "ButtonNext");
		Assert.Equal("[f0ebdc]2 / 2", Play.Text(path + "Label (ListPage)"));
		Assert.True(Active(path + "ButtonBuy3"));
		// A paid ButtonBuy5 adds 10 red souls, taking the default 10 to 20.
		iOS_Plugins.AnswerPaidOnce();
		Play.Click(path + "ButtonBuy5");
		Play.Click(MenuTests.Popup + "/ButtonOk");
		Play.Wait(0.1f);
		Assert.Equal(20, Saved(DefineType.UserRedSoul));
		Play.Click(path + "ButtonCancel");
		Assert.False(Active(path));
		Assert.False(GameInformationStorage.GetSharedInstance().GetPayMent());
	}

	[Fact]
	public void MissionsAreRolledOnANewDayReadBackOnTheSameDayAndShownOnThePanel()
	{
		// A past MissionDay forces a fresh roll: today's date is stored, with an easy index in
		// 1000–1041 and a hard one in 3000–3007.
		MenuTests.Open((DefineType.MissionDay, "20240305"));
		string rolled = (string)Saved(DefineType.MissionData);
		Play.Click(MenuTests.Left + "/Button (Mission)");
		Assert.Equal(Today, Saved(DefineType.MissionDay));
		MissionData data = MissionManager.Instance().GetMissionData();
		Assert.InRange(data.EasyIndex, 1000, 1041);
		Assert.InRange(data.HardIndex, 3000, 3007);
		Assert.Equal(ScriptManager.Instance.GetMissionDictionary(data.NormalIndex)["title"], Play.Text(Mission + "TodayNormalMission/Label (Title)").Replace("[f0ebdc]", ""));

		// MissionData holds index, progress and claimed flag for easy, normal and hard; dated
		// today it is read back as saved, so mission 2000 shows 4 of 30.
		MenuTests.Open((DefineType.MissionDay, Today), (DefineType.MissionData, "1011,1,0,2000,4,0,3000,0,0"));
		Play.Click(MenuTests.Left + "/Button (Mission)");
		Assert.Equal(1011, MissionManager.Instance().GetMissionData().EasyIndex);
		Assert.Contains("4 / 30", Play.Text(Mission + "TodayNormalMission/NormalMissionReward/Label (Progress)"));
		Assert.Equal(ScriptManager.Instance.GetMissionDictionary(1011)["icon"], Play.Get<UISprite>(Mission + "TodayEasyMission/Sprite (MissionIcon)").spriteName);
	}

	[Fact]
	public void ProgressFollowsEachMissionKindAndClaimedRewardsStayClaimed()
	{
		MenuTests.Open((DefineType.MissionDay, Today), (DefineType.MissionData, "1015,0,0,2000,0,0,3002,0,0"));
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(0);
		MissionManager missions = MissionManager.Instance();
		missions.ClearStage();
		missions.GetGold(100);
		// Kills match after a (Clone) suffix, so the 29 Imp(Clone) kills count and the Ghoul does
		// not.
		for (int i = 0; i < 29; i++) missions.KillMonster("Imp(Clone)");
		missions.KillMonster("Ghoul");
		MissionData data = missions.GetMissionData();
		Assert.Equal(new[] { 100, 29 }, new[] { data.EasyProgress, data.NormalProgress });
		missions.KillMonster("Imp");
		Assert.Equal("1015,100,0,2000,30,0,3002,0,0", Saved(DefineType.MissionData));

		Play.Click(MenuTests.Left + "/Button (Mission)");
		// Claiming the normal reward lifts gold from 1,000 to 2,500 and sets its flag, while easy
		// keeps counting gold (100 to 200).
		Play.Click(Mission + "TodayNormalMission/ButtonNormalTodayMissionReward");
		Assert.Equal(2500, Saved(DefineType.UserGold));
		Assert.False(Active(Mission + "TodayNormalMission/ButtonNormalTodayMissionReward"));
		missions.GetGold(100);
		Assert.Equal("1015,200,0,2000,30,1,3002,0,0", Saved(DefineType.MissionData));

		// After a reload the claimed mission shows as completed with no reward button, and gold is
		// not paid twice.
		Play.Load("3.SceneMenu");
		Play.Click(MenuTests.Left + "/Button (Mission)");
		Assert.True(Active(Mission + "TodayNormalMission/Sprite (Ui_Completed)"));
		Assert.False(Active(Mission + "TodayNormalMission/ButtonNormalTodayMissionReward"));
		Assert.Equal(2500, Saved(DefineType.UserGold));
	}
}
