/*
 * Shows a random loading tip. Start resets the time scale, picks one tip from the Tips XML
 * resource and posts a server record, and Update writes that tip into the tip label each frame.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class LoadSceneManager : MonoBehaviour {
	public AsyncOperation asyncOper;
	
	string tipMassage = string.Empty;
	
	static LoadSceneManager sharedInstance = null;
	
	public static LoadSceneManager GetSharedInstance()
	{
		// If an object with this name already exists but was not made here, sharedInstance stays
		// null and null is returned.
		if( null == sharedInstance && null == GameObject.Find( "LoadSceneManager" ) )
		{
			GameObject go = new GameObject();
			go.name = "LoadSceneManager";
			sharedInstance = go.AddComponent<LoadSceneManager>();
			DontDestroyOnLoad(go);
		}
		return sharedInstance;
	}
	void Start()
	{
		Debug.Log("LoadSceneManager Start");
		Time.timeScale = 1f;
		LoadTips();
		GameInformationStorage.GetSharedInstance().PostGoodsInfoToServer("http://203.0.113.10/game/CommonTable1111.php", 0, 0, 0, "LoadSceneManager.cs -> Start()");
	}
	void Update()
	{
		GameObject.Find("Label (Tip)").GetComponent<UILabel>().text = tipMassage;
	}
	void LoadTips()
	{
		// Load Tip
		TextAsset textAsset = (TextAsset)Resources.Load( "InformationXML/Tips" );
		XmlDocument tipDoc = new XmlDocument();
		tipDoc.LoadXml(textAsset.text);
		XmlNodeList xmlTips = tipDoc.GetElementsByTagName("Tips");
		
		List<string> tipList = new List<string>();
		foreach( XmlNode node in xmlTips ) 
		{
			XmlNodeList tipNodes = node.ChildNodes;
			foreach( XmlNode tip in tipNodes ) 
			{
				tipList.Add(tip.InnerText);	
			}
		}
		// Random.Range with int arguments excludes the upper bound, so with 4 tips the index is 0
		// to 3; an empty Tips document throws here.
		tipMassage = "[f0ebdc]" + tipList[UnityEngine.Random.Range(0, tipList.Count)];
	}
}
