/*
 * Runs a horizontal swipe carousel of three game-mode buttons that share one parent, modeBtns,
 * whose local x rests at 0 for stage, 500 for wave and -500 for time attack. Dragging any button
 * shifts the parent and adds to fDeltaBtnDistX. On release, the press handler of the pressed
 * button picks a target mode from the total distance or the last drag step and tweens there.
 * SetCurrentCenterMode runs as a coroutine after the tween time and then updates
 * currentCenterMode, the navigation dots, the explanation text and the dark overlays. A click
 * confirms a mode only when no drag is pending and that mode is centred at its exact resting x.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwipeMenuManager : MonoBehaviour {
    public UIPanel panelModeSelect;

    public GameObject modeBtns;
    public UIImageButton buttonModeSingle;
    public UIImageButton buttonModeWave;
    public UIImageButton buttonModeTimeAttack;

    private const float SWIPE_TOUCH_ALLOW_DURATION = 0.6f;
    /// <summary>
    /// Length in seconds of the row tween. It is also the delay before SetCurrentCenterMode commits
    /// the new mode, and the fade time when a mode is confirmed.
    /// </summary>
    private const float MODE_TWEEN_DURATION = 0.5f;

    private TweenManager tm;
    /// <summary>
    /// Sum of horizontal drag steps since the last release. Nonzero means a swipe is in progress,
    /// which blocks clicks and makes the release handlers choose a target; it is reset to 0 after
    /// each release.
    /// </summary>
    private float fDeltaBtnDistX;
    /// <summary>
    /// Last single drag step in x, used as a flick. A step beyond ±20 switches mode even when the
    /// total distance is under 250.
    /// </summary>
    private float fDragDiffX;
    /// <summary>
    /// The mode that is settled in the centre. It changes only when SetCurrentCenterMode finishes,
    /// so during a tween it still holds the previous mode.
    /// </summary>
    private Constants.GAME_TYPE currentCenterMode;

    /// <summary>
    /// Index 1 is shown for stage, 0 for wave and 2 for time attack; literal backslash-n sequences
    /// become line breaks.
    /// </summary>
    public List<string> modeExplainTexts;

    void Awake()
    {
        tm = TweenManager.GetSharedInstance();
        currentCenterMode = GameInformationStorage.GetSharedInstance().GetGameType();
        InitCurrentModePosition();

        /*
         * SetActiveCenterWall() is executed after SetCurrentCenterMode().
         * So it should be sure that the active wall object is so center object even though StartCoroutine() is executed.
         */
        StartCoroutine(SetCurrentCenterMode(currentCenterMode, false));
        // With isTween false the coroutine still yields once, so its body runs after this line.
        // Calling here gives correct overlays in the first frame, and the coroutine's later call
        // gives the same result because currentCenterMode is already set.
        SetActiveCenterWall();
    }

    void Start()
    {
        // One finger only, so a single touch drives the drag deltas.
        Input.multiTouchEnabled = false;

        UIEventListener.Get(buttonModeSingle.gameObject).onPress += ProcessButtonModeSinglePress;
        UIEventListener.Get(buttonModeSingle.gameObject).onClick += ProcessButtonModeSingleClick;
        UIEventListener.Get(buttonModeWave.gameObject).onPress += ProcessButtonModeWavePress;
        UIEventListener.Get(buttonModeWave.gameObject).onClick += ProcessButtonModeWaveClick;
        UIEventListener.Get(buttonModeTimeAttack.gameObject).onPress += ProcessButtonModeTimeAttackPress;
        UIEventListener.Get(buttonModeTimeAttack.gameObject).onClick += ProcessButtonModeTimeAttackClick;

        // All three buttons share one drag handler, so dragging any of them moves the whole row.
        UIEventListener.Get(buttonModeSingle.gameObject).onDrag += ProcessButtonModeDrag;
        UIEventListener.Get(buttonModeWave.gameObject).onDrag += ProcessButtonModeDrag;
        UIEventListener.Get(buttonModeTimeAttack.gameObject).onDrag += ProcessButtonModeDrag;
    }


    /// <summary>
    /// Snaps the row to the resting x of the stored mode; for example, wave puts the parent at 500,
    /// which centres the wave button.
    /// </summary>
    void InitCurrentModePosition()
    {
        switch (currentCenterMode)
        {
            case Constants.GAME_TYPE.STAGEGAME:
                modeBtns.transform.localPosition = new Vector3(0f, -27, 0f);
                break;

            case Constants.GAME_TYPE.WAVEGAME:
                modeBtns.transform.localPosition = new Vector3(500f, -27f, 0f);
                break;
            
            case Constants.GAME_TYPE.TIMEATTACK:
                modeBtns.transform.localPosition = new Vector3(-500f, -27f, 0f);
                break;
        }
    }

    /// <summary>
    /// The centred button's "Sprite (Bg_Black)" overlay is hidden (false) and the other two are
    /// shown.
    /// </summary>
    void SetActiveCenterWall()
    {
        switch (currentCenterMode)
        {
            case Constants.GAME_TYPE.STAGEGAME:
                SetActiveButtonWall(false, true, true);
                break;

            case Constants.GAME_TYPE.WAVEGAME:
                SetActiveButtonWall(true, false, true);
                break;

            case Constants.GAME_TYPE.TIMEATTACK:
                SetActiveButtonWall(true, true, false);
                break;
        }
    }

    void SetActiveButtonWall(bool isActiveBtnSingleWall, bool isActiveBtnWaveWall, bool isActiveBtnTimeAttackWall)
    {
        buttonModeSingle.transform.FindChild("Sprite (Bg_Black)").gameObject.SetActive(isActiveBtnSingleWall);
        buttonModeWave.transform.FindChild("Sprite (Bg_Black)").gameObject.SetActive(isActiveBtnWaveWall);
        buttonModeTimeAttack.transform.FindChild("Sprite (Bg_Black)").gameObject.SetActive(isActiveBtnTimeAttackWall);
    }

    void ProcessButtonModeSingleClick(GameObject sender) 
    {
        // A pending drag distance means this release ends a swipe, not a selection.
        if (fDeltaBtnDistX != 0)
            return;

        if (currentCenterMode == Constants.GAME_TYPE.STAGEGAME)
        {
            // The row must sit exactly at 0, so a click during a drag or an unfinished move does
            // nothing.
            if (modeBtns.transform.localPosition.x == 0)
            {
                GameInformationStorage.GetSharedInstance().SetGameType(Constants.GAME_TYPE.STAGEGAME);
                // Stores the chosen type, then fades out the mode panel through the AutoFade
                // object, which is looked up by name.
                GameObject.Find("AutoFade").GetComponent<AutoFade>().SwitchModeSelectPanel(false, MODE_TWEEN_DURATION, panelModeSelect);
            }
        }
    }

    void ProcessButtonModeWaveClick(GameObject sender)
    {
        if (fDeltaBtnDistX != 0)
            return;

        if (currentCenterMode == Constants.GAME_TYPE.WAVEGAME)
        {
            if (modeBtns.transform.localPosition.x == 500f)
            {
                GameInformationStorage.GetSharedInstance().SetGameType(Constants.GAME_TYPE.WAVEGAME);
                GameObject.Find("AutoFade").GetComponent<AutoFade>().SwitchModeSelectPanel(false, MODE_TWEEN_DURATION, panelModeSelect);
            }
        }
    }

    void ProcessButtonModeTimeAttackClick(GameObject sender)
    {
        if (fDeltaBtnDistX != 0)
            return;

        if (currentCenterMode == Constants.GAME_TYPE.TIMEATTACK)
        {
            if (modeBtns.transform.localPosition.x == -500f)
            {
                GameInformationStorage.GetSharedInstance().SetGameType(Constants.GAME_TYPE.TIMEATTACK);
                GameObject.Find("AutoFade").GetComponent<AutoFade>().SwitchModeSelectPanel(false, MODE_TWEEN_DURATION, panelModeSelect);
            }
        }
    }

    /// <summary>
    /// Left to right the row is wave, single, time attack. Releasing the middle button therefore
    /// moves toward the neighbour that the swipe direction brings in, depending on which mode was
    /// centred.
    /// </summary>
    void ProcessButtonModeSinglePress(GameObject sender, bool isPressed) 
    {
        if (!isPressed)
        {
            if (fDeltaBtnDistX != 0)
            {
                // For example, a total of -300 passes; a total of -100 with a last step of -25
                // passes as a flick; a total of -100 with a last step of -5 falls through and
                // snaps to single.
                if (fDeltaBtnDistX < -250f || fDragDiffX < -20f)
                {
                    if (currentCenterMode == Constants.GAME_TYPE.WAVEGAME)
                        TweenToSingleMode();
                    else
                        TweenToTimeAttackMode();
                }
                else if (fDeltaBtnDistX > 250f || fDragDiffX > 20f)
                {
                    if (currentCenterMode == Constants.GAME_TYPE.TIMEATTACK)
                        TweenToSingleMode();
                    else
                        TweenToWaveMode();
                }
                else
                    TweenToSingleMode();

                // Cleared so the next drag starts from zero and clicks are accepted again.
                fDeltaBtnDistX = 0;
                fDragDiffX = 0;
            }
        } 
    }

    /// <summary>
    /// Wave is the leftmost button, so only a leftward swipe moves to single, and any other release
    /// settles on wave.
    /// </summary>
    void ProcessButtonModeWavePress(GameObject sender, bool isPressed)
    {
        if (!isPressed)
        {
            if (fDeltaBtnDistX != 0)
            {
                if (fDeltaBtnDistX < -250f || fDragDiffX < -20f)
                    TweenToSingleMode();
                else
                    TweenToWaveMode();

                fDeltaBtnDistX = 0;
                fDragDiffX = 0;
            }
        }
    }

    /// <summary>
    /// Time attack is the rightmost button, so only a rightward swipe moves to single.
    /// </summary>
    void ProcessButtonModeTimeAttackPress(GameObject sender, bool isPressed)
    {
        if (!isPressed)
        {
            if (fDeltaBtnDistX != 0)
            {
                if (fDeltaBtnDistX > 250f || fDragDiffX > 20f)
                    TweenToSingleMode();
                else
                    TweenToTimeAttackMode();

                fDeltaBtnDistX = 0;
                fDragDiffX = 0;
            }
        }
    }

    /// <summary>
    /// All overlays show during the move unless single is already centred. The explanation is
    /// hidden until SetCurrentCenterMode reveals it after the tween time.
    /// </summary>
    void TweenToSingleMode()
    {
        if (currentCenterMode != Constants.GAME_TYPE.STAGEGAME)
            SetActiveButtonWall(true, true, true);

        tm.PositionEase(modeBtns, TweenManager.EaseType.EaseOutCubic, new Vector3(0, -27, 0), MODE_TWEEN_DURATION, true, null);
        panelModeSelect.transform.FindChild("ModeExplanation").gameObject.SetActive(false);
        StartCoroutine(SetCurrentCenterMode(Constants.GAME_TYPE.STAGEGAME, true));
    }

    void TweenToWaveMode()
    {
        if (currentCenterMode != Constants.GAME_TYPE.WAVEGAME)
            SetActiveButtonWall(true, true, true);

        tm.PositionEase(modeBtns, TweenManager.EaseType.EaseOutCubic, new Vector3(500f, -27, 0), MODE_TWEEN_DURATION, true, null);
        panelModeSelect.transform.FindChild("ModeExplanation").gameObject.SetActive(false);
        StartCoroutine(SetCurrentCenterMode(Constants.GAME_TYPE.WAVEGAME, true));
    }

    void TweenToTimeAttackMode()
    {
        if (currentCenterMode != Constants.GAME_TYPE.TIMEATTACK)
            SetActiveButtonWall(true, true, true);

        tm.PositionEase(modeBtns, TweenManager.EaseType.EaseOutCubic, new Vector3(-500, -27, 0), MODE_TWEEN_DURATION, true, null);
        panelModeSelect.transform.FindChild("ModeExplanation").gameObject.SetActive(false);
        StartCoroutine(SetCurrentCenterMode(Constants.GAME_TYPE.TIMEATTACK, true));
    }

    /// <summary>
    /// The limit is checked on the position before the step is added, so one step can carry |x|
    /// past 565. After that, no drag moves the row until a tween resets it.
    /// </summary>
    void ProcessButtonModeDrag(GameObject sender, Vector2 diff) 
    {
        fDragDiffX = diff.x;
        fDeltaBtnDistX += fDragDiffX;

        if (Mathf.Abs(modeBtns.transform.localPosition.x) <= 565f)
            modeBtns.transform.localPosition = new Vector3(modeBtns.transform.localPosition.x + diff.x, -27, 0);
    }

    /// <summary>
    /// Commits a centre mode. It waits the tween length when animating and one frame otherwise,
    /// then rewrites the UI for gameType.
    /// </summary>
    IEnumerator SetCurrentCenterMode(Constants.GAME_TYPE gameType, bool isTween)
    {
        if (isTween == true)
            yield return new WaitForSeconds(MODE_TWEEN_DURATION);
        else
            yield return new WaitForSeconds(0f);

        currentCenterMode = gameType;
        
        // All three dots are first reset to Ui_Navigation01, and the switch then marks only the
        // chosen one with Ui_Navigation02.
        panelModeSelect.transform.FindChild("Sprite (Ui_Navi_Single)").GetComponent<UISprite>().spriteName = "Ui_Navigation01";
        panelModeSelect.transform.FindChild("Sprite (Ui_Navi_TimeAttack)").GetComponent<UISprite>().spriteName = "Ui_Navigation01";
        panelModeSelect.transform.FindChild("Sprite (Ui_Navi_Wave)").GetComponent<UISprite>().spriteName = "Ui_Navigation01";

        switch (gameType)
        {
            case Constants.GAME_TYPE.STAGEGAME:
                panelModeSelect.transform.FindChild("Sprite (Ui_Navi_Single)").GetComponent<UISprite>().spriteName = "Ui_Navigation02";
                panelModeSelect.transform.FindChild("ModeExplanation/Label (ModeExplanation)").GetComponent<UILabel>().text = modeExplainTexts[1].Replace("\\n", "\n");
                break;
            
            case Constants.GAME_TYPE.WAVEGAME:
                panelModeSelect.transform.FindChild("Sprite (Ui_Navi_Wave)").GetComponent<UISprite>().spriteName = "Ui_Navigation02";
                panelModeSelect.transform.FindChild("ModeExplanation/Label (ModeExplanation)").GetComponent<UILabel>().text = modeExplainTexts[0].Replace("\\n", "\n");
                break;
                
            case Constants.GAME_TYPE.TIMEATTACK:
                panelModeSelect.transform.FindChild("Sprite (Ui_Navi_TimeAttack)").GetComponent<UISprite>().spriteName = "Ui_Navigation02";
                panelModeSelect.transform.FindChild("ModeExplanation/Label (ModeExplanation)").GetComponent<UILabel>().text = modeExplainTexts[2].Replace("\\n", "\n");
                break;
        }

        // Overlays and the explanation panel are restored last, after currentCenterMode and the
        // text are set.
        SetActiveCenterWall();
        panelModeSelect.transform.FindChild("ModeExplanation").gameObject.SetActive(true);
    }
        
}
