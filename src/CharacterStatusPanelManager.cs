using UnityEngine;

/// <summary>
/// Status of the hero on display: name and the attack of the equipped weapon and angel.
/// </summary>
public class CharacterStatusPanelManager : MonoBehaviour {

	private UILabel						_nameLabel;
	private UILabel						_weaponAtkLabel;
	private UILabel						_angelAtkLabel;
	private UILabel						_totalAtkLabel;

	void Awake() {
		_nameLabel						= transform.FindChild("Label (Name)").GetComponent<UILabel>();
		_weaponAtkLabel					= transform.FindChild("Label (WeaponAtk)").GetComponent<UILabel>();
		_angelAtkLabel					= transform.FindChild("Label (AngelAtk)").GetComponent<UILabel>();
		_totalAtkLabel					= transform.FindChild("Label (TotalAtk)").GetComponent<UILabel>();

		UIEventListener.Get(transform.FindChild("Button (Close)").gameObject).onClick += ProcessCloseButton;
	}

	public void Open() {
		GameInformationStorage GIS		= GameInformationStorage.GetSharedInstance();
		CharacterType type				= GIS.GetCurrentCharacterType();
		int weapon						= GIS.GetEuipmenetWeapon(type);
		int weaponAtk					= GIS.GetWeaponAtk(type, weapon) + GIS.GetWeaponBonusAtk(type, weapon, 0);
		int angelAtk					= GIS.GetAngelAtk(GIS.GetAngelIndex()) + GIS.GetAngelBonusAtk(GIS.GetAngelIndex(), 0);

		_nameLabel.text					= ScriptManager.Instance.GetLabel(type == CharacterType.AMOS ? 20 : 21);
		_weaponAtkLabel.text			= weaponAtk.ToString("n0");
		_angelAtkLabel.text				= angelAtk.ToString("n0");
		_totalAtkLabel.text				= (weaponAtk + angelAtk).ToString("n0");

		gameObject.SetActive(true);
	}

	private void ProcessCloseButton(GameObject sender) {
		AudioManager.GetSharedInstance().PlaySoundWithName("button");
		gameObject.SetActive(false);
	}
}
