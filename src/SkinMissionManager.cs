/*
 * Supplies a lazily created SkinMissionManager that survives scene loads; its skin setter and post
 * method do nothing, and the wait coroutine finishes after one zero-second wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkinMissionManager : MonoBehaviour {

	static SkinMissionManager sharedInstance = null;
	public static SkinMissionManager GetSharedInstance()
	{
		// The first call creates the object; later calls return the same component.
		if( null == sharedInstance ) 
		{
			GameObject go = new GameObject();
			go.name = "SkinMissionManager";
			sharedInstance = go.AddComponent<SkinMissionManager>();
			DontDestroyOnLoad( go );
		}
		return sharedInstance; 
	}

	// Use this for initialization
	void Start () {
	
	}

	public void SetSkinMissionInfo(string monsterName)
	{
	}

	void PostSkinInfoToServer(string url, int skinIndex, string skinType, int characterType, string callPos = "")
	{
	}

	IEnumerator WaitForSkinInfoFromServer( WWW www, string callPos = "" )
	{
		yield return new WaitForSeconds(0f);
	}
}
