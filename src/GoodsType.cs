/// <summary>
/// Three currency kinds: red soul, black soul and gold.
/// </summary>
public enum GoodsType
{
	RedSoul = 0,
	BlackSoul = 1,
	Gold = 2
}
