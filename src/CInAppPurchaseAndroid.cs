/*
 * Connects the Android store plugin's events to the game's purchase interface. The constructor
 * subscribes to the plugin's receipt, failure, cancellation, pending and store-item events, then
 * queries the store with the lowercased Android product list. OnStoreItemsReceived fills the
 * prices and products that GetAvailableProducts exposes. BuyProduct either shows a confirmation
 * box (TStore builds) or asks the plugin to purchase. The event handlers then set a static
 * transaction state, which callers poll and reset through FinishCurrentRetrieveTransaction.
 * Receipts reported by an owned-items query are queued and replayed one at a time by Update while
 * the game is in town, and validation and consumption go through the Gluon service.
 */
using System;
using System.Collections.Generic;
using zenmetor.Telbeto;
using System.Collections;
using AJavaTools;
using Zenmetor.Plugins.AInAppPurchase;
using Zenmetor.Plugins.AMiscUtils.Json;
using System.Linq;
using UnityEngine;

/// <summary>
/// Android managed store in-app purchase implementation.
/// </summary>
public class CInAppPurchaseAndroid:ICInAppPurchase
{
    private bool _isIAPRequested=false;
    /// <summary>
    /// Gates GetAvailableProducts; it becomes true only after a successful store-items reply.
    /// </summary>
    private bool _isProductListInitialized=false;
    private List<CInAppPurchaseProduct> _validProducts;
    /// <summary>
    /// Store price strings keyed by product ID in its original casing, filled by
    /// OnStoreItemsReceived and read by BuyProduct for the TStore prompt.
    /// </summary>
    private Dictionary<string, string> _prices;
    /// <summary>
    /// Pack amounts from SetAmount; BuyProduct prefers these over the fixed table in _vgps.
    /// </summary>
    private Dictionary<string, int> _quantity;
    private Dictionary<string, string> _vgps;
    /// <summary>
    /// ID of the purchase in flight. FinishCurrentRetrieveTransaction checks it for "sub", so it
    /// must be non-null when that method runs.
    /// </summary>
    private string _productToPurchase;
    /// <summary>
    /// Receipts reported by an owned-items query, handled first-in first-out: Update replays index
    /// 0, and FinishCurrentRetrieveTransaction or the timeout removes it.
    /// </summary>
    private List<Receipt> _pendingQueryOwnedReceipts=new List<Receipt>();
    /// <summary>
    /// Update-call counter for a replayed receipt; -1 means no count is running.
    /// </summary>
    private int _timeout=-1;
    private bool _waitOnPendingOwnedItmes=false;
    /// <summary>
    /// Static, so every instance shares one state; callers read it through
    /// GetPurchaseTransactionStatus.
    /// </summary>
    public static ICInAppPurchase.TRANSACTION_STATE _transactionState;
    // pending transaction receipt...
    private ReceiptInfo m_PendingReceiptInfo;
    /// <summary>
    /// Receipts sent for validation; ValidateIAPReceipt adds an entry only if none with the same
    /// name exists.
    /// </summary>
    private Ser.List<ReceiptInfo> _pendingReceipts=new Ser.List<ReceiptInfo>();
    private GLUONState _state;
    private string _gluonTransactionID;
    /// <summary>
    /// Lowercased ID of the last TStore purchase, kept static so other code can read it after
    /// BuyProduct returns.
    /// </summary>
    public static string androidTStoreProductID = string.Empty;
    public enum GLUONState
    {
        LoadProductsRequest,
        LoadProductsPending,
        LoadProductsComplete,
        BuyProductRequest,
        BuyProductPending,
        BuyProductComplete,
        Authenticate,
        Authenticating,
        Authenticated,
        ValidateIAPReceiptRequest,
        ValidateIAPReceiptPending,
        ValidateIAPReceiptComplete,
        ConsumeIAPReceiptRequst,
        ConsumeIAPReceiptPending,
        ConsumeIAPReceiptComplete,

        TestFail,
        TestSuccess,
        Idle,
    }

    /// <summary>
    /// Handlers are attached before QueryInitialStoreItems runs, so a store reply cannot arrive
    /// with no handler in place.
    /// </summary>
    public CInAppPurchaseAndroid()
    {
        _prices = new Dictionary<string, string>();
        _quantity = new Dictionary<string, int>();
        // Fallback amounts per product ID, used by BuyProduct when SetAmount gave none. The values
        // are display text, including thousands separators such as "1,325".
        Dictionary<string, string> temp = new Dictionary<string, string>();
        temp.Add("com.zenmetor.ralnofen.pack_01", "20");
        temp.Add("com.zenmetor.ralnofen.pack_02", "40");
        temp.Add("com.zenmetor.ralnofen.pack_03", "60");
        temp.Add("com.zenmetor.ralnofen.pack_04", "80");
        temp.Add("com.zenmetor.ralnofen.pack_05", "100");
        temp.Add("com.zenmetor.ralnofen.pack_06", "120");
        temp.Add("com.zenmetor.ralnofen.pack_07", "140");
        temp.Add("com.zenmetor.ralnofen.pack_08", "160");
        temp.Add("com.zenmetor.ralnofen.pack_09", "180");
        temp.Add("com.zenmetor.ralnofen.pack_special", "400");
        temp.Add("com.zenmetor.ralnofen.pack_10", "200");
        temp.Add("com.zenmetor.ralnofen.pack_11", "300");
        temp.Add("com.zenmetor.ralnofen.pack_12", "480");
        temp.Add("com.zenmetor.ralnofen.pack_13", "600");
        temp.Add("com.zenmetor.ralnofen.pack_14", "750");
        temp.Add("com.zenmetor.ralnofen.pack_15", "1,325");
        temp.Add("com.zenmetor.ralnofen.pack_16", "3,200");
        _vgps = temp;

        AInAppPurchase.ReceiptReceived+=OnReceiptReceived;
        AInAppPurchase.PurchaseFailed+=OnPurchaseFailed;
        AInAppPurchase.PurchaseCancelled+=OnPurchaseCancelled;
        AInAppPurchase.PurchasePending+=OnPurchasePending;
        AInAppPurchase.StoreItemsReceived+=OnStoreItemsReceived;
        _validProducts=new List<CInAppPurchaseProduct>();

        QueryInitialStoreItems();

        // On TStore builds, custom-action URIs from the PlayHaven ad SDK can start a purchase. The
        // text after "/Product/" is passed to BuyProduct, so a URI ending in "/Product/abc" buys
        // "abc".
        if(Properties.IsBuildTStore())
        {
            AAds.PlayHaven.RegisterCustomActionRequestedHandler( ( System.Uri uri ) => {
                string absUri = uri.AbsoluteUri;
                Debug.LogError("QZ -- " + absUri);

                if ( absUri.StartsWith( "zenmetor:///Zenmetor/Plugins/AInAppPurchase/Product/" ) == true ) {
                    // The index points just past the first "/Product/". Returning true reports the
                    // URI as handled, and false leaves it to the SDK.
                    int index = absUri.IndexOf("/Product/") + "/Product/".Length;
                    string product = absUri.Substring(index);
                    
                    IAPManager.Instance.BuyProduct(product);

                    return true; // It WAS custom and it WAS handled
                }
                return false;
            } );
        }
    }
    /// <summary>
    /// Runs only when the garbage collector finalizes the object, so when the handlers are detached
    /// and the plugin torn down is not fixed.
    /// </summary>
    ~CInAppPurchaseAndroid()
    {
        AInAppPurchase.ReceiptReceived-=OnReceiptReceived;
        AInAppPurchase.PurchaseFailed-=OnPurchaseFailed;
        AInAppPurchase.PurchaseCancelled-=OnPurchaseCancelled;
        AInAppPurchase.StoreItemsReceived-=OnStoreItemsReceived;

        AInAppPurchase.Destroy();
    }
    /// <summary>
    /// Left empty: the product list is taken from IAPManager.PRODUCT_LIST_ANDROID in the
    /// constructor instead.
    /// </summary>
    public override void Init (string[] products, string marketPublicKey)
    {


    }
    /// <summary>
    /// IDs are lowercased because the store reports them in lowercase; OnStoreItemsReceived maps
    /// them back to the original casing.
    /// </summary>
    private void QueryInitialStoreItems()
    {
        string[] lowercaseProductIdentifiers = new string[IAPManager.PRODUCT_LIST_ANDROID.Length];
        for (int i = 0; i < lowercaseProductIdentifiers.Length; i++)
        {
            lowercaseProductIdentifiers[i] = IAPManager.PRODUCT_LIST_ANDROID[i].ToLower();
        }
        AInAppPurchase.QueryStoreItems(lowercaseProductIdentifiers);
    }
    /// <summary>
    /// Returns null rather than an empty array until the store has answered, so callers must check
    /// for null.
    /// </summary>
    public override CInAppPurchaseProduct[] GetAvailableProducts ()
    {
        if(_isProductListInitialized){
            return _validProducts.ToArray();
        }else{
            return null;
        }
    }
    /// <summary>
    /// The first amount given for an ID wins; later calls for the same ID are ignored.
    /// </summary>
    public override void SetAmount(string productID, int amount){
        if (!_quantity.ContainsKey(productID)){
            _quantity.Add(productID, amount);
        }
    }
    /// <summary>
    /// The state and product are set before branching, so RetrieveProduct reports the product even
    /// if the TStore path returns early. That early return happens when the product has no amount
    /// in _quantity or _vgps, and it leaves the state ACTIVE.
    /// </summary>
    public override void BuyProduct(string product)
    {
        _transactionState=ICInAppPurchase.TRANSACTION_STATE.ACTIVE;
        _productToPurchase = product;

        if ( Properties.IsBuildTStore() )
        {
            androidTStoreProductID = product.ToLower();
            string vggAmt = null;
            if ( _quantity.ContainsKey( product ) ) {
                vggAmt = _quantity[ product ].ToString( );
            } else if ( _vgps.ContainsKey( product ) ) {
                vggAmt = _vgps[ product ];
            } else {
                return;
            }
            // The prompt gets the amount first and the store price second; choosing OK runs
            // IAPManager.AndroidTStorePurchase.
            string[] args = new string[]{vggAmt, _prices[product]};
            string mbMsg = UI.GetString( "tstore_purchase_prompt", args);
            UIMessageBoxManager.Instance.ShowMessageBox( mbMsg, null,
                            MB_TYPE.MB_OKCANCEL, new UIMessageBox.OnClickCallback( IAPManager.Instance.AndroidTStorePurchase ),
                            true );
        }
        else 
        {
            try
            {
                // Any ID containing "sub" is requested as a subscription. An exception from the
                // request is caught and ignored, leaving the state ACTIVE.
                if (product.Contains ("sub")) {
                    AInAppPurchase.RequestPurchase (product.ToLower (), Zenmetor.Plugins.AInAppPurchase.ItemType.Subscription);
                } else {
                    AInAppPurchase.RequestPurchase (product.ToLower (), Zenmetor.Plugins.AInAppPurchase.ItemType.Product);
                }
            }
            catch (Exception)
            {

            }
        }
    }
    public override bool IsTurnedOn()
    {
        return true;
    }
    public override bool IsAvailable()
    {
        return true;
    }
    public override string RetrieveProduct()
    {
        return _productToPurchase;
    }
    public override void StatisticsCustomParameters(Dictionary<string, object> customsParams)
    {

    }
    public override ICInAppPurchase.TRANSACTION_STATE GetPurchaseTransactionStatus()
    {
        return _transactionState;
    }
    /// <summary>
    /// Resets the state to NONE. For a non-subscription product, it looks up the plugin receipt by
    /// m_PendingReceiptInfo's product ID and confirms it without consuming. It then clears the
    /// replay bookkeeping. It needs _productToPurchase and m_PendingReceiptInfo to be set.
    /// </summary>
    public override void FinishCurrentRetrieveTransaction()
    {
        _transactionState=ICInAppPurchase.TRANSACTION_STATE.NONE;
        if (!_productToPurchase.Contains ("sub")) {
            Receipt receipt = AInAppPurchase.GetReceiptBySku (m_PendingReceiptInfo.m_productID.ToString());
            receipt.Confirm(); // mark item as fullfilled, but don't consume
        }
        _productToPurchase = null;
        // Drops the head of the owned-items queue whether or not the finished transaction came
        // from it.
        if(_pendingQueryOwnedReceipts!=null&&_pendingQueryOwnedReceipts.Count>0){
                _pendingQueryOwnedReceipts.RemoveAt(0);
        }
        _waitOnPendingOwnedItmes=false;
        if(IAPManager.Instance.ShowingTransactionMessage)
        {
            IAPManager.Instance.HideTransactionnMessage();
        }
        // reset the timeout
        _timeout=-1;
    }
     /// <summary>
     /// Subscription receipts go straight to the wallet. The doubled braces in the format are
     /// literal braces, so receipt data {...} is sent as {"nonce":-100, "orders":[{...}]}, and the
     /// receipt is then confirmed.
     /// </summary>
     private void OnReceiptReceived (object sender, ReceiptReceivedEventArgs e)
    {
        
        Receipt receipt = e.Receipt;
        string sku = receipt.Sku;
        Debug.Log ("mqd OnReceiptReceived sku " + sku);
        Zenmetor.Plugins.AInAppPurchase.ItemType type = receipt.Type;
        if (sku.Contains ("sub")) {
            Debug.Log ("mqd OnReceiptReceived in sub");
            String subscriptionMessage = string.Format("{{\"nonce\":-100, \"orders\":[{0}]}}", receipt.Data);
            GWallet.Subscribe(subscriptionMessage,zenmetor.Telbeto.Gluon.Instance.playerInfo.playerId);
            receipt.Confirm ();

            return;
        }
        // Runs for every non-subscription receipt, replacing the previous pending receipt info.
        CreatePendingReceiptInfo (receipt);
        // Handle item purchase
        if ((type & Zenmetor.Plugins.AInAppPurchase.ItemType.Product) != 0)
        {
            // Compares case-insensitively against the product list to recover the original-cased
            // ID. If nothing matches, it stays null and the receipt is only logged.
            _productToPurchase=null;
            for (int i = 0; i < IAPManager.PRODUCT_LIST_ANDROID.Length; i++)
            {
                if (string.Equals(sku,IAPManager.PRODUCT_LIST_ANDROID[i],StringComparison.CurrentCultureIgnoreCase))
                {
                    _productToPurchase = IAPManager.PRODUCT_LIST_ANDROID[i];
                    break;
                }
            }
            if (_productToPurchase != null)
            {
                
                // If receipt was received as a result of purchase request, mark inventory as succeeded
                if (e.ResponseOrigin == ResponseOrigin.PurchaseRequest)
                {
                    // Marks success only for receipts from a purchase request; receipts from an
                    // owned-items query are queued instead.
                    _transactionState=ICInAppPurchase.TRANSACTION_STATE.SUCCESS;


                }
                // Otherwise receipt was received as a result of query, collect it in the pending list
                else if (e.ResponseOrigin == ResponseOrigin.OwnedItemsQuery)
                {
                    _pendingQueryOwnedReceipts.Add(e.Receipt);
                }
            }
            else
            {
                // Unexpected sku. Report the error.
                string message =  string.Format("Unexpected item type (sku={0}, type={1})", sku, receipt.Type);
                Debug.LogError(message);
            }
        }
    }
    /// <summary>
    /// Does nothing outside the town step or while either manager is missing. With no transaction
    /// message showing, it may replay the queue head. While the message shows, it counts Update
    /// calls toward a timeout.
    /// </summary>
    public override void Update()
    {
        if(GameManager.Instance!=null)
        {
            if(GameManager.Instance.CurrentStep==GameManager.EW_GAME_STEPS.GAME_TOWN)
            {
                if(IAPManager.Instance && zenmetor.Telbeto.Gluon.Instance != null)
                {
                    if(!IAPManager.Instance.ShowingTransactionMessage)
                    {
                        
                        if(_pendingQueryOwnedReceipts!=null&&_pendingQueryOwnedReceipts.Count>0)
                        {
                            // Replays only when no transaction is in progress. m_transactionActive
                            // is set below and checked here, so a second replay cannot start while
                            // it stays true.
                            if(_transactionState==ICInAppPurchase.TRANSACTION_STATE.NONE&&IsTurnedOn()&&IsAvailable()&&!IAPManager.Instance.m_transactionActive)
                            {
                                
                                // Starts the timeout count for this replay.
                                _timeout=0;
                                IAPManager.Instance.ShowTransactionnMessage();
                                CreatePendingReceiptInfo(_pendingQueryOwnedReceipts[0]);
                                _productToPurchase=_pendingQueryOwnedReceipts[0].Sku;
                                // The queued receipt is presented as a fresh successful purchase,
                                // so the usual poll-and-finish path handles it.
                                _transactionState= ICInAppPurchase.TRANSACTION_STATE.SUCCESS;
                                _waitOnPendingOwnedItmes=true;
                                IAPManager.Instance.m_transactionActive=true;
                            }
                        }
                    }else{
                        if(_timeout>=0)
                        {
                            // The count goes up by one per Update call, so the timeout fires once
                            // it passes 900. Its real length depends on the frame rate. When it
                            // fires, the message is hidden and the queue head is dropped.
                            if(_timeout>900)
                            {
                                _timeout=-1;
                                Debug.LogError("QZ -- " + "_timeout" + _timeout + "_pendingQueryOwnedReceipts " + _pendingQueryOwnedReceipts.Count);
                                IAPManager.Instance.HideTransactionnMessage();
                                if(_pendingQueryOwnedReceipts!=null&&_pendingQueryOwnedReceipts.Count>0)
                                {
                                    _pendingQueryOwnedReceipts.RemoveAt(0);
                                }
                                
                            }
                            _timeout++;   
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Failures from an owned-items query are ignored; any other failure sets FAILED.
    /// </summary>
    private void OnPurchaseFailed (object sender, ReceiptReceivedEventArgs e)
    {
        // Ignore unexpected responses
         if (e.ResponseOrigin == ResponseOrigin.OwnedItemsQuery)
            return;

        
         _transactionState = ICInAppPurchase.TRANSACTION_STATE.FAILED;

        
    }
    private void OnPurchaseCancelled (object sender, ReceiptReceivedEventArgs e)
    {
         Debug.LogError("QZ -- " + "TRANSACTION_STATE.CANCELLED 1");
        // Ignore unexpected responses
        if (e.ResponseOrigin == ResponseOrigin.OwnedItemsQuery)
            return;

         Debug.LogError("QZ -- " + "TRANSACTION_STATE.CANCELLED 2");
         _transactionState=ICInAppPurchase.TRANSACTION_STATE.CANCELLED;


    }
    /// <summary>
    /// No state changes whatever the origin, so a pending purchase leaves the transaction ACTIVE.
    /// </summary>
    private void OnPurchasePending (object sender, PurchasePendingEventArgs e)
    {
        // Ignore unexpected responses
        if (e.ResponseOrigin != ResponseOrigin.PurchaseRequest)
       		 return;

    }
    /// <summary>
    /// Only a successful reply is processed. Each item's lowercase SKU is mapped back to the
    /// original-cased ID, and an unmatched SKU maps to an empty string. A product record is then
    /// built from the store price, a "$" symbol and the device locale.
    /// </summary>
    public void OnStoreItemsReceived (object sender, StoreItemsReceivedEventArgs e)
    {
        if (e.Status == ResponseStatus.Success)
        {
            // Add the purchasable items to the list of valid products.
            IList<ItemDescription> items = e.Items;
            foreach (ItemDescription item in items)
            {
                string sku = item.Sku;
                string title = item.Title;
                string desc = item.Description;
                Zenmetor.Plugins.AInAppPurchase.ItemType itemType = item.Type;
                // The currency symbol is always "$", whatever currency the store price is in.
                string locale="$";
                string price = item.Price;
                // Placeholders in order: {0} product ID, {1} price, {2} currency symbol, {3}
                // currency code, which is filled from the device locale.
                string serializedData = "<UnityIAP_Key=Product><UnityIAP_Key=ProductIdentifier>{0}</UnityIAP_Key><UnityIAP_Key=Price>{1}</UnityIAP_Key><UnityIAP_Key=CurrencySymbol>{2}</UnityIAP_Key><UnityIAP_Key=CurrencyCode>{3}</UnityIAP_Key></UnityIAP_Key>";

                // The Unity purchase system requires the sku to use the original casing which unfortunately Android doesn't remember and returns all IDs as lowercase
                string sameCasingIAP = string.Empty;
                for (int i = 0; i < IAPManager.PRODUCT_LIST_ANDROID.Length; i++)
                {
                    if (sku == IAPManager.PRODUCT_LIST_ANDROID[i].ToLower())
                    {
                        sameCasingIAP = IAPManager.PRODUCT_LIST_ANDROID[i];
                        break;
                    }
                }
                _prices.Add(sameCasingIAP, price);
                string serializedProduct = string.Format(serializedData,sameCasingIAP,price,locale,AJavaTools.DeviceInfo.GetDeviceLocale());
                _validProducts.Add(new CInAppPurchaseProduct(serializedProduct));
                }
            // Set after the loop, so GetAvailableProducts returns the whole list at once.
            _isProductListInitialized=true;
            if(!_isIAPRequested)
            {
                _isIAPRequested=true;
            }
        }
        else
        {
            
        }
    }

    /// <summary>
    /// Only Google builds send a consume request; on other builds this does nothing and deleg is
    /// never called.
    /// </summary>
    public void ConsumeIap( string receipt, ConsumeInAppPurchaseMessage.OnResponse deleg, float? timeout )
    {
        if (Properties.IsBuildGoogle ()) {
            Gluon.Instance.ConsumeInAppPurchase (receipt, deleg, timeout);
        }
    }

    /// <summary>
    /// Only logs the outcome; on failure it logs the error type, description and recommended action
    /// from the response.
    /// </summary>
    private void OnConsumeIAP( ConsumeInAppPurchaseMessage message )
    {
        ConsumeInAppPurchaseResponse consumeInAppPurchaseResponse = message.response;

        if( message.succeeded )
        {
            Debug.Log( "TWK: CInAppPurchaseAndroid:  Consume IAP SUCCESS!" );
        }
        //Request failed...
        else
        {
            Debug.Log( "CInAppPurchaseAndroid:  Request failed! Error type: " + consumeInAppPurchaseResponse.errorType +
                        "\n  Description: " + consumeInAppPurchaseResponse.description +
                        "\n  Recommended action: " + consumeInAppPurchaseResponse.action );
        }
    }
    /// <summary>
    /// On Google builds, the receipt name is the ASCII bytes of the receipt data in Base64 (data
    /// "ab" becomes "YWI="), and orderId is parsed from that JSON. On other builds the name is
    /// empty. The token becomes the transaction ID.
    /// </summary>
    private void CreatePendingReceiptInfo( Receipt receipt )
    {
        string data = string.Empty;
        if( Properties.IsBuildGoogle() ) {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes( receipt.Data );
            data = System.Convert.ToBase64String( bytes );
        }
        m_PendingReceiptInfo = new ReceiptInfo( data, receipt.Sku, receipt.Token );

        IAPManager.receipt_data = m_PendingReceiptInfo.m_name.Get();
        if( Properties.IsBuildGoogle() ) {
            JsonResult json = AJson.ParseString( receipt.Data );
            string orderid = (string) json["orderId"];
            IAPManager.receipt_transaction_id = orderid;
        }

    }
    /// <summary>
    /// A null receipt is ignored. Shredding removes the receipt from the pending list and requests
    /// consumption with a 10-second timeout. The ItemReceived flag then lets SUCCESS be set at most
    /// once per receipt record.
    /// </summary>
    private void CashInReceipt( ReceiptInfo receiptInfo, bool shredReceipt, bool successfulValidation )
    {
        if( receiptInfo == null ) {
            return;
        }
        //Remove the receipt from pending list...
        if( shredReceipt ) {
            RemovePendingReceiptInfo( receiptInfo.m_name.Get() );
            ConsumeIap( receiptInfo.m_name.Get(), OnConsumeIAP, 10f );
        }
        
        /*
         * If CashInReceipt has been called multiple times, InventoryManager may have had 
         * the opportunity to add the item to inventory. We need to know if its already been
         * added or not to prevent duplicates.
         */
        if (!receiptInfo.ItemReceived ){
            _transactionState = ICInAppPurchase.TRANSACTION_STATE.SUCCESS;
            receiptInfo.ItemReceived = true;
        }
    }
    /// <summary>
    /// Validation starts only when IAPManager exists and the build type is not "amazon".
    /// </summary>
    private void SendPendingReceiptToZenmetorOn()
    {
        if( IAPManager.Instance ) {
            bool amazon = ( Properties.GetBuildType() == "amazon" );
            if( !amazon ) {
                IAPManager.Instance.StartCoroutine( ValidateIAPReceipt( m_PendingReceiptInfo ) );
            }
        }
    }
    /// <summary>
    /// Counts an attempt and records the receipt in the pending list once per name. It then asks
    /// Gluon to validate with a 10-second timeout; the answer arrives in OnValidateResponse.
    /// </summary>
    private IEnumerator ValidateIAPReceipt( ReceiptInfo receiptInfo )
    {
        receiptInfo.m_validationAttempts.Set( receiptInfo.m_validationAttempts.Get()+1 );

        
        if( _pendingReceipts.list.Find( i => i.m_name.Get().Equals( receiptInfo.m_name.Get() ) ) == null ) {
            _pendingReceipts.list.Add( receiptInfo );
            
        }
        Gluon.Instance.ValidateInAppPurchase( receiptInfo.m_name.Get(), OnValidateResponse, 10f );
        yield return null;
    }
    /// <summary>
    /// The response is applied to whatever m_PendingReceiptInfo holds when it arrives, not
    /// necessarily the receipt that was sent.
    /// </summary>
    private void OnValidateResponse( ValidateInAppPurchaseMessage message )
    {
        ValidateInAppPurchaseResponse response = message.response;
        if( m_PendingReceiptInfo == null ) {
            return;
        }
        m_PendingReceiptInfo.m_responses.Set( m_PendingReceiptInfo.m_responses.Get()+1 );
        //Validated...
        if( message.succeeded ) {
            _transactionState = ICInAppPurchase.TRANSACTION_STATE.SUCCESS;
            CashInReceipt( m_PendingReceiptInfo, true, true );
        }
        //Validation failed...
        else {
            // DISCARD drops and consumes the receipt and sets FAILED. Both resend actions cash in
            // without shredding, so the receipt stays pending and SUCCESS is set if the item was
            // not yet received. Other actions change nothing.
            switch( response.action ) {
                case ErrorAction.DISCARD:
                    RemovePendingReceiptInfo( m_PendingReceiptInfo.m_name.Get() );
                    ConsumeIap( m_PendingReceiptInfo.m_name.Get(), OnConsumeIAP, 10f );
                    _transactionState = ICInAppPurchase.TRANSACTION_STATE.FAILED;
                    break;
                case ErrorAction.FIX_AND_RESEND:
                    CashInReceipt( m_PendingReceiptInfo, false, false );
                    
                    break;
                case ErrorAction.HOLD_AND_RESEND:
                    CashInReceipt( m_PendingReceiptInfo, false, false );
                    
                    break;
            }
        }
    }
    /// <summary>
    /// Removes every entry with this name, duplicates included.
    /// </summary>
    private void RemovePendingReceiptInfo( string receipt )
    {
        _pendingReceipts.list.RemoveAll( x => x.m_name.Get().Equals( receipt ) );
    }
    /// <summary>
    /// Returns the first entry with this name, or null if there is none.
    /// </summary>
    private ReceiptInfo GetPendingReceiptInfo( string receipt )
    {
        return _pendingReceipts.list.FirstOrDefault( receiptInfo => receiptInfo.m_name.Get().Equals( receipt ) ); 
    }

    /// <summary>
    /// Serializable record of one receipt: m_name holds the receipt payload, m_productID the SKU,
    /// m_transactionID the purchase token, and two counters for validation attempts and responses.
    /// </summary>
    public class ReceiptInfo : Ser.SerializableObject
    {
        public Ser.MString m_name = new Ser.MString( );
        public Ser.MString m_productID = new Ser.MString();
        public Ser.MString m_transactionID = new Ser.MString();
        public Ser.MInt m_validationAttempts = new Ser.MInt();
        public Ser.MInt m_responses = new Ser.MInt();
        public Ser.MInt m_itemReceived = new Ser.MInt();
        public ReceiptInfo()
        {
        }
        /// <summary>
        /// The counters are replaced with fresh zeroed instances instead of being set on the field
        /// initializers' objects.
        /// </summary>
        public ReceiptInfo( string receipt, string productID, string transactionID)
        {
            m_name.Set( receipt );
            m_productID.Set( productID );
            m_transactionID.Set(transactionID);
            m_validationAttempts = new Ser.MInt( 0 );
            m_responses = new Ser.MInt( 0 );
            m_itemReceived = new Ser.MInt( 0 );
        }
        /// <summary>
        /// Stored as an int, 1 or 0; reading treats any positive value as received.
        /// </summary>
        public bool ItemReceived
        {
            get {
                return ( m_itemReceived.Get() > 0 );
            }
            set {
                if( value ) {
                    m_itemReceived.Set( 1 );
                }
                else {
                    m_itemReceived.Set( 0 );
                }
            }
        }
        protected override void OnSerialize()
        {
            Serialize( m_name, "name" );
            Serialize( m_productID, "productID" );
            Serialize( m_validationAttempts, "validationAttempts" );
            Serialize( m_responses, "responses" );
            Serialize( m_transactionID, "transactionID" );
            Serialize( m_itemReceived ,"itemRecieved");
        }
        
        protected override void OnPostSerialize( bool isFirstTime )
        {
        }
    }
}
