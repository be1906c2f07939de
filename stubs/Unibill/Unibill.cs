// Stand-in for the Unibill in-app purchase plug-in (plain: a fixed catalogue; every purchase answers unpaid unless a test says otherwise).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Unibill
{
	public enum UnibillError { STORE_NOT_AVAILABLE }
}

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public enum PurchaseType { Consumable }

public enum PurchaseFailureReason { UserCancelled, PaymentDeclined, Unknown }

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }
	public string localizedPriceString { get; private set; }
	public PurchaseType PurchaseType { get; private set; }

	public PurchasableItem(string id, string name, string price, PurchaseType type)
	{
		Id = id;
		this.name = name;
		localizedPriceString = price;
		PurchaseType = type;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public PurchaseEvent(PurchasableItem item) { PurchasedItem = item; }
}

public class PurchaseFailedEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public PurchaseFailureReason Reason { get; private set; }
	public string Message { get; private set; }

	public PurchaseFailedEvent(PurchasableItem item, PurchaseFailureReason reason, string message)
	{
		PurchasedItem = item;
		Reason = reason;
		Message = message;
	}
}

public static class Unibiller
{
	// The store's catalogue, by the last part of the product id; items answer with the id asked.
	static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
		{ "coins0", "$0.99" }, { "coins1", "$1.99" }, { "coins2", "$4.99" }, { "coins3", "$9.99" },
		{ "coins4", "$19.99" }, { "coins5", "$49.99" },
		{ "solutions0", "$0.99" }, { "solutions1", "$2.99" }, { "solutions2", "$4.99" } };
	static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();
	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
	static bool nextSucceeds;
	static PurchaseFailureReason nextReason = PurchaseFailureReason.PaymentDeclined;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	public static bool Initialised { get; private set; }
	/// <summary>
	/// Always empty in this stub, whose Initialise can only report SUCCESS. The plug-in lists here
	/// the errors it meets while setting up its store.
	/// </summary>
	public static Unibill.UnibillError[] Errors { get { return new Unibill.UnibillError[0]; } }

	public static void Initialise()
	{
		Initialised = true;
		Raise(ref onBillerReady, UnibillState.SUCCESS);
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		string name = id.Substring(id.LastIndexOf('.') + 1);
		PurchasableItem item;
		string price;
		if (!items.TryGetValue(id, out item) && prices.TryGetValue(name, out price))
			items[id] = item = new PurchasableItem(id, name, price, PurchaseType.Consumable);
		return item;
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		return item != null && purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
	}

	public static void initiatePurchase(PurchasableItem item, string developerPayload)
	{
		if (nextSucceeds && item != null)
		{
			nextSucceeds = false;
			purchaseCounts[item.Id] = GetPurchaseCount(item) + 1;
			Raise(ref onPurchaseCompleteEvent, new PurchaseEvent(item));
			return;
		}
		PurchaseFailureReason reason = nextReason;
		nextReason = PurchaseFailureReason.PaymentDeclined;
		string message = reason == PurchaseFailureReason.UserCancelled ? "The user cancelled the purchase."
			: reason == PurchaseFailureReason.PaymentDeclined ? "The payment was declined." : "The purchase failed.";
		Raise(ref onPurchaseFailed, new PurchaseFailedEvent(item, reason, message));
	}

	// Nothing was ever bought for real, so there is nothing to restore.
	public static void restoreTransactions()
	{
		Raise(ref onTransactionsRestored, false);
	}

	// Test hooks only: nothing in the game or scene calls these.
	public static void SetNextPurchaseSucceeds() { nextSucceeds = true; }
	public static void SetNextFailureReason(PurchaseFailureReason reason) { nextReason = reason; }

	// Handlers of objects destroyed by an engine reset (directly or through a lambda's captured fields) are dropped.
	static void Raise<T>(ref Action<T> ev, T arg)
	{
		if (ev == null)
			return;
		foreach (Action<T> handler in ev.GetInvocationList())
		{
			if (Dead(handler.Target))
				ev -= handler;
			else
				handler(arg);
		}
	}

	static bool Dead(object target)
	{
		if (target is UnityEngine.Object)
			return (UnityEngine.Object)target == null;
		if (target == null)
			return false;
		foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			UnityEngine.Object o = f.GetValue(target) as UnityEngine.Object;
			if ((object)o != null && o == null)
				return true;
		}
		return false;
	}
}
