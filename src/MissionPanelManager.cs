/*
 * Fills and runs a panel of three daily missions (easy, normal and hard), each built from the same
 * widget layout. Awake binds every widget by child path and hooks the four click handlers. Open
 * gets the current MissionData from MissionManager and hands it to SetMission, which reads each
 * mission's row from ScriptManager's mission dictionary and shows the panel. A reward click
 * credits the currency named by the row, marks that mission claimed, tells MissionManager and the
 * storage, refreshes the menu labels and redraws. The handlers read _currentMission and
 * _menuSceneManager, so Open must have run and Start must have found the parent menu before any
 * click.
 */
using UnityEngine;

public class MissionPanelManager : MonoBehaviour
{
	/// <summary>
	/// Parent menu, found in Start; the reward handlers call its RefreshLabel so the menu's labels
	/// are refreshed after a claim.
	/// </summary>
	private MenuSceneManager		_menuSceneManager;
	private UIButton				_panelCloseButton;
	
	/// <summary>
	/// Mission state returned by MissionManager in Open. Its indexes select rows in the mission
	/// dictionary, and its progress values and claimed flags pick each slot's display state. It
	/// stays null until Open runs.
	/// </summary>
	private	MissionData		        _currentMission;
	
	//
	//	Easy_Mission
	//
	private int						_easyMissionIndex;
	/// <summary>
	/// Widgets of the easy slot, bound in Awake. The normal and hard groups below mirror this set
	/// field for field, and SetMission switches the reward icon, reward label, progress label,
	/// claim button and completed sprite together as one state.
	/// </summary>
	private UISprite				_easyMissionSprite;
	private UILabel					_easyMissionTitle;
	private UILabel					_easyMissionScript;
	private UISprite				_easyMissionRewardTypeSprite;
	private UILabel					_easyMissionRewardLabel;
	private UILabel					_easyMissionProgressLabel;
	private UIButton				_easyMissionGetRewardButton;
	private UISprite				_easyMissionCompleteSprite;

	//
	//	Normal_Mission
	//
	private int						_normalMissionIndex;
	private UISprite				_normalMissionSprite;
	private UILabel					_normalMissionTitle;
	private UILabel					_normalMissionScript;
	private UISprite				_normalMissionRewardTypeSprite;
	private UILabel					_normalMissionRewardLabel;
	private UILabel					_normalMissionProgressLabel;
	private UIButton				_normalMissionGetRewardButton;
	private UISprite				_normalMissionCompleteSprite;
	
	//
	//	Hard_Mission
	//
	private int						_hardMissionIndex;
	private UISprite				_hardMissionSprite;
	private UILabel					_hardMissionTitle;
	private UILabel					_hardMissionScript;
	private UISprite				_hardMissionRewardTypeSprite;
	private UILabel					_hardMissionRewardLabel;
	private UILabel					_hardMissionProgressLabel;
	private UIButton				_hardMissionGetRewardButton;
	private UISprite				_hardMissionCompleteSprite;
	
	public enum MissionType
	{
		MAX = 0
	}
	
	void Awake () 
	{
		// Each path must match the hierarchy exactly: FindChild returns null for a missing child
		// and the chained GetComponent then throws, which stops Awake before the listeners are
		// hooked.
		_panelCloseButton								= transform.FindChild ("ButtonMissionClose").GetComponent<UIButton>();
		
		//
		// Easy_Mission
		//
		_easyMissionSprite							= transform.FindChild ("TodayMission/TodayEasyMission/Sprite (MissionIcon)").GetComponent<UISprite>();
		_easyMissionTitle							= transform.FindChild ("TodayMission/TodayEasyMission/Label (Title)").GetComponent<UILabel>();
		_easyMissionScript							= transform.FindChild ("TodayMission/TodayEasyMission/Label (Content)").GetComponent<UILabel>();
		_easyMissionRewardTypeSprite				= transform.FindChild ("TodayMission/TodayEasyMission/Sprite (Icon_Goods)").GetComponent<UISprite>();
		_easyMissionRewardLabel						= transform.FindChild ("TodayMission/TodayEasyMission/EasyMissionReward/Label (Goods)").GetComponent<UILabel>();
		_easyMissionProgressLabel					= transform.FindChild ("TodayMission/TodayEasyMission/EasyMissionReward/Label (Progress)").GetComponent<UILabel>();
		_easyMissionGetRewardButton				    = transform.FindChild ("TodayMission/TodayEasyMission/ButtonEasyTodayMissionReward").GetComponent<UIButton>();
		_easyMissionCompleteSprite					= transform.FindChild ("TodayMission/TodayEasyMission/Sprite (Ui_Completed)").GetComponent<UISprite>();
		
		//
		//	Normal_Mission
		//
		_normalMissionSprite						= transform.FindChild ("TodayMission/TodayNormalMission/Sprite (MissionIcon)").GetComponent<UISprite>();
		_normalMissionTitle							= transform.FindChild ("TodayMission/TodayNormalMission/Label (Title)").GetComponent<UILabel>();
		_normalMissionScript						= transform.FindChild ("TodayMission/TodayNormalMission/Label (Content)").GetComponent<UILabel>();
		_normalMissionRewardTypeSprite				= transform.FindChild ("TodayMission/TodayNormalMission/Sprite (Icon_Goods)").GetComponent<UISprite>();
		_normalMissionRewardLabel					= transform.FindChild ("TodayMission/TodayNormalMission/NormalMissionReward/Label (Goods)").GetComponent<UILabel>();
		_normalMissionProgressLabel					= transform.FindChild ("TodayMission/TodayNormalMission/NormalMissionReward/Label (Progress)").GetComponent<UILabel>();
		_normalMissionGetRewardButton				= transform.FindChild ("TodayMission/TodayNormalMission/ButtonNormalTodayMissionReward").GetComponent<UIButton>();
		_normalMissionCompleteSprite				= transform.FindChild ("TodayMission/TodayNormalMission/Sprite (Ui_Completed)").GetComponent<UISprite>();
		
		//
		//	Hard_Mission
		//
		_hardMissionSprite							= transform.FindChild ("TodayMission/TodayHardMission/Sprite (MissionIcon)").GetComponent<UISprite>();
		_hardMissionTitle							= transform.FindChild ("TodayMission/TodayHardMission/Label (Title)").GetComponent<UILabel>();
		_hardMissionScript							= transform.FindChild ("TodayMission/TodayHardMission/Label (Content)").GetComponent<UILabel>();
		_hardMissionRewardTypeSprite				= transform.FindChild ("TodayMission/TodayHardMission/Sprite (Icon_Goods)").GetComponent<UISprite>();
		_hardMissionRewardLabel						= transform.FindChild ("TodayMission/TodayHardMission/HardMissionReward/Label (Goods)").GetComponent<UILabel>();
		_hardMissionProgressLabel					= transform.FindChild ("TodayMission/TodayHardMission/HardMissionReward/Label (Progress)").GetComponent<UILabel>();
		_hardMissionGetRewardButton					= transform.FindChild ("TodayMission/TodayHardMission/ButtonHardTodayMissionReward").GetComponent<UIButton>();
		_hardMissionCompleteSprite					= transform.FindChild ("TodayMission/TodayHardMission/Sprite (Ui_Completed)").GetComponent<UISprite>();
		
		
		// Event Listener
		UIEventListener.Get(_panelCloseButton.gameObject).onClick				+= ProcessCloseMissionPanelButton;
		UIEventListener.Get(_easyMissionGetRewardButton.gameObject).onClick	   	+= ProcessEasyReward;
		UIEventListener.Get(_normalMissionGetRewardButton.gameObject).onClick	+= ProcessNormalReward;
		UIEventListener.Get(_hardMissionGetRewardButton.gameObject).onClick	   	+= ProcessHardReward;
	}
	// Use this for initialization
	void Start () 
	{
		// Only set when not already assigned, and taken from the direct parent, so the panel must
		// sit directly under the object carrying MenuSceneManager.
		if(this._menuSceneManager == null)
		{
			this._menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();
		}

	}

	/// <summary>
	/// Gets mission state again on every opening rather than reusing the previous snapshot.
	/// SetMission also activates the panel, so callers do not need to.
	/// </summary>
	public void	Open()
	{
		// Get MissionData
		_currentMission = MissionManager.Instance().GetMissionData();

		SetMission();
		// Mission setting
	}
	
	
	/// <summary>
	/// Rebuilds all three slots from _currentMission and the mission dictionary, then makes the
	/// panel active. Each slot takes one of three states. In progress, when progress is below the
	/// "complete" target, it shows the reward icon, the reward amount and a "progress / target"
	/// label. Complete and unclaimed, it swaps the progress label for the claim button. Complete
	/// and claimed, it shows only the completed sprite. Calling it again, as the reward handlers
	/// do, applies every state from scratch.
	/// </summary>
	private void SetMission () 
	{
		// Relabels the header first so it follows the current language each time the slots are
		// filled.
		SetLanguage();

		// String_Builder
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		
		//
		//	Easy_Mission
		//
		if (int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["complete"]) <= _currentMission.EasyProgress)
		{
			// Reached when the target is met or passed: with a "complete" of 10, progress 10 or 12
			// lands here and progress 9 goes to the in-progress branch. int.Parse throws if the
			// entry is not an integer string.
			if (!_currentMission.EasyAlreadyReward)
			{
				_easyMissionRewardTypeSprite.gameObject.SetActive(true);
				_easyMissionRewardLabel.gameObject.SetActive(true);
				_easyMissionProgressLabel.gameObject.SetActive(false);
				_easyMissionGetRewardButton.gameObject.SetActive(true);
				_easyMissionCompleteSprite.gameObject.SetActive(false);
			}
			else
			{
				_easyMissionRewardTypeSprite.gameObject.SetActive(false);
				_easyMissionRewardLabel.gameObject.SetActive(false);
				_easyMissionProgressLabel.gameObject.SetActive(false);
				_easyMissionGetRewardButton.gameObject.SetActive(false);
				_easyMissionCompleteSprite.gameObject.SetActive(true);
			}
			// Cleared in both completed states so no stale "x / y" text remains if the label is
			// shown later.
			_easyMissionProgressLabel.text = string.Empty;
		}
		else
		{
			// In progress, the reward icon and amount stay visible beside the progress label,
			// while the claim button and completed sprite are hidden.
			_easyMissionRewardTypeSprite.gameObject.SetActive(true);
			_easyMissionRewardLabel.gameObject.SetActive(true);
			_easyMissionProgressLabel.gameObject.SetActive(true);
			_easyMissionGetRewardButton.gameObject.SetActive(false);
			_easyMissionCompleteSprite.gameObject.SetActive(false);
			
			// One builder serves all three slots, so it is emptied before each use. For progress 3
			// and target 10 the label reads "3 / 10", using the target string as stored rather
			// than the parsed number.
			builder.Remove (0, builder.Length);
			builder.Append (_currentMission.EasyProgress.ToString());
			builder.Append (" / ");
			builder.Append (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["complete"]);
			_easyMissionProgressLabel.text = builder.ToString();
		}
		
		//	Sprite
		_easyMissionSprite.spriteName						= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["icon"];
		
		//	Title
		_easyMissionTitle.text								= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["title"];
		
		//	Script
		_easyMissionScript.text								= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["script"];
		
		
		// Reward
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("black"))
		{
			// rewardType is matched by substring in the order black, gold, red, so a value
			// containing more than one keyword takes the first match. If none matches, the sprite
			// keeps whatever name it had before.
			_easyMissionRewardTypeSprite.spriteName   = "Icon_BlackSoul";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("gold"))
		{
            _easyMissionRewardTypeSprite.spriteName   = "Icon_Gold";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("red"))
		{
			_easyMissionRewardTypeSprite.spriteName	   = "Icon_RedSoul";
		}
		// The amount is shown as the raw dictionary string; the reward handler parses the same
		// entry with int.Parse when crediting.
		_easyMissionRewardLabel.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["reward"];
		
		
		
		//
		//	Normal_Mission
		//
		if (int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["complete"]) <= _currentMission.NormalProgress)
		{
			// Same three-state choice as the easy slot, driven by NormalProgress and
			// NormalAlreadyReward.
			if (!_currentMission.NormalAlreadyReward)
			{
				_normalMissionRewardTypeSprite.gameObject.SetActive(true);
				_normalMissionRewardLabel.gameObject.SetActive(true);
				_normalMissionProgressLabel.gameObject.SetActive(false);
				_normalMissionGetRewardButton.gameObject.SetActive(true);
				_normalMissionCompleteSprite.gameObject.SetActive(false);
			}
			else
			{
				_normalMissionRewardTypeSprite.gameObject.SetActive(false);
				_normalMissionRewardLabel.gameObject.SetActive(false);
				_normalMissionProgressLabel.gameObject.SetActive(false);
				_normalMissionGetRewardButton.gameObject.SetActive(false);
				_normalMissionCompleteSprite.gameObject.SetActive(true);
			}
			_normalMissionProgressLabel.text = string.Empty;
		}
		else
		{
			_normalMissionRewardTypeSprite.gameObject.SetActive(true);
			_normalMissionRewardLabel.gameObject.SetActive(true);
			_normalMissionProgressLabel.gameObject.SetActive(true);
			_normalMissionGetRewardButton.gameObject.SetActive(false);
			_normalMissionCompleteSprite.gameObject.SetActive(false);
			
			builder.Remove (0, builder.Length);
			builder.Append (_currentMission.NormalProgress.ToString());
			builder.Append (" / ");
			builder.Append (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["complete"]);
			_normalMissionProgressLabel.text = builder.ToString();
		}
		
		//	Sprite
		_normalMissionSprite.spriteName						= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["icon"];
		
		//	Title
		_normalMissionTitle.text							= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["title"];
		
		//	Script
		_normalMissionScript.text							= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["script"];
		
		
		// Reward
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("black"))
		{
			_normalMissionRewardTypeSprite.spriteName		= "Icon_BlackSoul";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("gold"))
		{
			_normalMissionRewardTypeSprite.spriteName		= "Icon_Gold";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("red"))
		{
			_normalMissionRewardTypeSprite.spriteName		= "Icon_RedSoul";
		}
		_normalMissionRewardLabel.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["reward"];

		
		//
		//	Hard_Mission
		//
		if (int.Parse(ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["complete"]) <= _currentMission.HardProgress)
		{
			// Same three-state choice as the easy slot, driven by HardProgress and
			// HardAlreadyReward.
			if (!_currentMission.HardAlreadyReward)
			{
				_hardMissionRewardTypeSprite.gameObject.SetActive(true);
				_hardMissionRewardLabel.gameObject.SetActive(true);
				_hardMissionProgressLabel.gameObject.SetActive(false);
				_hardMissionGetRewardButton.gameObject.SetActive(true);
				_hardMissionCompleteSprite.gameObject.SetActive(false);
			}
			else
			{
				_hardMissionRewardTypeSprite.gameObject.SetActive(false);
				_hardMissionRewardLabel.gameObject.SetActive(false);
				_hardMissionProgressLabel.gameObject.SetActive(false);
				_hardMissionGetRewardButton.gameObject.SetActive(false);
				_hardMissionCompleteSprite.gameObject.SetActive(true);
			}
			_hardMissionProgressLabel.text = string.Empty;
		}
		else
		{
			_hardMissionRewardTypeSprite.gameObject.SetActive(true);
			_hardMissionRewardLabel.gameObject.SetActive(true);
			_hardMissionProgressLabel.gameObject.SetActive(true);
			_hardMissionGetRewardButton.gameObject.SetActive(false);
			_hardMissionCompleteSprite.gameObject.SetActive(false);
			
			builder.Remove (0, builder.Length);
			builder.Append (_currentMission.HardProgress.ToString());
			builder.Append (" / ");
			builder.Append (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["complete"]);
			_hardMissionProgressLabel.text = builder.ToString();
		}
		
		//	Sprite
		_hardMissionSprite.spriteName						= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["icon"];
		
		//	Title
		_hardMissionTitle.text								= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["title"];
		
		//	Script
		_hardMissionScript.text							= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["script"];
		
		
		// Reward
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("black"))
		{
			_hardMissionRewardTypeSprite.spriteName		    = "Icon_BlackSoul";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("gold"))
		{
			_hardMissionRewardTypeSprite.spriteName		    = "Icon_Gold";
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("red"))
		{
			_hardMissionRewardTypeSprite.spriteName			= "Icon_RedSoul";
		}
		_hardMissionRewardLabel.text			= ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["reward"];       
       
       // Pixel Perfect
       _easyMissionSprite.MakePixelPerfect();
       _normalMissionSprite.MakePixelPerfect();
       _hardMissionSprite.MakePixelPerfect();
       
       // Activation comes after every widget is filled. When a reward handler redraws, the panel
       // is already active and stays so.
       gameObject.SetActive (true);
	}

	
    /// <summary>
    /// Sets the panel's header from ScriptManager's label table using a fixed label id.
    /// </summary>
    private void SetLanguage()
    {
        transform.FindChild("Label_InfoDayMission").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(99);
    }
	
	/*================================================================================================*/
	/*	Event Listeners																				
	/*================================================================================================*/
	private void ProcessCloseMissionPanelButton (GameObject go)
	{
		// Play sound
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		// Closing only deactivates the panel; _currentMission is kept until the next Open replaces
		// it.
		gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Claims the easy mission's reward. The amount is parsed from the row's "reward" entry and
	/// credited through GameInformationStorage to the currency chosen by the same black, gold, red
	/// substring order that SetMission uses for the icon, so the credited currency matches the icon
	/// shown. A rewardType matching none of the three credits nothing but still marks the mission
	/// claimed. The button is only visible, and so only clickable, while the slot is complete and
	/// unclaimed.
	/// </summary>
	private void ProcessEasyReward (GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");

		// Get reward
		int reward = int.Parse (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["reward"]);
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("black"))
		{
			GameInformationStorage.GetSharedInstance().AddBlackSoul(reward);
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("gold"))
		{
			GameInformationStorage.GetSharedInstance().AddGold(reward);
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.EasyIndex)["rewardType"].Contains("red"))
		{
			GameInformationStorage.GetSharedInstance().AddRedSoul(reward);
		}
		
		// Set before SetMission, so the redraw moves the slot to its claimed state and hides the
		// claim button.
		_currentMission.EasyAlreadyReward = true;
		MissionManager.Instance().GetReward();

		//	Saving
		GameInformationStorage.GetSharedInstance().ReloadData();
			
		// Refresh
		_menuSceneManager.RefreshLabel ();
		// Redraws last, after the storage reload and the menu refresh, so the panel reflects the
		// claim.
		SetMission ();
	}
		
	/// <summary>
	/// Same steps as ProcessEasyReward for the normal slot, using NormalIndex and
	/// NormalAlreadyReward.
	/// </summary>
	private void ProcessNormalReward (GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");

		// Get reward
		int reward = int.Parse (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["reward"]);
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("black"))
		{
			GameInformationStorage.GetSharedInstance().AddBlackSoul(reward);
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("gold"))
		{
			GameInformationStorage.GetSharedInstance().AddGold(reward);
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.NormalIndex)["rewardType"].Contains("red"))
		{
			GameInformationStorage.GetSharedInstance().AddRedSoul(reward);
		}
		
		_currentMission.NormalAlreadyReward = true;
		MissionManager.Instance().GetReward();

        //	Saving
        GameInformationStorage.GetSharedInstance().ReloadData();
			
			
		// Refresh
		_menuSceneManager.RefreshLabel ();
		SetMission ();
	}
		
	/// <summary>
	/// Same steps as ProcessEasyReward for the hard slot, using HardIndex and HardAlreadyReward.
	/// </summary>
	private void ProcessHardReward (GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");

		// Get reward
		int reward = int.Parse (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["reward"]);
		if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("black"))
		{
			GameInformationStorage.GetSharedInstance().AddBlackSoul(reward);
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("gold"))
		{
			GameInformationStorage.GetSharedInstance().AddGold(reward);
		}
		else if (ScriptManager.Instance.GetMissionDictionary(_currentMission.HardIndex)["rewardType"].Contains("red"))
		{
			GameInformationStorage.GetSharedInstance().AddRedSoul(reward);
		}
		
		_currentMission.HardAlreadyReward = true;
		MissionManager.Instance().GetReward();

        //	Saving
        GameInformationStorage.GetSharedInstance().ReloadData();
			
		// Refresh
		_menuSceneManager.RefreshLabel ();
		SetMission ();
	}
	
}
