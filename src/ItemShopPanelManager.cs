using UnityEngine;
public class ItemShopPanelManager : MonoBehaviour { public void Open() {} public void Close(){} public ItemShopType GetShopType(){return ItemShopType.Weapon;} public int GetShopIndex(){return 0;} public void SwitchCharacter(){} public void SetLanguage(){} public void SetItemInfo(){} public void EvolveEnd(){} }
