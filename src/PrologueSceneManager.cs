using UnityEngine;

/// <summary>
/// Scene script of 2.ScenePrologue: a tap anywhere marks the prologue seen and goes on to the menu
/// through the loading screen.
/// </summary>
public class PrologueSceneManager : MonoBehaviour
{
	void Awake()
	{
		UIEventListener.Get(gameObject).onClick += ProcessTap;
	}

	void ProcessTap(GameObject go)
	{
		DefineManager.Instance().SetDefine(DefineType.Prologue, "clear");

		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
	}
}
