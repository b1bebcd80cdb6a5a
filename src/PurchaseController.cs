/*
 * Sells in-game gold through Google Play billing and reports each purchase to the game server.
 * Setup subscribes handlers to the billing events and starts the billing service. Once billing is
 * supported, the product list is fetched from the server, the store inventory is queried for those
 * ids, and the shop nodes are built from the returned SKUs. Fresh purchases and still-owned ones
 * from the inventory both go through _PaymentWWW, which posts the receipt and then consumes the
 * product. OnDisable removes every handler and unbinds the service, so Setup must run again before
 * events can arrive.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using LitJson;
using System.Collections.Generic;

public class PurchaseController : Token {
    /// <summary>
    /// Store SKUs from the last inventory query; OnPushProductsItem refuses to buy while this is
    /// null or empty.
    /// </summary>
    private List<GoogleSkuInfo> SkuList;
    private List<GooglePurchase> PurchasesList;
    /// <summary>
    /// Owned purchases from the inventory query, reported to the server one at a time;
    /// RetryPurchaseCnt is the index of the one in flight.
    /// </summary>
    private List<GooglePurchase> RetryPurchasesList;
    private int RetryPurchaseCnt;
    /// <summary>
    /// Maps a server product_id to {name, price, sort}; sort becomes a sibling index and price is
    /// parsed as an integer for analytics, so both must be digit strings.
    /// </summary>
    private Dictionary<string,string[]> itemData = new Dictionary<string,string[]>(); 
	/// <summary>
	/// Calling this twice without OnDisable in between adds each handler a second time, so every
	/// billing event would be handled twice.
	/// </summary>
	public void Setup () {
        Debug.Log("PurchaseController.Setup");
		_Initialize () ;
	}

	public void OnClose(){}
	
	/// <summary>
	/// Undoes _Initialize and hides the loading indicator that queryInventorySucceededEvent would
	/// otherwise have hidden.
	/// </summary>
	void OnDisable()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;

		GoogleIAB.unbindService();
		NowLoading( false );
	}

    private class Gold
    {
        public string id { get; set; }
        public string os_type { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string product_id { get; set; }
        public string price { get; set; }
        public string num { get; set; }
        public string sort { get; set; }
        public string del_flg { get; set; }
    }

    private class TMemberGold
    {
        public string t_member_id { get; set; }
        public string gold { get; set; }
        public string created { get; set; }
        public string modified { get; set; }
    }

	//ユニークな値 
	private void _Initialize(){ 
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        // Base64エンコーディング
        GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
	}

    private void billingSupportedEvent()
    {
        NowLoading( true );
        // Signatures are not checked on the device; the signature is posted to the server as
        // "cert" alongside the receipt.
        GoogleIAB.setAutoVerifySignatures(false);
        StartCoroutine(HttpManager.Instance.requestWWW(
            HttpManager.Instance.HostUrl + "/gold/android",
            null,
            ( www ) =>
            {
                // The response must be a JSON array of gold rows; each row contributes its
                // product_id to the store query.
                Gold[] gold = JsonMapper.ToObject<Gold[]>(www.text);

                List<string> productIds = new List<string>();
                foreach (Gold item in gold)
                {
                    productIds.Add(item.product_id);
                    // A duplicated product_id keeps the first row's name, price and sort, but it
                    // is still added to the query list twice.
                    if (!itemData.ContainsKey(item.product_id))
                    {
                        itemData.Add(item.product_id,new string[]{item.name,item.price,item.sort});
                    }
                }

                string[] fuga = productIds.ToArray();
                // The answer arrives in queryInventorySucceededEvent, which also hides the loading
                // indicator shown above.
                GoogleIAB.queryInventory( fuga );

                var subscriptionsAreSupported = GoogleIAB.areSubscriptionsSupported();
                Debug.Log("StoreKit canMakePayments: " + subscriptionsAreSupported);
            }
        ));
    }

    private void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
        Utils.logObject(purchases);
        // Purchases the store still reports as owned; each one in the Purchased state is reported
        // to the server again.
        RetryPurchasesList = purchases;
        Utils.logObject( skus );
		SkuList = skus;
        Debug.Log( "============================================" );
        Debug.Log( "リトライカウント" + RetryPurchasesList.Count );
        Debug.Log( "============================================" );
        if ( RetryPurchasesList.Count > 0 )
        {
            Debug.Log( "============================================" );
            Debug.Log( "リトライ開始" + RetryPurchasesList.Count );
            Debug.Log( "============================================" );
            RetryPurchaseCnt = 0;
            // Only the first purchase in the Purchased state is sent here, with RetryPurchases as
            // its callback to look for the next. Example: states [not purchased, purchased,
            // purchased] send index 1, then RetryPurchases raises the counter to 2 and sends index
            // 2.
            for ( int i = 0; i < RetryPurchasesList.Count; i++ ) 
            {
                if( RetryPurchasesList[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
                {
                    Debug.Log( "============================================" );
                    Debug.Log( "正常なリトライ");
                    Debug.Log( "============================================" );
                    RetryPurchaseCnt = i;
                    _PaymentWWW( RetryPurchasesList[ RetryPurchaseCnt ] , RetryPurchases );
                    break;
                }
                Debug.Log( "============================================" );
                Debug.Log( "以上なリトライ");
                Debug.Log( "============================================" );
            }

        }

        // Nodes are built only while the panel holds at most one child, so a repeated inventory
        // query does not add a second set.
        if( this.transform.childCount <= 1 )
        {
            for (int i = 0; i < SkuList.Count; i++)
            {
                GameObject prefab = null;
                prefab = GetPrefabPass( prefab , "MenuNodeCoin" , "Node" );
                GameObject Node = GameObject.Instantiate( prefab ) as GameObject;
                Node.transform.SetParent( this.transform , false );

                Node.name = SkuList[i].productId;

                // Every SKU id the store returns must have an itemData entry; otherwise the
                // indexer throws KeyNotFoundException and the remaining nodes are not built.
                // int.Parse also throws on a non-numeric sort.
                Node.transform.SetSiblingIndex( int.Parse(this.itemData[Node.name][2]) );

                Node.transform.FindChild("Name").GetComponent<UnityEngine.UI.Text>().text = this.itemData[Node.name][0];
                Node.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = SkuList[i].description;

                GameObject BuyBtn = Node.transform.FindChild("BuyBtn").gameObject;

                if (!BuyBtn.activeSelf)
                {
                    BuyBtn.SetActive(true);
                }

                BuyBtn.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = SkuList[i].price;
                // The lambda captures this iteration's Node, so each button buys its own product.
                BuyBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    OnPushProductsItem( Node );
                });
            }

            // Indices are reapplied once every node exists, since setting one sibling index shifts
            // those set earlier. The back node has no itemData entry and would throw in the
            // lookup, so it is skipped.
            foreach (Transform node in this.transform)
            {

                if( node.name == "MenuNodeBackShop" )
                {
                    continue;
                }
                node.SetSiblingIndex(
                    int.Parse(this.itemData[node.name][2])
                );
            }
        }
        NowLoading( false );
	}

    private void RetryPurchases()
    {
        // Moves past the purchase whose report just finished, then scans onward for the next one
        // in the Purchased state.
        RetryPurchaseCnt++;
        Debug.Log( "===================================" );
        Debug.Log( "リトライ完了" );
        Debug.Log( RetryPurchaseCnt );
        Debug.Log( "===================================" );

        for( int i = RetryPurchaseCnt; i < RetryPurchasesList.Count; i++ )
        {
            if( RetryPurchasesList[ i ].purchaseState == GooglePurchase.GooglePurchaseState.Purchased )
            {
                RetryPurchaseCnt = i;
                // No callback is passed, so this report does not call RetryPurchases again.
                _PaymentWWW( RetryPurchasesList[ RetryPurchaseCnt ] );
                break;
            }
        }
    }

    public void OnPushProductsItem( GameObject item )
    {
        // The node's name was set to the store product id when it was built, so it is passed
        // straight to the store.
        if (SkuList != null && SkuList.Count > 0)
        {
            // 商品情報を取得できていたら、
            GoogleIAB.purchaseProduct(item.name);
        }
    }

	private void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// Fresh purchases are reported the same way as retried ones, but without a callback.
		_PaymentWWW ( purchase );
	}

    private void _PaymentWWW( GooglePurchase purchase , System.Action callback = null )
    {
        // Base64でエンコード
        string converted = System.Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes( purchase.originalJson ) );

        // ポストパラメーター
        Hashtable paymentData = new Hashtable()
        {
            { "product_id" , purchase.productId },
            { "transaction_id" , purchase.orderId },
            { "receipt" , converted },
            { "cert" , purchase.signature }
        };
        Debug.Log( "Start Payment" );

        // Json
        string json = JsonMapper.ToJson(paymentData);

        StartCoroutine(
            HttpManager.Instance.purchaseWWW(
                HttpManager.Instance.HostUrl + "/payment/android",
                json,
                ( www ) =>
                {
                    string statusCode = null;
                    // The status comes from the X-HTTP-STATUS response header. Example: "HTTP/1.1
                    // 409 Conflict" loses "HTTP/1.1", leaving " 409 Conflict", and stripping every
                    // non-digit gives "409". Without that header statusCode stays null and the
                    // success branch runs.
                    if( www.responseHeaders.Count > 0 ){
                        if(www.responseHeaders.ContainsKey("X-HTTP-STATUS"))
                        {
                            var item = www.responseHeaders["X-HTTP-STATUS"];
                            Debug.Log( "------- " + item );
                            item = item.Replace("HTTP/1.1", string.Empty);
                            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]");
                            statusCode = regex.Replace(item, string.Empty);
                        }
                    }
                    Debug.Log( "statusCode : " + statusCode );
                    // Both 403 and 409 consume the product, so the store no longer lists it as
                    // owned, and then report failure; purchaseFailedEvent only logs.
                    if ( statusCode == "403" ) 
                    {
                        Debug.Log( "p-error : " + statusCode );
                        GoogleIAB.consumeProduct( purchase.productId );
                        purchaseFailedEvent( www.error , -1 );
                    } 
                    else if ( statusCode == "409" ) 
                    {
                        Debug.Log( "p-error : " + statusCode );
                        GoogleIAB.consumeProduct(  purchase.productId );
                        purchaseFailedEvent( www.error , -1 );
                    } 
                    else 
                    {
                        Debug.Log( "Payment Success" );
                        // 課金を消化
                        GoogleIAB.consumeProduct( purchase.productId );
                        // GETアイテム更新
                        HttpManager.Instance.GetMemberGold();
                        // アナリティクス
                        string productId = purchase.productId;
                        // Reports one item under the server's product name, with the server price
                        // string parsed as the amount in JPY; a product id missing from itemData
                        // throws here.
                        Partytrack.sendPayment( 
                            this.itemData[productId][0],
                            1,
                            "JPY",
                            int.Parse( this.itemData[productId][1] )
                        );
                    }
                    // Runs after every status branch, so a retry chain moves on even when the
                    // server refuses a purchase.
                    if( callback != null )
                    {
                        callback();
                    }
                }
            )
        );
    }

    private void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
        Debug.Log( "消費成功: " );
    }

    private void purchaseFailedEvent( string error, int response )
    {
        Debug.Log( "purchaseFailedEvent: " );
    }

    private void consumePurchaseFailedEvent( string error )
    {
        Debug.Log( "consumePurchaseFailedEvent: " );
    }
}
