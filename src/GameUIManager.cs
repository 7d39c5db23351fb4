/*
 * Runs the in-game HUD. Awake finds the scene widgets, creates the pause, continue, popup, shop,
 * title, combo and result panels under the camera anchor, and hooks the buttons to handlers. Start
 * then shows either a tutorial or the stage-title slide. Each frame, Update refreshes the skill
 * cooldown digits, the HP bar, the combo and continue timers, the held-attack special and the
 * progress slider, while a repeating SetNavigation call places arrows for monsters. Other systems
 * reach the static instance to report hits, monster HP, waves, boss scenes, clear and game over,
 * and these end in result panels and scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Works as a scene singleton: Awake stores the instance, so there is one HUD per play scene, and
/// the last object to run Awake is the one returned.
/// </summary>
public class GameUIManager : MonoBehaviour
{

    GameStageDataObject stageData;

    /// <summary>
    /// Values run from 0 upward, so LABEL_TYPE_TOTAL equals 8, the number of real label kinds
    /// before it.
    /// </summary>
    public enum LABEL_TYPE {
        LABEL_TYPE_HP_GAIN = 0,
        LABEL_TYPE_HP_LOSS,
        LABEL_TYPE_MP_GAIN,
        LABEL_TYPE_MP_LOSS,
        LABEL_TYPE_CRITICAL,
        LABEL_TYPE_EVASION,
        LABEL_TYPE_MISS,
        LABEL_TYPE_GOLD,
        LABEL_TYPE_TOTAL
    }

    /// <summary>
    /// Stays null until Awake runs; Awake overwrites it on every call.
    /// </summary>
    private static GameUIManager sharedInstance = null;
    /// <summary>
    /// Returns null to any caller that runs before this component's Awake, for example from another
    /// object's Awake that Unity happens to run first.
    /// </summary>
    public static GameUIManager GetSharedInstance()
    {
         return sharedInstance; 
    }

    void Awake()
    {
        // The instance is published before the rest of setup, so objects whose Start runs later
        // find it already in place.
        sharedInstance = this;
        // Depends on GameStageManager's shared instance already being set; if it is missing, this
        // line throws and the rest of Awake does not run.
        stageData = GameStageManager.GetSharedInstance().GetGameStageDataObject();

        GIS = GameInformationStorage.GetSharedInstance();

        // GameObject.Find only returns active objects, so BossCamera has to be active in the scene
        // at load. It is switched off here until RunBossCamera turns it on.
        bossCamera = GameObject.Find("BossCamera").gameObject;
        bossCamera.SetActive(false);

        // This replaces whatever was assigned to the public warningEffect field in the Inspector
        // with the Eff_Dead child of the object named Camera.
        warningEffect = GameObject.Find("Camera").transform.FindChild("Eff_Dead").gameObject;


        //Panels
        _mainPanel = transform.FindChild("Camera/Anchor/PanelMain").GetComponent<UIPanel>();
        // All later lookups for the HUD widgets are relative to these three anchors under
        // PanelMain.
        _centerAnchor = _mainPanel.transform.FindChild("CenterAnchor").GetComponent<UIAnchor>();
        _leftAnchor = _mainPanel.transform.FindChild("LeftAnchor").GetComponent<UIAnchor>();
        _rightAnchor = _mainPanel.transform.FindChild("RightAnchor").GetComponent<UIAnchor>();

        //PopupManager
        GameObject popupObject = (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelPopup"), Vector3.zero, Quaternion.identity);
        // Setting transform.parent keeps the world position, so the local position and scale are
        // reset right after reparenting to line the panel up with the anchor. Every instantiated
        // panel below follows the same order.
        popupObject.transform.parent = transform.FindChild("Camera/Anchor");
        popupObject.transform.localPosition = Vector3.zero;
        popupObject.transform.localScale = Vector3.one;
        // Starts hidden; it is shown only when another component opens it.
        popupObject.SetActive(false);
        _popupManager = popupObject.GetComponent<PopupManager>();

        // The shop panel follows the same pattern. IsProcessingInApp reads its active state, so it
        // must stay the object that opens and closes.
        GameObject inappObject = (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelInapp"), Vector3.zero, Quaternion.identity);
        inappObject.transform.parent = transform.FindChild("Camera/Anchor");
        inappObject.transform.localPosition = Vector3.zero;
        inappObject.transform.localScale = Vector3.one;
        inappObject.SetActive(false);
        _inAppManager = inappObject.GetComponent<GoodsShopPanelManager>();

        //Navigator, HP
        _navigatorSlider = _centerAnchor.transform.FindChild("Navigators").GetComponent<UISlider>();

        // The component fields hold the HUD's own bars. ShowMonsterHP uses _mosterHPBar for normal
        // monsters but the Inspector fields HPBarMidBoss and HPBarBoss for bosses.
        _bossHPBar = _centerAnchor.transform.FindChild("MonsterHPBoss").GetComponent<MonsterHP>();
        _midBossHPBar = _centerAnchor.transform.FindChild("MonsterHPMidBoss").GetComponent<MonsterHP>();
        _mosterHPBar = _centerAnchor.transform.FindChild("MonsterHP").GetComponent<MonsterHP>();

       // Start turns this on, or leaves it off when no tutorial is pending.
       _tutorialObject = transform.FindChild("Camera/Anchor/PanelTutorial").gameObject;

        //Stage Title
        _panelTitle = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/PanelStageTitle"), Vector3.zero, Quaternion.identity);
        // Parented under the camera anchor rather than PanelMain, so it stays visible when
        // RunBossCamera and StartClearCoroutine hide the main panel.
        _panelTitle.transform.parent = gameObject.transform.FindChild("Camera/Anchor");
        _panelTitle.transform.localPosition = Vector3.zero;
        _panelTitle.transform.localScale = Vector3.one;
        _panelTitle.SetActive(false);

        _titleTweenObject = _panelTitle.transform.FindChild("TitleObject").gameObject;
        _bossTweenObject = _panelTitle.transform.FindChild("BossObject").gameObject;
        _stageClearTweenObject = _panelTitle.transform.FindChild("StageClearObject").gameObject;
        // The title panel holds three slides. Only the stage title starts visible; the boss and
        // clear slides are switched on later by RunBossCamera and StartClearCoroutine.
        _bossTweenObject.SetActive(false);
        _stageClearTweenObject.SetActive(false);

        // The main title is the script label at the selected stage plus 127. The subtitle is the
        // dungeon index plus one followed by " F", so index 0 shows "1 F".
        _panelTitle.transform.FindChild("TitleObject/Label (Main_Title)").GetComponent<UILabel>().text
        = ScriptManager.Instance.GetLabel(GIS.GetSelectedDungeonStage() + 127);
        _panelTitle.transform.FindChild("TitleObject/Label (Sub_Title)").GetComponent<UILabel>().text
        = (GIS.GetSelectedDungeonIndex() + 1).ToString() + " F";


        //Create Objects
        _panelPause = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/PanelPause"), Vector3.zero, Quaternion.identity);
        // The pause and continue panels become siblings of PanelMain rather than its children, so
        // they stay visible when the main panel is hidden.
        _panelPause.transform.parent = _mainPanel.transform.parent;
        _panelPause.transform.localPosition = Vector3.zero;
        _panelPause.transform.localScale = Vector3.one;
        _panelPause.SetActive(false);
        _pauseManager = _panelPause.GetComponent<PausePanelManager>();

        _panelContinue = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/PanelContinue"), Vector3.zero, Quaternion.identity);
        _panelContinue.transform.parent = _mainPanel.transform.parent;
        _panelContinue.transform.localPosition = Vector3.zero;
        _panelContinue.transform.localScale = Vector3.one;
        _panelContinue.SetActive(false);
        _continueManager = _panelContinue.GetComponent<ContinuePanelManager>();

        // RunBossCamera clears this pad's pressed flag so movement stops while the boss scene
        // plays.
        _vpManager = _leftAnchor.transform.FindChild("Button Move").GetComponent<VirtualPadManager>();
        _switchCharacterButton = _leftAnchor.transform.FindChild("CharacterInfo/Button (characterSwitch)").GetComponent<UIButton>();
        _characterHpSprite1 = _leftAnchor.transform.FindChild("CharacterInfo/SpriteHP1").GetComponent<UISprite>();
        _characterHpSprite2 = _leftAnchor.transform.FindChild("CharacterInfo/SpriteHP2").GetComponent<UISprite>();
        _characterHpBakcgroundSprite1 = _leftAnchor.transform.FindChild("CharacterInfo/SpriteBG1").GetComponent<UISprite>();
        _characterHpBakcgroundSprite2 = _leftAnchor.transform.FindChild("CharacterInfo/SpriteBG2").GetComponent<UISprite>();
        _currentCharacterSpirte = _leftAnchor.transform.FindChild("CharacterInfo/SpriteFace1").GetComponent<UISprite>();
        // The full HP bar width is measured once, from the sprite's width at load. Both HP bars
        // scale against it: with a width of 200, HP 30 of 60 gives 100.
        _characterHpLength = _characterHpSprite1.width;

        _blackSoulObject = _leftAnchor.transform.FindChild("BlackSoulObject").gameObject;
        _blackSoulLabel = _leftAnchor.transform.FindChild("BlackSoulObject/LabelSoul").GetComponent<UILabel>();
        _monsterCountLabel = _leftAnchor.transform.FindChild("MonsterCount_Label").GetComponent<UILabel>();

        // Both stay hidden until ShowBlackSoul or the end of EndTitleTween shows them.
        _blackSoulObject.gameObject.SetActive(false);
        _monsterCountLabel.gameObject.SetActive(false);

        _goObject = _rightAnchor.transform.FindChild("GoSprites").gameObject;
        _waveModeObject = _rightAnchor.transform.FindChild("WaveObject").gameObject;
        _timeAttackModeObject = _rightAnchor.transform.FindChild("TimeAttackObject").gameObject;

        // Only the panel for the current mode is shown. Update uses the time-attack panel's
        // activeSelf to decide whether to refresh the clock.
        _waveModeObject.SetActive(GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME);
        _timeAttackModeObject.SetActive(GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK);

        // ComboManager drives this combo text; ShowHitCombo and CancelCombo talk to it through
        // _comboManager.
        _comboObject = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/ComboText"), Vector3.zero, Quaternion.identity);
        _comboObject.transform.parent = _rightAnchor.transform;
        _comboObject.transform.localPosition = Vector3.zero;
        _comboObject.transform.localScale = Vector3.one;
        _comboObject.gameObject.SetActive(false);
        _comboManager = _comboObject.GetComponent<ComboManager>();

        _pauseButton = _rightAnchor.transform.FindChild("ButtonPause").GetComponent<UIButton>();
        _attackButton = _rightAnchor.transform.FindChild("Button Attack").GetComponent<UIButton>();
        _skillOneButton = _rightAnchor.transform.FindChild("skill1").GetComponent<UIButton>();
        _skillTwoButton = _rightAnchor.transform.FindChild("skill2").GetComponent<UIButton>();
        _skillThreeButton = _rightAnchor.transform.FindChild("skill3").GetComponent<UIButton>();
        _potionButton = _rightAnchor.transform.FindChild("item").GetComponent<UIButton>();
        _potionCountLabel = _rightAnchor.transform.FindChild("item/Label").GetComponent<UILabel>();

        // The potion count comes from the first entry of the misc list. ProcessPotionButton
        // rewrites this label after each drink.
        _potionCountLabel.text = GIS.GetMiscList()[0].ToString();

        // List positions 0, 1 and 2 are the skill indexes used everywhere: in the two cooldown
        // lists, in dictionarySkillBtnEnabledInfo and in SetSkillButtonTimer.
        _skillButtonList = new List<UIButton>();
        _skillButtonList.Add(_skillOneButton);
        _skillButtonList.Add(_skillTwoButton);
        _skillButtonList.Add(_skillThreeButton);

        _skillCoolDownList1 = new List<UISprite>();
        _skillCoolDownList2 = new List<UISprite>();

        // Each skill button needs two digit sprites as children: _0 shows the ones digit and _1
        // the tens digit, as SetSkillButtonTimer uses them.
        for (int i = 0; i < 3; i++)
        {
            _skillCoolDownList1.Add(_skillButtonList[i].transform.FindChild("SpriteSkillCountdown_0").GetComponent<UISprite>());
            _skillCoolDownList2.Add(_skillButtonList[i].transform.FindChild("SpriteSkillCountdown_1").GetComponent<UISprite>());
        }

        // The result panel is opened through ResultPanelManager at the end of StartClearCoroutine.
        _resultPanel = (GameObject)Instantiate(Resources.Load("Prefebs/3.Play/PanelStageResult"), Vector3.zero, Quaternion.identity);
        _resultPanel.transform.parent = transform.FindChild("Camera/Anchor");
        _resultPanel.transform.localPosition = Vector3.zero;
        _resultPanel.transform.localScale = Vector3.one;
        _resultPanel.gameObject.SetActive(false);
        _resultManager = _resultPanel.GetComponent<ResultPanelManager>();

        //Button Events
        UIEventListener.Get(_switchCharacterButton.gameObject).onClick += ProcessSwitchCharacterButton;
        UIEventListener.Get(_pauseButton.gameObject).onClick += ProcessPauseButton;
        // The attack button listens to onPress rather than onClick, so ProcessAttackButton gets
        // both the press and the release and can time the hold.
        UIEventListener.Get(_attackButton.gameObject).onPress += ProcessAttackButton;
        UIEventListener.Get(_skillOneButton.gameObject).onClick += ProcessSkillOneButton;
        UIEventListener.Get(_skillTwoButton.gameObject).onClick += ProcessSkillTwoButton;
        UIEventListener.Get(_skillThreeButton.gameObject).onClick += ProcessSkillThreeButton;
        UIEventListener.Get(_potionButton.gameObject).onClick += ProcessPotionButton;
        // The mode-result and event-result next buttons share one handler. Both are Inspector
        // fields and must be assigned before Awake, or this line throws.
        UIEventListener.Get(buttonModeNext.gameObject).onClick += ButtonModeNextPressed;
        UIEventListener.Get(buttonEventNext.gameObject).onClick += ButtonModeNextPressed;

        difficulty = GIS.GetStageDifficulty();


        // SetNavigation runs every 0.2 s after a 0.5 s delay, apart from Update, for as long as
        // this component exists.
        InvokeRepeating("SetNavigation",0.5f,0.2f);
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("GameUIManager Start");
        // InitSkill has to run after Awake has built _skillButtonList and before Update first
        // reads dictionarySkillBtnEnabledInfo.
        InitSkill();

        // If the PlayTutorial define is 2 or less, the tutorial panel is shown outright. Above 2,
        // per-skill tutorials are checked first.
        if ((int)DefineManager.Instance().GetDefine(DefineType.PlayTutorial) > 2)
        {
            bool isActiveTutorial = false;
            ////////////////////////////////// 아모스가 사용 가능한 스킬일 때 ////////////////////////////////// 
            for (int i = 0; i < 3; i++)
            {
                // PlayerPrefs.GetString returns an empty string for a missing key. The first
                // learned Amos skill without a stored key shows the tutorial and returns, which
                // leaves the title slide to EndTutorial.
                if ((GameInformationStorage.GetSharedInstance().GetAmosSkillList()[i]) > 0 &&
                    PlayerPrefs.GetString("tutorialSkill_" + i) == string.Empty)
                {
                    isActiveTutorial = true;
                    _tutorialObject.SetActive(true);
                    return;
                }
            }
            ////////////////////////////////// 안드라가 사용 가능한 스킬일 때 ////////////////////////////////// 
            for (int i = 0; i < 3; i++)
            {
                // Andra's skills use the keys tutorialSkill_3 to tutorialSkill_5; skill index 1,
                // for example, checks "tutorialSkill_4".
                if ((GameInformationStorage.GetSharedInstance().GetAndraSkillList()[i]) > 0 &&
                    PlayerPrefs.GetString("tutorialSkill_" + (i + 3)) == string.Empty)
                {
                    isActiveTutorial = true;
                    _tutorialObject.SetActive(true);
                    return;
                }
            }

            ////////////////////////////////// 겹치는 튜토리얼이 없을 경우 스테이지 타이틀 슬라이드 진행 ////////////////////////////////// 
            StartCoroutine("EndTitleTween");
        }
        else
        {
            _tutorialObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starts the same title slide that Start skips when a tutorial is shown.
    /// </summary>
    public void EndTutorial()
    {
        StartCoroutine("EndTitleTween");
    }

    /// <summary>
    /// Timeline on scaled time: show the panel, wait 0.5 s, ease the title to the centre, hold
    /// until 1.7 s, ease it out to x -1300, fade the background over 0.3 s, then hide the panel.
    /// Pausing with timeScale 0 freezes this sequence.
    /// </summary>
    IEnumerator EndTitleTween()
    {
        _panelTitle.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        TweenManager.GetSharedInstance().PositionEase(_titleTweenObject, TweenManager.EaseType.EaseInBack, Vector3.zero, 0.5f, true, null);
        yield return new WaitForSeconds(1.2f);
        TweenManager.GetSharedInstance().PositionEase(_titleTweenObject, TweenManager.EaseType.EaseInBack, new Vector3(-1300f, 0f, 0f), 0.5f, true, null);
        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(_panelTitle.transform.FindChild("Background").gameObject, 0.3f, 0f);
        yield return new WaitForSeconds(0.3f);
        _panelTitle.SetActive(false);

        _monsterCountLabel.gameObject.SetActive(true);
        // Shows the kill counter as "0 / N", where N is the number of entries in the stage's
        // monster dictionary. MonsterCounter later rewrites it as "x/N".
        _monsterCountLabel.text = "0 / " + GameStageManager.GetSharedInstance().GetGameStageDataObject().dictionaryMonsterObjects.Count.ToString();


    }

    /// <summary>
    /// Rebuilds the enabled-state dictionary from scratch for the current character. Each button is
    /// given its character's sprite names, for example Amos skill 0 gets "Btn_Ch01_Skill01_01" and
    /// "_02", and is then disabled if that skill's level in the list is 0. It has to run again
    /// after every character switch.
    /// </summary>
    public void InitSkill()
    {
        dictionarySkillBtnEnabledInfo.Clear();
        for (int i = 0; i < 3; i++)
        {
            if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
            {
                _skillButtonList[i].isEnabled = true;
                _skillButtonList[i].normalSprite = "Btn_Ch01_Skill0" + (i + 1) + "_01";
                _skillButtonList[i].disabledSprite = "Btn_Ch01_Skill0" + (i + 1) + "_02";
                if (GIS.GetAmosSkillList()[i] == 0)
                {
                    SetSkillButtonEnabled(i, false);
                }
                else
                {
                    SetSkillButtonEnabled(i, true);
                }
            }
            else
            {
                _skillButtonList[i].isEnabled = true;
                _skillButtonList[i].normalSprite = "Btn_Ch02_Skill0" + (i + 1) + "_01";
                _skillButtonList[i].disabledSprite = "Btn_Ch02_Skill0" + (i + 1) + "_02";
                if (GIS.GetAndraSkillList()[i] == 0)
                {
                    SetSkillButtonEnabled(i, false);
                }
                else
                {
                    SetSkillButtonEnabled(i, true);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the button and the dictionary in step. The dictionary is the record that lasts,
    /// because Update resets isEnabled every frame from it through SetSkillButtonTimer.
    /// </summary>
    private void SetSkillButtonEnabled(int index, bool isEnabled)
    {
        _skillButtonList[index].isEnabled = isEnabled;
        if (dictionarySkillBtnEnabledInfo.ContainsKey(index))
        {
            dictionarySkillBtnEnabledInfo[index] = isEnabled;
        }
        else
        {
            dictionarySkillBtnEnabledInfo.Add(index, isEnabled);
        }
    }

    /// <summary>
    /// Switches the face, HP bars and potion button to their event sprites. MakePixelPerfect then
    /// resizes each widget to its new sprite's native size.
    /// </summary>
    void InitEventUI()
    {
        _currentCharacterSpirte.spriteName = "Ui_Character01";
        _characterHpSprite1.spriteName = "Ui_Hp_Event";
        _characterHpSprite2.spriteName = "Ui_Hp_Event";
        _characterHpBakcgroundSprite1.spriteName = "Ui_HpBar_Event";
        _characterHpBakcgroundSprite2.spriteName = "Ui_HpBar_Event";
        _potionButton.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_HpPotion_Event";

        _currentCharacterSpirte.MakePixelPerfect();
        _characterHpSprite1.MakePixelPerfect();
        _characterHpSprite2.MakePixelPerfect();
        _characterHpBakcgroundSprite1.MakePixelPerfect();
        _characterHpBakcgroundSprite2.MakePixelPerfect();
        _potionButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
    }
    /// <summary>
    /// Adds "_Event" to every state sprite. An empty disabled sprite is left empty so it stays
    /// unset, and calling this twice on one button adds the suffix twice.
    /// </summary>
    void ChangeButtonSprite(UIImageButton btn)
    {
        btn.normalSprite = btn.normalSprite + "_Event";
        btn.hoverSprite = btn.hoverSprite + "_Event";
        btn.pressedSprite = btn.pressedSprite + "_Event";
        if (btn.disabledSprite != string.Empty)
        {
            btn.disabledSprite = btn.disabledSprite + "_Event";
        }
    }

    /// <summary>
    /// A swap is refused while the cooldown runs, while the player plays "run", or while the player
    /// is not available. Otherwise it flips the stored character type and face first, then swaps
    /// the player objects.
    /// </summary>
    void ProcessSwitchCharacterButton(GameObject sender)
    {
        if(!bSwapReady )
        {
            return;
        }

        if("run" == CharacterManager.GetSharedInstance().GetPlayerObject().GetCurrentPlayerAnimationName())
        {
            return;
        }

        PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
        if(!player.IsAvailable())
        {
            return;
        }
        
        if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
        {
            _currentCharacterSpirte.spriteName = "Ui_Character02";
            GameInformationStorage.GetSharedInstance().SetCurrentCharacterType(CharacterType.ANDRA);
        }
        else
        {
            _currentCharacterSpirte.spriteName = "Ui_Character01";
            GameInformationStorage.GetSharedInstance().SetCurrentCharacterType(CharacterType.AMOS);
        }

        // The flag stays false until GetReadyToSwap has waited kSwapCooltime.
        bSwapReady = false;
        // The HP is read before SwapPlayers so the values belong to the outgoing character.
        int HP = player.GetHP();
        int HPMax = player.GetHPMax();

        
        CharacterManager.GetSharedInstance().SwapPlayers();
        UpdateStatFaces();

        // Fetched again because SwapPlayers changes which object GetPlayerObject returns.
        player = CharacterManager.GetSharedInstance().GetPlayerObject();

        // The second bar shows the outgoing character's HP ratio; the first bar is refreshed from
        // the new player in Update. Example: 30 of 120 with a length of 200 gives a width of 50.
        float hp = ((float)HP / (float)HPMax) * _characterHpLength;
        _characterHpSprite2.width = (int)hp;
        Debug.Log("hp : " + hp + " oldHP : " + HP + " oldHPMax : " + HPMax);
        PlayCharacterChangeEffect();
        PlayWarningEffect();
        // Reloads the skill buttons for the character that just came in.
        InitSkill();
        StartCoroutine("GetReadyToSwap");

        if (player.GetCharacterName() == "Friend")
        {
            bIsOnLabelFriendName = true;
        }
        
    }

    /// <summary>
    /// Acts only on the press-down edge. Otherwise it runs the same guards and swap as
    /// ProcessSwitchCharacterButton, without changing the stored character type, the face sprite or
    /// the skill buttons.
    /// </summary>
    void ButtonCharacterSwapPressed(GameObject sender, bool isPressed)
    {
        Debug.Log("ButtonCharacterSwapPressed");
        if (!isPressed)
        {
            return;
        }

        if (!bSwapReady)
        {
            return;
        }

        if ("run" == CharacterManager.GetSharedInstance().GetPlayerObject().GetCurrentPlayerAnimationName())
        {
            return;
        }

        PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
        if (!player.IsAvailable())
        {
            return;
        }

        bSwapReady = false;
        int HP = player.GetHP();
        int HPMax = player.GetHPMax();


        CharacterManager.GetSharedInstance().SwapPlayers();
        UpdateStatFaces();

        player = CharacterManager.GetSharedInstance().GetPlayerObject();

        float hp = ((float)HP / (float)HPMax) * _characterHpLength;
        
        _characterHpSprite2.gameObject.transform.localScale = new Vector3(hp, _characterHpSprite2.gameObject.transform.localScale.y, _characterHpSprite2.gameObject.transform.localScale.z);
        PlayCharacterChangeEffect();
        PlayWarningEffect();
        StartCoroutine("GetReadyToSwap");

        if(player.GetCharacterName() == "Friend")
        {
            bIsOnLabelFriendName = true;
        }

    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the swap cooldown does not advance while the game is
    /// paused.
    /// </summary>
    IEnumerator GetReadyToSwap()
    {
        yield return new WaitForSeconds(kSwapCooltime);
        bSwapReady = true;
    }

    /// <summary>
    /// Every swap creates a new effect under the left anchor at (155, 5). Destroy with a 1.5 s
    /// delay removes it, so the effects do not pile up.
    /// </summary>
    void PlayCharacterChangeEffect()
    {
        GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/UiEffect/UI_CharacterChangeEffect"));
        effect.transform.parent = _leftAnchor.transform;
        effect.transform.localPosition = new Vector3(155f, 5f, 0f);
        effect.transform.localScale = Vector3.one;
        GameObject.Destroy(effect, 1.5f);
    }

    public void UpdateStatFaces()
    {


    }

    /// <summary>
    /// Resets both HP sprites to their sprite's native size through MakePixelPerfect rather than
    /// from HP values. The next Update sets the first bar again from the player's HP.
    /// </summary>
    public void SetBothHPBarFullCharge()
    {
        _characterHpSprite1.MakePixelPerfect();
        _characterHpSprite2.MakePixelPerfect();
    }

    /// <summary>
    /// Switching on plays the GO sound and starts the blink loop. Switching off stops it by name,
    /// which works because every step of the loop is started by the same name string.
    /// </summary>
    public void SetNaviActive(bool isActive)
    {
        if (isActive)
        {
            AudioManager.GetSharedInstance().PlaySoundWithName("GO_Effect");
            _navigatorSlider.gameObject.SetActive(true);
            _goObject.SetActive(true);
            StartCoroutine("SwitchGoSpritesAction");
        }
        else
        {
            _navigatorSlider.gameObject.SetActive(false);
            _goObject.SetActive(false);
            StopCoroutine("SwitchGoSpritesAction");
        }
    }

    /// <summary>
    /// A wave of the wave game comes: its number on the wave counter, and from the second on the
    /// banners of the cleared and the coming wave.
    /// </summary>
    public void RunWaveInfoAction(int waveNumber)
    {
        // The wave number is written for every wave, but the banners run only from wave 2 on.
        _waveModeObject.transform.FindChild("Label (Wave)").GetComponent<UILabel>().text = waveNumber.ToString();
        if (1 < waveNumber)
        {
            StartCoroutine(RunWaveAction());
        }
    }

    /// <summary>
    /// Each banner eases from its waiting place to (0,150), holds for 2 s, eases to x -1300, and 1
    /// s later jumps back to x 1300 so the next call slides in from the right again. A full run
    /// lasts about 6 s. It is started without a name, so overlapping calls run side by side.
    /// </summary>
    IEnumerator RunWaveAction()
    {
        float halfDuration = 0.5f;
        float waitTime = 2f;
        TweenManager.GetSharedInstance().PositionEase(waveClear, TweenManager.EaseType.Linear, new Vector3(0, 150, 0), halfDuration, true, null);
        yield return new WaitForSeconds(halfDuration + waitTime);
        TweenManager.GetSharedInstance().PositionEase(waveClear, TweenManager.EaseType.Linear, new Vector3(-1300, 150, 0), halfDuration, true, null);
        yield return new WaitForSeconds(halfDuration + 0.5f);
        waveClear.transform.localPosition = new Vector3(1300, 150, 0);

        TweenManager.GetSharedInstance().PositionEase(waveStart, TweenManager.EaseType.Linear, new Vector3(0, 150, 0), halfDuration, true, null);
        yield return new WaitForSeconds(halfDuration + waitTime);
        TweenManager.GetSharedInstance().PositionEase(waveStart, TweenManager.EaseType.Linear, new Vector3(-1300, 150, 0), halfDuration, true, null);
        yield return new WaitForSeconds(halfDuration + 0.5f);
        waveStart.transform.localPosition = new Vector3(1300, 150, 0);
    }

    /// <summary>
    /// Blinks the GO text and arrow: visible for 0.7 s, hidden for 0.7 s. Each pass then starts a
    /// new copy of itself by name, which is why a StopCoroutine with that name ends the loop.
    /// </summary>
    IEnumerator SwitchGoSpritesAction()
    {
        
        yield return new WaitForSeconds(0.7f);
        _goObject.transform.FindChild("Sprite (Txt_Go)").GetComponent<UISprite>().alpha = 0f;
        _goObject.transform.FindChild("Sprite (Ui_Arrow)").GetComponent<UISprite>().alpha = 0f;
        yield return new WaitForSeconds(0.7f);
        AudioManager.GetSharedInstance().PlaySoundWithName("GO_Effect");
        _goObject.transform.FindChild("Sprite (Txt_Go)").GetComponent<UISprite>().alpha = 1f;
        _goObject.transform.FindChild("Sprite (Ui_Arrow)").GetComponent<UISprite>().alpha = 1f;
        StartCoroutine("SwitchGoSpritesAction");
    }

    /// <summary>
    /// Normal and elite monsters share one bar. Mid boss and boss each have their own, and the
    /// other two bars are hidden. A type outside these four changes nothing.
    /// </summary>
    public void ShowMonsterHP(float percentage, int type, string name)
    {
        switch (type)
        {
            case (int)Constants.MONSTERTYPE.MONSTER_TYPE_NORMAL:
            case (int)Constants.MONSTERTYPE.MONSTER_TYPE_ELITE:
                HPBarMidBoss.gameObject.SetActive(false);
                HPBarBoss.gameObject.SetActive(false);
                _mosterHPBar.SetHPPercent(percentage, name);
                break;
            case (int)Constants.MONSTERTYPE.MONSTER_TYPE_MID_BOSS:
                _mosterHPBar.gameObject.SetActive(false);
                HPBarBoss.gameObject.SetActive(false);
                HPBarMidBoss.SetHPPercent(percentage, name);
                break;
            case (int)Constants.MONSTERTYPE.MONSTER_TYPE_BOSS:
                _mosterHPBar.gameObject.SetActive(false);
                HPBarMidBoss.gameObject.SetActive(false);
                HPBarBoss.SetHPPercent(percentage, name);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Ignores the release and does nothing while the continue panel is showing.
    /// </summary>
    void ButtonPausePressed(GameObject sender, bool isPressed)
    {
        Debug.Log("ButtonPausePressed");
        if (!isPressed)
        {
            return;
        }

        if (_panelContinue.gameObject.activeSelf)
        {
            return;
        }

        if (null != AudioManager.GetSharedInstance())
        {
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
            // Boss camera audio is paused only when sound effects are on and a clip is set.
            if (AudioManager.GetSharedInstance().IsSEOn() && null != bossCamera.GetComponent<AudioSource>().clip)
            {
                bossCamera.GetComponent<AudioSource>().Pause();
            }
        }
            

        if (null != CharacterManager.GetSharedInstance())
        {
            // The time scale is recorded only when it is not zero, so pausing while already at 0
            // does not replace the stored value with 0.
            if (0.0f != Time.timeScale)
            {
                GameStageManager.GetSharedInstance().SetLastTimeScale(Time.timeScale);
            }
            GameStageManager.GetSharedInstance().SetPauseState(true);
            GameStageManager.GetSharedInstance().PauseGame(true);
            _pauseManager.Open();
        }
    }

    /// <summary>
    /// Setting the timer and countdown to -1 stops Update's continue countdown, which runs only
    /// while the timer is positive.
    /// </summary>
    void ButtonContinuePressed(GameObject sender, bool isPressed)
    {
        if (!isPressed)
        {
            return;
        }

        fContinueTimer = -1.0f;
        nContinueCountdown = -1;


        // Spends one potion from slot 1 by writing all ten slots back, with only slot 1 lowered.
        // For example, slots [3,2,…] become [3,1,…]. With no potion, the panel simply closes.
        if (GIS.GetPotion(1) > 0)
        {
            GIS.SetPotions(GIS.GetPotion(0),
                GIS.GetPotion(1) - 1,
                GIS.GetPotion(2),
                GIS.GetPotion(3),
                GIS.GetPotion(4),
                GIS.GetPotion(5),
                GIS.GetPotion(6),
                GIS.GetPotion(7),
                GIS.GetPotion(8),
                GIS.GetPotion(9));
            _panelContinue.gameObject.SetActive(false);
            GameStageManager.GetSharedInstance().ContinueGame();

            if (null != AudioManager.GetSharedInstance())
            {
                AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_REVIVE);
            }
        }
        else
        {
            _panelContinue.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resumes the same way as a paid continue but spends nothing. Update calls it when Space is
    /// pressed while the continue panel is showing.
    /// </summary>
    void Revive()
    {
        fContinueTimer = -1.0f;
        nContinueCountdown = -1;
        _panelContinue.gameObject.SetActive(false);
        GameStageManager.GetSharedInstance().ContinueGame();
    }

    /// <summary>
    /// Builds {flag:1, id:"", Potion_n:count}, where n is the index plus one (index 1 gives
    /// "Potion_2"). It wraps this under the key "0", JSON-encodes it, passes it through
    /// Encoder.AES_encrypt and posts it as the "datas" form field. The reply is handled in
    /// WaitForPotionInfoFromServer.
    /// </summary>
    private void PostPotionInfoToServer(string url, int potionIndex, string callPos = "")
    {
        WWWForm form = new WWWForm();

        Hashtable dataHash = new Hashtable();


        dataHash.Add("flag", 1);
        dataHash.Add("id", string.Empty);
        dataHash.Add("Potion_" + (potionIndex + 1), GIS.GetPotion(potionIndex));

        Hashtable sendData = new Hashtable();
        sendData.Add("0", dataHash);

        string dataStr = JSONPaser.Encoding(sendData);

        form.AddField("datas", Encoder.AES_encrypt(dataStr));

        WWW www = new WWW(url, form);
        StartCoroutine(WaitForPotionInfoFromServer(www, callPos));
    }

    /// <summary>
    /// Yields until the WWW request finishes, then decrypts the response text and logs it together
    /// with the caller tag.
    /// </summary>
    private IEnumerator WaitForPotionInfoFromServer(WWW www, string callPos = "")
    {
        yield return www;

        string result = Encoder.AES_decrypt(www.text);

        GIS.PrintForFalg("GameUIManager.cs -> PostPotionInfoToServer, " + "result : " + result + "   callPos : " + callPos);
    }



    /// <summary>
    /// The index is 0 to 2. The dictionary indexer throws if InitSkill has not yet made an entry
    /// for it. A skill with level 0 hides its digits and stays disabled.
    /// </summary>
    void SetSkillButtonTimer(int type)
    {
        PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
        UISprite skillCoolDown1 = _skillCoolDownList1[type];
        UISprite skillCoolDown2 = _skillCoolDownList2[type];

        if (!dictionarySkillBtnEnabledInfo[type]) //해당 스킬 사용 불가능
        {
            skillCoolDown1.gameObject.SetActive(false);
            skillCoolDown2.gameObject.SetActive(false);
            _skillButtonList[type].isEnabled = false;
            return;
        }


        // A negative cooldown means the skill is ready. A cooldown of exactly 0 takes the else
        // branch and shows the digit 0.
        if (0.0f > CharacterManager.GetSharedInstance().GetPlayerSkillCoolTimer(type, player.GetCharacterName()))
        {
            if (dictionarySkillBtnEnabledInfo[type])
            {
                skillCoolDown1.gameObject.SetActive(false);
                skillCoolDown2.gameObject.SetActive(false);
                _skillButtonList[type].isEnabled = true;
            }
        }
        else
        {
            // The cast drops the fraction. For 13.7, the ones sprite is "Txt_CollNum03", moved to
            // x 10, and the tens sprite is "Txt_CollNum01". For 4.2, only "Txt_CollNum04" is
            // shown, centred.
            int coolTime = (int)CharacterManager.GetSharedInstance().GetPlayerSkillCoolTimer(type, player.GetCharacterName());
            skillCoolDown1.gameObject.SetActive(true);
            if (10 <= coolTime)
            {
                skillCoolDown2.gameObject.SetActive(true);
                skillCoolDown1.transform.localPosition = new Vector3(10.0f, 0.0f, 0.0f);
                skillCoolDown1.spriteName = "Txt_CollNum0" + coolTime % 10;
                skillCoolDown2.spriteName = "Txt_CollNum0" + coolTime / 10;
            }
            else
            {
                skillCoolDown1.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                skillCoolDown2.gameObject.SetActive(false);
                skillCoolDown1.spriteName = "Txt_CollNum0" + coolTime;
            }
            _skillButtonList[type].isEnabled = false;
        }
    }

    void Update()
    {
        // Escape opens the pause menu unless a tutorial, continue, mode result, event result or
        // stage result panel is showing.
        if (Input.GetKeyDown(KeyCode.Escape) && !panelTutorial.gameObject.activeSelf
            && !_panelContinue.gameObject.activeSelf && !panelModeResult.gameObject.activeSelf && !panelEventResult.gameObject.activeSelf && !_resultPanel.activeSelf)
        {
            Debug.Log("Update GetKeyDown");
            ProcessPauseButton(gameObject);
        }
        if (_panelContinue.gameObject.activeSelf && Input.GetKeyDown(KeyCode.Space))
        {
            Revive();
        }

        //입력	
        SetSkillButtonTimer(0);
        SetSkillButtonTimer(1);
        SetSkillButtonTimer(2);

        // Skill 0 also needs a nearest monster and no cooldown digit showing. Otherwise it is
        // disabled, whatever SetSkillButtonTimer set just before.
        if (null != CharacterManager.GetSharedInstance().GetPlayerObject().closestMonster && !_skillCoolDownList1[0].gameObject.activeSelf)
        {
            if (dictionarySkillBtnEnabledInfo[0])
            {
                _skillButtonList[0].isEnabled = true;
            }
        }
        else
        {
            _skillButtonList[0].isEnabled = false;
        }

        //UIUpdate
        if (0.0f < _soulTimer)
        {
            // ShowBlackSoul sets this to 2 s. Once it drops to 0 or below, the counter hides and
            // the timer stops ticking until the next call.
            _soulTimer -= Time.deltaTime;

            if (0.0f >= _soulTimer)
            {
                _blackSoulObject.SetActive(false);
            }
        }

        if (0.0f < fContinueTimer)
        {
            // The number shown is the remaining time rounded to the nearest whole second, so 3.4
            // and 2.6 both show 3. When it rounds to 0 (under 0.5 s), ProcessGameOver runs once,
            // guarded by bIsGameOver.
            fContinueTimer -= Time.deltaTime;
            nContinueCountdown = Mathf.RoundToInt(fContinueTimer);

            if (0 < nContinueCountdown)
            {
                SetCountdownNumber();
            }
            else
            {
                if (!bIsGameOver)
                {
                    ProcessGameOver();
                }
            }

            // While the countdown runs, the rest of Update is skipped, including the special
            // attack, the combo timer, the clock, HP and the navigator.
            return;
        }

        // While the attack button is held (the press mark is positive), a special attack fires
        // once 0.05 s have passed, and the mark moves to now. Pressing at 10.00 and reaching a
        // frame at 10.06 fires one and sets the mark to 10.06.
        if(0.0f < TIME_ATTACK_PRESSED && TIME_ATTACK_SPECIAL <= (Time.time - TIME_ATTACK_PRESSED))
        {
            if (null != CharacterManager.GetSharedInstance())
            {
                TIME_ATTACK_PRESSED = Time.time;
                CharacterManager.GetSharedInstance().AttackSpecial();
            }
        }

        if (0.0f < fComboTimer)
        {
            // ShowHitCombo restarts this 30 s window. When it runs out, the count returns to 0 and
            // the attack ratio to 100. The timer then stays negative until the next hit.
            fComboTimer -= Time.deltaTime;
            if (0.0f > fComboTimer)
            {
                nComboCounter = 0;

                PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
                player.SetComboAttackRatio(100);
            }
        }

        if (_timeAttackModeObject.activeSelf)
        {
            // Shows whole playing seconds as m:ss, so 75 becomes "1:15".
            _timeAttackModeObject.transform.FindChild("Label (Time)").GetComponent<UILabel>().text = TimeSpan.FromSeconds(GameStageManager.GetSharedInstance().GetIntegerPlayingTime()).ToString(@"m\:ss");
        }

        UpdateCharacterHP();
        UpdateNavigators();
    }

    void UpdateCharacterHP()
    {
        PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
        // Width is HP divided by HP max, times the bar length, cut to an integer: 45 of 60 with a
        // length of 200 gives 150.
        float hp = ((float)player.GetHP()/ (float)player.GetHPMax() * _characterHpLength);
        _characterHpSprite1.width = (int)hp;

    }

    void UpdateNavigators()
    {
        // Not used in wave mode. The slider value is the player's local x divided by the stage
        // length for the dungeon index, so an x of 300 on a length of 1200 gives 0.25.
        if (_navigatorSlider.gameObject.activeInHierarchy && GIS.GetGameType() != Constants.GAME_TYPE.WAVEGAME)
        {
            int stageTypeIndex = GIS.GetSelectedDungeonIndex();
            _navigatorSlider.sliderValue = CharacterManager.GetSharedInstance().GetPlayerObject().gameObject.transform.localPosition.x / Constants.stageLength[stageTypeIndex];
        }
    }

    //Button Event Process
    void ProcessPauseButton(GameObject go)
    {
        // Pause steps shared by the pause button, Escape and OnApplicationPause. Unlike
        // ButtonPausePressed, it has no continue-panel check and no null checks.
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        if (AudioManager.GetSharedInstance().IsSEOn() && null != bossCamera.GetComponent<AudioSource>().clip)
        {
            bossCamera.GetComponent<AudioSource>().Pause();
        }

        if (0.0f != Time.timeScale)
        {
            GameStageManager.GetSharedInstance().SetLastTimeScale(Time.timeScale);
        }
        GameStageManager.GetSharedInstance().SetPauseState(true);
        GameStageManager.GetSharedInstance().PauseGame(true);
        _pauseManager.Open();
    }

    /// <summary>
    /// The press stores the time. On release, a hold of 0.1 s or less counts as a short press, and
    /// the mark is set back to -1 so Update stops firing specials. Pressing at 5.00 and releasing
    /// at 5.08 is short.
    /// </summary>
    void ProcessAttackButton(GameObject sender, bool isPressed)
    {
        if (true == isPressed)
        {
            TIME_ATTACK_PRESSED = Time.time;
        }
        else
        {
            bool isShortPress = false;
            if (Time.time - TIME_ATTACK_PRESSED <= TIME_ATTACK_CHECK)
            {
                isShortPress = true;
            }

            TIME_ATTACK_PRESSED = -1.0f;
            CharacterManager.GetSharedInstance().AttackEnd(isShortPress);
        }
    }

    /// <summary>
    /// The three skill handlers pass straight to CharacterManager. Use is limited only by the
    /// buttons' isEnabled state, which Update maintains.
    /// </summary>
    void ProcessSkillOneButton(GameObject go)
    {
        CharacterManager.GetSharedInstance().Skill1();
    }
    void ProcessSkillTwoButton(GameObject go)
    {
        CharacterManager.GetSharedInstance().Skill2();
    }
    void ProcessSkillThreeButton(GameObject go)
    {
        CharacterManager.GetSharedInstance().Skill3();
    }
    /// <summary>
    /// Does nothing if the player is dead or the count is 0. Otherwise it rebuilds the misc list as
    /// text with the first entry lowered by one.
    /// </summary>
    void ProcessPotionButton(GameObject go)
    {
        if (!CharacterManager.GetSharedInstance().GetPlayerObject().IsDead())
        {
            int count = GIS.GetMiscList()[0];
            if (0 < count)
            {
                AudioManager.GetSharedInstance().PlaySoundWithName("Drink_Potion_InGame");
                count = count - 1;

                string potions = string.Empty;
                for (int i = 0; i < GIS.GetMiscList().Count; i++)
                {
                    if (i == 0)
                    {
                        potions += count;
                    }
                    else
                    {
                        potions += GIS.GetMiscList()[i];
                    }

                    // A separator follows entries 0 to 8 only, so a list of ten entries has no
                    // trailing comma, for example "2, 0, 1, …, 5".
                    if (i < 9)
                    {
                        potions += ", ";
                    }
                }
                
                DefineManager.Instance().SetDefine(DefineType.Posion, potions);
                // Reloading makes GIS read back the new define, so the label shows the lowered
                // count.
                GIS.ReloadData();

                _potionCountLabel.text = GIS.GetMiscList()[0].ToString();

                CharacterManager.GetSharedInstance().UseHPPotion();

                // Called after UseHPPotion, so the red warning is worked out from the HP the
                // potion has just changed.
                PlayWarningEffect();
            }
            else
            {
                Debug.Log("Need Error Sound");
            }
        }
    }

    /// <summary>
    /// Hides every pooled arrow and puts it back under the centre anchor, then grows the pool to
    /// match the monster list. The pool never shrinks; extra arrows just stay hidden.
    /// </summary>
    void SetNavigation()
    {
        for (int i = 0; i < monsterNavigations.Count; i++)
        {
            monsterNavigations[i].SetActive(false);
            monsterNavigations[i].transform.parent = _centerAnchor.transform;

        }
        List<GameObject> monsters = CharacterManager.GetSharedInstance().GetUnvisibleMonsterList();

        if (monsters.Count > monsterNavigations.Count)
        {
            for (int i = monsterNavigations.Count; i < monsters.Count; i++)
            {
                GameObject navi = (GameObject)Instantiate(Resources.Load("UI/MonsterNavigation"));
                navi.transform.parent = _centerAnchor.transform;
                navi.GetComponent<UISprite>().MakePixelPerfect();
                monsterNavigations.Add(navi);
            }
        }

     

        for (int i = 0; i < monsterNavigations.Count; i++)
        {
            if (i < monsters.Count)
            {
                //몬스터 네비게이션의 X축 위치 설정.
                float X = 0.0f;
                // Monsters left of the player get an arrow at x -440; all others get one at x 440.
                if (monsters[i].transform.localPosition.x < CharacterManager.GetSharedInstance().GetPlayerGameObject().transform.localPosition.x)
                {
                    monsterNavigations[i].transform.parent = _centerAnchor.transform;
                    X = -440f;
                }
                else
                {
                    monsterNavigations[i].transform.parent = _centerAnchor.transform;
                    X = 440f;
                }

                //몬스터 네비게이션의 Y축 위치 설정.
                float Y = 0.0f;
                // Y is the monster's screen height, measured from the screen centre and held
                // within half the screen height. On a 720-pixel screen, y 500 gives 140, y -30
                // gives -360 and y 800 gives 360.
                if (Camera.main.WorldToScreenPoint(monsters[i].transform.localPosition).y >= 0.0f && Camera.main.WorldToScreenPoint(monsters[i].transform.localPosition).y <= Screen.height)
                {
                    Y = Camera.main.WorldToScreenPoint(monsters[i].transform.localPosition).y - Screen.height * 0.5f;
                }
                else if (Camera.main.WorldToScreenPoint(monsters[i].transform.localPosition).y < 0.0f)
                {
                    Y = -Screen.height * 0.5f;
                }
                else
                {
                    Y = Screen.height * 0.5f;
                }

                //몬스터 네비게이션 Z축 회전각 설정
                float rot = monsters[i].transform.localPosition.x < CharacterManager.GetSharedInstance().GetPlayerGameObject().transform.localPosition.x ? 180f : 0f;

                monsterNavigations[i].transform.localPosition = new Vector3(X, Y, monsterNavigations[i].transform.localPosition.z);
                monsterNavigations[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rot));

                // Both tests reduce to a screen x below 0 or above Screen.width, so an arrow shows
                // only when its monster is outside the screen's width.
                if (((Camera.main.WorldToScreenPoint(monsters[i].transform.localPosition).x) - (Screen.width * 0.5f)) < - Screen.width * 0.5f)
                {
                    monsterNavigations[i].SetActive(true);
                }
                else if (((Camera.main.WorldToScreenPoint(monsters[i].transform.localPosition).x) - (Screen.width * 0.5f)) > Screen.width * 0.5f)
                {
                    monsterNavigations[i].SetActive(true);
                }
                else
                {
                    monsterNavigations[i].SetActive(false);
                }
            }
            else
            {
                monsterNavigations[i].SetActive(false);
            }
        }
    }

    #region object relation
    /// <summary>
    /// Creates a floating label under panelLabel at 20 times scale and depth 0. The Label component
    /// then follows the given target transform.
    /// </summary>
    public void ShowLabel(string text, LABEL_TYPE type, Transform target)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Label"));
        UILabel label = go.GetComponent<UILabel>();
        go.transform.parent = panelLabel.transform;
        go.transform.localScale = Vector3.one * 20.0f;
        label.text = text;
        label.depth = 0;
        Label labelScript = go.GetComponent<Label>();
        labelScript.SetTargetTransform(target);
    }

    /// <summary>
    /// Creates the evasion sprite under panelLabel and starts it with Initialize.
    /// </summary>
    public void EvadeAttack()
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/SpriteEvasion"));
        go.transform.parent = panelLabel.transform;
        go.GetComponent<Evasion>().Initialize();
    }

    /// <summary>
    /// Normal and elite share one prefab, mid boss has its own, and any other type value, including
    /// unknown ones, gets the boss prefab. The caller holds the returned component.
    /// </summary>
    public MonsterHP CreateHPLabelForMonster(int type)
    {
        string path;
        if (type == (int)Constants.MONSTERTYPE.MONSTER_TYPE_NORMAL || type == (int)Constants.MONSTERTYPE.MONSTER_TYPE_ELITE)
        {
            path = "UI/MonsterHP";
        }
        else if (type == (int)Constants.MONSTERTYPE.MONSTER_TYPE_MID_BOSS)
        {
            path = "UI/MonsterHPMidBoss";
        }
        else
        {
            path = "UI/MonsterHPBoss";
        }

        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
        go.transform.parent = panelLabel.transform;
        go.transform.localScale = Vector3.one;
        return go.GetComponent<MonsterHP>();
    }
    #endregion
    #region Combo
    /// <summary>
    /// Unlike the timeout in Update, this also ends the combo display.
    /// </summary>
    public void CancelCombo()
    {
        nComboCounter = 0;
        CharacterManager.GetSharedInstance().GetPlayerObject().SetComboAttackRatio(100);
        _comboManager.EndCombo();
    }

    /// <summary>
    /// Every hit raises the count, restarts the 30 s window and reports the count to GIS as a
    /// possible best combo. The first hit stops here, so the display starts at 2.
    /// </summary>
    public void ShowHitCombo()
    {
        nComboCounter++;
        fComboTimer = fComboInterval;


        GIS.SetBestComboCnt(nComboCounter, false);

        if (2 > nComboCounter)
        {
            return;
        }

        int percentage = 0;
        string commentString = string.Empty;
        // Tiers: up to 5 gives 110, up to 10 gives 120, then 130, 140, 150, 160, 170 and 180 for
        // every 10 more up to 70, and 190 above that. The 25th hit gives 140 with "Txt_Slayers".
        if (5 >= nComboCounter)
        {
            percentage = 110;
            commentString = "Txt_Nice";
        }
        else if (10 >= nComboCounter)
        {
            percentage = 120;
            commentString = "Txt_Brave";
        }
        else if (20 >= nComboCounter)
        {
            percentage = 130;
            commentString = "Txt_Bruser";
        }
        else if (30 >= nComboCounter)
        {
            percentage = 140;
            commentString = "Txt_Slayers";
        }
        else if (40 >= nComboCounter)
        {
            percentage = 150;
            commentString = "Txt_Destroyer";
        }
        else if (50 >= nComboCounter)
        {
            percentage = 160;
            commentString = "Txt_Berserker";
        }
        else if (60 >= nComboCounter)
        {
            percentage = 170;
            commentString = "Txt_Immortal";
        }
        else if (70 >= nComboCounter)
        {
            percentage = 180;
            commentString = "Txt_Legendary";
        }
        else
        {
            percentage = 190;
            commentString = "Txt_DeathLord";
        }

        _comboManager.IncreaseComboCount(nComboCounter, percentage, commentString);
        PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
        // The same percentage also becomes the player's attack ratio, and it stays in force until
        // the combo ends.
        player.SetComboAttackRatio(percentage);
    }
    #endregion

    private void SetCountdownNumber()
    {
        // Update calls this only for values above 0, so 3 shows "Txt_03".
        spriteCountdown.spriteName = "Txt_0" + nContinueCountdown.ToString();
    }


    #region Next Scene
    public void ProcessStageClear()
    {
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_CLEAR_DUNGEON);

        // Clearing bIsDead makes ShowResultUI treat the run as cleared and sends
        // ButtonModeNextPressed down its clear path.
        bIsDead = false;

        // Wave mode shows the score panel at once, time attack runs its clear banner first, and
        // all other modes play the stage-clear slide.
        if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
        {
            ShowResultUI();
        }
        else if (GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
        {
            StartCoroutine(ShowTimeAttackClearResult());
        }
        else
        {
            StartCoroutine("StartClearCoroutine");
        }
    }

    /// <summary>
    /// After 1 s, hides the other slides, puts the clear slide at x 2000 and tweens it to the
    /// centre over 0.4 s. It then tweens it to x -2000, and 1.5 s later hides the title and the
    /// main HUD and opens the result panel.
    /// </summary>
    IEnumerator StartClearCoroutine()
    {
        Debug.Log("StartClearCoroutine");
            yield return new WaitForSeconds(1.0f);
            _titleTweenObject.SetActive(false);
            _bossTweenObject.SetActive(false);
            _stageClearTweenObject.SetActive(true);
            _stageClearTweenObject.transform.localPosition = new Vector3(2000f, 0f, 0f);
            _panelTitle.SetActive(true);
            TweenPosition.Begin(_stageClearTweenObject.gameObject, 0.4f, new Vector3(0f, 0f, 0f));
            yield return new WaitForSeconds(1f);
            TweenPosition.Begin(_stageClearTweenObject.gameObject, 0.4f, new Vector3(-2000f, 0f, 0f));
            yield return new WaitForSeconds(1.5f);

            _panelTitle.SetActive(false);
            _mainPanel.gameObject.SetActive(false);
            _resultManager.Open();
    }


    /// <summary>
    /// Stores the screenshot texture and sets the flag that GetIsShotCapture reports.
    /// </summary>
    public void SetLastShotCaptureTexture(Texture2D tex)
    {
        lastShopCaptureTex = tex;
        isShotCapture = true;
    }

    public bool GetIsShotCapture()
    {
        return isShotCapture;
    }

    /// <summary>
    /// Shows the dark background under panelLabel and tweens the clear sprite to (0,150) over 0.8
    /// s. At 2 s it tweens the sprite out to x -2000, and after another 0.8 s it shows the results.
    /// </summary>
    IEnumerator ShowTimeAttackClearResult()
    {

        panelLabel.transform.FindChild("Sprite (darkBG)").gameObject.SetActive(true);
        spriteStageClear.gameObject.SetActive(true);
        TweenPosition.Begin(spriteStageClear.gameObject, 0.8f, new Vector3(0f, 150f, 0f));
        yield return new WaitForSeconds(2f);
        TweenPosition.Begin(spriteStageClear.gameObject, 0.8f, new Vector3(-2000f, 150f, 0f));
        yield return new WaitForSeconds(0.8f);
        ShowResultUI();
    }

    /// <summary>
    /// Hiding the pause button prevents pausing during the count-up. isClear is the inverse of
    /// bIsDead.
    /// </summary>
    void ShowResultUI()
    {
        _pauseButton.gameObject.SetActive(false);
        _panelContinue.gameObject.SetActive(false);
        panelModeResult.gameObject.SetActive(true);
        StartCoroutine(ShowModeScoreLabels(!bIsDead));
    }

    /// <summary>
    /// The five labels are revealed one at a time. Each CountScore is awaited, so the counts play
    /// in order, followed by the buttons and then the next button.
    /// </summary>
    IEnumerator ShowModeScoreLabels(bool isClear)
    {
        GameObject baseScoreObj = panelModeResult.transform.FindChild("Label (BaseScore)").gameObject;
        GameObject monsterScoreObj = panelModeResult.transform.FindChild("Label (MonsterScore)").gameObject;
        GameObject stageScoreObj = panelModeResult.transform.FindChild("Label (StageScore)").gameObject;
        GameObject timeScoreObj = panelModeResult.transform.FindChild("Label (TimeScore)").gameObject;
        GameObject finalScoreObj = panelModeResult.transform.FindChild("Label (Score)").gameObject;

        if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
        {
            panelModeResult.transform.FindChild("WaveScoreTitle").gameObject.SetActive(true);
            panelModeResult.transform.FindChild("TimeAttackScoreTitle").gameObject.SetActive(false);

            // Wave scores: the minimum score, the monster score, the clear bonus only when
            // cleared, and the time score. The final score comes from GIS and is saved as the best
            // wave score only if it is higher.
            baseScore = Constants.MinimumScore;
            monsterScore = GIS.GetMonsterScore();
            stageScore = isClear ? Constants.StageClearPoint : 0;
            timeScore = GIS.GetTimeScore();
            finalScore = GIS.GetStageScore(isClear);

            if (finalScore > GIS.GetWaveScore())
            {
                GIS.SetWaveScore(finalScore);
            }
            yield return new WaitForSeconds(0.5f);
            baseScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(baseScore, baseScoreObj.GetComponent<UILabel>(), "[f0ebdc]"));
            monsterScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(monsterScore, monsterScoreObj.GetComponent<UILabel>(), "[f0ebdc]"));
            stageScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(stageScore, stageScoreObj.GetComponent<UILabel>(), "[f0ebdc]"));
            timeScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(timeScore, timeScoreObj.GetComponent<UILabel>(), "[eb3213]"));
            finalScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(finalScore, finalScoreObj.GetComponent<UILabel>(), "[f7f5ef]"));
        }
        else if (GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
        {
            panelModeResult.transform.FindChild("WaveScoreTitle").gameObject.SetActive(false);
            panelModeResult.transform.FindChild("TimeAttackScoreTitle").gameObject.SetActive(true);
            
            // Time attack reuses the same labels: best combo, kills, monster score, hits taken
            // times 5500 (three hits gives 16500), and the computed total. The record is saved
            // only when it is beaten and score saving is on.
            baseScore = GIS.GetBestComboCnt();
            monsterScore = GIS.GetMonsterKillCntForTimeAttack();
            stageScore = GIS.GetMonsterScore();
            timeScore = GIS.GetDamagedCnt() * 5500;
            finalScore = GIS.GetCalcTimeAttackScore();
            if (finalScore > GIS.GetTimeAttackKillScore() && GIS.GetIsTimeAttackScoreSetting())
            {
                GIS.SetTimeAttackKillScore(finalScore);
            }

            yield return new WaitForSeconds(0.5f);
            baseScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(baseScore, baseScoreObj.GetComponent<UILabel>(), "[f0ebdc]"));
            monsterScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(monsterScore, monsterScoreObj.GetComponent<UILabel>(), "[f0ebdc]"));
            stageScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(stageScore, stageScoreObj.GetComponent<UILabel>(), "[f0ebdc]"));
            timeScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(timeScore, timeScoreObj.GetComponent<UILabel>(), "[eb3213]"));
            finalScoreObj.gameObject.SetActive(true);
            yield return StartCoroutine(CountScore(finalScore, finalScoreObj.GetComponent<UILabel>(), "[f7f5ef]"));
        }

        // For a game type other than wave or time attack, no labels are counted, but the buttons
        // still ease in.
        TweenManager.GetSharedInstance().PositionEase(panelModeResult.transform.FindChild("RightAnchor/Buttons").gameObject, TweenManager.EaseType.EaseOutBack, Vector3.zero, 0.5f, true, null);
        yield return new WaitForSeconds(0.8f);
        buttonStageNext.gameObject.SetActive(true);
    }

    IEnumerator CountScore(int score, UILabel scoreLabel, string fontColorAndScoreSign)
    {
        int count = 0;
        // The step is one hundredth of the score, at least 1. For 12345 the step is 123, so the
        // count takes about 101 frames; for 50 it is 1 per frame; a score of 0 or less skips the
        // loop.
        int deltaScorePerFrame = score / 100 == 0 ? 1 : score / 100;

        while (count < score)
        {
            AudioManager.GetSharedInstance().PlayIncreaseNumberSound();

            // Any key press skips to the end. The exact score is then written, which also replaces
            // a last step that went past the target.
            if (Input.anyKeyDown)
            {
                break;
            }
            count += deltaScorePerFrame;
            // The colour tag goes first, and "n0" adds group separators by the current culture,
            // for example 12,345.
            scoreLabel.text = fontColorAndScoreSign + count.ToString("n0");
            yield return null;
        }
        AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
        scoreLabel.text = fontColorAndScoreSign + score.ToString("n0");
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Counts a time up in the same way as CountScore, for up to about 100 frames. The time is
    /// shown as minutes, two-digit seconds and the first two digits of the milliseconds, so 75.5 s
    /// ends as "1:15:50".
    /// </summary>
    IEnumerator CountTime(double time, UILabel timeLabel, string fontColor)
    {
        double count = 0;
        double deltaTimePerFrame = time / 100 == 0 ? 1 : time / 100;

        System.TimeSpan playTime = TimeSpan.Zero;
        string millSeconds = string.Empty;
        string colon = string.Empty;

        while (count < time)
        {
            AudioManager.GetSharedInstance().PlayIncreaseNumberSound();

            if (Input.anyKeyDown)
            {
                break;
            }

            // Adding the seconds to the start time and subtracting it again turns the count into a
            // TimeSpan.
            playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(count) - GameStageManager.GetSharedInstance().GetGameStartTime();
            millSeconds = playTime.Milliseconds.ToString().Length > 2 ? playTime.Milliseconds.ToString().Remove(2) : playTime.Milliseconds.ToString();
            // A zero millisecond value shows as "00". Other short values such as "5" are left
            // unpadded.
            millSeconds = "0" == millSeconds ? "00" : millSeconds;
            colon = playTime.Seconds.ToString().Length == 1 ? ":0" : ":";
            count += deltaTimePerFrame;

            timeLabel.text = fontColor  + playTime.Minutes + colon + playTime.Seconds + ":" + millSeconds;
            yield return null;
        }

        AudioManager.GetSharedInstance().StopSoundWithName("Increase_Number");
        playTime = GameStageManager.GetSharedInstance().GetGameStartTime().AddSeconds(time) - GameStageManager.GetSharedInstance().GetGameStartTime();
        colon = playTime.Seconds.ToString().Length == 1 ? ":0" : ":";
        millSeconds = playTime.Milliseconds.ToString().Length > 2 ? playTime.Milliseconds.ToString().Remove(2) : playTime.Milliseconds.ToString();
        millSeconds = "0" == millSeconds ? "00" : millSeconds;
        timeLabel.text = fontColor + playTime.Minutes + colon + playTime.Seconds + ":" + millSeconds;
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// After 2 s, marks the stage cleared, posts the black soul earned in this game, loads the
    /// clear bonus scene, records the clear and soul missions, and resets the evolve-kill counter
    /// for the stage.
    /// </summary>
    IEnumerator TimeToShowBonus()
    {
        Debug.Log("TimeToShowBonus");

        yield return new WaitForSeconds(2f);

        GIS.SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT.CLEAR);
        GIS.PostGoodsInfoToServer("http://203.0.113.10/game/CommonTable1111.php", 0, GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame(),0 , "GameUIManager.cs -> TimeToShowBonus");

        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);

        //클리어 미션 요청 예약
        MissionManager.Instance().ClearStage();
        MissionManager.Instance().GetBlackSoul(GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame());       
        SoundEffectManager.GetSharedInstance().ClearListMonsterSoundAnimEventLog();

        PostEvolveMonsterKillMissionProgressToServer();
        GIS.InitEvolveMonsterKillAtOneStage();
    }

    /// <summary>
    /// Hides the continue widgets at once. TimeToGoBackToMain does the rest after 2 s.
    /// </summary>
    public void ProcessGameOver()
    {
        buttonContinue.gameObject.SetActive(false);
        spriteCountdown.gameObject.SetActive(false);
        spriteContinueText.gameObject.SetActive(false);

        TweenPosition.Begin(spriteStageClear.gameObject, 0.3f, Vector3.zero);
        StartCoroutine("TimeToGoBackToMain");
    }

    IEnumerator TimeToGoBackToMain()
    {
        yield return new WaitForSeconds(2f);
        // bIsDead makes ShowResultUI count the run as not cleared and sends ButtonModeNextPressed
        // down its failure path.
        bIsDead = true;

        if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
        {
            // In wave mode the playing time is saved before the score panel opens. Leaving the
            // scene is then left to the next button.
            GIS.SetGameTime(GameStageManager.GetSharedInstance().GetIntegerPlayingTime());
            ShowResultUI();
            bIsGameOver = true;
        }
        else
        {
            // The game-over sound plays only the first time the run reaches this point.
            if (false == bIsGameOver)
            {
                AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_GAMEOVER_1);
            }

            _panelContinue.gameObject.SetActive(false);
            spriteGameOver.gameObject.SetActive(true);

            TweenPosition.Begin(spriteGameOver.gameObject, 0.3f, Vector3.zero);

            bIsGameOver = true;

            yield return new WaitForSeconds(2f);
            // After another 2 s, the menu is set as the next scene and the loading scene is
            // opened.
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
            SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
            SoundEffectManager.GetSharedInstance().ClearListMonsterSoundAnimEventLog();
        }
    }
    #endregion

    /// <summary>
    /// True between GameContinue and PlayerResurrection.
    /// </summary>
    public bool IsShowingContinuePopup()
    {
        return _isContinue;
    }

    /// <summary>
    /// True while the payment confirmation or the shop panel is open. OnApplicationPause skips
    /// pausing in that case.
    /// </summary>
    public bool IsProcessingInApp()
    {
        if(panelInAppConfirm.gameObject.activeSelf || _inAppManager.gameObject.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #region Warning, Close


    /// <summary>
    /// Sets the flag before opening, so IsShowingContinuePopup reports true once the panel is up.
    /// </summary>
    public void GameContinue()
    {
        _isContinue = true;
        _continueManager.Open();
      
    }
    /// <summary>
    /// Clears the flag and hides the low-HP warning.
    /// </summary>
    public void PlayerResurrection()
    {
        _isContinue = false;
        warningEffect.SetActive(false);
    }

    public void ShowContinuePopup()
    {
    }

    #endregion

    public void MonsterCounter()
    {

        // The number shown is total entries minus live monsters plus one: with 20 entries and 5
        // alive, the label reads "16/20".
        int remainMonsterCnt = GameStageManager.GetSharedInstance().GetGameStageDataObject().dictionaryMonsterObjects.Count
            - CharacterManager.GetSharedInstance().GetLiveMonsterCounter() + 1;

        _monsterCountLabel.text = remainMonsterCnt.ToString() + "/"
                                + GameStageManager.GetSharedInstance().GetGameStageDataObject().dictionaryMonsterObjects.Count.ToString();

    }

    public void ShowBlackSoul()
    {
        // Each call restarts the 2 s display. The figure is the stored amount plus this game's
        // gain, so 1200 and 35 show "1,235".
        _soulTimer = _soulTimerMax;
        _blackSoulObject.SetActive(true);
        _blackSoulLabel.text = (GIS.GetBlackSoul() + GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame()).ToString("n0");
    }

    void ButtonModeNextPressed(GameObject sender)
    {
        if (null != AudioManager.GetSharedInstance())
        {
            AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_BUTTON);
        }
        // After a failure, a wave run past group 1 still goes to the clear bonus scene; other
        // failures return to the menu through the loading scene.
        if (bIsDead)
        {
            if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME && GIS.GetLastMonsterGroup() > 1)
            {
                SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
            }
            else
            {
                GIS.SetNextScene(SceneManager.SceneType.SCENE_MENU);
                SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
            }
            SoundEffectManager.GetSharedInstance().ClearListMonsterSoundAnimEventLog();
        }
        else
        {
            Debug.Log("GIS.SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT.CLEAR);");
            // After a clear, the result is marked, the bonus scene is loaded, and the clear and
            // soul missions are recorded.
            GIS.SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT.CLEAR);
            SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
            //클리어 미션 요청 예약
            MissionManager.Instance().ClearStage();
            MissionManager.Instance().GetBlackSoul(GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame());
            SoundEffectManager.GetSharedInstance().ClearListMonsterSoundAnimEventLog();
        }
    }

    void ButtonStageNextPressed(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // Adds this game's black soul to the stored total, for example 500 and 40 make 540. The
        // in-game counter is then zeroed so the amount is not added twice.
        int earnPoint = (int)DefineManager.Instance().GetDefine(DefineType.UserBlackSoul) + GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame();
        DefineManager.Instance().SetDefine(DefineType.UserBlackSoul, earnPoint);

        GIS.ReloadData();
        GameStageManager.GetSharedInstance().SetAddingBlackSoulInGame(0);
        SaveClearDungeon();
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_CLEAR_BONUS);
    }

    void SaveClearDungeon()
    {
        // Combines stage and index as stage times 9 plus index, so stage 2, index 5 gives 23.
        int gameStageInfo = GIS.GetSelectedDungeonStage() * 9 + GIS.GetSelectedDungeonIndex(); 
        int dungeonOpenCount = ((int)DefineManager.Instance().GetDefine(DefineType.DungeonOpen));
        // Progress is saved only when the open dungeon count matches the selected dungeon type.
        if(dungeonOpenCount != (int)GIS.GetSelectedDungeonType())
        {
            return;
        }

        DungeonType dungeonType = GIS.GetSelectedDungeonType();
        DefineType type = DefineType.Dungeon_Normal;
        int value = 0;
        if(dungeonType == DungeonType.Easy)
        {
            type = DefineType.Dungeon_Easy;
            // int.Parse throws if the stored define is not a numeric string.
            value = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Easy) as string);
        }
        else if(dungeonType == DungeonType.Normal)
        {
            type = DefineType.Dungeon_Normal;
            value = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Normal) as string);
        }
        else if(dungeonType == DungeonType.Hard)
        {
            type = DefineType.Dungeon_Hard;
            value = int.Parse(DefineManager.Instance().GetDefine(DefineType.Dungeon_Hard) as string);
        }

        // Only the furthest unlocked step moves progress on, so clearing an earlier step again
        // changes nothing.
        if(value != gameStageInfo)
        {
            return;
        }

        // At 44, the value is kept and the next dungeon type is opened, unless Hard is already
        // open. Any other step stores the next value, so clearing 23 stores "24".
        if(gameStageInfo == 44)
        {
            if(dungeonOpenCount == (int)DungeonType.Hard)
            {
                return;
            }
            
            DefineManager.Instance().SetDefine(type, "44");
            dungeonOpenCount ++;
            DefineManager.Instance().SetDefine(DefineType.DungeonOpen, dungeonOpenCount.ToString());
        }
        else
        {
            
            gameStageInfo ++;
            DefineManager.Instance().SetDefine(type, gameStageInfo.ToString());
        }
    }


    /// <summary>
    /// Sets each skill's background sprite from its enabled state, numbering skills from 1. For
    /// example, a disabled Andra skill 2 gets "Btn_Ch02_Skill02_02". Other character types are left
    /// as they are, and dictionary entries 0 to 2 must exist.
    /// </summary>
    void SetSkillIcons(int characterType)
    {
        Debug.Log("SetSkillIcons");
        if(characterType == (int)CharacterType.AMOS)
        {
            for(int i = 1; i < 4; ++ i)
            {
                if (dictionarySkillBtnEnabledInfo[i - 1])
                {
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Ch01_Skill0" + i + "_01";
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
                }
                else
                {
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Ch01_Skill0" + i + "_02";
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
                }
            }    
        }
        else if(characterType == (int)CharacterType.ANDRA)
        {
            for (int i = 1; i < 4; ++i)
            {
                if (dictionarySkillBtnEnabledInfo[i - 1])
                {
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Ch02_Skill0" + i + "_01";
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
                }
                else
                {
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().spriteName = "Btn_Ch02_Skill0" + i + "_02";
                    _skillButtonList[i - 1].transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
                }
            }
        }
    }

    public void SetIsGameOver(bool isGameOver)
    {
        // Update, TimeToGoBackToMain and TimeToGoBackToMain's sound check all read this flag so
        // game over is handled once.
        bIsGameOver = isGameOver;
    }

    public bool GetIsGameOver()
    {
        return bIsGameOver;
    }

    public GameObject GetBossCameraObject()
    {
        return bossCamera;
    }

    /// <summary>
    /// SkipBossScene sets this flag to true when a boss scene ends.
    /// </summary>
    public void SetFlagPassingBossScene(bool isPassingBossScene)
    {
        bIsPassingBossScene = isPassingBossScene;
    }

    public bool GetFlagPassingBossScene()
    {
        return bIsPassingBossScene;
    }

    public void RunBossCamera(GameObject bossObj, string bossName, int bossType)
    {
        Debug.Log("RunBossCamera " + bossName);
        // Stops movement and keeps the boss object so SkipBossScene can destroy it.
        _vpManager._isPressedMove = false;
        boss = bossObj;
        _titleTweenObject.SetActive(false);
        _panelTitle.SetActive(true);
        _mainPanel.gameObject.SetActive(false);
        int stageStep = GIS.GetSelectedDungeonStage();
        int stageDetail = GIS.GetSelectedDungeonIndex();
        _bossTweenObject.transform.FindChild("Label (Boss_Title)").GetComponent<UILabel>().text = bossName;
        // The boss subtitle is the colour tag, the stage's script label and " boss".
        _bossTweenObject.transform.FindChild("Label (Boss_dungeon_Title)").GetComponent<UILabel>().text = "[f0ebdc]" + ScriptManager.Instance.GetLabel(stageStep + 127) + " boss";
        _bossTweenObject.SetActive(true);

        // Hides every child named "Background" under the active Environment(static) object while
        // the boss camera runs; SkipBossScene shows them again.
        for (int i = 0; i < GameObject.Find("Environment(static)").transform.childCount; i++)
        {
            if (GameObject.Find("Environment(static)").transform.GetChild(i).name == "Background")
            {
                GameObject.Find("Environment(static)").transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        bossCamera.transform.localPosition = Vector3.zero;
        bossCamera.transform.rotation = Quaternion.identity;
        // The camera becomes a child of the boss object and plays the clip named after the boss
        // plus "_cam", for example "Leraje_cam".
        bossCamera.transform.parent = bossObj.transform;
        bossCamera.SetActive(true);
        bossCamera.GetComponent<Animation>().animation.Play(bossName + "_cam");

        AudioManager.GetSharedInstance().ControllBGMVolume(Constants.SOUND_BGM_GAME, false);
        // Only this boss name gets the extra entrance effect, placed at the boss's origin.
        if(bossName == "Leraje")
        {
            GameObject leraje = (GameObject)GameObject.Instantiate(Resources.Load("Effects/EnemyEffect/Leraje/Eff_Leraje_ComeOn"));
            leraje.transform.parent = bossObj.transform;
            leraje.transform.localPosition = Vector3.zero;
        }
        // Started by name so SkipBossScene can stop it with StopCoroutine.
        StartCoroutine("StopBossScene");
    }

    IEnumerator StopBossScene()
    {
        // The boss scene ends on its own after 8 s of scaled time.
        yield return new WaitForSeconds(8f);

        SkipBossScene();
    }

    public void SkipBossScene()
    {
        Debug.Log("SkipBossScene");
        // Stopping the timer first stops the scene from ending a second time when the player skips
        // it by hand.
        StopCoroutine("StopBossScene");

        CharacterManager.GetSharedInstance().GetPlayerGameObject().SetActive(true);
        // Unity runs Destroy after the current frame's updates, so the camera, still a child of
        // the boss here, is unparented below before the boss is removed.
        Destroy(boss);

        // Player1 brings back the first companion object; Player2 and Friend bring back the
        // second.
        if ("Player1" == CharacterManager.GetSharedInstance().GetPlayerObject().GetCharacterName())
        {
            CharacterManager.GetSharedInstance().GetAngelFirstGameObject().SetActive(true);
        }
        else if ("Player2" == CharacterManager.GetSharedInstance().GetPlayerObject().GetCharacterName() || "Friend" == CharacterManager.GetSharedInstance().GetPlayerObject().GetCharacterName())
        {
            CharacterManager.GetSharedInstance().GetAngelSecondGameObject().SetActive(true);
        }

        _bossTweenObject.SetActive(false);
        _panelTitle.SetActive(false);
        _mainPanel.gameObject.SetActive(true);

        for (int i = 0; i < GameObject.Find("Environment(static)").transform.childCount; i++)
        {
            if (GameObject.Find("Environment(static)").transform.GetChild(i).name == "Background")
            {
                GameObject.Find("Environment(static)").transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        bossCamera.GetComponent<Animation>().animation.Stop();
        bossCamera.transform.parent = null;
        bossCamera.transform.localPosition = Vector3.zero;
        bossCamera.transform.rotation = Quaternion.identity;
        bossCamera.GetComponent<Camera>().enabled = true;
        bossCamera.GetComponent<Animation>().enabled = true;
        bossCamera.SetActive(false);
        GetSharedInstance().SetNaviActive(true);

        // Once the HUD is back, position and sector events are checked again, using the last
        // monster killed before the boss scene.
        GameStageManager.GetSharedInstance().CheckCharacterPositionEvent();
        GameStageManager.GetSharedInstance().CheckSectorEvent(CharacterManager.GetSharedInstance().GetLastKilledMonsterBeforeBossScene());

        AudioManager.GetSharedInstance().ControllBGMVolume(Constants.SOUND_BGM_GAME, true);
        bIsPassingBossScene = true;
    }

    public void PlayWarningEffect()
    {
        PlayerObject player = CharacterManager.GetSharedInstance().GetPlayerObject();
        // Above half HP, the warning is hidden. At or below it, the particle alpha is one minus
        // the ratio, so 30 of 100 gives 0.7.
        float hp = (float)player.GetHP() / (float)player.GetHPMax();
        
        if(hp > 0.5f)
        {
            warningEffect.SetActive(false);
        }
        else
        {
            warningEffect.SetActive(true);
            warningEffect.transform.FindChild("Eff_Dead").GetComponent<ParticleSystem>().startColor = 
                new Color(warningEffect.transform.FindChild("Eff_Dead").GetComponent<ParticleSystem>().startColor.r,
                          warningEffect.transform.FindChild("Eff_Dead").GetComponent<ParticleSystem>().startColor.g,
                          warningEffect.transform.FindChild("Eff_Dead").GetComponent<ParticleSystem>().startColor.b,
                          1.0f - hp);
        }

    }

    public void PlayDamagedEffect()
    {
        // Switching the object off and on again triggers OnDisable and OnEnable, so components
        // that start on enable play again even while already running.
        damagedEffect.gameObject.SetActive(false);
        damagedEffect.gameObject.SetActive(true);
    }

    void PostEvolveMonsterKillMissionProgressToServer()
    {
    }

    /// <summary>
    /// Acts on the press edge only and skips the boss scene.
    /// </summary>
    void ButtonSkipPressed(GameObject sender, bool isPressed)
    {
        Debug.Log("ButtonSkipPressed");
        if (!isPressed)
        {
            return;
        }

        SkipBossScene();
    }

    /// <summary>
    /// Unity calls this when the app goes to the background and when it comes back. pauseStatus is
    /// not read, so either call pauses the game unless a tutorial, result, payment or shop panel is
    /// active.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {

        if(panelTutorial.gameObject.activeSelf || panelModeResult.gameObject.activeSelf
            ||panelEventResult.gameObject.activeSelf || _resultPanel.activeInHierarchy || GIS.GetPayMent()
            ||IsProcessingInApp())
        {
            return;
        }
 
        if (0.0f != Time.timeScale)
        {
            GameStageManager.GetSharedInstance().SetLastTimeScale(Time.timeScale);
        }

        GameStageManager.GetSharedInstance().SetPauseState(true);
        ProcessPauseButton(gameObject);
    }

    #region private properties

    /// <summary>
    /// Set in Awake from GameInformationStorage's shared instance and used throughout for the
    /// selected stage, the mode, skills and scores.
    /// </summary>
    GameInformationStorage GIS;

    /// <summary>
    /// The length of the combo window in seconds; ShowHitCombo sets fComboTimer to this on every
    /// hit.
    /// </summary>
    private const float kComboInterval = 30f;
    /// <summary>
    /// Seconds GetReadyToSwap waits before another character swap is allowed.
    /// </summary>
    private const float kSwapCooltime = 1f;

    private float fComboInterval = kComboInterval;

    private bool bSwapReady = true;


    #region UI object
    private UIPanel _mainPanel;
    private UIAnchor _centerAnchor;
    private UIAnchor _leftAnchor;
    private UIAnchor _rightAnchor;
    public PopupManager _popupManager;

    public GoodsShopPanelManager _inAppManager;

    // object
    private UISlider _navigatorSlider;

    private GameObject _goObject;
    private UIPanel _panelHP;


    //Monster HP
    private MonsterHP _bossHPBar;
    private MonsterHP _midBossHPBar;
    private MonsterHP _mosterHPBar;

    //Tutorial
    private GameObject _tutorialObject;

    //Stage Title
    private GameObject _panelTitle;
    private GameObject _titleTweenObject;
    private GameObject _bossTweenObject;
    private GameObject _stageClearTweenObject;
    private string _stageString;


    //Damage Label Manager
    private DamageLabelManager _damageLabelManager;

    //Pause
    private GameObject _panelPause;
    private PausePanelManager _pauseManager;

    //Continue
    private GameObject _panelContinue;
    private ContinuePanelManager _continueManager;

    // button z
    private UIButton _switchCharacterButton;

    // Character Face
    private UISprite _characterHpSprite1;
    private UISprite _characterHpSprite2;
    private UISprite _characterHpBakcgroundSprite1;
    private UISprite _characterHpBakcgroundSprite2;
    private UISprite _currentCharacterSpirte;
    private float _characterHpLength;

    //BlackSoul Counter
    private GameObject _blackSoulObject;
    private UILabel _blackSoulLabel;

    /// <summary>
    /// Counts down in Update while positive; ShowBlackSoul sets it to _soulTimerMax.
    /// </summary>
    private float _soulTimer = 0.0f;
    private float _soulTimerMax = 2.0f;

    VirtualPadManager _vpManager;
    private GameObject _waveModeObject;
    private GameObject _timeAttackModeObject;
    //combo
    private GameObject _comboObject;
    private ComboManager _comboManager;
    // right buttons
    private UIButton _pauseButton;
    private UIButton _attackButton;
    private UIButton _skillOneButton;
    private UIButton _skillTwoButton;
    private UIButton _skillThreeButton;
    private UIButton _potionButton;

    /// <summary>
    /// All three lists are ordered by skill index 0 to 2 and filled in Awake.
    /// </summary>
    private List<UIButton> _skillButtonList;
    private List<UISprite> _skillCoolDownList1;
    private List<UISprite> _skillCoolDownList2;

    //potion
    private UILabel _potionCountLabel;


    //Result
    private GameObject _resultPanel;
    private ResultPanelManager _resultManager;

    private UILabel _monsterCountLabel;
    #endregion

    /// <summary>
    /// Arrow pool for SetNavigation; it grows to the largest monster count seen and never shrinks.
    /// </summary>
    List<GameObject> monsterNavigations = new List<GameObject>();
    /// <summary>
    /// Skill index to learned state, rebuilt by InitSkill and read every frame by Update and
    /// SetSkillButtonTimer.
    /// </summary>
    Dictionary<int, bool> dictionarySkillBtnEnabledInfo = new Dictionary<int, bool>();

    //Boss Camera
    GameObject bossCamera;
    public GameObject gameObjectCamera;
    public UIPanel panelTutorial;
    GameObject boss;
    bool bIsPassingBossScene = false;

    private bool _isContinue = false;

    private bool[] bIsEndScoreBoards = new bool[3];

    /// <summary>
    /// A value of -1 means the attack button is not held. A positive value is the time of the press
    /// or of the last special attack.
    /// </summary>
    private float TIME_ATTACK_PRESSED = -1.0f;
    /// <summary>
    /// Minimum seconds between special attacks while the button is held.
    /// </summary>
    private float TIME_ATTACK_SPECIAL = 0.05f;
    /// <summary>
    /// Holds of this length or shorter count as a short press in ProcessAttackButton.
    /// </summary>
    private float TIME_ATTACK_CHECK = 0.1f;
    #endregion

    #region Label Manager
    //Label Manager
    public UIPanel panelLabel;
    public UILabel labelRemainMonster;
    public GameObject labelFriendName;
    public UISprite spriteStageClear;
    public UISprite spriteGameOver;
    public UIImageButton buttonStageNext;
    public UIImageButton buttonModeNext;
    public UIPanel panelModeResult;
    public UIImageButton buttonEventNext;
    public UIPanel panelEventResult;
    public UIPanel panelInAppConfirm;
    public UIImageButton buttonPayYes;
    public UIImageButton buttonPayNo;
    public UILabel labelPayConfirm;
    public List<String> inAppMessageStrList;

    /// <summary>
    /// ShowMonsterHP uses the boss and mid-boss fields together with the HUD's own normal bar.
    /// </summary>
    public MonsterHP HPBarBoss;
    public MonsterHP HPBarMidBoss;
    public MonsterHP HPBarMonster;

    /// <summary>
    /// Banners for RunWaveAction. They wait off screen at x 1300 and are returned there after each
    /// run.
    /// </summary>
    public GameObject waveClear;
    public GameObject waveStart;

    public UISprite spriteGold;

    public List<string> monsterNames;

    /// <summary>
    /// Awake replaces this Inspector value with the Eff_Dead object under Camera.
    /// </summary>
    public GameObject warningEffect;
    public GameObject damagedEffect;
    #endregion

    /// <summary>
    /// ProcessGameOver hides these continue widgets when the countdown ends.
    /// </summary>
    public UIImageButton buttonContinue;
    public UISprite spriteCountdown;
    public UISprite spriteContinueText;


    private Texture2D lastShopCaptureTex = null;
    bool isShotCapture = false;

    /// <summary>
    /// Hit count for the current combo; ShowHitCombo raises it, and a timeout or CancelCombo resets
    /// it to 0.
    /// </summary>
    int nComboCounter = 0;
    float fComboTimer = -1.0f;
    /// <summary>
    /// The continue countdown runs only while this timer is positive; -1 means it is stopped.
    /// </summary>
    float fContinueTimer = -1.0f;
    int nContinueCountdown = -1;


    bool bIsOnLabelFriendName;

    /// <summary>
    /// Set once game over has been handled, so the countdown and the sound do not run it again.
    /// </summary>
    bool bIsGameOver = false;

    /// <summary>
    /// Set by TimeToGoBackToMain and cleared by ProcessStageClear. It picks the clear or failure
    /// path in the results and the next button.
    /// </summary>
    bool bIsDead = false;

    /// <summary>
    /// In time attack these fields hold other values: best combo, kills, monster score and hits
    /// taken times 5500.
    /// </summary>
    private int baseScore;              //기본점수
    private int monsterScore;           //몬스터 처치점수
    private int stageScore;             //스테이지 클리어시 추가점수
    private int timeScore;              //시간점수
    private int finalScore;             //최종점수

    int difficulty;

    #region result mode variables
    private int stageKill;
    private int sumKill;
    #endregion

  

}
