/*
 * Shows the stage map for one difficulty: five act pages, each with nine stage buttons, the lines
 * between them, lock overlays and a highlight on the selected stage. Open reads one progress
 * integer for the chosen difficulty from DefineManager. It splits that value into a per-act list
 * of the highest enabled button index, then draws the current page through SetDungeon and
 * SetDungeonStageLabel. The back and next buttons move the page and redraw it, and a stage click
 * stores the act and stage index in GameInformationStorage. Awake must collect the child widgets
 * before Open, because every redraw indexes those lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class DungeonSelectPanelManager : MonoBehaviour
{
	#region Type
	/// <summary>
	/// Numbers the five act pages. Values 0 to 4 are positions in _dungeonStageList, and the page
	/// counter shows the value plus one.
	/// </summary>
	private enum DungeonStage
	{
		HELL_LIMBO,		//림보(지옥)#1
		HELL_FURY,		//격노의 경계(지옥)#2
		HELL_ICE,		//얼음바람(지옥)#3
		HELL_HERESY,	//이단(지옥)#4
		HELL_SWORDTREE,	//검의 나무(지옥)#5
	}
	#endregion

	#region Variables
	/// <summary>
	/// Found four transform levels up on the first Start or Open. Going back past the first act
	/// uses it to return to the difficulty panel.
	/// </summary>
	private MenuSceneManager _menuSceneManager;

    private bool _isFirstOpen;

	/// <summary>
	/// The selected dungeon type.
	/// </summary>
	private DungeonType _selectedDungeonType;

	/// <summary>
	/// The clear-ed dungeon stage.
	/// </summary>
	private int _clearDugeonStage;

	/// <summary>
	/// The clear-ed dungeon index.
	/// </summary>
	private int _clearDugeonIndex;

	/// <summary>
	/// The selected dungeon.
	/// </summary>
	private int _selectedDungeon;

	/// <summary>
	/// The selected dungeon stage.
	/// </summary>
	private int _selectedDungeonStage;

	/// <summary>
	/// The current dungeon stage.
	/// </summary>
	private int _currentDungeonStage;

	/// <summary>
	/// The dungeon stage list.
	/// </summary>
	private List<int> _dungeonStageList = new List<int>();

	/// <summary>
	/// The dungeon select button list.
	/// </summary>
	private List<UIButton> _dungeonSelectButtonList = new List<UIButton>();

	/// <summary>
	/// The dungeon clear line sprite list.
	/// </summary>
	private List<UISprite> _dungeonClearLineSpriteList = new List<UISprite>();

	/// <summary>
	/// The selected dungeon effect.
	/// </summary>
	private GameObject _selectedDungeonEffect;

	/// <summary>
	/// The back button.
	/// </summary>
	private UIButton _backButton;

	/// <summary>
	/// The next button.
	/// </summary>
	private UIButton _nextButton;

	/// <summary>
	/// The lock stage sprite.
	/// </summary>
	private UISprite _lockStageSprite;

	/// <summary>
	/// The lock act sprite.
	/// </summary>
	private UISprite _lockActSprite;

	/// <summary>
	/// The back stage label.
	/// </summary>
	private UILabel _backStageLabel;

	/// <summary>
	/// The current stage label.
	/// </summary>
	private UILabel _currentStageLabel;

	/// <summary>
	/// The next stage label.
	/// </summary>
	private UILabel _nextStageLabel;

	/// <summary>
	/// The page label.
	/// </summary>
	private UILabel _pageLabel;
	#endregion

	#region Unity
	/// <summary>
	/// Caches child widgets by path once. List index i must match the number at the end of each
	/// child's name, because ProcessSelectDungeon reads that number back out of the clicked
	/// object's name.
	/// </summary>
	private void Awake()
	{
		this._selectedDungeonEffect = base.transform.FindChild("Eff_Stage").gameObject;

		this._backButton = base.transform.FindChild("ButtonBackDungeon").GetComponent<UIButton>();
		this._nextButton = base.transform.FindChild("ButtonNextDungeon").GetComponent<UIButton>();

		StringBuilder dungeonSelectButtonName = new StringBuilder();
		for (int i = 0; i < 9; i++)
        {
			// One builder is cleared and reused for each path. StageButton0 through StageButton8
			// must exist under StageMap; if one is missing, FindChild returns null and the
			// GetComponent call throws.
			dungeonSelectButtonName.Remove(0, dungeonSelectButtonName.Length);
			dungeonSelectButtonName.Append("StageMap/StageButton");
			dungeonSelectButtonName.Append(i.ToString());

			this._dungeonSelectButtonList.Add(base.transform.FindChild(dungeonSelectButtonName.ToString()).GetComponent<UIButton>());
			// All nine stage buttons share one click handler, which tells them apart by object
			// name.
			UIEventListener.Get(this._dungeonSelectButtonList[i].gameObject).onClick += this.ProcessSelectDungeon;
        }

		// There are eight lines for nine buttons. SetDungeon shows line i only while button i+1 is
		// enabled.
		for (int i = 0; i < 8; i++)
        {
			dungeonSelectButtonName.Remove(0, dungeonSelectButtonName.Length);
			dungeonSelectButtonName.Append("StageMap/LineOn");
			dungeonSelectButtonName.Append(i.ToString());

            this._dungeonClearLineSpriteList.Add(base.transform.FindChild(dungeonSelectButtonName.ToString()).GetComponent<UISprite>());
        }

		this._lockStageSprite = base.transform.FindChild("Sprite (Ui_Lock)").GetComponent<UISprite>();
		this._lockActSprite = base.transform.FindChild("Sprite (Txt_LockAct)").GetComponent<UISprite>();

		this._backStageLabel = base.transform.FindChild("Label (BackDungeon)").GetComponent<UILabel>();
		this._currentStageLabel = base.transform.FindChild("Label (CurrentDungeon)").GetComponent<UILabel>();
		this._nextStageLabel = base.transform.FindChild("Label (NextDungeon)").GetComponent<UILabel>();

		this._pageLabel = base.transform.FindChild("Label (ListPage)").GetComponent<UILabel>();

		// Label 178 sets the localised title; SetLanguage sets it again after a language change.
		base.transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(178);

		UIEventListener.Get(this._backButton.gameObject).onClick += this.ProcessBackButton;
		UIEventListener.Get(this._nextButton.gameObject).onClick += this.ProcessNextButton;
	}

	private void Start()
	{
		// Open may have found the manager already, so the lookup runs only while the field is
		// still null.
		if (this._menuSceneManager == null)
			this._menuSceneManager = base.transform.parent.parent.parent.parent.GetComponent<MenuSceneManager>();
	}

	private void Update()
	{
	}
	#endregion

	#region Method
	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open()
	{
		// If the panel was inactive until now, Start has not run yet, so the manager lookup is
		// also done here.
		if (this._menuSceneManager == null)
			this._menuSceneManager = base.transform.parent.parent.parent.parent.GetComponent<MenuSceneManager>();

		// The difficulty chosen on the type panel decides which define holds the progress value.
		this._selectedDungeonType = GameInformationStorage.GetSharedInstance().GetSelectedDungeonType();

		string dungeonClearInfo = string.Empty;
		if (this._selectedDungeonType == DungeonType.Easy)
			dungeonClearInfo = DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string;
        else if (this._selectedDungeonType == DungeonType.Normal)
			dungeonClearInfo = DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string;
        else if (this._selectedDungeonType == DungeonType.Hard)
			dungeonClearInfo = DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string;

		// Progress is a single integer across all acts, nine stages per act. Value / 9 is the act
		// and value % 9 is the stage index inside it; for 21 that is act 2, stage 3.
		int t_clearDungeonInfo =  int.Parse(dungeonClearInfo);
		this._clearDugeonStage = t_clearDungeonInfo / 9;
		this._clearDugeonIndex = t_clearDungeonInfo % 9;

		// The visible page and the default selection both start on the act of furthest progress.
		this._currentDungeonStage = t_clearDungeonInfo / 9;
		this._selectedDungeonStage = t_clearDungeonInfo / 9;

		// Builds, for each act, the highest enabled button index. Earlier acts get 8, the act
		// holding the value gets the remainder, and later acts get -1 (locked). Tracing 21: 21→8,
		// 12→8, 3→3, -6→-1, -15→-1, giving [8, 8, 3, -1, -1].
		this._dungeonStageList.Clear();
		for (int i = 0; i < 5; i++)
        {
			if (t_clearDungeonInfo < 0)
            {
				this._dungeonStageList.Add(-1);
            }
			else if (t_clearDungeonInfo < 9)
            {
				this._dungeonStageList.Add(t_clearDungeonInfo);
				// The value drops by 9 each pass, so at most one pass lands in 0..8. That pass
				// sets the default selected stage to the furthest stage's index, 3 in the example
				// above.
				this._selectedDungeon = t_clearDungeonInfo;
			}
			else
            {
				this._dungeonStageList.Add(8);
            }

			t_clearDungeonInfo -= 9;
        }

		// There is no page after the last act, so next starts hidden when the furthest act is
		// already the last one.
		if (this._currentDungeonStage == (int)DungeonStage.HELL_SWORDTREE)
			this._nextButton.gameObject.SetActive(false);
		else
			this._nextButton.gameObject.SetActive(true);

		// SetDungeon draws from the list and indices set above, so it must run after they are
		// rebuilt.
		this.SetDungeon();

		// Stores the furthest stage as the default selection, so GameInformationStorage holds a
		// stage even before any button is clicked.
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(this._clearDugeonStage);
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(this._clearDugeonIndex);

		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sets the language.
	/// </summary>
	public void SetLanguage()
	{
		// Works out the same progress state as Open, which also moves the page index back to the
		// furthest act. Only the page and act labels are refreshed; buttons, lines, the highlight
		// and the stored selection keep their current state.
		base.transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(178);

		this._selectedDungeonType = GameInformationStorage.GetSharedInstance().GetSelectedDungeonType();
		string dungeonClearInfo = string.Empty;
		if (this._selectedDungeonType == DungeonType.Easy)
			dungeonClearInfo = DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string;
		else if (this._selectedDungeonType == DungeonType.Normal)
			dungeonClearInfo = DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string;
		else if (this._selectedDungeonType == DungeonType.Hard)
			dungeonClearInfo = DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string;

		int t_clearDungeonInfo = int.Parse(dungeonClearInfo);
		this._clearDugeonStage = t_clearDungeonInfo / 9;
		this._clearDugeonIndex = t_clearDungeonInfo % 9;

		this._currentDungeonStage = t_clearDungeonInfo / 9;
		this._selectedDungeonStage = t_clearDungeonInfo / 9;

		this._dungeonStageList.Clear();
		for (int i = 0; i < 5; i++)
		{
			if (t_clearDungeonInfo < 0)
			{
				this._dungeonStageList.Add(-1);
			}
			else if (t_clearDungeonInfo < 9)
			{
				this._dungeonStageList.Add(t_clearDungeonInfo);
				this._selectedDungeon = t_clearDungeonInfo;
			}
			else
			{
				this._dungeonStageList.Add(8);
			}

			t_clearDungeonInfo -= 9;
		}

		this.SetDungeonStageLabel();
	}

	/// <summary>
	/// Sets the dungeon.
	/// </summary>
	private void SetDungeon()
    {
		// One builder is reused for every sprite name built below.
		StringBuilder t_spriteName = new StringBuilder();
		// An entry of -1 means the whole act is locked. The lock overlay shows, along with a
		// caption chosen by act number; act index 2 gives sprite Txt_LockAct03.
		if (this._dungeonStageList[this._currentDungeonStage] > -1)
        {
			this._lockStageSprite.gameObject.SetActive(false);
			this._lockActSprite.gameObject.SetActive(false);
        }
		else
        {
			this._lockStageSprite.gameObject.SetActive(true);

			t_spriteName.Remove(0, t_spriteName.Length);
			t_spriteName.Append("Txt_LockAct0");
			t_spriteName.Append((this._currentDungeonStage + 1).ToString());
			this._lockActSprite.spriteName = t_spriteName.ToString();
			// MakePixelPerfect resizes the caption to the native size of its new sprite.
			this._lockActSprite.MakePixelPerfect();

			this._lockActSprite.gameObject.SetActive(true);
		}

		for (int i = 0; i < 9; i++)
        {
			// Buttons up to the act's entry are enabled and get Btn_StageClear plus the
			// difficulty's number. An entry of 3 enables buttons 0 to 3, and an entry of -1
			// disables all nine with the lock sprite.
			if (this._dungeonStageList[this._currentDungeonStage] >= i)
            {
				this._dungeonSelectButtonList[i].isEnabled = true;

				t_spriteName.Remove(0, t_spriteName.Length);
				t_spriteName.Append("Btn_StageClear");
				t_spriteName.Append((int)this._selectedDungeonType);
				this._dungeonSelectButtonList[i].normalSprite = t_spriteName.ToString();
			}
			else
            {
				this._dungeonSelectButtonList[i].isEnabled = false;

				this._dungeonSelectButtonList[i].normalSprite = "Btn_StageLock";
			}

			// The Background child is resized after every sprite change so each button matches its
			// new image.
			this._dungeonSelectButtonList[i].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
        }

		// On the act of furthest progress only, the button at the progress index gets the red
		// sprite instead of the clear sprite set above. For progress 21 viewed on page 2, that is
		// button 3.
		if (this._currentDungeonStage == this._clearDugeonStage)
        {
			this._dungeonSelectButtonList[this._clearDugeonIndex].normalSprite = "Btn_StageRed";
			this._dungeonSelectButtonList[this._clearDugeonIndex].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
        }

		for (int i = 0; i < 8; i++)
        {
			
			if (i == 2 || i == 5)
            {
				t_spriteName.Remove(0, t_spriteName.Length);
				t_spriteName.Append("Ui_LineSero");
				t_spriteName.Append((int)this._selectedDungeonType);
				this._dungeonClearLineSpriteList[i].spriteName = t_spriteName.ToString();
            }
			else
            {
				t_spriteName.Remove(0, t_spriteName.Length);
				t_spriteName.Append("Ui_LineGaro");
				t_spriteName.Append((int)this._selectedDungeonType);
				this._dungeonClearLineSpriteList[i].spriteName = t_spriteName.ToString();
			}

			if (this._dungeonStageList[this._currentDungeonStage] > i)
				this._dungeonClearLineSpriteList[i].gameObject.SetActive(true);
			else
				this._dungeonClearLineSpriteList[i].gameObject.SetActive(false);
        }

		// The highlight appears only on the page where the selection was made. It takes that
		// button's x and y, with z fixed at -0.1.
		if (this._selectedDungeonStage == this._currentDungeonStage)
        {
			this._selectedDungeonEffect.SetActive(true);
			this._selectedDungeonEffect.transform.position = new Vector3(this._dungeonSelectButtonList[this._selectedDungeon].transform.position.x, this._dungeonSelectButtonList[this._selectedDungeon].transform.position.y, -0.1f);
        }
		else
        {
			this._selectedDungeonEffect.SetActive(false);
        }

		// The labels depend on the page, so every redraw refreshes them.
		this.SetDungeonStageLabel();
    }

	/// <summary>
	/// Sets the dungeon stage label.
	/// </summary>
	private void SetDungeonStageLabel()
    {
		// The page counter reads, for example, "[f0ebdc]3 / 5" on the third act; the bracketed
		// prefix is an NGUI colour tag.
		StringBuilder temp = new StringBuilder();
		temp.Remove(0, temp.Length);
		temp.Append("[f0ebdc]");
		temp.Append((this._currentDungeonStage + 1));
		temp.Append(" / 5");

		this._pageLabel.text = temp.ToString();

		// Each case fills the previous, current and next act labels. An unlocked act (entry above
		// -1) shows its localised name from labels 127 to 131 in act order, and a locked act shows
		// a plain "Act N". Neighbours wrap around, so the first act's back label names act 5 and
		// the last act's next label names act 1.
		switch (this._currentDungeonStage)
        {
			case (int)DungeonStage.HELL_LIMBO:
				{
					this._backStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_SWORDTREE] > -1 ? ScriptManager.Instance.GetLabel(131) : "Act 5";
					this._currentStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_LIMBO] > -1 ? ScriptManager.Instance.GetLabel(127) : "Act 1";
					this._nextStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_FURY] > -1 ? ScriptManager.Instance.GetLabel(128) : "Act 2";
				} 
				break;
			case (int)DungeonStage.HELL_FURY:
				{
					this._backStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_LIMBO] > -1 ? ScriptManager.Instance.GetLabel(127) : "Act 1";
					this._currentStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_FURY] > -1 ? ScriptManager.Instance.GetLabel(128) : "Act 2";
					this._nextStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_ICE] > -1 ? ScriptManager.Instance.GetLabel(129) : "Act 3";
				}
				break;
			case (int)DungeonStage.HELL_ICE:
				{
					this._backStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_FURY] > -1 ? ScriptManager.Instance.GetLabel(128) : "Act 2";
					this._currentStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_ICE] > -1 ? ScriptManager.Instance.GetLabel(129) : "Act 3";
					this._nextStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_HERESY] > -1 ? ScriptManager.Instance.GetLabel(130) : "Act 4" ;
				}
				break;
			case (int)DungeonStage.HELL_HERESY:
				{
					this._backStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_ICE] > -1 ? ScriptManager.Instance.GetLabel(129) : "Act 3";
					this._currentStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_HERESY] > -1 ? ScriptManager.Instance.GetLabel(130) : "Act 4";
					this._nextStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_SWORDTREE] > -1 ? ScriptManager.Instance.GetLabel(131) : "Act 5";
				}
				break;
			case (int)DungeonStage.HELL_SWORDTREE:
				{
					this._backStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_HERESY] > -1 ? ScriptManager.Instance.GetLabel(130) : "Act 4";
					this._currentStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_SWORDTREE] > -1 ? ScriptManager.Instance.GetLabel(131) : "Act 5";
					this._nextStageLabel.text = this._dungeonStageList[(int)DungeonStage.HELL_LIMBO] > -1 ? ScriptManager.Instance.GetLabel(127) : "Act 1";
				}
				break;
        }
    }

    /// <summary>
    /// Processes the back button.
    /// </summary>
    /// <param name="go">Go.</param>
    private void ProcessBackButton(GameObject go)
	{
        // Stepping back from the first act clamps the page at 0 and asks the menu scene manager to
        // open the difficulty panel. The page is still redrawn afterwards.
        AudioManager.GetSharedInstance().PlaySoundWithName("TurnOver_Page");

		this._currentDungeonStage--;
		if (this._currentDungeonStage < 0)
        {
			this._currentDungeonStage = 0;
			this._menuSceneManager.OpenDungeonType();
		}

		// A step back always leaves a later act, so next is shown again.
		this._nextButton.gameObject.SetActive(true);

		this.SetDungeon();
	}

    /// <summary>
    /// Processes the next button.
    /// </summary>
    /// <param name="go">Go.</param>
    private void ProcessNextButton(GameObject go)
	{
        AudioManager.GetSharedInstance().PlaySoundWithName("TurnOver_Page");

		// The page is clamped at the last act, where next is hidden; stepping from act index 3
		// reaches 4 and hides it.
		this._currentDungeonStage++;
		if (this._currentDungeonStage >= (int)DungeonStage.HELL_SWORDTREE)
        {
			this._currentDungeonStage = (int)DungeonStage.HELL_SWORDTREE;
			this._nextButton.gameObject.SetActive(false);
		}

		// Back stays shown after any forward step, since an earlier act or the difficulty panel is
		// always reachable.
		this._backButton.gameObject.SetActive(true);

        this.SetDungeon();
	}

	/// <summary>
	/// Processes the select dungeon.
	/// </summary>
	/// <param name="sender">Sender.</param>
	private void ProcessSelectDungeon(GameObject sender)
    {	
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

		this._selectedDungeonStage = this._currentDungeonStage;
		// Buttons are named StageButton followed by their index, and that prefix is 11 characters
		// long. Substring(11) on "StageButton7" gives "7", which parses to the list index built in
		// Awake.
		this._selectedDungeon = int.Parse(sender.name.Substring(11));

		// Unlike SetDungeon, this moves the highlight without a page check, because the clicked
		// button is always on the current page.
		this._selectedDungeonEffect.SetActive(true);
		this._selectedDungeonEffect.transform.position = new Vector3(this._dungeonSelectButtonList[this._selectedDungeon].transform.position.x, this._dungeonSelectButtonList[this._selectedDungeon].transform.position.y, -0.1f);

		// Both act and index are stored, replacing the default that Open saved.
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonStage(this._selectedDungeonStage);
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonIndex(this._selectedDungeon);
    }

	/// <summary>
    /// Close this instance.
    /// </summary>
	public void Close()
    {
		// Only hides the panel; the next Open rebuilds all state from the define.
		base.gameObject.SetActive(false);
    }
	#endregion
}
