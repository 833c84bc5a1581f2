/// <summary>
/// Identifiers for four game events, named after IAP and car purchases.
/// </summary>
public enum eEvent
{
	IAP_PURCHASE,
	IAPPURCHASE_CRACK,
	CarBought,
	CarBoughtOnWeekly,
}
