/*
 * Runs a paged tutorial panel that the player steps through with Back, Next and Close buttons. On
 * start it records each pointer sprite's and skill icon's depth and hides them all with depth -1.
 * It then gathers owned skills whose "tutorialSkill_" PlayerPrefs key is still empty. Based on the
 * PlayTutorial define, it opens a base stage for values 0, 1 or 2, otherwise skill pages if any
 * were gathered, otherwise it exits. Every page change goes through SetTutorialWindow, which
 * resets buttons and depths before showing one page. Close saves progress, then either moves on to
 * skill pages or hands control back to GameUIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Base stages share one page index space: FIRST uses pages 0 to 4, SECOND page 5 and THIRD
    /// pages 6 and 7. SKILL_TYPE instead indexes into tutorialTargetSkillIndexList.
    /// </summary>
    public enum TUTORIAL_TYPE
    {
        BASE_TYPE_FIRST,  
        BASE_TYPE_SECOND,
        BASE_TYPE_THIRD,
        SKILL_TYPE
    }

    public UIImageButton buttonBack;
    public UIImageButton buttonNext;
    public UIImageButton buttonClose;
    public UILabel labelInfo;
    public UISprite spriteInfo;
    public UISprite spriteSkillName;
    public UISprite spriteHPBar;
    public GameObject spriteCombo;

    /// <summary>
    /// Indexed by base page number, in step with infoSpriteFilenames, so it needs an entry for
    /// every base page up to 7.
    /// </summary>
    public List<UISprite> pointSpriteList;
    /// <summary>
    /// Slots 0 to 2 are Amos skills and slots 3 to 5 are Andra skills; the code reaches six entries
    /// by index.
    /// </summary>
    public List<UISprite> skillIconSpriteList;
    public List<string> skillInfoTextList;

    TUTORIAL_TYPE currentTutorialType;
    /// <summary>
    /// For base stages this is the absolute page number; for SKILL_TYPE it is a position in
    /// tutorialTargetSkillIndexList.
    /// </summary>
    int currentTutorialIndex;
    string[] infoSpriteFilenames = new string[]
    {
        "Ui_MoveController",
        "Ui_MoveController02",
        "Btn_Attack01",
        "Btn_Attack02",
        "Ui_potion",
        "Ui_PlayerChange01",
        "Ui_Combo",
        "Ui_Pause",
    };

    /// <summary>
    /// Skill slots (0 to 5) still waiting for a tutorial, each added at most once.
    /// </summary>
    List<int> tutorialTargetSkillIndexList = new List<int>();
    /// <summary>
    /// Original depths saved at start, parallel by index to pointSpriteList and
    /// skillIconSpriteList, so a page can restore exactly one sprite.
    /// </summary>
    List<int> pointSpriteDepthList = new List<int>();
    List<int> skillIconSpriteDepthList = new List<int>();

    void Awake()
    {
        // Registered in Awake so the handlers exist before Start opens the first page.
        UIEventListener.Get(buttonBack.gameObject).onClick += ProcessButtonBack;
        UIEventListener.Get(buttonNext.gameObject).onClick += ProcessButtonNext;
        UIEventListener.Get(buttonClose.gameObject).onClick += ProcessButtonClose;
	}

    void Start()
    {
        // Depths must be saved before anything sets them to -1, or the original values are lost.
        GetPointSpritesDepth();
        GetSkillIconSpritesDepth();

        // Must run before StartTutorial, because SetTutorialProgress reads the gathered list to
        // decide whether skill pages exist.
        CheckeBuyingNewSkill();

        StartTutorial();
    }

    void GetPointSpritesDepth()
    {
        for (int i = 0; i < pointSpriteList.Count; i++ )
        {
            // Read before the loop below hides the sprites, so every saved value is the editor
            // depth.
            pointSpriteDepthList.Add(pointSpriteList[i].GetComponent<UISprite>().depth);
        }
        foreach (UISprite sprite in pointSpriteList)
        {
            sprite.depth = -1;
        }
    }

    void GetSkillIconSpritesDepth()
    {
        foreach (UISprite sprite in skillIconSpriteList)
        {
            skillIconSpriteDepthList.Add(sprite.GetComponent<UISprite>().depth);
            sprite.GetComponent<UISprite>().depth = -1;
        }
    }

    void StartTutorial()
    {
        // Sets the HP pointer sprite and shows only the current character's three skill icons;
        // skill pages later override this for the skill being shown.
        if (GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS)
        {
            pointSpriteList[5].spriteName = "Ui_PlayerHp01";

            for (int i = 0; i < 6; i++ )
            {
                if (i < 3)
                {
                    skillIconSpriteList[i].gameObject.SetActive(true);
                }
                else
                {
                    skillIconSpriteList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            pointSpriteList[5].spriteName = "Ui_PlayerHp02";

            for (int i = 0; i < 6; i++ )
            {
                if (i < 3)
                {
                    skillIconSpriteList[i].gameObject.SetActive(false);
                }
                else
                {
                    skillIconSpriteList[i].gameObject.SetActive(true);
                }
            }
        }
        SetTutorialProgress();
    }

    void CheckeBuyingNewSkill()
    {
        // Check Amos
        for (int i = 0; i < 3; i++)
        {
            // A skill qualifies when its entry is positive and no "clear" has been stored for its
            // slot; Andra slots are offset by 3 so both characters share one key range.
            if (GameInformationStorage.GetSharedInstance().GetAmosSkillList()[i] > 0 &&
                PlayerPrefs.GetString("tutorialSkill_" + i) == string.Empty &&
                !tutorialTargetSkillIndexList.Contains(i))
            {
                tutorialTargetSkillIndexList.Add(i);
            }
        }

        // Check Andra
        for (int i = 0; i < 3; i++)
        {
            if (GameInformationStorage.GetSharedInstance().GetAndraSkillList()[i] > 0 &&
                PlayerPrefs.GetString("tutorialSkill_" + (i + 3)) == string.Empty &&
                !tutorialTargetSkillIndexList.Contains(i + 3))
            {
                tutorialTargetSkillIndexList.Add(i + 3);
            }
        }
    }

    void SetTutorialProgress()
    {
        // Values 0 to 2 each start a fixed base stage at its first page; any other value falls
        // through to the skill pages or an exit.
        if ((int)DefineManager.Instance().GetDefine(DefineType.PlayTutorial) == 0)
        {
            currentTutorialType = TUTORIAL_TYPE.BASE_TYPE_FIRST;
            currentTutorialIndex = 0;
            SetTutorialWindow();
        }
        else if ((int)DefineManager.Instance().GetDefine(DefineType.PlayTutorial) == 1)
        {
            currentTutorialType = TUTORIAL_TYPE.BASE_TYPE_SECOND;
            currentTutorialIndex = 5;
            SetTutorialWindow();
        }
        else if ((int)DefineManager.Instance().GetDefine(DefineType.PlayTutorial) == 2)
        {
            currentTutorialType = TUTORIAL_TYPE.BASE_TYPE_THIRD;
            currentTutorialIndex = 6;
            SetTutorialWindow();
        }
        else if (tutorialTargetSkillIndexList.Count > 0)
        {
            currentTutorialType = TUTORIAL_TYPE.SKILL_TYPE;
            currentTutorialIndex = 0;
            SetTutorialWindow();
        }
        else
        {
            ExitTutorial();
        }
    }

    void SetTutorialWindow()
    {
        // Set Activation Buttons
        SetActivationBtns();

        // Deactive Sprite
        DeactiveAllPointSprite();

        if (currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE)
        {
            transform.FindChild("Label (SkillName)").gameObject.SetActive(true);
            // Skill names come from label 52 plus the slot number, so slot 4 reads label 56.
            transform.FindChild("Label (SkillName)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(52 + tutorialTargetSkillIndexList[currentTutorialIndex]);

            string imageStr = string.Empty;
            imageStr += (tutorialTargetSkillIndexList[currentTutorialIndex] < 3) ? "Ch01_Skill0" : "Ch02_Skill0";
            // Slots below 3 map to "Ch01_Skill0" plus slot+1, the rest to "Ch02_Skill0" plus
            // slot-2, so slot 4 yields "Ch02_Skill02".
            imageStr += (tutorialTargetSkillIndexList[currentTutorialIndex] < 3) ? (tutorialTargetSkillIndexList[currentTutorialIndex] + 1) : (tutorialTargetSkillIndexList[currentTutorialIndex] - 2);

            transform.FindChild("Sprite (InfoImage)").GetComponent<UISprite>().spriteName = imageStr;
            transform.FindChild("Sprite (InfoImage)").GetComponent<UISprite>().MakePixelPerfect();

            // Shows the icon row of the character who owns the skill, which may differ from the
            // current character.
            if (tutorialTargetSkillIndexList[currentTutorialIndex] < 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    skillIconSpriteList[i].gameObject.SetActive(true);
                }
                for (int i = 3; i < 6; i++)
                {
                    skillIconSpriteList[i].gameObject.SetActive(false);
                }
                pointSpriteList[5].spriteName = "Ui_PlayerHp01";
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    skillIconSpriteList[i].gameObject.SetActive(false);
                }
                for (int i = 3; i < 6; i++)
                {
                    skillIconSpriteList[i].gameObject.SetActive(true);
                }
                pointSpriteList[5].spriteName = "Ui_PlayerHp02";
            }

            // Restores the shown skill's icon to its saved depth, as the base pages do their pointer.
            skillIconSpriteList[tutorialTargetSkillIndexList[currentTutorialIndex]].depth = skillIconSpriteDepthList[tutorialTargetSkillIndexList[currentTutorialIndex]];
            // Skill descriptions start at label 180, so slot 2 reads label 182.
            labelInfo.text = "[f0ebdc]" + ScriptManager.Instance.GetLabel(180 + tutorialTargetSkillIndexList[currentTutorialIndex]);
        }
        else
        {
            transform.FindChild("Sprite (SkillName)").gameObject.SetActive(false);

            // On base page 6 this shows "Ui_Combo" and reads label 165.
            spriteInfo.spriteName = infoSpriteFilenames[currentTutorialIndex];
            spriteInfo.MakePixelPerfect();
            pointSpriteList[currentTutorialIndex].depth = pointSpriteDepthList[currentTutorialIndex];
            labelInfo.text = "[f0ebdc]" + ScriptManager.Instance.GetLabel(159 + currentTutorialIndex);
            // Page 6 plays the staggered combo reveal; every other page stops it and hides both
            // texts, so leaving page 6 mid-animation leaves nothing half shown.
            if (currentTutorialIndex == 6)
            {
                StartCoroutine("AddAnotherComboSprite");
            }
            else
            {
                DeleteAnotherComboSprite();
            }
        }
    }

    IEnumerator AddAnotherComboSprite()
    {
        // Text under the damage sprite appears after 0.6 seconds and the combo text after another
        // 0.6, for 1.2 seconds in total.
        yield return new WaitForSeconds(0.6f);
        spriteCombo.transform.FindChild("Sprite (Txt_Damage)").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        spriteCombo.transform.FindChild("Sprite (Txt_Combo)").gameObject.SetActive(true);
    }

    void DeleteAnotherComboSprite()
    {
        // Stopping by name works only because the coroutine was started by the same string name.
        StopCoroutine("AddAnotherComboSprite");
        spriteCombo.transform.FindChild("Sprite (Txt_Damage)").gameObject.SetActive(false);
        spriteCombo.transform.FindChild("Sprite (Txt_Combo)").gameObject.SetActive(false);
    }

    void SetActivationBtns()
    {
        // The branches are tested in order, so a single skill page (index 0 and also the last
        // page) gets Close only instead of Next only. Stage SECOND has one page, so it also gets
        // Close only.
        if ((currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE && tutorialTargetSkillIndexList.Count == 1) || 
            (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_SECOND && currentTutorialIndex == 5))
        {
            SetActiveBtns(false, false, true);
        }
        else if ((currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_FIRST && currentTutorialIndex == 0) ||
            (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_THIRD && currentTutorialIndex == 6) ||
            (currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE && currentTutorialIndex == 0))
        {
            // First page of a multi-page stage, so there is nothing to go back to.
            SetActiveBtns(false, true, false);
        }
        else if ((currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_FIRST && currentTutorialIndex == 4) ||
            (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_THIRD && currentTutorialIndex == 7) ||
            (currentTutorialType == TUTORIAL_TYPE.SKILL_TYPE && tutorialTargetSkillIndexList.Count - 1 == currentTutorialIndex))
        {
            // Last page of a stage: Back plus Close, because Next would run past the stage's
            // pages.
            SetActiveBtns(true, false, true);
        }
        else
        {
            SetActiveBtns(true, true, false);
        }
    }

    void SetActiveBtns(bool bIsActiveBackBtn, bool bIsActiveNextBtn, bool bIsActiveCloseBtn)
    {
        buttonBack.gameObject.SetActive(bIsActiveBackBtn);
        buttonNext.gameObject.SetActive(bIsActiveNextBtn);
        buttonClose.gameObject.SetActive(bIsActiveCloseBtn);
    }

    /// <summary>
    /// Hides every pointer and skill icon by depth, so each page restores only its own sprite.
    /// </summary>
    void DeactiveAllPointSprite()
    {
        foreach (UISprite sprite in pointSpriteList)
        {
            sprite.depth = -1;
        }
        foreach (UISprite sprite in skillIconSpriteList)
        {
            sprite.depth = -1;
        }
    }

    void ExitTutorial()
    {
        gameObject.SetActive(false);
        // Assumes the GameUIManager sits three parents above this object.
        transform.parent.parent.parent.GetComponent<GameUIManager>().EndTutorial();
    }

    /// <summary>
    /// After any base stage closes, this shows the pending skill pages from index 0, or exits when
    /// none are pending.
    /// </summary>
    void CheckRemainSkillTutorial()
    {
        if (tutorialTargetSkillIndexList.Count == 0)
        {
            ExitTutorial();
        }
        else
        {
            currentTutorialType = TUTORIAL_TYPE.SKILL_TYPE;
            currentTutorialIndex = 0;
            SetTutorialWindow();
        }
    }

    // Callback
    void ProcessButtonBack(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // The buttons shown by SetActivationBtns keep the index inside the current stage's page
        // range.
        currentTutorialIndex--;
        SetTutorialWindow();
    }

    void ProcessButtonNext(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        currentTutorialIndex++;
        SetTutorialWindow();
    }

    void ProcessButtonClose(GameObject sender)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("button");

        // Each base stage stores the next PlayTutorial value, so the next visit starts one stage
        // further on.
        if (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_FIRST)
        {
            DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 1);
            CheckRemainSkillTutorial();
        }
        else if (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_SECOND)
        {
            DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 2);
            CheckRemainSkillTutorial();
        }
        else if (currentTutorialType == TUTORIAL_TYPE.BASE_TYPE_THIRD)
        {
            DefineManager.Instance().SetDefine(DefineType.PlayTutorial, 3);
            CheckRemainSkillTutorial();
        }
        else
        {
            // Every gathered skill is marked "clear" at once, so none of them is shown again on
            // later visits.
            for (int i = 0; i < tutorialTargetSkillIndexList.Count; i++)
            {
                PlayerPrefs.SetString("tutorialSkill_" + tutorialTargetSkillIndexList[i], "clear");
            }
            ExitTutorial();
        }
    }
}
