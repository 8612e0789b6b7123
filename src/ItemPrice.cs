/// <summary>
/// A pack's price in the partner's currency and the rubies it gives; a hidden pack can be bought
/// but is not listed for sale.
/// </summary>
public class ItemPrice
{
	public float price;
	public int baseRubies;
	public int bonusRubies;
	public float fullPrice;
	public int discountPercent;
	public bool hidden;

	public ItemPrice(float price, int baseRubies, int bonusRubies, float fullPrice, int discountPercent)
	{
		this.price = price;
		this.baseRubies = baseRubies;
		this.bonusRubies = bonusRubies;
		this.fullPrice = fullPrice;
		this.discountPercent = discountPercent;
	}

	public int GetValue()
	{
		return baseRubies + bonusRubies;
	}
}
