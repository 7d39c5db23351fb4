/*
 * Runs the options panel: background music and sound effect toggles, a choice among four
 * languages, a prologue button and a close button. Awake binds the buttons by child name and hooks
 * their listeners. Open finds the parent MenuSceneManager, relabels, activates the panel, and
 * syncs the toggle sprites and the language marker with AudioManager and Constants.SystemLanguage.
 * The language and close handlers use _menuSceneManager, so Open must run before them.
 */
using UnityEngine;

public class OptionPanelManager : MonoBehaviour 
{
    /// <summary>
    /// Found in Open from the direct parent. It is used to reload the menu's language and to
    /// re-enable its effect camera on close.
    /// </summary>
    private MenuSceneManager        _menuSceneManager;
    
    private UIButton                _prologueButton;
    private UIButton                _BGMButton;
    private UIButton                _SEButton;
    /// <summary>
    /// Marker sprite moved onto the selected flag button by copying that button's localPosition, so
    /// the marker and the four flag buttons must share a parent for the positions to line up.
    /// </summary>
    private UISprite                _selectedLanguage;
    private UIButton                _languageChn;
    private UIButton                _languageEng;
    private UIButton                _languageJpn;
    private UIButton                _languageKor;
    private UIButton                _closeButton;
    
    void Awake()
    {
        // Button
        _prologueButton                                     = transform.FindChild("Button (prologe)").GetComponent<UIButton>();
        _BGMButton                                          = transform.FindChild("Button (BGM)").GetComponent<UIButton>();
        _SEButton                                           = transform.FindChild("Button (SE)").GetComponent<UIButton>();
        
        // Flag
        _selectedLanguage                                   = transform.FindChild("Sprite (Flag Select)").GetComponent<UISprite>();
        _languageChn                                        = transform.FindChild("Button (chn)").GetComponent<UIButton>();
        _languageEng                                        = transform.FindChild("Button (eng)").GetComponent<UIButton>();
        _languageJpn                                        = transform.FindChild("Button (jpn)").GetComponent<UIButton>();
        _languageKor                                        = transform.FindChild("Button (kor)").GetComponent<UIButton>();
        
        _closeButton                                        = transform.FindChild("Button (close)").GetComponent<UIButton>();
        
        
        // Event Listener
        UIEventListener.Get(_prologueButton.gameObject).onClick         += ProcessPrologueButton;
        UIEventListener.Get(_BGMButton.gameObject).onClick              += ProcessBGMButton;
        UIEventListener.Get(_SEButton.gameObject).onClick               += ProcessSEButton;
        // All four flag buttons share one handler, which tells them apart by the clicked
        // GameObject's name.
        UIEventListener.Get(_languageChn.gameObject).onClick            += ProcessLanguageButton;
        UIEventListener.Get(_languageEng.gameObject).onClick            += ProcessLanguageButton;
        UIEventListener.Get(_languageJpn.gameObject).onClick            += ProcessLanguageButton;
        UIEventListener.Get(_languageKor.gameObject).onClick            += ProcessLanguageButton;
        UIEventListener.Get (_closeButton.gameObject).onClick           += ProcessCloseButton;
    }

	public void Open()
	{
        // Assigned only once, on the first opening. Handlers run only while the panel is open, so
        // it is set before any of them needs it.
        if (this._menuSceneManager == null)
        {
            this._menuSceneManager              = transform.parent.GetComponent<MenuSceneManager>();                        
        }

        SetLanguage();

        // The toggle sprites and marker are refreshed from current state on every opening, not
        // just the first.
        gameObject.SetActive(true);
        
	    // BGM Button
	    if (AudioManager.GetSharedInstance().IsBGMOn())
	    {
            // The idle sprite mirrors the stored BGM flag as "Btn_On" or "Btn_Off".
            _BGMButton.normalSprite             = "Btn_On";
	    }
	    else
	    {
            _BGMButton.normalSprite             = "Btn_Off";
	    }
	    
	    // SE Button
        if (AudioManager.GetSharedInstance().IsSEOn())
        {
            _SEButton.normalSprite              = "Btn_On";
        }
        else
        {
            _SEButton.normalSprite              = "Btn_Off";
        }
        
        // Language
        if (Constants.SystemLanguage == Constants.Language.Chinese)
        {
            // If SystemLanguage is none of the four, the marker stays where it was.
            _selectedLanguage.transform.localPosition = _languageChn.transform.localPosition;
        }
        else if (Constants.SystemLanguage == Constants.Language.English)
        {
            _selectedLanguage.transform.localPosition = _languageEng.transform.localPosition;
        }
        else if (Constants.SystemLanguage == Constants.Language.Japanese)
        {
            _selectedLanguage.transform.localPosition = _languageJpn.transform.localPosition;
        }
        else if (Constants.SystemLanguage == Constants.Language.Korean)
        {
            _selectedLanguage.transform.localPosition = _languageKor.transform.localPosition;
        }
	}
	
	/// <summary>
	/// Relabels the panel's fixed texts from ScriptManager's label table by fixed ids. It runs on
	/// each opening and after a language switch, so the texts follow the active language.
	/// </summary>
	private void SetLanguage()
	{
        transform.FindChild("Label (Option)").GetComponent<UILabel>().text      = ScriptManager.Instance.GetLabel(13);
        transform.FindChild("Label (Prologue)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(101);
        transform.FindChild("Label (BGM)").GetComponent<UILabel>().text         = ScriptManager.Instance.GetLabel(14);
        transform.FindChild("Label (SE)").GetComponent<UILabel>().text          = ScriptManager.Instance.GetLabel(15);
	    transform.FindChild("Label (Language)").GetComponent<UILabel>().text    = ScriptManager.Instance.GetLabel(103);
        transform.FindChild("Button (prologe)/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(102);
        
	}
    
    //
    //  Event
    //
    private void ProcessPrologueButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        
        // Loads the prologue scene directly; the panel is not closed first.
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_PROLOGUE);
    }
    
    /// <summary>
    /// Flips the stored BGM flag and acts on it at once: turning off stops all music, turning on
    /// starts the named track, and the button sprite follows the new state.
    /// </summary>
    private void ProcessBGMButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        
        // BGM On/Off
        if (AudioManager.GetSharedInstance().IsBGMOn())
        {
            AudioManager.GetSharedInstance().SetBGMOn(false);
            AudioManager.GetSharedInstance().StopAllBGM();
            _BGMButton.normalSprite         = "Btn_Off";
        }
        else
        {
            AudioManager.GetSharedInstance().SetBGMOn(true);
            AudioManager.GetSharedInstance().PlayBGM("FW_PreGame_Extended_Version");
            _BGMButton.normalSprite         = "Btn_On";
        }
        
    }
    
    /// <summary>
    /// Unlike the BGM toggle, only the flag and sprite change; nothing already playing is stopped
    /// here.
    /// </summary>
    private void ProcessSEButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        
        // SE On/Off
        if (AudioManager.GetSharedInstance().IsSEOn())
        {
            AudioManager.GetSharedInstance().SetSEOn(false);
            _SEButton.normalSprite          = "Btn_Off";
        }
        else
        {
            AudioManager.GetSharedInstance().SetSEOn(true);
            _SEButton.normalSprite          = "Btn_On";
        }
    }
    
    /// <summary>
    /// Matches the clicked button's name by substring (chn, eng, jpn, kor) and switches only when
    /// that language differs from the current one, so clicking the active flag just plays the
    /// sound. Each switch sets Constants.SystemLanguage, reloads ScriptManager's language data,
    /// relabels this panel and the menu, moves the marker and records the choice through
    /// DefineManager, in that order.
    /// </summary>
    private void ProcessLanguageButton(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
    
        if (sender.name.Contains("chn"))
        {
            if (Constants.SystemLanguage != Constants.Language.Chinese)
            {
                Constants.SystemLanguage = Constants.Language.Chinese;
                
                ScriptManager.Instance.LoadLanguageData();
                SetLanguage();
                _menuSceneManager.ReloadLangue();
                
                _selectedLanguage.transform.localPosition = _languageChn.transform.localPosition;

                // define 파일 설정
                DefineManager.Instance().SetDefine(DefineType.Language, "chn");

            }      
        }
        if (sender.name.Contains("eng"))
        {
            if (Constants.SystemLanguage != Constants.Language.English)
            {
                Constants.SystemLanguage = Constants.Language.English;
                
                ScriptManager.Instance.LoadLanguageData();
                SetLanguage();
                _menuSceneManager.ReloadLangue();

                _selectedLanguage.transform.localPosition = _languageEng.transform.localPosition;

                // define 파일 설정
                DefineManager.Instance().SetDefine(DefineType.Language, "eng");
            }      
        }
        else if (sender.name.Contains("jpn"))
        {
            if (Constants.SystemLanguage != Constants.Language.Japanese)
            {
                Constants.SystemLanguage = Constants.Language.Japanese;
                
                ScriptManager.Instance.LoadLanguageData();
                SetLanguage();
                _menuSceneManager.ReloadLangue();

                _selectedLanguage.transform.localPosition = _languageJpn.transform.localPosition;

                // define 파일 설정
                DefineManager.Instance().SetDefine(DefineType.Language, "jpn");
            }      
        }
        else if (sender.name.Contains("kor"))
        {
            if (Constants.SystemLanguage != Constants.Language.Korean)
            {
                Constants.SystemLanguage = Constants.Language.Korean;
                
                ScriptManager.Instance.LoadLanguageData();
                SetLanguage();
                _menuSceneManager.ReloadLangue();

                _selectedLanguage.transform.localPosition = _languageKor.transform.localPosition;

                // define 파일 설정
                DefineManager.Instance().SetDefine(DefineType.Language, "kor");
            }      
        }
    }
    
    /// <summary>
    /// Re-enables the menu's effect camera before hiding the panel.
    /// </summary>
    private void ProcessCloseButton (GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        _menuSceneManager._effectCamera.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
	
	
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
