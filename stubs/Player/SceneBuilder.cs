// Stand-in for the Unity scenes (the host's part): builds each scene that SceneManager maps and whose
// scripts are in src/: the root objects, the scripts on them and the Inspector fields those scripts
// read. Everything else a scene would hold is made on demand by the engine's placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneBuilder
{
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>
	{
		{ "0.SceneLogo", () => Root<LogoSceneManager>() },
		{ "1.SceneTitle", () => Root<TitleSceneManager>() },
		{ "2.ScenePrologue", () => Root<PrologueSceneManager>() },
		{ "9.SceneLoad", () => Root<LoadingSceneManager>() },
		{ "3.SceneMenu", () => { } },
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
		Prefab<ComboManager>("Prefebs/3.Play/ComboText");
		Prefab<DamageLabel>("Prefebs/3.Play/LabelDamage");
		Prefab<Label>("UI/Label");
		Prefab<Evasion>("UI/SpriteEvasion");
		foreach (string bar in new[] { "UI/MonsterHP", "UI/MonsterHPMidBoss", "UI/MonsterHPBoss" }) Prefab<MonsterHP>(bar);

		GameObject camera = GameObject.CreatePlaceholder("Camera");
		camera.AddComponent<Camera>();
		GameObject.CreatePlaceholder("Eff_Dead", camera.transform).SetActive(false);
		GameObject.CreatePlaceholder("BossCamera");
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
		// The pad reads a touch from its rect's corner, its centre less half its scale of 1.
		anchor.FindChild("PanelMain/LeftAnchor/Button Move").localPosition = new Vector3(160.5f, 160.5f, 0f);
		ui.panelLabel = Get<UIPanel>(anchor, "PanelLabel");
		ui.panelModeResult = Get<UIPanel>(anchor, "PanelModeResult");
		ui.buttonModeNext = Get<UIImageButton>(anchor, "PanelModeResult/RightAnchor/Buttons/Button (Next)");
		ui.buttonStageNext = Get<UIImageButton>(anchor, "PanelModeResult/RightAnchor/Buttons/Button (Stage)");
		ui.panelEventResult = Get<UIPanel>(anchor, "PanelEventResult");
		ui.buttonEventNext = Get<UIImageButton>(anchor, "PanelEventResult/Button (Next)");
		ui.panelInAppConfirm = Get<UIPanel>(anchor, "PanelInAppConfirm");
		ui.HPBarMonster = Get<MonsterHP>(anchor, "PanelMain/CenterAnchor/MonsterHP");
		ui.HPBarMidBoss = Get<MonsterHP>(anchor, "PanelMain/CenterAnchor/MonsterHPMidBoss");
		ui.HPBarBoss = Get<MonsterHP>(anchor, "PanelMain/CenterAnchor/MonsterHPBoss");
		ui.damagedEffect = anchor.FindChild("PanelMain/Eff_Damaged").gameObject;

		TutorialManager tutorial = Get<TutorialManager>(anchor, "PanelTutorial");
		ui.panelTutorial = tutorial.GetComponent<UIPanel>();
		tutorial.buttonBack = Get<UIImageButton>(tutorial.transform, "Button (Back)");
		tutorial.buttonNext = Get<UIImageButton>(tutorial.transform, "Button (Next)");
		tutorial.buttonClose = Get<UIImageButton>(tutorial.transform, "Button (Close)");
		tutorial.labelInfo = Get<UILabel>(tutorial.transform, "Label (Info)");
		tutorial.spriteInfo = Get<UISprite>(tutorial.transform, "Sprite (Info)");
		tutorial.spriteCombo = tutorial.transform.FindChild("Sprite (Combo)").gameObject;
		tutorial.pointSpriteList = new List<UISprite>();
		for (int i = 0; i < 8; i++) tutorial.pointSpriteList.Add(Get<UISprite>(tutorial.transform, "Point" + i));
		tutorial.skillIconSpriteList = new List<UISprite>();
		for (int i = 0; i < 6; i++) tutorial.skillIconSpriteList.Add(Get<UISprite>(tutorial.transform, "SkillIcon" + i));

		foreach (string hidden in new[] { "PanelTutorial", "PanelModeResult", "PanelEventResult", "PanelInAppConfirm",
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
		if (prefab.GetExistingComponent<T>() == null) prefab.AddComponent<T>();
	}

	/// <summary>A root placeholder named after its script, with the script on it.</summary>
	static T Root<T>() where T : Component
	{
		return GameObject.CreatePlaceholder(typeof(T).Name).AddComponent<T>();
	}
}
