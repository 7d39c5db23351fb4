/*
 * Runs the title screen. Awake finds its UI widgets by child path, and Start starts the menu
 * music. On a first run, when the prologue flag is not "clear", Start shows the language panel;
 * otherwise it starts the blinking "tap" prompt right away. The prompt blinks through two
 * coroutines that start each other by name, so stopping both by name ends the loop. Tapping the
 * prompt hides the button, lets Update fade the panel out, and after 2.5 seconds loads the loading
 * scene with the menu or the prologue set as the next scene.
 */
#region

using UnityEngine;

#endregion

public class TitleSceneManager : MonoBehaviour
{
    UnityEngine.GameObject _languagePanel;
    UISprite _selectedLanguage;
    UIButton _languageChn;
    UIButton _languageEng;
    UIButton _languageJpn;
    UIButton _languageKor;
    UIButton _closeButton;

    UISprite _titleSprite;
    UIButton _nextButton;
    UISprite _nextButtonSprite;
    UILabel _tapLabel;
    bool _isTitleFade = false;

    void Awake()
    {
        // These paths must match the scene hierarchy exactly; if FindChild returns null, the
        // chained call throws here in Awake.
        _languagePanel = transform.FindChild("LanguagePanel").gameObject;
        _selectedLanguage = transform.FindChild("LanguagePanel/Sprite (Flag Select)").GetComponent<UISprite>();
        _languageChn = transform.FindChild("LanguagePanel/Button (chn)").GetComponent<UIButton>();
        _languageEng = transform.FindChild("LanguagePanel/Button (eng)").GetComponent<UIButton>();
        _languageJpn = transform.FindChild("LanguagePanel/Button (jpn)").GetComponent<UIButton>();
        _languageKor = transform.FindChild("LanguagePanel/Button (kor)").GetComponent<UIButton>();
        _closeButton = transform.FindChild("LanguagePanel/Button (close)").GetComponent<UIButton>();
        // The panel stays hidden until Start decides whether the language choice is needed.
        _languagePanel.gameObject.SetActive(false);

        _titleSprite = transform.FindChild("Panel/Sprite (Ui_Title)").GetComponent<UISprite>();
        _nextButton = transform.FindChild("Panel/Button (next_scene)").GetComponent<UIButton>();
        _nextButtonSprite = transform.FindChild("Panel/Button (next_scene)/Background").GetComponent<UISprite>();
        _tapLabel = transform.FindChild("Panel/Button (next_scene)/Label_TouchPlease").GetComponent<UILabel>();
        _tapLabel.text = ScriptManager.Instance.GetLabel(0);

        UIEventListener.Get(_languageChn.gameObject).onClick += ProcessLanguageButton;
        UIEventListener.Get(_languageEng.gameObject).onClick += ProcessLanguageButton;
        UIEventListener.Get(_languageJpn.gameObject).onClick += ProcessLanguageButton;
        UIEventListener.Get(_languageKor.gameObject).onClick += ProcessLanguageButton;
        UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;
        UIEventListener.Get(_nextButton.gameObject).onClick += ProcessNextSceneLoadButton;
    }

    void Start()
    {
        Debug.Log("TitleSceneManager Start");

        // This name must be a key in AudioManager's file-name map, or PlayBGM throws.
        AudioManager.GetSharedInstance().PlayBGM("FW_PreGame_Extended_Version");

        SetLanguage();

        // A prologue value of "clear" skips the language choice and goes straight to the blinking
        // prompt.
        if (DefineManager.Instance().GetDefine(DefineType.Prologue) as string == "clear")
        {
            _languagePanel.gameObject.SetActive(false);

            StartCoroutine("StartTitleFadeIn");
        }
        else
        {

            // This moves the flag marker onto the saved language's button. Any other stored value
            // leaves the marker where the scene placed it.
            if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "chn")
            {
                _selectedLanguage.transform.localPosition = _languageChn.transform.localPosition;
            }
            else if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "eng")
            {
                _selectedLanguage.transform.localPosition = _languageEng.transform.localPosition;
            }
            else if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "jpn")
            {
                _selectedLanguage.transform.localPosition = _languageJpn.transform.localPosition;
            }
            else if (DefineManager.Instance().GetDefine(DefineType.Language) as string == "kor")
            {
                _selectedLanguage.transform.localPosition = _languageKor.transform.localPosition;
            }

            _languagePanel.gameObject.SetActive(true);
        }
    }

    void SetLanguage()
    {
        _tapLabel.text = ScriptManager.Instance.GetLabel(0);
    }

    /// <summary>
    /// The language is matched by substring in the sender's name, for example "Button (eng)"
    /// contains "eng". Picking the language that is already active only plays the click and
    /// refreshes the label. The language is switched and its data reloaded before SetLanguage reads
    /// the label.
    /// </summary>
    void ProcessLanguageButton(UnityEngine.GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        if (sender.name.Contains("chn"))
        {
            if (Constants.SystemLanguage != Constants.Language.Chinese)
            {
                Constants.SystemLanguage = Constants.Language.Chinese;

                ScriptManager.Instance.LoadLanguageData();

                _selectedLanguage.transform.localPosition = _languageChn.transform.localPosition;

                DefineManager.Instance().SetDefine(DefineType.Language, "chn");
            }
        }

        if (sender.name.Contains("eng"))
        {
            if (Constants.SystemLanguage != Constants.Language.English)
            {
                Constants.SystemLanguage = Constants.Language.English;

                ScriptManager.Instance.LoadLanguageData();

                _selectedLanguage.transform.localPosition = _languageEng.transform.localPosition;

                DefineManager.Instance().SetDefine(DefineType.Language, "eng");
            }
        }
        else if (sender.name.Contains("jpn"))
        {
            if (Constants.SystemLanguage != Constants.Language.Japanese)
            {
                Constants.SystemLanguage = Constants.Language.Japanese;

                ScriptManager.Instance.LoadLanguageData();

                _selectedLanguage.transform.localPosition = _languageJpn.transform.localPosition;

                DefineManager.Instance().SetDefine(DefineType.Language, "jpn");
            }
        }
        else if (sender.name.Contains("kor"))
        {
            if (Constants.SystemLanguage != Constants.Language.Korean)
            {
                Constants.SystemLanguage = Constants.Language.Korean;

                ScriptManager.Instance.LoadLanguageData();

                _selectedLanguage.transform.localPosition = _languageKor.transform.localPosition;

                DefineManager.Instance().SetDefine(DefineType.Language, "kor");
            }
        }

        SetLanguage();
    }

    void ProcessCloseButton(UnityEngine.GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        _languagePanel.SetActive(false);

        // Closing the panel is what starts the blink loop on a first run.
        StartCoroutine("StartTitleFadeIn");
    }

    /// <summary>
    /// One half-cycle: after 1 s, fade to full alpha over 1 s, then after 0.5 s start the fade-out.
    /// Its own 1 s wait lets this fade finish, so each half takes 1.5 s and a full blink takes 3 s.
    /// </summary>
    System.Collections.IEnumerator StartTitleFadeIn()
    {
        yield return new WaitForSeconds(1.0f);

        // TweenAlpha.Begin takes the target, the duration in seconds, and the alpha to end at.
        TweenAlpha.Begin(_nextButtonSprite.gameObject, 1.0f, 1.0f);
        TweenAlpha.Begin(_tapLabel.gameObject, 1.0f, 1.0f);

        yield return new WaitForSeconds(0.5f);

        StartCoroutine("StartTitleFadeOut");
    }

    System.Collections.IEnumerator StartTitleFadeOut()
    {
        yield return new WaitForSeconds(1.0f);

        TweenAlpha.Begin(_nextButtonSprite.gameObject, 1.0f, 0.0f);
        TweenAlpha.Begin(_tapLabel.gameObject, 1.0f, 0.0f);

        yield return new WaitForSeconds(0.5f);

        StartCoroutine("StartTitleFadeIn");
    }

    void ProcessNextSceneLoadButton(UnityEngine.GameObject go)
    {
        _nextButton.gameObject.SetActive(false);

        // Either coroutine may be the one running, so both are stopped. Stopping by name works
        // because both were started by name.
        StopCoroutine("StartTitleFadeIn");
        StopCoroutine("StartTitleFadeOut");

        // A zero duration sets the alpha to 1 at once, cancelling any fade that is in progress.
        TweenAlpha.Begin(_nextButtonSprite.gameObject, 0.0f, 1.0f);
        TweenAlpha.Begin(_tapLabel.gameObject, 0.0f, 1.0f);

        StartCoroutine("LoadNextScene");
    }

    System.Collections.IEnumerator LoadNextScene()
    {
        // This turns on the per-frame panel fade in Update. At 0.01 per frame it reaches zero
        // after 100 frames, about 1.7 s at 60 fps, within the 2.5 s wait.
        _isTitleFade = true;

        yield return new WaitForSeconds(2.5f);

        if (DefineManager.Instance().GetDefine(DefineType.Prologue) as string == "clear")
        {
            // The destination is stored on SceneManager before SCENE_LOAD itself is loaded.
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
        }
        else
        {
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_PROLOGUE;
        }

        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
    }

    void Update()
    {
        if (_isTitleFade)
        {
            // The amount is fixed per frame, so the fade runs faster at higher frame rates.
            transform.FindChild("Panel").GetComponent<UIPanel>().alpha -= 0.01f;
        }
    }
}
