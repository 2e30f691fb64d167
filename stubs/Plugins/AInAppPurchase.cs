// Stands in for the maker's Android billing plug-in (AInAppPurchase over Google Play/Amazon/T-Store billing): no store account can pay here, so every purchase fails.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.Plugins.AInAppPurchase
{
	[Flags]
	public enum ItemType { Product = 1, Subscription = 2, Consumable = 4 }
	public enum ResponseOrigin { PurchaseRequest, OwnedItemsQuery }
	public enum ResponseStatus { Success, Failed }
	public enum StoreCapability { RateTheApp }

	public class InAppPurchaseProperties
	{
		public string BuildType;
		public bool PlayHavenVirtualGoodPromotion;
	}

	public class ItemDescription
	{
		public string Sku, Title, Description, Price;
		public ItemType Type;
	}

	public class Receipt
	{
		public string Sku, Token, Data;
		public ItemType Type;

		/// <summary>Tells the store the item was delivered (no item is ever paid here).</summary>
		public void Confirm()
		{
		}
	}

	public class ReceiptReceivedEventArgs : EventArgs
	{
		public Receipt Receipt;
		public ResponseOrigin ResponseOrigin;
	}

	public class PurchasePendingEventArgs : EventArgs
	{
		public ResponseOrigin ResponseOrigin;
	}

	public class StoreItemsReceivedEventArgs : EventArgs
	{
		public ResponseStatus Status;
		public IList<ItemDescription> Items;
	}

	public static class AInAppPurchase
	{
		public static event EventHandler<ReceiptReceivedEventArgs> ReceiptReceived;
		public static event EventHandler<ReceiptReceivedEventArgs> PurchaseFailed;
		public static event EventHandler<ReceiptReceivedEventArgs> PurchaseCancelled;
		public static event EventHandler<PurchasePendingEventArgs> PurchasePending;
		public static event EventHandler<StoreItemsReceivedEventArgs> StoreItemsReceived;

		public static void Init(InAppPurchaseProperties props)
		{
			Debug.Log("[billing] " + props.BuildType + " store");
		}

		/// <summary>Reports the asked products as the store's catalogue (subscriptions are the skus with "sub" in them).</summary>
		public static void QueryStoreItems(string[] skus)
		{
			List<ItemDescription> items = new List<ItemDescription>();
			foreach (string sku in skus)
				items.Add(new ItemDescription { Sku = sku, Title = sku, Description = string.Empty, Price = string.Empty, Type = sku.Contains("sub") ? ItemType.Subscription : ItemType.Product });
			if (StoreItemsReceived != null)
				StoreItemsReceived(null, new StoreItemsReceivedEventArgs { Status = ResponseStatus.Success, Items = items });
		}

		/// <summary>Re-sends the receipts of items paid and not yet delivered: none is ever paid here.</summary>
		public static void QueryOwnedItems()
		{
		}

		/// <summary>No store account pays here: every purchase fails unpaid.</summary>
		public static void RequestPurchase(string sku, ItemType type)
		{
			if (PurchasePending != null)
				PurchasePending(null, new PurchasePendingEventArgs { ResponseOrigin = ResponseOrigin.PurchaseRequest });
			Debug.Log("[billing] " + sku + ": not paid");
			if (PurchaseFailed != null)
				PurchaseFailed(null, new ReceiptReceivedEventArgs { Receipt = new Receipt { Sku = sku, Type = type }, ResponseOrigin = ResponseOrigin.PurchaseRequest });
		}

		public static Receipt GetReceiptBySku(string sku)
		{
			return null;
		}

		public static void Destroy()
		{
			ReceiptReceived = null;
			PurchaseFailed = null;
			PurchaseCancelled = null;
			PurchasePending = null;
			StoreItemsReceived = null;
		}
	}

	/// <summary>The store app's own pages.</summary>
	public static class Marketplace
	{
		public static bool IsSupported(StoreCapability capability) { return true; }
		public static void LaunchRateTheGame() { Application.OpenURL("market://details?id=com.zenmetor.ralnofen"); }
		public static void LaunchGetMoreGames() { Application.OpenURL("market://search?q=pub:Zenmetor"); }
	}
}
