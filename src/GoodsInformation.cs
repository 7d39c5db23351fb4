using UnityEngine;

/// <summary>
/// One pack of a shop: what it gives and how much, and what it costs.
/// </summary>
public class GoodsInformation
{
	public enum Type
	{
		Gold,
		BlackSoul,
		RedSoul,
		Cash,
		Special,
	}

	public int Quantity;
	public float Price;

	/// <param name="goodsType">What the pack gives.</param>
	/// <param name="priceType">What it is paid with: red soul, or cash in the store.</param>
	/// <param name="bonus">Extra quantity given with the pack.</param>
	/// <param name="valueRate">Value for money in percent, as the shop labels show it.</param>
	public GoodsInformation(Type goodsType, int quantity, Type priceType, float price, int bonus, int valueRate)
	{
		Quantity = quantity;
		Price = price;
	}
}
