using UnityEngine;

/// <summary>
/// Single reusable confirm/cancel popup. SetPopupType fills the text and handlers and shows it;
/// either button hides it and then invokes its handler.
/// </summary>
public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Receives the target GameObject registered alongside the handler.
    /// </summary>
    public delegate void EventHandler (object obj);

    /// <summary>
    /// Each value selects a localized text from ScriptManager. XX and YY in that text are replaced
    /// by messageA and messageB.
    /// </summary>
    public enum PopupType
    {
        EnoughGold = 0,      		// 골드가 부족합니다.

        EnoughBlackSoul,        // 흑백이 부족합니다.

        EnoughRedSoul,          // 홍백이 부족합니다.

        BuyStarterPack,     // 강화팩을 구입한다. XX : 구입 금액.

        BuyUpgradePack,     // 스승팩을 구입한다. XX : 구입 금액.

        BuyGold,        // 골드를 구입한다. XX : 구입 골드금액, YY:  구입 금액.

        BuyBlackSoul,   // 흑백을 구입한다. XX : 구입 비취금액, YY:  구입 금액

        BuyRedSoul,   // 홍백을 구입한다. XX : 구입 비취금액, YY:  구입 금액

        BuySkin,    // 스킨을 구입한다. XX : 구입 스킨 이름, YY : 구입 비췩 금액

        SuccessBuyStarterPack,      // 강화팩 구입 했을때.

        SuccessBuyUpgradePack,       // 스승팩 구입 했을때.

        SuccessBuyGold,     // 골드 구입 했을때. XX : 구입한 골드 금액.

        SuccessBuyBlackSoul,    // 흑백 구입 했을때. XX : 구입한 흑백 금액.

        SuccessBuyResSoul,      // 홍백 구입 했을때. XX : 구입한 홍백 금액.

        BuyItemForRedSoul,      // 홍백으로 아이템(물약) 구입. YY : 구입한 아이템(물약) 이름. XX : 필요 홍백.

        BuyItemForGold,     // 골드로 아이템(물약) 구입. YY : 구입한 아이템(물약) 이름. XX : 필요 골드.

        BuySkillForBlackSoul,   // 흑백으로 스킬 구입. YY : 구입할 스킬 이름. XX : 필요 흑백.
		
        EnchantSkillForBlackSoul,   // 흑백으로 스킬 강화. YY : 구입할 스킬 이름. XX : 필요 흑백.

        BuyDungeon,     // 던전 구입. YY : 구입할 던전 이름. XX : 필요 비취.

        EnoughResurrection,     // 부활베리가 부족할때.
		
		SuccessResurrection,	// 부활베리 구입후 부활했을때.

        FailPayment,

        /// <summary>
        /// Count marker; it has no text or case in SetPopupType.
        /// </summary>
        MAX,
    }

    public enum PopupScene
    {
        LogoScene = 0,          // 로고 씬에서 사용 가능.

        TitleScene,      		// 타이틀 씬에서 사용 가능.

        MenuScene,      		// 메뉴 씬에서 사용 가능.

        PlayScene,      		// 플레이 씬에서 사용 가능.

        RewardScene,     		// 보상 씬에서 사용 가능.
    }

    private MenuSceneManager mMenuSceneManager = null;

    // 현 보상 팝업 씬
    private PopupScene mCurrentPopupScene;

    // 현 팝업 타입.
    private PopupType mPopupType;

    private UILabel mScriptLabel = null;

    // 확인 버튼.
    private UIButton mConfirmButton = null;

    // 취소 버튼.
    private UIButton mCancelButton = null;

    // 이벤트 핸들러 델리게이트.
    public event EventHandler _eventHandler;

    // 이벤트 핸들러 델리게이트.
    public event EventHandler _eventHandler2;

    private GameObject mTargetGameObject = null;
    private GameObject mTargetGameObject2 = null;

    void Awake()
    {
        // The prefab must contain children named LabelMessage, ButtonOk and ButtonCancel, or Awake
        // throws on a null reference.
        mScriptLabel = transform.FindChild("LabelMessage").GetComponent<UILabel>();

        mConfirmButton = transform.FindChild("ButtonOk").GetComponent<UIButton>();
        mCancelButton = transform.FindChild("ButtonCancel").GetComponent<UIButton>();

        // 확인, 취소 버튼 이벤트 리스너에 핸들러 연결.
        UIEventListener.Get(mConfirmButton.gameObject).onClick += ProcessConfirmButton;
        UIEventListener.Get(mCancelButton.gameObject).onClick += ProcessCancelButton;
    }

    public void Init(PopupScene scene)
    {
        mCurrentPopupScene = scene;
    }

    public void SetLanguage()
    {
        // Label ids 104 and 105 are the confirm and cancel captions.
        transform.FindChild("ButtonOk/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(104);
        transform.FindChild("ButtonCancel/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(105);
    }

    /// <summary>
    /// hdr and target belong to the confirm button; hdr2 and target2 belong to the cancel button.
    /// </summary>
    public void SetPopupType(PopupType type, EventHandler hdr = null, 
        string messageA = "", string messageB = "", GameObject target = null, EventHandler hdr2 = null, GameObject target2 = null)
    {
		SetLanguage();
		
        // Handlers from the previous call are dropped so a reused popup never fires stale
        // callbacks.
        _eventHandler = null;

        _eventHandler2 = null;

        mPopupType = type;

        _eventHandler = hdr;

        _eventHandler2 = hdr2;

        mTargetGameObject = target;

        mTargetGameObject2 = target2;

        // Defaults to the two-button layout; the single-button cases below switch to one button
        // afterwards.
        PopupSize(2);
		
		string popupTextScript = ScriptManager.Instance.GetPopupTextScript (mPopupType);

        switch (mPopupType)
        {          
        case PopupType.EnoughGold:			
            mScriptLabel.text = popupTextScript;
            break;

        case PopupType.EnoughBlackSoul:			
            mScriptLabel.text = popupTextScript;
            break;

        case PopupType.EnoughRedSoul:			
            mScriptLabel.text = popupTextScript;
            break;

        case PopupType.BuyStarterPack:   

            // Replacement is literal, so an "XX" appearing inside messageA itself is left alone,
            // while YY replacement runs on the already substituted text.
            mScriptLabel.text = popupTextScript.Replace("XX", messageA);
            break;
        case PopupType.BuyUpgradePack:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA);
            break;

        case PopupType.BuyGold:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;
        case PopupType.BuyBlackSoul:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;
        case PopupType.BuyRedSoul:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;

        case PopupType.BuySkin:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;

        case PopupType.SuccessBuyStarterPack:			
            mScriptLabel.text = popupTextScript;
            break;
        case PopupType.SuccessBuyUpgradePack:			
            mScriptLabel.text = popupTextScript;
            break;

        case PopupType.SuccessBuyGold:
            // Success notices are informational and only offer confirm.
            PopupSize(1);

            mScriptLabel.text = popupTextScript.Replace("XX", messageA);
            break;
        case PopupType.SuccessBuyBlackSoul:
            PopupSize(1);

            mScriptLabel.text = popupTextScript.Replace("XX", messageA);
            break;
        case PopupType.SuccessBuyResSoul:
            PopupSize(1);

            mScriptLabel.text = popupTextScript.Replace("XX", messageA);
            break;

        case PopupType.BuyItemForRedSoul:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;

        case PopupType.BuyItemForGold:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;

        case PopupType.BuySkillForBlackSoul:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;
		
        case PopupType.EnchantSkillForBlackSoul:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;

        case PopupType.BuyDungeon:
			
            mScriptLabel.text = popupTextScript.Replace("XX", messageA).Replace("YY", messageB);
            break;

        case PopupType.EnoughResurrection:			
            mScriptLabel.text = popupTextScript;
            break;
		
		case PopupType.SuccessResurrection:			
			PopupSize(1);
            mScriptLabel.text = popupTextScript;
            break;
		
		case PopupType.FailPayment:
			PopupSize(1);
			mScriptLabel.text = popupTextScript;
            break;
        }

        gameObject.SetActive(true);
    }

    // 팝업 창의 버튼 On/Off
    private void PopupSize(int size)
    {
        switch (size)
        {
        case 1:

            mConfirmButton.transform.localPosition = new Vector3(0.0f, -80.0f, 0.0f);
            mCancelButton.gameObject.SetActive(false);
            break;
        case 2:
            mConfirmButton.transform.localPosition = new Vector3(83f, -80, 0.0f);
            mCancelButton.transform.localPosition = new Vector3(-83f, -80, 0.0f);

            mCancelButton.gameObject.SetActive(true);

            break;
        }
    }

    // NOTE : 취소버튼을 누르면 팝업창이 닫힌다.
    private void ProcessCancelButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("Button_Cancel");

        // The popup is hidden before the handler runs, so a handler that opens another popup
        // through SetPopupType is not hidden again by this call.
        gameObject.SetActive(false);

        if (_eventHandler2 != null)
        {
            _eventHandler2(mTargetGameObject2);
        }
    }

    // NOTE : 확인버튼을 누르면 팝업창이 닫힌다.
    private void ProcessConfirmButton(GameObject go)
    {
        AudioManager.GetSharedInstance().PlaySoundWithName("Button_Confirm");

        gameObject.SetActive(false);

        if (_eventHandler != null)
        {
            _eventHandler(mTargetGameObject);
        }
    }
}
