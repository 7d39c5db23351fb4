/*
 * Toggles attention-marker GameObjects that show the player what can now be bought, claimed or
 * entered. PushDataToUIEffect stores the storage object, character info and item and price
 * dictionaries that the item scans read, so it must run before the SetEffect methods. Each
 * SetEffect method compares balances against prices to pick a target index per category, then
 * lights that category's tab marker and the shared settings marker. The CheckUserConfirm methods
 * compare the index the player is viewing with that target; on a match they hide the marker and
 * set a confirmed flag, and CheckAllConfirmEffect drops the settings marker once no tab marker
 * remains. The dungeon methods choose arrow and dungeon markers from the cleared-stage count, and
 * the rest play potion, enchant and purchase effects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIEffect : MonoBehaviour {

	/// <summary>
	/// Set in Awake and returned by GetSharedInstance; it is null until an instance has awoken, and
	/// the most recent Awake wins when several instances exist.
	/// </summary>
	private static UIEffect _sharedInstance;	

	public GameObject eff_Setting;
	public GameObject eff_Mission;
	public GameObject eff_EquipTab;
	public GameObject eff_AngelTab;
	public GameObject eff_SkillTab;
	public GameObject eff_PotionTab;
	public GameObject eff_NextItem;
	public GameObject eff_MissionClear;
	public GameObject eff_StageTab;
	public GameObject eff_BackArrow;
	public GameObject eff_NextArrow;
	public GameObject eff_BackDungeon;
	public GameObject eff_CurrentDungeon;
	public GameObject eff_NextDungeon;
	public GameObject eff_EnchantLight;

	/// <summary>
	/// Effect objects indexed 0–4 by SetPotionEffect; DeactivePotionEffect resets and hides every
	/// entry.
	/// </summary>
	public List<GameObject> potionEffList;

	/// <summary>
	/// Item tables read by direct index: weapons, angels and potions use keys 0–9 and skills use
	/// 0–5. A missing key makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	private Dictionary<int, int> _amosWeaponDict;
	private Dictionary<int, int> _andraWeaponDict;
	private Dictionary<int, int> _angelDict;
	private Dictionary<int, int> _skillDict;
	private Dictionary<int, int> _potionDict;
	private Dictionary<int, int> _weaponPriceDict;
	private Dictionary<int, int> _angelPriceDict;
	private Dictionary<int, int> _potionPriceDict;

	/// <summary>
	/// Highest owned index per category, found by descending scans; each keeps its previous value
	/// (initially 1) when no owned entry is found.
	/// </summary>
	int amosBestWeapon = 1;
	int andraBestWeapon = 1;
	int bestAngel = 1;

	/// <summary>
	/// Target indices: the highest affordable item above the best owned one, or the highest
	/// affordable skill or potion. They are not cleared between scans, so a value persists when
	/// nothing qualifies.
	/// </summary>
	int buyableAmosWeapon;
	int buyableAndraWeapon;
	int buyableAngel;
	int buyableAmosSkill;
	int buyableAndraSkill;
	int buyablePotion;
		
	/// <summary>
	/// Set once the player has viewed the target in that category. While a flag is true, that
	/// category's markers are not lit again until ResetUIEffect clears it.
	/// </summary>
	bool isCheckUserAmosEquipEffect;
	bool isCheckUserAndraEquipEffect;
	bool isCheckUserAngelEffect;
	bool isCheckUserAmosSkillEffect;
	bool isCheckUserAndraSkillEffect;
	bool isCheckUserPotionEffect;

	private GameInformationStorage _gis;
	private CharacterInformation _characterInfo;

	private void Awake()
	{
		_sharedInstance = this;
	}

	private void Start()
	{
		// Writes an empty string to the isFirstUser key; SetEffectStageTab's first-launch branch
		// compares that key against empty.
		PlayerPrefs.SetString("isFirstUser", string.Empty);
	}

	public static UIEffect GetSharedInstance()
	{
		return UIEffect._sharedInstance;
	}

	/// <summary>
	/// Stores references only, so later changes the caller makes to these objects are seen here.
	/// The SetEffect scans need this call first.
	/// </summary>
	public void PushDataToUIEffect(CharacterInformation characterInformation, GameInformationStorage gis, Dictionary<int, int> amosWeaponDictionary, Dictionary<int, int> andraWeaponDictionary, 
	                               Dictionary<int, int> angelDictionary, Dictionary<int, int> skillDictionary, Dictionary<int, int> potionDictionary, Dictionary<int, int> weaponPriceDictionary, Dictionary<int, int> angelPriceDictionary, Dictionary<int, int> potionPriceDictionary)
	{
		_characterInfo = characterInformation;
		_gis = gis;
		_amosWeaponDict = amosWeaponDictionary;
		_andraWeaponDict = andraWeaponDictionary;
		_angelDict = angelDictionary;
		_skillDict = skillDictionary;
		_potionDict = potionDictionary;
		_weaponPriceDict = weaponPriceDictionary;
		_angelPriceDict = angelPriceDictionary;
		_potionPriceDict = potionPriceDictionary;
	}

	public void ResetUIEffect()
	{
		// Clearing all six flags lets the next SetEffect pass light markers again in every
		// category.
		isCheckUserAmosEquipEffect = false;
		isCheckUserAndraEquipEffect = false;
		isCheckUserAngelEffect = false;
		isCheckUserAmosSkillEffect = false;
		isCheckUserAndraSkillEffect = false;
		isCheckUserPotionEffect = false;
	}

	public void SetEffectSettingBtn(List<int> listSkillPrice)
	{
		// Order matters: SetEffectEquipBtn sets the weapon bests before its SetBuyableItems call,
		// but that call still uses bestAngel from the previous pass; SetEffectAngelBtn then
		// updates bestAngel and reruns SetBuyableItems.
		SetEffectEquipBtn();
		SetEffectAngelBtn();
		SetEffectSkillButtons(listSkillPrice);
		SetEffectPotionButtons();
	}

	public void SetBuyableItems()
	{
		// Index 9 is the top, so nothing above it is scanned. The loop runs upward and overwrites,
		// so the last affordable index wins. Indices below 5 are priced in black soul and 5 and
		// above in red soul, with a strict greater-than test. Example: best 3, black soul 1000,
		// price[4] 800, red soul 50, price[5] 100, so the target is 4.
		if(amosBestWeapon != 9)
		{
			for(int i = amosBestWeapon + 1; i < 10; ++i)
			{
				if(i < 5 && _gis.GetBlackSoul() > _weaponPriceDict[i])
				{
					buyableAmosWeapon = i;
				}
				else if(i >= 5 && _gis.GetRedSoul() > _weaponPriceDict[i])
				{
					buyableAmosWeapon = i;
				}
			}
		}

		if(andraBestWeapon != 9)
		{
			// Andra weapons use the same _weaponPriceDict and the same currency split as Amos.
			for(int i = andraBestWeapon + 1; i < 10; ++i)
			{
				if(i < 5 && _gis.GetBlackSoul() > _weaponPriceDict[i])
				{
					buyableAndraWeapon = i;
				}
				else if(i >= 5 && _gis.GetRedSoul() > _weaponPriceDict[i])
				{
					buyableAndraWeapon = i;
				}
			}
		}

		if(bestAngel != 9)
		{
			// Angels follow the same currency split but use their own price table.
			for(int i = bestAngel + 1; i < 10; ++i)
			{
				if(i < 5 && _gis.GetBlackSoul() > _angelPriceDict[i])
				{
					buyableAngel = i;
				}
				else if(i >= 5 && _gis.GetRedSoul() > _angelPriceDict[i])
				{
					buyableAngel = i;
				}
			}
		}
	}

	private void SetEffectEquipBtn()
	{
		// The descending scan stops at the first nonzero entry, which gives the highest owned
		// weapon index.
		for(int i = 9; i >= 0; --i)
		{
			if(_amosWeaponDict[i] > 0)
			{
				amosBestWeapon = i;
				break;
			}
		}
		for(int i = 9; i >= 0; --i)
		{
			if(_andraWeaponDict[i] > 0)
			{
				andraBestWeapon = i;
				break;
			}
		}

		SetBuyableItems();

		switch(_gis.GetCurrentCharacterType())
		{
		case CharacterType.AMOS:
			// Markers light only when the active hero's best weapon is below 9, a higher one is
			// affordable, and the player has not yet viewed it.
			if(!isCheckUserAmosEquipEffect && amosBestWeapon != 9 && amosBestWeapon < buyableAmosWeapon)
			{
				eff_EquipTab.SetActive(true);
				eff_Setting.SetActive(true);
			}
			break;
		case CharacterType.ANDRA:
			if(!isCheckUserAndraEquipEffect && andraBestWeapon != 9 && andraBestWeapon < buyableAndraWeapon)
			{
				eff_EquipTab.SetActive(true);
				eff_Setting.SetActive(true);
			}
			break;
		}
	}

	private void SetEffectAngelBtn()
	{
		for(int i = 9; i >= 0; --i)
		{
			if(_angelDict[i] > 0)
			{
				bestAngel = i;
				break;
			}
		}

		SetBuyableItems();

		if(!isCheckUserAngelEffect && bestAngel != 9 && bestAngel < buyableAngel)
		{
			eff_AngelTab.SetActive(true);
			eff_Setting.SetActive(true);
			
		}
	}

	public void SetEffectSkillButtons(List<int> listSkillPrice)
	{
		bool isThereBuyableSkills = false;

		// AMOS checks skill indices 0–2 and ANDRA checks 3–5, so listSkillPrice needs at least six
		// entries for the ANDRA branch. An entry equal to 10 is skipped, and any affordable skill
		// lights the markers.
		switch(_gis.GetCurrentCharacterType()) {
		case CharacterType.AMOS:
			for(int i = 0; i < 3; ++i) {
				if(_gis.GetBlackSoul() > listSkillPrice[i] && _skillDict[i] != 10) {
					buyableAndraSkill = i;
					isThereBuyableSkills = true;
				}	
			}
			if(!isCheckUserAndraSkillEffect && isThereBuyableSkills) {
				eff_SkillTab.SetActive(true);
				eff_Setting.SetActive(true);
			}
			break;
		case CharacterType.ANDRA:
			for(int i = 3; i < 6; ++i) {
				if(_gis.GetBlackSoul() > listSkillPrice[i] && _skillDict[i] != 10) {
					buyableAmosSkill = i;
					isThereBuyableSkills = true;
				}				
			}
			if(!isCheckUserAmosSkillEffect && isThereBuyableSkills) {
				eff_SkillTab.SetActive(true);
				eff_Setting.SetActive(true);
			}
			break;
		}
			
	}

	public void SetEffectPotionButtons()
	{
		bool isThereBuyablePotions = false;

		// Even indices are priced in gold and odd ones in red soul. Entries equal to 10 are
		// skipped, and the highest qualifying index becomes the target.
		for(int i = 0; i < 10; ++i)
		{
			if(i % 2 == 0 && _gis.GetGold() > _potionPriceDict[i] && _potionDict[i] != 10)
			{
				buyablePotion = i;
				isThereBuyablePotions = true;
			}
			else if(i % 2 != 0 && _gis.GetRedSoul() > _potionPriceDict[i] && _potionDict[i] != 10)
			{
				buyablePotion = i;
				isThereBuyablePotions = true;
			}
		}

		if(!isCheckUserPotionEffect && isThereBuyablePotions)
		{
			eff_PotionTab.SetActive(true);
			eff_Setting.SetActive(true);
		}
	}

	public void SetEffectMissionButtons()
	{
		MissionManager todayMissionManager = MissionManager.Instance();
		// && binds tighter than ||, so the marker shows when any of the three missions is cleared
		// but not yet rewarded; otherwise it is hidden.
		if(todayMissionManager.GetIsClearTodayMission(0) && !todayMissionManager.GetIsRewardTodayMission(0) ||
			todayMissionManager.GetIsClearTodayMission(1) && !todayMissionManager.GetIsRewardTodayMission(1) || 
			todayMissionManager.GetIsClearTodayMission(2) && !todayMissionManager.GetIsRewardTodayMission(2))
		{
			eff_Mission.SetActive(true);
		}
		else
		{
			eff_Mission.SetActive(false);
		}
	}

	public void SetEffectMissionClear(bool isActivation)
	{
		eff_MissionClear.SetActive(isActivation);
	}

	private void CheckAllConfirmEffect()
	{
		// The settings marker is hidden only once all four tab markers are inactive; activeSelf
		// ignores the parents' state.
		if(!eff_EquipTab.activeSelf && !eff_AngelTab.activeSelf && !eff_SkillTab.activeSelf && !eff_PotionTab.activeSelf)
		{
			eff_Setting.SetActive(false);
		}
	}

	public void SetEffectStageTab()
	{
		Debug.Log("UIEffect SetEffectStageTab");
		// On the first launch with nothing cleared on Easy, points the player toward the
		// back arrow and dungeon. After that, clearing 9, 18 or 27 stages on the selected
		// difficulty highlights the tab.
		if(PlayerPrefs.GetString("isFirstUser") == string.Empty && 
		   _gis.GetClearDungeonStageIndex((int)DungeonType.Easy) == 0)
		{
			eff_StageTab.SetActive(true);
			eff_BackArrow.SetActive(true);
			eff_BackDungeon.SetActive(true);
		}
		else if(_gis.GetClearDungeonStageIndex(_gis.GetStageDifficulty()) == 9 ||
		         _gis.GetClearDungeonStageIndex(_gis.GetStageDifficulty()) == 18 ||
		         _gis.GetClearDungeonStageIndex(_gis.GetStageDifficulty()) == 27) 
		{
			eff_StageTab.SetActive(true);
		}
		else
		{
			eff_StageTab.SetActive(false);
		}
	}

	public void SetEffectDungeon()
	{
		Debug.Log("UIEffect SetEffectDungeon");
		// The sub-stage comes from the selected difficulty. Cases 0–3 are handled, and any other
		// value leaves the markers unchanged.
		int currentSubStage = _gis.GetCurrentDungeonForDifficulty(_gis.GetStageDifficulty());
		int difficulty = _gis.GetStageDifficulty();
		int clearedStage = _gis.GetClearDungeonStageIndex(difficulty);

		// Markers appear only at 9, 18 or 27 cleared stages. Example: 18 cleared at sub-stage 1
		// turns the back markers off, the current marker off (it needs 9), the next arrow on (it
		// needs ≥18) and the next dungeon on (it needs 18).
		if(clearedStage == 9 || clearedStage == 18 || 
		    clearedStage == 27)
		{
			switch(currentSubStage)
			{
				case 0:
					eff_BackArrow.SetActive(clearedStage == 27);
					eff_BackDungeon.SetActive(clearedStage == 27);
					eff_CurrentDungeon.SetActive(false);
					eff_NextDungeon.SetActive(clearedStage == 9);
					eff_NextArrow.SetActive(clearedStage >= 9);
					break;
			
				case 1:
					eff_BackArrow.SetActive(false);
					eff_BackDungeon.SetActive(false);
					eff_CurrentDungeon.SetActive(clearedStage == 9);
					eff_NextArrow.SetActive(clearedStage >= 18);
					eff_NextDungeon.SetActive(clearedStage == 18);
					break;

				case 2:
					eff_BackArrow.SetActive(clearedStage == 9);
					eff_BackDungeon.SetActive(clearedStage == 9);
					eff_CurrentDungeon.SetActive(clearedStage == 18);
					eff_NextArrow.SetActive(clearedStage == 27);
					eff_NextDungeon.SetActive(clearedStage == 27);
					break;

				case 3:
					eff_BackArrow.SetActive(clearedStage == 18);
					eff_BackDungeon.SetActive(clearedStage == 18);
					eff_CurrentDungeon.SetActive(clearedStage == 27);
					eff_NextArrow.SetActive(false);
					eff_NextDungeon.SetActive(false);
					break;
				
			}
		}
		else
		{
			// Any other count hides the stage tab, both arrows and the back and next dungeon
			// markers.
			eff_StageTab.SetActive(false);
			eff_BackArrow.SetActive(false);
			eff_BackDungeon.SetActive(false);
			eff_NextArrow.SetActive(false);
			eff_NextDungeon.SetActive(false);
		}
	}

	public void SetSelectDungeonEffect(int selectedDungeonLevel, int selectedDungeonStage, int selectedDungeonSubStage)
	{
		Debug.Log("UIEffect SetEffectDungeon");
		// Uses the same marker table as SetEffectDungeon, but takes the difficulty from
		// selectedDungeonLevel and the sub-stage from selectedDungeonStage. It reads cleared
		// stages through the static storage instance rather than _gis.
		int currentSubStage = selectedDungeonStage;
		int selectedStage = selectedDungeonLevel;
		int clearedStage = GameInformationStorage.GetSharedInstance().GetClearDungeonStageIndex(selectedDungeonLevel);
		
		if(clearedStage == 9 || clearedStage == 18 || 
		   clearedStage == 27)
		{
			switch(currentSubStage)
			{
			case 0:
				eff_BackArrow.SetActive(clearedStage == 27);
				eff_BackDungeon.SetActive(clearedStage == 27);
				eff_CurrentDungeon.SetActive(false);
				eff_NextDungeon.SetActive(clearedStage == 9);
				eff_NextArrow.SetActive(clearedStage >= 9);
				break;
				
			case 1:
				eff_BackArrow.SetActive(false);
				eff_BackDungeon.SetActive(false);
				eff_CurrentDungeon.SetActive(clearedStage == 9);
				eff_NextArrow.SetActive(clearedStage >= 18);
				eff_NextDungeon.SetActive(clearedStage == 18);
				break;
				
			case 2:
				eff_BackArrow.SetActive(clearedStage == 9);
				eff_BackDungeon.SetActive(clearedStage == 9);
				eff_CurrentDungeon.SetActive(clearedStage == 18);
				eff_NextArrow.SetActive(clearedStage == 27);
				eff_NextDungeon.SetActive(clearedStage == 27);
				break;
				
			case 3:
				eff_BackArrow.SetActive(clearedStage == 18);
				eff_BackDungeon.SetActive(clearedStage == 18);
				eff_CurrentDungeon.SetActive(clearedStage == 27);
				eff_NextArrow.SetActive(false);
				eff_NextDungeon.SetActive(false);
				break;
				
			}
		}
		else
		{
			eff_StageTab.SetActive(false);
			eff_BackArrow.SetActive(false);
			eff_BackDungeon.SetActive(false);
			eff_NextArrow.SetActive(false);
			eff_NextDungeon.SetActive(false);
		}
	}

	public void CheckUserConfirmEquipEffect(int currentAmosEquipIndex, int currentAndraEquipIndex)
	{
		switch(_gis.GetCurrentCharacterType())
		{
			case CharacterType.AMOS:
			// Viewing the exact target confirms it: both markers hide, the flag is set, and the
			// settings marker may clear. Viewing a lower index before confirmation shows the
			// next-item marker to point further on; a higher index changes nothing.
			if(buyableAmosWeapon == currentAmosEquipIndex)
			{
				eff_EquipTab.gameObject.SetActive(false);
				eff_NextItem.gameObject.SetActive(false);
				isCheckUserAmosEquipEffect = true;
			
				CheckAllConfirmEffect();
			}
			else if(currentAmosEquipIndex < buyableAmosWeapon && !isCheckUserAmosEquipEffect)
			{
				eff_NextItem.gameObject.SetActive(true);
			}
			break;
			case CharacterType.ANDRA:
			if(buyableAndraWeapon == currentAndraEquipIndex)
			{
				eff_EquipTab.gameObject.SetActive(false);
				eff_NextItem.gameObject.SetActive(false);
				isCheckUserAndraEquipEffect = true;
			
				CheckAllConfirmEffect();
			}
			else if(currentAndraEquipIndex < buyableAndraWeapon && !isCheckUserAndraEquipEffect)
			{
				eff_NextItem.gameObject.SetActive(true);
			}
			break;
		}
	}

	public void CheckUserConfirmAngelEffect(int currentAngelIndex)
	{
		// Angel confirmation follows the same rule, measured against buyableAngel.
		if(buyableAngel == currentAngelIndex)
		{
			eff_AngelTab.gameObject.SetActive(false);
			eff_NextItem.gameObject.SetActive(false);
			isCheckUserAngelEffect = true;

			CheckAllConfirmEffect();
		}
		else if(currentAngelIndex < buyableAngel && !isCheckUserAngelEffect)
		{
			eff_NextItem.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Rescans from the viewed index upward so the target reflects the current balance. The
	/// branches use different upper bounds (3 and 6) and the fields SetEffectSkillButtons writes
	/// for the same hero.
	/// </summary>
	public void CheckUserConfirmSkillEffect(int currentSkillIndex, List<int> listPriceSkills)
	{
		// Branches on the hero type held by the character info passed to PushDataToUIEffect, not
		// on _gis.
		switch(_characterInfo._type)
		{
		case CharacterType.AMOS:
			// The rescan starts at the viewed index. Example: viewing 1 with black soul 500 and
			// prices 100, 200 and 900 makes 1 the target, because index 2 is unaffordable, so the
			// view confirms.
			for(int i = currentSkillIndex; i < 3; ++i)
			{
				if(_gis.GetBlackSoul() > listPriceSkills[i] && _skillDict[i] != 10)
				{
					buyableAndraSkill = i;
				}
			}
			if(buyableAndraSkill == currentSkillIndex)
			{
				eff_SkillTab.gameObject.SetActive(false);
				eff_NextItem.gameObject.SetActive(false);
				isCheckUserAndraSkillEffect = true;

				CheckAllConfirmEffect();
			}
			else if(currentSkillIndex < buyableAndraSkill && !isCheckUserAndraSkillEffect)
			{
				eff_NextItem.gameObject.SetActive(true);
			}
			break;
		case CharacterType.ANDRA:
			for(int i = currentSkillIndex; i < 6; ++i)
			{
				if(_gis.GetBlackSoul() > listPriceSkills[i] && _skillDict[i] != 10)
				{
					buyableAmosSkill = i;
				}
			}
			if(buyableAmosSkill == currentSkillIndex)
			{
				eff_SkillTab.gameObject.SetActive(false);
				eff_NextItem.gameObject.SetActive(false);
				isCheckUserAmosSkillEffect = true;

				CheckAllConfirmEffect();
			}
			else if(currentSkillIndex < buyableAmosSkill && !isCheckUserAmosSkillEffect)
			{
				eff_NextItem.gameObject.SetActive(true);
			}
			break;
		}
	}

	public void CheckUserConfirmPotionEffect(int currentPotionIndex)
	{
		// Only even, gold-priced potions are rescanned; if none qualifies, the target from the
		// last SetEffectPotionButtons pass remains.
		for(int i = 0; i < 10; ++i)
		{
			if(i % 2 == 0 && _gis.GetGold() > _potionPriceDict[i] && _potionDict[i] != 10)
			{
				buyablePotion = i;
			}
		}

		if(buyablePotion == currentPotionIndex)
		{
			eff_PotionTab.SetActive(false);
			eff_NextItem.SetActive(false);
			isCheckUserPotionEffect = true;

			CheckAllConfirmEffect();
		}
		else if(currentPotionIndex < buyablePotion && !isCheckUserPotionEffect)
		{
			eff_NextItem.SetActive(true);
		}
	}

	public void SetOnOffEnchantLight(bool isOn)
	{
		eff_EnchantLight.SetActive(isOn);
	}

	public void MakeEnchantFirework()
	{
		GameObject obj = Instantiate(Resources.Load("Effects/UIEffect/Eff_Enchant_Halo_2")) as GameObject;
		// The spawned effect has no parent and is destroyed after 3 seconds.
		Destroy(obj, 3f);
	}

	public void SetPotionEffect(int index)
	{
		// Resetting every effect first leaves at most one visible.
		DeactivePotionEffect();
		// Odd indices 1, 3, 5, 7 and 9 map to slots 0–4, that is (index-1)/2; any other index
		// leaves all effects hidden.
		if(index == 1)
		{
			potionEffList[0].SetActive(true);
		}
		else if(index == 3)
		{
			potionEffList[1].SetActive(true);
		}
		else if(index == 5)
		{
			potionEffList[2].SetActive(true);
		}
		else if(index == 7)
		{
			potionEffList[3].SetActive(true);
		}
		else if(index == 9)
		{
			potionEffList[4].SetActive(true);
		}
	}

	public void DeactivePotionEffect()
	{
		foreach(GameObject potionEff in potionEffList)
		{
			potionEff.transform.localScale = Vector3.one;
			// Restores the default pose: unit scale, no rotation, and a local height of 80 for
			// objects whose name contains "Grail" or 85 otherwise.
			potionEff.transform.localPosition = potionEff.name.Contains("Grail") ? new Vector3(0, 80, 0) : new Vector3(0, 85, 0);
			potionEff.transform.localRotation = Quaternion.Euler(Vector3.zero);
			potionEff.SetActive(false);
		}
	}

	public void PlayBuyEffect(GameObject parentObj)
	{
		GameObject buyEffObj = Instantiate(Resources.Load("Effects/UiEffect/UI_BuyEffect")) as GameObject;
		// Attaches the effect under parentObj, places it 75 units up in local space, and removes
		// it after 1.5 seconds.
		buyEffObj.transform.parent = parentObj.transform;
		buyEffObj.transform.localPosition = new Vector3(0f, 75f, 0f);
		buyEffObj.transform.localScale = Vector3.one;
		Destroy(buyEffObj, 1.5f);
	}

}
