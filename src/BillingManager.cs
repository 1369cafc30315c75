/*
 * Wraps the Android in-app purchase manager in static calls for buying and consuming megaphone
 * products. init registers the product SKUs, subscribes the purchase, consume and setup-finished
 * handlers, then loads the store. Once setup succeeds, a product-detail request follows, and its
 * success marks the manager initialised. A successful purchase is consumed at once, and a
 * successful consume looks up the product price and hands the order to the MegaphoneAcquirer
 * object in the scene, which records it on the server. All state is static, so ListnersAdded keeps
 * a second init from registering anything again.
 */
using UnityEngine;
using LitJson;
using System;
using System.IO;
using UnionAssets.FLE;
using UnityEngine.UI;

public class BillingManager : MonoBehaviour {
	/// <summary>
	/// Set at the end of the first init; every later init call returns at once, so products and
	/// handlers are never registered twice.
	/// </summary>
	private static bool ListnersAdded;

	//---------------------------------------
	// Set-up store listners
	//--------------------------------------
	private static bool _isInited = false;
	public static void init(string[] products) {
		if (ListnersAdded) {
			return;
		}


		for (int i = 0; i < products.Length; i++) {
			// Empty codes are skipped; MegaphoneAcquirer passes a fixed-length array padded with
			// empty strings for unused menu slots.
			if (0 < products[i].Length) {
				AndroidInAppPurchaseManager.instance.addProduct(products[i]);
			}
		}

		AndroidInAppPurchaseManager.instance.addEventListener ("on_product_purchased", OnProductPurchased);
		AndroidInAppPurchaseManager.instance.addEventListener ("on_product_consumed", OnProductConsumed);
		
		AndroidInAppPurchaseManager.instance.addEventListener ("on_billing_setup_finished", OnBillingConnected);

		// The listeners are registered before loadStore so the setup-finished event reaches
		// OnBillingConnected.
		AndroidInAppPurchaseManager.instance.loadStore();

		ListnersAdded = true;
	}


	//--------------------------------------
	//  STORE ACTIONS
	//--------------------------------------

	public static void purchase(string SKU) {
		AndroidInAppPurchaseManager.instance.purchase (SKU);
	}

	public static void consume(string SKU) {
		AndroidInAppPurchaseManager.instance.consume (SKU);
	}
	

	//--------------------------------------
	//  GET / SET
	//--------------------------------------

	public static bool isInited {
		get { return _isInited; }
	}


#region Google Plus

	private static void addMegaphone(string SKU, string orderId, int price, long time, int response) {
		// Looked up by name on each call, so the scene needs an active object named
		// "MegaphoneAcquirer" carrying that component, or GetComponent is called on null.
		MegaphoneAcquirer acquirer = GameObject.Find("MegaphoneAcquirer").GetComponent<MegaphoneAcquirer>();
		acquirer.addMegaphone (SKU, orderId, price, time, response);
	}

	private static void OnProcessingPurchasedProduct(BillingResult result) {

		// Purchased products are consumed immediately; crediting happens in the consume callback,
		// not here.
		consume (result.purchase.SKU);
	}

	private static void OnProcessingConsumeProduct(BillingResult result) {
		GoogleProductTemplate currentProduct = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(result.purchase.SKU);
		// The store's price text is turned into a whole number by dropping the "￥" symbol, e.g.
		// "￥120" becomes 120.
		int price = int.Parse(currentProduct.price.Replace("￥", string.Empty));
		addMegaphone (result.purchase.SKU, result.purchase.orderId, price, result.purchase.time, result.response);
	}

	//--------------------------------------
	//  EVENTS
	//--------------------------------------

	private static void OnProductPurchased(CEvent e) {
		BillingResult result = e.data as BillingResult;
		
		if (result.isSuccess) {	
			OnProcessingPurchasedProduct(result);
		} else {
			// A response of -1005 produces no failure dialog, though it is still logged below.
			if(-1005 != result.response) {
				AndroidMessage.Create("Product Purchase Failed", result.response.ToString() +" " + result.message);
			}

		}
		
		Debug.Log ("Purchased Responce: " + result.response.ToString() + " " +  result.message);
	}
	
	private static void OnProductConsumed(CEvent e) {

		BillingResult result = e.data as BillingResult;
		
		if (result.isSuccess) {	
			OnProcessingConsumeProduct(result);
		} else {
			AndroidMessage.Create("Product Cousume Failed", result.response.ToString() +" " + result.message);
		}
		
		Debug.Log ("Cousume Responce: " + result.response.ToString() + " " +  result.message);
	}

	private static void OnBillingConnected(CEvent e) {
		BillingResult result = e.data as BillingResult;
		
		// The handler removes itself so a repeated setup event cannot start another product
		// retrieval.
		AndroidInAppPurchaseManager.instance.removeEventListener ("on_billing_setup_finished", OnBillingConnected);

		if (result.isSuccess) {
			// Subscribed before the request is issued; the event name must match the manager's
			// exactly.
			AndroidInAppPurchaseManager.instance.addEventListener ("on_retrieve_produc_finished", OnRetrieveProductsFinished);

			AndroidInAppPurchaseManager.instance.retrieveProducDetails ();
		}
		
		Debug.Log ("Connection Responce: " + result.response.ToString() + " " +  result.message);
	}

	private static void OnRetrieveProductsFinished(CEvent e) {
		BillingResult result = e.data as BillingResult;
		AndroidInAppPurchaseManager.instance.removeEventListener ("on_retrieve_produc_finished", OnRetrieveProductsFinished);
		
		if (result.isSuccess) {	
			UpdateStoreData(result);
			// Set only on success; a failed retrieval leaves isInited false.
			_isInited = true;
		} else {
			AndroidMessage.Create("Connection Responce", result.response.ToString() +" " + result.message);
		}
	}

	
	//--------------------------------------
	//  PRIVATE METHODS
	//--------------------------------------

	private static void UpdateStoreData(BillingResult result) {
		foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.instance.inventory.products) {
			Debug.Log("Loaded product: " + p.title);
		}

		// An already owned product found while loading the store is consumed, which then credits
		// it through OnProductConsumed like a fresh purchase.
		if(AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(result.purchase.SKU)) {
			consume(result.purchase.SKU);
		}
	}
#endregion

}
