/*
 * Tests for the in-game shop popup and for purchases made through the KongregateAPI double.
 * OpenShop boots to the garage and taps play, then shop. Row finds a shop row by its cash label,
 * and Count counts the log lines containing some text. KongregateAPI.NextPurchasePaid decides
 * whether the next purchase is paid. The last test serves a server config from a temp root and
 * checks that it is applied, cached in prefs and reused offline.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests
{
	static IAPScreenGUI OpenShop(bool online = true)
	{
		Game.ToGarage(online);
		Game.Do("tap btn_play");
		Game.Do("tap btn_shop");
		return UnityEngine.Object.FindObjectOfType<IAPScreenGUI>();
	}

	static IAPScreenGUIItem Row(string cash)
	{
		return UnityEngine.Object.FindObjectsOfType<IAPScreenGUIItem>().First(r => r.lbl_cash.Text == cash);
	}

	static int Count(string text)
	{
		return Engine.Log.Count(l => l.Contains(text));
	}

	[Fact]
	public void ShopListsRowsInTwoColumnsAndBackClosesIt()
	{
		IAPScreenGUI shop = OpenShop();
		// Four rows fill the first column and three the second. Each bonus badge is on its own
		// line, which the surrounding newlines check.
		Assert.Equal(4, shop.packs_scr_list.Count);
		Assert.Equal(3, shop.packs_scr_list2.Count);
		string screen = Game.Screen();
		Assert.Contains("Free coins", screen);
		Assert.Contains("[btn_get_more] Free", screen);
		Assert.Contains("Double coins", screen);
		Assert.Contains("+5,000 Coins", screen);
		Assert.Contains("[btn_buy] 200 Kreds", screen);
		foreach (string badge in new[] { "+5%", "+15%", "+35%", "+85%" }) {
			Assert.Contains("\n" + badge + "\n", screen);
		}
		Assert.False(Row("+5,000 Coins").go_free.activeSelf);
		Assert.DoesNotContain("No connection", screen);

		// The time scale is set to 0 first, to show that closing the shop puts it back to 1.
		Time.timeScale = 0;
		Game.Do("tap btn_shop_back");
		Assert.False(CGame.popupLayer.HasIAPScreenGUI());
		Assert.DoesNotContain("+5,000 Coins", Game.Screen());
		Assert.Equal(1, Time.timeScale);

		// Reopened, with a price that did not load: that row offers no buy, and a video leaves the
		// sound as it was, though the first shop was closed.
		IAPPackage.GetIAPPackage(eIAP.pack_0).RealValue = null;
		Game.Do("tap btn_shop");
		Assert.False(Row("+5,000 Coins").btn_buy.gameObject.activeSelf);
		Assert.Equal("No connection", Row("+5,000 Coins").lbl_realvalue.Text);
		foreach (string e in new[] { "OnVideoStart", "OnVideoEnd" }) {
			((Action)typeof(PluginManager).GetField(e, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))();
		}
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void OwnedDoubleCoinsRowIsHidden()
	{
		Game.ToGarage();
		CGame.Instance.player.Has_IAP_DoubleCoins = true;
		CGame.popupLayer.ShowIAPScreenGUI();
		// Once double coins is owned, its row is dropped and the first column has 3 rows.
		Assert.Equal(3, UnityEngine.Object.FindObjectOfType<IAPScreenGUI>().packs_scr_list.Count);
		Assert.DoesNotContain("Double coins", Game.Screen());
	}

	[Fact]
	public void OfflineRowsShowNoConnectionAndBuyingFails()
	{
		OpenShop(online: false);
		// Splitting into 8 parts means 7 rows show "No connection". Buying while offline never
		// reaches the portal, grants nothing and shows a No Connection message.
		Assert.Equal(8, Game.Screen().Split("No connection\n").Length);
		Assert.DoesNotContain("[btn_buy]", Game.Screen());
		Assert.DoesNotContain("[btn_get_more]", Game.Screen());

		int cash = CGame.Instance.player.Cash;
		PluginManager.iap.PurchaseProduct(eIAP.pack_1);
		Assert.Equal(0, Count("Kongregate purchase"));
		Assert.Equal(cash, CGame.Instance.player.Cash);
		Assert.Contains("No Connection", Game.Screen());
	}

	[Fact]
	public void BuyTapIsAnsweredUnpaidAndGrantsNothing()
	{
		OpenShop();
		int cash = CGame.Instance.player.Cash;
		Row("+5,000 Coins").btn_buy.Tap();
		// An unpaid answer grants no coins or flags and logs no IAP_PURCHASE. The Free coins row
		// opens the Kred purchase dialog instead.
		Assert.Contains("Kongregate purchase routez_iap_pack_0 (4): not paid", Engine.Log);
		Row("Double coins").btn_buy.Tap();
		Assert.Equal(cash, CGame.Instance.player.Cash);
		Assert.False(CGame.Instance.player.Has_IAP_DoubleCoins);
		Assert.Equal(0, Count("IAP_PURCHASE"));

		Row("Free coins").btn_get_more.Tap();
		Assert.Equal(1, Count("Kred purchase dialog"));
	}

	[Fact]
	public void ControllerMovesRowByRowThroughShownButtons()
	{
		OpenShop();
		// The first Down selects the Free coins row and the second selects double coins, so Return
		// opens the Kred dialog and then buys double cash.
		Game.Do("key DownArrow");
		Game.Do("key Return");
		Assert.Equal(1, Count("Kred purchase dialog"));
		Game.Do("key DownArrow");
		Game.Do("key Return");
		Assert.Equal(1, Count("purchase routez_double_cash"));
	}

	[Fact]
	public void OwnedDoubleCoinsAreNotBoughtAgain()
	{
		OpenShop();
		IAPScreenGUIItem row = Row("Double coins");
		CGame.Instance.player.Has_IAP_DoubleCoins = true;
		// The flag is set after the row is found, so the tap itself must check ownership and skip
		// the purchase.
		row.btn_buy.Tap();
		Assert.Equal(0, Count("Kongregate purchase"));
	}

	[Fact]
	public void PaidPurchasesReachTheGame()
	{
		OpenShop();
		int cash = CGame.Instance.player.Cash;
		KongregateAPI.NextPurchasePaid = true;
		Row("+12,000 Coins").btn_buy.Tap();
		// The +12,000 pack grants 12,600, which is 5% above the label, and logs IAP_PURCHASE for
		// pack_1.
		Assert.Equal(cash + 12600, CGame.Instance.player.Cash);
		Assert.Contains("Analytics: IAP_PURCHASE value=pack_1", Engine.Log);

		KongregateAPI.NextPurchasePaid = true;
		Row("Double coins").btn_buy.Tap();
		Assert.True(CGame.Instance.player.Has_IAP_DoubleCoins);
		Assert.DoesNotContain("Double coins", Game.Screen());
	}

	[Fact]
	public void PaidOneTimeItemBoughtTwiceShowsNoSecondPopup()
	{
		Game.ToGarage();
		KongregateAPI.NextPurchasePaid = true;
		PluginManager.iap.PurchaseProduct(eIAP.go_premium);
		Assert.True(CGame.Instance.player.Has_IAP_GoPremium);
		int popups = Game.Screen().Split("Purchase successful").Length;
		KongregateAPI.NextPurchasePaid = true;
		// A second paid go_premium is logged again, but no second success popup is shown.
		PluginManager.iap.PurchaseProduct(eIAP.go_premium);
		Assert.Equal(2, Count("IAP_PURCHASE value=go_premium"));
		Assert.Equal(popups, Game.Screen().Split("Purchase successful").Length);
	}

	[Fact]
	public void ServerConfigIsAppliedCachedAndReusedOffline()
	{
		string root = Path.Combine(Path.GetTempPath(), "shoptest-" + Guid.NewGuid().ToString("N"));
		string prefs = Path.Combine(root, "prefs.txt");
		Directory.CreateDirectory(Path.Combine(root, "data"));
		Directory.CreateDirectory(Path.Combine(root, "assets"));
		foreach (string f in Directory.GetFiles(Path.Combine(Game.Root, "data", "www", "assets"))) {
			File.Copy(f, Path.Combine(root, "assets", Path.GetFileName(f)));
		}
		// The config file sits in the temp root's data folder, next to copies of the game's
		// assets. Booting offline first shows the default values of 100 and 500.
		File.WriteAllText(Path.Combine(root, "data", "routez_11.txt"), "{\"reward\":1,\"videoad\":1,\"sh_hs\":77,\"fb_like\":900,\"replenishValues\":[321,654]}\n");
		try {
			Game.ToGarage(online: false);
			Assert.Equal(100, Player.GetRefillCoinValue());
			Assert.Equal(500, ServerData.Reward_FacebookLike);

			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
			Environment.SetEnvironmentVariable("WWW_ROOT", root);
			// With WWW_ROOT pointing at the temp root, booting applies the config: the first
			// replenish value, the like and share rewards, and the reward and video flags. The
			// config is not stored in MissionSaveData.
			GameHost.Boot();
			Engine.Run(3);
			Assert.Equal(321, Player.GetRefillCoinValue());
			Assert.Equal(900, ServerData.Reward_FacebookLike);
			Assert.Equal(77, ServerData.ShareReward_HighScore);
			Assert.True(ServerData.RewardEnabled && ServerData.VideoAdEnabled);
			Assert.DoesNotContain("fb_like", PlayerPrefs.GetString("MissionSaveData", ""));
			Engine.Quit();

			// A later offline boot on the same prefs file still has the config values, so they
			// were cached in prefs.
			Game.ToGarage(online: false, prefsFile: prefs);
			Assert.Equal(321, Player.GetRefillCoinValue());
			Assert.Equal(900, ServerData.Reward_FacebookLike);
		} finally {
			Directory.Delete(root, true);
		}
	}
}
