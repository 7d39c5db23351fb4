/*
 * Runs the stage-clear reward sequence. Start rolls one random reward, scales it by the dungeon
 * difficulty and stage number, credits it at once and starts a short delay. Update then spins the
 * item box for three seconds, and OpenBox plays the opening, shows the reward and swaps it for a
 * gashapon popup. Paying two red souls there runs RunRoulette, which multiplies the reward and
 * credits only the extra. The cancel and confirm buttons close the popup and show the navigation
 * buttons. Those buttons write SceneManager._nextScene and load SCENE_LOAD.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Stage clear scene manager
/// </summary>
public class StageClearSceneManager : MonoBehaviour 
{
    /// <summary>
    /// GOLD and HUGE_GOLD share the gold icon and the first box animation; the two soul kinds use
    /// the second animation and a smoke effect.
    /// </summary>
    private enum RewardType
    {
        GOLD,
        HUGE_GOLD,
        BLACKSOUL,
        RED_SOUL
    }

    /// <summary>
    /// Indexed by the selected dungeon type cast to int, so that value must be 0, 1 or 2.
    /// </summary>
    private float[] _rewardValOfDifficulty = new float[3] { 0.7f, 1.2f, 1.5f };
	private PopupManager _popupManager; 
	private GoodsShopPanelManager		_inAppManager;
	
	#region Widget control

	/// <summary>
	/// Public and not looked up in Awake, so it must be assigned on the component before Update or
	/// OpenBox touch it.
	/// </summary>
	public GameObject _itemBoxObject;

	private RewardType _currentRewardType;				// 현재 보상 타입
	/// <summary>
	/// Holds the amount rolled and credited in Start; after a roulette spin it holds the multiplied
	/// total instead.
	/// </summary>
	private int _currentRewardAmont;					// 현재 보상 갯수

	private UIButton _skipButton;

	private GameObject _rewardObject;					// 보상 오브젝트
	private UISprite _rewardTypeSprite;					// 보상 타입 스프라이트
	private UILabel _rewardAmontLabel;					// 보상 갯수 라벨

	private UIButton _retryButton;						// 다시하기 버튼
	private UIButton _nextSceneButton;					// 다음 씬으로 이동 버튼
	private UIButton _nextStageButton;					// 다음 스테이지 버튼

	private bool	 _isRotationBox;					// 보상 상자 회전 불리언
	/// <summary>
	/// Time.time when the spin began; Update measures the three-second rotation from it.
	/// </summary>
	private float	 _rotateTimer;						// 보상 상자 회전 타이머

	private GameObject _gashaOjbect;					// 겟차 오브젝트
	private UIButton _gashaOkButton;					// 겟차 OK 버튼
	private UIButton _gashaCancelButton;				// 겟차 취소 버튼

	private GameObject _rouletteObject1;				// 돌림판1
	private GameObject _rouletteObject2;				// 돌림판2
	private GameObject _selecteRouletteObject;			// 선택된돌림판

	private UILabel _rouletteRewardLabel;				// 돌림판 보상 라벨
	/// <summary>
	/// Starts false, so Update wraps the number strips from the first frame, before any spin;
	/// RunRoulette sets it true when the wheel stops.
	/// </summary>
	private bool _isRouletteEnded;						// 돌림판 끝났는지 확인 불리언
	#endregion	


	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		#region UI Init

		// The popup panel is parented to this object with its local position and scale reset, then
		// kept inactive until a popup is requested.
		GameObject prefab = (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelPopup"), Vector3.zero, Quaternion.identity);
		prefab.transform.parent = this.transform;
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		prefab.SetActive(false);
		
		_popupManager = prefab.GetComponent<PopupManager>();
		_popupManager.Init(PopupManager.PopupScene.RewardScene);

		// The shop panel is set up the same way; it is opened later for red souls or for the
		// special offer.
		GameObject inAppPrefab = (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelInapp"), Vector3.zero, Quaternion.identity);
		inAppPrefab.transform.parent = this.transform;
		inAppPrefab.transform.localPosition = Vector3.zero;
		inAppPrefab.transform.localScale = Vector3.one;
		inAppPrefab.SetActive(false);

		_inAppManager = inAppPrefab.GetComponent<GoodsShopPanelManager>();
		

		this._skipButton = this.transform.FindChild("PanelMain/AnchorCenter/Button (skip)").GetComponent<UIButton>();

		this._rewardObject = this.transform.FindChild("PanelMain/AnchorCenter/RewardObject").gameObject;
		this._rewardTypeSprite = this.transform.FindChild("PanelMain/AnchorCenter/RewardObject/Sprite (Icon)").GetComponent<UISprite>();
		this._rewardAmontLabel = this.transform.FindChild("PanelMain/AnchorCenter/RewardObject/Label (Amount)").GetComponent<UILabel>();

		this._retryButton = this.transform.FindChild("PanelMain/AnchorCenter/Button (retry)").GetComponent<UIButton>();
		this._nextSceneButton = this.transform.FindChild("PanelMain/AnchorCenter/Button (menu_scene)").GetComponent<UIButton>();
		this._nextStageButton = this.transform.FindChild("PanelMain/AnchorCenter/Button (next_stage)").GetComponent<UIButton>();

		this._gashaOjbect = this.transform.FindChild("PanelMain/GashaponPopup").gameObject;
		this._gashaOkButton = this.transform.FindChild("PanelMain/GashaponPopup/Button (ok)").GetComponent<UIButton>();
		this._gashaCancelButton = this.transform.FindChild("PanelMain/GashaponPopup/Button (cancel)").GetComponent<UIButton>();

		this._rouletteObject1 = this.transform.FindChild("PanelMain/GashaponPopup/PanelNumber/LongPanelObject/NumberSprites_0").gameObject;
		this._rouletteObject2 = this.transform.FindChild("PanelMain/GashaponPopup/PanelNumber/LongPanelObject/NumberSprites_1").gameObject;
		this._selecteRouletteObject = this.transform.FindChild("PanelMain/GashaponPopup/PanelNumber/Sprite (Ui_Line)").gameObject;

		this._rouletteRewardLabel = this.transform.FindChild("PanelMain/GashaponPopup/Label").GetComponent<UILabel>();
		
		#endregion

		#region UI event connect

		// Skip listens to press rather than click, so holding it changes the speed and releasing
		// it restores normal speed.
		UIEventListener.Get(this._skipButton.gameObject).onPress += ProcessSkipButton;

		UIEventListener.Get(this._retryButton.gameObject).onClick += ProcessRetryButton;
		UIEventListener.Get(this._nextSceneButton.gameObject).onClick += ProcessMenuSceneButton;
		UIEventListener.Get(this._nextStageButton.gameObject).onClick += ProcessNextStageButton;

		UIEventListener.Get(this._gashaOkButton.gameObject).onClick += ProcessGashaOkButton;
		UIEventListener.Get(this._gashaCancelButton.gameObject).onClick += ProcessGashaCancelButton;
		// The confirm button shown after a spin reuses the cancel handler, so both routes lead to
		// the same end screen.
		UIEventListener.Get(this.transform.FindChild("PanelMain/GashaponPopup/Button (confirm)").gameObject).onClick += ProcessGashaCancelButton;
	
		#endregion
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		#region rewards

		// Time.timeScale is global and the skip button sets it to 2, so the scene begins at normal
		// speed.
		Time.timeScale = 1f;

		AudioManager.GetSharedInstance().PlayBGM ("FW_PreGame_Extended_Version");
		int stageCountLevel = 0;

		int tempSelectedDungeonStage = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage();
		int tempSelectedDungeonIndex = GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();
		
		// Each stage has nine indices and the count is 1-based. For example, stage 2, index 4
		// gives 2*9+4+1 = 23.
		stageCountLevel = (tempSelectedDungeonStage * 9) + tempSelectedDungeonIndex + 1;

		float valOfRew = Random.value;
		float part = 0;
		
		part = _rewardValOfDifficulty[(int)GameInformationStorage.GetSharedInstance().GetSelectedDungeonType()];

		// Random.value lies in 0..1, giving about 75% gold, 20% black soul, 3% huge gold and 2%
		// red soul. A value of exactly 1 falls into red soul.
		if(valOfRew < 0.75f)					// 0 ~ 74 % : gold
		{
			_currentRewardType = RewardType.GOLD;
			// The integer Random.Range excludes its maximum, so the roll is 25..29. For example,
			// 27 * 1.2 * 23 = 745.2, and the cast truncates it to 745.
			_currentRewardAmont = Random.Range(25, 30);
			_currentRewardAmont = (int)(_currentRewardAmont * part * stageCountLevel);
			
			this._rewardTypeSprite.spriteName = "Icon_Gold";
			GameInformationStorage.GetSharedInstance().AddGold(_currentRewardAmont);
			MissionManager.Instance ().GetGold (_currentRewardAmont);
		}
		else if(valOfRew < 0.95f)				// 75 % ~ 94 % : blacksoul
		{
			_currentRewardType = RewardType.BLACKSOUL;
			// Rolls 10..12 before scaling.
			_currentRewardAmont = Random.Range(10, 13);
			_currentRewardAmont = (int)(_currentRewardAmont * part * stageCountLevel);
			this._rewardTypeSprite.spriteName = "Icon_BlackSoul";
			
			GameInformationStorage.GetSharedInstance().AddBlackSoul(_currentRewardAmont);
			MissionManager.Instance ().GetBlackSoul (_currentRewardAmont);
		}
		else									
		{
			if(valOfRew < 0.98f)				// 95 % ~ 97 % : huge_gold
			{
				_currentRewardType = RewardType.HUGE_GOLD;
				// Rolls 60..69 before scaling.
				_currentRewardAmont = Random.Range(60, 70);
				_currentRewardAmont = (int)(_currentRewardAmont * part * stageCountLevel);
				this._rewardTypeSprite.spriteName = "Icon_Gold";
				
				GameInformationStorage.GetSharedInstance().AddGold(_currentRewardAmont);
				MissionManager.Instance ().GetGold (_currentRewardAmont);
			}
			else								// 98 % ~ 99% : redsoul
			{
				_currentRewardType = RewardType.RED_SOUL;
				// Rolls 1..9 before scaling. Unlike the other branches, red souls are not reported
				// to MissionManager.
				_currentRewardAmont = Random.Range(1, 10);
				_currentRewardAmont = (int)(_currentRewardAmont * part * stageCountLevel);
				this._rewardTypeSprite.spriteName = "Icon_RedSoul";
				
				GameInformationStorage.GetSharedInstance().AddRedSoul(_currentRewardAmont);
			}
		}

		// The bracketed hex prefix is an NGUI colour tag for the label text.
		this._rewardAmontLabel.text = "[f0ebdc]" + this._currentRewardAmont;

		#endregion

		GameInformationStorage.GetSharedInstance().ReloadData();

		SetLanguage();

		// The coroutine only adds a half-second delay; the spin itself runs in Update.
		StartCoroutine("RunBoxRotation");
	}

	/// <summary>
	/// Fills the gashapon popup and the end-screen buttons with localized text, looked up from
	/// ScriptManager by label id.
	/// </summary>
	private void SetLanguage ()
	{
		transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_Title)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(168);
		transform.FindChild("PanelMain/GashaponPopup/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(169);
		transform.FindChild("PanelMain/GashaponPopup/Button (ok)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(170);
		transform.FindChild("PanelMain/GashaponPopup/Button (cancel)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(171);
		transform.FindChild("PanelMain/GashaponPopup/Button (confirm)/label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(104);
		
		transform.FindChild("PanelMain/AnchorCenter/Button (retry)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(172);
		transform.FindChild("PanelMain/AnchorCenter/Button (menu_scene)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(173);
		transform.FindChild("PanelMain/AnchorCenter/Button (next_stage)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(174);
	}

	#region Animaiton Function

	/// <summary>
	/// Runs the box rotation.
	/// </summary>
	/// <returns>The box rotation.</returns>
	private IEnumerator RunBoxRotation()
	{
		yield return new WaitForSeconds(0.5f);

		// The spin starts now, so Update measures its three seconds from this moment.
		_rotateTimer = Time.time;
		_isRotationBox = true;
	}

	/// <summary>
	/// Opens the box.
	/// </summary>
	private IEnumerator OpenBox()
	{
		// Resets the speed in case skip is still held, then hides the skip button so the speed
		// can't change during the opening.
		Time.timeScale = 1.0f;

		this._skipButton.gameObject.SetActive(false);

		// The opening plays once; later the mode switches to Loop for the idle animation.
		_itemBoxObject.animation.wrapMode = WrapMode.Once;

		AudioManager.GetSharedInstance ().PlaySoundWithName (Constants.SOUND_OPEN_BOX);

		if(_currentRewardType == RewardType.GOLD || _currentRewardType == RewardType.HUGE_GOLD)
		{
			_itemBoxObject.animation.CrossFade ("Itembox_open_00");
			
			yield return new WaitForSeconds (0.06f);
			
			_itemBoxObject.transform.FindChild ("GoldEff").gameObject.SetActive (true);
		}
		else
		{
			// The soul rewards hide the coin model and use the second opening animation; the
			// matching smoke appears 0.06 seconds later.
			_itemBoxObject.transform.FindChild ("Coin").gameObject.SetActive (false);

			_itemBoxObject.animation.CrossFade ("Itembox_open_01");
			
			yield return new WaitForSeconds (0.06f);
			
			if(_currentRewardType == RewardType.BLACKSOUL)
			{
				// The soul is put back at its local origin before the tween, which raises it to z
				// 0.7 over 1.5 seconds.
				_itemBoxObject.transform.FindChild("Eff_BlackSoulSmoke/Eff_Soul").localPosition = Vector3.zero;
				_itemBoxObject.transform.FindChild ("Eff_BlackSoulSmoke").gameObject.SetActive (true);
				TweenManager.GetSharedInstance().PositionEase(_itemBoxObject.transform.FindChild("Eff_BlackSoulSmoke/Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, 
				    new Vector3(0, 0, 0.7f), 1.5f, true);
			}
			else if(_currentRewardType == RewardType.RED_SOUL)
			{
				_itemBoxObject.transform.FindChild("Eff_RedSoulSmoke/Eff_Soul").localPosition = Vector3.zero;
				_itemBoxObject.transform.FindChild ("Eff_RedSoulSmoke").gameObject.SetActive (true);
				TweenManager.GetSharedInstance().PositionEase(_itemBoxObject.transform.FindChild("Eff_RedSoulSmoke/Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, 
				    new Vector3(0, 0, 0.7f), 1.5f, true);
			}
		}

		// At normal speed, the idle loop starts 1.26 s after the opening, the reward shows 0.5 s
		// later, and the gashapon popup replaces it after 2 s more.
		yield return new WaitForSeconds (1.2f);

		_itemBoxObject.animation.wrapMode = WrapMode.Loop;
		_itemBoxObject.animation.CrossFade ("Itembox_idle_01");

		yield return new WaitForSeconds (0.5f);

		_rewardObject.SetActive (true);
		AudioManager.GetSharedInstance ().PlaySoundWithName ("Gain_Item_DungeonClear");

		yield return new WaitForSeconds (2f);
		
		// The red soul count is refreshed just before the popup appears, because the popup's OK
		// button spends two of them.
		this.transform.FindChild("PanelMain/GashaponPopup/AnchorRight/Label (redsoul)").GetComponent<UILabel>().text = "[f0ebdc]" + GameInformationStorage.GetSharedInstance().GetRedSoul();

		_rewardObject.SetActive (false);
		_gashaOjbect.SetActive (true);
		
	}
	#endregion

	#region Event Function

	/// <summary>
	/// Processes the skip button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessSkipButton(GameObject sender, bool isPressed)
	{
		// Time.time is scaled, so holding skip also doubles the box spin in Update and the
		// coroutine waits.
		if(isPressed)
			Time.timeScale = 2f;
		else
			Time.timeScale = 1f;
	}

	/// <summary>
	/// Processes the retry button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessRetryButton(GameObject sender)
	{
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button"); 
		// The dungeon selection is left unchanged, so the game scene replays the same stage.
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
	}
	
	/// <summary>
	/// Processes the next stage button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessNextStageButton(GameObject sender)
	{
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button"); 

		// The flat index is stage*9+index, so 44 is stage 4, index 8, the last of 45 stages.
		int tempTotalStageIndex = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() * 9 + GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();

		// 다음 스테이지가 일반 스테이지 끝일 경우 합성 타입 바꿔주기
		if(tempTotalStageIndex >= 44)
		{
			// Easy moves on to Normal; any other type moves on to Hard. The selection restarts at
			// stage 0, index 0.
			if(GameInformationStorage.GetSharedInstance().GetSelectedDungeonType() == DungeonType.Easy)
				GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Normal);
			else
				GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Hard);
			
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(0);
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(0);
		}
		else
		{
			// For example, stage 1, index 8 gives 17, then 18, which becomes stage 2, index 0.
			tempTotalStageIndex = tempTotalStageIndex + 1; //한 스테이지 올려주기 , 스테이지 몇번째인지
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(tempTotalStageIndex / 9);
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(tempTotalStageIndex % 9);
		}

		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
	}

	/// <summary>
	/// Processes the menu scene button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessMenuSceneButton(GameObject sender)
	{
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button"); 
		SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
		SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
	}

	/// <summary>
	/// Processes the gasha ok button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessGashaOkButton(GameObject sender)
	{
		AudioManager.GetSharedInstance ().PlaySoundWithName ("button");
		// Hides the text line under the prompt; RunRoulette shows it again with the result.
		this.transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_TextLine)").gameObject.SetActive(false);

		// A spin costs two red souls. Both buttons are disabled first, so a second press can't
		// start another spin or spend twice.
		if(GameInformationStorage.GetSharedInstance().IsHaveRedSoul(2))
		{
			_gashaOkButton.isEnabled = false;
			_gashaCancelButton.isEnabled = false;
			
			_rouletteRewardLabel.text = string.Empty;
			
			GameInformationStorage.GetSharedInstance().UseRedSoul(2);
			GameInformationStorage.GetSharedInstance().ReloadData();
			
			this.transform.FindChild("PanelMain/GashaponPopup/AnchorRight/Label (redsoul)").GetComponent<UILabel>().text = "[f0ebdc]" + GameInformationStorage.GetSharedInstance().GetRedSoul();

			StartCoroutine("RunRoulette");
		}
		else
		{
			// Without enough red souls, a popup is shown whose callback opens the red soul shop.
			_popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, OpenRedSoulShop, string.Empty, string.Empty);

		}
	}

	private void OpenRedSoulShop(object sender)
	{
		// Passes the popup manager along so the shop can use it; the shop opens on the red soul
		// tab for the clear scene.
		_inAppManager.Open(GoodsShopPanelManager.GoodsType.RedSoul, _popupManager, GoodsShopPanelManager.CurrentScene.ClearScene);
	}


	#endregion

	#region Function


	/// <summary>
	/// Runs the roulette.
	/// </summary>
	/// <returns>The roulette.</returns>
	private IEnumerator RunRoulette()
	{
		// The odds are about 25% for x1, 50% for x2, 20% for x3 and 5% for x4. Each higher
		// multiplier moves the number strip 110 units further.
		float randVal = Random.value;
		float movingLength = 0;
		int multipleNum = 0;
		
		// 0 ~ 24 % : 1배
		if(randVal < 0.25f)
		{
			multipleNum = 1;
			movingLength = -4510;
		}
		
		// 25 ~ 74 % : 2배
		else if(randVal < 0.75f)
		{
			multipleNum = 2;
			movingLength = -4620;
		}
		
		// 75 % ~ 94 % : 3배
		else if(randVal < 0.95f)
		{
			multipleNum = 3;
			movingLength = -4730;
		}
		
		// 95 % ~ 99 % : 4배
		else
		{
			multipleNum = 4;
			movingLength = -4840;
		}
		
		// 버튼 나가기
		TweenManager.GetSharedInstance().PositionEaseDelay(_gashaOkButton.gameObject, TweenManager.EaseType.EaseInBack,
			new Vector3(_gashaOkButton.transform.localPosition.x,
			            _gashaOkButton.transform.localPosition.y - 640,
			            _gashaOkButton.transform.localPosition.z),
			                                   1, 0.5f, true);
		
		TweenManager.GetSharedInstance().PositionEaseDelay(_gashaCancelButton.gameObject, TweenManager.EaseType.EaseInBack,
			new Vector3(_gashaCancelButton.transform.localPosition.x,
			            _gashaCancelButton.transform.localPosition.y - 640,
			            _gashaCancelButton.transform.localPosition.z),
			1, 0.5f, true);

		AudioManager.GetSharedInstance ().PlaySoundWithName ("Slot_WheelSpin");
		
		// 룰렛 돌리기
		TweenManager.GetSharedInstance().PositionEase(this.transform.FindChild("PanelMain/GashaponPopup/PanelNumber/LongPanelObject").gameObject,
			TweenManager.EaseType.EaseInOutCirc, new Vector3(0, movingLength, 0), 5, true);
		
		// Keeps Update wrapping the two number strips while the tween moves them.
		_isRouletteEnded = false;
		
		yield return new WaitForSeconds(5f);

		AudioManager.GetSharedInstance ().PlaySoundWithName ("Slot_Stop");

		_isRouletteEnded = true;
		
		_selecteRouletteObject.SetActive(true);
		
		string tempString = string.Empty;
		if(_currentRewardType == RewardType.GOLD || _currentRewardType == RewardType.HUGE_GOLD)
		{
			tempString = ScriptManager.Instance.GetLabel(114);
			// The base amount was already credited in Start, so only the extra is added. For
			// example, 745 at x3 adds 1490; x1 adds nothing.
			GameInformationStorage.GetSharedInstance().AddGold((_currentRewardAmont * multipleNum) - _currentRewardAmont);
		}
		else if(_currentRewardType == RewardType.BLACKSOUL)
		{
			tempString = ScriptManager.Instance.GetLabel(115);
			GameInformationStorage.GetSharedInstance().AddBlackSoul((_currentRewardAmont * multipleNum) - _currentRewardAmont);
		}
		else if(_currentRewardType == RewardType.RED_SOUL)
		{
			tempString = ScriptManager.Instance.GetLabel(116);
			GameInformationStorage.GetSharedInstance().AddRedSoul((_currentRewardAmont * multipleNum) - _currentRewardAmont);
		}

		Debug.Log ("_currentRewardAmont : " + _currentRewardAmont + " multipleNum : " + multipleNum);
		
		// From here the field holds the total shown to the player, which the cancel handler shows
		// again on the reward label.
		_currentRewardAmont = (_currentRewardAmont * multipleNum);
		// Label 158 is a template: AA is replaced by the reward name and BB by the total.
		_rouletteRewardLabel.text = ScriptManager.Instance.GetLabel(158).Replace("AA", tempString).Replace("BB", (_currentRewardAmont).ToString());
		
		this.transform.FindChild("PanelMain/GashaponPopup/Sprite (Ui_TextLine)").gameObject.SetActive(true);
		// The confirm button appears only once the spin has finished; it runs the cancel handler.
		this.transform.FindChild("PanelMain/GashaponPopup/Button (confirm)").gameObject.SetActive(true);
	}

	#endregion

	/// <summary>
	/// Processes the gasha cancel button.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessGashaCancelButton(GameObject sender)
	{
		// Swaps the popup for the reward display and shows Retry and Menu; Next Stage is shown or
		// hidden below.
		_gashaOjbect.SetActive(false);
		_rewardObject.SetActive(true);
		
		_retryButton.gameObject.SetActive(true);
		_nextSceneButton.gameObject.SetActive(true);

		// The special offer popup opens when the counter is 0; the counter runs 0, 1, 2 and back to
		// 0, so the offer appears on one clear in three.
		int continualIndex = int.Parse(DefineManager.Instance().GetDefine(DefineType.ContinualPlay).ToString());
		if (continualIndex == 0)
		{
			_inAppManager.Open(GoodsShopPanelManager.GoodsType.PopupSpecial, _popupManager, GoodsShopPanelManager.CurrentScene.ClearScene);
		}
		continualIndex = (continualIndex + 1) % 3;
		DefineManager.Instance().SetDefine(DefineType.ContinualPlay, continualIndex);
		Debug.Log ("continualIndex " + continualIndex);


		int tempTotalStageIndex = GameInformationStorage.GetSharedInstance().GetSelectedDungeonStage() * 9 + GameInformationStorage.GetSharedInstance().GetSelectedDungeonIndex();
		
		// On the last Hard stage there is no next stage, so the button is hidden; Next Stage moves
		// the selection on when it is pressed, so Retry replays the stage just played.
		_nextStageButton.gameObject.SetActive(!(tempTotalStageIndex == 44 && GameInformationStorage.GetSharedInstance().GetSelectedDungeonType() == DungeonType.Hard));
		
		// This shows the multiplied total if a spin ran, otherwise the amount rolled in Start.
		_rewardAmontLabel.text = "[f0ebdc]" + _currentRewardAmont;
        
	}
    
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if(_isRotationBox){
			// Vector3.Lerp clamps t, so the angle goes from 180 to 540 degrees over three seconds
			// and then stays at 540. Halfway, 1.5 s in, the angle is 360.
			_itemBoxObject.gameObject.transform.localRotation = Quaternion.Euler(Vector3.Lerp (new Vector3(0, 180, 0), new Vector3(0, 540, 0), (Time.time - _rotateTimer) / 3));
			
			// At 540 degrees the rotation's y component is -1 (half-angle 270); at the 180-degree
			// start it is +1. So this check is met only at the end of the spin.
			if(_itemBoxObject.gameObject.transform.localRotation.y == -1)
			{
				_isRotationBox = false;
				StartCoroutine("OpenBox");
			}
		}

		if(!_isRouletteEnded)
		{
			// When a strip's world y falls to 298.75 or below, it moves up 880 local units. The
			// two strips leapfrog, and the else-if moves at most one per frame.
			if(_rouletteObject1.transform.position.y <= 298.75f)
			{
				_rouletteObject1.transform.localPosition = 
					new Vector3(0, _rouletteObject1.transform.localPosition.y + 880f, 0);
			}
			else if(_rouletteObject2.transform.position.y <= 298.75f)
			{
				_rouletteObject2.transform.localPosition = 
					new Vector3(0, _rouletteObject2.transform.localPosition.y + 880f, 0);
			}
		}
	}
}
