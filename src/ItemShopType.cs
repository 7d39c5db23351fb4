/// <summary>
/// Shop categories with implicit values 0 to 4, from Weapon to Skin.
/// </summary>
public enum ItemShopType
	{
	Weapon,
	Angel,
	Skill,
	Misc,
	Skin
}
