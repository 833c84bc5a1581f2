// The first six follow the portal's item table in IAPAdapterKong; the value names are sent to analytics.
public enum eIAP
{
	pack_1 = 0,
	pack_2 = 1,
	pack_3 = 2,
	pack_4 = 3,
	pack_0 = 4,
	pack_double_cash = 5,
	energie_upgrade = 6,
	go_premium = 7,
	unlock_all = 8,
	free_cash = 9,
}
