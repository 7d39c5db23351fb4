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
	};

	/// <summary>Registers the builder with the engine.</summary>
	public static void Register() { Engine.SceneBuilder = Build; }

	public static void Build(string name)
	{
		if (scenes.TryGetValue(name, out Action build)) build();
		else Debug.LogError("Scene '" + name + "' is not in the build");
	}

	/// <summary>A root placeholder named after its script, with the script on it.</summary>
	static T Root<T>() where T : Component
	{
		return GameObject.CreatePlaceholder(typeof(T).Name).AddComponent<T>();
	}
}
