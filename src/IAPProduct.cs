/// <summary>
/// A plain record of a store product's id, description and price text.
/// </summary>
public class IAPProduct
{
	public string ID;
	public string Description;
	public string Price;

	public IAPProduct(string id, string description, string price)
	{
		ID = id;
		Description = description;
		Price = price;
	}
}
