// Stand-in for the UnionAssets.FLE events and the Android Native in-app billing plugin. No store is
// reached: the store sets up and lists the products it is given, and a purchase answers unpaid.
// Only a test's own call to PayNextPurchase makes the next purchase succeed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnionAssets.FLE;
using UnityEngine;

namespace UnionAssets.FLE {
	public class CEvent {
		public readonly object data;
		public CEvent(object data) { this.data = data; }
	}
}

public class GooglePurchaseTemplate {
	public string SKU, orderId;
	public long time;
}

public class GoogleProductTemplate {
	public string SKU, title, price;
}

public class BillingResult {
	public bool isSuccess;
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
	public BillingResult(bool success, int response, string message, string sku) {
		isSuccess = success;
		this.response = response;
		this.message = message;
		purchase = new GooglePurchaseTemplate { SKU = sku, orderId = string.Empty };
	}
}

public class AndroidInventory {
	public readonly List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	internal readonly Dictionary<string, GooglePurchaseTemplate> purchased = new Dictionary<string, GooglePurchaseTemplate>();
	public GoogleProductTemplate GetProductDetails(string sku) { return products.FirstOrDefault(p => p.SKU == sku); }
	public bool IsProductPurchased(string sku) { return sku != null && purchased.ContainsKey(sku); }
}

public class AndroidInAppPurchaseManager {
	public static readonly AndroidInAppPurchaseManager instance = new AndroidInAppPurchaseManager();
	public readonly AndroidInventory inventory = new AndroidInventory();
	private readonly List<string> skus = new List<string>();
	private readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();
	private int paidPrice = -1, orders;

	/// <summary>For tests only: the next purchase is paid at this price in yen (-1: unpaid again).</summary>
	public void PayNextPurchase(int priceYen) { paidPrice = priceYen; }

	public void addEventListener(string name, Action<CEvent> handler) {
		if (!listeners.ContainsKey(name)) listeners[name] = new List<Action<CEvent>>();
		listeners[name].Add(handler);
	}
	public void removeEventListener(string name, Action<CEvent> handler) {
		if (listeners.ContainsKey(name)) listeners[name].Remove(handler);
	}
	private void Dispatch(string name, BillingResult result) {
		StandIn.Print("store", name + " " + (result.isSuccess ? "ok" : "failed " + result.response) + " " + result.purchase.SKU);
		if (listeners.ContainsKey(name)) foreach (Action<CEvent> h in listeners[name].ToList()) h(new CEvent(result));
	}

	public void addProduct(string sku) { skus.Add(sku); }
	/// <summary>
	/// Setup always succeeds here, whatever the device.
	/// </summary>
	public void loadStore() { Dispatch("on_billing_setup_finished", new BillingResult(true, 0, "Setup successful.", null)); }
	public void retrieveProducDetails() {
		inventory.products.Clear();
		// Each product's title is its SKU and its price is ￥0 here. Google Play gives the listed
		// title and price.
		foreach (string sku in skus) inventory.products.Add(new GoogleProductTemplate { SKU = sku, title = sku, price = "￥0" });
		Dispatch("on_retrieve_produc_finished", new BillingResult(true, 0, "Inventory refresh done.", null));
	}
	public void purchase(string sku) {
		if (paidPrice < 0) {
			Dispatch("on_product_purchased", new BillingResult(false, 6, "Unpaid: no store in this stand-in.", sku));
			return;
		}
		inventory.GetProductDetails(sku).price = "￥" + paidPrice;
		paidPrice = -1;
		BillingResult result = new BillingResult(true, 0, "Purchase successful.", sku);
		result.purchase.orderId = "standin-order-" + ++orders;
		result.purchase.time = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
		inventory.purchased[sku] = result.purchase;
		Dispatch("on_product_purchased", result);
	}
	public void consume(string sku) {
		GooglePurchaseTemplate bought;
		BillingResult result = new BillingResult(inventory.purchased.TryGetValue(sku, out bought) && inventory.purchased.Remove(sku), 0, "Consume.", sku);
		if (bought != null) result.purchase = bought;
		Dispatch("on_product_consumed", result);
	}
}
