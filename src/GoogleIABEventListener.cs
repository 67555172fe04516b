/*
 * Relays Google Play billing events to the game. OnEnable subscribes each handler to
 * GoogleIABManager and OnDisable removes the same set, so a disabled listener gets no calls. When
 * billing is supported, it queries the inventory for Common.skuIdentifiers. Owned purchases not
 * recorded as verified are consumed, and a consume success records the purchase and reports it to
 * GameManager. New purchases go to PHPHandler for verification, and failures or cancellations go
 * back to GameManager.
 */
using UnityEngine;
using System.Collections.Generic;



#pragma warning disable



public class GoogleIABEventListener : MonoBehaviour
{
	void OnEnable()
	{
		// Listen to all billing events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	
	#region Billing Event Handlers
	void billingSupportedEvent()
	{
		Debug.Log( "billingSupportedEvent" );
		GoogleIAB.queryInventory( Common.skuIdentifiers );
	}
	
	
	void billingNotSupportedEvent( string error )
	{
		Debug.Log( "billingNotSupportedEvent: " + error );
	}
	
	
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		Debug.Log( "queryInventorySucceededEvent" );
		Debug.Log( "sku count: " + skus.Count );
		
		foreach(GooglePurchase purchase in purchases)
		{
			//Jika PlayerPref tidak ada ini purchase atau statusnya belum terverifikasi, maka lakukan consume. Anggap ini pembelian fiktif
			if(!PlayerPrefs.HasKey(purchase.orderId) || PlayerData.GetWaitingOrderStatus(purchase.orderId) == 0)
			{
				// This flag is global and is read in consumePurchaseSucceededEvent, where it
				// suppresses the received-screws notice.
				GameManager.isFakePurchase = true;
				GoogleIAB.consumeProduct(purchase.productId);	
			}
		}
		
		// When no SKUs come back, neither OnProductListReceived nor the failure callback runs.
		if(skus.Count > 0)
		{
			GameManager.OnProductListReceived();
		}
	}
	
	
	void queryInventoryFailedEvent( string error )
	{
		Debug.Log( "queryInventoryFailedEvent: " + error );
		GameManager.OnProductListRequestFailed();
	}
	
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
		
		//Mulai verifikasi, handle result di PHPHandler
		PHPHandler.VerifyPurchaseComplete(signature, SystemInfo.deviceUniqueIdentifier, purchaseData);
	}
	
	
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "purchaseSucceededEvent: " + purchase );
	}
	
	
	void purchaseFailedEvent( string error )
	{
		Debug.Log( "purchaseFailedEvent: " + error );
		
		// Any error text containing "1005" is reported as a user cancellation; every other error
		// is reported as a failure.
		if(error.Contains("1005"))
		{
			GameManager.OnPurchaseCancelled("User Cancelled");
		}
		else
		{
			GameManager.OnPurchaseFailed(error);
		}
	}
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
		Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
		// Records the consumed purchase under waiting status 0 before GameManager is told of the
		// success.
		PlayerData.SaveWaitingVerifyPurchase(0,purchase.ToJSONString());
		GameManager.OnPurchaseSuccessful(purchase);
		
		// The notice shows only when verification continues and the purchase was not flagged as
		// fake.
		if(GameManager.IsContinueVerify && !GameManager.isFakePurchase)
		{
			GameManager.ShowNotification("You have received "+GameManager.LastPurchaseAmount +" Screws" );
		}
	}
	
	
	void consumePurchaseFailedEvent( string error )
	{
		Debug.Log( "consumePurchaseFailedEvent: " + error );
		GameManager.OnPurchaseFailed(error);
	}
	#endregion
}
