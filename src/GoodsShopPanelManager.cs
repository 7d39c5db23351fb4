/*
 * Runs an in-game shop panel with four tabs: special packs, gold, black soul and red soul. Awake
 * builds fixed price tables, caches child widgets and subscribes click handlers. Open, or a tab
 * click, sets _currentGoodsType, and SetShopInfo redraws the six shared item buttons from the
 * matching table. Gold and black soul are paid in red souls: a PopupManager confirmation calls
 * BuyGold or BuyBlackSoul, which edit DefineManager balances directly. Red souls and packs start a
 * store purchase through iOS_Plugins.BuyProduct, and the In_App_* handlers credit goods by product
 * id. The SpecialPack define (0, 1, other) decides which pack is offered, and _selectIndex carries
 * the clicked item from the click to the popup callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsShopPanelManager : MonoBehaviour
{
	/// <summary>
	/// Picks the tab SetShopInfo draws and the branch ProcessItemBuyButton takes. PopupSpecial
	/// shows the same packs as Special, but with the Sale_Top title in place of the Button_Top tab
	/// row, and ButtonSprite highlights no tab for it.
	/// </summary>
	public enum GoodsType
	{
		Special = 0,
		Gold,
		BlackSoul,
		RedSoul,
		PopupSpecial
	}
	
	/// <summary>
	/// The first three values mirror the stored SpecialPack define: 0 gives StarterPack, 1 gives
	/// UpgradePack and any other value gives SoldOut. RedSoul never comes from that define;
	/// In_App_CompleteDelegate uses it as its default to mark a red soul purchase.
	/// </summary>
	public enum SpecialPackType
	{
		StarterPack = 0,
		UpgradePack,
		SoldOut,
		RedSoul
	}	
	
	/// <summary>
	/// Chooses which outside objects the panel touches: MenuScene uses the MenuSceneManager on the
	/// parent, GameScene uses the continue panel and the payment flag, and ClearScene runs neither
	/// branch.
	/// </summary>
	public enum CurrentScene
	{
		MenuScene = 0,
		GameScene,
		ClearScene,	
	}
	
	private MenuSceneManager _menuSceneManager;
	private PopupManager _popupManager;
	
	/// <summary>
	/// Written by Open and the tab handlers, then read by SetShopInfo, ButtonSprite and
	/// ProcessItemBuyButton.
	/// </summary>
	public GoodsType _currentGoodsType;
	
	private GameObject _popupTitle;
	private GameObject _inAppTitle;
	
	private UIButton _specialShopButton;
	private UIButton _goldShopButton;
	private UIButton _blackSoulShopButton;
	private UIButton _redSoulShopButton;
	
	/// <summary>
	/// Holds Item_0 to Item_5 in order, so position i lines up with entry i of each six-entry
	/// information list.
	/// </summary>
	private List<UIButton> _itemBuyList = new List<UIButton>();
	
	private UIButton _closeButton;
	/// <summary>
	/// Refreshed from the SpecialPack define in Awake and again each time SetShopInfo draws a
	/// special tab; the purchase code picks the product id from it.
	/// </summary>
	private SpecialPackType _specialPackType;
	
	private UIButton _startPackBuyButton;
	private UIButton _upgradePackBuyButton;
	
	private GameObject _soldoutObject;
	
	/// <summary>
	/// Set from the clicked button's name and read later by the popup callbacks BuyGold,
	/// BuyBlackSoul and BuyRedSoul, so it always refers to the last item clicked.
	/// </summary>
	private int _selectIndex = 0;
	
	/// <summary>
	/// The special list has two entries whose prices SetLanguage shows on Item_6 and Item_7; the
	/// other three lists feed the six item buttons.
	/// </summary>
	private List<GoodsInformation> _specialInformationList = new List<GoodsInformation>();
	private List<GoodsInformation> _goldInformationList = new List<GoodsInformation>();
	private List<GoodsInformation> _blackSoulInformationList = new List<GoodsInformation>();
	private List<GoodsInformation> _redSoulInformationList = new List<GoodsInformation>();
	private CurrentScene _currentScene;
	/// <summary>
	/// Every FindChild path here must exist under this panel, since each result is used without a
	/// null check.
	/// </summary>
	private void Awake()
	{
		// Append SpecialInformation
		_specialInformationList.Add(new GoodsInformation(GoodsInformation.Type.Special, 0, GoodsInformation.Type.Cash, 1.99f, 0, 0));
		_specialInformationList.Add(new GoodsInformation(GoodsInformation.Type.Special, 0, GoodsInformation.Type.Cash, 4.99f, 0, 0));
		
		// Append GoldInformation
		_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, 3500, GoodsInformation.Type.RedSoul, 10, 0, 100));
		_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, 14700, GoodsInformation.Type.RedSoul, 40, 0, 105));
		_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, 26950, GoodsInformation.Type.RedSoul, 70, 0, 110));
		_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, 44275, GoodsInformation.Type.RedSoul, 110, 0, 115));
		_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, 63000, GoodsInformation.Type.RedSoul, 150, 0, 120));
		_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, 87500, GoodsInformation.Type.RedSoul, 200, 0, 125));
		
		// Append BlackSoulInformation
		_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, 3800, GoodsInformation.Type.RedSoul, 10, 0, 100));
		_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, 15960, GoodsInformation.Type.RedSoul, 40, 0, 105));
		_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, 29260, GoodsInformation.Type.RedSoul, 70, 0, 110));
		_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, 48070, GoodsInformation.Type.RedSoul, 110, 0, 115));
		_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, 68400, GoodsInformation.Type.RedSoul, 150, 0, 120));
		_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, 95000, GoodsInformation.Type.RedSoul, 200, 0, 125));
		
		// Append RedSoulInformation
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 10, GoodsInformation.Type.Cash, 0.99f, 0, 100));
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 55, GoodsInformation.Type.Cash, 5.99f, 0, 105));
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 120, GoodsInformation.Type.Cash, 9.99f, 0, 110));
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 390, GoodsInformation.Type.Cash, 29.99f, 0, 115));
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 700, GoodsInformation.Type.Cash, 49.99f, 0, 120));
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 1500, GoodsInformation.Type.Cash, 99.99f, 0, 125));
		
		// ShopPatent
		_popupTitle = transform.FindChild("Sale_Top").gameObject;
		_inAppTitle = transform.FindChild("Button_Top").gameObject;
		
		// TabButton
		_specialShopButton = transform.FindChild("Button_Top/Button (Special)").GetComponent<UIButton>();
		_goldShopButton = transform.FindChild("Button_Top/Button (Gold)").GetComponent<UIButton>();
		_blackSoulShopButton = transform.FindChild("Button_Top/Button (BlackSoul)").GetComponent<UIButton>();
		_redSoulShopButton = transform.FindChild("Button_Top/Button (RedSoul)").GetComponent<UIButton>();
		
		_closeButton = transform.FindChild("Button (Confirm)").GetComponent<UIButton>();
		
		// SpecialPack
		_startPackBuyButton = transform.FindChild("Item_6").GetComponent<UIButton>();
		_upgradePackBuyButton = transform.FindChild("Item_7").GetComponent<UIButton>();
		
		// The sold-out overlay sits on the upgrade pack button and starts hidden; only the Special
		// branch of SetShopInfo turns it on.
		_soldoutObject = transform.FindChild("Item_7/SoldOut").gameObject;
		_soldoutObject.gameObject.SetActive(false);
		
		_itemBuyList.Clear();
		// Each button's name carries its index, which ProcessItemBuyButton reads back with
		// Substring(5), so renaming these children changes which entry is bought.
		for(int i=0; i < 6; ++i)
		{
			_itemBuyList.Add(transform.FindChild("Item_" + i.ToString()).GetComponent<UIButton>());
			UIEventListener.Get(transform.FindChild("Item_" + i.ToString()).gameObject).onClick += ProcessItemBuyButton;
		}
		
		// Both pack buttons share the item handler; their names yield indexes 6 and 7, which the
		// special branch does not use.
		UIEventListener.Get(_startPackBuyButton.gameObject).onClick += ProcessItemBuyButton;
		UIEventListener.Get(_upgradePackBuyButton.gameObject).onClick += ProcessItemBuyButton;
		
		// GetDefine's result goes through ToString and int.Parse, so the stored value must be
		// integer text or this throws; SetShopInfo repeats the same mapping later.
		if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
			_specialPackType = SpecialPackType.StarterPack;
		else if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 1)
			_specialPackType = SpecialPackType.UpgradePack;	
		else
			_specialPackType = SpecialPackType.SoldOut;	
		
		UIEventListener.Get(_specialShopButton.gameObject).onClick  += ProcessSpecialShopButton;	
		UIEventListener.Get(_goldShopButton.gameObject).onClick  += ProcessGoldShopButton;	
		UIEventListener.Get(_blackSoulShopButton.gameObject).onClick  += ProcessBlackSoulShopButton;	
		UIEventListener.Get(_redSoulShopButton.gameObject).onClick  += ProcessRedSoulShopButton;	
		
		UIEventListener.Get(_closeButton.gameObject).onClick  += ProcessCloseButton;	
	}
	
	/// <summary>
	/// Fills labels from ScriptManager text ids. Pack prices come from _specialInformationList,
	/// while the Item_7 amounts are literal text that matches what the bw_sp_001 case grants in
	/// In_App_CompleteDelegate.
	/// </summary>
	public void SetLanguage()
	{
		transform.FindChild("Sale_Top/Label (SaleTxt)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(190);	
		
		transform.FindChild("Button_Top/Button (Special)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(113);
		transform.FindChild("Button_Top/Button (Gold)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(114);
		transform.FindChild("Button_Top/Button (BlackSoul)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(115);
		transform.FindChild("Button_Top/Button (RedSoul)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(116);
		
		transform.FindChild("Item_6/Label (buy)").GetComponent<UILabel>().text =  "$ " + _specialInformationList[0].Price.ToString();
		transform.FindChild("Item_6/Items/Sprite (AmosWeapon)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(25) + "[F8BA00] + Lv300";
		transform.FindChild("Item_6/Items/Sprite (AndraWeapon)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(35) + "[F8BA00] + Lv300";
		transform.FindChild("Item_6/Items/Sprite (Angel)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(45) + " [F8BA00]+ Lv 300";
		transform.FindChild("Item_6/Items/Sprite (ItemHolyGrail)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(59) + "[F8BA00] x 1";
		transform.FindChild("Item_6/Items/Sprite (ItemPotion)/Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(58) + "[F8BA00] x 3";
		
		transform.FindChild("Item_7/Label (buy)").GetComponent<UILabel>().text =  "$ " + _specialInformationList[1].Price.ToString();
		transform.FindChild("Item_7/Sprite (RedSoul)/Label").GetComponent<UILabel>().text =  "x 150";
		transform.FindChild("Item_7/Sprite (BlackSoul)/Label").GetComponent<UILabel>().text =  "x 40,000";
		transform.FindChild("Item_7/Sprite (Gold)/Label").GetComponent<UILabel>().text =  "x 40,000";
		
		_closeButton.transform.FindChild("Label").GetComponent<UILabel>().text =  ScriptManager.Instance.GetLabel(213);
	}
	
	/// <summary>
	/// Relies on references cached in Awake. _menuSceneManager is fetched only for MenuScene, and
	/// every later use sits behind the same scene check. Labels and tab content are filled before
	/// the panel is shown.
	/// </summary>
	public void Open(GoodsType type, PopupManager popupManager, CurrentScene isGame)
	{
		_currentScene = isGame;
		if(_currentScene == CurrentScene.MenuScene)
			_menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();
		_popupManager = popupManager;
		
		SetLanguage();
		_currentGoodsType = type;
		SetShopInfo();
		
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Undoes scene-specific state, then hides the panel.
	/// </summary>
	private void ProcessCloseButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		if(_currentScene == CurrentScene.GameScene)
		{
			// The continue panel is found by its clone name; when none exists, only the payment
			// flag is cleared.
			if(GameObject.Find("PanelContinue(Clone)"))
				GameObject.Find("PanelContinue(Clone)").GetComponent<ContinuePanelManager>().CancelBuyResurrection(gameObject);
			
			GameInformationStorage.GetSharedInstance().SetPayMent(false);
		}
		else if(_currentScene == CurrentScene.MenuScene)
			_menuSceneManager._effectCamera.gameObject.SetActive(true);
		
		gameObject.SetActive(false);
	}	
	
	/// <summary>
	/// Works in two stages: every tab and button is reset to its default look, then the switch
	/// applies the chosen tab.
	/// </summary>
	private void SetShopInfo()
	{
		_specialShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
		_specialShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.None;
		_goldShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
		_goldShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.None;
		_blackSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
		_blackSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.None;
		_redSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(0.9f, 0.82f, 0.54f);
		_redSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.None;	
		
		_popupTitle.gameObject.SetActive(false);
		_inAppTitle.gameObject.SetActive(true);
		
		// By default items 0 to 5 are visible and both pack buttons hidden; the special branches
		// reverse this.
		for(int i=0; i < _itemBuyList.Count; ++i)
			_itemBuyList[i].gameObject.SetActive(true);
		
		_startPackBuyButton.gameObject.SetActive(false);
		_upgradePackBuyButton.gameObject.SetActive(false);
		
		switch(_currentGoodsType)
		{
		case GoodsType.Special:
			_specialShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(1.0f, 0.89f, 0.15f);
			_specialShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
			_specialShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectColor = new Color(0.63f, 0.28f, 0.06f);
			
			for(int i=0; i < _itemBuyList.Count; ++i)
				_itemBuyList[i].gameObject.SetActive(false);
			
			// Same define mapping as Awake. For example, once the upgrade pack is bought the
			// define is 2, so the upgrade button stays visible with the sold-out overlay on it.
			if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
			{
				_specialPackType = SpecialPackType.StarterPack;
				_startPackBuyButton.gameObject.SetActive(true);
				_upgradePackBuyButton.gameObject.SetActive(false);
			}
			else if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 1)
			{
				_specialPackType = SpecialPackType.UpgradePack;
				_startPackBuyButton.gameObject.SetActive(false);
				_upgradePackBuyButton.gameObject.SetActive(true);
				_soldoutObject.gameObject.SetActive(false);
			}
			else
			{
				_specialPackType = SpecialPackType.SoldOut;
				_startPackBuyButton.gameObject.SetActive(false);
				_upgradePackBuyButton.gameObject.SetActive(true);
				_soldoutObject.gameObject.SetActive(true);
			}
			
			break;
		case GoodsType.Gold:
			_goldShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(1.0f, 0.89f, 0.15f);
			_goldShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
			_goldShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectColor = new Color(0.63f, 0.28f, 0.06f);
			
			for(int i=0; i < _itemBuyList.Count; ++i)
			{
				_itemBuyList[i].transform.FindChild("Sprite (GoldImg)").GetComponent<UISprite>().spriteName = "Img_Gold" + i.ToString();
				_itemBuyList[i].transform.FindChild("Sprite (GoldImg)").GetComponent<UISprite>().MakePixelPerfect();
				_itemBuyList[i].transform.FindChild("Sprite (RedSoul)").gameObject.SetActive(true);
				
				// "n0" groups thousands and drops decimals, so 44275 shows as 44,275 where the
				// culture uses a comma separator; the red soul icon marks the price currency.
				_itemBuyList[i].transform.FindChild("Label (Num)").GetComponent<UILabel>().text = _goldInformationList[i].Quantity.ToString("n0");
				_itemBuyList[i].transform.FindChild("Label (Price)").GetComponent<UILabel>().text = "[f0ebdc]" + _goldInformationList[i].Price.ToString("n0");	
			}
			
			break;
		case GoodsType.BlackSoul:
			_blackSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(1.0f, 0.89f, 0.15f);
			_blackSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
			_blackSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectColor = new Color(0.63f, 0.28f, 0.06f);
			
			for(int i=0; i < _itemBuyList.Count; ++i)
			{
				_itemBuyList[i].transform.FindChild("Sprite (GoldImg)").GetComponent<UISprite>().spriteName = "Img_BlackSoul" + i.ToString();
				_itemBuyList[i].transform.FindChild("Sprite (GoldImg)").GetComponent<UISprite>().MakePixelPerfect();
				_itemBuyList[i].transform.FindChild("Sprite (RedSoul)").gameObject.SetActive(true);
				
				_itemBuyList[i].transform.FindChild("Label (Num)").GetComponent<UILabel>().text = _blackSoulInformationList[i].Quantity.ToString("n0");
				_itemBuyList[i].transform.FindChild("Label (Price)").GetComponent<UILabel>().text = "[f0ebdc]" + _blackSoulInformationList[i].Price.ToString("n0");	
			}
			
			break;
		case GoodsType.RedSoul:
			_redSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(1.0f, 0.89f, 0.15f);
			_redSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
			_redSoulShopButton.transform.FindChild("Label").GetComponent<UILabel>().effectColor = new Color(0.63f, 0.28f, 0.06f);
			
			for(int i=0; i < _itemBuyList.Count; ++i)
			{
				_itemBuyList[i].transform.FindChild("Sprite (GoldImg)").GetComponent<UISprite>().spriteName = "Img_RedSoul" + i.ToString();
				_itemBuyList[i].transform.FindChild("Sprite (GoldImg)").GetComponent<UISprite>().MakePixelPerfect();
				// Red souls cost cash, so the icon is hidden and the price uses "$ " with plain
				// ToString, keeping cents that "n0" would round away (0.99 would show as 1).
				_itemBuyList[i].transform.FindChild("Sprite (RedSoul)").gameObject.SetActive(false);
				
				_itemBuyList[i].transform.FindChild("Label (Num)").GetComponent<UILabel>().text = _redSoulInformationList[i].Quantity.ToString("n0");
				_itemBuyList[i].transform.FindChild("Label (Price)").GetComponent<UILabel>().text = "[f0ebdc]$ " + _redSoulInformationList[i].Price.ToString();	
			}
			
			break;
		case GoodsType.PopupSpecial:
			_popupTitle.gameObject.SetActive(true);
			_inAppTitle.gameObject.SetActive(false);
			
			for(int i=0; i < _itemBuyList.Count; ++i)
				_itemBuyList[i].transform.gameObject.SetActive(false);
			
			
			// Unlike Special, a sold-out define leaves both pack buttons hidden here, so the popup
			// shows no pack at all.
			if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
			{
				_specialPackType = SpecialPackType.StarterPack;
				_startPackBuyButton.gameObject.SetActive(true);
				_upgradePackBuyButton.gameObject.SetActive(false);
			}
			else if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 1)
			{
				_specialPackType = SpecialPackType.UpgradePack;
				_startPackBuyButton.gameObject.SetActive(false);
				_upgradePackBuyButton.gameObject.SetActive(true);
			}
			else
				_specialPackType = SpecialPackType.SoldOut;
			
			break;
		}
		
		// Runs after the switch so the tab sprites follow the newly set _currentGoodsType.
		ButtonSprite();
	}
	
	/// <summary>
	/// Sets every tab to Off and then only the current one to On; PopupSpecial matches no case, so
	/// all four stay Off. MakePixelPerfect resizes each background to its new sprite.
	/// </summary>
	private void ButtonSprite()
	{
		_specialShopButton.normalSprite = "Btn_Category_Off";
		_goldShopButton.normalSprite = "Btn_Category_Off";
		_blackSoulShopButton.normalSprite = "Btn_Category_Off";
		_redSoulShopButton.normalSprite = "Btn_Category_Off";
		
		switch(_currentGoodsType)
		{
		case GoodsType.Special:
			_specialShopButton.normalSprite = "Btn_Category_On";
			break;
		case GoodsType.Gold:
			_goldShopButton.normalSprite = "Btn_Category_On";
			break;
		case GoodsType.BlackSoul:
			_blackSoulShopButton.normalSprite = "Btn_Category_On";
			break;
		case GoodsType.RedSoul:
			_redSoulShopButton.normalSprite = "Btn_Category_On";
			break;
		}
		
		// Pixel Perfect
		_specialShopButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();  
		_goldShopButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();  
		_blackSoulShopButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();  
		_redSoulShopButton.transform.FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();  
	}
	
	/// <summary>
	/// "Item_3".Substring(5) gives "3", so the index is whatever follows the five-character prefix
	/// in the button name.
	/// </summary>
	private void ProcessItemBuyButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_selectIndex = int.Parse(sender.name.Substring(5));
		
		// The red soul balance is read once here, and the cost check below happens before any
		// confirmation popup.
		int myGoodsRedSoul = (int)DefineManager.Instance().GetDefine(DefineType.UserRedSoul);
		
		switch(_currentGoodsType)
		{
		// Special packs skip the confirmation popup and go straight to the store; SoldOut requests
		// no product. In the menu scene the progress object is shown until a store result hides
		// it.
		case GoodsType.Special: // Special Pack
		case GoodsType.PopupSpecial:
			if(_specialPackType == SpecialPackType.StarterPack)
			{
				iOS_Plugins.BuyProduct("bw_sp_000");
			}
			else if(_specialPackType == SpecialPackType.UpgradePack)
			{
				iOS_Plugins.BuyProduct("bw_sp_001");
			}
			
			if(_currentScene == CurrentScene.MenuScene)
				_menuSceneManager._progressObject.SetActive(true);
			
			if(_currentScene == CurrentScene.MenuScene)
				_menuSceneManager._progressObject.SetActive(true);
			break;
		case GoodsType.Gold:
			// If the price exceeds the balance, the EnoughRedSoul popup appears and its callback
			// reopens the shop on the red soul tab; otherwise the confirmation popup shows the
			// price and quantity, and BuyGold runs on confirm.
			if(_goldInformationList[_selectIndex].Price > myGoodsRedSoul)
				_popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, new PopupManager.EventHandler(EnoughRedSoul), string.Empty, string.Empty, null, null, null);
			else
				_popupManager.SetPopupType(PopupManager.PopupType.BuyGold, new PopupManager.EventHandler(BuyGold), _goldInformationList[_selectIndex].Price.ToString("n0"), _goldInformationList[_selectIndex].Quantity.ToString("n0"), null, null, null);
			
			break;
		case GoodsType.BlackSoul:
			if(_blackSoulInformationList[_selectIndex].Price > myGoodsRedSoul)
				_popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, new PopupManager.EventHandler(EnoughRedSoul), string.Empty, string.Empty, null, null, null);
			else
				_popupManager.SetPopupType(PopupManager.PopupType.BuyBlackSoul, new PopupManager.EventHandler(BuyBlackSoul), _blackSoulInformationList[_selectIndex].Price.ToString("n0"), _blackSoulInformationList[_selectIndex].Quantity.ToString("n0"), null, null, null);
			break;
		case GoodsType.RedSoul:
			// No balance check, since the price is cash. The popup arguments are quantity first
			// and then price, the reverse of the gold and black soul popups.
			_popupManager.SetPopupType(PopupManager.PopupType.BuyRedSoul, new PopupManager.EventHandler(BuyRedSoul), _redSoulInformationList[_selectIndex].Quantity.ToString("n0"), "$ " + _redSoulInformationList[_selectIndex].Price.ToString(), null, null, null);
			break;
		}
	}
	
	/// <summary>
	/// Switches to the red soul tab by calling Open again, which also reruns SetLanguage.
	/// </summary>
	private void EnoughRedSoul(object obj)
	{
		Open(GoodsType.RedSoul, _popupManager, _currentScene);
	}
	
	/// <summary>
	/// Uses the same product mapping as the special branch of ProcessItemBuyButton and requests
	/// nothing when sold out.
	/// </summary>
	private void BuySpecialPack(object obj)
	{
		if(_specialPackType == SpecialPackType.StarterPack)
		{
			iOS_Plugins.BuyProduct("bw_sp_000");
		}
		else if(_specialPackType == SpecialPackType.UpgradePack)
		{
			iOS_Plugins.BuyProduct("bw_sp_001");
		}
	}
	
	/// <summary>
	/// Read-modify-write of two defines: the price is truncated to int and subtracted from red
	/// souls, and the quantity is added to gold. ReloadData runs after both writes so the storage
	/// sees the new values, then menu labels are refreshed.
	/// </summary>
	private void BuyGold(object obj)
	{
		int myGoodsRedSoul = (int)DefineManager.Instance().GetDefine(DefineType.UserRedSoul);
		int myGoodsGold = (int)DefineManager.Instance().GetDefine(DefineType.UserGold);
		
		myGoodsRedSoul -= (int)_goldInformationList[_selectIndex].Price;
		myGoodsGold += _goldInformationList[_selectIndex].Quantity;
			
		DefineManager.Instance().SetDefine(DefineType.UserRedSoul, myGoodsRedSoul);
		DefineManager.Instance().SetDefine(DefineType.UserGold, myGoodsGold);
		
		GameInformationStorage.GetSharedInstance().ReloadData();
		
		if(_currentScene == CurrentScene.MenuScene)
		{
			_menuSceneManager.RefreshLabel();
		}
	}
	
	/// <summary>
	/// Same steps as BuyGold, with black soul in place of gold.
	/// </summary>
	private void BuyBlackSoul(object obj)
	{
		int myGoodsRedSoul = (int)DefineManager.Instance().GetDefine(DefineType.UserRedSoul);
		int myGoodsBlackSoul = (int)DefineManager.Instance().GetDefine(DefineType.UserBlackSoul);
		
		myGoodsRedSoul -= (int)_blackSoulInformationList[_selectIndex].Price;
		myGoodsBlackSoul += _blackSoulInformationList[_selectIndex].Quantity;
			
		DefineManager.Instance().SetDefine(DefineType.UserRedSoul, myGoodsRedSoul);
		DefineManager.Instance().SetDefine(DefineType.UserBlackSoul, myGoodsBlackSoul);
		
		GameInformationStorage.GetSharedInstance().ReloadData();
		if(_currentScene == CurrentScene.MenuScene)
		{
			_menuSceneManager.RefreshLabel();
		}
	}
	
	/// <summary>
	/// Only starts the store purchase; nothing is credited here. For example, index 2 requests
	/// bw_redsoul_003, and In_App_CompleteDelegate then adds 120 red souls.
	/// </summary>
	private void BuyRedSoul(object obj)
	{
		Debug.Log("BuyRedSoul : bw_redsoul_00" + (5-_selectIndex));	
		GameInformationStorage.GetSharedInstance().SetPayMent(false);
		iOS_Plugins.BuyProduct("bw_redsoul_00" + (5-_selectIndex));
		
		if(_currentScene == CurrentScene.MenuScene)
		{
			_menuSceneManager._progressObject.SetActive(true);	
		}
	}
	
	/// <summary>
	/// Credits goods by product id. buylabelIndex selects the success popup and buyGoldCnt is its
	/// text. An unknown id credits nothing but still reloads and shows the red soul success popup
	/// with empty text.
	/// </summary>
	public void In_App_CompleteDelegate(string strId)
	{
		Debug.Log("In_App_CompleteDelegate " + strId);
		
		SpecialPackType buylabelIndex = GoodsShopPanelManager.SpecialPackType.RedSoul;
		string buyGoldCnt = string.Empty;
		
		switch(strId)
		{
			case "bw_redsoul_000":
				GameInformationStorage.GetSharedInstance().AddRedSoul(1500);
				buyGoldCnt = "1500";
				
				// Any red soul purchase moves SpecialPack from 0 to 1, so the upgrade pack
				// replaces the starter pack offer; other values are left alone.
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			case "bw_redsoul_001":
				GameInformationStorage.GetSharedInstance().AddRedSoul(700);
				buyGoldCnt = "700";
			
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			case "bw_redsoul_002":
				GameInformationStorage.GetSharedInstance().AddRedSoul(390);
				buyGoldCnt = "390";
			
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			case "bw_redsoul_003":
				GameInformationStorage.GetSharedInstance().AddRedSoul(120);
				buyGoldCnt = "120";
			
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			case "bw_redsoul_004":
				GameInformationStorage.GetSharedInstance().AddRedSoul(55);
				buyGoldCnt = "55";
			
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			case "bw_redsoul_005":
				GameInformationStorage.GetSharedInstance().AddRedSoul(10);
				buyGoldCnt = "10";
			
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			// The starter pack rebuilds the stored strings for Amos weapons, Andra weapons, angels
			// and misc items from current storage, raising some entries, and writes each back with
			// SetDefine.
			case "bw_sp_000":
				buylabelIndex = SpecialPackType.StarterPack;
				string weaponAmosStr = string.Empty; 
				for(int i=0; i<GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.AMOS).Count; ++i)
				{
					// Only weapon 3 gains 300 levels, and a result above 1000 gains one more: 750
					// becomes 1050 and then 1051, while 600 becomes 900. Each entry is padded to
					// four digits by {0:0000}, so 7 becomes "0007".
					if(i == 3) 
					{
						int _itemLevel = GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.AMOS)[3] + 300;
						if(_itemLevel > 1000)
							_itemLevel = _itemLevel + 1;
						
						weaponAmosStr += string.Format("{0:0000}", _itemLevel);
					}
					else
						weaponAmosStr += string.Format("{0:0000}", GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.AMOS)[i]);
					weaponAmosStr += ", ";
				}
				// Entries are separated by ", " and the equipped weapon is appended last, after
				// the final separator.
				weaponAmosStr += GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(CharacterType.AMOS);		
				DefineManager.Instance().SetDefine(DefineType.WeaponAmos, weaponAmosStr);
				
				string weaponAndraStr = string.Empty;
				for(int i=0; i<GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.ANDRA).Count; ++i)
				{
					if(i == 3) 
					{
						int _itemLevel = GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.ANDRA)[3] + 300;
						if(_itemLevel > 1000)
							_itemLevel = _itemLevel + 1;
						
						weaponAndraStr += string.Format("{0:0000}", _itemLevel);
					}
					else
						weaponAndraStr += string.Format("{0:0000}", GameInformationStorage.GetSharedInstance().GetWeaponList(CharacterType.ANDRA)[i]);
					weaponAndraStr += ", ";	
				}
				weaponAndraStr += GameInformationStorage.GetSharedInstance().GetEuipmenetWeapon(CharacterType.ANDRA);		
				DefineManager.Instance().SetDefine(DefineType.WeaponAndra, weaponAndraStr);
				
				string angelStr = string.Empty;
				for(int i=0; i<GameInformationStorage.GetSharedInstance().GetAngelList().Count; ++i)
				{
					// Angel 3 gains 300 levels capped at 999, so 800 becomes 999; angel entries
					// are written without padding.
					if(i == 3) 
					{
						int _angelLevel = GameInformationStorage.GetSharedInstance().GetAngelList()[3] + 300;
						_angelLevel = _angelLevel >= 999 ? 999 : _angelLevel;
						
						angelStr += _angelLevel.ToString();
						
					}
					else
						angelStr += GameInformationStorage.GetSharedInstance().GetAngelList()[i];
					angelStr += ", ";
				}
				angelStr += GameInformationStorage.GetSharedInstance().GetEuipmenetAngel();	
				DefineManager.Instance().SetDefine(DefineType.Angel, angelStr);
				
				string posionStr = string.Empty;
				for(int i=0; i<GameInformationStorage.GetSharedInstance().GetMiscList().Count; ++i)
				{
					// Entry 0 gains 3 and entry 1 gains 1. Separators follow only the first nine
					// entries, so a ten-entry list ends without one, and no equipped value is
					// appended.
					if(i == 0) 
						posionStr += (GameInformationStorage.GetSharedInstance().GetMiscList()[i] + 3).ToString(); 
					else if(i == 1) 
						posionStr += (GameInformationStorage.GetSharedInstance().GetMiscList()[i] + 1).ToString(); 
					else
						posionStr += GameInformationStorage.GetSharedInstance().GetMiscList()[i];
					
					if(i < 9) posionStr += ", ";
				}	
				DefineManager.Instance().SetDefine(DefineType.Posion, posionStr);
				
				buyGoldCnt = "Starter Pack";
			
				if(int.Parse(DefineManager.Instance().GetDefine(DefineType.SpecialPack).ToString()) == 0)
					DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)1);
			break;
			
			case "bw_sp_001":
				// Setting the define to 2 makes Awake and SetShopInfo treat the pack as SoldOut.
				// The grants match the literal Item_7 labels set in SetLanguage.
				DefineManager.Instance().SetDefine(DefineType.SpecialPack, (object)2);
				buylabelIndex = SpecialPackType.UpgradePack;
				GameInformationStorage.GetSharedInstance().AddGold(40000);
				GameInformationStorage.GetSharedInstance().AddBlackSoul(40000);
				GameInformationStorage.GetSharedInstance().AddRedSoul(150);
				buyGoldCnt = "Upgrade Pack";
			break;
		}
		
		// Runs once, after all defines are written. In the menu it refreshes labels and hides the
		// progress object shown when the purchase started.
		GameInformationStorage.GetSharedInstance().ReloadData();
		
		if(_currentScene == CurrentScene.MenuScene)
		{
			_menuSceneManager.RefreshLabel();
			_menuSceneManager._progressObject.SetActive(false);	
		}
		
		// Each success popup closes through PaymentOff, which redraws the shop.
		if (buylabelIndex == SpecialPackType.StarterPack) 
			_popupManager.SetPopupType(PopupManager.PopupType.SuccessBuyStarterPack, new PopupManager.EventHandler(PaymentOff), buyGoldCnt, string.Empty, base.gameObject, null, null);
		else if (buylabelIndex == SpecialPackType.UpgradePack) 
			_popupManager.SetPopupType(PopupManager.PopupType.SuccessBuyUpgradePack, new PopupManager.EventHandler(PaymentOff), buyGoldCnt, string.Empty, base.gameObject, null, null);	
		else if (buylabelIndex == SpecialPackType.RedSoul) 
			_popupManager.SetPopupType(PopupManager.PopupType.SuccessBuyResSoul, new PopupManager.EventHandler(PaymentOff), buyGoldCnt, string.Empty, base.gameObject, null, null);	
	}
	
	/// <summary>
	/// Clears the payment flag and redraws the current tab, so the special tab reflects any
	/// SpecialPack change made by the completion handler.
	/// </summary>
	private void PaymentOff(object sender)
	{
		GameInformationStorage.GetSharedInstance().SetPayMent(false);
		SetShopInfo();
	}
	
	/// <summary>
	/// Does the same as In_App_FailedDelegate: it hides the menu progress object and shows the
	/// FailPayment popup, which closes through PaymentOff.
	/// </summary>
	private void In_App_CanceldDelegate(string str)
	{
		Debug.Log("In_App_CanceldDelegate : " + str);	
		
		if(_currentScene == CurrentScene.MenuScene)
		{
			_menuSceneManager._progressObject.SetActive(false);
		}
		
		_popupManager.SetPopupType(PopupManager.PopupType.FailPayment, new PopupManager.EventHandler(PaymentOff), string.Empty, string.Empty, null, null, null);
	}	
	
	public void In_App_FailedDelegate(string strId)
	{
		Debug.Log("In_App_FailedDelegate : " + strId);	
		
		if(_currentScene == CurrentScene.MenuScene)
		{
			_menuSceneManager._progressObject.SetActive(false);
		}
		
		_popupManager.SetPopupType(PopupManager.PopupType.FailPayment, new PopupManager.EventHandler(PaymentOff), string.Empty, string.Empty, null, null, null);
	}
	
	/// <summary>
	/// The four tab handlers each set the tab and then redraw the whole panel through SetShopInfo.
	/// </summary>
	private void ProcessSpecialShopButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_currentGoodsType = GoodsType.Special;
		SetShopInfo();
	}	
	
	private void ProcessGoldShopButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_currentGoodsType = GoodsType.Gold;
		SetShopInfo();
	}	
	
	private void ProcessBlackSoulShopButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_currentGoodsType = GoodsType.BlackSoul;
		SetShopInfo();
	}	
	
	private void ProcessRedSoulShopButton(GameObject go)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_currentGoodsType = GoodsType.RedSoul;
		SetShopInfo();
	}	
}
