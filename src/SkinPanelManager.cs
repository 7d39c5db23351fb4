/*
 * Skin page for the current character, with one skin that is bought for 200 red souls and then
 * toggled between equipped and unequipped. The skin state is stored through DefineManager per
 * character as 0 (not owned), 1 (owned) or 2 (equipped). Open reads that value to choose which
 * lock, buy and equip widgets are visible. The buy and equip handlers write the new value and
 * update the same widgets directly.
 */
using UnityEngine;

public class SkinPanelManager : MonoBehaviour
{
	/// <summary>
	/// Found three transforms up, both in Start and lazily in Open, because it owns the popup
	/// manager and the soul label refresh.
	/// </summary>
	private MenuSceneManager			_menuSceneManager;
	
	private UISprite					_skinSprite;
	private UILabel						_skinNameLabel;	
	private UILabel						_skinTermsLabel;
	private UILabel						_skinPriceLabel;
	
	private GameObject					_unlockObject;
	private UILabel						_unlockLabel;
	
	private UIButton				    _skinEquipButton;
	private UISprite				    _skinEquipSprite;
	
	private UIButton				    _skinBuyButton;
	
	private UILabel						_titleLabel;
	private UILabel						_subTitleLabel;
	
	private void Awake()
	{
		_titleLabel		   = transform.FindChild("Label_Skin").GetComponent<UILabel>();
        _subTitleLabel     = transform.FindChild("Label").GetComponent<UILabel>();
		_skinSprite        = transform.FindChild("Sprite (SkinItem)").GetComponent<UISprite>();
		_skinNameLabel     = transform.FindChild("Label (SkinName)").GetComponent<UILabel>();

		_skinTermsLabel    = transform.FindChild("Label (SkinTerms)").GetComponent<UILabel>();
		_skinPriceLabel    = transform.FindChild("Label (SkinPrice)").GetComponent<UILabel>();
		
		_unlockObject      = transform.FindChild("UI_Lock").gameObject;
		_unlockLabel       = transform.FindChild("UI_Lock/Label (GetSkinInfo)").GetComponent<UILabel>();
		
		_skinBuyButton     = transform.FindChild("ButtonBuySkin").GetComponent<UIButton>();
		_skinEquipButton   = transform.FindChild("ButtonEquipSwitch").GetComponent<UIButton>();
		_skinEquipSprite   = transform.FindChild("Sprite (Ui_Equipped)").GetComponent<UISprite>();
		
		UIEventListener.Get(_skinBuyButton.gameObject).onClick += ProcessBuySkin;
		UIEventListener.Get(_skinEquipButton.gameObject).onClick += ProcessEquipSkin;
	}
	
	private void Start()
	{
		if(_menuSceneManager == null) {
			_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();
		}
	}

	public void Open()
	{
		if(_menuSceneManager == null) {
			_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();
		}

        // Reads the skin state of the currently selected character. The page therefore reflects
        // whichever character is active at the time Open is called.
        int skinIndex = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS ?                                           (int)DefineManager.Instance().GetDefine(DefineType.SkinAmos) :
			                                                                                                                                                                               (int)DefineManager.Instance().GetDefine(DefineType.SkinAndra);
		// State 0 shows the lock and the buy button. State 1 shows the equip button with
		// "Btn_Equip01". State 2 uses "Btn_Equip02" plus the equipped marker. Any other value
		// leaves the widgets as they were.
		switch(skinIndex)
		{
			case 0:
				_unlockObject.SetActive(true);
				_skinEquipButton.gameObject.SetActive(false);
				_skinEquipSprite.gameObject.SetActive(false);
				_skinBuyButton.gameObject.SetActive(true);		
			    break;

			case 1:
				_unlockObject.SetActive(false);
			    _skinEquipButton.normalSprite = "Btn_Equip01";
				_skinEquipButton.gameObject.SetActive(true);
				_skinEquipSprite.gameObject.SetActive(false);
				_skinBuyButton.gameObject.SetActive(false);	
			    break;

			case 2:
				_unlockObject.SetActive(false);
			    _skinEquipButton.normalSprite = "Btn_Equip02";
				_skinEquipButton.gameObject.SetActive(true);
				_skinEquipSprite.gameObject.SetActive(true);
				_skinBuyButton.gameObject.SetActive(false);				
			    break;
		}

		// Text is refreshed before activation, so the page never shows labels from the other
		// character.
		SetLanguage();
		gameObject.SetActive(true);				
	}

    public void SetLanguage()
    {
        _titleLabel.text = ScriptManager.Instance.GetLabel(11);
        // Label 132 is the Amos skin name and 133 is the Andra one, chosen again on each language
        // refresh.
        _skinNameLabel.text = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS ? ScriptManager.Instance.GetLabel(132) :
			                                                                                                                                     ScriptManager.Instance.GetLabel(133);
        _unlockLabel.text   = ScriptManager.Instance.GetLabel(186);

        _skinTermsLabel.text = ScriptManager.Instance.GetLabel(187);
        _subTitleLabel.text = ScriptManager.Instance.GetLabel(135);
        transform.FindChild("ButtonBuySkin/Label_Buy").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(138);
    }
    
    private void ProcessBuySkin(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button"); 
        string skinName = GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS ? ScriptManager.Instance.GetLabel(132) :
        	                                                                                                                                 ScriptManager.Instance.GetLabel(133);
        // A skin costs 200 red souls, spent only in the BuySkin callback; with fewer the popup
        // offers the red soul shop.
        if (GameInformationStorage.GetSharedInstance().IsHaveRedSoul(200)) {
            // The clicked button is passed to the popup as an extra argument, together with the
            // skin name and the price text.
            _menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.BuySkin,BuySkin,skinName, "200", sender);                                                                                                 
        } else {
            _menuSceneManager._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, _menuSceneManager.AddRedSoul);
        }
	}
    
    /// <summary>
    /// Spends the 200 red souls, marks the skin as owned but not equipped and switches the page to
    /// the equip state without reopening it.
    /// </summary>
    private void BuySkin(object sender)
    {
		// Souls are spent and the label refreshed before the state is stored as 1, owned but not
		// equipped.
		GameInformationStorage.GetSharedInstance().UseRedSoul(200);
		_menuSceneManager.RefreshLabel();
		if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS) {
			DefineManager.Instance().SetDefine(DefineType.SkinAmos,1);
	    } else {
			DefineManager.Instance().SetDefine(DefineType.SkinAndra,1);
		}
		
		// These widget changes are the same as case 1 in Open, so the page matches what reopening
		// would show.
		_unlockObject.SetActive(false);
		_skinEquipButton.gameObject.SetActive(true);
		_skinEquipButton.normalSprite = "Btn_Equip01";
		_skinEquipSprite.gameObject.SetActive(false);
		_skinBuyButton.gameObject.SetActive(false);
    }
	
	private void ProcessEquipSkin(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");		
		if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType()==CharacterType.AMOS)
		{
			// Toggles between 1 and 2. Any value other than 1 is treated as equipped and switched
			// back to 1, and the button sprite and marker are updated to match.
			if((int)DefineManager.Instance().GetDefine(DefineType.SkinAmos) == 1) {
				DefineManager.Instance().SetDefine(DefineType.SkinAmos,2);				
				_skinEquipButton.normalSprite = "Btn_Equip02";
				_skinEquipSprite.gameObject.SetActive(true);
			} else {
				DefineManager.Instance().SetDefine(DefineType.SkinAmos,1);				
				_skinEquipButton.normalSprite = "Btn_Equip01";
				_skinEquipSprite.gameObject.SetActive(false);
			}			
		} else {
			if((int)DefineManager.Instance().GetDefine(DefineType.SkinAndra) == 1) {
				DefineManager.Instance().SetDefine(DefineType.SkinAndra,2);				
				_skinEquipButton.normalSprite = "Btn_Equip02";
				_skinEquipSprite.gameObject.SetActive(true);
			} else {
				DefineManager.Instance().SetDefine(DefineType.SkinAndra,1);				
				_skinEquipButton.normalSprite = "Btn_Equip01";
				_skinEquipSprite.gameObject.SetActive(false);
			}				
		}
	}

	public void Close()
	{
        gameObject.SetActive(false);
	}

    private void Update()
    {
    }
}
