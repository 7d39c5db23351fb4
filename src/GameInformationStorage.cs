using UnityEngine;

/// <summary>
/// The parsed view of the save (DefineManager), kept on a GameObject named "GameInformationStorage"
/// that survives scene loads.
/// </summary>
public class GameInformationStorage : MonoBehaviour
{
	private static GameInformationStorage _sharedInstance;

	public static GameInformationStorage GetSharedInstance()
	{
		if (_sharedInstance == null)
		{
			GameObject storage = new GameObject("GameInformationStorage");
			_sharedInstance = storage.AddComponent<GameInformationStorage>();
			DontDestroyOnLoad(storage);
		}
		return _sharedInstance;
	}
}
