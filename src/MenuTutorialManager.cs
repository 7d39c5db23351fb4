/*
 * Runs five step-by-step menu tutorials, each showing one highlight object and one caption per
 * step and skipped once marked done in PlayerPrefs. Outside code starts one by calling a public
 * Play method, which records the tutorial type; each Next click increments the step counter and
 * calls that same Play method again. When the counter reaches the step count, the tutorial's
 * objects and panel are hidden, the counter returns to 0 and the done flag is saved.
 * ResetAllTutorFlag clears every flag so all tutorials show again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuTutorialManager : MonoBehaviour {

	/// <summary>
	/// Step index shared by all five tutorials and reset to 0 only when a tutorial finishes, so a
	/// tutorial started while another is mid-way begins at that other's step.
	/// </summary>
	private int tutorCount;

	public enum MENU_TUTORIAL_TYPE {
		DIFFICULTY_TYPE,
		EQUIP_TYPE,
		FRIEND_TYPE,
		STAGE_TYPE,
		SWAP_TYPE
	};

	public UIPanel panelMenuTutorial;

	public GameObject tutorDifficulty;
	public GameObject tutorEquip;
	public GameObject tutorFriend;
	public GameObject tutorStage;
	public GameObject tutorSwap;

	public List<GameObject> listDifficultyTutors;
	public List<GameObject> listEquipTutors;
	public List<GameObject> listFriendTutors;
	public List<GameObject> listStageTutors;
	public List<GameObject> listSwapTutors;

	/// <summary>
	/// Caption lists are indexed by the same step counter, so each needs at least as many entries
	/// as its object list; the friend list also needs an entry at index 3.
	/// </summary>
	public List<string> listDifficultyTutorStr;
	public List<string> listEquipTutorStr;
	public List<string> listFriendTutorStr;
	public List<string> listStageTutorStr;
	public List<string> listSwapTutorStr;

	public UILabel labelTutor;

	public UIImageButton buttonNext;

	/// <summary>
	/// Set by the last Play method called; ProcessButtonNext uses it to choose which tutorial to
	/// advance.
	/// </summary>
	private MENU_TUTORIAL_TYPE tutorType;

	static MenuTutorialManager sharedInstance = null;
	public static MenuTutorialManager GetSharedInstance()
	{
		return sharedInstance;
	}

	void Awake() 
	{
		sharedInstance = this;
		tutorCount = 0;
	}

	void Start()
	{
		UIEventListener.Get (buttonNext.gameObject).onClick += ProcessButtonNext;
	}

	void ProcessButtonNext( GameObject sender )
	{
		if(null != AudioManager.GetSharedInstance())
		{
			AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
		}

		// Incrementing before dispatch makes the Play method below show the next step, or finish
		// when this was the last one.
		tutorCount++;

		switch( tutorType )
		{
		case MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE:
			PlayDifficultyTutorial();
			break;

		case MENU_TUTORIAL_TYPE.EQUIP_TYPE:
			PlayEquipTutorial();
			break;

		case MENU_TUTORIAL_TYPE.FRIEND_TYPE:
			PlayFriendTutorial();
			break;

		case MENU_TUTORIAL_TYPE.STAGE_TYPE:
			PlayStageTutorial();
			break;

		case MENU_TUTORIAL_TYPE.SWAP_TYPE:
			PlaySwapTutorial();
			break;
		}
	}

	public void PlayDifficultyTutorial()
	{
		tutorType = MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE;

		if( GetIsFinishTutor(tutorType) ) return;

		this.gameObject.SetActive (true);
		tutorDifficulty.SetActive(true);

		// Only the first two objects are used: step 0 shows object 0, and every later step below
		// the list count hides it and shows object 1, while the caption still follows the step.
		// With two objects, steps 0 and 1 display and step 2 finishes.
		if( tutorCount == 0 )
		{
			listDifficultyTutors[0].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listDifficultyTutorStr[tutorCount];
		}
		else if( tutorCount < listDifficultyTutors.Count )
		{
			listDifficultyTutors[0].SetActive(false);
			listDifficultyTutors[1].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listDifficultyTutorStr[tutorCount];
		}
		else
		{
			tutorDifficulty.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);

			tutorCount = 0;

			SetIsFinishTutor(MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE);
		}
	}

	public void PlayEquipTutorial()
	{
		tutorType = MENU_TUTORIAL_TYPE.EQUIP_TYPE;

		if( GetIsFinishTutor(tutorType) ) return;

		this.gameObject.SetActive (true);
		tutorEquip.SetActive(true);
		// Hiding every object first leaves only the current step's object visible. With three
		// objects, steps 0, 1 and 2 each show one, and the click that makes the count 3 closes the
		// tutorial.
		DeactiveTutorList( listEquipTutors );

		if( tutorCount < listEquipTutors.Count )
		{
			listEquipTutors[tutorCount].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listEquipTutorStr[tutorCount];
		}
		else
		{
			tutorEquip.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);

			tutorCount = 0;

			SetIsFinishTutor(MENU_TUTORIAL_TYPE.EQUIP_TYPE);
		}
	}

	public void PlayFriendTutorial()
	{
		tutorType = MENU_TUTORIAL_TYPE.FRIEND_TYPE;

		if( GetIsFinishTutor(tutorType) ) return;

		this.gameObject.SetActive (true);
		tutorFriend.SetActive(true);
		DeactiveTutorList( listFriendTutors );

		if( tutorCount < listFriendTutors.Count )
		{
			listFriendTutors[tutorCount].SetActive(true);
			// Step 1 shows its own caption followed on a new line by caption 3.
			labelTutor.text = (tutorCount == 1) ? "[f0ebdc]" + listFriendTutorStr[tutorCount] + "\n" + listFriendTutorStr[3] : "[f0ebdc]" + listFriendTutorStr[tutorCount];
		}
		else
		{
			tutorFriend.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);

			tutorCount = 0;

			SetIsFinishTutor(MENU_TUTORIAL_TYPE.FRIEND_TYPE);
		}
	}
	
	public void PlayStageTutorial()
	{
		tutorType = MENU_TUTORIAL_TYPE.STAGE_TYPE;

		if( GetIsFinishTutor(tutorType) ) return;

		this.gameObject.SetActive (true);
		tutorStage.SetActive(true);
		DeactiveTutorList( listStageTutors );

		if( tutorCount < listStageTutors.Count )
		{
			listStageTutors[tutorCount].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listStageTutorStr[tutorCount];
		}
		else
		{
			tutorStage.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);

			tutorCount = 0;

			SetIsFinishTutor(MENU_TUTORIAL_TYPE.STAGE_TYPE);
		}
	}

	public void PlaySwapTutorial()
	{
		tutorType = MENU_TUTORIAL_TYPE.SWAP_TYPE;

		if( GetIsFinishTutor(tutorType) ) return;

		this.gameObject.SetActive (true);
		tutorSwap.SetActive(true);
		DeactiveTutorList( listSwapTutors );

		if( tutorCount < listSwapTutors.Count )
		{
			listSwapTutors[tutorCount].SetActive(true);
			labelTutor.text = "[f0ebdc]" + listSwapTutorStr[tutorCount];
		}
		else
		{
			tutorSwap.SetActive(false);
			panelMenuTutorial.gameObject.SetActive(false);

			tutorCount = 0;

			SetIsFinishTutor(MENU_TUTORIAL_TYPE.SWAP_TYPE);
		}
	}

	void DeactiveTutorList(List<GameObject> listTutors)
	{
		foreach(GameObject tutor in listTutors)
		{
			tutor.SetActive( false );
		}
	}

	void SetIsFinishTutor(MENU_TUTORIAL_TYPE tutorType)
	{
		// Each type writes "ok" under its own PlayerPrefs key, the same keys GetIsFinishTutor
		// reads.
		switch( tutorType )
		{
		case MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE:
			PlayerPrefs.SetString("difficultyTutor", "ok");
			break;
			
		case MENU_TUTORIAL_TYPE.EQUIP_TYPE:
			PlayerPrefs.SetString("equipTutor", "ok");
			break;
			
		case MENU_TUTORIAL_TYPE.FRIEND_TYPE:
			PlayerPrefs.SetString("friendTutor", "ok");
			break;
			
		case MENU_TUTORIAL_TYPE.STAGE_TYPE:
			PlayerPrefs.SetString("stageTutor", "ok");
			break;
			
		case MENU_TUTORIAL_TYPE.SWAP_TYPE:
			PlayerPrefs.SetString("swapTutor", "ok");
			break;
		}
	}

	bool GetIsFinishTutor(MENU_TUTORIAL_TYPE tutorType)
	{
		bool isFinish = false;

		switch( tutorType )
		{
		case MENU_TUTORIAL_TYPE.DIFFICULTY_TYPE:
			// PlayerPrefs.GetString returns an empty string for a missing key, so a tutorial never
			// completed reads as not finished.
			isFinish = ("ok" == PlayerPrefs.GetString("difficultyTutor")) ? true : false;
			break;
			
		case MENU_TUTORIAL_TYPE.EQUIP_TYPE:
			isFinish = ("ok" == PlayerPrefs.GetString("equipTutor")) ? true : false;
			break;
			
		case MENU_TUTORIAL_TYPE.FRIEND_TYPE:
			isFinish = ("ok" == PlayerPrefs.GetString("friendTutor")) ? true : false;
			break;
			
		case MENU_TUTORIAL_TYPE.STAGE_TYPE:
			isFinish = ("ok" == PlayerPrefs.GetString("stageTutor")) ? true : false;
			break;
			
		case MENU_TUTORIAL_TYPE.SWAP_TYPE:
			isFinish = ("ok" == PlayerPrefs.GetString("swapTutor")) ? true : false;
			break;
		}

		return isFinish;
	}

	public void ResetAllTutorFlag()
	{
		// Overwriting with an empty string makes GetIsFinishTutor return false for every type.
		PlayerPrefs.SetString("difficultyTutor", string.Empty);
		PlayerPrefs.SetString("equipTutor", string.Empty);
		PlayerPrefs.SetString("friendTutor", string.Empty);
		PlayerPrefs.SetString("stageTutor", string.Empty);
		PlayerPrefs.SetString("swapTutor", string.Empty);
	}
}
