/*
 * Holds the game's economy constants and wraps Unibill in-app billing. Start subscribes four
 * Unibiller event handlers and then initializes billing. BuyItem and Restore first require a LAN
 * or carrier connection. If billing is not ready, they subscribe a one-shot-style retry to
 * onBillerReady and initialize again. Completed purchases land in onPurchased, which turns off ads
 * and credits coins or solutions through SaveManager. It then shows a popup and sends an analytics
 * event. UnlockAchievementSkin records skins earned through tasks.
 */
using UnityEngine;
using Unibill;

public class StoreManager : MonoBehaviour {
	/// <summary>
	/// Coin amounts granted per coin pack, indexed by the digit at the end of the coin product id.
	/// </summary>
	public static readonly int[] qtyCoins = new int[] {
		1000,
		3500,
		9000,
		30000
	};

	//--------------------------
	//--------Game Config-------
	//--------------------------

	//Prices are in GOLD
	public static int[] chapterPrices = new int[] {
		0,
		900,
		1200,
		1800,
		2400,
		1200,
		1000,
		1200 };

	//Money config
	public static int startCoins = 0;
	/// <summary>
	/// Coin rewards, read by code that awards them.
	/// </summary>
	public static int watchVideoReward = 100;
	public static int coinsNormalLevel = 150;
	public static int coinsWorkshopLevel = 30;

	//Skins --- Each skin must have an index here so we can use
	//in the ButtonSkin property "specialSkinIndex" to
	//unlock with a special task
	public static int skinRate = 31;
	public static int skinLike = 32;
	public static int skinRandomLevels = 33;
	public static int skinBuySkins = 34;
	public static int skinCreateWorkshop = 35;
	public static int skinCompletedGame = 36;
	public static int skinAbout = 37;
	public static int qtyRandomCompletedNeeded = 10;
	public static int qtySkinsPurchasedNeeded = 10;

	/// <summary>
	/// Solution counts granted by the packs ending in 0, 1 and 2.
	/// </summary>
	public static readonly int[] qtySolutions = new int[] {
		3,
		15,
		40
	};

	//-------------------------
	//-------------------------
	//-------------------------

	public GoogleAnalyticsV3 googleAnalytics;

	private static StoreManager instance;
	/// <summary>
	/// Returns the instance set in Awake, or searches the scene for one if accessed before Awake
	/// has run.
	/// </summary>
	public static StoreManager Instance {
		get {
			if(instance == null)
				instance = FindObjectOfType<StoreManager>();
			return instance;
		}
	}

	private void Awake() {
		instance = this;
	}

	void Start() {
		// Handlers are attached before Initialise so the ready event from initialization is not
		// missed.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;

		Unibiller.Initialise();
	}

	//Purchase items
	public void BuyItem(string itemId) {
		//First, we check if any internet connection is avaiable.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			//If there is internet connection, we continue to see if it's been initilized.
			//If it has been initialized, we buy external items.
			if(Unibiller.Initialised) {
				PurchasableItem currentItem;
				// The store id is a fixed prefix followed by itemId, so itemId must match the
				// suffix used in the switch in onPurchased.
				currentItem = Unibiller.GetPurchasableItemById("com.fennotix.mrsquare." + itemId);
				// Consumables can be bought any number of times; any other type is bought only
				// while its purchase count is zero, otherwise an "already purchased" popup is
				// shown.
				if(currentItem.PurchaseType == PurchaseType.Consumable) {
					Unibiller.initiatePurchase(currentItem, string.Empty);
				} else {
					if(Unibiller.GetPurchaseCount(currentItem) <= 0) {
						Unibiller.initiatePurchase(currentItem, string.Empty);
					} else {
						PopupBankManager.Instance.ShowPopupOk("ItemAlreadyPurchased");
					}
				}
			} else {
				//If for some reason it hasn't initialized, we initialize and run again
				Unibiller.onBillerReady += (state) => {
					// The retry runs only on SUCCESS, and this handler is added on each call that
					// finds billing uninitialized.
					if(state == UnibillState.SUCCESS)
						BuyItem(itemId);
				};
				Unibiller.Initialise();
			}
		} else {
			// Any reachability other than LAN or carrier data, including none, ends here with the
			// no-connection popup.
			PopupDalrimex.Instance.ShowPopupOk("NoConnection");
		}
	}

	private void onBillerReady(UnibillState state) {
		PurchaseLog("onBillerReady:" + state);
		// At most the first two Unibiller errors are passed to the log.
		if(Unibiller.Errors.Length > 0) {
			PurchaseLog(Unibiller.Errors[0].ToString());
		}
		if(Unibiller.Errors.Length > 1) {
			PurchaseLog(Unibiller.Errors[1].ToString());
		}
		// Prices on the shop and in-game screens are refreshed for every ready state except
		// CRITICAL_ERROR.
		if(state != UnibillState.CRITICAL_ERROR) {
			ScreenManager.Instance.screenShop.SetPrices();
			ScreenManager.Instance.screenIngame.SetPrices();
		}
	}

	private void onTransactionsRestored(bool success) {
		PurchaseLog("Transactions restored.");
		if(success) {
			PopupBankManager.Instance.ShowPopupOk("PurchasesRestored");
		} else {
			PopupBankManager.Instance.ShowPopupOk("NoPurchasesRestored");
		}
	}
	
	private void onPurchased(PurchaseEvent purchaseEvent) {
		PurchaseLog("Purchase OK: " + purchaseEvent.PurchasedItem.Id);
		PurchaseLog(string.Format("{0} has now been purchased {1} times.", purchaseEvent.PurchasedItem.name, Unibiller.GetPurchaseCount(purchaseEvent.PurchasedItem)));
		// Runs for every completed purchase before the switch, so any pack bought also turns ads
		// off.
		RemoveAds();

		switch(purchaseEvent.PurchasedItem.Id) {
			case "com.fennotix.mrsquare.coins0":
				// Example: the id ending "coins1" shows a popup with 3500 and adds 3500 to Money.
				PopupBankManager.Instance.ShowPopupOk("MessageBuyGoldBar", new string[] { qtyCoins[0].ToString() });
				SaveManager.Instance.Money += qtyCoins[0];
				break;
			case "com.fennotix.mrsquare.coins1":
				PopupBankManager.Instance.ShowPopupOk("MessageBuyGoldBar", new string[] { qtyCoins[1].ToString() });
				SaveManager.Instance.Money += qtyCoins[1];
				break;
			case "com.fennotix.mrsquare.coins2":
				PopupBankManager.Instance.ShowPopupOk("MessageBuyGoldBar", new string[] { qtyCoins[2].ToString() });
				SaveManager.Instance.Money += qtyCoins[2];
				break;
			case "com.fennotix.mrsquare.coins3":
				PopupBankManager.Instance.ShowPopupOk("MessageBuyGoldBar", new string[] { qtyCoins[3].ToString() });
				SaveManager.Instance.Money += qtyCoins[3];
				break;
			case "com.fennotix.mrsquare.coins4":
				PopupBankManager.Instance.ShowPopupOk("MessageBuyGoldBar", new string[] { qtyCoins[4].ToString() });
				SaveManager.Instance.Money += qtyCoins[4];
				break;
			case "com.fennotix.mrsquare.coins5":
				PopupBankManager.Instance.ShowPopupOk("MessageBuyGoldBar", new string[] { qtyCoins[5].ToString() });
				SaveManager.Instance.Money += qtyCoins[5];
				break;
			case "com.fennotix.mrsquare.solutions0":
				PopupBankManager.Instance.ShowPopupOk("MessageBuySolutions", new string[] { qtySolutions[0].ToString() });
				SaveManager.Instance.Solutions += qtySolutions[0];
				break;
			case "com.fennotix.mrsquare.solutions1":
				PopupBankManager.Instance.ShowPopupOk("MessageBuySolutions", new string[] { qtySolutions[1].ToString() });
				SaveManager.Instance.Solutions += qtySolutions[1];
				break;
			case "com.fennotix.mrsquare.solutions2":
				PopupBankManager.Instance.ShowPopupOk("MessageBuySolutions", new string[] { qtySolutions[2].ToString() });
				SaveManager.Instance.Solutions += qtySolutions[2];
				break;
			// Needs nothing beyond the RemoveAds call already made above.
			case "com.fennotix.mrsquare.removeads":
				break;
			default:
				// Any id not listed gets a generic success popup.
				PopupBankManager.Instance.ShowPopupOk("PurchaseSuccessful");
				break;
		}

		// Each completed purchase is sent as an "InAppPurchases"/"Buy" event labeled with the
		// product id.
		googleAnalytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("InAppPurchases")
			.SetEventAction("Buy")
			.SetEventLabel(purchaseEvent.PurchasedItem.Id));
	}

	private void onFailed(PurchaseFailedEvent failedEvent) {
		PurchaseLog("Purchase failed: " + failedEvent.Reason + "/" + failedEvent.Message);

		// Cancellation and a declined payment get their own messages; every other reason shares
		// one error popup.
		if(failedEvent.Reason == PurchaseFailureReason.UserCancelled) {
			PopupBankManager.Instance.ShowPopupOk("PurchaseCanceled");
		} else if(failedEvent.Reason == PurchaseFailureReason.PaymentDeclined) {
			PopupBankManager.Instance.ShowPopupOk("PurchaseErrorPaymentDeclined");
		} else {
			PopupBankManager.Instance.ShowPopupOk("PurchaseError");
		}
	}

	/// <summary>
	/// Follows the same connectivity and initialization checks as BuyItem; the result arrives in
	/// onTransactionsRestored.
	/// </summary>
	public void Restore() {
		//First, we check if any internet connection is avaiable.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			//If there is internet connection, we continue to see if it's been initilized.
			//If it has been initialized, we restore transactions.
			if(Unibiller.Initialised) {
				Unibiller.restoreTransactions();
			} else {
				//If for some reason it hasn't initialized, we initialize and run again
				Unibiller.onBillerReady += (state) => {
					if(state == UnibillState.SUCCESS)
						Unibiller.restoreTransactions();
				};
				Unibiller.Initialise();
			}
		} else {
			PopupDalrimex.Instance.ShowPopupOk("NoConnection");
		}
	}

	private void PurchaseLog(string message) {
	}

	private void RemoveAds() {
		// DisableAds is called only while ads are still enabled.
		if(!SaveManager.Instance.adsDisabled)
			SaveManager.Instance.DisableAds();
	}

	/// <summary>
	/// BuySkin runs whether or not showPopupAndRemoveLock is set, so a silent unlock still records
	/// the skin; the flag only controls the popup and the button's lock on the customize screen.
	/// </summary>
	public void UnlockAchievementSkin(int skin, bool showPopupAndRemoveLock = true) {
		if(showPopupAndRemoveLock) {
			ScreenPopup.Instance.ShowPopupSkinNotification(skin);
			ScreenManager.Instance.screenCustomize.UnlockButtonSkin(skin);
		}
		//If it's a special skin, we save him as achievement
		SaveManager.Instance.BuySkin(skin);
	}
}
