// Stand-in for the Unity scenes (the host's part): builds each scene that SceneManager maps and whose
// scripts are in src/: the root objects, the scripts on them and the Inspector fields those scripts
// read. Everything else a scene would hold is made on demand by the engine's placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneBuilder
{
	/// <summary>
	/// Keys are the names given to Application.LoadLevel. A name missing here builds nothing and
	/// only logs an error, so a new scene needs an entry before it can load.
	/// </summary>
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
	{
		{ "0.SceneLogo", () => Root<LogoSceneManager>() },
		{ "1.SceneTitle", () => Root<TitleSceneManager>() },
		{ "2.ScenePrologue", () => Root<PrologueSceneManager>() },
		{ "9.SceneLoad", () => Root<LoadingSceneManager>() },
		{ "3.SceneMenu", BuildMenu },
		{ "SceneLogo", ScriptLogoScene },
		{ "SceneMain", () => { GameObject.CreatePlaceholder("Label (Tip)").AddComponent<UILabel>(); LoadSceneManager.GetSharedInstance(); } },
		{ "SceneCharacterSelection", () => { CharacterSelectionManager selection = Root<CharacterSelectionManager>(); selection.buttonDone = Button<UIImageButton>(selection, "Button (done)", null, null); } },
		{ "SceneClearBonus", ClearBonusScene },
		{ "SceneClearGashapon", ClearGashaponScene },
		{ "SceneServer", () => Root<server>() },
		{ "SceneGame", BuildGame },
	};

	/// <summary>Registers the builder with the engine.</summary>
	public static void Register() { Engine.SceneBuilder = Build; }

	public static void Build(string name)
	{
		if (scenes.TryGetValue(name, out Action build)) build();
		else Debug.LogError("Scene '" + name + "' is not in the build");
	}

	/// <summary>
	/// The menu: a UI camera holding MenuSceneManager, an effect camera, and the panel prefabs with
	/// their scripts.
	/// </summary>
	static void BuildMenu()
	{
		const string panels = "Prefebs/0_PANELS/2_MenuScene/";
		Prefab<PopupManager>(panels + "PanelPopup");
		Prefab<TopPanelManager>(panels + "PanelTop");
		Prefab<CharacterStatusPanelManager>(panels + "PanelStatus");
		Prefab<DungeonTypePanelManager>(panels + "PanelDungeonType");
		Prefab<DungeonSelectPanelManager>(panels + "PanelDungeonSelect");
		Prefab<ItemShopPanelManager>(panels + "PanelItemShop");
		Prefab<EvolvePanelManager>(panels + "PanelEvolveEffect");
		Prefab<EnchantPanelManager>(panels + "PanelEnchant");
		Prefab<SkillPanelManager>(panels + "PanelSkill");
		Prefab<SkinPanelManager>(panels + "PanelSkin");
		Prefab<MissionPanelManager>(panels + "PanelMission");
		Prefab<OptionPanelManager>(panels + "PanelOption_Global");
		Prefab<GoodsShopPanelManager>(panels + "PanelInapp");

		GameObject camera = GameObject.CreatePlaceholder("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		GameObject effectCamera = GameObject.CreatePlaceholder("EffectCamera");
		effectCamera.AddComponent<Camera>();
		MenuSceneManager menu = GameObject.CreatePlaceholder("MenuSceneManager", camera.transform).AddComponent<MenuSceneManager>();
		menu._effectCamera = effectCamera;
		// The purchase spinner, hidden until a purchase waits.
		ProgressBarManager spinner = menu.transform.FindChild("Progress").gameObject.AddComponent<ProgressBarManager>();
		spinner._progressObject = spinner.transform.FindChild("Sprite (Progress)").gameObject;
		spinner.gameObject.SetActive(false);

		GameObject.CreatePlaceholder("AutoFade").AddComponent<AutoFade>();
		SwipeMenuManager swipe = Root<SwipeMenuManager>();
		swipe.panelModeSelect = Child<UIPanel>(swipe, "PanelModeSelect");
		swipe.modeBtns = swipe.transform.Find("PanelModeSelect/ModeBtns").gameObject;
		swipe.buttonModeSingle = Child<UIImageButton>(swipe, "PanelModeSelect/ModeBtns/Button (Single)");
		swipe.buttonModeWave = Child<UIImageButton>(swipe, "PanelModeSelect/ModeBtns/Button (Wave)");
		swipe.buttonModeTimeAttack = Child<UIImageButton>(swipe, "PanelModeSelect/ModeBtns/Button (TimeAttack)");
		swipe.modeExplainTexts = new List<string>
		{
			"Wave\\nHold out against wave after wave of monsters.",
			"Stage\\nFight through the acts and floors of the dungeon.",
			"Time Attack\\nDefeat as many monsters as you can in the time.",
		};
	}

	/// <summary>A component on the placeholder child at the path below the script's object.</summary>
	static T Child<T>(Component owner, string path) where T : Component
	{
		return owner.transform.Find(path).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// The game: the game camera, the boss camera, the static environment, the stage, the heroes,
	/// the fireballs, then the HUD (GameUIManager with the damage labels) and the Inspector fields
	/// of its panels; the prefabs that it and the fight make hold their scripts.
	/// </summary>
	static void BuildGame()
	{
		Prefab<PopupManager>("Prefebs/0_PANELS/2_MenuScene/PanelPopup");
		Prefab<GoodsShopPanelManager>("Prefebs/0_PANELS/2_MenuScene/PanelInapp");
		Prefab<PausePanelManager>("Prefebs/3.Play/PanelPause");
		Prefab<ContinuePanelManager>("Prefebs/3.Play/PanelContinue");
		Prefab<ResultPanelManager>("Prefebs/3.Play/PanelStageResult");
		((GameObject)Resources.Load("Prefebs/3.Play/PanelStageResult")).transform.FindChild("ButtonNext").gameObject.SetActive(false);
		Prefab<ComboManager>("Prefebs/3.Play/ComboText");
		Prefab<DamageLabel>("Prefebs/3.Play/LabelDamage");
		Prefab<Label>("UI/Label");
		Prefab<Evasion>("UI/SpriteEvasion");
		foreach (string bar in new[] { "UI/MonsterHP", "UI/MonsterHPMidBoss", "UI/MonsterHPBoss" }) Prefab<MonsterHP>(bar);

		GameObject camera = GameObject.CreatePlaceholder("Camera");
		camera.AddComponent<Camera>();
		GameObject.CreatePlaceholder("Eff_Dead", camera.transform).SetActive(false);
		GameObject bossCamera = GameObject.CreatePlaceholder("BossCamera");
		GameObject.CreatePlaceholder("Background", GameObject.CreatePlaceholder("Environment(static)").transform);
		Root<GameStageManager>();
		Root<CharacterManager>();
		FireballManager fireballs = Root<FireballManager>();
		fireballs.listFireballs = new List<GameObject>();
		for (int i = 1; i <= 3; i++)
		{
			Prefab<Fireball>("Effects/Fireball/Fireball_" + i);
			fireballs.listFireballs.Add((GameObject)Resources.Load("Effects/Fireball/Fireball_" + i));
		}

		GameUIManager ui = Root<GameUIManager>();
		ui.gameObject.AddComponent<DamageLabelManager>();
		Transform anchor = ui.transform.FindChild("Camera/Anchor");
		anchor.parent.gameObject.AddComponent<Camera>();
		anchor.parent.gameObject.AddComponent<UICamera>();
		// The UI camera's view is centred on it; the pad's centre stands at 160 160 on the screen.
		anchor.FindChild("PanelMain/LeftAnchor/Button Move").localPosition = new Vector3(160f - Screen.width * 0.5f, 160f - Screen.height * 0.5f, 0f);
		ui.panelLabel = Get<UIPanel>(anchor, "PanelLabel");
		ui.panelModeResult = Get<UIPanel>(anchor, "PanelModeResult");
		ui.buttonModeNext = Get<UIImageButton>(anchor, "PanelModeResult/RightAnchor/Buttons/Button (Next)");
		// The score board's one button: it shows once the scores are counted (buttonStageNext) and goes on (buttonModeNext).
		ui.buttonStageNext = ui.buttonModeNext;
		ui.panelEventResult = Get<UIPanel>(anchor, "PanelEventResult");
		ui.buttonEventNext = Get<UIImageButton>(anchor, "PanelEventResult/Button (Next)");
		ui.panelInAppConfirm = Get<UIPanel>(anchor, "PanelInAppConfirm");
		ui.HPBarMonster = Get<MonsterHP>(anchor, "PanelMain/CenterAnchor/MonsterHP");
		ui.HPBarMidBoss = Get<MonsterHP>(anchor, "PanelMain/CenterAnchor/MonsterHPMidBoss");
		ui.HPBarBoss = Get<MonsterHP>(anchor, "PanelMain/CenterAnchor/MonsterHPBoss");
		ui.damagedEffect = anchor.FindChild("PanelMain/Eff_Damaged").gameObject;
		ui.spriteStageClear = Get<UISprite>(anchor, "PanelLabel/Sprite (StageClear)");
		ui.buttonContinue = Get<UIImageButton>(anchor, "PanelLabel/Button (Continue)");
		ui.spriteCountdown = Get<UISprite>(anchor, "PanelLabel/Sprite (Countdown)");
		ui.spriteContinueText = Get<UISprite>(anchor, "PanelLabel/Sprite (ContinueText)");
		ui.waveClear = anchor.FindChild("PanelLabel/WaveClear").gameObject;
		ui.waveStart = anchor.FindChild("PanelLabel/WaveStart").gameObject;
		ui.waveClear.transform.localPosition = ui.waveStart.transform.localPosition = new Vector3(1300f, 150f, 0f);
		// A tap on the boss camera's view skips the boss scene.
		UIEventListener.Get(bossCamera).onPress += (UIEventListener.BoolDelegate)Delegate.CreateDelegate(typeof(UIEventListener.BoolDelegate), ui, "ButtonSkipPressed");

		TutorialManager tutorial = Get<TutorialManager>(anchor, "PanelTutorial");
		ui.panelTutorial = tutorial.GetComponent<UIPanel>();
		tutorial.buttonBack = Get<UIImageButton>(tutorial.transform, "Button (Back)");
		tutorial.buttonNext = Get<UIImageButton>(tutorial.transform, "Button (Next)");
		tutorial.buttonClose = Get<UIImageButton>(tutorial.transform, "Button (Close)");
		tutorial.labelInfo = Get<UILabel>(tutorial.transform, "Label (Info)");
		tutorial.spriteInfo = Get<UISprite>(tutorial.transform, "Sprite (Info)");
		tutorial.spriteCombo = tutorial.transform.FindChild("Sprite (Combo)").gameObject;
		tutorial.pointSpriteList = new List<UISprite>();
		// Points are made in order as Point0 to Point7 and icons as SkillIcon0 to SkillIcon5, so
		// list index i always holds the child named with i.
		for (int i = 0; i < 8; i++) tutorial.pointSpriteList.Add(Get<UISprite>(tutorial.transform, "Point" + i));
		tutorial.skillIconSpriteList = new List<UISprite>();
		for (int i = 0; i < 6; i++) tutorial.skillIconSpriteList.Add(Get<UISprite>(tutorial.transform, "SkillIcon" + i));

		foreach (string hidden in new[] { "PanelTutorial", "PanelModeResult", "PanelEventResult", "PanelInAppConfirm", "PanelLabel/Sprite (StageClear)", "PanelLabel/Sprite (darkBG)",
			"PanelModeResult/RightAnchor/Buttons/Button (Next)",
			"PanelMain/CenterAnchor/MonsterHP", "PanelMain/CenterAnchor/MonsterHPMidBoss", "PanelMain/CenterAnchor/MonsterHPBoss" })
			anchor.FindChild(hidden).gameObject.SetActive(false);
	}

	/// <summary>The script T on the placeholder at the path below parent (made on demand).</summary>
	static T Get<T>(Transform parent, string path) where T : Component
	{
		return parent.FindChild(path).GetComponent<T>();
	}

	/// <summary>The blank prefab at the path, holding its script as the real prefab would.</summary>
	static void Prefab<T>(string path) where T : Component
	{
		GameObject prefab = (GameObject)Resources.Load(path);
		// Adds T only when the loaded prefab lacks it. PanelPopup and PanelInapp are listed by
		// both the menu and the game, so if Resources.Load returns the same object each time, they
		// keep one script.
		if (prefab.GetExistingComponent<T>() == null) prefab.AddComponent<T>();
	}

	/// <summary>The older logo: the logo sprite (shown by the script) and the agreement popup, open.</summary>
	static void ScriptLogoScene()
	{
		ScriptLogo logo = Root<ScriptLogo>();
		logo.gameObjectCamera = Child(logo, "Camera", true);
		logo.spriteLogo = Child(logo, "Sprite (Logo)", false).GetComponent<UISprite>();
		logo.popupData = Child(logo, "PopupData", true);
		Button<UIImageButton>(logo, "PopupData/Button (agree)", logo.gameObject, "ProcessButtonAgreeTerms");
		Button<UIImageButton>(logo, "PopupData/Button (yes)", logo.gameObject, "ProcessButtonYes");
		Button<UIImageButton>(logo, "PopupData/Button (no)", logo.gameObject, "ProcessButtonNo");
	}

	/// <summary>The clear bonus: the reward box and the roulette popup, hidden until the script shows them.</summary>
	static void ClearBonusScene()
	{
		StageClearSceneManager clear = Root<StageClearSceneManager>();
		clear._itemBoxObject = Child(clear, "Itembox", true);
		foreach (string effect in new[] { "GoldEff", "Eff_BlackSoulSmoke", "Eff_RedSoulSmoke" }) Child(clear, "Itembox/" + effect, false);
		foreach (string hidden in new[] { "RewardObject", "Button (retry)", "Button (menu_scene)", "Button (next_stage)" }) Child(clear, "PanelMain/AnchorCenter/" + hidden, false);
		foreach (string hidden in new[] { "", "/Button (confirm)", "/PanelNumber/Sprite (Ui_Line)" }) Child(clear, "PanelMain/GashaponPopup" + hidden, false);
		Child(clear, "PanelMain/GashaponPopup/PanelNumber/LongPanelObject/NumberSprites_0", true).transform.localPosition = new Vector3(0, 440, 0);
		Child(clear, "PanelMain/GashaponPopup/PanelNumber/LongPanelObject/NumberSprites_1", true).transform.localPosition = new Vector3(0, 1320, 0);
	}

	/// <summary>The older bonus screen of the game modes: its panels and popups, hidden until shown, and the buttons that call its handlers.</summary>
	static void ClearGashaponScene()
	{
		GameInformationStorage.GetSharedInstance();
		ClearGashaponManager bonus = Root<ClearGashaponManager>();
		GameObject target = bonus.gameObject;
		bonus.panelBonus = Child(bonus, "PanelBonus", true).GetComponent<UIPanel>();
		bonus.itemBox = Child(bonus, "PanelBonus/Itembox", true);
		foreach (string effect in new[] { "GoldEff", "Eff_BlackSoulSmoke", "Eff_RedSoulSmoke" }) Child(bonus, "PanelBonus/Itembox/" + effect, false);
		bonus.bonusGoodsInfo = Child(bonus, "PanelBonus/BonusGoodsInfo", false);
		bonus.bonusFriendInfo = Child(bonus, "PanelBonus/BonusFriendInfo", false);
		bonus.RedSoulInfo = Child(bonus, "PanelBonus/RedSoulInfo", false);
		bonus.RedSoulInfo.transform.FindChild("Label").GetComponent<UILabel>();
		bonus.collSkip = Child(bonus, "PanelBonus/CollSkip", true);
		UIEventListener.Get(bonus.collSkip).onPress += (UIEventListener.BoolDelegate)Delegate.CreateDelegate(typeof(UIEventListener.BoolDelegate), bonus, "ProcessButtonSkip");
		bonus.buttonGoMain_1 = Button<UIImageButton>(bonus, "PanelBonus/Button (go_main)", target, "ProcessButtonGoMain_1");
		bonus.buttonRestart_1 = Button<UIImageButton>(bonus, "PanelBonus/Button (restart)", target, "ProcessButtonRestart_1");
		bonus.buttonGoMain_1.gameObject.SetActive(false);
		bonus.buttonRestart_1.gameObject.SetActive(false);

		bonus.popupGashapon = Child(bonus, "PopupGashapon", false);
		bonus.panelNumber = Child(bonus, "PopupGashapon/PanelNumber", true).GetComponent<UIPanel>();
		Child(bonus, "PopupGashapon/PanelNumber/Sprite (Ui_Line)", false);
		Child(bonus, "PopupGashapon/Label (Info)", false);
		Child(bonus, "PopupGashapon/PanelNumber/LongPanelObject/NumberSprites_0", true).transform.localPosition = new Vector3(0, 440, 0);
		Child(bonus, "PopupGashapon/PanelNumber/LongPanelObject/NumberSprites_1", true).transform.localPosition = new Vector3(0, 1320, 0);
		bonus.buttonYes = Button<UIImageButton>(bonus, "PopupGashapon/Button (yes)", target, "ProcessButtonYes");
		bonus.buttonNo = Button<UIImageButton>(bonus, "PopupGashapon/Button (no)", target, "ProcessButtonNo");
		bonus.buttonGoMain_2 = Button<UIImageButton>(bonus, "PopupGashapon/Button (go_main)", target, "ProcessButtonGoMain_2");
		bonus.buttonRestart_2 = Button<UIImageButton>(bonus, "PopupGashapon/Button (restart)", target, "ProcessButtonRestart_2");

		bonus.popupShop = Child(bonus, "PopupShop", false);
		bonus.buttonBack = Button<UIImageButton>(bonus, "PopupShop/Button (back)", target, "ProcessButtonBack");
		bonus.buttonBack.gameObject.SetActive(false);
		bonus.buttonNext = Button<UIImageButton>(bonus, "PopupShop/Button (next)", target, "ProcessButtonNext");
		bonus.buttonCancel = Button<UIImageButton>(bonus, "PopupShop/Button (cancel)", target, "ProcessButtonCancel");
		bonus.listButtonBuy = new List<UIImageButton>();
		for (int i = 0; i < 6; i++)
		{
			bonus.listButtonBuy.Add(Button<UIImageButton>(bonus, "PopupShop/ButtonBuy" + i, target, "ProcessButtonBuy"));
			// ButtonBuy0 to ButtonBuy2 start shown and ButtonBuy3 to ButtonBuy5 start hidden; all
			// six send ProcessButtonBuy.
			bonus.listButtonBuy[i].gameObject.SetActive(i < 3);
		}

		bonus.popupInAppConfirm = Child(bonus, "PopupInAppConfirm", false);
		bonus.buttonInAppYes = Button<UIImageButton>(bonus, "PopupInAppConfirm/Button (yes)", target, "ProcessButtonInAppYes");
		bonus.buttonInAppNo = Button<UIImageButton>(bonus, "PopupInAppConfirm/Button (no)", target, "ProcessButtonInAppNo");
		bonus.popupOk = Child(bonus, "PopupOk", false);
		bonus.buttonOk = Button<UIImageButton>(bonus, "PopupOk/Button (ok)", target, "ProcessButtonOk");
		bonus.popupMissGoodsOk = Child(bonus, "PopupMissGoodsOk", false);
		bonus.buttonMissGoodsOk = Button<UIImageButton>(bonus, "PopupMissGoodsOk/Button (ok)", target, "ProcessButtonMissGoodsOk");
		bonus.popupQuit = Child(bonus, "PopupQuit", false);
		bonus.buttonQuitYes = Button<UIImageButton>(bonus, "PopupQuit/Button (yes)", target, "ProcessButtonQuitYes");
		bonus.buttonQuitNo = Button<UIImageButton>(bonus, "PopupQuit/Button (no)", target, "ProcessButtonQuitNo");
		// The Inspector's texts, by the index the script reads.
		bonus.listKoreanMessage = new List<string> { "Clear bonus", "Gold", "Black Soul", "Red Soul ", "The roulette has stopped.", "", "", "", "", "",
			"Buy for", " - buy it?", "The purchase failed.", "The purchase is complete.", "", "KRW" };
	}

	/// <summary>The menu's five tutorials (for the menu scene): the panel on the root, each tutorial's pages hidden and the texts of its pages.</summary>
	public static MenuTutorialManager MenuTutorial()
	{
		MenuTutorialManager tutorial = Root<MenuTutorialManager>();
		tutorial.panelMenuTutorial = tutorial.GetComponent<UIPanel>();
		tutorial.labelTutor = tutorial.transform.FindChild("Label (Tutor)").GetComponent<UILabel>();
		// With a null target no UIButtonMessage is added, so a click on this button calls only
		// what the script hooks up itself.
		tutorial.buttonNext = Button<UIImageButton>(tutorial, "Button (next)", null, null);
		tutorial.tutorDifficulty = Pages(tutorial, "Difficulty", out tutorial.listDifficultyTutors, 3);
		tutorial.tutorEquip = Pages(tutorial, "Equip", out tutorial.listEquipTutors, 3);
		tutorial.tutorFriend = Pages(tutorial, "Friend", out tutorial.listFriendTutors, 3);
		tutorial.tutorStage = Pages(tutorial, "Stage", out tutorial.listStageTutors, 2);
		tutorial.tutorSwap = Pages(tutorial, "Swap", out tutorial.listSwapTutors, 2);
		tutorial.listDifficultyTutorStr = new List<string> { "Choose the difficulty here.", "Harder difficulties give bigger rewards.", "Clear all floors to open the next one." };
		tutorial.listEquipTutorStr = new List<string> { "Open Equip to change weapons.", "Buy a better weapon with souls.", "Enchant it to raise its attack." };
		tutorial.listFriendTutorStr = new List<string> { "Pick a friend to fight beside you.", "A friend's help gives a bonus.", "Friends can be picked once a day.", "The bonus comes after a clear." };
		tutorial.listStageTutorStr = new List<string> { "Choose the act here.", "Choose the floor to play." };
		tutorial.listSwapTutorStr = new List<string> { "Tap the portrait to swap heroes.", "Each hero has its own skills." };
		return tutorial;
	}

	/// <summary>
	/// Makes the holder hidden, then its pages hidden below it. For example, Pages(root, "Stage",
	/// out list, 2) gives TutorStage with TutorStage/Page0 and TutorStage/Page1 in list.
	/// </summary>
	static GameObject Pages(Component root, string name, out List<GameObject> pages, int count)
	{
		GameObject tutor = Child(root, "Tutor" + name, false);
		pages = new List<GameObject>();
		for (int i = 0; i < count; i++) pages.Add(Child(root, "Tutor" + name + "/Page" + i, false));
		return tutor;
	}

	/// <summary>The menu's badges and effects (for the menu scene), all hidden until lit.</summary>
	public static UIEffect MenuEffects()
	{
		UIEffect effects = Root<UIEffect>();
		// Each public GameObject field of UIEffect, declared or inherited, gets a hidden child
		// named exactly as the field. Fields of other types, such as potionEffList, are filled
		// below.
		foreach (System.Reflection.FieldInfo f in typeof(UIEffect).GetFields())
			if (f.FieldType == typeof(GameObject)) f.SetValue(effects, Child(effects, f.Name, false));
		effects.potionEffList = new List<GameObject>();
		foreach (string potion in new[] { "Potion", "Grail", "Elixir", "Grail (Gold)", "Tonic" }) effects.potionEffList.Add(Child(effects, "PotionEff/" + potion, false));
		return effects;
	}

	/// <summary>The placeholder at the path below the root, made on demand, set active or hidden.</summary>
	static GameObject Child(Component root, string path, bool active)
	{
		GameObject go = root.transform.FindChild(path).gameObject;
		go.SetActive(active);
		return go;
	}

	/// <summary>A button at the path below the root that sends functionName to the target, if any, when clicked.</summary>
	static T Button<T>(Component root, string path, GameObject target, string functionName) where T : Component
	{
		GameObject go = Child(root, path, true);
		if (target != null)
		{
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = functionName;
		}
		return go.GetComponent<T>();
	}

	/// <summary>A root placeholder named after its script, with the script on it.</summary>
	static T Root<T>() where T : Component
	{
		// The root takes the script's type name, so Root<server>() makes a root named server, and
		// paths such as Camera/Anchor are looked up below it.
		return GameObject.CreatePlaceholder(typeof(T).Name).AddComponent<T>();
	}
}
