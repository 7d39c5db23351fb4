/*
 * Drives a modal panel that enchants either a weapon of the current character or an angel by
 * several levels at once, paid in black soul. Open reads the stored level and the black soul
 * balance, then sets the slider's step count so the player can only pick counts they can afford
 * and that keep the level at or below 999. Moving the slider or pressing the arrow buttons turns
 * the slider position into a whole enchant count, which previews attack, level and cost.
 * Confirming spends the cost, writes the new level list through DefineManager, reloads the game
 * data, refreshes the menu and closes the panel after a one-second effect.
 */
using UnityEngine;
using System.Collections;

public class EnchantPanelManager : MonoBehaviour {

	public enum EnchantType {
		Weapon,
		Angel
	}

	/// <summary>
	/// Found on the great-grandparent in Start and used only after a confirmed enchant, to refresh
	/// the menu labels and the item shop panel.
	/// </summary>
	private MenuSceneManager _menuSceneManager;
	private GameInformationStorage	GIS;
	
	private UIButton				_downButton;
	private UIButton				_upButton;
	private UIButton				_enchantButton;
	private UIButton				_cancelButton;
		
	private UISlider				_enchantSlider;
	
	private EnchantType				_type;
	/// <summary>
	/// Stored levels above 1000 mark a weapon variant that uses the sprite with the "C" suffix; its
	/// shown level is the stored value minus 1000.
	/// </summary>
	private int						_maxEnchant;
	private int						_targetIndex;
	/// <summary>
	/// Black soul cost of one enchant level; the total cost is this times the chosen count.
	/// </summary>
	private int						_enchantPrice;

	//target
	private UISprite				_targetSprite;
	private UILabel					_targetAtkLabel;
	private UILabel					_targetSpecialLabel;
	private int						_targetLevel;
	private UILabel					_targetLevelLabel;
	private UILabel					_targetPriceLabel;
	
	private GameObject				_enchantEffect;
	
	// Use this for initialization
	private void Awake () {
		GIS = GameInformationStorage.GetSharedInstance();
		_downButton		= transform.FindChild("ButtonBackEnchant").GetComponent<UIButton>();
		_upButton		= transform.FindChild("ButtonNextEnchant").GetComponent<UIButton>();
		_enchantButton	= transform.FindChild("ButtonOkEnchant").GetComponent<UIButton>();
		_cancelButton	= transform.FindChild("ButtonCancelEnchant").GetComponent<UIButton>();

		_enchantSlider	= transform.FindChild("Progress Bar (Enchant)").GetComponent<UISlider>();

		//target
		_targetSprite			= transform.FindChild("Sprite (EnchantItem)").GetComponent<UISprite>();
		_targetAtkLabel			= transform.FindChild("Label (Enchant Atk)").GetComponent<UILabel>();
		_targetSpecialLabel		= transform.FindChild("Label (Enchant SpecialOption)").GetComponent<UILabel>();
		_targetLevelLabel		= transform.FindChild("Label (Enchant Level)").GetComponent<UILabel>();
		_targetPriceLabel		= transform.FindChild("Label (Enchant Gold)").GetComponent<UILabel>();
		_enchantEffect			= transform.FindChild("Eff_Enchant").gameObject;
		
		EventDelegate.Add(_enchantSlider.onChange, OnValueChange);
		
		UIEventListener.Get(_downButton.gameObject).onClick += ProcessEnchantDownButton;
		UIEventListener.Get(_upButton.gameObject).onClick += ProcessEnchantUpButton;

		UIEventListener.Get(_enchantButton.gameObject).onClick += ProcessEnchantButton;
		UIEventListener.Get(_cancelButton.gameObject).onClick += ProcessCloseButton;
	}
	
	void Start () {
		// The panel sits three levels below the MenuSceneManager in the hierarchy, so the lookup
		// fails if that nesting changes.
		_menuSceneManager = transform.parent.parent.parent.GetComponent<MenuSceneManager>();
	}
	
	public void Open (EnchantType type, int targetIndex, int price) {
		_type = type;
		_targetIndex = targetIndex;
		_enchantPrice = price;

		// The level comes from the current character's weapon list for both enchant types.
		_targetLevel = GIS.GetCurrentCharacterWeaponList()[_targetIndex];
		switch(_type) {
			case EnchantType.Weapon:
				if(GIS.GetCurrentCharacterType() == CharacterType.AMOS) {
					if(_targetLevel > 1000) {
						_targetSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", targetIndex + 1) + "C";
					}
					else {
						_targetSprite.spriteName = "Ch01_Weapon" + string.Format("{0:00}", targetIndex + 1);
					}
					_targetSprite.transform.localRotation = Quaternion.identity;
				}
				else {
					if(_targetLevel > 1000) {
						_targetSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", targetIndex + 1) + "C";
					}
					else {
						_targetSprite.spriteName = "Ch02_Weapon" + string.Format("{0:00}", targetIndex + 1);
					}
					_targetSprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 315.0f));
				}
				
				_targetAtkLabel.text = "[f0ebdc]" + GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), _targetIndex).ToString("n0") + " + " + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), _targetIndex, 0);
				_targetSpecialLabel.text = "[f0ebdc]" + (GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), _targetIndex) + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), _targetIndex, 0) + GIS.GetAngelAtk(GIS.GetAngelIndex()) + GIS.GetAngelBonusAtk(GIS.GetAngelIndex(), 0)).ToString("n0");
				if(_targetLevel > 1000) {
					_targetLevelLabel.text = "[f0ebdc]" + (_targetLevel - 1000).ToString();
					// Slider steps run from 0 up to the top count, so the step count is that count
					// plus one. For example, a shown level of 5 with 300 black soul at price 100
					// gives 3 affordable levels; 5 + 3 stays within 999, so there are 4 steps (0
					// to 3).
					if(_targetLevel - 1000 + GIS.GetBlackSoul() / _enchantPrice > 999) {
						// Capped at 999: a shown level of 995 with 10 affordable levels would pass
						// 999, so the steps become 999 - 995 + 1 = 5 and the top choice is 4
						// levels.
						_enchantSlider.numberOfSteps = 999 - (_targetLevel - 1000) + 1;
					}
					else {
						_enchantSlider.numberOfSteps = GIS.GetBlackSoul() / _enchantPrice + 1;
					}
				}
				else {
					_targetLevelLabel.text = "[f0ebdc]" + _targetLevel.ToString();
					if(_targetLevel + GIS.GetBlackSoul() / _enchantPrice > 999) {
						_enchantSlider.numberOfSteps = 999 - _targetLevel + 1;
					}
					else {
						_enchantSlider.numberOfSteps = GIS.GetBlackSoul() / _enchantPrice + 1;
					}
				}
			break;
			case EnchantType.Angel:
				_targetSprite.spriteName = "Item_Angel" + (targetIndex+1);
				_targetAtkLabel.text = "[f0ebdc]" + GIS.GetAngelAtk(_targetIndex).ToString("n0") + " + " + GIS.GetAngelBonusAtk(_targetIndex, 0);
				_targetLevelLabel.text = "[f0ebdc]" + GIS.GetAngelList()[_targetIndex];
				
				if(GIS.GetAngelList()[targetIndex] + GIS.GetBlackSoul() / _enchantPrice > 999) {
					_enchantSlider.numberOfSteps = 999 - GIS.GetAngelList()[targetIndex] + 1;
				}
				else {
					_enchantSlider.numberOfSteps = GIS.GetBlackSoul() / _enchantPrice + 1;
				}
				
				_targetSpecialLabel.text = "[f0ebdc]" + (GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), GIS.GetEuipmenetWeapon(GIS.GetCurrentCharacterType())) + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), GIS.GetEuipmenetWeapon(GIS.GetCurrentCharacterType()), 0) + GIS.GetAngelAtk(_targetIndex) + GIS.GetAngelBonusAtk(_targetIndex, 0)).ToString("n0");
			break;
		}
		_targetSprite.MakePixelPerfect();
		
		// Each open starts at zero enchants, so confirming stays disabled until the slider or the
		// up button picks at least one level.
		_targetPriceLabel.text = "0";
		_enchantSlider.value = 0.0f;
		_enchantButton.isEnabled = false;
		_cancelButton.isEnabled = true;
		SetLanguage();
		
		this.gameObject.SetActive(true);
	}

	public void SetLanguage() {
		transform.FindChild("ButtonCancelEnchant/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(105);
		transform.FindChild("ButtonOkEnchant/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(94);
		transform.FindChild("StandingObject/Label (atk)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(79);
		transform.FindChild("StandingObject/Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(157);
		transform.FindChild("StandingObject/Label (level)").GetComponent<UILabel>().text = "LEVEL";
		transform.FindChild("StandingObject/Label (Enchant Type)").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(115);
	}

	private void OnValueChange () {
		SetEnchantInfo(_enchantSlider.value);
	}
	
	private void ProcessEnchantUpButton (GameObject go) {
		// One step of the slider is 1 / (steps - 1) of its range, so this moves the selection up
		// by exactly one enchant level.
		_enchantSlider.value += 1.0f / (_enchantSlider.numberOfSteps - 1);
		SetEnchantInfo(_enchantSlider.value);
	}
	
	private void ProcessEnchantDownButton (GameObject go) {
		_enchantSlider.value -= 1.0f / (_enchantSlider.numberOfSteps - 1);
		SetEnchantInfo(_enchantSlider.value);
	}	

	private void SetEnchantInfo(float value) {
		// Turns the 0 to 1 slider value into a level count. Float steps can land just under a
		// whole number, so a fraction above 0.98 is rounded up. For example, with 4 steps a value
		// of 0.6666 gives 2.9998, which becomes 3, not 2.
		int enchantValue = (int) ((_enchantSlider.numberOfSteps - 1) * value);
		if(((_enchantSlider.numberOfSteps - 1) * value) % 1.0f > 0.98f) {
			enchantValue ++;
		}
		if(enchantValue > 0) {
			_enchantButton.isEnabled = true;
		}
		else {
			_enchantButton.isEnabled = false;
		}

		switch(_type) {
			case EnchantType.Weapon:
				_targetAtkLabel.text = "[f0ebdc]" + GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), _targetIndex).ToString("n0") + " + " + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), _targetIndex, enchantValue);
				
				if(_targetLevel > 1000) {
					_targetLevelLabel.text = "[f0ebdc]" + (_targetLevel - 1000 + enchantValue);
				}
				else {
					_targetLevelLabel.text = "[f0ebdc]" + (_targetLevel + enchantValue);
				}

				// The combined value adds the weapon's preview bonus to the equipped angel's
				// attack and bonus at zero extra levels.
				_targetSpecialLabel.text = "[f0ebdc]" + (GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), _targetIndex) + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), _targetIndex, enchantValue) + GIS.GetAngelAtk(GIS.GetAngelIndex()) + GIS.GetAngelBonusAtk(GIS.GetAngelIndex(), 0)).ToString("n0");
			break; 
			case EnchantType.Angel:
				_targetAtkLabel.text = "[f0ebdc]" + GIS.GetAngelAtk(_targetIndex).ToString("n0") + " + " + GIS.GetAngelBonusAtk(_targetIndex, enchantValue);
				_targetLevelLabel.text = "[f0ebdc]" + (GIS.GetAngelList()[_targetIndex] + enchantValue);

				// Mirrors the weapon case: the equipped weapon stays at its current bonus while
				// only the angel's bonus uses the preview count.
				_targetSpecialLabel.text = "[f0ebdc]" + (GIS.GetWeaponAtk(GIS.GetCurrentCharacterType(), GIS.GetEuipmenetWeapon(GIS.GetCurrentCharacterType())) + GIS.GetWeaponBonusAtk(GIS.GetCurrentCharacterType(), GIS.GetEuipmenetWeapon(GIS.GetCurrentCharacterType()), 0) + GIS.GetAngelAtk(_targetIndex) + GIS.GetAngelBonusAtk(_targetIndex, enchantValue)).ToString("n0");
			break;
		}
		
		_targetPriceLabel.text = "[efd70f]" + _enchantPrice * enchantValue;
	}
	
	private void ProcessEnchantButton (GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("Reinforce_Weapon");

		// Both buttons stay disabled while the one-second close delay runs, so the same enchant
		// cannot be confirmed twice.
		_enchantButton.isEnabled = false;
		_cancelButton.isEnabled = false;
		// Recomputes the count with the same rounding as SetEnchantInfo so the amount charged
		// matches the previewed price.
		int enchantValue = (int) ((_enchantSlider.numberOfSteps - 1) * _enchantSlider.value);
		if(((_enchantSlider.numberOfSteps - 1) * _enchantSlider.value) % 1.0f > 0.98f) {
			enchantValue ++;
		}
		
		int enchantPrice = enchantValue * _enchantPrice;
		GIS.UseBlackSoul(enchantPrice);
		
		// The saved form is each level followed by ", ", then the equipped index. For example,
		// weapon levels 5 and 1003 with 2 levels added to index 0 and weapon 1 equipped give
		// "0007, 1003, 1".
		string stringForSaving = string.Empty;
		switch(_type) {
			case EnchantType.Weapon:
					if(GIS.GetCurrentCharacterType() == CharacterType.AMOS) {
						for(int i = 0; i < GIS.GetWeaponList(CharacterType.AMOS).Count; i ++) {
							if(i == _targetIndex) {
								// Weapon levels are padded to four digits, which keeps the 1000
								// offset of variant weapons in the same width.
								stringForSaving += string.Format("{0:0000}", (enchantValue + GIS.GetWeaponList(CharacterType.AMOS)[i]));
							}
							else {
								stringForSaving += string.Format("{0:0000}", GIS.GetWeaponList(CharacterType.AMOS)[i]);
							}
							
							stringForSaving += ", ";
						}
						stringForSaving += GIS.GetCurrentCharacterEquipmenetWeapon();
						DefineManager.Instance().SetDefine(DefineType.WeaponAmos, stringForSaving);
					}
					else {
						for(int i = 0; i < GIS.GetWeaponList(CharacterType.ANDRA).Count; i ++) {
							if(i == _targetIndex) {
								stringForSaving += string.Format("{0:0000}", (enchantValue + GIS.GetWeaponList(CharacterType.ANDRA)[i]));
							}
							else {
								stringForSaving += string.Format("{0:0000}", GIS.GetWeaponList(CharacterType.ANDRA)[i]);
							}
							
							stringForSaving += ", ";
						}
						stringForSaving += GIS.GetCurrentCharacterEquipmenetWeapon();
						DefineManager.Instance().SetDefine(DefineType.WeaponAndra, stringForSaving);
					}
				MissionManager.Instance().EnchantWeapon(enchantValue);
			break;
			case EnchantType.Angel:				
					for(int i = 0; i < GIS.GetAngelList().Count; i ++) {
						if(i == _targetIndex) {
							// Angel levels are written without padding, unlike weapon levels.
							stringForSaving += (enchantValue + GIS.GetAngelList()[i]).ToString();
						}
						else {
							stringForSaving += GIS.GetAngelList()[i].ToString();
						}
						
						stringForSaving += ", ";
					}
					stringForSaving += GIS.GetEuipmenetAngel();
					DefineManager.Instance().SetDefine(DefineType.Angel, stringForSaving);
				MissionManager.Instance().EnchantAngel(enchantValue);
			break;
		}
		
		// The new level is only in the saved define at this point, so the data is reloaded before
		// the menu labels and shop info are refreshed.
		GIS.ReloadData();
		
		_menuSceneManager.RefreshLabel();
		_menuSceneManager._itemShopPanelManager.SetItemInfo();
		
		_enchantEffect.SetActive(true);
		// The halo effect is loaded as a child of this panel at the item sprite's position;
		// CloseEnchantPanel destroys it.
		GameObject haloEffect = Instantiate(Resources.Load("Effects/UIEffect/Eff_Enchant_Halo_3")) as GameObject;
		haloEffect.transform.parent = this.gameObject.transform;
		haloEffect.transform.position = _targetSprite.transform.position;
		
		StartCoroutine(CloseEnchantPanel(haloEffect));
	}
	
	private IEnumerator CloseEnchantPanel(GameObject go) {
		// Lets the enchant and halo effects play for one second before the panel hides.
		yield return new WaitForSeconds(1.0f);
		ProcessCloseButton(this.gameObject);
		_enchantEffect.SetActive(false);
		Destroy(go);
	}

	private void Update () {
		
	}
	
	private void ProcessCloseButton (GameObject go) {
		// Only hides the panel; Open sets all shown values and button states again on the next
		// use.
		this.gameObject.SetActive(false);
	}
}
