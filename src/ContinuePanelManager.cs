using UnityEngine;
using System.Collections;

public class ContinuePanelManager : MonoBehaviour 
{
	/// <summary>
	/// Resolved lazily in Open from the great-grandparent transform; the out-of-resurrections popup
	/// in ProcessUseItem dereferences it, so Open has to run before the continue button is pressed.
	/// </summary>
	GameUIManager _gameManager;
	UISprite _counterSprite;
	UIButton _continueButton;
	/// <summary>
	/// Gates the countdown in Update. It is cleared while a popup is up and set again by
	/// RestartCounter, CancelBuyResurrection or Resurrection, which resume from the current number
	/// rather than from five.
	/// </summary>
	bool _isCount = false;

	int	   _continueCounter = 0;
	UISprite _gameOverSprite;
	/// <summary>
	/// Holds the seconds since the last tick; Update subtracts one per tick instead of zeroing, so
	/// the remainder of a long frame carries into the next second.
	/// </summary>
	float _timer = 0.0f;
	bool  _isTimer = false;
	
	void Awake()
	{
		_continueButton = transform.FindChild("TweenObject/Button (Continue)").GetComponent<UIButton>();
		_counterSprite = transform.FindChild("TweenObject/Sprite (Txt_Count)").GetComponent<UISprite>();
		_gameOverSprite = transform.FindChild("SpriteGameOver").GetComponent<UISprite>();
		transform.FindChild("TweenObject/Label (txt_itemName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(59);
		transform.FindChild("TweenObject/Label (txt_info_1)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(156);
		
		UIEventListener.Get(_continueButton.gameObject).onClick += ProcessUseItem;
    }
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// Re-reads both labels on every open and restarts the count at five with the matching sprite;
	/// _timer is left as it was.
	/// </summary>
	public void Open()
	{
		if (_gameManager == null)
			_gameManager = transform.parent.parent.parent.GetComponent<GameUIManager>();
		
		transform.FindChild("TweenObject/Label (txt_itemName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(59);
		transform.FindChild("TweenObject/Label (txt_info_1)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(156);
		
		_isCount = true;
		_counterSprite.spriteName = "Txt_CollNum05";
		_continueCounter = 5;
		_gameOverSprite.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	
	public void Close()
	{
		
	}
	
	void ProcessUseItem(GameObject sender)
	{
		// Index 1 of the misc list holds the resurrection count, and the same index is rewritten
		// in the string built below.
		int resCount = GameInformationStorage.GetSharedInstance().GetMiscList()[1];
		
		if (0 < resCount) {
			_isCount = false;
			AudioManager.GetSharedInstance().PlaySoundWithName("resurrection");
			--resCount;
			
			string result = string.Empty;
			// Rebuilds the whole misc list as a comma-separated string with index 1 replaced by
			// the lowered count, so a list holding 2 there is stored back with 1. Separators
			// follow indexes 0 to 8 only, so a ten-item list ends with no trailing comma.
			for (int i = 0; i < GameInformationStorage.GetSharedInstance().GetMiscList().Count; ++i) {
				if (i == 1)
					result += resCount.ToString();
				else
					result += GameInformationStorage.GetSharedInstance().GetMiscList()[i].ToString();
				
				if (i < 9)
					result += ", ";
			}
					
			DefineManager.Instance().SetDefine(DefineType.Posion, result);
			
			// Reloading makes the next GetMiscList read reflect the string just stored.
			GameInformationStorage.GetSharedInstance().ReloadData();
			
			
			
			GameStageManager.GetSharedInstance().ContinueGame();
			gameObject.SetActive(false);
		}
		else {			
			_isCount = false;
			
			// Pauses the countdown and offers a purchase; the popup receives BuyResurrection and
			// RestartCounter as its two handlers, so both paths come back to this panel.
			_gameManager._popupManager.SetPopupType(	PopupManager.PopupType.EnoughResurrection,
														new PopupManager.EventHandler(BuyResurrection),
														string.Empty,
														string.Empty,
														this.gameObject,
														new PopupManager.EventHandler(RestartCounter),
														this.gameObject	);
		}
	}
	
	void BuyResurrection(object sender)
	{
		// Costs 100 red souls. Index 1 is read before ReloadData and raised by one, so a stored 0
		// is written back as 1.
		if (GameInformationStorage.GetSharedInstance().IsHaveRedSoul(100)) {
			GameInformationStorage.GetSharedInstance().UseRedSoul(100);
			string result = string.Empty;

			for (int j = 0; j < GameInformationStorage.GetSharedInstance().GetMiscList().Count; ++j) {
				if (j == 1)
					result += (GameInformationStorage.GetSharedInstance().GetMiscList()[1] + 1);
				else
					result += GameInformationStorage.GetSharedInstance().GetMiscList()[j].ToString();
				
				if (j < 9)
					result += ", ";
			}
			
			DefineManager.Instance().SetDefine(DefineType.Posion, result);
			
			GameInformationStorage.GetSharedInstance().ReloadData();
			
			// The success popup's handler only resumes the countdown; the player has to press
			// continue again to spend the resurrection just bought.
			_gameManager._popupManager.SetPopupType(	PopupManager.PopupType.SuccessResurrection,
														new PopupManager.EventHandler(Resurrection),
														string.Empty,
														string.Empty,
														this.gameObject,
														null,
														null	);
		}
		else {			
			// With too few red souls, the popup leads either to the shop or back to the countdown.
			_gameManager._popupManager.SetPopupType(	PopupManager.PopupType.EnoughRedSoul,
														new PopupManager.EventHandler(OpenShop),
														string.Empty,
														string.Empty,
														this.gameObject,
														new PopupManager.EventHandler(CancelBuyResurrection),
														this.gameObject	);
		}
	}
	
	public void CancelBuyResurrection(object sender)
	{
		_isCount = true;
	}
	
	void OpenShop(object sender)
	{		
		// Marks a payment as in progress before the shop opens; GameShopPanelManager.Close clears
		// the flag again.
		GameInformationStorage.GetSharedInstance().SetPayMent(true);
		_gameManager._inAppManager.Open(GoodsShopPanelManager.GoodsType.RedSoul, _gameManager._popupManager, GoodsShopPanelManager.CurrentScene.GameScene);
	}
	
	void Resurrection(object sender)
	{
		_isCount = true;
	}
	
	void RestartCounter(object sender)
	{
		_isCount = true;
	}
	
	/// <summary>
	/// Hides the countdown group, eases the game-over sprite to the origin over 0.5 seconds and
	/// starts GameOver by its name, so that string must match the coroutine's name.
	/// </summary>
	void EndCounter()
	{
		transform.FindChild("TweenObject").gameObject.SetActive(false);
		_gameOverSprite.gameObject.SetActive(true);
		TweenManager.GetSharedInstance().PositionEase(_gameOverSprite.gameObject,TweenManager.EaseType.EaseInBack, Vector3.zero , 0.5f , true, null);

		AudioManager.GetSharedInstance().PlaySoundWithName("Voice_GameOver_1");
		
		StartCoroutine("GameOver");
	}
	
	IEnumerator GameOver()
	{
		// WaitForSeconds follows Time.timeScale, so this delay stretches when the game is slowed.
		yield return new WaitForSeconds(1.0f);
		
		// The wave game ends on its score board.
		if (GameInformationStorage.GetSharedInstance().GetGameType() == Constants.GAME_TYPE.WAVEGAME)
		{
			_gameManager.ProcessGameOver();
			yield break;
		}
		// Other game types return to the menu through the loading scene, which reads _nextScene.
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
	}
	
	void Update()
	{
		if (_isCount) {
			_timer += Time.deltaTime;
			
			// Each full second lowers the count. From five, the sprites run from 04 down to 00,
			// and the sixth second takes it to -1 and ends the game, which gives the player about
			// six seconds.
			if (_timer >= 1.0f) {
				--_continueCounter;
				--_timer;
				
				if (_continueCounter <= -1) {
					_isCount = false;
					_timer = 0.0f;
				
					EndCounter();
				} 
				else
					_counterSprite.spriteName = "Txt_CollNum0"+_continueCounter;
			}
		}
	}
}
