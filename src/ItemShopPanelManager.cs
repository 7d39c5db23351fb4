using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero's equipment: tabs for weapons, angels and items, the ten items of the tab, and the
/// picked item's name, level and attack. Equip saves the pick as the equipped one, enchant opens the
/// enchant panel, and a weapon at level 999 evolves (stored as 1000 + level, from level 1). On the
/// item tab, HP potions are bought for gold and Holy Grails for red soul, ten of each at most.
/// </summary>
public class ItemShopPanelManager : MonoBehaviour {

	private GameInformationStorage		GIS;

	private ItemShopType				_shopType							= ItemShopType.Weapon;
	private int							_shopIndex;

	private static readonly ItemShopType[] _tabTypes						= { ItemShopType.Weapon, ItemShopType.Angel, ItemShopType.Misc };
	private List<UIButton>				_tabButtonList						= new List<UIButton>();
	private List<UIButton>				_itemButtonList						= new List<UIButton>();

	private UILabel						_nameLabel;
	private UILabel						_levelLabel;
	private UILabel						_atkLabel;
	private UIButton					_equipButton;
	private UIButton					_enchantButton;
	private UIButton					_evolveButton;
	private UIButton					_buyButton;

	// Black soul per level of enchant, by item index.
	private static readonly int[]		_weaponEnchantPrice					= { 10, 15, 20, 30, 40, 50, 65, 80, 100, 120 };
	private static readonly int[]		_angelEnchantPrice					= { 10, 15, 20, 30, 40, 50, 65, 80, 100, 120 };
	// The HP potion (item 0) in gold and the Holy Grail (item 1) in red soul, as the continue
	// panel charges for it.
	private static readonly int[]		_itemPrice							= { 100, 100 };

	void Awake() {
		GIS = GameInformationStorage.GetSharedInstance();

		for (int i = 0; i < _tabTypes.Length; i++) {
			_tabButtonList.Add(transform.FindChild("Tab (" + _tabTypes[i] + ")").GetComponent<UIButton>());
			UIEventListener.Get(_tabButtonList[i].gameObject).onClick += ProcessTabButton;
		}

		for (int i = 0; i < 10; i++) {
			_itemButtonList.Add(transform.FindChild("Item" + i).GetComponent<UIButton>());
			UIEventListener.Get(_itemButtonList[i].gameObject).onClick += ProcessItemButton;
		}

		_nameLabel						= transform.FindChild("Info/Label (Name)").GetComponent<UILabel>();
		_levelLabel						= transform.FindChild("Info/Label (Level)").GetComponent<UILabel>();
		_atkLabel						= transform.FindChild("Info/Label (Atk)").GetComponent<UILabel>();
		_equipButton					= transform.FindChild("Button (Equip)").GetComponent<UIButton>();
		_enchantButton					= transform.FindChild("Button (Enchant)").GetComponent<UIButton>();
		_evolveButton					= transform.FindChild("Button (Evolve)").GetComponent<UIButton>();
		_buyButton						= transform.FindChild("Button (Buy)").GetComponent<UIButton>();

		UIEventListener.Get(_equipButton.gameObject).onClick				+= ProcessEquipButton;
		UIEventListener.Get(_enchantButton.gameObject).onClick				+= ProcessEnchantButton;
		UIEventListener.Get(_evolveButton.gameObject).onClick				+= ProcessEvolveButton;
		UIEventListener.Get(_buyButton.gameObject).onClick					+= ProcessBuyButton;
	}

	/// <summary>
	/// The panel sits under an anchor of PanelMain, three parents below the menu.
	/// </summary>
	private MenuSceneManager GetMenuSceneManager() {
		return transform.parent.parent.parent.GetComponent<MenuSceneManager>();
	}

	public void Open() {
		SetLanguage();
		gameObject.SetActive(true);
		SelectTab(_shopType);
	}

	public void Close() {
		gameObject.SetActive(false);
	}

	public ItemShopType GetShopType() {
		return _shopType;
	}

	public int GetShopIndex() {
		return _shopIndex;
	}

	/// <summary>
	/// The other hero's weapons: the pick returns to its equipped weapon.
	/// </summary>
	public void SwitchCharacter() {
		SelectTab(_shopType);
	}

	public void SetLanguage() {
		int[] tabLabels					= { 16, 17, 19 };
		for (int i = 0; i < _tabButtonList.Count; i++) {
			_tabButtonList[i].transform.FindChild("Label").GetComponent<UILabel>().text = ScriptManager.Instance.GetLabel(tabLabels[i]);
		}
		_equipButton.transform.FindChild("Label").GetComponent<UILabel>().text		= ScriptManager.Instance.GetLabel(106);
		_enchantButton.transform.FindChild("Label").GetComponent<UILabel>().text	= ScriptManager.Instance.GetLabel(94);
		_evolveButton.transform.FindChild("Label").GetComponent<UILabel>().text		= ScriptManager.Instance.GetLabel(107);
		_buyButton.transform.FindChild("Label").GetComponent<UILabel>().text		= ScriptManager.Instance.GetLabel(138);
	}

	/// <summary>
	/// Shows the tab's items and picks the equipped one (the first item on the item tab).
	/// </summary>
	private void SelectTab(ItemShopType type) {
		_shopType						= type;
		_shopIndex						= Mathf.Max(0, GetEquippedIndex());
		SetItemInfo();
	}

	/// <summary>
	/// Shows the tab's items with their levels or counts.
	/// </summary>
	private void SetItemList() {
		CharacterType character			= GIS.GetCurrentCharacterType();

		for (int i = 0; i < _itemButtonList.Count; i++) {
			UISprite icon				= _itemButtonList[i].transform.FindChild("Sprite (Icon)").GetComponent<UISprite>();
			UILabel level				= _itemButtonList[i].transform.FindChild("Label (Level)").GetComponent<UILabel>();
			switch (_shopType) {
				case ItemShopType.Weapon:
					int weaponLevel		= GIS.GetWeaponList(character)[i];
					icon.spriteName		= (character == CharacterType.AMOS ? "Ch01_Weapon" : "Ch02_Weapon") + string.Format("{0:00}", i + 1) + (weaponLevel > 1000 ? "C" : "");
					level.text			= weaponLevel == 0 ? "-" : "LV " + (weaponLevel > 1000 ? weaponLevel - 1000 : weaponLevel);
					break;
				case ItemShopType.Angel:
					icon.spriteName		= "Item_Angel" + (i + 1);
					level.text			= GIS.GetAngelList()[i] == 0 ? "-" : "LV " + GIS.GetAngelList()[i];
					break;
				default:
					icon.spriteName		= "Item_Misc" + (i + 1);
					level.text			= "x" + GIS.GetMiscList()[i];
					break;
			}
			_itemButtonList[i].transform.FindChild("Sprite (Equip)").gameObject.SetActive(i == GetEquippedIndex());
		}
	}

	/// <summary>
	/// The equipped item of the tab, -1 on the item tab.
	/// </summary>
	private int GetEquippedIndex() {
		if (_shopType == ItemShopType.Weapon)
			return GIS.GetCurrentCharacterEquipmenetWeapon();
		if (_shopType == ItemShopType.Angel)
			return GIS.GetEuipmenetAngel();
		return -1;
	}

	/// <summary>
	/// Level of the picked item: 0 not owned, above 1000 an evolved weapon.
	/// </summary>
	private int GetItemLevel() {
		if (_shopType == ItemShopType.Weapon)
			return GIS.GetCurrentCharacterWeaponList()[_shopIndex];
		if (_shopType == ItemShopType.Angel)
			return GIS.GetAngelList()[_shopIndex];
		return GIS.GetMiscList()[_shopIndex];
	}

	/// <summary>
	/// Shows the tab's items and the picked item's name, level and attack, and which of equip,
	/// enchant, evolve and buy apply.
	/// </summary>
	public void SetItemInfo() {
		SetItemList();
		CharacterType character			= GIS.GetCurrentCharacterType();
		int level						= GetItemLevel();

		switch (_shopType) {
			case ItemShopType.Weapon:
				_nameLabel.text			= ScriptManager.Instance.GetLabel((character == CharacterType.AMOS ? 22 : 32) + _shopIndex);
				_levelLabel.text		= "LV " + (level > 1000 ? level - 1000 : level);
				_atkLabel.text			= (GIS.GetWeaponAtk(character, _shopIndex) + GIS.GetWeaponBonusAtk(character, _shopIndex, 0)).ToString("n0");
				break;
			case ItemShopType.Angel:
				_nameLabel.text			= ScriptManager.Instance.GetLabel(42 + _shopIndex);
				_levelLabel.text		= "LV " + level;
				_atkLabel.text			= (GIS.GetAngelAtk(_shopIndex) + GIS.GetAngelBonusAtk(_shopIndex, 0)).ToString("n0");
				break;
			default:
				_nameLabel.text			= _shopIndex < 2 ? ScriptManager.Instance.GetLabel(58 + _shopIndex) : string.Empty;
				_levelLabel.text		= "x" + level;
				_atkLabel.text			= string.Empty;
				break;
		}

		bool isEquipment				= _shopType != ItemShopType.Misc;
		_equipButton.gameObject.SetActive(isEquipment);
		_enchantButton.gameObject.SetActive(isEquipment);
		_equipButton.isEnabled			= level > 0 && _shopIndex != GetEquippedIndex();
		_enchantButton.isEnabled		= level > 0 && level != 999 && level != 1999;
		_evolveButton.gameObject.SetActive(_shopType == ItemShopType.Weapon && level == 999);
		_buyButton.gameObject.SetActive(_shopType == ItemShopType.Misc && _shopIndex < _itemPrice.Length);
		_buyButton.isEnabled			= level < 10;
	}

	private void ProcessTabButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		SelectTab(_tabTypes[_tabButtonList.FindIndex(b => b.gameObject == sender)]);
		GetMenuSceneManager().InitCharacter();
	}

	private void ProcessItemButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		_shopIndex						= int.Parse(sender.name.Replace("Item", string.Empty));
		SetItemInfo();
		if (_shopType != ItemShopType.Misc)
			GetMenuSceneManager().SetCharacterEquipmenent(_shopType, _shopIndex);
	}

	private void ProcessEquipButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		if (_shopType == ItemShopType.Weapon)
			SaveWeaponList(GIS.GetCurrentCharacterWeaponList(), _shopIndex);
		else
			SaveAngelList(_shopIndex);
		GIS.ReloadData();
		SelectTab(_shopType);
		GetMenuSceneManager().InitCharacter();
	}

	private void ProcessEnchantButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		if (_shopType == ItemShopType.Weapon)
			GetMenuSceneManager()._enchantPanelManager.Open(EnchantPanelManager.EnchantType.Weapon, _shopIndex, _weaponEnchantPrice[_shopIndex]);
		else
			GetMenuSceneManager()._enchantPanelManager.Open(EnchantPanelManager.EnchantType.Angel, _shopIndex, _angelEnchantPrice[_shopIndex]);
	}

	private void ProcessEvolveButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		List<int> levels				= new List<int>(GIS.GetCurrentCharacterWeaponList());
		levels[_shopIndex]				= 1001;
		SaveWeaponList(levels, GIS.GetCurrentCharacterEquipmenetWeapon());
		GIS.ReloadData();
		GetMenuSceneManager()._evolvePanelManager.Open(_shopIndex);
	}

	/// <summary>
	/// Asks to buy one of the picked item for its currency, or offers that currency's shop.
	/// </summary>
	private void ProcessBuyButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		MenuSceneManager menu			= GetMenuSceneManager();
		string price					= _itemPrice[_shopIndex].ToString("n0");
		string name						= ScriptManager.Instance.GetLabel(58 + _shopIndex);
		if (_shopIndex == 0) {
			if (GIS.GetGold() >= _itemPrice[0])
				menu._popupManager.SetPopupType(PopupManager.PopupType.BuyItemForGold, BuyItem, price, name);
			else
				menu._popupManager.SetPopupType(PopupManager.PopupType.EnoughGold, menu.AddGold);
		} else {
			if (GIS.IsHaveRedSoul(_itemPrice[1]))
				menu._popupManager.SetPopupType(PopupManager.PopupType.BuyItemForRedSoul, BuyItem, price, name);
			else
				menu._popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul, menu.AddRedSoul);
		}
	}

	/// <summary>
	/// Popup callback: spends the price, saves one more of the item and counts it for the mission.
	/// </summary>
	private void BuyItem(object obj) {
		if (_shopIndex == 0)
			GIS.AddGold(-_itemPrice[0]);
		else
			GIS.UseRedSoul(_itemPrice[1]);
		List<int> items					= new List<int>(GIS.GetMiscList());
		items[_shopIndex]++;
		GIS.SetPotions(items[0], items[1], items[2], items[3], items[4], items[5], items[6], items[7], items[8], items[9]);
		MissionManager.Instance().BuyPotion();
		SetItemInfo();
		GetMenuSceneManager().RefreshLabel();
	}

	/// <summary>
	/// Called when the evolve panel closes: the shop and the hero show the evolved weapon.
	/// </summary>
	public void EvolveEnd() {
		SelectTab(ItemShopType.Weapon);
		GetMenuSceneManager().InitCharacter();
	}

	/// <summary>
	/// Saves the current hero's weapons as EnchantPanelManager does: "{0:0000}, " each, then the
	/// equipped index.
	/// </summary>
	private void SaveWeaponList(List<int> levels, int equipped) {
		string stringForSaving			= string.Empty;
		for (int i = 0; i < levels.Count; i++) {
			stringForSaving				+= string.Format("{0:0000}", levels[i]) + ", ";
		}
		stringForSaving					+= equipped;
		DefineManager.Instance().SetDefine(GIS.GetCurrentCharacterType() == CharacterType.AMOS ? DefineType.WeaponAmos : DefineType.WeaponAndra, stringForSaving);
	}

	private void SaveAngelList(int equipped) {
		string stringForSaving			= string.Empty;
		for (int i = 0; i < GIS.GetAngelList().Count; i++) {
			stringForSaving				+= GIS.GetAngelList()[i] + ", ";
		}
		stringForSaving					+= equipped;
		DefineManager.Instance().SetDefine(DefineType.Angel, stringForSaving);
	}
}
