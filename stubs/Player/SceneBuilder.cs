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
		{ "3.SceneMenu", BuildMenu },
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
