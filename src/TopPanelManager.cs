/*
 * Shows the player's gold, black soul and red soul counts in a menu top bar and passes clicks on
 * the three add buttons to the menu scene manager. Awake finds the labels and buttons by fixed
 * child paths and hooks up the click handlers. Start finds the manager and fills the labels from
 * DefineManager, and RefreshGoodsLabel repeats that fill when other code calls it.
 */
using UnityEngine;

public class TopPanelManager : MonoBehaviour {

	private MenuSceneManager _menuSceneManager;
	
	// Gold
	private UILabel _goldLabel;
	
	// Black soul
	private UILabel _blackSoulLabel;
	
	// Red soul
	private UILabel _RedSoulLabel;
	
	private UIButton _addGoldButton;
	private UIButton _addBlackSoulButton;
	private UIButton _addRedSoulButton;
	
	void Awake() {
		_goldLabel       = transform.FindChild("Gold/Label (Gold)").GetComponent<UILabel>();
		_blackSoulLabel  = transform.FindChild("Blacksoul/Label (BlackSoul)").GetComponent<UILabel>();
		_RedSoulLabel    = transform.FindChild("Redsoul/Label (RedSoul)").GetComponent<UILabel>();

		_addGoldButton      = transform.FindChild("Gold/Button (Gold)").GetComponent<UIButton>();
		_addBlackSoulButton = transform.FindChild("Blacksoul/Button (BlackSoul)").GetComponent<UIButton>();
		_addRedSoulButton   = transform.FindChild("Redsoul/Button (RedSoul)").GetComponent<UIButton>();

		// The handlers use _menuSceneManager, which is only assigned later in Start.
		UIEventListener.Get(_addGoldButton.gameObject). onClick += ProcessAddGoldButton;
		UIEventListener.Get(_addBlackSoulButton.gameObject). onClick += ProcessAddBlackSoulButton;
		UIEventListener.Get(_addRedSoulButton.gameObject). onClick += ProcessAddRedSoulButton;
	}
	
	void Start() {
		// Expects the MenuSceneManager on the transform three levels above this one.
		_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();

		// The value is cast to int, dropping any fraction, and "n0" adds group separators with no
		// decimals, so 1234567.8 shows as "1,234,567" under a culture that groups with commas.
		_goldLabel.text       = ((int)DefineManager.Instance().GetDefine(DefineType.UserGold)).ToString("n0");
		_blackSoulLabel.text  = ((int)DefineManager.Instance().GetDefine(DefineType.UserBlackSoul)).ToString("n0");
		_RedSoulLabel.text    = ((int)DefineManager.Instance().GetDefine(DefineType.UserRedSoul)).ToString("n0");
	}

	public void RefreshGoodsLabel() {
		_goldLabel.text       = ((int)DefineManager.Instance().GetDefine(DefineType.UserGold)).ToString("n0"); ;
		_blackSoulLabel.text  = ((int)DefineManager.Instance().GetDefine(DefineType.UserBlackSoul)).ToString("n0"); ;
		_RedSoulLabel.text    = ((int)DefineManager.Instance().GetDefine(DefineType.UserRedSoul)).ToString("n0"); ;	
	}

	private void ProcessAddGoldButton(GameObject go) {
		// Each button plays the same "button" sound before it hands off to the manager.
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_menuSceneManager.AddGoldButton();
	}

	private void ProcessAddBlackSoulButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_menuSceneManager.AddBlackSoulButton();
	}

	private void ProcessAddRedSoulButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_menuSceneManager.AddRedSoulButton();
	}
}
