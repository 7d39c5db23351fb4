/*
 * Runs the reward screen after a cleared stage. Start rolls a random bonus of gold, black souls or
 * red souls, scales it by difficulty and dungeon level, and credits it locally; Update then turns
 * the item box, and OpenBox and ShowBonusInfo reveal the bonus before showing the leave and
 * restart buttons. The gashapon popup spends red souls on a roulette that multiplies the bonus,
 * and the shop popup buys red-soul packs through the store plugin, whose callbacks post goods and
 * a payment log. selectItemType and bonusGoodsAmount, set once in SetBonusItem, are read by the
 * reveal, the roulette and every goods post, and server answers decide whether the local save is
 * credited.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ClearGashaponManager : MonoBehaviour
{
    /// <summary>
    /// Values stored in selectItemType. Gold mini and gold big share the gold icon, open animation
    /// and gold counter.
    /// </summary>
    private const int BONUS_ITEM_TYPE_GOLD_MINI = 0;
    private const int BONUS_ITEM_TYPE_GOLD_BIG = 1;
    private const int BONUS_ITEM_TYPE_BLACK_SOUL = 2;
    private const int BONUS_ITEM_TYPE_RED_SOUL = 3;

    /// <summary>
    /// Red souls one roulette spin costs. ProcessButtonYes checks it, and PostGoodsInfoToServer
    /// takes it off the posted red souls.
    /// </summary>
    private const int PRICE_RED_SOUL_GASHA = 2;

    /// <summary>
    /// Seconds the box takes to turn from 180 to 540 degrees in Update.
    /// </summary>
    private const float DURATION_BOX_ROTATE = 3.0f;
    /// <summary>
    /// Seconds the roulette strip eases, and also how long RunRoulette waits before it shows the
    /// result.
    /// </summary>
    private const float DURATION_GASHA_ROTATE = 5.0f;

    public UIPanel panelBonus;
    public UIPanel panelNumber;

    public GameObject itemBox;
    public GameObject bonusFriendInfo;
    public GameObject bonusGoodsInfo;
    public GameObject RedSoulInfo;

    public GameObject popupGashapon;
    public GameObject popupShop;
    public GameObject popupInAppConfirm;
    public GameObject popupOk;
    public GameObject popupMissGoodsOk;
    public GameObject popupQuit;

    public GameObject collSkip;

    public UIImageButton buttonGoMain_1;
    public UIImageButton buttonGoMain_2;
    public UIImageButton buttonRestart_1;
    public UIImageButton buttonRestart_2;
    public UIImageButton buttonYes;
    public UIImageButton buttonNo;
    public UIImageButton buttonBack;
    public UIImageButton buttonNext;
    public UIImageButton buttonCancel;
    public UIImageButton buttonInAppYes;
    public UIImageButton buttonInAppNo;
    public UIImageButton buttonOk;
    public UIImageButton buttonMissGoodsOk;
    public UIImageButton buttonQuitYes;
    public UIImageButton buttonQuitNo;

    /// <summary>
    /// Six buy buttons indexed 0 to 5. ProcessButtonBuy reads each button's index from the digits
    /// after "ButtonBuy" in its name, so the names must match the list order.
    /// </summary>
    public List<UIImageButton> listButtonBuy;
    /// <summary>
    /// Texts picked by fixed index for labels and popups.
    /// </summary>
    public List<string> listKoreanMessage;

    /// <summary>
    /// Found by object name in Awake, so it is set before Start calls SetBonusItem.
    /// </summary>
    GameInformationStorage GIS;

    int selectItemType;
    /// <summary>
    /// Bonus the box gave, before any roulette multiple is applied.
    /// </summary>
    int bonusGoodsAmount;
    /// <summary>
    /// Time.time when the box turn began; Update divides the time elapsed since then by
    /// DURATION_BOX_ROTATE.
    /// </summary>
    float startTime;

    /// <summary>
    /// Shop button last pressed, -1 until one is pressed; ProcessButtonInAppYes builds the product
    /// id from it.
    /// </summary>
    int buyItemIndex = -1;
    /// <summary>
    /// Red souls the pending purchase grants. It is set on a buy press and reset to 0 when payment
    /// fails.
    /// </summary>
    int buyAmount;

    /// <summary>
    /// Counts retries of the payment log, allowing one retry after a non-ok answer before it resets
    /// to 0.
    /// </summary>
    int paymentLogCounter;

    bool isRotateActionEnded = true;
    /// <summary>
    /// While false, Update wraps the two number strips under the moving roulette panel.
    /// </summary>
    bool isRouletteEnded = true;
    bool isReservedGoMain;

    void Awake()
    {
        GIS = GameObject.Find("GameInformationStorage").GetComponent<GameInformationStorage>();
    }

    void Start()
    {
        // Resets the time scale so the WaitForSeconds delays below run at normal speed.
        Time.timeScale = 1.0f;
        SetBonusItem();
        StartCoroutine(RunBoxRotation());
    }

    void Update()
    {
        // Keeps the reel endless: once a number strip falls to world y 298.75 it jumps 880 local
        // units up. Because of the else, at most one strip is moved each frame.
        if (false == isRouletteEnded)
        {
            if (GameObject.Find("NumberSprites_0").transform.position.y <= 298.75f)
            {
                GameObject.Find("NumberSprites_0").transform.localPosition = new Vector3(0, GameObject.Find("NumberSprites_0").transform.localPosition.y + 880, 0);
            }
            else if (GameObject.Find("NumberSprites_1").transform.position.y <= 298.75f)
            {
                GameObject.Find("NumberSprites_1").transform.localPosition = new Vector3(0, GameObject.Find("NumberSprites_1").transform.localPosition.y + 880, 0);
            }
        }
        if (false == isRotateActionEnded)
        {
            // Vector3.Lerp clamps its fraction at 1, so after DURATION_BOX_ROTATE seconds the
            // angle stays at 540 degrees. The quaternion y of that pose is -1, which the check
            // below waits for before it opens the box.
            itemBox.gameObject.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0, 180, 0), new Vector3(0, 540, 0), ((Time.time - startTime) / DURATION_BOX_ROTATE)));
            if (itemBox.gameObject.transform.localRotation.y == -1)
            {
                isRotateActionEnded = true;
                StartCoroutine("OpenBox");
            }
        }
        // Escape, which is the back key on mobile, opens the quit confirmation at any time.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            popupQuit.gameObject.SetActive(true);
        }
    }

    IEnumerator RunBoxRotation()
    {
        // Holds the box still for half a second, then hands the turn to Update by clearing the
        // flag.
        yield return new WaitForSeconds(0.5f);
        startTime = Time.time;
        isRotateActionEnded = false;
    }

    IEnumerator OpenBox()
    {
        // Removes the skip area and restores normal speed, so a held skip cannot speed up the
        // reveal.
        collSkip.gameObject.SetActive(false);
        Time.timeScale = 1.0f;
        // The open clip plays once here; after the reveal the idle clip is set to loop.
        itemBox.transform.animation.wrapMode = WrapMode.Once;
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_OPEN_BOX);
        // Gold boxes play open clip 00 with a gold effect. Soul boxes hide the coin, play clip 01
        // and show the smoke that matches the soul colour.
        if ((BONUS_ITEM_TYPE_GOLD_MINI == selectItemType) || (BONUS_ITEM_TYPE_GOLD_BIG == selectItemType))
        {
            itemBox.transform.animation.CrossFade("Itembox_open_00");
            yield return new WaitForSeconds(0.06f);
            itemBox.transform.FindChild("GoldEff").gameObject.SetActive(true);
        }
        else
        {
            itemBox.transform.FindChild("Coin").gameObject.SetActive(false);
            itemBox.transform.animation.CrossFade("Itembox_open_01");
            yield return new WaitForSeconds(0.06f);
            if (BONUS_ITEM_TYPE_BLACK_SOUL == selectItemType)
            {
                GameObject blackSoul = itemBox.transform.FindChild("Eff_BlackSoulSmoke").gameObject;
                // Returns the soul to the box centre each time, then eases it 0.7 forward over 1.5
                // seconds.
                blackSoul.transform.FindChild("Eff_Soul").transform.localPosition = Vector3.zero;
                blackSoul.gameObject.SetActive(true);
                TweenManager.GetSharedInstance().PositionEase(blackSoul.transform.FindChild("Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, new Vector3(0, 0, 0.7f), 1.5f, true);
            }
            else if (BONUS_ITEM_TYPE_RED_SOUL == selectItemType)
            {
                GameObject redSoul = itemBox.transform.FindChild("Eff_RedSoulSmoke").gameObject;
                redSoul.transform.FindChild("Eff_Soul").transform.localPosition = Vector3.zero;
                redSoul.gameObject.SetActive(true);
                TweenManager.GetSharedInstance().PositionEase(redSoul.transform.FindChild("Eff_Soul").gameObject, TweenManager.EaseType.EaseOutCubic, new Vector3(0, 0, 0.7f), 1.5f, true);
            }
        }

        // Gives the open effect 1.2 seconds before the box goes idle and the bonus panel appears.
        yield return new WaitForSeconds(1.2f);
        itemBox.transform.animation.wrapMode = WrapMode.Loop;
        itemBox.transform.animation.CrossFade("Itembox_idle_01");
        StartCoroutine(ShowBonusInfo());
    }

    IEnumerator ShowBonusInfo()
    {
        float ShowInfoTime = 2.0f;
        yield return new WaitForSeconds(0.5f);
        if ((BONUS_ITEM_TYPE_GOLD_MINI == selectItemType) || (BONUS_ITEM_TYPE_GOLD_BIG == selectItemType))
        {
            bonusGoodsInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>().spriteName = "Icon_Gold";
        }
        else if (BONUS_ITEM_TYPE_BLACK_SOUL == selectItemType)
        {
            bonusGoodsInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>().spriteName = "Icon_BlackSoul";
        }
        else if (BONUS_ITEM_TYPE_RED_SOUL == selectItemType)
        {
            bonusGoodsInfo.transform.FindChild("Sprite (Icon)").GetComponent<UISprite>().spriteName = "Icon_RedSoul";
        }
        // The amount label is rescaled to 25 on each showing.
        bonusGoodsInfo.transform.FindChild("Label (Amount)").GetComponent<UILabel>().text = "[f0ebdc]" + bonusGoodsAmount.ToString();
        bonusGoodsInfo.transform.FindChild("Label (Amount)").transform.localScale = new Vector3(25, 25, 25);
        bonusGoodsInfo.gameObject.SetActive(true);

        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_GAIN_ITEM_CLEAR);

        // The bonus panel stays up for ShowInfoTime (2 seconds) and is then hidden.
        yield return new WaitForSeconds(ShowInfoTime);
        bonusGoodsInfo.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        // When a friend was picked for the stage, posts the fixed friend reward (0, 20, 0) through
        // the storage's own post and shows the friend panel for the same 2 seconds.
        if (GIS.GetSelectedFriendID() != string.Empty)
        {
            GIS.PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", 0, 20, 0, "ClearGashaponManager.cs -> ShowBonusInfo");
            bonusFriendInfo.gameObject.SetActive(true);
            yield return new WaitForSeconds(ShowInfoTime);

            bonusFriendInfo.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }

        // The leave and restart buttons appear only after every panel above has been shown.
        buttonGoMain_1.gameObject.SetActive(true);
        buttonRestart_1.gameObject.SetActive(true);
    }

    IEnumerator RunRoulette()
    {
        // randVal picks the multiple: below 0.25 gives x1 (25%), below 0.75 gives x2 (50%), below
        // 0.95 gives x3 (20%), and anything else gives x4 (5%). Each step moves the strip 110
        // units further, so x3 stops at -4730.
        float randVal = UnityEngine.Random.value;
        float movingLength = 0;
        int multipleNum = 0;
        if (randVal < 0.25f)
        {
            multipleNum = 1;
            movingLength = -4510;
        }
        else if (randVal < 0.75f)
        {
            multipleNum = 2;
            movingLength = -4620;
        }
        else if (randVal < 0.95f)
        {
            multipleNum = 3;
            movingLength = -4730;
        }
        else
        {
            multipleNum = 4;
            movingLength = -4840;
        }

        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_SLOT_SPIN);
        TweenManager.GetSharedInstance().PositionEase(GameObject.Find("LongPanelObject").gameObject, TweenManager.EaseType.EaseInOutCirc, new Vector3(0, movingLength, 0), DURATION_GASHA_ROTATE, true);
        // While this is false, Update wraps the number strips as the panel passes them.
        isRouletteEnded = false;
        yield return new WaitForSeconds(DURATION_GASHA_ROTATE);
        AudioManager.GetSharedInstance().PlaySoundWithName(Constants.SOUND_SLOT_STOP);
        isRouletteEnded = true;

        string GoodsType = string.Empty;
        // The goods name placed in the result text follows the bonus kind.
        if ((BONUS_ITEM_TYPE_GOLD_MINI == selectItemType) || (BONUS_ITEM_TYPE_GOLD_BIG == selectItemType))
        {
            GoodsType = listKoreanMessage[1];
        }
        else if (BONUS_ITEM_TYPE_BLACK_SOUL == selectItemType)
        {
            GoodsType = listKoreanMessage[2];
        }
        else if (BONUS_ITEM_TYPE_RED_SOUL == selectItemType)
        {
            GoodsType = listKoreanMessage[3];
        }
        popupGashapon.transform.FindChild("Label (Info)").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[4];
        popupGashapon.transform.FindChild("Label (Info)").gameObject.SetActive(true);
        panelNumber.transform.FindChild("Sprite (Ui_Line)").gameObject.SetActive(true);
        // Posts the spin's extra goods, less its price. The result label is rewritten only when
        // the server answers ok.
        PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", false, true, GoodsType, multipleNum, "ClearGashaponManager.cs -> RunRoulette");
    }

    void ProcessButtonYes(GameObject sender)
    {
        Debug.Log("ClearGashaponManager ProcessButtonYes");
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // When the balance is too small, only the popup is closed; no spin runs and nothing is
        // posted.
        if (GIS.GetRedSoul() >= PRICE_RED_SOUL_GASHA)
        {
            // Hiding yes and no stops a second spin while this one runs.
            buttonYes.gameObject.SetActive(false);
            buttonNo.gameObject.SetActive(false);
            popupGashapon.transform.FindChild("Sprite (Ui_TextLine)").gameObject.SetActive(false);
            popupGashapon.transform.FindChild("Label").gameObject.SetActive(false);
            // Shows the balance after the spin's cost before the server answers. WaitForGoodsInfo
            // replaces it with the stored count once the post is accepted.
            RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + (GIS.GetRedSoul() - PRICE_RED_SOUL_GASHA).ToString();

            StartCoroutine(RunRoulette());
        }
        else
        {
            popupGashapon.gameObject.SetActive(false);
        }
    }

    void SetShopPopupInfo()
    {
        // Fills all six buttons from the storage's red-soul goods. Event type 0 is plain, 1 shows
        // a discount rate and sale sprite, and 2 shows a bonus rate; any other type leaves the
        // button as it was.
        for (int i = 0; i < 6; ++i)
        {
            listButtonBuy[i].transform.FindChild("Label (Amount)").GetComponent<UILabel>().text = "[f0ebdc]" + "x" + GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(i).nEventReward.ToString();
            listButtonBuy[i].transform.FindChild("Label (Price)").GetComponent<UILabel>().text = GameInformationStorage.GetSharedInstance().GetRedSoulInAppGoodsInfo(i).nEventPrice.ToString() + " " + listKoreanMessage[15];

            if (GIS.GetRedSoulInAppGoodsInfo(i).nEventType == 0)
            {
                listButtonBuy[i].transform.FindChild("Sprite (Btn_Tab02)").GetComponent<UISprite>().spriteName = "Btn_Tab02";
                listButtonBuy[i].transform.FindChild("BonusEventUI").gameObject.SetActive(false);
                listButtonBuy[i].transform.FindChild("DiscountEventUI").gameObject.SetActive(false);
            }
            else if (GIS.GetRedSoulInAppGoodsInfo(i).nEventType == 1)
            {
                listButtonBuy[i].transform.FindChild("Sprite (Btn_Tab02)").GetComponent<UISprite>().spriteName = "Btn_TabSale01";
                listButtonBuy[i].transform.FindChild("BonusEventUI").gameObject.SetActive(false);
                listButtonBuy[i].transform.FindChild("DiscountEventUI/Label").GetComponent<UILabel>().text = GIS.GetRedSoulInAppGoodsInfo(i).nEventRate.ToString() + "% OFF";
                // The sale sprite name ends in the pack's origin index.
                listButtonBuy[i].transform.FindChild("DiscountEventUI/Sprite (Ui_Sale)").GetComponent<UISprite>().spriteName = "Ui_Sale" + GIS.GetRedSoulInAppGoodsInfo(i).nOriginIndex;
                listButtonBuy[i].transform.FindChild("DiscountEventUI/Sprite (Ui_Sale)").GetComponent<UISprite>().MakePixelPerfect();
                listButtonBuy[i].transform.FindChild("DiscountEventUI").gameObject.SetActive(true);
            }
            else if (GIS.GetRedSoulInAppGoodsInfo(i).nEventType == 2)
            {
                listButtonBuy[i].transform.FindChild("Sprite (Btn_Tab02)").GetComponent<UISprite>().spriteName = "Btn_Tab02";
                listButtonBuy[i].transform.FindChild("BonusEventUI/Label").GetComponent<UILabel>().text = "[f0ebdc]+" + GIS.GetRedSoulInAppGoodsInfo(i).nEventRate.ToString() + "%";
                listButtonBuy[i].transform.FindChild("BonusEventUI").gameObject.SetActive(true);
                listButtonBuy[i].transform.FindChild("DiscountEventUI").gameObject.SetActive(false);
            }
        }
    }

    void ProcessButtonNo(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupGashapon.gameObject.SetActive(false);
        RedSoulInfo.gameObject.SetActive(false);

        buttonGoMain_1.gameObject.SetActive(true);
        buttonRestart_1.gameObject.SetActive(true);
        bonusGoodsInfo.gameObject.SetActive(true);
    }

    void ProcessButtonCancel(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupShop.gameObject.SetActive(false);
        popupGashapon.gameObject.SetActive(true);
    }

    void ProcessButtonBack(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // Page 1 shows buttons 0 to 2, and ProcessButtonNext shows buttons 3 to 5 on page 2.
        popupShop.transform.FindChild("Label (ListPage)").GetComponent<UILabel>().text = "[f0ebdc]1 / 2";
        buttonBack.gameObject.SetActive(false);
        buttonNext.gameObject.SetActive(true);
        for (int i = 0; i < 6; ++i)
        {
            if (i < 3)
                listButtonBuy[i].gameObject.SetActive(true);
            else
                listButtonBuy[i].gameObject.SetActive(false);
        }
    }

    void ProcessButtonNext(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupShop.transform.FindChild("Label (ListPage)").GetComponent<UILabel>().text = "[f0ebdc]2 / 2";
        buttonBack.gameObject.SetActive(true);
        buttonNext.gameObject.SetActive(false);
        for (int i = 0; i < 6; ++i)
        {
            if (i < 3)
                listButtonBuy[i].gameObject.SetActive(false);
            else
                listButtonBuy[i].gameObject.SetActive(true);
        }
    }

    void ProcessButtonOk(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupOk.gameObject.SetActive(false);
        popupGashapon.gameObject.SetActive(true);
    }

    void ProcessButtonMissGoodsOk(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupMissGoodsOk.gameObject.SetActive(false);
        // The scene changes only when leaving was requested. Otherwise the popup just closes.
        if (isReservedGoMain)
        {
            // _nextScene must be set before LoadScene so that the load scene moves on to the menu.
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
            SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);

            GameInformationStorage.GetSharedInstance().SetPrevStageResult(Constants.PREVIOUS_STAGE_RESULT.CLEAR);
        }
    }

    void ProcessButtonBuy(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // For example, a button named "ButtonBuy4" gives index 4. Any other name makes int.Parse
        // throw.
        buyItemIndex = int.Parse(sender.name.Replace("ButtonBuy", string.Empty));
        buyAmount = GIS.GetRedSoulInAppGoodsInfo(buyItemIndex).nEventReward;
        // Builds the confirmation from the pack's price label and buyAmount, joined with fixed
        // message entries.
        popupInAppConfirm.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[10] + " " + listButtonBuy[buyItemIndex].transform.FindChild("Label (Price)").GetComponent<UILabel>().text
            + "\n" + listKoreanMessage[3] + buyAmount + listKoreanMessage[8] + listKoreanMessage[11];

        popupShop.gameObject.SetActive(false);
        popupInAppConfirm.gameObject.SetActive(true);
    }

    void ProcessButtonInAppNo(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupInAppConfirm.gameObject.SetActive(false);
        popupShop.gameObject.SetActive(true);
    }

    /// <summary>
    /// Buys the chosen pack from the store; its answer comes to In_App_CompleteDelegate or In_App_FailedDelegate.
    /// </summary>
    void ProcessButtonInAppYes(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupInAppConfirm.gameObject.SetActive(false);
        // The store's ids run from the biggest pack (bw_redsoul_000) to the smallest.
        iOS_Plugins.BuyProduct("bw_redsoul_00" + (5 - GIS.GetRedSoulInAppGoodsInfo(buyItemIndex).nOriginIndex));
    }

    public void In_App_CompleteDelegate(string strId)
    {
        // Credits the save first, so the label refresh and the server post below both see the new
        // total.
        GIS.AddRedSoul(buyAmount);
        SetRedSoulInfo();
        RunProcessPaymentByResult(true);
    }

    public void In_App_FailedDelegate(string strId)
    {
        RunProcessPaymentByResult(false);
    }

    /// <summary>
    /// Held skip area: pressing doubles game speed and releasing restores it. OpenBox resets the
    /// speed to 1 in any case.
    /// </summary>
    void ProcessButtonSkip(GameObject sender, bool isPressed)
    {
        if (isPressed)
        {
            Time.timeScale = 2.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    public void ActiveMissGoodsPopup()
    {
        popupMissGoodsOk.gameObject.SetActive(true);
    }

    void ProcessButtonGoMain_1(GameObject sender)
    {
        Debug.Log("ProcessButtonGoMain_1");
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // Hides the bonus panel before the menu load starts.
        bonusGoodsInfo.gameObject.SetActive(false);

        SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_MENU;
        SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
    }

    void ProcessButtonGoMain_2(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupGashapon.gameObject.SetActive(false);
    }

    void ProcessButtonRestart_1(GameObject sender)
    {
        Debug.Log("ProcessButtonRestart_1");
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // A final post with no spin: isEnchantGasha is false, so every posted amount is 0.
        PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", true, false, callPos: "ClearGashaponManager.cs -> ProcessButtonRestart_1");
        RestartGame();
    }

    void ProcessButtonRestart_2(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        // With multipleNum left at 1 the extra share is 0, and a final post takes no spin price,
        // so this also posts zeros.
        PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", true, true, callPos: "ClearGashaponManager.cs -> ProcessButtonRestart_2");
        RestartGame();
    }

    void RestartGame()
    {
        // Must come first: the stage post reads the game type, difficulty, stage and dungeon
        // before the lines below change them.
        PostChangedInfoToServer();
        GIS.SetSelectedFriendID(string.Empty);
        // Time attack resets to easy and wave games to hard, with the current dungeon and stage
        // set to -2 and -1 respectively. Other game types keep their settings.
        if (GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK)
        {
            GIS.SetCurrentDifficulty((int)Constants.GAME_DIFFICULTY.EASY);
            GIS.SetCurrentDungeonForDifficulty(GIS.GetStageDifficulty(), -2);
            GIS.SetCurrentStageForDifficulty(GIS.GetStageDifficulty(), -2);
        }
        else if (GIS.GetGameType() == Constants.GAME_TYPE.WAVEGAME)
        {
            GIS.SetCurrentDifficulty((int)Constants.GAME_DIFFICULTY.HARD);
            GIS.SetCurrentDungeonForDifficulty(GIS.GetStageDifficulty(), -1);
            GIS.SetCurrentStageForDifficulty(GIS.GetStageDifficulty(), -1);
        }
        // Multi games restart without this scene load.
        if (false == GIS.GetIsMultiGame())
        {
            SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
            SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
        }
    }

    void ProcessButtonQuitNo(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        popupQuit.gameObject.SetActive(false);
    }
    void ProcessButtonQuitYes(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");
        Application.Quit();
    }
    ///////////////////////[결제]
    public void RunProcessPaymentByResult(bool isPaySuccess)
    {
        // Sets a default text that both branches below overwrite.
        popupOk.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[4];
        popupOk.gameObject.SetActive(true);
        if (isPaySuccess)
        {
            // After a purchase, sends buyAmount as red souls to the server and logs the purchase
            // with the same amount.
            GIS.PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", 0, 0, buyAmount);
            PostPaymentLogInfoToServer("http://203.0.113.10/tarak/purchaselog.php", buyAmount);
            popupOk.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[13];
        }
        else
        {
            // Zeroing buyAmount means a late success callback cannot reuse the failed purchase's
            // amount.
            buyAmount = 0;
            popupOk.transform.FindChild("Label").GetComponent<UILabel>().text = "[f0ebdc]" + listKoreanMessage[12];
            popupOk.gameObject.SetActive(true);
        }
    }

    private void PostPaymentLogInfoToServer(string url, int payCode)
    {
        // Sends {"0": {"id", "purchase"}} as JSON, AES-encrypted in the "datas" form field.
        Hashtable hs = new Hashtable();
        WWWForm form = new WWWForm();

        hs.Add("id", GameInformationStorage.GetSharedInstance().GetUserID());
        hs.Add("purchase", payCode);

        Hashtable resultHs = new Hashtable();
        resultHs.Add("0", hs);
        string jsonString = JSONPaser.Encoding(resultHs);

        form.AddField("datas", Encoder.AES_encrypt(jsonString));
        WWW req = new WWW(url, form);

        StartCoroutine(WaitForPaymentLogInfo(req, payCode));
    }

    IEnumerator WaitForPaymentLogInfo(WWW www, int payCode)
    {
        yield return www;
        string responseString = Encoder.AES_decrypt(www.text);
        // Any answer other than "ok" posts the log once more. A second failure gives up and resets
        // the counter, so there is at most one retry per purchase.
        if (responseString == "ok")
        {
            paymentLogCounter = 0;
        }
        else
        {
            if (paymentLogCounter == 0)
            {
                PostPaymentLogInfoToServer("http://203.0.113.10/tarak/purchaselog.php", payCode);
                paymentLogCounter = paymentLogCounter + 1;
            }
            else
            {
                paymentLogCounter = 0;
            }
        }
    }
    ///////////////////////[보너스 재화]
    void SetBonusItem()
    {
        // bonusVal picks the kind: below 0.75 gives gold mini (75%), below 0.95 black souls (20%),
        // below 0.98 gold big (3%), and anything else red souls (2%). Random.Range on ints
        // excludes its upper bound, so gold mini draws 25 to 29.
        float bonusVal = UnityEngine.Random.value;
        int dungeonLevel = GetDungeonLevel();
        float bonusMultipleVal = 0.0f;

        // The difficulty factor is looked up by the stage difficulty and must exist for every
        // difficulty index.
        bonusMultipleVal = Constants.bonusValOfDifficulty[GIS.GetStageDifficulty()];

        if (bonusVal < 0.75f)
        {
            selectItemType = BONUS_ITEM_TYPE_GOLD_MINI;
            bonusGoodsAmount = UnityEngine.Random.Range(25, 30);
            // Truncated after scaling. For example, 27 with a factor of 1.5 and level 4 gives 162;
            // a dungeon level of 0 makes the bonus 0.
            bonusGoodsAmount = (int)(bonusGoodsAmount * bonusMultipleVal * dungeonLevel);
            // Adds to the stored value and then reloads the storage, so GIS sees the new total
            // before any later post or purchase.
            int plusGold = ((int)DefineManager.Instance().GetDefine(DefineType.UserGold)) + bonusGoodsAmount;
            DefineManager.Instance().SetDefine(DefineType.UserGold, plusGold);

            GIS.ReloadData();
        }
        else if (bonusVal < 0.95f)
        {
            selectItemType = BONUS_ITEM_TYPE_BLACK_SOUL;
            bonusGoodsAmount = UnityEngine.Random.Range(10, 13);
            bonusGoodsAmount = (int)(bonusGoodsAmount * bonusMultipleVal * dungeonLevel);
            int plusBlackSoul = ((int)DefineManager.Instance().GetDefine(DefineType.UserBlackSoul)) + bonusGoodsAmount;
            DefineManager.Instance().SetDefine(DefineType.UserBlackSoul, plusBlackSoul);

            GIS.ReloadData();
        }
        else if (bonusVal < 0.98f)
        {
            selectItemType = BONUS_ITEM_TYPE_GOLD_BIG;
            bonusGoodsAmount = UnityEngine.Random.Range(60, 70);
            bonusGoodsAmount = (int)(bonusGoodsAmount * bonusMultipleVal * dungeonLevel);
            int plusGold = ((int)DefineManager.Instance().GetDefine(DefineType.UserGold)) + bonusGoodsAmount;
            DefineManager.Instance().SetDefine(DefineType.UserGold, plusGold);

            GIS.ReloadData();
        }
        else
        {
            selectItemType = BONUS_ITEM_TYPE_RED_SOUL;
            bonusGoodsAmount = UnityEngine.Random.Range(1, 10);
            bonusGoodsAmount = (int)(bonusGoodsAmount * bonusMultipleVal * dungeonLevel);
            int plusRedSoul = ((int)DefineManager.Instance().GetDefine(DefineType.UserRedSoul)) + bonusGoodsAmount;
            DefineManager.Instance().SetDefine(DefineType.UserRedSoul, plusRedSoul);

            GIS.ReloadData();
        }
    }

    int GetDungeonLevel()
    {
        // Game types other than the three handled here give 0, and that zeroes the bonus.
        int DungeonLevel = 0;
        int selectedStage = GIS.GetSelectedDungeonStage();
        int selectedDungeon = GIS.GetSelectedDungeonIndex();
        if (Constants.GAME_TYPE.STAGE == GIS.GetGameType())
        {
            // Nine dungeons per stage, counted from 1. For example, stage 1, dungeon 3 gives 13.
            DungeonLevel = (selectedStage * 9) + selectedDungeon + 1;
        }
        else if (Constants.GAME_TYPE.WAVEGAME == GIS.GetGameType())
        {
            // Wave level grows with the last monster group reached; time attack level grows with
            // the monsters killed. Both are truncated to int.
            DungeonLevel = (int)(Constants.waveRewardLevelBaseVal + (Constants.waveRewardMultipleVal * GIS.GetLastMonsterGroup()));
        }
        else if (Constants.GAME_TYPE.TIMEATTACK == GIS.GetGameType())
        {
            DungeonLevel = (int)(Constants.timeAttackRewardLevelBaseVal + (Constants.timeAttackRewardMultipleVal * (float)GIS.GetMonsterKillCntForTimeAttack()));
        }

        return DungeonLevel;
    }

    void SetAndShowRedSoulInfo()
    {
        RedSoulInfo.gameObject.SetActive(true);
        // Unlike SetRedSoulInfo, this one also makes the panel visible.
        RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + GIS.GetRedSoul();
    }

    public void SetRedSoulInfo()
    {
        // The label is refreshed only while the panel is visible.
        if (RedSoulInfo.gameObject.activeSelf)
        {
            RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + GIS.GetRedSoul();
        }
    }

    /// <summary>
    /// Posts the goods that the roulette adds (isEnchantGasha: the bonus's extra share at multipleNum, less the
    /// spin's red souls) to the game server; the box's own bonus is saved at Start. A final post, made as the
    /// scene is left, carries no spin. goodsType names the bonus in the result text.
    /// </summary>
    public void PostGoodsInfoToServer(string url, bool isFinalPost, bool isEnchantGasha, string goodsType ="", int multipleNum = 1, string callPos = "")
    {
        // For example, a bonus of 40 at x3 posts an extra 80. The box's own 40 was already
        // credited in SetBonusItem.
        int extra = isEnchantGasha ? bonusGoodsAmount * (multipleNum - 1) : 0;
        int plusGold = (BONUS_ITEM_TYPE_GOLD_MINI == selectItemType || BONUS_ITEM_TYPE_GOLD_BIG == selectItemType) ? extra : 0;
        int plusBlackSoul = (BONUS_ITEM_TYPE_BLACK_SOUL == selectItemType) ? extra : 0;
        int plusRedSoul = (BONUS_ITEM_TYPE_RED_SOUL == selectItemType) ? extra : 0;
        // A red-soul bonus nets its extra against the spin's price, so a bonus of 5 at x2 posts 5
        // - 2 = 3.
        if (isEnchantGasha && !isFinalPost)
            plusRedSoul -= PRICE_RED_SOUL_GASHA;

        // The answer to a final post comes after this scene has gone, so the kept storage waits for it.
        MonoBehaviour waiter = isFinalPost ? (MonoBehaviour)GIS : this;
        // The same three amounts are handed to the waiter, so the save is credited with exactly
        // what was posted.
        waiter.StartCoroutine(WaitForGoodsInfo(GIS.PostGoodsToServer(url, plusGold, plusBlackSoul, plusRedSoul), isFinalPost, isEnchantGasha, goodsType, multipleNum, plusGold, plusBlackSoul, plusRedSoul, callPos));
    }

    /// <summary>
    /// Once the server has stored the post, adds its goods to the save and shows the roulette's result; when it
    /// has not, the goods are not given and the missed-goods popup says so.
    /// </summary>
    public IEnumerator WaitForGoodsInfo(WWW www, bool isFinalPost, bool isEnchantGasha, string GoodsType,int multipleNum, int plusGold, int plusBlackSoul, int plusRedSoul, string callPos)
    {
        yield return www;
        string responseString = Encoder.AES_decrypt(www.text);
        GIS.PrintForFalg("PostGoodsInfoToServer result : " + responseString + "   callPos : " + callPos);
        // A failed final post is dropped without a popup, because this scene is no longer showing.
        if (responseString != "ok")
        {
            if (!isFinalPost)
                ActiveMissGoodsPopup();
            yield break;
        }

        GIS.AddGold(plusGold);
        GIS.AddBlackSoul(plusBlackSoul);
        GIS.AddRedSoul(plusRedSoul);
        if (isEnchantGasha && !isFinalPost)
        {
            // Refreshes the balance from the save, then shows the full total including the box's
            // share. For example, 40 at x3 reads "120 (x3)".
            RedSoulInfo.GetComponentInChildren<UILabel>().text = "[f0ebdc]" + GIS.GetRedSoul();
            popupGashapon.transform.FindChild("Label (Info)").GetComponent<UILabel>().text = "[f0ebdc]" + GoodsType + " " + bonusGoodsAmount * multipleNum + " (x" + multipleNum + ")";
        }
    }

    private void PostPotionInfo()
    {
        // Posts both potion counts, index 0 and then index 1.
        PostPotionInfoToServer("http://203.0.113.10/tarak/CommonItemTable.php", 0);
        PostPotionInfoToServer("http://203.0.113.10/tarak/CommonItemTable.php", 1);
    }

    /// <summary>
    /// Posts the count of one potion (0 HP potions, 1 resurrections).
    /// </summary>
    public void PostPotionInfoToServer(string url, int potionIndex)
    {
        Hashtable hs = new Hashtable();
        hs.Add("potion", potionIndex);
        hs.Add("count", GIS.GetPotion(potionIndex));
        // The count is read when the post is built, not when the answer arrives.
        StartCoroutine(WaitForPotionInfo(GIS.PostRecordToServer(url, hs)));
    }

    public IEnumerator WaitForPotionInfo(WWW www)
    {
        yield return www;
        // Only logs the answer and any error; nothing is retried.
        GIS.PrintForFalg("PostPotionInfoToServer result : " + Encoder.AES_decrypt(www.text) + (www.error != null ? "   error : " + www.error : ""));
    }

    /// <summary>
    /// Posts the game mode and the difficulty, act and floor of the stage played.
    /// </summary>
    public void PostStageInfoToServer(string url)
    {
        Hashtable hs = new Hashtable();
        // Read when the post is built, which is why RestartGame calls this before it changes the
        // difficulty and stage.
        hs.Add("gametype", GIS.GetGameType());
        hs.Add("difficulty", GIS.GetStageDifficulty());
        hs.Add("stage", GIS.GetSelectedDungeonStage());
        hs.Add("dungeon", GIS.GetSelectedDungeonIndex());
        StartCoroutine(WaitForStageInfo(GIS.PostRecordToServer(url, hs)));
    }

   public IEnumerator WaitForStageInfo(WWW www)
    {
        yield return www;
        // Only logs the answer and any error; nothing is retried.
        GIS.PrintForFalg("PostStageInfoToServer result : " + Encoder.AES_decrypt(www.text) + (www.error != null ? "   error : " + www.error : ""));
    }

    public void PostChangedInfoToServer()
    {
        // Stage info is posted first, then both potion counts.
        PostStageInfoToServer("http://203.0.113.10/tarak/CommonTable.php");
        PostPotionInfo();
    }
}
