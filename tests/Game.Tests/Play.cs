using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the Player does: scenes through its builder, taps, frames.</summary>
public static class Play
{
	public static readonly List<string> Log = new List<string>();

	static Play() { Debug.Logged += line => Log.Add(line); }

	/// <summary>A fresh start: empty scene and save, English text; then the saved values given, then the scene loaded.</summary>
	public static void Start(string scene, params (DefineType key, object value)[] save)
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		PlayerPrefs.DeleteAll();
		Log.Clear();
		Constants.SystemLanguage = Constants.Language.English;
		ScriptManager.Instance.LoadLanguageData();
		SceneBuilder.Register();
		foreach (var pair in save) DefineManager.Instance().SetDefine(pair.key, pair.value);
		Load(scene);
	}

	public static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Engine.RunSeconds(0.1f);
	}

	public static GameObject Find(string path)
	{
		GameObject go = Engine.Find(path);
		Assert.True(go != null, "no active object at " + path);
		return go;
	}

	public static void Click(string path) { Assert.True(UICamera.Click(Find(path)), "disabled: " + path); Engine.RunFrame(); }

	public static void Wait(float seconds) { Engine.RunSeconds(seconds); }

	/// <summary>Runs frames until the scene is loaded, at most the given seconds.</summary>
	public static void WaitForScene(string scene, float seconds = 10f)
	{
		for (int i = 0; i < seconds * 60 && Application.loadedLevelName != scene; i++) Engine.RunFrame();
		Assert.Equal(scene, Application.loadedLevelName);
	}

	public static T Get<T>(string path) where T : Component { return Find(path).GetExistingComponent<T>(); }

	public static string Text(string path) { return Get<UILabel>(path).text; }

	/// <summary>Touches the screen at x y and presses the object, as the Player's press; then a frame.</summary>
	public static void Press(string path, float x, float y) { Input.SetTouch(0, new Vector2(x, y), TouchPhase.Began); Assert.True(UICamera.Press(Find(path)), "disabled: " + path); Engine.RunFrame(); }

	/// <summary>Moves the touch to x y and drags on the object, as the Player's drag; then a frame.</summary>
	public static void Drag(string path, float x, float y) { Input.SetTouch(0, new Vector2(x, y), TouchPhase.Moved); UICamera.Drag(Find(path), new Vector2(x, y)); Engine.RunFrame(); }

	/// <summary>Lifts the touch and releases the object (then NGUI's click); then a frame.</summary>
	public static void Release(string path) { Input.ReleaseTouch(0); UICamera.Release(Find(path)); Engine.RunFrame(); }
}
