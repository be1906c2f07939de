// Customize, and the shop and bank, through the scene as the start program joins it.
using System.Linq;
using UnityEngine;
using Xunit;

public class SkinShopTests
{
	static ScreenCustomize Customize { get { return ScreenManager.Instance.screenCustomize; } }

	// Videos watched in the shop, 100 coins each.
	static void WatchVideos(TestGame game, int count)
	{
		// OK closes the thanks message before the next tap; two calls give 200 coins, enough for a
		// 150-coin skin.
		for (int i = 0; i < count; i++) game.Do("tap ButtonWatchVideo", "tap ButtonOk");
	}

	static void Buy(TestGame game, int skin)
	{
		// The skin is tapped by its grid name, its id; Do fails the test if ButtonConfirmBuy is
		// missing because coins are short.
		game.Do("tap " + skin, "tap ButtonBuy", "tap ButtonConfirmBuy");
	}

	[Fact]
	public void CustomizeListsSkinsByPriceAndBuysOneWithEarnedCoins()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonCustomize");
			Transform grid = Customize.gridTransform;
			// Child 0 is left out; the other children's names are parsed as skin ids and mapped to
			// prices, which must number 39 and ascend.
			int[] prices = Enumerable.Range(1, grid.childCount - 1).Select(i => StageManager.Instance.playerSkins[int.Parse(grid.GetChild(i).name)].price).ToArray();
			Assert.Equal(39, prices.Length);
			Assert.Equal(prices.OrderBy(p => p), prices);
			// The grid starts centred on skin 0, the one saved on a first run.
			Assert.Equal("0", Customize.centerOn.centeredObject.name);
			Assert.Contains("labelSelected: Selected", game.Look());

			game.Do("tap 1");
			string look = game.Look();
			Assert.Equal("1", Customize.centerOn.centeredObject.name);
			Assert.Contains("labelName: Cherry", look);
			// A skin not yet owned hides its description as ???.
			Assert.Contains("labelDescription: ???", look);
			Assert.Contains("labelPrice: 150", look);
			Assert.Contains("ButtonBuy", look);
			// Back on the chosen skin, the lock goes.
			game.Do("tap 0");
			Assert.DoesNotContain("labelLock", game.Look());

			game.Do("tap 1", "tap ButtonShop");
			// 150 coins needed, two videos give 200, so 50 are left after the purchase.
			WatchVideos(game, 2);
			game.Do("tap ButtonBack", "tap ButtonBuy");
			Assert.Contains("Do you want to buy this skin?", game.Look());
			game.Do("tap ButtonConfirmBuy");
			Assert.Equal(50, SaveManager.Instance.Money);
			// Buying also selects the skin and counts it in PurchasedSkins.
			Assert.Equal(1, SaveManager.Instance.Skin);
			Assert.Equal(1, ES2.Load<int>("PurchasedSkins"));
			Assert.True(ES2.Load<bool>("Skin1"));
			look = game.Look();
			Assert.Contains("labelDescription: Sweet and round.", look);
			Assert.Contains("labelSelected: Selected", look);

			game.Do("tap ButtonBack");
			Assert.Contains("[ScreenMainMenu]", game.Look());
			game.Do("tap ButtonCustomize");
			// Reopened from the main menu, Customize centres on the selected skin 1.
			Assert.Equal("1", Customize.centerOn.centeredObject.name);
		}
	}

	[Fact]
	public void LikeAndRateUnlockTheirSkinsAndTheRandomSkinIsPickedAtEachStage()
	{
		using (TestGame game = new TestGame())
		{
			// Skin 32 unlocks by Like, not coins: the link is opened, the skin is saved and Money
			// stays 0.
			game.Do("tap ButtonCustomize", "tap 32");
			string look = game.Look();
			Assert.Contains("labelDescription: Like our page to unlock this skin.", look);
			Assert.Contains("labelLock: Locked", look);
			game.Do("tap ButtonLike");
			look = game.Look();
			Assert.Contains("OpenURL: http://facebook.com/", game.Log.ToString());
			Assert.True(ES2.Load<bool>("Skin32"));
			Assert.Contains("labelNotification: New skin unlocked: Thumbs Up!", look);
			Assert.Contains("ButtonSelect", look);
			Assert.DoesNotContain("labelLock", look);
			Assert.Equal(0, SaveManager.Instance.Money);

			game.Do("tap 31");
			Assert.Contains("labelDescription: Rate the game to unlock this skin.", game.Look());
			// Rate unlocks skin 31 at once; the rate popup only appears after a 3-second wait.
			game.Do("tap ButtonRate");
			Assert.True(ES2.Load<bool>("Skin31"));
			Assert.Contains("New skin unlocked: Star!", game.Look());
			Assert.DoesNotContain("[PopupDalrimex]", game.Look());
			game.Do("wait 3");
			Assert.Contains("Do you like the game? Please rate it!", game.Look());
			game.Do("tap ButtonYes");
			Assert.Contains("OpenURL: http://play.google.com/", game.Log.ToString());
			// Yes on the popup opens the store and saves Rated2.
			Assert.True(ES2.Load<bool>("Rated2"));

			// The random skin, then a stage and level complete's Customize over it.
			game.Do("tap ?");
			Assert.Contains("labelName: Random", game.Look());
			game.Do("tap ButtonSelect", "tap ButtonBack", "tap ButtonPlay", "tap ButtonChapter", "tap ButtonStage");
			// Random is saved as 999; at stage start one of the owned skins 0, 31 or 32 is picked.
			Assert.Equal(999, ES2.Load<int>("SelectedSkin"));
			Assert.Contains(StageManager.Instance.currentPlayerSkin.id, new[] { 0, 31, 32 });
			// Customize from level complete opens over it, centred on the random entry, and Back
			// returns to level complete only.
			game.Do("key d", "key s", "key a", "tap ButtonCustomize");
			look = game.Look();
			Assert.Contains("[ScreenCustomize]", look);
			Assert.Contains("[ScreenLevelComplete]", look);
			Assert.Equal("?", Customize.centerOn.centeredObject.name);
			game.Do("tap ButtonBack");
			look = game.Look();
			Assert.DoesNotContain("[ScreenCustomize]", look);
			Assert.Contains("[ScreenLevelComplete]", look);
		}
	}

	[Fact]
	public void BackOnTheRatePopupClosesItAndCallsNothing()
	{
		using (TestGame game = new TestGame())
		{
			// Back closes the rate popup without a message going to a missing receiver and without
			// saving Rated2.
			game.Do("tap ButtonCustomize", "tap 31", "tap ButtonRate", "wait 3", "key escape");
			Assert.DoesNotContain("[PopupDalrimex]", game.Look());
			Assert.DoesNotContain("has no receiver", game.Log.ToString());
			Assert.False(ES2.Exists("Rated2"));
		}
	}

	[Fact]
	public void ShopShowsPricesPaysVideosAndAnswersUnpaidPurchasesAndRestore()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonCustomize", "tap ButtonShop");
			string look = game.Look();
			Assert.Contains("labelPrice0: $0.99", look);
			Assert.Contains("labelQty3: 30000", look);

			game.Do("tap ButtonWatchVideo");
			Assert.Equal(100, SaveManager.Instance.Money);
			Assert.Contains("Thanks for watching! You earned 100 coins.", game.Look());
			// A purchase is declined by default, so the coins earned from the video stay at 100.
			game.Do("tap ButtonOk", "tap ButtonBuyCoins0");
			Assert.Contains("The payment was declined.", game.Look());
			Assert.Equal(100, SaveManager.Instance.Money);
			game.Do("tap ButtonOk", "tap ButtonRestore");
			Assert.Contains("There are no purchases to restore.", game.Look());
			game.Do("tap ButtonOk", "tap ButtonBack");
			Assert.DoesNotContain("[ScreenShop]", game.Look());
			Assert.Contains("[ScreenCustomize]", game.Look());
		}
	}

	[Fact]
	public void WithoutEnoughCoinsTheBankTellsTheMissingCoinsAndItsBuyOpensTheShop()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonCustomize", "tap ButtonShop");
			WatchVideos(game, 1);
			game.Do("tap ButtonBack", "tap 5", "tap ButtonBuy");
			string look = game.Look();
			// With 100 coins, skin 5's price leaves 250 missing, so its price is 350; no confirm
			// is offered.
			Assert.Contains("You need 250 more coins.", look);
			Assert.DoesNotContain("ButtonConfirmBuy", look);
			// Buy in the bank popup closes it and opens the shop over Customize, spending nothing.
			game.Do("tap ButtonBuy");
			look = game.Look();
			Assert.DoesNotContain("[PopupBankManager]", look);
			Assert.Contains("[ScreenShop]", look);
			Assert.Contains("[ScreenCustomize]", look);
			Assert.Equal(100, SaveManager.Instance.Money);
			Assert.False(ES2.Exists("Skin5"));

			// Opened again, the skin browsed last shows once tapped.
			game.Do("tap ButtonBack", "tap ButtonBack", "tap ButtonCustomize", "tap 5");
			Assert.Contains("labelName: Grape", game.Look());
		}
	}

	[Fact]
	public void PurchaseFailuresByReasonAndAGoneThroughPackThatPaysForTenSkins()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonCustomize", "tap ButtonShop");
			Unibiller.SetNextFailureReason(PurchaseFailureReason.UserCancelled);
			// Each failure reason has its own message, and none adds coins or turns ads off.
			game.Do("tap ButtonBuyCoins1");
			Assert.Contains("The purchase was canceled.", game.Look());
			Unibiller.SetNextFailureReason(PurchaseFailureReason.Unknown);
			game.Do("tap ButtonOk", "tap ButtonBuyCoins2");
			Assert.Contains("The purchase could not be completed.", game.Look());
			Assert.Equal(0, SaveManager.Instance.Money);
			Assert.False(SaveManager.Instance.adsDisabled);

			Unibiller.SetNextPurchaseSucceeds();
			game.Do("tap ButtonOk", "tap ButtonBuyCoins3");
			Assert.Contains("You got 30000 coins!", game.Look());
			Assert.Equal(30000, SaveManager.Instance.Money);
			// Pack 3 gives 30000 coins and also disables ads, saved under AdsDisabled.
			Assert.True(SaveManager.Instance.adsDisabled);
			Assert.True(ES2.Load<bool>("AdsDisabled"));

			// The tenth skin bought unlocks the buy-skins skin.
			game.Do("tap ButtonOk", "tap ButtonBack");
			for (int skin = 1; skin <= 9; skin++) Buy(game, skin);
			Assert.False(ES2.Exists("Skin" + StoreManager.skinBuySkins));
			Buy(game, 10);
			Assert.Equal(10, SaveManager.Instance.PurchasedSkins);
			// Skins 1 to 10 cost 3750 in all, taken from the 30000.
			Assert.Equal(30000 - 3750, SaveManager.Instance.Money);
			Assert.True(ES2.Load<bool>("Skin" + StoreManager.skinBuySkins));
			Assert.Contains("New skin unlocked: Shopper!", game.Look());
		}
	}

	[Fact]
	public void WithoutAConnectionNoPurchaseNoRestoreAndNoNewVideo()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("tap ButtonPlay");
			// Set after reaching chapter select, so the video fetched at start is already there.
			Application.internetReachability = NetworkReachability.NotReachable;
			// The video fetched at start still plays; the next one can't be fetched.
			game.Do("tap ButtonWatchVideo", "tap ButtonOk", "tap ButtonWatchVideo");
			Assert.Contains("No videos available right now.", game.Look());
			Assert.Equal(100, SaveManager.Instance.Money);
			game.Do("tap ButtonOk", "tap ButtonShop", "tap ButtonBuyCoins0");
			Assert.Contains("No internet connection.", game.Look());
			game.Do("tap ButtonOk", "tap ButtonRestore");
			Assert.Contains("No internet connection.", game.Look());

			// Back online, the tap without a video fetches one for the next tap.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// The first tap back online only fetches a video; the second plays it: 100 + 100 =
			// 200.
			game.Do("tap ButtonOk", "tap ButtonWatchVideo");
			Assert.Contains("No videos available right now.", game.Look());
			game.Do("tap ButtonOk", "tap ButtonWatchVideo");
			Assert.Equal(200, SaveManager.Instance.Money);
		}
	}
}
