/*
 * Loads Unity scenes by enum value through a single persistent SceneManager that is found in the
 * scene or created on first access. LoadScene maps the value to a scene name, ignores a request
 * for the scene already recorded as current, records the new one and starts a coroutine that loads
 * it asynchronously.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour
{
	private static SceneManager  _instance;
	
	public enum SceneType
	{
		SCENE_LOGO,
		SCENE_LOG_IN,
		SCENE_MAIN,
		SCENE_CHARACTER_SELECTION,
		SCENE_DUNGEON_SELECTION,
		SCENE_GAME,
		SCENE_CLEAR_BONUS,
		SCENE_MULTI,
		DURATION_VIEW_ANIMATION,
		SCENE_LOGO1,
		SCENE_TITLE,
		SCENE_PROLOGUE,
		SCENE_MENU,
		SCENE_LOAD,
	}

	/// <summary>
	/// Defaults to SCENE_LOGO, the first enum value, so a first request for SCENE_LOGO returns
	/// without loading anything.
	/// </summary>
	public SceneType _currentScene;
	public SceneType _nextScene;

	public static SceneManager Instance
	{
		get
		{
			if (!_instance)
			{
				// check if an SceneManager is already available in the scene graph
				_instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;
				// nope, create a new one
				if (!_instance)
				{
					var obj = new GameObject("SceneManager");
					_instance = obj.AddComponent(typeof(SceneManager)) as SceneManager;
					DontDestroyOnLoad(obj);
				}
			}
			
			return _instance;
		}
	}

	private string SceneTypeToString(SceneType type)
	{
		string ret = string.Empty;

		// DURATION_VIEW_ANIMATION has no branch, so it maps to an empty string and LoadScene logs
		// an error for it.
		if (type == SceneType.SCENE_LOGO)
			ret = "SceneLogo";
		else if (type == SceneType.SCENE_LOG_IN)
			ret = "SceneLogin";
		else if (type == SceneType.SCENE_MAIN)
			ret = "SceneMain";
		else if (type == SceneType.SCENE_CHARACTER_SELECTION)
			ret = "SceneCharacterSelection";
		else if (type == SceneType.SCENE_DUNGEON_SELECTION)
			ret = "SceneDungeonSelection";
		else if (type == SceneType.SCENE_GAME)
			ret = "SceneGame";
		else if (type == SceneType.SCENE_CLEAR_BONUS)
			ret = "SceneClearBonus";
		else if (type == SceneType.SCENE_MULTI)
			ret = "RaidLobbyScene";
		else if (type == SceneType.SCENE_LOGO1)
			ret = "0.SceneLogo";
		else if (type == SceneType.SCENE_TITLE)
			ret = "1.SceneTitle";
		else if (type == SceneType.SCENE_PROLOGUE)
			ret = "2.ScenePrologue";
		else if (type == SceneType.SCENE_MENU)
			ret = "3.SceneMenu";
		else if (type == SceneType.SCENE_LOAD)
			ret = "9.SceneLoad";

		return ret;
	}

	public void LoadScene(SceneType type)
	{
		Debug.Log ("SceneManager LoadScene : " + type);

		string sceneName  = SceneTypeToString(type);

		if (string.IsNullOrEmpty(sceneName) == false)
		{
			if (type == _currentScene)
				return;

			// Must be set before the coroutine starts, because LoadSceneAsync reads the scene to
			// load from this field. The coroutine is started by name, so renaming that method
			// breaks the call.
			_currentScene = type;
			
			StartCoroutine("LoadSceneAsync");
		}
		else
		{
			Debug.LogError("Load scene error " + type);
		}
	}

	IEnumerator LoadSceneAsync()
	{
		Debug.Log ("LoadSceneAsync");

		AsyncOperation async = Application.LoadLevelAsync(SceneTypeToString(_currentScene));
		
		while (!async.isDone)
		{
			yield return true;
		}
		
		yield return new WaitForSeconds(0f);
	}
}
