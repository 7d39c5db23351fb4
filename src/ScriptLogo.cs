/*
 * Drives the logo screen. Awake touches the shared managers so they exist, and Start bumps a
 * notice counter in PlayerPrefs and, after half a second, plays a sound and shows the logo. Two
 * seconds later a flag lets Update fade the logo out, and once its alpha reaches zero the main
 * scene is requested once.
 */
using UnityEngine;
using System.Collections;

public class ScriptLogo : MonoBehaviour
{
	public GameObject gameObjectCamera;
	public GameObject popupData;
	public UISprite spriteLogo;

	private	const	string		STRING_LOGO_PREFIX                     = "logo";
	private const float ANIMATION_DURATION_LOGO_HIDE = 1f; 
	private int nCurrentLogo;
	
	private bool tLogoDone;

	public string	version;
	
	[HideInInspector]
	public  Rect	windowRect            = new Rect( 20, 20, 120, 50 );

	private static ScriptLogo _instance;

	/// <summary>
	/// Alpha lost per second; at 1, a fully opaque logo fades in about one second, so the main
	/// scene is requested roughly 3.5 seconds after Start.
	/// </summary>
	private float fAlphaChange;
	
	/// <summary>
	/// Unlike the other managers, the object created here is not kept across scene loads.
	/// </summary>
	public static ScriptLogo GetSharedInstance()
	{
		if(null == _instance)
		{
			GameObject go = new GameObject();
			go.name = "ScriptLogo";
			go.AddComponent<ScriptLogo>();
			_instance = go.GetComponent<ScriptLogo>();
		}
		return _instance;
	}
	
	void Awake()
	{
		DefineManager.Instance().Init();
		GameInformationStorage.GetSharedInstance();
		AudioManager.GetSharedInstance();
		SoundEffectManager.GetSharedInstance();
		fAlphaChange = 1f;
	}
	
	IEnumerator Start()
	{
		PlayerPrefs.SetString("notice", "no");
		PlayerPrefs.SetInt("noticeCount", PlayerPrefs.GetInt("noticeCount") + 1);

		yield return new WaitForSeconds(0.5f);

		AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);

		StartCoroutine( TLogoStart() );
	}
	
	void ProcessButtonYes( GameObject sender )
	{
		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		}
		
		popupData.gameObject.SetActive(false);

		// The logo restarts only if the stored agreement value equals "Agreement"; otherwise the
		// popup just closes.
		if( DefineManager.Instance().GetDefine( DefineType.AcceptUserAgreement ) as string == "Agreement" ) // 유저 동의 함 
		{
			StartCoroutine( TLogoStart() );
		}
	}
	
	void ProcessButtonNo( GameObject sender )
	{
		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		}
		Application.Quit();
	}
	
	void ProcessButtonAgreeTerms( GameObject sender )
	{
		AudioManager.GetSharedInstance().PlaySoundWithName( Constants.SOUND_BUTTON );
		
		DefineManager.Instance().SetDefine( DefineType.AcceptUserAgreement, "Agreement" );

		StartCoroutine( TLogoStart() );
	}	
	
	IEnumerator TLogoStart()
	{
		spriteLogo.transform.gameObject.SetActive( true );
		
		yield return new WaitForSeconds(2f);
		
		tLogoDone = true;
	}
	
	void Update()
	{
		if( tLogoDone )
		{
			if( 0 < spriteLogo.alpha )
			{
				spriteLogo.alpha -= Time.deltaTime * fAlphaChange;
			}
			else
			{
				// Clearing the flag first keeps later frames from requesting the scene load again.
				tLogoDone = false;
				SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MAIN);
			}
		}
	}
}
