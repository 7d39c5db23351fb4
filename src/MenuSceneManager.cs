/*
 * Drives the pre-game menu scene. Awake finds the fixed UI children, collects each hero's weapon
 * models and the angel models, and wires the button callbacks. Start then creates the panel
 * prefabs under their anchors, opens the item shop, shows the stored equipment and applies a
 * single lightmap. OpenMenu is the central switch: it tracks the visible menu in _currentMenuType
 * and the last dungeon step in _currentDungeonType, and each change runs ButtonLightOff, which
 * closes the side panels and rebuilds the hero models through InitCharacter. The next button moves
 * from dungeon type to dungeon select and then loads the game through the loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuSceneManager : MonoBehaviour {
	
	/// <summary>
	/// Shared game state. It supplies the current character, the equipped weapon and angel, and the
	/// per-weapon values that are tested against 999.
	/// </summary>
	GameInformationStorage						GIS;
	
	/// <summary>
	/// Starts as Empty so that the first OpenMenu call, made from Start, counts as a change and
	/// runs its case.
	/// </summary>
	private MenuType							_currentMenuType					= MenuType.Empty;
	/// <summary>
	/// Holds the dungeon step last shown, either type or select. Leaving the shop, skill or skin
	/// menu through the next button, or by reopening the same menu, returns to this step.
	/// </summary>
	private MenuType							_currentDungeonType					= MenuType.Dungeon_Type;
	
	private GameObject							_leftAnchor;
	private GameObject							_rightAnchor;
	private GameObject							_centerAnchor;
	/// <summary>
	/// Child of the right anchor that holds both dungeon panels. OpenMenu shows it for the dungeon
	/// steps and hides it for the shop, skill and skin menus.
	/// </summary>
	private GameObject							_dungeonAnchor;
	
	/// <summary>
	/// Public, but Start replaces it with the component on the instantiated popup prefab.
	/// </summary>
	public PopupManager							_popupManager;
	private TopPanelManager						_topPanelManager;
	
	private UIButton							_optionButton;
	
	private UIButton							_switchCharacterButton;
	private GameObject							_switchCharacterArrow;
	private UIButton							_rotateCharacterButton;
	
	private CharacterStatusPanelManager			_characterStatusManager;
	private UIButton							_characterStatusButton;

	private UIButton							_shopButton;
	private UIButton							_skillButton;
	private UIButton							_skinButton;
	private UIButton							_missionButton;
	
	private DungeonTypePanelManager				_dungeonTypePanelManager;
	private DungeonSelectPanelManager			_dungeonSeletPanelManager;
	
	public ItemShopPanelManager					_itemShopPanelManager;
	public SkillPanelManager					_skillPanelManager;
	public EvolvePanelManager					_evolvePanelManager;
	public EnchantPanelManager					_enchantPanelManager;
	public SkinPanelManager						_skinPanelManager;
	
	public MissionPanelManager					_missionPanelManager;
	
	public OptionPanelManager					_optionPanelManager;
	
	public GoodsShopPanelManager 				_goodsShopManager;
	
	/// <summary>
	/// Public, but Awake reassigns it from the child named Progress.
	/// </summary>
	public GameObject							_progressObject;
	
	/// <summary>
	/// Awake fills this with 21 entries per hero: indices 0-9 are plain weapons, 10-19 their C
	/// variants and 20 the skin weapon. All display code indexes by this layout.
	/// </summary>
	private List<GameObject>					_amosWeaponObjectList 				= new List<GameObject>();
	private List<GameObject>					_andraWeaponObjectList 				= new List<GameObject>();
	/// <summary>
	/// Ten angel models, Angel0 to Angel9, indexed by the equipped angel number.
	/// </summary>
	private List<GameObject> 					_angelList 							= new List<GameObject>();
							
	private CharacterType						_currentCharacterType;
	/// <summary>
	/// The shown hero sits at the in position and the other is parked at the out position, which
	/// differs only in x.
	/// </summary>
	private Vector3								_defaultInPosition					= new Vector3(-146f, -32268.94f, 1343.5f);
	private Vector3								_defaultOutPosition					= new Vector3(-2000f, -32268.94f, 1343.5f);
	/// <summary>
	/// Each switch returns both heroes to these rotations, which undoes any drag rotation.
	/// </summary>
	private Vector3								_amosDefaultRotation				= new Vector3(0f, 150f, 0f);
	private Vector3								_andraDefaultRotation				= new Vector3(0f, 130f, 0f);
	
	private GameObject							_currentCharacterObject;
	private GameObject							_amosObject;
	private GameObject							_andraObject;
	private GameObject							_angelObject;

	private UIButton							_openDungeonButton;

	/// <summary>
	/// Must be assigned before Awake, because its Camera is sized there. The object is turned off
	/// before the option, mission and goods shop panels open.
	/// </summary>
	public GameObject							_effectCamera;
	
	void Awake() {
		GIS = GameInformationStorage.GetSharedInstance();
		
		// The UI camera is taken from the parent object, so this component needs a parent that
		// carries a Camera.
		LandscapeUIUtility.SetUICameraSize(transform.parent.GetComponent<Camera>(), transform.parent.gameObject);
		LandscapeUIUtility.SetUICameraSize(_effectCamera.GetComponent<Camera>(), transform.parent.gameObject);

		AudioManager.GetSharedInstance().PlayBGM("FW_PreGame_Extended_Version");
		
		// Each lookup below dereferences the FindChild result, so a renamed or missing child makes
		// Awake throw.
		_leftAnchor							= transform.FindChild("PanelMain/LeftAnchor").gameObject;
		_rightAnchor						= transform.FindChild("PanelMain/RightAnchor").gameObject;
		_centerAnchor						= transform.FindChild("PanelMain/CenterAnchor").gameObject;
		_dungeonAnchor						= transform.FindChild("PanelMain/RightAnchor/Dungeon").gameObject;
		
		_progressObject						= transform.FindChild("Progress").gameObject;
		
		_optionButton						= transform.FindChild("PanelMain/LeftAnchor/Button (option)").GetComponent<UIButton>();
		
		_switchCharacterButton				= transform.FindChild("PanelMain/LeftAnchor/Button (SwitchCharacter)").GetComponent<UIButton>();
		_switchCharacterArrow				= transform.FindChild("PanelMain/LeftAnchor/Sprite (Ui_ChangArrow)").gameObject;
		_rotateCharacterButton				= transform.FindChild("PanelMain/LeftAnchor/Button (rotateCharacter)").GetComponent<UIButton>();
		
		_characterStatusButton				= transform.FindChild("PanelMain/LeftAnchor/Button (Status)").GetComponent<UIButton>();

		_shopButton							= transform.FindChild("PanelMain/LeftAnchor/Button (Shop)").GetComponent<UIButton>();
		_skillButton						= transform.FindChild("PanelMain/LeftAnchor/Button (Skill)").GetComponent<UIButton>();
		_skinButton							= transform.FindChild("PanelMain/LeftAnchor/Button (Skin)").GetComponent<UIButton>();
		_missionButton						= transform.FindChild("PanelMain/LeftAnchor/Button (Mission)").GetComponent<UIButton>();
		
		_amosObject							= transform.FindChild("PanelMain/LeftAnchor/Amos").gameObject;
		_andraObject						= transform.FindChild("PanelMain/LeftAnchor/Andra").gameObject;
		_angelObject						= transform.FindChild("PanelMain/LeftAnchor/Angels").gameObject;

		// These are the first ten weapon entries: i = 0 gives AmosW01 and i = 9 gives AmosW10,
		// with two-digit zero padding.
		for (int i = 0; i < 10; i++) {
			_amosWeaponObjectList.Add(_amosObject.transform.FindChild("AmosW" + string.Format("{0:00}", i + 1)).gameObject);
		}

		// The next ten entries are the C variants at indices 10-19, so plain weapon n sits at n
		// and its variant at n + 10.
		for (int i = 0; i < 10; i++) {
			_amosWeaponObjectList.Add(_amosObject.transform.FindChild("AmosW" + string.Format("{0:00}", i + 1) + "C").gameObject);
		}

		// Index 20 is the skin weapon, and every skin branch below reads it.
		_amosWeaponObjectList.Add(_amosObject.transform.FindChild("AmosWSkin01").gameObject);
		
		for (int i = 0; i < 10; i++) {
			_andraWeaponObjectList.Add(_andraObject.transform.FindChild("AndraW" + string.Format("{0:00}", i + 1)).gameObject);
		}

		for (int i = 0; i < 10; i++) {
			_andraWeaponObjectList.Add(_andraObject.transform.FindChild("AndraW" + string.Format("{0:00}", i + 1) + "C").gameObject);
		}

		_andraWeaponObjectList.Add(_andraObject.transform.FindChild("AndraWSkin01").gameObject);

		// Angel names are zero-based and unpadded, unlike the weapon names.
		for (int i = 0; i < 10; i++) {
			_angelList.Add(_angelObject.transform.FindChild("Angel" + i).gameObject);
		}	
		
		// The menu opens on Amos and writes that to storage, so storage matches the display if the
		// player starts without switching.
		_currentCharacterType				= CharacterType.AMOS;
		GIS.SetCurrentCharacterType(_currentCharacterType);
		_currentCharacterObject				= _amosObject;
		_openDungeonButton					= transform.FindChild("PanelMain/RightAnchor/Button (next)").GetComponent<UIButton>();
		
		UIEventListener.Get(_optionButton.gameObject).onClick				+= ProcessOptionButton;
		
		UIEventListener.Get(_switchCharacterButton.gameObject).onClick		+= ProcessSwitchCharacterButton;
		// Rotation is driven by drag events; the other buttons respond to clicks.
		UIEventListener.Get(_rotateCharacterButton.gameObject).onDrag		+= ProcessRotateCharacterButton;
		
		UIEventListener.Get(_characterStatusButton.gameObject).onClick		+= ProcessCharacterStatusButton;

		UIEventListener.Get(_shopButton.gameObject).onClick					+= ProcessOpenShopButton;
		UIEventListener.Get(_skillButton.gameObject).onClick				+= ProcessOpenSkillButton;
		UIEventListener.Get(_skinButton.gameObject).onClick					+= ProcessOpenSkinButton;
		UIEventListener.Get(_missionButton.gameObject).onClick				+= ProcessOpenMissionButton;

		UIEventListener.Get(_openDungeonButton.gameObject).onClick			+= ProcessOpenDungeonButton;
	}

	void Start() {
		// Start runs after Awake, so the anchors InitPanel uses already exist. This popup manager
		// is passed to the goods shop each time it opens.
		GameObject popup						= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelPopup"), Vector3.zero, Quaternion.identity);
		InitPanel(popup, AnchorType.Center);
		_popupManager							= popup.GetComponent<PopupManager>();
		_popupManager.Init(PopupManager.PopupScene.MenuScene);
		
		GameObject topPanel						= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelTop"), Vector3.zero, Quaternion.identity);
		InitPanel(topPanel, AnchorType.Right);
		// InitPanel leaves each panel inactive, so the top panel is turned back on here.
		topPanel.gameObject.SetActive(true);
		_topPanelManager						= topPanel.GetComponent<TopPanelManager>();
		
		GameObject characterStatus				= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelStatus"), Vector3.zero, Quaternion.identity);
		InitPanel(characterStatus, AnchorType.Center);
		_characterStatusManager					= characterStatus.GetComponent<CharacterStatusPanelManager>();
		
		
		GameObject dungeonTypeSelect			= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelDungeonType"), Vector3.zero, Quaternion.identity);
		InitPanel(dungeonTypeSelect, AnchorType.Dungeon);
		_dungeonTypePanelManager				= dungeonTypeSelect.GetComponent<DungeonTypePanelManager>();
		
		GameObject dungeonSeletPane				= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelDungeonSelect"), Vector3.zero, Quaternion.identity);
		InitPanel(dungeonSeletPane, AnchorType.Dungeon);
		_dungeonSeletPanelManager				= dungeonSeletPane.GetComponent<DungeonSelectPanelManager>();
		
		GameObject shopPanel					= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelItemShop"), Vector3.zero, Quaternion.identity);
		InitPanel(shopPanel, AnchorType.Right);
		_itemShopPanelManager					= shopPanel.GetComponent<ItemShopPanelManager>();
		
		GameObject evolveEffectPanel			= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelEvolveEffect"), Vector3.zero, Quaternion.identity);
		InitPanel(evolveEffectPanel, AnchorType.Panel);
		_evolvePanelManager						= evolveEffectPanel.GetComponent<EvolvePanelManager>();
		
		GameObject enchantPanel					= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelEnchant"), Vector3.zero, Quaternion.identity);
		InitPanel(enchantPanel, AnchorType.Center);
		_enchantPanelManager					= enchantPanel.GetComponent<EnchantPanelManager>();
		
		GameObject skillPanel					= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelSkill"), Vector3.zero, Quaternion.identity);
		InitPanel(skillPanel, AnchorType.Right);
		_skillPanelManager						= skillPanel.GetComponent<SkillPanelManager>();
		
		GameObject skinPanel					= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelSkin"), Vector3.zero, Quaternion.identity);
		InitPanel(skinPanel, AnchorType.Right);
		_skinPanelManager						= skinPanel.GetComponent<SkinPanelManager>();
		
		
		GameObject missionPanel					= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelMission"), Vector3.zero, Quaternion.identity);
		InitPanel(missionPanel, AnchorType.Panel);
		_missionPanelManager					= missionPanel.GetComponent<MissionPanelManager>();
		
		
		GameObject optionPanel					= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelOption_Global"), Vector3.zero, Quaternion.identity);
		InitPanel(optionPanel, AnchorType.Panel);
		_optionPanelManager						= optionPanel.GetComponent<OptionPanelManager>();
		
		GameObject goodsShopPanel				= (GameObject)Instantiate(Resources.Load("Prefebs/0_PANELS/2_MenuScene/PanelInapp"), Vector3.zero, Quaternion.identity);
		InitPanel(goodsShopPanel, AnchorType.Panel);
		_goodsShopManager						= goodsShopPanel.GetComponent<GoodsShopPanelManager>();

		// This call must come after the skill, shop and skin panels exist, because ButtonLightOff
		// closes all three and rebuilds the heroes through InitCharacter.
		OpenMenu(MenuType.ItemShop);
		
		// The block below repeats InitCharacter's choice. Skin define 2 shows entry 20. Otherwise
		// a stored value above 999 for the equipped weapon shows its C variant at index + 10.
		// Example: equipped weapon 3 with value 1000 shows entry 13, and with value 999 it shows
		// entry 3.
		for (int i = 0; i < _amosWeaponObjectList.Count; i++) {
			_amosWeaponObjectList[i].SetActive(false);	
		}
		
		if ((int)DefineManager.Instance().GetDefine(DefineType.SkinAmos) == 2) {
			_amosWeaponObjectList[20].SetActive(true);
		}
		
		else if (GIS.GetWeaponList(CharacterType.AMOS)[GIS.GetEuipmenetWeapon(CharacterType.AMOS)] > 999) {
			_amosWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.AMOS) + 10].SetActive(true);	
		} else {
			_amosWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.AMOS)].SetActive(true);
		}
		
		for (int i = 0; i < _andraWeaponObjectList.Count; i++) {
			_andraWeaponObjectList[i].SetActive(false);	
		}
		
		if ((int)DefineManager.Instance().GetDefine(DefineType.SkinAndra) == 2) {
			_andraWeaponObjectList[20].SetActive(true);
		}
		
		else if (GIS.GetWeaponList(CharacterType.ANDRA)[GIS.GetEuipmenetWeapon(CharacterType.ANDRA)] > 999) {
			_andraWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.ANDRA) + 10].SetActive(true);	
		} else {
			_andraWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.ANDRA)].SetActive(true);
		}
		
		// Shows only the equipped angel; a number outside 0-9 leaves all ten hidden.
		for (int i = 0; i < 10; i++) {
			if (i == GIS.GetEuipmenetAngel()) {
				_angelList[i].SetActive(true);
			} else {
				_angelList[i].SetActive(false);
			}
		}
		
		// A FirstPlay value of 0 opens the special goods popup and then stores 1, so the popup is
		// not opened again while the value stays 1.
		if (int.Parse(DefineManager.Instance().GetDefine(DefineType.FirstPlay).ToString()) == 0) {
			_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.PopupSpecial, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
			DefineManager.Instance().SetDefine(DefineType.FirstPlay, 1);
		}
		
		// The switch button shows the sprite for the current hero;
		// SwitchCharacterButtonAnimationEnd makes the same choice after a switch.
		if (_currentCharacterType == CharacterType.AMOS) {
			_switchCharacterButton.normalSprite = "Btn_Character01_Change";
		} else {
			_switchCharacterButton.normalSprite = "Btn_Character02_Change";
		}
		
		transform.FindChild("PanelMain/LeftAnchor/Sprite (Ui_NameBg)/Label").GetComponent<UILabel>().text = (_currentCharacterType == CharacterType.AMOS ? ScriptManager.Instance.GetLabel(20) : ScriptManager.Instance.GetLabel(21));
		
		_shopButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(10);
		_skillButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(18);
		_skinButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(11);
		_missionButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(12);
		// _currentMenuType is ItemShop at this point, so the next button gets label 144. Label 145
		// appears only in the dungeon select step.
		_openDungeonButton.transform.FindChild("Label").GetComponent<UILabel>().text = (_currentMenuType == MenuType.Dungeon_Selecte ? ScriptManager.Instance.GetLabel(145) : ScriptManager.Instance.GetLabel(144));

		// Replaces the scene lightmaps with a single entry. The array is cut or padded to length
		// one, and slot 0 gets a far map loaded from LightMap/UI_BG/LightmapFar-0 with no near
		// map. Assigning the array back to LightmapSettings applies it.
		LightmapData[] newlightmaps				= LightmapSettings.lightmaps;
		
		System.Array.Resize(ref newlightmaps, 1);
		
		string lightmapsPrefix					= "LightMap/UI_BG/LightmapFar-";
		
		LightmapData newmapdata 				= new LightmapData();
		newmapdata.lightmapFar					= Resources.Load("" + lightmapsPrefix + "0") as Texture2D;
		newmapdata.lightmapNear					= null;
		
		newlightmaps.SetValue(newmapdata, 0);
		LightmapSettings.lightmaps 				= newlightmaps;
	}
	
	/// <summary>
	/// Switches the visible menu. Choosing a new type closes the item shop, skill and skin panels
	/// and resets the hero's equipment display through ButtonLightOff, then opens the chosen panel.
	/// Choosing the type already open instead falls back to the dungeon step last visited, unless
	/// it is that step.
	/// </summary>
	private void OpenMenu(MenuType type) {
		// The new type is stored before the switch, so ButtonLightOff, called in each case, labels
		// the next button for the new menu.
		if (_currentMenuType != type) {
			_currentMenuType 					= type;
			
			switch (_currentMenuType) {
				// ButtonLightOff turns the next button on, so it must be hidden after that call.
				// The type step shows no next button.
				case MenuType.Dungeon_Type:
					ButtonLightOff();
					_openDungeonButton.gameObject.SetActive(false);
					_dungeonAnchor.SetActive(true);
					_dungeonSeletPanelManager.Close();
					_dungeonTypePanelManager.Open();
					
					_currentDungeonType =  MenuType.Dungeon_Type;
					
					break;
				
				// The select step keeps the next button that ButtonLightOff turned on, now
				// labelled 145. ProcessOpenDungeonButton uses that button to start the game.
				case MenuType.Dungeon_Selecte:
					ButtonLightOff();
					_dungeonAnchor.SetActive(true);
					_dungeonTypePanelManager.Close();
					_dungeonSeletPanelManager.Open();
					
					_currentDungeonType =  MenuType.Dungeon_Selecte;
					
					break;
				
				case MenuType.ItemShop:
					ButtonLightOff();
					_dungeonAnchor.SetActive(false);
					_itemShopPanelManager.Open();
					
					break;
				
				case MenuType.Skill:
					ButtonLightOff();
					_dungeonAnchor.SetActive(false);
					_skillPanelManager.Open();
					
					break;
				
				// ButtonLightOff has already restored both heroes' equipped weapons through
				// InitCharacter. The current hero is then overridden to show only its skin weapon
				// at index 20.
				case MenuType.Skin:
					ButtonLightOff();
					_dungeonAnchor.SetActive(false);
					_skinPanelManager.Open();
					
					if (_currentCharacterType == CharacterType.AMOS) {
						for (int i = 0; i < _amosWeaponObjectList.Count; i++) {
							_amosWeaponObjectList[i].SetActive(false);	
						}
				
						_amosWeaponObjectList[20].SetActive(true);
					} else {
						for (int i = 0; i < _andraWeaponObjectList.Count; i++) {
							_andraWeaponObjectList[i].SetActive(false);	
						}
				
						_andraWeaponObjectList[20].SetActive(true);
					}
					
					break;
				
				default:
					break;
			}
		} else if (type != _currentDungeonType) {
			ButtonLightOff();
			
			if (_currentDungeonType == MenuType.Dungeon_Type) {
				OpenMenu(MenuType.Dungeon_Type);
			} else if (_currentDungeonType == MenuType.Dungeon_Selecte) {
				OpenMenu(MenuType.Dungeon_Selecte);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds both heroes from storage, not just the current one: it hides every weapon entry,
	/// shows one per hero and shows the equipped angel. ButtonLightOff calls it on each menu
	/// change, which removes any skin or shop preview.
	/// </summary>
	public void InitCharacter() {
		for (int i = 0; i < _amosWeaponObjectList.Count; i++) {
			_amosWeaponObjectList[i].SetActive(false);	
		}

		// Skin define 2 takes priority over the equipped weapon.
		if ((int)DefineManager.Instance().GetDefine(DefineType.SkinAmos) == 2) {
			_amosWeaponObjectList[20].SetActive(true);
		}
		else if (GIS.GetWeaponList(CharacterType.AMOS)[GIS.GetEuipmenetWeapon(CharacterType.AMOS)] > 999) {
			_amosWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.AMOS) + 10].SetActive(true);	
		} else {
			_amosWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.AMOS)].SetActive(true);
		}
		
		// This is entry 20 of the Andra list, which the loop below also hides.
		_andraObject.transform.FindChild("AndraWSkin01").gameObject.SetActive(false);

		for (int i = 0; i < _andraWeaponObjectList.Count; i++) {
			_andraWeaponObjectList[i].SetActive(false);	
		}

		if ((int)DefineManager.Instance().GetDefine(DefineType.SkinAndra) == 2) {
			_andraWeaponObjectList[20].SetActive(true);
		}
		else if (GIS.GetWeaponList(CharacterType.ANDRA)[GIS.GetEuipmenetWeapon(CharacterType.ANDRA)] > 999) {
			_andraWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.ANDRA) + 10].SetActive(true);	
		} else {
			_andraWeaponObjectList[GIS.GetEuipmenetWeapon(CharacterType.ANDRA)].SetActive(true);
		}

		for (int i = 0; i < 10; i++) {
			if (i == GIS.GetEuipmenetAngel()) {
				_angelList[i].SetActive(true);
			} else {
				_angelList[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Previews an item on the shown hero only. Weapon uses index as the weapon slot with
	/// InitCharacter's above-999 rule, Angel shows only angel index, and Skin shows entry 20 and
	/// ignores index. Other shop types change nothing. The preview lasts until ButtonLightOff runs
	/// InitCharacter.
	/// </summary>
	public void SetCharacterEquipmenent(ItemShopType type, int index) {
		switch (type) {
			case ItemShopType.Weapon: {
				if (_currentCharacterType == CharacterType.AMOS) {
					for (int i = 0; i < _amosWeaponObjectList.Count; i++) {
						_amosWeaponObjectList[i].SetActive(false);	
					}
					
					// The stored value for that weapon selects the plain model or the C variant.
					// For example, index 2 with value 1001 shows entry 12.
					if (GIS.GetWeaponList(CharacterType.AMOS)[index] > 999) {
						_amosWeaponObjectList[index + 10].SetActive(true);	
					} else {
						_amosWeaponObjectList[index].SetActive(true);
					}
				} else {
					for (int i = 0; i < _andraWeaponObjectList.Count; i++) {
						_andraWeaponObjectList[i].SetActive(false);	
					}
					
					if (GIS.GetWeaponList(CharacterType.ANDRA)[index] > 999) {
						_andraWeaponObjectList[index + 10].SetActive(true);	
					} else {
						_andraWeaponObjectList[index].SetActive(true);
					}
				}
				
				break;
			}
				
			case ItemShopType.Angel: {
				for (int i = 0; i < 10; i++) {
					// An index outside 0-9 hides every angel.
					if (i == index) {
						_angelList[i].SetActive(true);
					} else {
						_angelList[i].SetActive(false);
					}
				}
				
				break;
			}
				
			case ItemShopType.Skin: {
				if (_currentCharacterType == CharacterType.AMOS) {
					for (int i = 0; i < _amosWeaponObjectList.Count; i++) {
						_amosWeaponObjectList[i].SetActive(false);	
					}
				
					_amosWeaponObjectList[20].SetActive(true);
				} else {
					for (int i = 0; i < _andraWeaponObjectList.Count; i++) {
						_andraWeaponObjectList[i].SetActive(false);	
					}
				
					_andraWeaponObjectList[20].SetActive(true);
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Marks the goods shop as the current menu. The next button then takes its default branch back
	/// to the last dungeon step, and any OpenMenu call counts as a change. The effect camera is
	/// turned off before the shop opens.
	/// </summary>
	public void AddGoldButton() {
		_currentMenuType					= MenuType.GoodsShop;
		_effectCamera.gameObject.SetActive(false);
		_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.Gold, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
	}
	
	public void AddBlackSoulButton() {
		_currentMenuType					= MenuType.GoodsShop;
		_effectCamera.gameObject.SetActive(false);
		_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.BlackSoul, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
	}
	
	public void AddRedSoulButton() {
		_currentMenuType					= MenuType.GoodsShop;
		_effectCamera.gameObject.SetActive(false);
		_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.RedSoul, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
	}
	
	/// <summary>
	/// Same as AddGoldButton; this variant and the two below take an object argument and ignore it.
	/// </summary>
	public void AddGold(object obj) {
		_currentMenuType					= MenuType.GoodsShop;
		_effectCamera.gameObject.SetActive(false);
		_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.Gold, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
	}
	
	public void AddBlackSoul(object obj) {
		_currentMenuType					= MenuType.GoodsShop;
		_effectCamera.gameObject.SetActive(false);
		_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.BlackSoul, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
	}
	
	public void AddRedSoul(object obj) {
		_currentMenuType					= MenuType.GoodsShop;
		_effectCamera.gameObject.SetActive(false);
		_goodsShopManager.Open(GoodsShopPanelManager.GoodsType.RedSoul, _popupManager, GoodsShopPanelManager.CurrentScene.MenuScene);
	}
	
	/// <summary>
	/// Public entry that opens the dungeon type step through OpenMenu.
	/// </summary>
	public void OpenDungeonType() {
		OpenMenu(MenuType.Dungeon_Type);
	}
	
	/// <summary>
	/// The result depends on the current menu: the type step advances to select, the select step
	/// starts the game, and any other menu returns to the last dungeon step.
	/// </summary>
	public void ProcessOpenDungeonButton(object obj) {
		switch (_currentMenuType) {
			case MenuType.Dungeon_Type:
				AudioManager.GetSharedInstance().PlaySoundWithName("button");
				
				OpenMenu(MenuType.Dungeon_Selecte);
				
				break;
								
			case MenuType.Dungeon_Selecte:
				// The hero is written to storage and the data reloaded before the scene change.
				// The target scene is stored in _nextScene before the loading scene is requested.
				AudioManager.GetSharedInstance().PlaySoundWithName("Start_Stage");
				
				GIS.SetCurrentCharacterType(_currentCharacterType);
				
				GIS.ReloadData();
				
				SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
				SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
				
				break;
			
			// Handles ItemShop, Skill, Skin, GoodsShop and Empty. _currentDungeonType only ever
			// holds Dungeon_Type or Dungeon_Selecte, which both differ from the current menu here,
			// so OpenMenu takes its change branch and runs ButtonLightOff again.
			default:
				AudioManager.GetSharedInstance().PlaySoundWithName("button");
				
				ButtonLightOff();
				_dungeonAnchor.SetActive(true);
				
				if (_currentDungeonType == MenuType.Dungeon_Type) {
					OpenMenu(MenuType.Dungeon_Type);
				} else if (_currentDungeonType == MenuType.Dungeon_Selecte) {
					OpenMenu(MenuType.Dungeon_Selecte);
				}
				break;
		}
	}
	
	void Update() {
	}
	
	/// <summary>
	/// Opens the options over the current menu without going through OpenMenu, so _currentMenuType
	/// is unchanged.
	/// </summary>
	private void ProcessOptionButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_effectCamera.gameObject.SetActive(false);
		_optionPanelManager.Open();
	}
	
	private void ProcessSwitchCharacterButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		// The button stays disabled until PlayCharacterIdle re-enables it after the change
		// animation, so a second tap cannot start another switch mid-animation.
		_switchCharacterButton.isEnabled		= false;
		
		_currentCharacterType					= (_currentCharacterType == CharacterType.AMOS ? CharacterType.ANDRA : CharacterType.AMOS);
		
		GIS.SetCurrentCharacterType(_currentCharacterType);
		
		// The hero type and the hero object are toggled separately. They stay paired because Awake
		// starts both on Amos.
		_currentCharacterObject					= (_currentCharacterObject == _amosObject ? _andraObject : _amosObject);
		transform.FindChild("PanelMain/LeftAnchor/Sprite (Ui_NameBg)/Label").GetComponent<UILabel>().text 			= (_currentCharacterType == CharacterType.AMOS ? ScriptManager.Instance.GetLabel(20) : ScriptManager.Instance.GetLabel(21));
		
		
		// In the skin menu the new hero previews its skin weapon on its skin page. Otherwise the
		// shop and skill panels switch to the new hero, which shows the item the shop then picks.
		if (_currentMenuType == MenuType.Skin) {
			SetCharacterEquipmenent(ItemShopType.Skin, 1);
			_skinPanelManager.Open();
		} else {
			_itemShopPanelManager.SwitchCharacter();
			SetCharacterEquipmenent(_itemShopPanelManager.GetShopType(), _itemShopPanelManager.GetShopIndex());
		
			_skillPanelManager.SwitchCharacter();
		}
		
		SwitchCharacterPosition();
		
		PlayCharacterSwitchAnimation();
		
		SwitchCharacterButtonAnimationStart();
	}
	
	/// <summary>
	/// Resets both rotations, then places the current hero at the in position and moves the other
	/// out of view.
	/// </summary>
	private void SwitchCharacterPosition() {
		_amosObject.transform.localRotation		= Quaternion.Euler(_amosDefaultRotation);
		_andraObject.transform.localRotation	= Quaternion.Euler(_andraDefaultRotation);
		
		switch (_currentCharacterType) {
			case CharacterType.AMOS:
				_andraObject.transform.localPosition	= _defaultOutPosition;
				_amosObject.transform.localPosition		= _defaultInPosition;
				break;
			case CharacterType.ANDRA:
				_amosObject.transform.localPosition		= _defaultOutPosition;
				_andraObject.transform.localPosition	= _defaultInPosition;
				break;
		}
	}
	
	/// <summary>
	/// Plays the change clip on the new hero and schedules the idle crossfade from that clip's
	/// length.
	/// </summary>
	private void PlayCharacterSwitchAnimation() {
		switch (_currentCharacterType) {
			case CharacterType.AMOS:
				_amosObject.animation.Play("menu_change");
				StartCoroutine(PlayCharacterIdle(_amosObject.animation["menu_change"].length));
				break;
				
			case CharacterType.ANDRA:
				_andraObject.animation.Play("menu_change");
				StartCoroutine(PlayCharacterIdle(_andraObject.animation["menu_change"].length));
				break;
		}
	}
	
	/// <summary>
	/// Waits 0.1 s less than the clip, so the 0.3 s crossfade to idle starts just before the change
	/// clip ends. For example, a 1.2 s clip starts the fade at 1.1 s. The hero is read again after
	/// the wait and still matches, because the switch button stays disabled until this method ends.
	/// </summary>
	private IEnumerator PlayCharacterIdle(float time) {
		yield return new WaitForSeconds(time - 0.1f);
		
		if (_currentCharacterType == CharacterType.AMOS) {
			_amosObject.animation.CrossFade("menu_idle", 0.3f);
		} else {
			_andraObject.animation.CrossFade("menu_idle", 0.3f);
		}
		
		_switchCharacterButton.isEnabled		= true;
	}
	
	/// <summary>
	/// Slides the arrow and the button aside over 0.35 s. When the button tween completes it calls
	/// SwitchCharacterButtonAnimationEnd, which swaps the sprite while the button is moved away.
	/// </summary>
	private void SwitchCharacterButtonAnimationStart() {
		TweenManager.GetSharedInstance().PositionEase(_switchCharacterArrow, TweenManager.EaseType.EaseInOutQuad, new Vector3(-30f, 120f, 0f), 0.35f, true, null);
		TweenManager.GetSharedInstance().PositionEase(_switchCharacterButton.gameObject, TweenManager.EaseType.EaseInOutQuad, new Vector3(-150f, 0f, 0f), 0.35f, true, SwitchCharacterButtonAnimationEnd);
	}
	
	private void SwitchCharacterButtonAnimationEnd() {
		if (_currentCharacterType == CharacterType.AMOS) {
			_switchCharacterButton.normalSprite = "Btn_Character01_Change";
		} else {
			_switchCharacterButton.normalSprite = "Btn_Character02_Change";
		}

		// The arrow returns to x 60 and the button to its local origin.
		TweenManager.GetSharedInstance().PositionEase(_switchCharacterArrow, TweenManager.EaseType.EaseInOutQuad, new Vector3(60f, 120f, 0f), 0.35f, true, null);
		TweenManager.GetSharedInstance().PositionEase(_switchCharacterButton.gameObject, TweenManager.EaseType.EaseInOutQuad, Vector3.zero, 0.35f, true, null);
	}
	
	/// <summary>
	/// Turns the shown hero about its Y axis by the horizontal drag scaled by -0.3. A drag of 10 to
	/// the right turns it -3 degrees. The next switch undoes this through SwitchCharacterPosition.
	/// </summary>
	private void ProcessRotateCharacterButton(GameObject sender, Vector2 angle) {
		if (_currentCharacterType == CharacterType.AMOS) {
			_amosObject.transform.Rotate(new Vector3(0f, -angle.x * 0.3f, 0f));
		} else {
			_andraObject.transform.Rotate(new Vector3(0f, -angle.x * 0.3f, 0f));
		}
	}
	
	/// <summary>
	/// Opens the status panel without changing _currentMenuType or the effect camera.
	/// </summary>
	private void ProcessCharacterStatusButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		
		_characterStatusManager.Open();
	}

	/// <summary>
	/// Relies on the top panel that Start creates.
	/// </summary>
	public void RefreshLabel() {
		_topPanelManager.RefreshGoodsLabel();
	}
	
	/// <summary>
	/// Reapplies each text that Start set, for the current hero and menu, then asks five panels to
	/// reload their own text. The next button label again follows _currentMenuType.
	/// </summary>
	public void ReloadLangue() {
		transform.FindChild("PanelMain/LeftAnchor/Sprite (Ui_NameBg)/Label").GetComponent<UILabel>().text 			= (_currentCharacterType == CharacterType.AMOS ? ScriptManager.Instance.GetLabel(20) : ScriptManager.Instance.GetLabel(21));

		_shopButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(10);
		_skillButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(18);
		_skinButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(11);
		_missionButton.transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(12);
		_openDungeonButton.transform.FindChild("Label").GetComponent<UILabel>().text = _currentMenuType == MenuType.Dungeon_Selecte ? ScriptManager.Instance.GetLabel(145) : ScriptManager.Instance.GetLabel(144);

		_itemShopPanelManager.SetLanguage();
		_skillPanelManager.SetLanguage();
		_skinPanelManager.SetLanguage();
		_dungeonTypePanelManager.SetLanguage();
		_dungeonSeletPanelManager.SetLanguage();
	}

	/// <summary>
	/// Reparents a newly instantiated panel under the chosen anchor, or directly under this object
	/// for Panel; the default is the right anchor. Local position and scale are then reset, so the
	/// panel sits at the anchor's origin at unit scale. The panel is left inactive.
	/// </summary>
	private void InitPanel(GameObject go, AnchorType anchor = AnchorType.Right) {
		switch (anchor) {
			case AnchorType.Left:
				go.transform.parent				= _leftAnchor.transform;
				break;
				
			case AnchorType.Right:
				go.transform.parent				= _rightAnchor.transform;
				break;
				
			case AnchorType.Center:
				go.transform.parent				= _centerAnchor.transform;
				break;

			case AnchorType.Dungeon:
				go.transform.parent				= _dungeonAnchor.transform;
				break;

			case AnchorType.Panel:
				go.transform.parent				= gameObject.transform;
				break;
		}
		
		go.transform.localPosition				= Vector3.zero;
		go.transform.localScale					= Vector3.one;
		
		go.SetActive(false);
	}
	
	/// <summary>
	/// The shop, skill and skin buttons go through OpenMenu, so tapping the button of the menu
	/// already open falls back to the last dungeon step.
	/// </summary>
	private void ProcessOpenShopButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		OpenMenu(MenuType.ItemShop);
	}
	
	private void ProcessOpenSkillButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		OpenMenu(MenuType.Skill);
	}
	
	private void ProcessOpenSkinButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		OpenMenu(MenuType.Skin);
	}
	
	/// <summary>
	/// The mission panel opens over the current menu like the options panel, with the effect camera
	/// turned off.
	/// </summary>
	private void ProcessOpenMissionButton(GameObject go) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_effectCamera.gameObject.SetActive(false);
		_missionPanelManager.Open();
	}
	
	/// <summary>
	/// Runs on each OpenMenu change and in the default branch of the next button. It shows the next
	/// button, labels it 145 in the select step and 144 otherwise, closes the shop, skill and skin
	/// panels, and restores both heroes through InitCharacter. Callers that need a preview or a
	/// hidden button apply it afterwards.
	/// </summary>
	private void ButtonLightOff() {
		_openDungeonButton.gameObject.SetActive(true);
		_openDungeonButton.transform.FindChild("Label").GetComponent<UILabel>().text	= _currentMenuType == MenuType.Dungeon_Selecte ? ScriptManager.Instance.GetLabel(145) : ScriptManager.Instance.GetLabel(144);
		
		_skillPanelManager.Close();
		_itemShopPanelManager.Close();
		_skinPanelManager.Close();
		
		InitCharacter();
	}

	
	/// <summary>
	/// Parent choices for InitPanel; Panel means this object itself.
	/// </summary>
	private enum AnchorType {
		Left,
		Center,
		Right,
		Dungeon,
		Panel
	}
				
	/// <summary>
	/// Empty is the starting value. GoodsShop is set by the Add methods and has no case in
	/// OpenMenu, so passing it there only records the type.
	/// </summary>
	private enum MenuType {
		Empty,
		Dungeon_Type,
		Dungeon_Selecte,
		ItemShop,
		Skill,
		Skin,
		GoodsShop
	}
}
