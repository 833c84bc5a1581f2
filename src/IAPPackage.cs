/*
 * Holds the fixed table of purchasable packs. Each pack pairs an eIAP id with a coin reward, a
 * bonus coin reward, a display text and a price string, and GetIAPPackage finds a pack by its id.
 */
using System.Collections.Generic;

public class IAPPackage
{
	public eIAP ID;
	public int CashReward;
	public int FreeCashReward;
	public string Description;
	/// <summary>
	/// Price text of the pack; it is null for free_cash, which has no price.
	/// </summary>
	public string RealValue;

	public IAPPackage(eIAP id, int cashReward, int freeCashReward, string description, string realValue)
	{
		ID = id;
		CashReward = cashReward;
		FreeCashReward = freeCashReward;
		Description = description;
		RealValue = realValue;
	}

	// Game data: made-up packs and Kred prices.
	private static List<IAPPackage> packages = new List<IAPPackage>() {
		new IAPPackage(eIAP.free_cash, 0, 0, "Free coins", null),
		new IAPPackage(eIAP.pack_double_cash, 0, 0, "Double coins forever", "50"),
		new IAPPackage(eIAP.pack_0, 5000, 0, "5,000 coins", "10"),
		new IAPPackage(eIAP.pack_1, 12000, 600, "12,000 coins", "20"),
		new IAPPackage(eIAP.pack_2, 35000, 3500, "35,000 coins", "50"),
		new IAPPackage(eIAP.pack_3, 80000, 12000, "80,000 coins", "100"),
		new IAPPackage(eIAP.pack_4, 200000, 40000, "200,000 coins", "200"),
		new IAPPackage(eIAP.energie_upgrade, 0, 0, "Triple energy", "30"),
		new IAPPackage(eIAP.go_premium, 0, 0, "Premium", "80"),
		new IAPPackage(eIAP.unlock_all, 0, 0, "Unlock all", "150"),
	};

	public static IAPPackage GetIAPPackage(eIAP id)
	{
		// List.Find returns the first pack whose ID matches, or null when no pack in the table has
		// that id.
		return packages.Find(p => p.ID == id);
	}
}
