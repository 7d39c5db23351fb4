using UnityEngine;

/// <summary>
/// Made once by Instance() and kept across scenes; at its start it asks the game server once and logs
/// whether it can be reached.
/// </summary>
public class InternetChecker : MonoBehaviour
{
	private const string URL_CHECK = "http://203.0.113.10/tarak/version";

	private static InternetChecker _instance;

	public static InternetChecker Instance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("InternetChecker");
			_instance = go.AddComponent<InternetChecker>();
			DontDestroyOnLoad(go);
		}
		return _instance;
	}

	void Start()
	{
		StartCoroutine(WWWRequest.RequestUrl(URL_CHECK, null, null, delegate(WWW www)
		{
			Debug.Log("InternetChecker : " + (www != null ? "connected" : "no connection"));
		}));
	}
}
