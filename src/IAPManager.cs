/*
 * Sets up Google Play billing through the OpenIAB plugin and grants the remove-ads purchase when
 * it is found or bought. Start runs a coroutine that waits for network access, then calls InitIAP
 * every 10 seconds until an inventory query succeeds. While one init is pending, mOnIniting holds
 * off the next, and the billing-supported or billing-not-supported handler clears it. Billing
 * support sets IsInited and queries the inventory. A remove-ads SKU found in the inventory or just
 * bought is passed to AdsManager, and the shop UI is told to refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AFramework;
using DG.Tweening;

public class IAPManager : SingletonMono<IAPManager>
{
   // store public key used to verify purchases
   const string key_prefix = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

   // here you'll set the SKUs and the corresponding IDs for each store
   public static string sRemoveAdsID = "com.global.blockmaster_noads";

   // add an event to refresh the pack status on the UI
   public System.Action EventOnIAPPackRefreshed; 

   /// <summary>
   /// Set only when billing is reported supported; PurchaseItem does nothing until then.
   /// </summary>
   private bool IsInited = false;
   private OnePF.Inventory mInventory = null;

   /// <summary>
   /// True from InitIAP until the plugin answers with billing supported or not supported; CRInitIAP
   /// waits on it before each new init.
   /// </summary>
   private bool mOnIniting = false;

   /// <summary>
   /// Turns true only after a successful inventory query, which is what ends the retry loop in
   /// CRInitIAP.
   /// </summary>
   public bool IsItemLoaded
   {
      get;
      private set;
   }

   private void Start()
   {
      IsItemLoaded = false;

      StartCoroutine(CRInitIAP());
   }

   IEnumerator CRInitIAP()
   {
      yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);

      // A failed query or unsupported billing leaves IsItemLoaded false, so the loop initialises
      // again after each 10 second wait.
      while(!IsItemLoaded)
      {
         yield return new WaitUntil(() => !mOnIniting);

         InitIAP();

         yield return new WaitForSeconds(10.0f);
      }
   }

   private void InitIAP()
   {
      mOnIniting = true;

      // each store has a different id for an sku (product), so we need to tell the plugin what each store calls the sku
      OnePF.OpenIAB.mapSku(sRemoveAdsID,   OnePF.OpenIAB_Android.STORE_GOOGLE,   sRemoveAdsID);

      // construct options and initialize the plugin
      OnePF.Options options = new OnePF.Options();
      // Timeouts are in milliseconds: 20 seconds for the inventory check and 10 seconds for store
      // discovery.
      options.checkInventoryTimeoutMs = 20000;
      options.discoveryTimeoutMs = 10000;
      // The automatic inventory check is off; the inventory is queried explicitly in
      // OnBillingSupportedEvent instead.
      options.checkInventory = false;
      options.availableStoreNames = new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE};
      options.prefferedStoreNames = new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE};
      options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_ONLY_KNOWN;
      options.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;
      options.storeKeys = new Dictionary<string, string>{{OnePF.OpenIAB_Android.STORE_GOOGLE, key_prefix}};

      // prepare the billing service for use
      OnePF.OpenIAB.init(options);
   }

   void OnEnable()
   {
      // Subscribe to events we're interested in
      OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
      OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
      OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
      OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
      OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
      OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
      OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
      OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
   }

   void OnDisable()
   {
      // unsubscribe from our events in OnDisable
      OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
      OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
      OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
      OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
      OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
      OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
      OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumeSucceededEvent;
      OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumeFailedEvent;
   }

   void OnBillingSupportedEvent()
   {
      IsInited = true;

      mOnIniting = false;

      // Only the remove-ads SKU is requested.
      OnePF.OpenIAB.queryInventory(new string[]{sRemoveAdsID});
   }

   void OnBillingNotSupportedEvent(string _message)
   {
      Debug.LogError(string.Format("IAPManager::OnBillingNotSupportedEvent {0}", _message));

      mOnIniting = false;
   }

   void OnQueryInventorySucceededEvent(OnePF.Inventory _inventory)
   {
      mInventory = _inventory;

      // Each owned purchase of the remove-ads SKU is consumed and handed to AdsManager; purchases
      // of other SKUs are skipped.
      foreach(OnePF.Purchase _purchase in mInventory.GetAllPurchases())
      {
         if(_purchase.Sku == sRemoveAdsID)
         {
            OnePF.OpenIAB.consumeProduct(_purchase);

            AdsManager.instance.PurchaseRemoveAds();
         }
      }

      // Set before the refresh event so UI listeners already see the items as loaded.
      IsItemLoaded = true;

      // refresh shop status
      if(EventOnIAPPackRefreshed != null)
      {
         EventOnIAPPackRefreshed();
      }
   }

   void OnQueryInventoryFailedEvent(string _message)
   {
      // Only logs; CRInitIAP retries on its next pass because IsItemLoaded is still false.
      Debug.LogError(string.Format("IAPManager::OnQueryInventoryFailedEvent {0}", _message));
   }

   void OnPurchaseSucceededEvent(OnePF.Purchase _purchase)
   {
      // Purchases of any other SKU are ignored and raise no refresh.
      if(_purchase.Sku == sRemoveAdsID)
      {
         AdsManager.instance.PurchaseRemoveAds();

         OnePF.OpenIAB.consumeProduct(_purchase);

         // refresh shop status
         if(EventOnIAPPackRefreshed != null)
         {
            EventOnIAPPackRefreshed();
         }
      }
   }

   void OnPurchaseFailedEvent(int _error, string _message)
   {
      Debug.LogError(string.Format("IAPManager::OnPurchaseFailedEvent {0}", _message));
   }

   void OnConsumeSucceededEvent(OnePF.Purchase _purchase)
   {
   }
    
   void OnConsumeFailedEvent(string _message)
   {
      Debug.LogError(string.Format("IAPManager::OnConsumeFailedEvent {0}", _message));
   }

   public void PurchaseItem(string _packageName)
   {
      // Calls made before billing is reported supported are dropped silently, and the developer
      // payload is passed as an empty string.
      if(!IsInited) return;

      OnePF.OpenIAB.purchaseProduct(_packageName, string.Empty);
   }
}
