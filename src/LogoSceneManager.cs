/*
 * Runs the logo scene at startup. Awake creates the shared managers, sets the system language from
 * the stored Language define and loads that language's text before the logo fades. Start waits one
 * second. Update then lowers the logo panel's alpha by the frame time each frame and requests the
 * title scene once it reaches zero.
 */
using UnityEngine;
using System.Collections;

public class LogoSceneManager : MonoBehaviour 
{

	private UIPanel 			_panelLogo;
	private bool				_isRalladorLogoFade;					// 로고가 사라질 시간

	private void Awake()
	{
		DefineManager.Instance();
		UserInfoManager.Instance().Init();
		GameInformationStorage.GetSharedInstance();

		// Only these four codes change Constants.SystemLanguage; any other stored value leaves it
		// as it was before LoadLanguageData runs.
		if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "chn")
		{
			Constants.SystemLanguage = Constants.Language.Chinese; 
		}
		else if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "eng")
		{
			Constants.SystemLanguage = Constants.Language.English ; 
		}
		else if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "jpn")
		{
			Constants.SystemLanguage = Constants.Language.Japanese ; 
		}
		else if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "kor")
		{
			Constants.SystemLanguage = Constants.Language.Korean ; 
		}
		ScriptManager.Instance.LoadLanguageData ();

		AudioManager.GetSharedInstance();
		
		// 타겟프레임 60
		Application.targetFrameRate = 60;
		
		_panelLogo = this.transform.FindChild("Panel (lantafenLogo)").GetComponent<UIPanel>();
	}
	
	private void Start()
	{
		StartCoroutine("RalladorLogoFade");
	}

	/// <summary>
	/// 로고 페이드 시작
	/// </summary>
	/// <returns>The logo fade.</returns>
	private IEnumerator RalladorLogoFade()
	{
		yield return new WaitForSeconds(1f);
		// From here Update fades the panel: alpha drops by Time.deltaTime per frame, so a panel
		// starting at 1 reaches 0 after about one second of frames.
		_isRalladorLogoFade = true;
	}

	private void Update()
	{
		// 로고 페이드 시간 = 2초
		if(_isRalladorLogoFade) {
			_panelLogo.alpha -= Time.deltaTime;
			
			if(_panelLogo.alpha == 0) {
				// Clearing the flag before LoadScene stops later frames from requesting the title
				// scene again.
				_isRalladorLogoFade = false;
				
				SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_TITLE);
			}
		}
	}
}
