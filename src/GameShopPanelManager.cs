/*
 * Sells red souls through six buy buttons split over two pages of three. Open stores the
 * PopupManager, which the buy, cancel and result popups all need, so it must run first; it also
 * sets the payment flag that Close clears. A purchase runs from ProcessBuyButton through a confirm
 * popup to BuyRedSoul, which shows the progress object and requests the store product. One of the
 * In_App delegates then hides the progress object and shows the result. Cancel also tells an open
 * continue panel to resume its countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameShopPanelManager : MonoBehaviour 
{
	PopupManager	 _popupManager;
    List<UIButton>   _buyButtonList;
	UIButton		 _backButton;
	UIButton		 _nextButton;
	UILabel			 _pageLabel;
	int				 _currentPage = 1;
	
	/// <summary>
	/// Entry order ties the pieces together: entry j fills button ButtonBuy plus j and is bought as
	/// product suffix j, and its quantity matches the amount granted in In_App_CompleteDelegate.
	/// </summary>
	List<GoodsInformation> _redSoulInformationList = new List<GoodsInformation>();
	int 			 _selectIndex;
	
	GameObject		 _progressObject;

	void Awake()
	{
		_buyButtonList = new List<UIButton>();
		
		_redSoulInformationList.Clear();
		_redSoulInformationList.Add(new GoodsInformation( GoodsInformation.Type.RedSoul, 1500, GoodsInformation.Type.Cash, 99.99f, 0,125));
		_redSoulInformationList.Add(new GoodsInformation( GoodsInformation.Type.RedSoul, 700,  GoodsInformation.Type.Cash, 49.99f, 0,120));
		_redSoulInformationList.Add(new GoodsInformation( GoodsInformation.Type.RedSoul, 390,  GoodsInformation.Type.Cash, 29.99f, 0,115));
		_redSoulInformationList.Add(new GoodsInformation( GoodsInformation.Type.RedSoul, 120,  GoodsInformation.Type.Cash, 9.99f, 0,110));
		_redSoulInformationList.Add(new GoodsInformation( GoodsInformation.Type.RedSoul, 55,  GoodsInformation.Type.Cash, 5.99f, 0,105));
		_redSoulInformationList.Add(new GoodsInformation( GoodsInformation.Type.RedSoul, 10,  GoodsInformation.Type.Cash, 0.99f, 0,100));
		
		for (int i = 0; i < 6; ++i)
		{
			_buyButtonList.Add(transform.FindChild("ButtonBuy" + i).GetComponent<UIButton>());
		}
		
		for (int j = 0; j < _buyButtonList.Count; ++j)
		{
			// The "n0" format adds group separators with no decimals, so 1500 shows as "x1,500"
			// under a culture that groups with commas.
			_buyButtonList[j].transform.FindChild("Label (Amount)").GetComponent<UILabel>().text		 = "x" + _redSoulInformationList[j].Quantity.ToString("n0");
			// The bracketed hex prefix is an NGUI colour tag for the price text.
			_buyButtonList[j].transform.FindChild("Label (Price)").GetComponent<UILabel>().text		 = "[f0ebdc]$ " + _redSoulInformationList[j].Price.ToString();
			_buyButtonList[j].transform.FindChild("Label_Buy").GetComponent<UILabel>().text		 = ScriptManager.Instance.GetLabel(93);
			
			UIEventListener.Get(_buyButtonList[j].gameObject).onClick += ProcessBuyButton;
		}
		
		_backButton = transform.FindChild("ButtonBack").GetComponent<UIButton>();
		_nextButton = transform.FindChild("ButtonNext").GetComponent<UIButton>();
		_pageLabel	= transform.FindChild("Label (ListPage)").GetComponent<UILabel>();

		_progressObject = transform.FindChild("Progress").gameObject;

		UIEventListener.Get(_backButton.gameObject).onClick += ProcessBackButton;
		UIEventListener.Get(_nextButton.gameObject).onClick += ProcessNextButton;
		
		UIEventListener.Get(transform.FindChild("ButtonCancel").gameObject).onClick += ProcessCancelButton;
    }
	
	void Start()
	{
		
	}
	
	public void Open(PopupManager popupManager)
	{
		_popupManager = popupManager;
		
		_backButton.gameObject.SetActive(false);
		_nextButton.gameObject.SetActive(true);
		
		// Page 1 shows buttons 0 to 2; ProcessNextButton swaps to buttons 3 to 5.
		for (int i = 0; i < _buyButtonList.Count; ++i)
		{
			if (i < 3)
				_buyButtonList[i].gameObject.SetActive(true);
			else
				_buyButtonList[i].gameObject.SetActive(false);
		}
		_currentPage = 1;
		_pageLabel.text	 = "[f0ebdc]" + _currentPage + " / 2";
		
		GameInformationStorage.GetSharedInstance().SetPayMent(true);
		
		gameObject.SetActive(true);
	}
	
	public void Close()
	{
		GameInformationStorage.GetSharedInstance().SetPayMent(false);

    	gameObject.SetActive(false);
	}
	
	void ProcessBackButton(GameObject sender)
	{
		// On page 1 only the arrow buttons are reset, and the buy buttons stay as they are.
		if (_currentPage == 2) {
			for (int i = 0; i < _buyButtonList.Count; ++i)
			{
				if (i < 3)
					_buyButtonList[i].gameObject.SetActive(true);
				else
					_buyButtonList[i].gameObject.SetActive(false);
			}
			
			_currentPage--;
			_pageLabel.text	 = "[f0ebdc]1 / 2";
		}
		
		_backButton.gameObject.SetActive(false);
		_nextButton.gameObject.SetActive(true);
	}
	
	void ProcessNextButton(GameObject sender)
	{
		if (_currentPage == 1) {
			for (int i = 0; i < _buyButtonList.Count; ++i)
			{
				if (i < 3)
					_buyButtonList[i].gameObject.SetActive(false);
				else
					_buyButtonList[i].gameObject.SetActive(true);
			}
			
			_currentPage++;
			_pageLabel.text	 = "[f0ebdc]2 / 2";
		}
		
		_backButton.gameObject.SetActive(true);
		_nextButton.gameObject.SetActive(false);
	}
	
	void ProcessCancelButton(GameObject sender)
	{
		// Finds the continue panel by its instance name; if one exists, its countdown resumes,
		// which closes the loop opened by its shop path.
		if (GameObject.Find("PanelContinue(Clone)"))
			GameObject.Find("PanelContinue(Clone)").GetComponent<ContinuePanelManager>().CancelBuyResurrection(gameObject);
		
		Close();
	}
	
	void ProcessBuyButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		// Parses what follows the nine-character prefix, so ButtonBuy4 gives 4; the buttons must
		// keep that naming.
		_selectIndex = int.Parse(sender.name.Substring(9));
		_popupManager.SetPopupType(	PopupManager.PopupType.BuyRedSoul,
										new PopupManager.EventHandler(BuyRedSoul),
										_redSoulInformationList[_selectIndex].Quantity.ToString("n0"),
										"$ " + _redSoulInformationList[_selectIndex].Price.ToString(),
										null,
										null,
										null);
	}

	void BuyRedSoul(object obj)
	{
		_progressObject.SetActive(true);

		// Indexes 0 to 5 give ids "bw_redsoul_000" to "bw_redsoul_005", the same ids handled in
		// In_App_CompleteDelegate.
		iOS_Plugins.BuyProduct("bw_redsoul_00"+_selectIndex);
	}

	//In App 연결 후 반환 값
	public void In_App_CompleteDelegate(string strId)
	{
		Debug.Log("In_App_CompleteDelegate " + strId);

		string amount = string.Empty;
		// Grants by the returned product id, not by _selectIndex. An id with no matching case
		// grants nothing and still shows the success popup with an empty amount.
		switch(strId)
		{
			case  "bw_redsoul_000":
				GameInformationStorage.GetSharedInstance().AddRedSoul(1500);
				amount = "1500";
				break;
			case  "bw_redsoul_001":
				GameInformationStorage.GetSharedInstance().AddRedSoul(700);
				amount = "700";
				break;
			case  "bw_redsoul_002":
				GameInformationStorage.GetSharedInstance().AddRedSoul(390);
				amount = "390";
				break;
			case  "bw_redsoul_003":
				GameInformationStorage.GetSharedInstance().AddRedSoul(120);
				amount = "120";
				break;
			case  "bw_redsoul_004":
				GameInformationStorage.GetSharedInstance().AddRedSoul(55);
				amount = "55";
				break;
			case  "bw_redsoul_005":
				GameInformationStorage.GetSharedInstance().AddRedSoul(10);
				amount = "10";
				break;
			// The pack id grants gold, black souls and red souls together and shows a name instead
			// of a number.
			case  "bw_sp_000":
				GameInformationStorage.GetSharedInstance().AddGold(30000);
				GameInformationStorage.GetSharedInstance().AddBlackSoul(30000);
				GameInformationStorage.GetSharedInstance().AddRedSoul(250);
				amount = "Begginer's Pack";
				break;
		}

		// Reloading makes later reads of the stored totals include the grant.
		GameInformationStorage.GetSharedInstance().ReloadData();

		_progressObject.SetActive(false);

		_popupManager.SetPopupType(	PopupManager.PopupType.SuccessBuyResSoul,
										new PopupManager.EventHandler(PaymentOff),
										amount,
										string.Empty,
										this.gameObject,
										null,
										null	);
	}
	
	void PaymentOff(object sender)
	{
		
	}
	
	void In_App_CanceldDelegate(string str)
	{
		Debug.Log("In_App_CanceldDelegate : " + str);

		// Cancel and failure both hide the progress object and show the same failure popup.
		_progressObject.SetActive(false);

		_popupManager.SetPopupType(	PopupManager.PopupType.FailPayment,
								new PopupManager.EventHandler(PaymentOff),
								string.Empty,
								string.Empty,
								null,
								null,
								null	);
	}
	
	public void In_App_FailedDelegate(string strId)
	{
		Debug.Log("In_App_FailedDelegate : " + strId);

		_progressObject.SetActive(false);

		_popupManager.SetPopupType(	PopupManager.PopupType.FailPayment,
								new PopupManager.EventHandler(PaymentOff),
								string.Empty,
								string.Empty,
								null,
								null,
								null	);
	}
}
