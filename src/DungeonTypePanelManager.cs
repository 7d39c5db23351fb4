/*
 * Shows the three difficulty buttons and keeps Normal and Hard locked until they are bought with
 * red soul. Awake reads the highest unlocked difficulty from the DungeonOpen define into
 * _openCount, highlights it, and binds each button to either a play handler or a purchase handler
 * based on that count. A purchase goes through a popup; when its callback runs, the price is
 * spent, the new count is saved back to the define, and the handlers are rebound so the same
 * button then plays. Choosing a difficulty highlights it, stores it in GameInformationStorage, and
 * calls the menu scene manager's ProcessOpenDungeonButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonTypePanelManager : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// The menu scene manager.
	/// </summary>
	private MenuSceneManager _menuSceneManager;

	/// <summary>
	/// The easy button.
	/// </summary>
	private UIButton _easyButton;

	/// <summary>
	/// The normal button.
	/// </summary>
	private UIButton _normalButton;

	/// <summary>
	/// The hard button.
	/// </summary>
	private UIButton _hardButton;

	/// <summary>
	/// The dungeon type list.
	/// </summary>
	private List<UIButton> _dungeonTypeList = new List<UIButton>();

	/// <summary>
	/// The open count.
	/// </summary>
	private int _openCount;

	/// <summary>
	/// The dungeon price.
	/// </summary>
	private int[] _dungeonPrice = { 300, 500 };
	#endregion

	#region Unity
	private void Awake()
	{
		// Buttons are found by child name; if a child is missing, FindChild returns null and
		// GetComponent throws.
		this._easyButton = base.transform.FindChild("Button (easy)").GetComponent<UIButton>();
		this._normalButton = base.transform.FindChild("Button (normal)").GetComponent<UIButton>();
		this._hardButton = base.transform.FindChild("Button (hard)").GetComponent<UIButton>();

		this._dungeonTypeList.Add(this._easyButton);
		this._dungeonTypeList.Add(this._normalButton);
		this._dungeonTypeList.Add(this._hardButton);

		// The define is unboxed straight to int, so it must hold a boxed int. Its value lines up
		// with DungeonType, as the comparisons below rely on.
		this._openCount = (int)DefineManager.Instance().GetDefine(DefineType.DungeonOpen);
		// The panel starts with the highest unlocked difficulty highlighted and stored as the
		// selection.
		this.SetDungeonType((DungeonType)this._openCount);

		if (this._openCount == (int)DungeonType.Easy)
		{
			// While only Easy is open, Normal and Hard both lead to the Normal purchase, so Hard
			// cannot be bought before Normal.
			UIEventListener.Get(this._easyButton.gameObject).onClick += this.ProcessEasyDungeonButton;
			UIEventListener.Get(this._normalButton.gameObject).onClick += this.ProcessBuyNormalDungeondButton;
			UIEventListener.Get(this._hardButton.gameObject).onClick += this.ProcessBuyNormalDungeondButton;
		}
		else if (this._openCount == (int)DungeonType.Normal)
        {
			// With Normal open, Hard is the only button that still leads to a purchase.
			UIEventListener.Get(this._easyButton.gameObject).onClick += this.ProcessEasyDungeonButton;
			UIEventListener.Get(this._normalButton.gameObject).onClick += this.ProcessNormalDungeonButton;
			UIEventListener.Get(this._hardButton.gameObject).onClick += this.ProcessBuyHardDungeonButton;
		}
		else if (this._openCount == (int)DungeonType.Hard)
        {
			// With Hard open, all three buttons play their difficulty directly.
			UIEventListener.Get(this._easyButton.gameObject).onClick += this.ProcessEasyDungeonButton;
			UIEventListener.Get(this._normalButton.gameObject).onClick += this.ProcessNormalDungeonButton;
			UIEventListener.Get(this._hardButton.gameObject).onClick += this.ProcessHardDungeonButton;
		}

		GameInformationStorage.GetSharedInstance().SetSelectedDungeonType((DungeonType)this._openCount);
	}

	private void Start()
	{
		// The menu scene manager sits four transform levels up. SetLanguage then fills every
		// localised text.
		this._menuSceneManager = base.transform.parent.parent.parent.parent.GetComponent<MenuSceneManager>();
		this.SetLanguage();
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
		// Covers an Open that arrives before Start has run on a panel that was inactive.
		if (this._menuSceneManager == null)
			this._menuSceneManager = base.transform.parent.parent.parent.parent.GetComponent<MenuSceneManager>();
		this.SetLanguage();

		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sets the language.
	/// </summary>
	public void SetLanguage()
	{
		// Labels 177 and 109 to 111 fill the title and the three button captions. Open calls this
		// each time, so a language change shows when the panel reopens.
		base.transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(177);

		base.transform.FindChild("Button (easy)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(109);
		base.transform.FindChild("Button (normal)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(110);
		base.transform.FindChild("Button (hard)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(111);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
    {
		base.gameObject.SetActive(false);
    }

	/// <summary>
	/// Processes the easy dungeon button.
	/// </summary>
	/// <param name="go">Go.</param>
	private void ProcessEasyDungeonButton(GameObject go)
    {
		// Each play handler highlights and stores its difficulty before calling the menu scene
		// manager, so the stored type is already set when the manager takes over.
		AudioManager.GetSharedInstance().PlaySoundWithName("button");

		this.SetDungeonType(DungeonType.Easy);
		this._menuSceneManager.ProcessOpenDungeonButton(this.gameObject);
    }

	/// <summary>
	/// Processes the normal dungeon button.
	/// </summary>
	/// <param name="go">Go.</param>
	private void ProcessNormalDungeonButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

		this.SetDungeonType(DungeonType.Normal);
		this._menuSceneManager.ProcessOpenDungeonButton(this.gameObject);
	}

	/// <summary>
	/// Processes the hard dungeon button.
	/// </summary>
	/// <param name="go">Go.</param>
	private void ProcessHardDungeonButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

		this.SetDungeonType(DungeonType.Hard);
		this._menuSceneManager.ProcessOpenDungeonButton(this.gameObject);
	}

	/// <summary>
	/// Processes the buy normal dungeond button.
	/// </summary>
	/// <param name="go">Go.</param>
	private void ProcessBuyNormalDungeondButton(GameObject go)
    {
		// The balance is only checked here; BuyNormalDungeon spends the price when the popup calls
		// it. The price is formatted with "n0", so 300 appears as "300". If there is not enough
		// red soul, the EnoughRedSoul popup is given the manager's AddRedSoul instead.
		if (GameInformationStorage.GetSharedInstance().IsHaveRedSoul(this._dungeonPrice[0]))
        {
			this._menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuyDungeon, this.BuyNormalDungeon, this._dungeonPrice[0].ToString("n0"), ScriptManager.Instance.GetLabel(110), null, null, null);
        }
		else
        {
			this._menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, this._menuSceneManager.AddRedSoul, string.Empty, string.Empty, null, null, null);
        }
	}

	/// <summary>
	/// Buies the normal dungeon.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void BuyNormalDungeon(object obj)
	{
		// Spends the first price, then has the menu scene manager refresh its labels.
		GameInformationStorage.GetSharedInstance().UseRedSoul(this._dungeonPrice[0]);
		this._menuSceneManager.RefreshLabel();

		// Saving Normal to the define makes the next Awake bind the Normal-open handlers.
		this._openCount = (int)DungeonType.Normal;
		DefineManager.Instance().SetDefine(DefineType.DungeonOpen, this._openCount);

		// Removes the exact delegates Awake bound for the Easy-open state and binds what Awake
		// binds for Normal-open, so each button keeps a single click handler.
		UIEventListener.Get(this._normalButton.gameObject).onClick -= this.ProcessBuyNormalDungeondButton;
		UIEventListener.Get(this._hardButton.gameObject).onClick -= this.ProcessBuyNormalDungeondButton;
		UIEventListener.Get(this._normalButton.gameObject).onClick += this.ProcessNormalDungeonButton;
		UIEventListener.Get(this._hardButton.gameObject).onClick += this.ProcessBuyHardDungeonButton;

		// Highlights Normal, matching the selection stored below.
		this._easyButton.normalSprite = "Btn_Easy01";
		this._normalButton.normalSprite = "Btn_Normal03";
		this._hardButton.normalSprite = "Btn_Hard01";

		GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Normal);
	}

	/// <summary>
	/// Processes the buy hard dungeon button.
	/// </summary>
	/// <param name="go">Go.</param>
	private void ProcessBuyHardDungeonButton(GameObject go)
	{
		// Follows the same flow as the Normal purchase, using the second price of 500.
		if (GameInformationStorage.GetSharedInstance().IsHaveRedSoul(this._dungeonPrice[1]))
		{
			// The price goes in the first text slot and the label in the second, as for Normal.
			this._menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuyDungeon, this.BuyHardDungeon, this._dungeonPrice[1].ToString("n0"), ScriptManager.Instance.GetLabel(111), null, null, null);
		}
		else
		{
			this._menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, this._menuSceneManager.AddRedSoul, string.Empty, string.Empty, null, null, null);
		}
	}

	/// <summary>
	/// Buies the hard dungeon.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void BuyHardDungeon(object obj)
	{
		// Spends the second price, then refreshes the menu's labels.
		GameInformationStorage.GetSharedInstance().UseRedSoul(this._dungeonPrice[1]);
		this._menuSceneManager.RefreshLabel();

		this._openCount = (int)DungeonType.Hard;
		// Saving Hard makes the next Awake bind a play handler on all three buttons.
		DefineManager.Instance().SetDefine(DefineType.DungeonOpen, this._openCount);

		// In the Normal-open state only Hard still had a purchase handler, so Hard is the only
		// button swapped.
		UIEventListener.Get(this._hardButton.gameObject).onClick -= this.ProcessBuyHardDungeonButton;
		UIEventListener.Get(this._hardButton.gameObject).onClick += this.ProcessHardDungeonButton;

		// Highlights Hard, matching the selection stored below.
		this._easyButton.normalSprite = "Btn_Easy01";
		this._normalButton.normalSprite = "Btn_Normal01";
		this._hardButton.normalSprite = "Btn_Hard03";

		GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Hard);
	}

	/// <summary>
	/// Sets the type of the dungeon.
	/// </summary>
	/// <param name="type">Type.</param>
	private void SetDungeonType(DungeonType type)
    {
		// The chosen button gets its 03 sprite and the others get 01, set on both normalSprite and
		// the Background child. Every _openCount branch sets the same sprites, except that for
		// Normal the other two buttons are reset only when _openCount is Normal or Hard.
		if (type == DungeonType.Easy)
		{
			this._easyButton.normalSprite = "Btn_Easy03";
			this._easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy03";

			if (this._openCount == (int)DungeonType.Easy)
			{
				this._normalButton.normalSprite = "Btn_Normal01";
				this._hardButton.normalSprite = "Btn_Hard01";
				this._normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
				this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			}
			else if (this._openCount == (int)DungeonType.Normal)
			{
				this._normalButton.normalSprite = "Btn_Normal01";
				this._hardButton.normalSprite = "Btn_Hard01";
				this._normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
				this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			}
			else
            {
				this._normalButton.normalSprite = "Btn_Normal01";
				this._hardButton.normalSprite = "Btn_Hard01";
				this._normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
				this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			}
		}
		else if (type == DungeonType.Normal)
		{
			this._normalButton.normalSprite = "Btn_Normal03";
			this._normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal03";

			if (this._openCount == (int)DungeonType.Normal)
			{
				this._easyButton.normalSprite = "Btn_Easy01";
				this._hardButton.normalSprite = "Btn_Hard01";
				this._easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy01";
				this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			}
			else if (this._openCount == (int)DungeonType.Hard)
			{
				this._easyButton.normalSprite = "Btn_Easy01";
				this._hardButton.normalSprite = "Btn_Hard01";
				this._easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy01";
				this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard01";
			}
		}
		else if (type == DungeonType.Hard)
		{
			this._easyButton.normalSprite = "Btn_Easy01";
			this._normalButton.normalSprite = "Btn_Normal01";
			this._hardButton.normalSprite = "Btn_Hard03";
			this._easyButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Easy01";
			this._normalButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Normal01";
			this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Hard03";
		}

		// Resizes all three Background sprites to their new images.
		this._easyButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
		this._normalButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
		this._hardButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();

		// Every call stores the type, so the highlight and the stored selection stay in step.
		GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(type);
	}
	#endregion
}
