using UnityEngine;
using System.Collections;

/// <summary>
/// Loading scene manager
/// </summary>
public class LoadingSceneManager : MonoBehaviour 
{

	private UIPanel _panelTip;					// tip panel
	private UILabel _tipLabel;					// tip label
	private bool    _isLoad;					// 로딩 불리언
	private bool    _isFade;					// fade 불리언
	private float   timer;						//time을 재기 위한 자료, 원래 SceneManager 에 있을 자료지만 LoadingSceneManager에서만 사용하기때문에 넣어둠

	#region Function

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		this._panelTip = this.transform.FindChild("Panel").GetComponent<UIPanel>();
		this._tipLabel = this.transform.FindChild("Panel/Label (Tip)").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	/// 
	private void Start()
	{
		this._tipLabel.text = ScriptManager.Instance.GetRandomTip();
		
		StartCoroutine("FadeOn");
	}
	
	/// <summary>
	/// Fades the on.
	/// </summary>
	/// <returns>The on.</returns>
	private IEnumerator FadeOn()
	{
		// The tip stays on screen for 3 seconds, then fades out over 0.5 seconds before the next
		// scene loads.
		yield return new WaitForSeconds(3);
		
		TweenAlpha.Begin(this._panelTip.gameObject, 0.5f, 0f);
		yield return new WaitForSeconds(0.5f);

		this._panelTip.gameObject.SetActive(false);

		// Waits for the end of the frame so the hidden tip panel is drawn before the scene switch
		// begins.
		yield return new WaitForEndOfFrame();
		
		LoadNextScene();
	}

	/// <summary>
	/// Loads the next scene.
	/// </summary>
	private void LoadNextScene()
	{
		// Only the prologue, menu and game are handled; for any other target nothing loads and the
		// screen stays as it is.
		if(SceneManager.Instance._nextScene == SceneManager.SceneType.SCENE_PROLOGUE)			// 튜토리얼씬으로 가는 경우
		{
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_PROLOGUE);
		}
		
		// 타이틀씬으로 가는지 
		else if(SceneManager.Instance._nextScene == SceneManager.SceneType.SCENE_MENU)
		{
			
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_MENU);
		}
		
		// 게임씬으로 가는지
		else if(SceneManager.Instance._nextScene == SceneManager.SceneType.SCENE_GAME)
		{
			
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_GAME);
		}
	}

	#endregion

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}
}
