/*
 * Plays a weapon evolution animation for the chosen weapon of the current character, then waits
 * for the player to close it. Open sets the weapon sprite, the localized labels and a hidden close
 * button, then starts the EvolveEvent coroutine. EvolveEvent fades the sprite, shows wake-up
 * effects, tweens the icon upward, pops the evolve label, switches to the "_C" sprite and finally
 * shows the close button. ProcessClose puts every animated child back to its hidden, starting
 * state and tells the item shop panel that evolving has ended.
 */
using UnityEngine;
using System.Collections;

public class EvolvePanelManager : MonoBehaviour {

	private MenuSceneManager	_menuSceneManager;

	private int					_selectedWeaponIndex;

	private UISprite			_weaponSprite;
	private UIButton			_closeButton;

	// Use this for initialization
	private void Awake () {
		transform.FindChild("Label (evolve)").gameObject.SetActive(false);
		transform.FindChild("Sprite (Txt_WeaponEvolve01)").gameObject.SetActive(false);
		transform.FindChild("Sprite (Txt_WeaponEvolve02)").gameObject.SetActive(false);
		_weaponSprite = transform.FindChild("WeaponIcon/Sprite (Weapon)").GetComponent<UISprite>();
		
		_closeButton = transform.FindChild("Button (close)").GetComponent<UIButton>();
		UIEventListener.Get(_closeButton.gameObject).onClick += ProcessClose;
	}
	
	void Start () {
		// Open may run before Start, so both check for null and take the MenuSceneManager from the
		// parent only if it is not set yet.
		if(_menuSceneManager == null) {
			_menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();
		}
	}
	
	public void Open(int index) {
		if(_menuSceneManager == null) {
			_menuSceneManager = transform.parent.GetComponent<MenuSceneManager>();
		}
		
		_selectedWeaponIndex = index;
		
		if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS) {
			_weaponSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", _selectedWeaponIndex+1);
			_weaponSprite.transform.localRotation = Quaternion.identity;
		}
		else {
			_weaponSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", _selectedWeaponIndex+1);
			_weaponSprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 315.0f));
		}
		_weaponSprite.MakePixelPerfect();
		// The sprite starts invisible. With alpha already at 0, the fade-out loop in EvolveEvent
		// ends at once, and the sprite goes straight to the fade-in.
		_weaponSprite.alpha = 0.0f;
		
		_closeButton.transform.FindChild("label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(188);
		transform.FindChild("Label (evolve)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(189);
		
		// The close button stays hidden until EvolveEvent finishes, so the animation cannot be cut
		// short through it.
		_closeButton.gameObject.SetActive(false);
		
		this.gameObject.SetActive(true);
		
		StartCoroutine("EvolveEvent");
	}
	
	private IEnumerator EvolveEvent() {
		_weaponSprite.transform.localPosition = Vector3.back;
		transform.FindChild("WeaponIcon").gameObject.SetActive(true);
		
		while(_weaponSprite.alpha > 0.0f) {
			_weaponSprite.alpha -= 0.01f;
			yield return new WaitForEndOfFrame();
		}
		
		_weaponSprite.MakePixelPerfect();
		_weaponSprite.transform.localPosition = Vector3.back;

		transform.FindChild("WeaponIcon/Eff_Wakeup01").gameObject.SetActive(true);
		while(transform.FindChild("WeaponIcon/Sprite (Weapon)").GetComponent<UISprite>().alpha < 1.0f) {
			// Adds 0.03 each frame, so the fade-in takes about 34 frames to reach full opacity.
			transform.FindChild("WeaponIcon/Sprite (Weapon)").GetComponent<UISprite>().alpha += 0.03f;
			yield return new WaitForEndOfFrame();
		}
		
		// The icon moves to a y position of 170 over one second, and the next wait of 1.2 seconds
		// lets that movement finish first.
		TweenManager.GetSharedInstance().PositionEase(transform.FindChild("WeaponIcon").gameObject, TweenManager.EaseType.Linear, new Vector3(0.0f, 170.0f, 0.0f), 1.0f, true, null);
		
		yield return new WaitForSeconds(1.2f);

		// The label starts at four times its size and scales down to normal with an elastic ease.
		transform.FindChild("Label (evolve)").GetComponent<UILabel>().transform.localScale = new Vector3(4.0f, 4.0f, 4.0f);
		transform.FindChild("Label (evolve)").gameObject.SetActive(true);
		TweenManager.GetSharedInstance().ScaleEase(transform.FindChild("Label (evolve)").gameObject, TweenManager.EaseType.EaseOutElastic, Vector3.one, 1.2f, null);
		
		yield return new WaitForSeconds(1.5f);

		transform.FindChild("WeaponIcon/Eff_Wakeup01").gameObject.SetActive(false);
		transform.FindChild("WeaponIcon/Eff_Wakeup02").gameObject.SetActive(true);

		if(GameInformationStorage.GetSharedInstance().GetCurrentCharacterType() == CharacterType.AMOS) {
			// The evolved sprite uses the "_C" suffix and replaces the normal one while the second
			// wake-up effect plays.
			_weaponSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", _selectedWeaponIndex + 1) + "_C";
		}
		else {
			_weaponSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", _selectedWeaponIndex + 1) + "_C";
		}
				
		_closeButton.gameObject.SetActive(true);
		
	}
	
	private void ProcessClose(GameObject sender) {

		transform.FindChild("Label (evolve)").gameObject.SetActive(false);
		transform.FindChild("Sprite (Txt_WeaponEvolve01)").gameObject.SetActive(false);
		transform.FindChild("Sprite (Txt_WeaponEvolve02)").gameObject.SetActive(false);
		// Moves the icon back to the origin to undo the upward tween, so the next evolve starts
		// from the same place.
		transform.FindChild("WeaponIcon").transform.localPosition = Vector3.zero;
		transform.FindChild("WeaponIcon").gameObject.SetActive(false);
		transform.FindChild("WeaponIcon/Eff_Wakeup01").gameObject.SetActive(false);
		transform.FindChild("WeaponIcon/Eff_Wakeup02").gameObject.SetActive(false);

		// Tells the item shop panel that the evolve sequence is done before this panel hides.
		_menuSceneManager._itemShopPanelManager.EvolveEnd();
		this.gameObject.SetActive(false);
	}

	// Update is called once per frame
	private void Update () {
	
	}
}
