/*
 * Shop page for the current character's three skills, priced in black souls. _currentIndex selects
 * one skill page, and the back and next buttons move it between 0 and 2. SetSkillInformation reads
 * that skill's level from GameInformationStorage and shows a buy, enchant or maxed state. The buy
 * button opens a confirm popup, or a soul-shop popup if the player is short. On confirm,
 * SaveSkillShopping spends the souls, stores the raised level through DefineManager, reloads the
 * storage and redraws the page.
 */
using UnityEngine;

public class SkillPanelManager : MonoBehaviour
{
    private MenuSceneManager _menuSceneManager;
    private GameInformationStorage GIS;
    private UISprite    _itemSprite;
    private UILabel     _itemNameLabel;
    private UILabel     _itemLevelLabel;
    private UISprite    _itemMaxLevelSprite;
    private UISprite    _itemConsumableSprite;
    private UILabel     _itemScriptLabel_1;
    private UILabel     _itemScriptLabel_2;
    private UILabel     _itemScriptLabel_3;
    private UISprite    _itemPriceTypeSprite;
    private UILabel     _itemPriceLabel;
    private UIButton    _itemBuyButton;
    private UIButton    _itemEnchantButton;
    private UIButton    _itemEvolveButton;
    private UISprite    _itemLockSprite;
    private UILabel _pageLabel;
    private UIButton _backButton;
    private UIButton _nextButton;
    /// <summary>
    /// Index of the skill page being shown; it is kept within 0.._maxCount-1 only by hiding the
    /// back and next buttons at the ends.
    /// </summary>
    private int _currentIndex;
    private int _maxCount = 3;
    /// <summary>
    /// Per-skill numbers substituted into label 97 for each character, indexed by _currentIndex.
    /// For example, the second Andra skill shows 5.
    /// </summary>
    private int[] _amosSkillSpecialList = {2,2,2};
    private int[] _andraSkillSpecialList = {1,5,2};
    private void Awake()
    {
        GIS = GameInformationStorage.GetSharedInstance();
        _itemSprite = transform.FindChild("ItemInfo/Sprite (item)").GetComponent<UISprite>();
        _itemNameLabel = transform.FindChild("ItemInfo/Label (ItemName)").GetComponent<UILabel>();
        _itemLevelLabel = transform.FindChild("ItemInfo/Label (ItemLevel)").GetComponent<UILabel>();
        _itemMaxLevelSprite = transform.FindChild("ItemInfo/Sprite (Txt_Master)").GetComponent<UISprite>();
        _itemConsumableSprite = transform.FindChild("ItemInfo/Sprite (Txt_Spend)").GetComponent<UISprite>();
        _itemScriptLabel_1 = transform.FindChild("ItemInfo/Label (SpecialOptionTitle)").GetComponent<UILabel>();
        _itemScriptLabel_2 = transform.FindChild("ItemInfo/Label (AdditoryATK)").GetComponent<UILabel>();
        _itemScriptLabel_3 = transform.FindChild("ItemInfo/Label (SpecialOption)").GetComponent<UILabel>();
        _itemPriceTypeSprite = transform.FindChild("ItemInfo/Sprite (price_type)").GetComponent<UISprite>();
        _itemPriceLabel = transform.FindChild("ItemInfo/Label (price)").GetComponent<UILabel>();
        _itemBuyButton = transform.FindChild("Button (buy)").GetComponent<UIButton>();
        _itemLockSprite = transform.FindChild("Sprite (Ui_Lock)").GetComponent<UISprite>();
        
        _pageLabel = transform.FindChild("Label (ListPage)").GetComponent<UILabel>();
        _backButton = transform.FindChild("ButtonBackItem").GetComponent<UIButton>();
        _nextButton = transform.FindChild("ButtonNextItem").GetComponent<UIButton>();

        // Placeholder text only; SetSkillInformation overwrites it with "1 / 3" on the first open.
        // The back button starts hidden because index 0 is the first page.
        _pageLabel.text = "0 / 3";
        _backButton.gameObject.SetActive(false);
        
        UIEventListener.Get(_itemBuyButton.gameObject).onClick += ProcessBuyItemButton;
        UIEventListener.Get(_backButton.gameObject).onClick += ProcessBackButton;
        UIEventListener.Get(_nextButton.gameObject).onClick += ProcessNextButton;
    }

    private void Start()
    {
    }

    public void SetLanguage()
    {
        transform.FindChild("Label (Title)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(176);
        SetSkillInformation();
    }

    public void Open()
    {
        // The MenuSceneManager is looked up lazily, three transforms up, because the buy popups
        // and the soul refresh go through it.
        if (_menuSceneManager == null) {
            _menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();
        }
        // SetLanguage already calls SetSkillInformation, so the page is filled both before and
        // after the object is activated.
        SetLanguage();
        gameObject.SetActive(true);
        SetSkillInformation();
    }
    
    private void SetSkillInformation()
    {
        _pageLabel.text = string.Concat(_currentIndex+1," / ",_maxCount);
        int skillLevel =0; 
        // Amos uses names from labels 52 to 54 and "Ch01" sprites, while Andra uses labels 55 to
        // 57 and "Ch02" sprites. For example, index 1 for Amos gives sprite "Ch01_Skill02_UI" and
        // label 53.
        if(GIS.GetCurrentCharacterType()==CharacterType.AMOS){
            skillLevel = GIS.GetAmosSkillList()[_currentIndex];
            _itemSprite.spriteName = "Ch01_Skill0"+(_currentIndex+1)+"_UI";
            _itemNameLabel.text = ScriptManager.Instance.GetLabel(52+_currentIndex);
            _itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]"+GIS.GetAmosSkillList()[_currentIndex];
            // Replace("A", ...) swaps every capital A in the localized template for the number, so
            // the template text must use A only as the placeholder.
            _itemScriptLabel_1.text = "[e0cb86]"+ScriptManager.Instance.GetLabel(96).Replace("A",GIS.GetAmosSkillAtk(_currentIndex).ToString());
            _itemScriptLabel_2.text = string.Empty;
            _itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(97).Replace("A",_amosSkillSpecialList[_currentIndex].ToString());
        } else {
            skillLevel = GIS.GetAndraSkillList()[_currentIndex];
            _itemSprite.spriteName = "Ch02_Skill0"+(_currentIndex+1)+"_UI";
             _itemNameLabel.text = ScriptManager.Instance.GetLabel(55+_currentIndex);
            _itemLevelLabel.text = "[f5ad1f]LV [f0ebdc]"+GIS.GetAndraSkillList()[_currentIndex];
            _itemScriptLabel_1.text = "[e0cb86]"+ScriptManager.Instance.GetLabel(96).Replace("A",GIS.GetAndraSkillAtk(_currentIndex).ToString());
            _itemScriptLabel_2.text = string.Empty;
            _itemScriptLabel_3.text = ScriptManager.Instance.GetLabel(97).Replace("A",_andraSkillSpecialList[_currentIndex].ToString());
        }

        _itemSprite.MakePixelPerfect();
        _itemLevelLabel.gameObject.SetActive(true);
        _itemMaxLevelSprite.gameObject.SetActive(false);
        _itemConsumableSprite.gameObject.SetActive(false);
        
        _itemPriceTypeSprite.spriteName = "Icon_BlackSoul";
        _itemPriceTypeSprite.MakePixelPerfect();

        //	스킬 지급 전
        if(skillLevel ==0)
        {
            // Level 0 shows the lock and the buy label (93). Levels 1 to 9 show the enchant label
            // (94) with a price. Level 10 or more disables the button, shows "-" as the price and
            // swaps the level label for the master sprite.
            _itemBuyButton.isEnabled = true;
            _itemLockSprite.gameObject.SetActive(true);
            _itemBuyButton.normalSprite ="Btn_Buy02";
            _itemBuyButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(93);
            _itemPriceLabel.text ="[f0ebdc]"+GetPriceSkill(_currentIndex).ToString("n0");
        } else if(skillLevel <10) {  //	스킬 강화 가능
            _itemLockSprite.gameObject.SetActive(false);
            _itemBuyButton.isEnabled = true;
            _itemBuyButton.normalSprite ="Btn_Buy02";
            _itemBuyButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(94);
            _itemPriceLabel.text ="[f0ebdc]"+GetPriceSkill(_currentIndex).ToString("n0");
        } else { //	스킬 강화 불가능
            _itemLockSprite.gameObject.SetActive(false);
            _itemBuyButton.isEnabled = false;
            _itemBuyButton.normalSprite ="Btn_Buy02";
            _itemBuyButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(94);
            _itemPriceLabel.text ="[f0ebdc]-";
            _itemLevelLabel.gameObject.SetActive(false);
            _itemMaxLevelSprite.gameObject.SetActive(true);
        }
    }

    private void ProcessBuyItemButton(GameObject sender)
    {
        int skillLevel =0; 
        if(GIS.GetCurrentCharacterType()==CharacterType.AMOS){
            skillLevel = GIS.GetAmosSkillList()[_currentIndex];
        } else {
            skillLevel = GIS.GetAndraSkillList()[_currentIndex];
        }
        int label =0;
        // Label id of the skill name shown in the popup, which follows the same 52/55 base plus
        // index as SetSkillInformation.
        label = (GIS.GetCurrentCharacterType()==CharacterType.AMOS) ? 52:55;
        label += _currentIndex;

        //	스킬 지급 전
        if(skillLevel ==0)
        {
            //	소울이 있으면
            if(GIS.IsHaveBlackSoul(GetPriceSkill(_currentIndex))) {
                // The confirm popup receives SaveSkillShopping as its callback, together with the
                // formatted price and the skill name. At level 10 or more neither branch runs,
                // matching the disabled button.
                _menuSceneManager._popupManager.SetPopupType(
                    PopupManager.PopupType.BuySkillForBlackSoul,
                    SaveSkillShopping,
                    GetPriceSkill(_currentIndex).ToString("n0"),
                    ScriptManager.Instance.GetLabel(label)
                );
            } else {//	소울이 없으면
                _menuSceneManager._popupManager.SetPopupType(
                    PopupManager.PopupType.EnoughBlackSoul,
                    _menuSceneManager.AddBlackSoul,
                    string.Empty,
                    string.Empty
                );
            }
        } else if(skillLevel <10) { //	스킬 강화 가능
            if(GIS.IsHaveBlackSoul(GetPriceSkill(_currentIndex))) {
                _menuSceneManager._popupManager.SetPopupType(
                    PopupManager.PopupType.EnchantSkillForBlackSoul,
                    SaveSkillShopping,
                    GetPriceSkill(_currentIndex).ToString("n0"),
                    ScriptManager.Instance.GetLabel(label)
                );
            } else {//	소울이 없으면
                _menuSceneManager._popupManager.SetPopupType(
                    PopupManager.PopupType.EnoughBlackSoul,
                    _menuSceneManager.AddBlackSoul,
                    string.Empty,
                    string.Empty
                );
            }
        }
    }

    private void SaveSkillShopping(object obj)
    {
        // The price must be read before ReloadData, because GetPriceSkill depends on the current
        // level. For example, an Amos first skill at level 2 costs 5000, which is charged before
        // the level becomes 3.
        GIS.UseBlackSoul(GetPriceSkill(_currentIndex));
        string skillRecord =string.Empty;
        if(GIS.GetCurrentCharacterType()==CharacterType.AMOS)
        {
            // Builds a comma-separated record of all levels with the selected one raised by 1. For
            // example, levels {2,0,1} with index 1 give "2, 1, 1". A separator follows only
            // indices 0 and 1, so the format assumes three skills.
            for(int i=0;i<GIS.GetAmosSkillList().Count;i++)
            {
                if(i==_currentIndex)
                {
                    skillRecord += (GIS.GetAmosSkillList()[i]+1).ToString();
                }else{
                    skillRecord += GIS.GetAmosSkillList()[i].ToString();
                }
                if(i<2)
                {
                    skillRecord+=", ";
                }
            }
            DefineManager.Instance().SetDefine(DefineType.SkillAmos,skillRecord);
        } else {
            for(int i=0;i<GIS.GetAndraSkillList().Count;i++)
            {
                if(i==_currentIndex)
                {
                    skillRecord += (GIS.GetAndraSkillList()[i]+1).ToString();
                }else{
                    skillRecord += GIS.GetAndraSkillList()[i].ToString();
                }
                if(i<2)
                {
                    skillRecord+=", ";
                }
            }
            DefineManager.Instance().SetDefine(DefineType.SkillAndra,skillRecord);
        }
        // ReloadData lets the storage lists pick up the new define before RefreshLabel updates the
        // soul count and SetSkillInformation redraws the level, price and state.
        GIS.ReloadData();
        _menuSceneManager.RefreshLabel();
        SetSkillInformation();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SwitchCharacter()
    {
        SetSkillInformation();
    }
    
    private void ProcessBackButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        _currentIndex--;
        // Next is hidden only on the last page, so stepping back from it re-shows next. Reaching
        // index 0 only needs back hidden.
        if(_currentIndex==0)
        {
            _backButton.gameObject.SetActive(false);
        } else {
            _nextButton.gameObject.SetActive(true);
        }
        SetSkillInformation();
    }

    private void ProcessNextButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        _currentIndex++;
        // Landing on the last page hides next; any other forward step makes back visible again.
        if(_currentIndex==_maxCount-1)
        {
            _nextButton.gameObject.SetActive(false);
        } else {
            _backButton.gameObject.SetActive(true);
        }
        SetSkillInformation();
    }

    private int GetPriceSkill(int index)
    {   
        //1단계 500+((n+1)^2)*500
        //2단계 800+((n+1)^2)*800
        //3단계 1200+((n+1)^2)*1200
        if(GIS.GetCurrentCharacterType() == CharacterType.AMOS) {
            // Each price is base + (level+1)² × base, with the base growing with the skill index
            // and differing per character. For example, Amos skill 0 at level 0 costs 500 + 1×500
            // = 1000, and Andra skill 2 at level 3 costs 800 + 16×800 = 13600. Any index other
            // than 0 or 1 is priced as the third skill.
            if(index == 0) {
                return 500 + (int)(Mathf.Pow(GIS.GetAmosSkillList()[0]+1,2f) * 500);
            } else if(index == 1) {
                return 800 + (int)(Mathf.Pow(GIS.GetAmosSkillList()[1]+1,2f) * 800);
            } else {
                return 1200 + (int)(Mathf.Pow(GIS.GetAmosSkillList()[2]+1,2f) * 1200);
            }
        } else {
            if(index == 0) {
                return 300 + (int)(Mathf.Pow(GIS.GetAndraSkillList()[0]+1,2f) * 300);
            } else if(index == 1) {
                return 600 + (int)(Mathf.Pow(GIS.GetAndraSkillList()[1]+1,2f) * 600);
            } else {
                return 800 + (int)(Mathf.Pow(GIS.GetAndraSkillList()[2]+1,2f) * 800);
            }
        }

    }
}
