/*
 * Loads per-effect animation sound timings from the SoundEffects XML resource into a dictionary
 * keyed by effect name, and keeps a separate list of monster names whose sound events have been
 * set. The manager is a persistent singleton: Awake creates the empty containers and Start fills
 * the dictionary, so lookups made before Start has run find nothing. Each effect holds a list of
 * animations, each with its own list of begin times and sound numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class SoundEffectInformation
{
	public List<AnimationInformation> listAnimation;
}

public class AnimationInformation
{
	public string					 animationName = string.Empty;
	public List<TimeInformation>	 listSoundEffectTime;
}

public class TimeInformation
{
	public float	fBeginTime;
	public int		nAnimationSound;
}

/// <summary>
/// Serializable counterparts of the timing classes, which Unity can store in inspector fields; the
/// loader here fills only the non-serializable ones.
/// </summary>
[System.Serializable]
public class AnimationTimeInformation
{
	public float fBeginTime;
	public int nAnimationSound;
	public string				stringName				= string.Empty;
}

[System.Serializable]
public class AnimationSoundEffectInformation
{
	public string										animationName			= string.Empty;
	public List<AnimationTimeInformation>				listAnimationTimeObjects;
}

[System.Serializable]
public class AnimationSoundEffectInformationList
{
	public List<AnimationSoundEffectInformation> _animationSoundEffectList = new List<AnimationSoundEffectInformation>();
}

public class SoundEffectManager : MonoBehaviour {
	
	private Dictionary< string, SoundEffectInformation >	dictionarySoundEffectInformation;	
	private List< string >		listMonsterSoundAnimEventSetInfo;
	static SoundEffectManager sharedInstance = null;
	public static SoundEffectManager GetSharedInstance()
	{
		if( null == sharedInstance ) 
		{
			GameObject go = new GameObject();
			go.name = "SoundEffectManager";
			sharedInstance = go.AddComponent<SoundEffectManager>();
			DontDestroyOnLoad( go );
		}
		return sharedInstance; 
	}
	void Awake()
	{
		Debug.Log("SoundEffectManager Awake");
		// Assigning here covers an instance placed in a scene; when GetSharedInstance adds the
		// component, Awake runs inside AddComponent and the field is set twice to the same object.
		sharedInstance = this;
		DontDestroyOnLoad( gameObject );
		
		dictionarySoundEffectInformation	= new Dictionary< string, SoundEffectInformation >();
		
		listMonsterSoundAnimEventSetInfo	= new List< string >();
	}
	
	// Use this for initialization
	void Start () 
	{
		SetSoundEffects();
	}
	
	void SetSoundEffects()
	{
		TextAsset textAsset = (TextAsset)Resources.Load( "InformationXML/SoundEffects" );
		if (null == textAsset)
		{
			Debug.Log("No Sound Document");
			return;
		}
		XmlDocument soundDoc = new XmlDocument();
		soundDoc.LoadXml(textAsset.text);
		XmlNodeList xmlSkillSoundEffect = soundDoc.GetElementsByTagName("SoundEffects");
		
		if(0 == xmlSkillSoundEffect.Count)
		{
			Debug.Log("No Sound!");
			return;
		}
		
		// Only the first SoundEffects element is read, and each of its children must carry a Name
		// attribute or the lookup below throws.
		XmlNodeList soundEffectList = xmlSkillSoundEffect[0].ChildNodes;
		foreach( XmlNode soundEffect in soundEffectList ) 
		{
			string soundEffectName = soundEffect.Attributes["Name"].Value;
			
			// For a duplicated name the first entry is kept and later ones are skipped.
			if(dictionarySoundEffectInformation.ContainsKey(soundEffectName)) continue;
			SoundEffectInformation soundEffectInfo = new SoundEffectInformation();
			soundEffectInfo.listAnimation = new List<AnimationInformation>();
			
			XmlNodeList aniamtionList = soundEffect.ChildNodes;
			foreach( XmlNode aniamtion in aniamtionList ) 
			{
				AnimationInformation  animationInformation = new AnimationInformation();
				// AnimationName is optional and stays empty when absent.
				if(null != aniamtion.Attributes["AnimationName"])
				{
					animationInformation.animationName = aniamtion.Attributes["AnimationName"].Value;
				}
				
				animationInformation.listSoundEffectTime = new List<TimeInformation>();
				
				XmlNodeList timeList = aniamtion.ChildNodes;
				foreach( XmlNode time in timeList ) 
				{
					TimeInformation timeInformation = new TimeInformation();
					// BeginTime and AnimationSound are required; BeginTime is read with a decimal
					// point whatever the device's locale.
					timeInformation.fBeginTime = float.Parse(time.Attributes["BeginTime"].Value, System.Globalization.CultureInfo.InvariantCulture);
					timeInformation.nAnimationSound = int.Parse(time.Attributes["AnimationSound"].Value);
					animationInformation.listSoundEffectTime.Add(timeInformation);
				}
				soundEffectInfo.listAnimation.Add( animationInformation );			
			}
			dictionarySoundEffectInformation.Add( soundEffectName, soundEffectInfo );
		}
	}
	
	public Dictionary< string, SoundEffectInformation > GetSoundEffectInformationDictionary()
	{
		return dictionarySoundEffectInformation;
	}
	
	public void SetMonsterSoundAnimEventInfo( string monsterName )
	{
		// A name already present is added again; the check below only tests presence.
		listMonsterSoundAnimEventSetInfo.Add( monsterName );
	}
	
	public bool IsMonsterSoundAnimEventSetInfo( string monsterName )
	{
		return listMonsterSoundAnimEventSetInfo.Contains( monsterName );
	}
	
	/// <summary>
	/// Clearing makes IsMonsterSoundAnimEventSetInfo report false again for every name.
	/// </summary>
	public void ClearListMonsterSoundAnimEventLog()
	{
		listMonsterSoundAnimEventSetInfo.Clear();
	}
	
	/// <summary>
	/// An unknown name throws KeyNotFoundException, already on the logging line before the return.
	/// </summary>
	public SoundEffectInformation GetSoundEffectInformationWithName( string name )
	{
		Debug.Log("name : " + dictionarySoundEffectInformation[name]);
		return dictionarySoundEffectInformation[name];
	}
}
